/*
 * Drives the bag and chest panels through the same entry points the UI uses. A pointer press on a
 * cell selects it, and then onUse, onPut, onRemoveItem, onMoveItemTo or onButtonUpgrade acts on
 * that selection. The tests check the result through labels, cell sprites and the item lists in
 * Play.bag and Play.data. Each test calls Play.start first, so the starting bag and 300 coins hold
 * at its top. The chest is filled through its PlayerPrefs save before its panel is activated,
 * because the chest reads its contents when it is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The bag and the storage chest of the example's scene, driven as the player drives them.
// Starting bag: 0 lgrHelmet1, 1 lgrSword1, 2 lgrGun1, 3 lgrBread x3, 4 lgrDrawTree; 300 coins.
public class BagTests
{
	/// <summary>
	/// Looked up again on every access, so these still find the live panels after a later
	/// Play.start or scene rebuild in the same test.
	/// </summary>
	static BagScript bag { get { return Play.get<BagScript>("BagPanel"); } }
	static BagScript chest { get { return Play.get<BagScript>("ChestPanel"); } }
	static PlayerScript player { get { return Play.get<PlayerScript>("Player"); } }

	// The live cell of that index in a grid (slots are found by name).
	static ButtonInfoScript cell(BagScript b, int i)
	{
		// Matches on m_buttonIndex, not child order, because a category page leaves gaps: the food
		// page has no cell 0.
		foreach (ButtonInfoScript c in b.m_content.GetComponentsInChildren<ButtonInfoScript>())
			if (c.m_buttonIndex == i) return c;
		// Null when no cell carries the index, which is what ends the walk in shown.
		return null;
	}

	/// <summary>
	/// One host step after the press lets the selection, the detail labels and the chest clearing
	/// settle before the test reads them.
	/// </summary>
	static void down(GameObject obj) { Host.PointerDown(obj); Host.Step(); }

	/// <summary>
	/// Press, act, then 100 steps, so that delayed effects such as the HP label and slot objects
	/// are in place before the asserts.
	/// </summary>
	static void use(BagScript b, int i) { down(cell(b, i).gameObject); b.onUse(); Host.Step(100); }

	static string note() { return Play.obj("UINoteDlg(Clone)").GetComponent<CommonMenusScript>().m_text; }

	/// <summary>
	/// Unity's bool conversion treats a missing sprite as false, so an empty cell gives null rather
	/// than throwing.
	/// </summary>
	static string sprite(ButtonInfoScript c) { Sprite s = c.m_image.GetComponent<Image>().sprite; return s ? s.texture.name : null; }

	// The chest's save holds these items (bread x2 stacks), then the player opens it.
	static void openChest(params string[] lids)
	{
		List<string> json = new List<string>();
		for (int i = 0; i < lids.Length; i++)
			json.Add("{\"lid\":\"" + lids[i] + "\",\"durability\":-1,\"sceneLid\":\"c" + i + "\"," + (lids[i] == "lgrBread" ? "\"count\":2,\"type\":\"m\"}" : "\"count\":1,\"type\":\"s\"}"));
		// Must be written before the panel is activated, because the chest loads this key when it
		// is shown.
		PlayerPrefs.SetString("chest1", "[" + string.Join(",", json) + "]");
		chest.gameObject.SetActive(true);
		Host.Step();
	}

	// What a grid shows: each item cell's icon and count.
	static string shown(BagScript b)
	{
		string s = "";
		// Walks indices 0, 1, 2 and so on until the first missing one, so a page without cell 0
		// shows as an empty string.
		for (ButtonInfoScript c = cell(b, 0); c; c = cell(b, c.m_buttonIndex + 1))
			s += sprite(c) + c.m_bottomText.GetComponent<Text>().text + " ";
		return s.Trim();
	}

	[Fact]
	public void ShowDrawsCellsSlotsStatsAndACategoryPage()
	{
		Play.start();
		// Twelve cells while the bag holds five items, so the grid always has 12 slots however
		// many items are in it.
		Assert.Equal(12, bag.m_content.GetComponentsInChildren<ButtonInfoScript>().Length);
		Assert.Equal("lgrHelmet1", sprite(cell(bag, 0)));
		Assert.Equal("3", cell(bag, 3).m_bottomText.GetComponent<Text>().text);
		// A single item shows no count, while bread shows "3".
		Assert.Equal("", cell(bag, 4).m_bottomText.GetComponent<Text>().text);
		Assert.Equal("HP: 100/100", Play.text("HPStatus"));
		Assert.Equal("Lv. 1", Play.text("LevelStatus"));
		Assert.NotNull(Play.obj("HelmetStatus").GetComponent<TableViewCellClickScript>());
		bag.m_category = "food";
		bag.onPageShow();
		Host.Step();
		// The food page still builds all 12 cells, but only bread's cell keeps index 3 and there
		// is no cell 0.
		Assert.Equal(12, bag.m_content.GetComponentsInChildren<ButtonInfoScript>().Length);
		Assert.Equal("lgrBread", sprite(cell(bag, 3)));
		Assert.Null(cell(bag, 0));
	}

	// A category page's cell carries its item's place in the list: selecting and using it eats the bread.
	[Fact]
	public void UseOnACategoryPageActsOnTheShownItem()
	{
		Play.start();
		bag.m_category = "food";
		bag.onPageShow();
		Host.Step();
		// Bread heals 30, so 40 becomes the 70 checked below.
		player.m_hp = 40;
		down(bag.m_content.GetComponentInChildren<ButtonInfoScript>().gameObject);
		// The selection copy takes the item's index in the full list, 3, not its place on the
		// page, 0.
		Assert.Equal(3, Play.get<ButtonInfoScript>("UIBagButtonSel(Clone)").m_buttonIndex);
		Assert.Equal("Bread", Play.text("ShopNameLabel"));
		bag.onUse();
		Host.Step(100);
		Assert.Equal(70, player.m_hp);
		Assert.Equal("2", Play.bag[3]["count"]);
		Assert.Equal("lgrHelmet1", Play.bag[0]["itemid"]);
	}

	[Fact]
	public void SelectLabelsFillsDetailClearsTheChestAndDragsACopy()
	{
		Play.start();
		openChest("lgrKey");
		chest.m_curItem = 0;
		down(cell(bag, 2).gameObject);
		Assert.Equal(2, Play.get<ButtonInfoScript>("UIBagButtonSel(Clone)").m_buttonIndex);
		// Selecting in the bag resets the chest's selection to -1.
		Assert.Equal(-1, chest.m_curItem);
		Assert.Equal("Equip/Use", Play.text("ActionLabel"));
		Assert.Equal("[Lv. 1]Pistol", Play.text("ShopNameLabel"));
		Assert.StartsWith("[Standard]", Play.text("ShopNoteLabel"));
		Input.mousePosition = new Vector3(50, 60, 0);
		// Eight steps with the pointer held are not yet enough for a drag copy; two more, ten in
		// all, make one at the mouse x of 50.
		Host.Step(8);
		Assert.Null(Play.obj("UIBagButtonSel(Clone)(Clone)"));
		Host.Step(2);
		Assert.Equal(50, Play.obj("UIBagButtonSel(Clone)(Clone)").transform.position.x);
		// Releasing the pointer removes the drag copy.
		Host.PointerUp(Play.obj("UIBagButtonSel(Clone)"));
		Host.Step();
		Assert.Null(Play.obj("UIBagButtonSel(Clone)(Clone)"));
		down(cell(bag, -1).gameObject);
		Assert.Equal(2, bag.m_curItem);
		// Without a note, an item's detail shows its stat rows; with one, the note alone.
		down(cell(bag, 0).gameObject);
		// Helmet1 has no note, so its stat row shows DEF+3.0%.
		Assert.Equal("DEF+3.0%", Play.get<Text>("Text").text);
		down(cell(bag, 4).gameObject);
		Assert.Equal("Places a tree.", Play.text("ShopNoteLabel"));
		// The drawing has a note, so the stat-row object is not created.
		Assert.Null(Play.obj("UIBagItemInfo(Clone)"));
	}

	[Fact]
	public void PutShowsTheSelectionOnTheToolbar()
	{
		Play.start();
		down(cell(bag, 3).gameObject);
		bag.onPut();
		Host.Step();
		ButtonInfoScript tool = Play.obj("UIItemMenu").GetComponentInChildren<ButtonInfoScript>();
		Assert.Equal("lgrBread", sprite(tool));
		Assert.Equal("3", tool.m_bottomText.GetComponent<Text>().text);
	}

	[Fact]
	public void UseEquipsEatsAndPlacesADrawing()
	{
		Play.start();
		string helmet = Play.bag[0]["sceneLid"];
		player.m_hp = 50;
		// At 50 HP the helmet leaves HP unchanged and moves out of the bag, so the five items
		// become four.
		use(bag, 0);
		Assert.Equal("HP: 50/100", Play.text("HPLabel"));
		Assert.Equal(helmet, player.m_itemH);
		Assert.Equal(4, Play.bag.Count);
		Assert.Equal("DEF: 3.0%", Play.text("DEFStatus"));
		Assert.Equal("lgrHelmet1", sprite(Play.get<ButtonInfoScript>("HelmetStatus")));
		// Each Relist's slot item object goes with the next Relist: one is left, not one a Relist.
		Assert.Single(Host.Objects, o => o.name == "lgrHelmet1");
		// With the helmet gone the list has moved up, so index 1 is now the gun, which replaces
		// and hides the default gun.
		use(bag, 1);
		Assert.True(player.m_gun && player.m_gun != player.m_defGun && !player.m_defGun.activeSelf);
		// Index 1 is now bread: 50 + 30 = 80 HP, and its count drops from 3 to 2.
		use(bag, 1);
		Assert.Equal(80, player.m_hp);
		Assert.Equal("2", Play.bag[1]["count"]);
		// Index 2 is now the drawing; placing it sets the tree at the player's height and leaves
		// three items.
		down(cell(bag, 2).gameObject);
		bag.onUse();
		GameObject tree = System.Array.Find(Host.Objects, o => o.name == "lgrDrawTree" && o.activeSelf);
		Assert.Equal(player.transform.position.y, tree.transform.position.y);
		Assert.Equal(3, Play.bag.Count);
	}

	// The equip swap: the displaced helmet comes back to the bag.
	[Fact]
	public void EquipSwapReturnsTheDisplacedItem()
	{
		Play.start();
		// Helmet2 is appended at index 5. Once helmet1 is equipped the list moves up, so helmet2
		// is at index 4.
		Play.data.addItem("lgrHelmet2", null, null, null, 1);
		use(bag, 0);
		use(bag, 4);
		// The displaced helmet1 is appended at the end, index 4, and DEF goes from 3.0% to 6.0%.
		Assert.Equal("lgrHelmet1", Play.bag[4]["itemid"]);
		Assert.Equal("lgrHelmet2", Play.data.getItemInfoBySceneLid(player.m_itemH, false)["itemid"]);
		Assert.Single(Play.data.m_itemList);
		Assert.Equal("DEF: 6.0%", Play.text("DEFStatus"));
	}

	[Fact]
	public void UnequipReturnsItemsAndDefaultsAndNotWhenTheBagIsFull()
	{
		Play.start();
		// Removing from the empty sword and gun slots keeps the default weapons.
		foreach (int slot in new[] { 10006, 10007 }) { bag.m_curItem = slot; bag.onUse(); }
		Host.Step();
		Assert.True(player.m_defSword && player.m_defGun);
		// The first call equips the sword at index 1, after which the gun has moved to index 1, so
		// the second call equips the gun.
		use(bag, 1);
		use(bag, 1);
		down(Play.obj("SwordStatus"));
		Assert.Equal("Remove", Play.text("ActionLabel"));
		// Removes the sword, and 10007 then removes the gun; both go back to the bag, 3 + 2 = 5
		// items, and both default weapons show again.
		bag.onUse();
		bag.m_curItem = 10007;
		bag.onUse();
		Host.Step(100);
		Assert.Equal(player.m_defSword, player.m_sword);
		Assert.True(player.m_defSword.activeSelf && player.m_defGun.activeSelf);
		Assert.Equal("ATK: 10.0", Play.text("ATKStatus"));
		Assert.Equal(5, Play.bag.Count);
		use(bag, 0);
		while (Play.bag.Count < 12) Play.data.addItem("lgrKey", null, null, null, 1);
		bag.m_curItem = 10000;
		// Refused with a note: the bag stays at 12 and the helmet stays equipped.
		bag.onUse();
		Assert.Equal("Your bag is full", note());
		Assert.Equal(12, Play.bag.Count);
		Assert.NotEqual("", player.m_itemH);
	}

	[Fact]
	public void DiscardDropsOneUnitFromTheBagAndTheWholeEntryFromTheChest()
	{
		Play.start();
		openChest("lgrBread", "lgrKey");
		down(cell(bag, 3).gameObject);
		// Bread loses one unit, 3 to 2, and keeps its entry in the bag.
		bag.onRemoveItem();
		Assert.Equal("2", Play.bag[3]["count"]);
		down(cell(chest, 0).gameObject);
		// In the chest the whole two-bread entry goes, and the save is rewritten without it.
		chest.onRemoveItem();
		Host.Step();
		Assert.Equal("lgrKey", shown(chest));
		Assert.DoesNotContain("lgrBread", PlayerPrefs.GetString("chest1"));
	}

	// "m" items move one unit and stack, others whole; the selection steps back; a full target
	// refuses all but a stack; the chest's save comes back in the next run.
	[Fact]
	public void MoveStacksStepsBackRefusesWhenFullSavesAndTheNextRunLoads()
	{
		Play.start();
		openChest("lgrBread", "lgrKey");
		down(cell(bag, 3).gameObject);
		// Bread is type "m": one unit leaves the bag, 3 to 2, and joins the chest's stack, 2 to 3.
		bag.onMoveItemTo(chest);
		Host.Step();
		Assert.Equal("2", Play.bag[3]["count"]);
		Assert.Equal("lgrBread3 lgrKey", shown(chest));
		down(cell(bag, 4).gameObject);
		// The drawing moves whole. The bag's selection steps back from the removed index 4 to 3,
		// and the chest's save is written at once.
		bag.onMoveItemTo(chest);
		Host.Step();
		Assert.Equal(3, bag.m_curItem);
		Assert.Equal("lgrBread3 lgrKey lgrDrawTree", shown(chest));
		Assert.Contains("lgrDrawTree", PlayerPrefs.GetString("chest1"));
		down(cell(chest, 2).gameObject);
		// The chest's selection steps back from 2 to 1, and the drawing is appended to the bag at
		// index 4.
		chest.onMoveItemTo(bag);
		Host.Step();
		Assert.Equal(1, chest.m_curItem);
		Assert.Equal("lgrDrawTree", Play.bag[4]["itemid"]);
		string saved = PlayerPrefs.GetString("chest1");
		Assert.DoesNotContain("lgrDrawTree", saved);
		// A new run loaded with the saved string shows the chest as it was saved.
		Play.start();
		PlayerPrefs.SetString("chest1", saved);
		chest.gameObject.SetActive(true);
		Host.Step();
		Assert.Equal("lgrBread3 lgrKey", shown(chest));

		Play.start();
		// Twelve entries fill the chest's 12 slots.
		openChest("lgrBread", "lgrKey", "lgrKey", "lgrKey", "lgrKey", "lgrKey", "lgrKey", "lgrKey", "lgrKey", "lgrKey", "lgrKey", "lgrKey");
		down(cell(bag, 0).gameObject);
		// The helmet would need a new slot, so the move is refused and the bag keeps all five
		// items.
		bag.onMoveItemTo(chest);
		Assert.Equal("The chest is full", note());
		Assert.Equal(5, Play.bag.Count);
		down(cell(bag, 3).gameObject);
		// Bread is accepted even into a full chest, because it joins the existing stack.
		bag.onMoveItemTo(chest);
		Host.Step();
		Assert.StartsWith("lgrBread3 lgrKey", shown(chest));
		Assert.Equal(12, chest.m_content.GetComponentsInChildren<ButtonInfoScript>().Length);
		while (Play.bag.Count < 12) Play.data.addItem("lgrKey", null, null, null, 1);
		// The earlier note dialog is removed so that note() reads the new one.
		Object.Destroy(Play.obj("UINoteDlg(Clone)"));
		string inChest = shown(chest);
		down(cell(chest, 1).gameObject);
		chest.onMoveItemTo(bag);
		Host.Step();
		Assert.Equal("Your bag is full", note());
		Assert.Equal(12, Play.bag.Count);
		// The refused move leaves the chest's contents unchanged.
		Assert.Equal(inChest, shown(chest));
	}

	// The sword equipped and saved is back in its slot at the next start, not in the bag.
	[Fact]
	public void AnEquippedItemIsBackInItsSlotAfterARestart()
	{
		Play.start();
		use(bag, 1);
		string sword = player.m_itemSword;
		Host.Click(Play.obj("SaveButton"));
		// Resets the host and builds scene 0 again, so the state read below can only come from the
		// save.
		Host.Reset();
		Scene.build(0);
		Host.Step();
		Assert.Equal(sword, player.m_itemSword);
		Assert.DoesNotContain(Play.bag, item => item["sceneLid"] == sword);
		// 15 with the saved sword against 10 with the default sword.
		Assert.Equal("ATK: 15.0", Play.text("ATKStatus"));
	}

	[Fact]
	public void UpgradeSpendsLevelCubedTimesTenCoins()
	{
		Play.start();
		// Levels 1 to 2 cost 1³×10 = 10 and 2 to 3 cost 2³×10 = 80, so 300 − 90 = 210 coins
		// remain.
		bag.onButtonUpgrade();
		bag.onButtonUpgrade();
		Assert.Equal(3, player.m_level);
		Assert.Equal(210, Play.data.m_coinsCount);
		// The next level costs 3³×10 = 270, more than 210, so the third call is refused and
		// changes nothing.
		Assert.Equal("270", Play.text("UpgradeLabel"));
		bag.onButtonUpgrade();
		Assert.Equal("Not enough coins", note());
		Assert.Equal(3, player.m_level);
		Assert.Equal(210, Play.data.m_coinsCount);
	}
}
