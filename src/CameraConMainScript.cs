using UnityEngine;

/// <summary>
/// On the main camera. Setting m_act to 5 loads m_nextScene on the next Update.
/// </summary>
public class CameraConMainScript : MonoBehaviour {
	public string m_nextScene = string.Empty;
	public int m_act;
	public AudioListener m_audioListenter;

	void Awake () {
		if (m_audioListenter == null) {
			m_audioListenter = GetComponent<AudioListener>();
		}
	}

	void Update () {
		if (m_act == 5) {
			m_act = 0;
			Application.LoadLevel(m_nextScene);
		}
	}

	/// <summary>
	/// Hides the panel and deletes it through CommonDlgScript.hideThis.
	/// </summary>
	public void hideThisUI(GameObject c_ui) {
		if (c_ui == null) return;
		c_ui.AddComponent<CommonDlgScript>().hideThis();
	}
}
