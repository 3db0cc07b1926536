/*
 * Rebuilds the list on each setList call: the old rows are destroyed, then every string gets a new
 * UIBagItemInfo row placed below the previous ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// On "UIMessageView": one text row (UIBagItemInfo) per message, top down.
/// </summary>
public class UIMessageListScript : MonoBehaviour {
	public float m_rowHeight = 60.0f;
	List<GameObject> m_rows = new List<GameObject>();

	public void setList(List<string> c_list) {
		foreach (GameObject obj in m_rows) {
			Destroy(obj);
		}
		m_rows.Clear();
		if (c_list == null) return;
		foreach (string msg in c_list) {
			GameObject row = (GameObject)Instantiate(Resources.Load("UIBagItemInfo"));
			row.GetComponentInChildren<Text>().text = msg;
			row.transform.parent = transform;
			row.transform.localScale = new Vector3(1, 1, 1);
			// Count is read before Add, so the third row sits at y = -120 with the default height
			// of 60.
			row.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -m_rows.Count * m_rowHeight);
			m_rows.Add(row);
		}
	}
}
