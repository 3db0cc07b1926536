using UnityEngine;
using UnityEngine.UI;

public class CommonDlgScript : MonoBehaviour {

	public Text m_title;
	public Text m_buttonText;
	public string m_tag = string.Empty;
	
	// Use this for initialization
	void Start () {
	
	}

	public void hideThis()
	{
		MoveToScriptForUI moveTo = gameObject.AddComponent<MoveToScriptForUI>();
		moveTo.m_autoDelObj = true;
		moveTo.m_dest = new Vector2(0,0);
		AutoHideUIScript autoHide = gameObject.AddComponent<AutoHideUIScript>();
		autoHide.setTime(0.1f,0.0f);
		autoHide.m_delWhenHide = true;
	}

	public void onButtonDown()
	{
		if (m_tag == "cave")
		{
		    GameObject sceneInfoObj = GameObject.Find("SceneInfo");
	        if (sceneInfoObj == null)
	        {
 	           sceneInfoObj = GameObject.Find("DefSceneInfo");
	        }
	        if (sceneInfoObj)
	            {
		            SceneLoadConfigScript conObj = sceneInfoObj.GetComponent<SceneLoadConfigScript>();
		            if (conObj)
		            {
		                conObj.m_command = "gameMode";
		                conObj.m_mapName = "autoMap";
		            }
	            }
	        DontDestroyOnLoad(sceneInfoObj);

			Time.timeScale = 1;
			// Only the first descent from depth 0 stores a return position. The position is cast
			// to int, so 3.7 becomes 3 and -3.7 becomes -3.
			if (GDataClassScript.Instance.m_sceneDetph ==0)
			{
				GDataClassScript.Instance.m_playerLoadPos = 1;
				GDataClassScript.Instance.m_playerSavedPosX = (int)gameObject.transform.position.x;
				GDataClassScript.Instance.m_playerSavedPosY = (int)gameObject.transform.position.y;
			}
			GDataClassScript.Instance.m_sceneDetph++;
			GameObject playerObj = GameObject.Find("Player");
			PlayerScript player = playerObj.GetComponent<PlayerScript>();
			player.m_lastSceneFrame = "tiled";

			GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().setPlayerToNextScene(1);
			// Enlarges and recentres the UI mask, the same two steps RestartGameButton in the
			// menus performs before the same camera switch.
			GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = 
				new Vector2(1000.0f,1000.0f);
			GameObject.Find("UIMask").GetComponent<RectTransform>().position = 
				new Vector3(0.0f,0.0f,1.0f);

			Camera.main.GetComponent<CameraConMainScript>().m_nextScene = "maptest";
			Camera.main.GetComponent<CameraConMainScript>().m_act = 5;

			hideThis();
		
		}
	
	}
}
