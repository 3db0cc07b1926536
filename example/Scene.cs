// The play scene, built in code as Unity would load it from the scene file: the objects that the
// scripts look up by name, each with the game's own components.
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
	/// <summary>
	/// Makes a named object, parented under the given one if there is one. The position is set
	/// after the parent, so x and y are world coordinates and not offsets from the parent. For
	/// example, PlayerHead asks for (0, 1.5) under Player at (0, 1) and ends up at 1.5, not 2.5.
	/// </summary>
	static GameObject make(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		if (parent) go.transform.parent = parent.transform;
		go.transform.position = new Vector3(x, y, 0);
		return go;
	}

	/// <summary>
	/// A UI element is a made object with a RectTransform of the given size. The default size is
	/// 100 by 40.
	/// </summary>
	static GameObject ui(string name, GameObject parent, float w = 100, float h = 40)
	{
		GameObject go = make(name, parent);
		go.AddComponent<RectTransform>().sizeDelta = new Vector2(w, h);
		return go;
	}

	/// <summary>
	/// Returns the Text component rather than the object, so callers that need the object use
	/// .gameObject, as MenuText does.
	/// </summary>
	static Text label(string name, GameObject parent)
	{
		return ui(name, parent).AddComponent<Text>();
	}

	/// <summary>
	/// A trigger collider gets OnTrigger messages and any other gets OnCollision messages. The
	/// "trigger" and "collide" commands in Program.cs send these messages.
	/// </summary>
	static BoxCollider2D collider(GameObject go, bool trigger)
	{
		BoxCollider2D c = go.AddComponent<BoxCollider2D>();
		c.isTrigger = trigger;
		return c;
	}

	/// <summary>
	/// Builds the scene; the sync script points at the sync server on 127.0.0.1:syncPort.
	/// </summary>
	public static void build(int syncPort)
	{
		// AutoMapShowScript.retryMap reloads Application.loadedLevelName, so this is the level
		// that a retry would load.
		Application.loadedLevelName = "maptest";
		GameObject map = make("MapEditor");
		// ResManagerScript must sit on the object named "MapEditor". GDataClassScript finds it
		// through that name, and putObjectToScene finds it with GetComponent on the same object.
		map.AddComponent<ResManagerScript>();
		AutoMapShowScript mapScript = map.AddComponent<AutoMapShowScript>();
		mapScript.m_mapTheme = "forest";
		mapScript.m_mapColor = "green";

		GameObject player = make("Player", null, 0, 1);
		PlayerScript playerScript = player.AddComponent<PlayerScript>();
		playerScript.m_ani = player.AddComponent<Animator>();
		// The player starts a jump: rising for 40 steps, then falling.
		player.AddComponent<Rigidbody2D>().velocity = new Vector2(0, 8);
		// The player's own body collider is solid. Its head and reward trigger below are separate
		// child objects, placed above it.
		collider(player, false);
		collider(make("PlayerHead", player, 0, 1.5f), true).gameObject.AddComponent<ImpactBrickScript>();
		collider(make("PlayerTrigger", player, 0, 1), true).gameObject.AddComponent<GetRewardTriggerScript>();
		playerScript.m_sword = playerScript.m_defSword = make("DefaultSword", player, 0.5f, 1);
		playerScript.m_sword.AddComponent<SpriteRenderer>();
		playerScript.m_gun = playerScript.m_defGun = make("DefaultGun", player, -0.5f, 1);
		playerScript.m_gun.AddComponent<SpriteRenderer>();
		make("PlayerAni", player).AddComponent<aniLinkScript>().m_obj = player;
		// With m_player set, savePlayerPos and setPlayerToNextScene use this object directly
		// instead of looking up "Player" by name.
		mapScript.m_player = player;

		GameObject cam = make("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();
		// The AudioListener is added first because CameraConMainScript's Awake fills an unset
		// m_audioListenter from the same object.
		cam.AddComponent<CameraConMainScript>();
		// AutoMapShowScript finds "SceneInfo" by name to carry a command into the next scene.
		make("SceneInfo").AddComponent<SceneLoadConfigScript>();
		make("TitleSceneScript").AddComponent<TitleSceneMainScript>().m_note = "Break the boxes, keep what drops.";

		// GDataClassScript.handleUI finds "Canvas" by name and puts new panels under it. updateUI
		// finds the "GemsLabel" and "CoinsLabel" texts by name.
		GameObject canvas = ui("Canvas", null, 1000, 1000);
		ui("UIMask", canvas, 0, 0);
		ui("UIItemMenu", canvas, 400, 60).AddComponent<UIToolBarScript>();
		label("GemsLabel", canvas);
		label("CoinsLabel", canvas);
		label("HPLabel", canvas);
		label("MPLabel", canvas);
		mapScript.m_resListUI = ui("ResList", canvas, 400, 60);
		mapScript.m_resListUI.AddComponent<ButtonListViewScript>();

		// The bag: its grid, the player's figures, the equipment slots and the detail panel.
		GameObject bagObj = ui("BagPanel", canvas, 400, 140);
		BagScript bag = bagObj.AddComponent<BagScript>();
		bag.m_curItem = -1;
		bag.m_content = ui("BagContent", bagObj, 400, 140);
		bag.m_bottonText = label("ActionLabel", bagObj);
		bag.m_upgrageButton = label("UpgradeLabel", bagObj);
		GameObject playerImage = ui("PlayerImage", bagObj);
		foreach (string name in new[] { "LevelStatus", "ExpStatus", "HPStatus", "MPStatus", "ATKStatus", "DEFStatus" })
			label(name, playerImage);
		foreach (string name in new[] { "HelmetStatus", "BreastplateStatus", "BootsStatus", "PauldronStatus", "GlovesStatus", "ShieldStatus", "SwordStatus", "GunStatus", "OtherGunStatus" })
			ui(name, playerImage);
		GameObject shop = ui("ShopMenu", bagObj, 400, 200);
		label("ShopNameLabel", shop);
		label("ShopNoteLabel", shop);
		GameObject shopIcon = ui("ShopIcon", shop);
		// The icon image gets an Image component so that its sprite, once set, shows up in the
		// host's describe output.
		shopIcon.AddComponent<ButtonInfoScript>().m_image = ui("ShopIconImage", shopIcon);
		shopIcon.GetComponent<ButtonInfoScript>().m_image.AddComponent<Image>();

		// The storage chest, paired with the bag both ways.
		GameObject chestObj = ui("ChestPanel", canvas, 400, 140);
		BagScript chest = chestObj.AddComponent<BagScript>();
		chest.m_content = ui("ChestContent", chestObj, 400, 140);
		// This chest's bag is not the scene bag, which is how it is set apart from the BagPanel
		// script.
		chest.m_sceneBag = false;
		chest.m_curItem = -1;
		chest.m_storeLid = "chest1";
		chest.m_other = bag;
		bag.m_other = chest;
		// The chest is closed at the start: "send ChestPanel SetActive true" opens it.
		chestObj.SetActive(false);

		// The menu panel: one button for each name that CommonMenusScript handles.
		GameObject menuObj = ui("MenuPanel", canvas, 600, 400);
		CommonMenusScript menu = menuObj.AddComponent<CommonMenusScript>();
		menu.m_text = "Menu";
		menu.m_textObj = label("MenuText", menuObj).gameObject;
		menu.m_waitIcon = ui("WaitIcon", menuObj);
		menu.m_waitIcon.SetActive(false);
		foreach (string name in new[] { "BackButton", "ToEditModeButton", "MainMenuButton", "NextGameButton", "SaveButton", "RetryButton",
			"StartGameButton", "ContinueButton", "ContinueButtonFree", "ContinueButtonad", "RestartGameButton", "RewardButton", "Note",
			"EditMapButton", "ResetMapButton", "BuyButton", "MsgButton", "FeedbackButton", "UpdateButton", "ShareButton", "CommentsButton" })
			ui(name, menuObj).AddComponent<Button>();
		// The drawing offered in the menu has the same lid, "lgrDrawTree", as one of the starting
		// bag items below.
		GameObject drawing = make("DrawingForSale");
		DrawableItemScript drawingItem = drawing.AddComponent<DrawableItemScript>();
		drawingItem.m_lid = "lgrDrawTree";
		drawingItem.m_price = 50;
		menu.m_obj = drawing;

		GameObject cave = ui("CaveDlg", canvas, 300, 200);
		CommonDlgScript caveDlg = cave.AddComponent<CommonDlgScript>();
		caveDlg.m_tag = "cave";
		caveDlg.m_title = label("CaveTitle", cave);
		caveDlg.m_title.text = "A cave leads down";
		// The dialog is made at the origin by ui and then moved to its place.
		cave.transform.position = new Vector3(12.7f, 3.2f, 0);

		// A box that drops a reward when hit, clicked or destroyed.
		GameObject box = make("Box", null, 0, 3);
		box.tag = "box";
		box.layer = LayerMask.NameToLayer("box");
		collider(box, false);
		box.AddComponent<BoxScript>();
		box.AddComponent<PhotonView>();
		DrawableItemScript boxItem = box.AddComponent<DrawableItemScript>();
		boxItem.m_lid = "lgrBox";
		// GetRewardScript must be on the box itself, because BoxScript finds it with GetComponent
		// when the box breaks. With the defaults (m_hp 1000, dontUseHP false), two hits of 500
		// break the box: 1000 goes to 500, then to 0, which is not above 0.
		GetRewardScript reward = box.AddComponent<GetRewardScript>();
		reward.m_rewardLid = "lgrSword1";
		ClickBoxScript clickBox = box.AddComponent<ClickBoxScript>();
		// The box has no SpriteRenderer of its own, so BoxScript's GetComponentInChildren finds
		// this child's renderer.
		clickBox.m_image = make("BoxImage", box, 0, 3);
		clickBox.m_image.AddComponent<SpriteRenderer>();
		collider(make("Destroyer", null, 0, 3), true).gameObject.AddComponent<DestoryBoxScript>();

		GameObject enemy = make("Enemy", null, 3, 1);
		// The enemy has no target or Animator. onAttack looks up "Player" by name, and onAttackEnd
		// does nothing when no Animator is found.
		enemy.AddComponent<EnemyCommonScript>();
		make("EnemyAni", enemy).AddComponent<aniLinkScript>().m_obj = enemy;

		// Two walls on the ground layer with bouncing dust between them.
		foreach (float x in new[] { -5f, 5f })
		{
			GameObject wall = make(x < 0 ? "WallLeft" : "WallRight", null, x, 0);
			wall.layer = LayerMask.NameToLayer("ground");
			collider(wall, false);
		}
		GameObject dust = make("Dust", null, 0, 0);
		Rigidbody2D dustBody = dust.AddComponent<Rigidbody2D>();
		dustBody.gravityScale = 0;
		// Without gravity, the dust keeps moving sideways at 6 units a second between the walls at
		// -5 and 5, which are 10 units apart.
		dustBody.velocity = new Vector2(6, 0);
		dust.AddComponent<jumpDust>();

		make("GridCell", null, 2, 0).AddComponent<SpriteRenderer>().gameObject.AddComponent<GridInfoScript>();
		GameObject meteor = make("Meteor");
		// The meteor is made inactive before the pool receives it along with the count 3.
		meteor.SetActive(false);
		make("Pool").AddComponent<CacheScript>().initMinCache(meteor, 3);
		GameObject relay = make("Relay");
		collider(relay, true);
		// Events on the relay are passed to this receiver, whose RelayLog prints them.
		relay.AddComponent<CollisionOrTiggerScript>().m_recv = make("RelayReceiver");
		relay.GetComponent<CollisionOrTiggerScript>().m_recv.AddComponent<RelayLog>();

		GameObject sync = make("Sync", null, 1.5f, 0);
		CSyncScript syncScript = sync.AddComponent<CSyncScript>();
		syncScript.m_serverIP = "127.0.0.1";
		syncScript.m_serverPort = syncPort;
		// Off at the start, so the log is not flooded; "send Sync SetActive true" turns it on.
		sync.SetActive(false);

		// A starting bag from the saved data, else a few items of the resource table.
		GDataClassScript data = GDataClassScript.Instance;
		// The bag is seeded only when both lists are empty.
		if (data.m_sceneItemList.Count == 0 && data.m_itemList.Count == 0)
		{
			// With null kinds, addItem reads them from the resource table through MapEditor's
			// ResManagerScript, which already exists at this point.
			data.addItem("lgrHelmet1", null, null, null, 1);
			data.addItem("lgrSword1", null, null, null, 1);
			data.addItem("lgrGun1", null, null, null, 1);
			data.addItem("lgrBread", null, null, null, 3);
			data.addItem("lgrDrawTree", null, null, null, 1);
			data.m_gemsCount = 150;
			data.m_coinsCount = 300;
			// saveToLoc writes the bag, items, coins and gems, so the next start loads this seeded
			// data.
			data.saveToLoc(null);
		}
		// The message list is not part of the saved json, so this message is added again on every
		// start.
		data.m_msgList.Add("Welcome back!");
	}
}

/// <summary>
/// The relay's receiver: prints each event that CollisionOrTiggerScript hands on.
/// </summary>
public class RelayLog : MonoBehaviour
{
	/// <summary>
	/// Each handler logs the relay object and the object it met. The trigger handlers read
	/// m_other.name directly, and the collision handlers read m_other.gameObject.name.
	/// </summary>
	void recvTriggerEnter2D(TiggerScriptItem item) { Debug.Log("relay: trigger enter from " + item.m_obj.name + " with " + item.m_other.name); }
	void recvTriggerExit2D(TiggerScriptItem item) { Debug.Log("relay: trigger exit from " + item.m_obj.name + " with " + item.m_other.name); }
	void recvCollisionEnter2D(CollisionScriptItem item) { Debug.Log("relay: collision enter from " + item.m_obj.name + " with " + item.m_other.gameObject.name); }
	void recvCollisionExit2D(CollisionScriptItem item) { Debug.Log("relay: collision exit from " + item.m_obj.name + " with " + item.m_other.gameObject.name); }
}
