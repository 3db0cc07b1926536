// Stand-in for Unity's UnityEngine.Object: a name, "destroyed counts as null" comparisons,
// Instantiate (deep copy of an object tree with references into the tree remapped), Destroy at the
// end of the frame and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string m_name = string.Empty;
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && m_destroyed); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { if (obj) Host.s_pendingDestroys.Add(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
			if (go) go.m_keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Copy(original, null, Quaternion.identity); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Copy(original, null, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copy(original, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Copy(original, position, rotation); }

		static Object Copy(Object original, Vector3? position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// Only game objects and components can be copied here, while Unity's Instantiate also
			// copies other assets such as materials or scriptable objects.
			if (src == null) throw new NotSupportedException("Instantiate of " + original.GetType().Name);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject copy = CloneTree(src, map, made);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			Transform t = copy.transform;
			t.position = position ?? src.transform.position;
			t.eulerAngles = position.HasValue ? rotation.eulerAngles : src.transform.eulerAngles;
			copy.name = src.name + "(Clone)";
			foreach (GameObject go in made) go.awakeIfActive();
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(src.name);
			made.Add(go);
			go.tag = src.tag;
			go.layer = src.layer;
			go.m_active = src.m_active;
			if (src.transform is RectTransform) go.AddComponent<RectTransform>();
			go.transform.copyLocal(src.transform);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				go.attach(n);
				map[c] = n;
			}
			foreach (Transform child in src.transform.m_children.ToArray())
			{
				if (child.gameObject.m_destroyed) continue;
				GameObject cgo = CloneTree(child.gameObject, map, made);
				cgo.transform.attachTo(go.transform);
			}
			return go;
		}

		// Copies every instance field below Component (Behaviour.enabled included, the engine's own
		// lifecycle state in MonoBehaviour excluded); references into the copied tree are remapped.
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				if (t == typeof(MonoBehaviour)) continue;
				// Every field is copied here, private and unserialized ones too, and other
				// referenced objects such as a Dictionary or a plain class instance end up shared
				// by original and copy; Unity copies only serialized fields and gives serializable
				// class fields their own copies.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(to, Remap(f.GetValue(from), map));
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out Object m) ? m : v;
			if (v is Array a)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
				return n;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(Remap(e, map));
				return n;
			}
			return v;
		}
	}
}
