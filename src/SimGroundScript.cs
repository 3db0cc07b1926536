using UnityEngine;

/// <summary>
/// A ground line for a thrown drop: it falls at most m_len below where setLen found it, bounces
/// once with m_bounce of its speed, and stops when it lands again. loadShadow puts a shadow on
/// that line.
/// </summary>
public class SimGroundScript : MonoBehaviour {
	public float m_len;
	public float m_bounce;
	float m_groundY;
	bool m_bounced;
	GameObject m_shadow;

	public void setLen(float c_len, float c_bounce) {
		m_len = c_len;
		m_bounce = c_bounce;
		m_groundY = transform.position.y - c_len;
	}

	public void loadShadow() {
		Texture2D tex = (Texture2D)Resources.Load("shadow");
		m_shadow = new GameObject("shadow");
		SpriteRenderer sr = m_shadow.AddComponent<SpriteRenderer>();
		if (tex) {
			sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		}
		m_shadow.transform.position = new Vector3(transform.position.x, m_groundY, transform.position.z + 0.001f);
		m_shadow.transform.parent = transform;
	}

	// The shadow stays on the ground line under the drop, placed after the physics step has moved it.
	void Update () {
		if (m_shadow) {
			m_shadow.transform.position = new Vector3(transform.position.x, m_groundY, transform.position.z + 0.001f);
		}
	}

	void FixedUpdate () {
		Rigidbody2D body = GetComponent<Rigidbody2D>();
		if (body == null || body.isKinematic || transform.position.y > m_groundY) return;
		Vector3 pos = transform.position;
		pos.y = m_groundY;
		transform.position = pos;
		Vector2 v = body.velocity;
		if (v.y >= 0) return;
		if (!m_bounced && m_bounce > 0) {
			m_bounced = true;
			body.velocity = new Vector2(v.x, -v.y * m_bounce);
			return;
		}
		body.velocity = new Vector2(0, 0);
		body.isKinematic = true;
	}
}
