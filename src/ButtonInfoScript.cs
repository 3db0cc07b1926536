using UnityEngine;

/// <summary>
/// One cell button: its item id and index, the item object it shows, its icon and count text.
/// </summary>
public class ButtonInfoScript : MonoBehaviour {
	public int m_buttonIndex = -1;
	public string m_buttonID = string.Empty;
	public GameObject m_image;
	public GameObject m_obj;
	public GameObject m_bottomText;
}
