using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The map editor's resource list: one UIBagButton per drawing item in the player's bag.
/// </summary>
public class ButtonListViewScript : MonoBehaviour {
	public float m_cellSize = 60.0f;
	List<GameObject> m_buttons = new List<GameObject>();

	public void updateButtons() {
		foreach (GameObject obj in m_buttons) {
			Destroy(obj);
		}
		m_buttons.Clear();
		GameObject map = GameObject.Find("MapEditor");
		ResManagerScript rm = map ? map.GetComponent<ResManagerScript>() : null;
		foreach (Dictionary<string, string> item in GDataClassScript.Instance.m_sceneItemList) {
			string category;
			string itemId;
			if (item == null || !item.TryGetValue("itemcategory", out category) || category != "drawing") continue;
			item.TryGetValue("itemid", out itemId);
			GameObject button = (GameObject)Instantiate(Resources.Load("UIBagButton"));
			button.transform.parent = transform;
			button.transform.localScale = new Vector3(1, 1, 1);
			RectTransform tr = button.GetComponent<RectTransform>();
			tr.anchoredPosition = new Vector2(m_buttons.Count * m_cellSize, 0);
			tr.sizeDelta = new Vector2(m_cellSize, m_cellSize);
			ButtonInfoScript info = button.GetComponent<ButtonInfoScript>();
			info.m_buttonID = itemId;
			info.m_buttonIndex = m_buttons.Count;
			if (rm) {
				Image image = info.m_image.GetComponent<Image>();
				image.sprite = rm.getIconInResUseInfo(itemId);
				if (image.sprite == null) {
					image.sprite = rm.getIconInRes(itemId);
				}
			}
			m_buttons.Add(button);
		}
	}
}
