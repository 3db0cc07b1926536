using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows m_text in a child text object one unit above this object.
/// </summary>
public class ShowTextDlgScript : MonoBehaviour {
	public string m_mode = string.Empty;
	public string m_text = string.Empty;

	void Start () {
		GameObject obj = new GameObject("TextDlg");
		obj.AddComponent<Text>().text = m_text;
		obj.transform.position = transform.position + new Vector3(0, 1.0f, 0);
		obj.transform.parent = transform;
	}
}
