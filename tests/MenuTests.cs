/*
 * Exercises the menu buttons through Host.Click on named scene objects, one host step after each
 * click. They cover level loads with their SceneInfo command, map saves, revives paid by gems or
 * by an ad, purchases, dialogs, URL opens and the wait overlay. Outside services are the doubles
 * in Services (GameServer, Store, AdService), whose counters and logs show what each button sent.
 * Each test starts with Play.start, so the player has 150 gems and full HP, a count several
 * asserts depend on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// k picks among objects sharing a name, and the step lets the click's effects land before the
	/// asserts.
	/// </summary>
	static void click(string name, int k = 0) { Host.Click(Play.obj(name, k)); Host.Step(); }
	static bool alive(string name) { return Play.obj(name) != null; }
	static SceneLoadConfigScript info { get { return Play.get<SceneLoadConfigScript>("SceneInfo"); } }
	static PlayerScript player { get { return Play.get<PlayerScript>("Player"); } }

	// setButtons fills the panel and wires each plain child button; a button with its own menu script
	// is left to it, an unknown name does nothing.
	[Fact]
	public void SetButtonsFillsAndWires()
	{
		Play.start();
		CommonMenusScript menu = Play.get<CommonMenusScript>("MenuPanel");
		menu.m_note = "n";
		// Note, image object and sprite are set before setButtons, which copies them into the
		// panel.
		menu.m_noteObj = new GameObject("NoteLabel").AddComponent<Text>().gameObject;
		menu.m_imageObj = new GameObject("Pic").AddComponent<Image>().gameObject;
		menu.m_image = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0, 0));
		GameObject odd = new GameObject("OddButton"), own = new GameObject("OwnButton");
		foreach (GameObject b in new[] { odd, own }) { b.transform.parent = menu.transform; b.AddComponent<Button>(); }
		own.AddComponent<CommonMenusScript>();
		menu.setButtons();
		Assert.Equal("n", Play.text("NoteLabel"));
		Assert.Same(menu.m_image, Play.get<Image>("Pic").sprite);
		// A button with its own CommonMenusScript gets no EventTrigger from the parent.
		Assert.Null(own.GetComponent<EventTrigger>());
		// An unknown button name is wired but does nothing, so the panel stays.
		click("OddButton");
		Assert.True(alive("MenuPanel"));
		click("BackButton");
		Assert.False(alive("MenuPanel"));
	}

	[Theory]
	[InlineData("MainMenuButton", "TilteScene", "")]
	[InlineData("StartGameButton", "SearchScene", "searchMode")]
	[InlineData("NextGameButton", "SearchScene", "searchMode")]
	[InlineData("RewardButton", "maptest", "rewardMode")]
	[InlineData("EditMapButton", "MapManager", "editMode")]
	[InlineData("ToEditModeButton", "MapManager", "editMode")]
	public void ButtonsLoadTheirLevel(string button, string level, string command)
	{
		Play.start();
		// Every level change puts the time scale back to 1 and removes the map editor.
		Time.timeScale = 0;
		click(button);
		Assert.Equal(level, Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		Assert.False(alive("MapEditor"));
		if (command.Length > 0) Assert.Equal(command, info.m_command);
		// Only EditMapButton logs "log: edit" to the game server.
		Assert.Equal(button == "EditMapButton", Services.GameServer.Logs.Contains("log: edit"));
	}

	[Fact]
	public void SaveRetryAndResetDoTheirMapAction()
	{
		Play.start();
		player.transform.position = new Vector3(4.8f, 2.6f, 0);
		click("SaveButton");
		// Saved position is cut to whole units: 4.8 and 2.6 become 4 and 2, with load position 1.
		Assert.Equal(new[] { 1, 4, 2 }, new[] { Play.data.m_playerLoadPos, Play.data.m_playerSavedPosX, Play.data.m_playerSavedPosY });
		Assert.False(alive("MenuPanel"));
		Play.start();
		click("ResetMapButton");
		Assert.False(alive("MenuPanel"));
		Host.Step();
		// Retry closes the reset dialog that the reset button opened, and no map editor is left.
		click("RetryButton");
		Assert.False(alive("UIResetMapDlg(Clone)"));
		Assert.False(alive("MapEditor"));
	}

	// The revive for 100 gems, and 30 steps in which the enemy can't hurt the player.
	[Fact]
	public void ContinueRevivesForGems()
	{
		Play.start();
		PlayerScript p = player;
		p.m_hp = 0; p.m_ani.SetInteger("status", 3); p.m_sword.GetComponent<SpriteRenderer>().enabled = false;
		p.m_target = Play.obj("Enemy");
		// Dead and hidden, with the sword hidden and a target set, to show that continue undoes
		// each of these.
		p.gameObject.SetActive(false);
		click("ContinueButton");
		Assert.True(p.gameObject.activeSelf && p.m_running && p.m_sword.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(100, p.m_hp);
		Assert.Equal(0, p.m_ani.GetInteger("status"));
		Assert.Null(p.m_target);
		// Reviving costs 100 of the starting 150 gems.
		Assert.Equal(50, PlayerPrefs.GetInt("gems"));
		Assert.False(alive("MenuPanel"));
		EnemyCommonScript enemy = Play.get<EnemyCommonScript>("Enemy");
		// One step from the click plus 28 makes 29 steps, still inside the protection, so the hit
		// is ignored; the 30th step ends it and the next hit takes 5.
		Host.Step(28);
		enemy.onAttack();
		Assert.Equal(100, p.m_hp);
		Host.Step();
		enemy.onAttack();
		Assert.Equal(95, p.m_hp);
	}

	// Under 100 gems: the note, the store asked, nobody revives, even when the store pays.
	[Fact]
	public void ContinueWithTooFewGemsAsksTheStore()
	{
		Play.start();
		Play.data.m_gemsCount = 99;
		player.m_hp = 0;
		click("ContinueButton");
		// 99 gems are short of 100, so the note shows and nothing is spent.
		Assert.Equal("You do not have enough gems", Play.text("NoteText"));
		Assert.Equal(99, Play.data.m_gemsCount);
		Services.Store.PayNext = true;
		click("ContinueButton");
		// The store's payment adds 100 gems, 99 to 199, but the revive is not retried.
		Assert.Equal(199, Play.data.m_gemsCount);
		Assert.Equal(0, player.m_hp);
		Assert.True(alive("MenuPanel"));
	}

	[Fact]
	public void ContinueByAdThenFree()
	{
		Play.start();
		int ads = Services.AdService.shownCount;
		player.m_hp = 1;
		AudioListener audio = Play.get<AudioListener>("Main Camera");
		click("ContinueButtonad");
		Assert.Equal(100, player.m_hp);
		Assert.Equal(ads + 1, Services.AdService.shownCount);
		// The ad revive mutes audio while the ad shows and costs no gems.
		Assert.False(audio.enabled);
		Assert.Equal(150, Play.data.m_gemsCount);
		Time.timeScale = 0;
		click("ContinueButtonFree");
		// Free continue turns audio back on and restores the time scale.
		Assert.True(audio.enabled);
		Assert.Equal(1, Time.timeScale);
		Assert.False(alive("MenuPanel"));
	}

	[Theory]
	[InlineData("sfGame", 0)]
	[InlineData("other", 1)]
	public void RestartReloadsDataAndMap(string game, int depth)
	{
		Play.start();
		Play.data.m_curGame = game;
		Play.data.m_sceneDetph = 5;
		Play.data.m_gemsCount = 7;
		click("RestartGameButton");
		// sfGame goes back to depth 0, any other game to depth 1; gems reload to the starting 150.
		Assert.Equal(depth, Play.data.m_sceneDetph);
		Assert.Equal(150, Play.data.m_gemsCount);
		Assert.Equal("maptest", Application.loadedLevelName);
		Assert.False(alive("Player"));
		Assert.Equal("gameMode autoMap", info.m_command + " " + info.m_mapName);
	}

	[Fact]
	public void BuyTakesTheDrawingForItsPrice()
	{
		Play.start();
		int drawings = Play.bag.FindAll(i => i["itemid"] == "lgrDrawTree").Count;
		click("BuyButton");
		// The price is 50, so 150 becomes 100; two saves go to the server.
		Assert.Equal(100, Play.data.m_gemsCount);
		Assert.Equal(2, Services.GameServer.Saves.Count);
		Assert.Equal(drawings + 1, Play.bag.FindAll(i => i["itemid"] == "lgrDrawTree" && i["itemcategory"] == "drawing").Count);
		// The resource list gets one child per drawing in the bag.
		Assert.Equal(drawings + 1, Play.obj("ResList").transform.childCount);
		Assert.False(alive("MenuPanel"));
	}

	// The price is cut to whole gems before the check: 49 gems refuse 50 and buy 49.9.
	[Fact]
	public void BuyChecksTheGems()
	{
		Play.start();
		Play.data.m_gemsCount = 49;
		int count = Play.bag.Count;
		click("BuyButton");
		Assert.True(alive("UINoteDlg(Clone)"));
		Assert.Equal(49, Play.data.m_gemsCount);
		Assert.Equal(count, Play.bag.Count);
		// A refused purchase sends nothing to the server.
		Assert.Empty(Services.GameServer.Saves);
		Play.get<DrawableItemScript>("DrawingForSale").m_price = 49.9f;
		click("BuyButton");
		// 49.9 is cut to 49, which 49 gems just cover.
		Assert.Equal(0, Play.data.m_gemsCount);
	}

	[Fact]
	public void DialogsAndAddresses()
	{
		Play.start();
		Play.data.m_updateUrl = "u:update";
		Play.data.m_marketingUrl = "u:share";
		click("MsgButton");
		Assert.Equal("Welcome back!", Play.obj("UIMessageView").GetComponentInChildren<Text>().text);
		click("FeedbackButton");
		click("CommentsButton");
		// The comments dialog is placed under Canvas and does not replace the feedback dialog.
		Assert.Equal("Canvas", Play.obj("UICommentsDlg(Clone)").transform.parent.name);
		Assert.True(alive("UIFeedbackDlg(Clone)"));
		click("UpdateButton");
		Assert.Equal("u:update", Application.lastOpenedUrl);
		click("ShareButton");
		Assert.Equal("u:share", Application.lastOpenedUrl);
		click("Note");
		Assert.Equal("Break the boxes, keep what drops.", Play.text("NoteText"));
	}

	[Fact]
	public void WaitBlocksClicksAndFades()
	{
		Play.start();
		CommonMenusScript menu = Play.get<CommonMenusScript>("MenuPanel");
		Image image = Play.obj("BackButton").AddComponent<Image>();
		menu.onWait();
		// After ten steps the button's image has faded to alpha 0 and clicks on it are ignored.
		Host.Step(10);
		click("BackButton");
		Assert.True(alive("MenuPanel") && menu.m_waitIcon.activeSelf && image.gameObject.activeSelf);
		Assert.Equal(0, image.color.a);
		menu.onWaitEnd();
		// onWaitEnd hides the icon and fades the image back to alpha 1, after which clicks work
		// again.
		Host.Step(10);
		Assert.False(menu.m_waitIcon.activeSelf);
		Assert.Equal(1, image.color.a);
		click("BackButton");
		Assert.False(alive("MenuPanel"));
	}

	// The cave: the return place saved (whole units) only when leaving depth 0.
	[Fact]
	public void CaveSendsThePlayerDown()
	{
		Play.start();
		Time.timeScale = 0;
		Play.obj("CaveDlg").SendMessage("onButtonDown");
		// Leaving depth 0 saves the load place 1 and the cave's position cut to whole units (12,
		// 3), and depth becomes 1.
		Assert.Equal(new[] { 1, 12, 3, 1 }, new[] { Play.data.m_playerLoadPos, Play.data.m_playerSavedPosX, Play.data.m_playerSavedPosY, Play.data.m_sceneDetph });
		Assert.Equal(1000, Play.get<RectTransform>("UIMask").sizeDelta.x);
		Assert.Equal(1, Time.timeScale);
		// The level load happens on the next step, not at the button press.
		Host.Step();
		Assert.Equal("maptest", Application.loadedLevelName);
		Assert.Equal("tiled", player.m_lastSceneFrame);
		Assert.Equal("gameMode autoMap", info.m_command + " " + info.m_mapName);
		Assert.False(alive("CaveDlg"));
		Play.start();
		Play.obj("CaveDlg").transform.position = new Vector3(30, 9, 0);
		Play.data.m_sceneDetph = 1;
		Play.obj("CaveDlg").SendMessage("onButtonDown");
		// From depth 1 nothing is saved, so X stays 0 while depth still goes up to 2.
		Assert.Equal(new[] { 0, 2 }, new[] { Play.data.m_playerSavedPosX, Play.data.m_sceneDetph });
	}
}
