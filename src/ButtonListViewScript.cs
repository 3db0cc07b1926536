using UnityEngine;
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
		foreach (Dictionary<string, string> item in GDataClassScript.Instance.m_sceneItemList) {
			string category;
			string itemId;
			if (item == null || !item.TryGetValue("itemcategory", out category) || category != "drawing") continue;
			item.TryGetValue("itemid", out itemId);
			m_buttons.Add(UIToolBarScript.makeButton(transform, m_buttons.Count, m_cellSize, itemId).gameObject);
		}
	}
}
