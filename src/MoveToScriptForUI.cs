using UnityEngine;

/// <summary>
/// Moves the panel's anchoredPosition toward m_dest at m_speed units a second. On arrival it
/// deletes the panel when m_autoDelObj is set, else removes itself.
/// </summary>
public class MoveToScriptForUI : MonoBehaviour {
	public Vector2 m_dest;
	public bool m_autoDelObj;
	public float m_speed = 2000.0f;

	void Update () {
		RectTransform rt = GetComponent<RectTransform>();
		if (rt) {
			Vector2 pos = rt.anchoredPosition;
			float dx = m_dest.x - pos.x;
			float dy = m_dest.y - pos.y;
			float dist = Mathf.Sqrt(dx * dx + dy * dy);
			float step = m_speed * Time.deltaTime;
			if (dist > step) {
				rt.anchoredPosition = new Vector2(pos.x + dx / dist * step, pos.y + dy / dist * step);
				return;
			}
			rt.anchoredPosition = m_dest;
		}
		if (m_autoDelObj) {
			Destroy(gameObject);
		} else {
			Destroy(this);
		}
	}
}
