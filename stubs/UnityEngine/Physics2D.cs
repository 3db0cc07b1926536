// Stand-in for Unity's 2D physics, kept plain: Collider2D/BoxCollider2D (axis-aligned boxes),
// Collision2D, Rigidbody2D (each fixed step: gravity and forces change the velocity of non-kinematic
// bodies, then every body moves by its velocity) and Physics2D.Linecast against box colliders. No
// collision solving: trigger and collision messages are sent by whoever drives the scene.
using System;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision2D
	{
		public GameObject gameObject;
		public Collider2D collider;
		public Collision2D() { }
		public Collision2D(Collider2D other) { collider = other; gameObject = other.gameObject; }
	}

	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
		public float mass = 1;
		public float gravityScale = 1;
		Vector2 m_force;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse) velocity += force / mass;
			else m_force += force;
		}
		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force) { AddForce(force, mode); }

		internal void step(float dt)
		{
			if (!isKinematic) velocity += (new Vector2(0, Physics2D.gravityY * gravityScale) + m_force / mass) * dt;
			m_force = Vector2.zero;
			transform.position += (Vector3)(velocity * dt);
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		internal const float gravityY = -9.81f;

		// The nearest active box collider on layerMask that the segment enters (triggers too); a
		// segment starting inside a box hits it at the start.
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.MaxValue;
			Vector2 d = end - start;
			foreach (GameObject go in Host.s_objects.ToArray())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (BoxCollider2D box in go.GetComponents<BoxCollider2D>())
				{
					if (!box.enabled) continue;
					Vector3 s = box.transform.lossyScale;
					Vector2 c = (Vector2)box.transform.position + new Vector2(box.offset.x * s.x, box.offset.y * s.y);
					Vector2 h = new Vector2(Math.Abs(box.size.x * s.x) / 2, Math.Abs(box.size.y * s.y) / 2);
					float tMin = 0, tMax = 1;
					if (!slab(start.x, d.x, c.x - h.x, c.x + h.x, ref tMin, ref tMax) || !slab(start.y, d.y, c.y - h.y, c.y + h.y, ref tMin, ref tMax)) continue;
					if (tMin < bestT)
					{
						bestT = tMin;
						best = new RaycastHit2D { collider = box, point = start + d * tMin };
					}
				}
			}
			return best;
		}

		static bool slab(float p, float d, float lo, float hi, ref float tMin, ref float tMax)
		{
			if (d == 0) return p >= lo && p <= hi;
			float t1 = (lo - p) / d, t2 = (hi - p) / d;
			if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
			tMin = Math.Max(tMin, t1);
			tMax = Math.Min(tMax, t2);
			return tMin <= tMax;
		}
	}
}
