using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The quick-use bar ("UIItemMenu"): up to m_maxCount bag items, kept by sceneLid, one
/// UIBagButton each with the item's icon and count.
/// </summary>
public class UIToolBarScript : MonoBehaviour {
	public int m_maxCount = 4;
	public float m_cellSize = 60.0f;
	public List<string> m_list = new List<string>();
	List<GameObject> m_buttons = new List<GameObject>();
	bool m_changed = true;

	public void tryAdd(string c_sceneLid) {
		if (string.IsNullOrEmpty(c_sceneLid) || m_list.Contains(c_sceneLid) || m_list.Count >= m_maxCount) return;
		m_list.Add(c_sceneLid);
		m_changed = true;
	}

	/// <summary>
	/// Drops items no longer in the bag and rebuilds the buttons: always with c_all, else only
	/// when the list changed.
	/// </summary>
	public void Relist(bool c_all) {
		if (m_list.RemoveAll(lid => findItem(lid) == null) > 0) {
			m_changed = true;
		}
		if (!c_all && !m_changed) return;
		m_changed = false;
		foreach (GameObject obj in m_buttons) {
			Destroy(obj);
		}
		m_buttons.Clear();
		for (int i = 0; i < m_list.Count; ++i) {
			Dictionary<string, string> item = findItem(m_list[i]);
			string itemId, count;
			item.TryGetValue("itemid", out itemId);
			item.TryGetValue("count", out count);
			ButtonInfoScript info = makeButton(transform, i, m_cellSize, itemId);
			info.m_bottomText.GetComponent<Text>().text = (count != null && count != "1") ? count : string.Empty;
			m_buttons.Add(info.gameObject);
		}
	}

	/// <summary>
	/// A UIBagButton in row place c_index under c_parent, showing the item's icon; the resource
	/// list uses it too.
	/// </summary>
	public static ButtonInfoScript makeButton(Transform c_parent, int c_index, float c_size, string c_itemId) {
		GameObject button = (GameObject)Instantiate(Resources.Load("UIBagButton"));
		button.transform.parent = c_parent;
		button.transform.localScale = new Vector3(1, 1, 1);
		RectTransform tr = button.GetComponent<RectTransform>();
		tr.anchoredPosition = new Vector2(c_index * c_size, 0);
		tr.sizeDelta = new Vector2(c_size, c_size);
		ButtonInfoScript info = button.GetComponent<ButtonInfoScript>();
		info.m_buttonID = c_itemId;
		info.m_buttonIndex = c_index;
		GameObject map = GameObject.Find("MapEditor");
		ResManagerScript rm = map ? map.GetComponent<ResManagerScript>() : null;
		if (rm) {
			Image image = info.m_image.GetComponent<Image>();
			image.sprite = rm.getIconInResUseInfo(c_itemId);
			if (image.sprite == null) {
				image.sprite = rm.getIconInRes(c_itemId);
			}
		}
		return info;
	}

	Dictionary<string, string> findItem(string c_sceneLid) {
		foreach (Dictionary<string, string> item in GDataClassScript.Instance.m_sceneItemList) {
			string lid;
			if (item != null && item.TryGetValue("sceneLid", out lid) && lid == c_sceneLid) {
				return item;
			}
		}
		return null;
	}
}
