using UnityEngine;

/// <summary>
/// The map scene's controller on "MapEditor": the scene switches, the player's saved place, the
/// reset panel and objects put into the map.
/// </summary>
public class AutoMapShowScript : MonoBehaviour {
	public GameObject m_player;
	public GameObject m_resListUI;
	public string m_mapTheme = string.Empty;
	public string m_mapColor = string.Empty;
	public float m_tiledWdith = 1.0f;
	public float m_tiledHeight = 1.0f;

	/// <summary>
	/// The player is kept through the next scene load.
	/// </summary>
	public void setPlayerToNextScene(int c_n) {
		if (m_player) {
			DontDestroyOnLoad(m_player);
		}
	}

	public void gotoEditorMode() {
		loadWithCommand("editMode", "MapManager");
	}

	public void searchMap() {
		loadWithCommand("searchMode", "SearchScene");
	}

	// SceneInfo carries the command into the next scene, so it is kept through the load. The time
	// scale is global, so it is restored before leaving.
	void loadWithCommand(string c_command, string c_level) {
		GameObject sceneInfoObj = GameObject.Find("SceneInfo");
		if (sceneInfoObj) {
			SceneLoadConfigScript conObj = sceneInfoObj.GetComponent<SceneLoadConfigScript>();
			if (conObj) {
				conObj.m_command = c_command;
			}
			DontDestroyOnLoad(sceneInfoObj);
		}
		Time.timeScale = 1.0f;
		Application.LoadLevel(c_level);
	}

	/// <summary>
	/// The player's place, truncated to whole units, is where the next load puts it.
	/// </summary>
	public void savePlayerPos() {
		GameObject player = m_player ? m_player : GameObject.Find("Player");
		if (player == null) return;
		GDataClassScript.Instance.m_playerLoadPos = 1;
		GDataClassScript.Instance.m_playerSavedPosX = (int)player.transform.position.x;
		GDataClassScript.Instance.m_playerSavedPosY = (int)player.transform.position.y;
		GDataClassScript.Instance.saveToLoc(null);
	}

	/// <summary>
	/// Reloads the level, which resets the map.
	/// </summary>
	public void retryMap() {
		Application.LoadLevel(Application.loadedLevelName);
	}

	/// <summary>
	/// Shows the reset panel; its RetryButton is routed by CommonMenusScript to retryMap.
	/// </summary>
	public void showResetMapUI() {
		GameObject uiObj = (GameObject)Instantiate(Resources.Load("UIResetMapDlg"));
		GDataClassScript.Instance.handleUI(uiObj);
		uiObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
	}

	public void putObjectToScene(string c_lid, Vector3 c_pos) {
		GameObject obj = GetComponent<ResManagerScript>().makeObjectByLid(c_lid);
		if (obj == null) return;
		obj.transform.position = c_pos;
		obj.SetActive(true);
	}
}
