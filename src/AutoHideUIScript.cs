using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the alpha of the object's images and texts (children too) to 0 over m_speed seconds,
/// after a delay. Once hidden the object is deleted (m_delWhenHide), kept active but faded
/// (m_showThis) or deactivated, and this script removes itself.
/// </summary>
public class AutoHideUIScript : MonoBehaviour {
	public bool m_delWhenHide;
	public bool m_showThis;
	public float m_speed = 0.1f;
	float m_delay;
	float m_timer;

	public void setTime(float c_time, float c_delay) {
		m_speed = c_time;
		m_delay = c_delay;
		m_timer = 0;
	}

	void Update () {
		m_timer += Time.deltaTime;
		if (m_timer < m_delay) return;
		float rate = 0;
		if (m_speed > 0) {
			rate = Mathf.Max(0, 1 - (m_timer - m_delay) / m_speed);
		}
		// Alpha only goes down, so parts already fainter than the fade stay as they are.
		foreach (Graphic a in GetComponentsInChildren<Graphic>()) {
			Color c = a.color;
			c.a = Mathf.Min(c.a, rate);
			a.color = c;
		}
		if (rate > 0) return;
		if (m_delWhenHide) {
			Destroy(gameObject);
		} else if (!m_showThis) {
			gameObject.SetActive(false);
		}
		Destroy(this);
	}
}
