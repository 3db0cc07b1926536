using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the alpha of the object's images and texts (children too) up to m_alpha over m_time
/// seconds, then removes itself. With the flag set the object is made active again first.
/// </summary>
public class AutoShowForUI : MonoBehaviour {
	float m_time = 0.1f;
	float m_alpha = 1.0f;
	float m_timer;

	public void setTime(float c_time, float c_alpha, bool c_flag) {
		m_time = c_time;
		m_alpha = c_alpha;
		m_timer = 0;
		// A fade-out still running would undo this fade-in.
		AutoHideUIScript hide = GetComponent<AutoHideUIScript>();
		if (hide) {
			Destroy(hide);
		}
		if (c_flag) {
			gameObject.SetActive(true);
		}
	}

	void Update () {
		m_timer += Time.deltaTime;
		float alpha = m_alpha;
		if (m_time > 0 && m_timer < m_time) {
			alpha = m_alpha * m_timer / m_time;
		}
		// Alpha only goes up, so parts already brighter stay as they are.
		foreach (Graphic a in GetComponentsInChildren<Graphic>()) {
			Color c = a.color;
			c.a = Mathf.Max(c.a, alpha);
			a.color = c;
		}
		if (alpha >= m_alpha) {
			Destroy(this);
		}
	}
}
