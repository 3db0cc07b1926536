/*
 * Runs a shared menu panel. On Start it fills the optional image, text and note widgets, then
 * gives each child button a PointerClick EventTrigger routed to onButtonClick, which dispatches on
 * the clicked object's name. Branches restore the player (for 100 gems, free, or with an ad),
 * restart or change scenes through the SceneInfo object, buy drawing items, open message, feedback
 * and comments dialogs, or open links held in GDataClassScript. onWait and onWaitEnd bracket slow
 * work: the first sets m_waiting so clicks are ignored, and the second clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Runtime.InteropServices;

public class CommonMenusScript : MonoBehaviour {

	public string m_text = string.Empty;
	public string m_note = string.Empty;
	public GameObject m_closeButton;
	public Sprite m_image;
	public GameObject m_imageObj;
	public GameObject m_textObj;
	public GameObject m_noteObj;
	public Dictionary<string,string> m_data;
	/// <summary>
	/// Item bought by BuyButton through its DrawableItemScript. If it is unset, BuyButton does
	/// nothing.
	/// </summary>
	public GameObject m_obj;

	public GameObject m_waitIcon;
	/// <summary>
	/// Set by onWait and cleared by onWaitEnd. While it is true, onButtonClick returns at once for
	/// every click.
	/// </summary>
	bool m_waiting;
	
    [DllImport ("__Internal", EntryPoint = "_showad")]
    private static extern int _showad(string title, string msg);

	void Start () {
		setButtons();
	}
	
	/// <summary>
	/// Public so a caller can assign m_text, m_note or m_image after creation and refresh the
	/// panel. Each widget is written only when its object is assigned.
	/// </summary>
	public void setButtons()
	{
		// The sprite is replaced only when both the target and a sprite are set, so an empty
		// m_image keeps the existing sprite.
		if(m_imageObj && m_image)
		{
			m_imageObj.GetComponent<Image>().sprite =m_image;
		}
		
		if(m_textObj)
		{
			m_textObj.GetComponent<Text>().text = m_text;
		}
		
		if(m_noteObj)
		{
			m_noteObj.GetComponent<Text>().text = m_note;
		}

		// GetComponentsInChildren also returns a Button on this object itself, which is why the
		// next check excludes gameObject.
		Button[] buttons = gameObject.GetComponentsInChildren<Button>();
		foreach (Button button in buttons)
		{
			GameObject obj =  button.gameObject;
			if (obj && obj != gameObject)
			{
				// A button carrying its own CommonMenusScript is left alone, so it keeps the
				// handler its own script installs.
				if (obj.GetComponent<CommonMenusScript>())
				{
					continue;

				}

				if(obj)
				{
					EventTrigger trigger = obj.GetComponent<EventTrigger>();
					if (trigger == null)
					{
						trigger = obj.AddComponent<EventTrigger>();
					}
					// Replacing the list drops earlier entries, so calling setButtons again leaves
					// one click listener, not two.
					trigger.triggers = new List<EventTrigger.Entry>();
					EventTrigger.Entry en = new EventTrigger.Entry();
					en.eventID = EventTriggerType.PointerClick;
					en.callback = new EventTrigger.TriggerEvent();
					en.callback.AddListener(onButtonClick);
					trigger.triggers.Add(en);
				}
				else
				{
			 		Debug.Log("not load close button");
				}
			}
		}
	}
	void onButtonClick(BaseEventData arg0)
	{

		if (m_waiting) return;
		// The name comes from the event system's selected object, not a direct reference to the
		// button. Matching is exact and case-sensitive, and the names are distinct, so at most one
		// branch runs per click.
		GameObject obj = arg0.selectedObject;
		if (obj)
		{
			string name = obj.name;
			if (name == "BackButton")
			{
				Camera.main.GetComponent<CameraConMainScript>().hideThisUI(gameObject);
			}
			if (name == "ToEditModeButton")
			{
				Camera.main.GetComponent<CameraConMainScript>().hideThisUI(gameObject);
				GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().gotoEditorMode();
			}
			if (name == "MainMenuButton")
			{
				// Branches that leave or resume play set Time.timeScale to 1, so the game runs at
				// normal speed whatever scale the menu was opened under.
				Time.timeScale = 1.0f;
                Application.LoadLevel("TilteScene");
			}
			if (name == "SubmitButton")
			{
			}

			if (name == "NextGameButton")
			{
				Time.timeScale = 1.0f;
				GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().searchMap();
				Camera.main.GetComponent<CameraConMainScript>().hideThisUI(gameObject);
			}

			if (name == "SaveButton")
			{
				Time.timeScale = 1.0f;
				GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().savePlayerPos();
				Camera.main.GetComponent<CameraConMainScript>().hideThisUI(gameObject);
			}

			if (name == "RetryButton")
			{
				Time.timeScale = 1.0f;
				GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().retryMap();
				Camera.main.GetComponent<CameraConMainScript>().hideThisUI(gameObject);
			}

		// Sets SceneInfo to search mode and loads SearchScene. Unlike RestartGameButton, there is
		// no DefSceneInfo fallback here.
		if (name == "StartGameButton")
		{
			GameObject sceneInfoObj = GameObject.Find("SceneInfo");
			if (sceneInfoObj)
			{
				SceneLoadConfigScript conObj = sceneInfoObj.GetComponent<SceneLoadConfigScript>();
				conObj.m_command = "searchMode";
			}
	        DontDestroyOnLoad(sceneInfoObj);
			Time.timeScale = 1.0f;
            Application.LoadLevel("SearchScene");
		}

		if (name == "ContinueButton" )
			{
				// Costs 100 gems. With 99 or fewer, it shows a note, starts a gem purchase and
				// returns with nothing changed. With 250, it leaves 150 and saves the count
				// locally before the restore.
				if (GDataClassScript.Instance.m_gemsCount < 100)
				{
					GDataClassScript.Instance.showNote("You do not have enough gems");
					GDataClassScript.Instance.buyGems();
					return;
				}
				GDataClassScript.Instance.m_gemsCount-= 100;
				GDataClassScript.Instance.saveGemsToLoc();
				GDataClassScript.Instance.m_gemsButtonUsed = true;
				GameObject mapObj = GameObject.Find("MapEditor");
				if (mapObj)
				{
					// Restores the player: reactivates it, refills m_hp to m_hpMax, resets the
					// animator status and sword sprite, and restarts running. It also sets
					// cantRecvATK with a count of 30 and clears the target before refreshing the
					// player info and the UI.
					AutoMapShowScript script = mapObj.GetComponent<AutoMapShowScript>();
					script.m_player.SetActive(true);
    				script.m_player.GetComponent<PlayerScript>().m_hp = script.m_player.GetComponent<PlayerScript>().m_hpMax;
					if (script.m_player.GetComponent<PlayerScript>().m_ani)
					{
						script.m_player.GetComponent<PlayerScript>().m_ani.SetInteger("status",0);
						
                		if (script.m_player.GetComponent<PlayerScript>().m_sword)
                		{
                    		script.m_player.GetComponent<PlayerScript>().m_sword.GetComponent<SpriteRenderer>().enabled = true;
                		}

					}
					script.m_player.GetComponent<PlayerScript>().startRun();
    				script.m_player.GetComponent<PlayerScript>().killedT = 0;
					script.m_player.GetComponent<PlayerScript>().cantRecvATK = true;
					script.m_player.GetComponent<PlayerScript>().cantRecvATKCount = 30;
					script.m_player.GetComponent<PlayerScript>().m_target = null;
					script.m_player.GetComponent<PlayerScript>().updateInfo();
					GDataClassScript.Instance.updateUI();

    				Time.timeScale = 1.0f;
					Camera.main.GetComponent<CameraConMainScript>().hideThisUI(gameObject);
    			}
			}

			// Only resumes time, closes the panel and re-enables the camera's audio listener; the
			// player is not touched.
			if(name =="ContinueButtonFree")
			{		
				Time.timeScale = 1.0f;
				Camera.main.GetComponent<CameraConMainScript>().hideThisUI(gameObject);
				Camera.main.GetComponent<CameraConMainScript>().m_audioListenter.enabled = true;
			}

			if(name =="ContinueButtonad")
			{		
				GameObject mapObj = GameObject.Find("MapEditor");
				if (mapObj)
				{
					// Same restore sequence as ContinueButton but with no gem cost. m_adButtonUsed
					// is recorded instead of m_gemsButtonUsed.
					GDataClassScript.Instance.m_adButtonUsed = true;
					AutoMapShowScript script = mapObj.GetComponent<AutoMapShowScript>();
					script.m_player.SetActive(true);
    				script.m_player.GetComponent<PlayerScript>().m_hp = script.m_player.GetComponent<PlayerScript>().m_hpMax;
					if (script.m_player.GetComponent<PlayerScript>().m_ani)
					{
						script.m_player.GetComponent<PlayerScript>().m_ani.SetInteger("status",0);
                		if (script.m_player.GetComponent<PlayerScript>().m_sword)
                		{
                    		script.m_player.GetComponent<PlayerScript>().m_sword.GetComponent<SpriteRenderer>().enabled = true;
                		}

					}
					script.m_player.GetComponent<PlayerScript>().startRun();
    				script.m_player.GetComponent<PlayerScript>().killedT = 0;
					script.m_player.GetComponent<PlayerScript>().cantRecvATK = true;
					script.m_player.GetComponent<PlayerScript>().cantRecvATKCount = 30;
					script.m_player.GetComponent<PlayerScript>().m_target = null;
					script.m_player.GetComponent<PlayerScript>().updateInfo();
					GDataClassScript.Instance.updateUI();
					GDataClassScript.Instance.m_buttonT = 0;
					
    				if (GDataClassScript.Instance.m_buttonT > 1 && GDataClassScript.Instance.m_buttonT <= 10)
    				{

						Time.timeScale = 1.0f;
						Camera.main.GetComponent<CameraConMainScript>().hideThisUI(gameObject);
						Camera.main.GetComponent<CameraConMainScript>().m_audioListenter.enabled = true;
						return;
    				}
					// The listener is left disabled here. ContinueButtonFree is the branch that
					// turns it back on.
					Camera.main.GetComponent<CameraConMainScript>().m_audioListenter.enabled = false;
					GDataClassScript.Instance.m_buttonT = 180;
					GDataClassScript.Instance.applovinShow();
					
				}
			}

			if (name =="RestartGameButton")
			{

				// Depth restarts at 0 for "sfGame" and at 1 for any other game. Local data is then
				// reloaded before SceneInfo (or DefSceneInfo) is set to game mode on "autoMap".
				GDataClassScript.Instance.m_firstRun = true;
				if (GDataClassScript.Instance.m_curGame == "sfGame")
				{
					GDataClassScript.Instance.m_sceneDetph = 0;
				}
				else
				{
					GDataClassScript.Instance.m_sceneDetph = 1;
				}
				GDataClassScript.Instance.loadFromLoc(null);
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
                DontDestroyOnLoad (sceneInfoObj);

				Time.timeScale = 1.0f;
				AutoMapShowScript script = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();

				// The current player object is destroyed before the camera is pointed at "maptest"
				// with m_act 5, the same switch CommonDlgScript uses.
				Destroy(script.GetComponent<AutoMapShowScript>().m_player);  

				GameObject.Find("UIMask").GetComponent<RectTransform>().sizeDelta = 
					new Vector2(1000.0f,1000.0f);
    			GameObject.Find("UIMask").GetComponent<RectTransform>().position = 
					new Vector3(0.0f,0.0f,1.0f);
				
				Camera.main.GetComponent<CameraConMainScript>().m_nextScene = "maptest";
				Camera.main.GetComponent<CameraConMainScript>().m_act = 5;
			}

			// RewardButton and EditMapButton each set a mode command on SceneInfo and keep it
			// across the load so the next scene can read it. They have no DefSceneInfo fallback.
			if (name =="RewardButton")
			{
		    	GameObject sceneInfoObj = GameObject.Find("SceneInfo");
	    	    if (sceneInfoObj)
	    	    {
	    	        SceneLoadConfigScript conObj = sceneInfoObj.GetComponent<SceneLoadConfigScript>();
	    	        conObj.m_command = "rewardMode";
	    	    }
                DontDestroyOnLoad (sceneInfoObj);

				Time.timeScale = 1.0f;
            	Application.LoadLevel("maptest");
			}

			// Works only where an object named TitleSceneScript exists; elsewhere the click does
			// nothing.
			if(name =="Note")
            {

                GameObject titleObj = GameObject.Find("TitleSceneScript");
                if(titleObj)
                {
                    TitleSceneMainScript s = titleObj.GetComponent<TitleSceneMainScript>();
                    s.onShowNote();
                }
            }

			if(name =="EditMapButton")
			{

		    	GameObject sceneInfoObj = GameObject.Find("SceneInfo");
	    	    if (sceneInfoObj)
	    	    {
	    	        SceneLoadConfigScript conObj = sceneInfoObj.GetComponent<SceneLoadConfigScript>();
	    	        conObj.m_command = "editMode";
	    	    }
                DontDestroyOnLoad (sceneInfoObj);

				Time.timeScale = 1.0f;
                Application.LoadLevel ("MapManager");
				GDataClassScript.Instance.saveLog("log","edit",null);
			}
			// Asks the map to show its reset UI, then closes this panel even when MapEditor is not
			// found.
			if(name =="ResetMapButton")
		    {
		          GameObject mapObj = GameObject.Find("MapEditor");
		            if(mapObj)
		            {
		                AutoMapShowScript s = mapObj.GetComponent<AutoMapShowScript>();
		                s.showResetMapUI();
		            }
					Camera.main.GetComponent<CameraConMainScript>().hideThisUI(gameObject);
		    }
			
			if (name=="BuyButton" && m_obj)
			{
				DrawableItemScript drItem = m_obj.GetComponent<DrawableItemScript>();
				if(drItem)
				{

					// The price is cast to int for both the check and the deduction. With 120 gems
					// and a price of 100, the check passes and 20 remain; with 90 gems, the note
					// is shown and nothing changes.
					if ((int)drItem.m_price > GDataClassScript.Instance.m_gemsCount)
					{
						GDataClassScript.Instance.showNote("Your gems are not sufficient to activate this item, take adventures in the scenes of other players to get gems for free");
						return;
					}
					
					// saveToServer runs once after the deduction and again after the item is
					// added; local saving is used only by ContinueButton.
					GDataClassScript.Instance.m_gemsCount -= (int)drItem.m_price;
                    GDataClassScript.Instance.saveToServer();

					
					GDataClassScript.Instance.addItem(drItem.m_lid,"other","drawing","s",1);
                    GDataClassScript.Instance.saveToServer();
					Camera.main.GetComponent<CameraConMainScript>().hideThisUI(gameObject);
					// Rebuilds the resource list buttons after the purchase, through the map
					// editor's m_resListUI.
					GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>().m_resListUI.GetComponent<ButtonListViewScript>().updateButtons();
				}
			}

			if (name =="MsgButton")
			{
		    	// The new dialog is parented beside this panel and centred. Its list view is then
		    	// found by the name "UIMessageView", and GameObject.Find returns only active
		    	// objects.
		    	GameObject uiObj = (GameObject)Resources.Load("UIMessageShow");
		    	uiObj = Instantiate(uiObj);
				uiObj.transform.parent = gameObject.transform.parent;
				GDataClassScript.Instance.handleUI(uiObj);
		    	uiObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
		    	UIMessageListScript msgScript = GameObject.Find(
				"UIMessageView").GetComponent<UIMessageListScript>();
				msgScript.setList(GDataClassScript.Instance.m_msgList);
			}
			
			if (name == "FeedbackButton")
			{
		    	// Feedback and comments load their prefab and skip everything if it is missing.
		    	GameObject uiObj = (GameObject)Resources.Load("UIFeedbackDlg");
				if(uiObj)
				{
		    		uiObj = Instantiate(uiObj);
					uiObj.transform.parent = gameObject.transform.parent;
					GDataClassScript.Instance.handleUI(uiObj);
		    		uiObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
				}
			}

			if (name == "UpdateButton")
			{
				// Both links come from GDataClassScript, not from this panel.
				Application.OpenURL(GDataClassScript.Instance.m_updateUrl);
			}
			if (name=="ShareButton")
			{
				Application.OpenURL(GDataClassScript.Instance.m_marketingUrl);
			}

			if (name =="CommentsButton")
			{
		    	GameObject uiObj = (GameObject)Resources.Load("UICommentsDlg");
				if(uiObj)
				{
		    		uiObj = Instantiate(uiObj);
					uiObj.transform.parent = gameObject.transform.parent;
					GDataClassScript.Instance.handleUI(uiObj);
		    		uiObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);
				}
			}
		}	
	}

	/// <summary>
	/// Pairs with onWaitEnd; until that runs, every click is ignored. Each child button gets an
	/// AutoHideUIScript with m_showThis true and speed 0.1.
	/// </summary>
	public void onWait()
	{
		m_waiting = true;

		if(m_waitIcon)
		{
			m_waitIcon.SetActive(true);
		}

		// Skips a Button on this object itself, the same rule setButtons uses.
		Button[] buttons = GetComponentsInChildren<Button>();
		foreach (Button button in buttons)
		{
			if ((button.gameObject) != gameObject)
			{

				AutoHideUIScript autoHide =
				 button.gameObject.AddComponent<AutoHideUIScript>();
				autoHide.m_showThis = true;
				autoHide.m_speed = 0.1f;

			}
		}


	}

	/// <summary>
	/// Undoes onWait. It clears the flag, hides the optional icon and gives each child button an
	/// AutoShowForUI set up with setTime(0.1, 1.0, true).
	/// </summary>
	public void onWaitEnd()
	{
		m_waiting = false;

		if(m_waitIcon)
		{
			m_waitIcon.SetActive(false);
		}

		Button[] buttons = GetComponentsInChildren<Button>();
		foreach (Button button in buttons)
		{
			if ((button.gameObject) != gameObject)
			{
		

				AutoShowForUI  autoShow = button.gameObject.AddComponent<AutoShowForUI>();
				autoShow.setTime(0.1f,1.0f,true);
			}

		}

	}

}
