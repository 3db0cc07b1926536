// Stand-in for Unity's GameObject: name, tag, layer, active state, its components (a Transform
// always first), component lookup, SendMessage/BroadcastMessage by reflection and Find over the
// scene (prefab assets are not in the scene).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_inScene;
		internal bool m_keepOnLoad;
		/// <summary>
		/// Any string is accepted here, while Unity's tag setter throws for a tag that is not
		/// defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			attach(new Transform());
			m_inScene = inScene;
			if (inScene) Host.s_objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)m_components[0]; } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy
		{
			get { Transform p = transform.parent; return m_active && !m_destroyed && (p == null || p.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only Awake runs here, once per behaviour; Unity also calls OnEnable on each activation
		/// and OnDisable on SetActive(false), which this stub never does.
		/// </summary>
		public void SetActive(bool value)
		{
			m_active = value;
			if (value) awakeIfActive();
		}

		// Runs Awake on the not yet awoken behaviours of this object and its children that are active.
		internal void awakeIfActive()
		{
			if (!m_inScene || !activeInHierarchy) return;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb) mb.awake();
			foreach (Transform child in transform.m_children.ToArray()) child.gameObject.awakeIfActive();
		}

		internal void attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (type.IsInstanceOfType(transform)) return transform;
				RectTransform rt = new RectTransform();
				rt.m_gameObject = this;
				transform.swapTo(rt);
				m_components[0] = rt;
				return rt;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			attach(c);
			if (c is MonoBehaviour mb && m_inScene && activeInHierarchy) mb.awake();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components) if (!c.m_destroyed && c is T t) list.Add(t);
			return list.ToArray();
		}

		// Active objects only, this one included, depth first.
		public T[] GetComponentsInChildren<T>()
		{
			List<T> list = new List<T>();
			collect(list);
			return list.ToArray();
		}
		void collect<T>(List<T> list)
		{
			if (!activeInHierarchy) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in transform.m_children) child.gameObject.collect(list);
		}
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				T c = t.gameObject.GetComponent<T>();
				if (c != null && (object)c is Component) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// A missing receiver only goes to Debug.Log here, where Unity reports it as an error.
			if (!send(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			foreach (Transform t in allActive(new List<Transform>())) any |= t.gameObject.send(methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.Log("BroadcastMessage " + methodName + " has no receiver!");
		}
		List<Transform> allActive(List<Transform> list)
		{
			if (!activeInHierarchy) return list;
			list.Add(transform);
			foreach (Transform child in transform.m_children) child.gameObject.allActive(list);
			return list;
		}

		// Calls methodName on every behaviour of this object that has it; false when none has.
		internal bool send(string methodName, object value)
		{
			if (!activeInHierarchy) return false;
			bool found = false;
			foreach (Component c in m_components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_destroyed) continue;
				MethodInfo m = MonoBehaviour.findMethod(c.GetType(), methodName, value);
				if (m == null) continue;
				found = true;
				Host.call(m, c, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			return found;
		}

		// Active objects of the scene only.
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Host.s_objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
