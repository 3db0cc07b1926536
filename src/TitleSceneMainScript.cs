using UnityEngine;

/// <summary>
/// On "TitleSceneScript": the title scene's note button shows m_note.
/// </summary>
public class TitleSceneMainScript : MonoBehaviour {
	public string m_note = string.Empty;

	public void onShowNote() {
		GDataClassScript.Instance.showNote(m_note);
	}
}
