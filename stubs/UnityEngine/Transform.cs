// Stand-in for Unity's Transform and RectTransform: local position, z rotation and scale, the
// parent/children tree (setting parent keeps the world position, rotation and scale) and the
// world values computed from it. RectTransform adds the UI layout values; anchoredPosition is the
// local x,y.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		Vector3 m_localEuler;
		Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		public Vector3 localEulerAngles { get { return m_localEuler; } set { m_localEuler = value; } }
		public Vector3 eulerAngles
		{
			get { Vector3 e = m_parent == null ? m_localEuler : m_parent.eulerAngles + m_localEuler; return new Vector3(deg(e.x), deg(e.y), deg(e.z)); }
			set { m_localEuler = m_parent == null ? value : value - m_parent.eulerAngles; }
		}
		static float deg(float a) { a %= 360f; return a < 0 ? a + 360f : a; }

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}
		public Vector3 lossyScale
		{
			get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			// Only the z angle rotates points here; Unity applies the full 3D rotation, so x and y
			// angles change nothing in this stub.
			Vector3 q = localPosition + rotZ(Vector3.Scale(localScale, p), m_localEuler.z);
			return m_parent == null ? q : m_parent.TransformPoint(q);
		}
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 q = (m_parent == null ? w : m_parent.InverseTransformPoint(w)) - localPosition;
			q = rotZ(q, -m_localEuler.z);
			return new Vector3(div(q.x, localScale.x), div(q.y, localScale.y), div(q.z, localScale.z));
		}
		static float div(float a, float b) { return b == 0 ? 0 : a / b; }
		static Vector3 rotZ(Vector3 v, float degrees)
		{
			if (degrees == 0) return v;
			double r = degrees * Math.PI / 180, c = Math.Cos(r), s = Math.Sin(r);
			return new Vector3((float)(v.x * c - v.y * s), (float)(v.x * s + v.y * c), v.z);
		}

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }
		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position, euler = eulerAngles, scale = lossyScale;
			attachTo(p);
			if (!worldPositionStays) return;
			position = pos;
			eulerAngles = euler;
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			localScale = new Vector3(ps.x == 0 ? scale.x : scale.x / ps.x, ps.y == 0 ? scale.y : scale.y / ps.y, ps.z == 0 ? scale.z : scale.z / ps.z);
		}
		internal void attachTo(Transform p)
		{
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = p;
			if (p != null) p.m_children.Add(this);
		}

		public int childCount { get { return m_children.Count; } }
		public Transform GetChild(int index) { return m_children[index]; }

		internal virtual void copyLocal(Transform t)
		{
			localPosition = t.localPosition;
			localScale = t.localScale;
			m_localEuler = t.m_localEuler;
		}

		// Hands place, parent and children over to the RectTransform that replaces this one.
		internal void swapTo(RectTransform rt)
		{
			rt.copyLocal(this);
			rt.m_parent = m_parent;
			if (m_parent != null) m_parent.m_children[m_parent.m_children.IndexOf(this)] = rt;
			foreach (Transform c in m_children) { c.m_parent = rt; rt.m_children.Add(c); }
			m_children.Clear();
			m_parent = null;
			m_destroyed = true;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		/// <summary>
		/// Anchors, pivot and size play no part here, while Unity measures anchoredPosition from
		/// the anchors' reference point to the pivot.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		internal override void copyLocal(Transform t)
		{
			base.copyLocal(t);
			RectTransform r = t as RectTransform;
			if (r == null) return;
			sizeDelta = r.sizeDelta; anchorMin = r.anchorMin; anchorMax = r.anchorMax; pivot = r.pivot;
		}
	}
}
