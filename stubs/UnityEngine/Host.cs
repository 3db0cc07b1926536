// Stand-in for the Unity player loop, the side a host program (the example, the tests) drives:
// the scene registry, one frame step (pending Start, FixedUpdate and the physics step when
// timeScale > 0, Update, due Invokes, end-of-frame Destroys and LoadLevel), pointer events sent to
// the handlers of an object (or of its nearest ancestor that has one) and a reset for tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class Host
	{
		internal class Invocation { public MonoBehaviour target; public string method; public double due; }

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<Object> s_pendingDestroys = new List<Object>();
		internal static readonly List<Invocation> s_invokes = new List<Invocation>();

		// Every object of the scene, inactive ones too, in the order they were made.
		public static GameObject[] Objects { get { return s_objects.ToArray(); } }

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				try { frame(); }
				finally { Input.mouseButtonUp = false; }
			}
		}

		static void frame()
		{
			Time.s_time += Time.deltaTime;
			for (List<MonoBehaviour> todo = starting(); todo.Count > 0; todo = starting())
				foreach (MonoBehaviour mb in todo)
					if (!mb.m_started && live(mb)) { mb.m_started = true; mb.run("Start"); }
			if (Time.timeScale > 0)
			{
				foreach (MonoBehaviour mb in behaviours()) if (mb.m_started && live(mb)) mb.run("FixedUpdate");
				foreach (GameObject go in s_objects.ToArray())
					if (go.activeInHierarchy) foreach (Rigidbody2D rb in go.GetComponents<Rigidbody2D>()) rb.step(Time.fixedDeltaTime);
			}
			foreach (MonoBehaviour mb in behaviours()) if (mb.m_started && live(mb)) mb.run("Update");
			List<Invocation> due = s_invokes.FindAll(i => i.due <= Time.s_time + 1e-5);
			due.Sort((a, b) => a.due.CompareTo(b.due));
			foreach (Invocation i in due)
			{
				s_invokes.Remove(i);
				MethodInfo m = i.target ? MonoBehaviour.findMethod(i.target.GetType(), i.method) : null;
				if (m != null) call(m, i.target, m.GetParameters().Length == 0 ? null : new object[] { null });
				else if (i.target) Debug.Log("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
			}
			endOfFrame();
		}

		static bool live(MonoBehaviour mb) { return !mb.m_destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects.ToArray())
				foreach (Component c in go.m_components) if (c is MonoBehaviour mb) list.Add(mb);
			return list;
		}

		static List<MonoBehaviour> starting()
		{
			return behaviours().FindAll(mb => mb.m_awoken && !mb.m_started && live(mb));
		}

		static void endOfFrame()
		{
			flushDestroys();
			string level = Application.s_pendingLevel;
			if (level == null) return;
			Application.s_pendingLevel = null;
			foreach (GameObject go in s_objects.ToArray())
				if (go.transform.parent == null && !go.m_keepOnLoad) destroyNow(go, true);
			flushDestroys();
			Application.loadedLevelName = level;
			Debug.Log("Loaded level " + level);
		}

		static void flushDestroys()
		{
			while (s_pendingDestroys.Count > 0)
			{
				Object[] list = s_pendingDestroys.ToArray();
				s_pendingDestroys.Clear();
				foreach (Object o in list) destroyNow(o, true);
			}
		}

		static void destroyNow(Object o, bool notify)
		{
			if (!o) return;
			if (o is GameObject go)
			{
				if (!go.m_inScene) { Debug.Log("Destroying assets is not permitted: " + go.name); return; }
				foreach (Transform child in go.transform.m_children.ToArray()) destroyNow(child.gameObject, notify);
				if (notify)
					foreach (Component c in go.m_components.ToArray())
						if (c is MonoBehaviour mb && mb.m_awoken && !mb.m_destroyed) mb.run("OnDestroy");
				go.transform.attachTo(null);
				foreach (Component c in go.m_components) c.m_destroyed = true;
				go.m_destroyed = true;
				s_objects.Remove(go);
			}
			else if (o is Transform) Debug.Log("Can't destroy Transform component of " + o.name);
			else if (o is Component comp)
			{
				if (notify && comp is MonoBehaviour mb && mb.m_awoken) mb.run("OnDestroy");
				comp.m_destroyed = true;
				comp.gameObject.m_components.Remove(comp);
			}
			else o.m_destroyed = true;
		}

		// Runs a script method; an exception thrown inside comes out as itself.
		internal static void call(MethodInfo m, object target, object[] args)
		{
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		public static void PointerDown(GameObject obj) { send<IPointerDownHandler>(obj, (h, d) => h.OnPointerDown(d)); }
		public static void PointerUp(GameObject obj) { send<IPointerUpHandler>(obj, (h, d) => h.OnPointerUp(d)); }
		public static void Click(GameObject obj) { send<IPointerClickHandler>(obj, (h, d) => h.OnPointerClick(d)); }

		// Every enabled handler on the object, else on its nearest ancestor having one.
		static void send<T>(GameObject obj, Action<T, PointerEventData> act) where T : class
		{
			if (!obj || !obj.activeInHierarchy) return;
			PointerEventData data = new PointerEventData { selectedObject = obj, position = Input.mousePosition };
			for (Transform t = obj.transform; t != null; t = t.parent)
			{
				List<T> handlers = new List<T>();
				foreach (Component c in t.gameObject.m_components)
					if (c is T h && !c.m_destroyed && (!(c is Behaviour) || ((Behaviour)c).enabled)) handlers.Add(h);
				if (handlers.Count == 0) continue;
				foreach (T h in handlers) act(h, data);
				return;
			}
		}

		// Destroys every scene object at once (no OnDestroy), drops pending work and resets time and input.
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray()) destroyNow(go, false);
			s_objects.Clear();
			s_pendingDestroys.Clear();
			s_invokes.Clear();
			Application.s_pendingLevel = null;
			Time.timeScale = 1;
			Time.s_time = 0;
			Input.mousePosition = Vector3.zero;
			Input.touches = new Touch[0];
			Input.mouseButtonUp = false;
		}
	}
}
