using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The game's shared data, kept through scene loads: the bag (m_sceneItemList), the items out of
/// the bag (m_itemList, the equipped ones), coins, gems and the language table. An item entry holds
/// itemid, itemcategory, itemtype, type ("m" stacks, "s" single), sceneLid, durability, count, saved.
/// Saved in PlayerPrefs: "GDataClass" (json of bag, items, coins, gems) and "gems" (the gems alone).
/// </summary>
public class GDataClassScript : MonoBehaviour {
	static GDataClassScript s_instance;
	static int s_sceneLidCount;

	public int m_sceneDetph;
	public int m_playerLoadPos;
	public int m_playerSavedPosX;
	public int m_playerSavedPosY;
	public int m_gemsCount;
	public int m_coinsCount;
	public int m_buttonT;
	public bool m_gemsButtonUsed;
	public bool m_adButtonUsed;
	public bool m_firstRun = true;
	public string m_curGame = string.Empty;
	public string m_updateUrl = string.Empty;
	public string m_marketingUrl = string.Empty;
	public List<string> m_msgList = new List<string>();
	public AudioSource m_rewardSound;
	public List<Dictionary<string, string>> m_sceneItemList = new List<Dictionary<string, string>>();
	public List<Dictionary<string, string>> m_itemList = new List<Dictionary<string, string>>();
	public LngTable m_lng = new LngTable();

	class SaveData {
		public List<Dictionary<string, string>> bag;
		public List<Dictionary<string, string>> items;
		public int coins;
		public int gems;
	}

	/// <summary>
	/// The scene's one, else a new kept object made on first use, which loads the saved data.
	/// </summary>
	public static GDataClassScript Instance {
		get {
			if (s_instance == null) {
				GameObject obj = new GameObject("GDataClass");
				DontDestroyOnLoad(obj);
				s_instance = obj.AddComponent<GDataClassScript>();
				s_instance.loadFromLoc(null);
			}
			return s_instance;
		}
	}

	void Awake () {
		if (s_instance == null) {
			s_instance = this;
		}
	}

	ResManagerScript resManager () {
		GameObject map = GameObject.Find("MapEditor");
		return map ? map.GetComponent<ResManagerScript>() : null;
	}

	List<Dictionary<string, string>> listOf (bool c_sceneBag, List<Dictionary<string, string>> c_list) {
		if (c_list != null) return c_list;
		return c_sceneBag ? m_sceneItemList : m_itemList;
	}

	Dictionary<string, string> findItem (List<Dictionary<string, string>> c_list, string c_key, string c_value) {
		return c_list.Find(item => item.ContainsKey(c_key) && item[c_key] == c_value);
	}

	/// <summary>
	/// Into c_list, else the bag (c_sceneBag) or m_itemList. An "m" item joins the entry with the same
	/// itemid. Null kinds come from the resource table ("type", "category", "mt" columns); given
	/// ones win over the table.
	/// </summary>
	public void addItem (string c_lid, string c_itemType, string c_category, string c_type, int c_count, bool c_sceneBag = true, List<Dictionary<string, string>> c_list = null) {
		List<Dictionary<string, string>> list = listOf(c_sceneBag, c_list);
		ResManagerScript rm = resManager();
		int index = rm ? rm.getIndexByLid(c_lid) : -1;
		if (c_itemType == null) c_itemType = rm ? rm.getString(index, "type") : string.Empty;
		if (c_category == null) c_category = rm ? rm.getString(index, "category") : string.Empty;
		if (c_type == null) c_type = rm && rm.getString(index, "mt") == "m" ? "m" : "s";
		Dictionary<string, string> item = findItem(list, "itemid", c_lid);
		if (c_type == "m" && item != null) {
			item["count"] = (int.Parse(item["count"]) + c_count).ToString();
			return;
		}
		string durability = rm && rm.getString(index, "durability").Length > 0 ? ((int)rm.getFloat(index, "durability")).ToString() : "-1";
		item = new Dictionary<string, string>();
		item["itemid"] = c_lid;
		item["itemcategory"] = c_category;
		item["itemtype"] = c_itemType;
		item["type"] = c_type;
		item["sceneLid"] = "sl" + GetLongTime() + "_" + (s_sceneLidCount++);
		item["durability"] = durability;
		item["count"] = c_count.ToString();
		item["saved"] = "no";
		list.Add(item);
	}

	/// <summary>
	/// Takes c_count off the entry with that itemid and drops the entry at 0.
	/// </summary>
	public void removeItem (string c_lid, int c_count, bool c_sceneBag, List<Dictionary<string, string>> c_list = null) {
		List<Dictionary<string, string>> list = listOf(c_sceneBag, c_list);
		Dictionary<string, string> item = findItem(list, "itemid", c_lid);
		if (item == null) return;
		int count = int.Parse(item["count"]) - c_count;
		item["count"] = count.ToString();
		if (count <= 0) {
			list.Remove(item);
		}
	}

	/// <summary>
	/// Null when the item fits (a stack to join, or fewer than c_max entries), else the reason.
	/// </summary>
	public string isCanAddItem (string c_lid, int c_max, string c_itemType, string c_category, string c_type, int c_count, bool c_sceneBag, List<Dictionary<string, string>> c_list) {
		List<Dictionary<string, string>> list = listOf(c_sceneBag, c_list);
		ResManagerScript rm = resManager();
		if (c_type == null) c_type = rm ? rm.getString(rm.getIndexByLid(c_lid), "mt") : string.Empty;
		if ((c_type == "m" && findItem(list, "itemid", c_lid) != null) || list.Count < c_max) {
			return null;
		}
		return getStr(list == m_sceneItemList ? "Your bag is full" : "储物箱已满");
	}

	/// <summary>
	/// The entry with that sceneLid in m_itemList (c_inBag: in the bag), else null.
	/// </summary>
	public Dictionary<string, string> getItemInfoBySceneLid (string c_sceneLid, bool c_inBag) {
		return findItem(c_inBag ? m_sceneItemList : m_itemList, "sceneLid", c_sceneLid);
	}

	string toJson () {
		SaveData data = new SaveData();
		data.bag = m_sceneItemList;
		data.items = m_itemList;
		data.coins = m_coinsCount;
		data.gems = m_gemsCount;
		return JsonMapper.ToJson(data);
	}

	public void saveToLoc (object c_o) {
		PlayerPrefs.SetString("GDataClass", toJson());
		saveGemsToLoc();
	}

	/// <summary>
	/// Reads back what saveToLoc kept; with nothing saved the data stays as it is.
	/// </summary>
	public void loadFromLoc (object c_o) {
		string json = PlayerPrefs.GetString("GDataClass");
		if (json.Length > 0) {
			SaveData data = JsonMapper.ToObject<SaveData>(json);
			m_sceneItemList = data.bag != null ? data.bag : new List<Dictionary<string, string>>();
			m_itemList = data.items != null ? data.items : new List<Dictionary<string, string>>();
			m_coinsCount = data.coins;
		}
		m_gemsCount = PlayerPrefs.GetInt("gems", m_gemsCount);
	}

	public void saveGemsToLoc () {
		PlayerPrefs.SetInt("gems", m_gemsCount);
		PlayerPrefs.Save();
	}

	public void saveToServer () {
		Services.GameServer.Save(toJson());
	}

	public void saveLog (string c_kind, string c_text, object c_o) {
		Services.GameServer.Log(c_kind, c_text);
	}

	public string getStr (string c_key) {
		return m_lng.getStr(c_key);
	}

	public long GetLongTime () {
		return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
	}

	/// <summary>
	/// A note panel (Resources/UINoteDlg) on the canvas showing the text; its BackButton closes it.
	/// </summary>
	public void showNote (string c_text) {
		GameObject ui = (GameObject)Instantiate(Resources.Load("UINoteDlg"));
		ui.GetComponent<CommonMenusScript>().m_text = getStr(c_text);
		handleUI(ui);
		ui.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
	}

	/// <summary>
	/// A new panel goes under the canvas (the active "Canvas"), unless it already has a parent, at
	/// scale 1; added last, it is drawn on top.
	/// </summary>
	public void handleUI (GameObject c_ui) {
		GameObject canvas = GameObject.Find("Canvas");
		if (canvas && c_ui.transform.parent == null) {
			c_ui.transform.parent = canvas.transform;
		}
		c_ui.transform.localScale = new Vector3(1, 1, 1);
	}

	/// <summary>
	/// Gems and coins into the "GemsLabel" and "CoinsLabel" texts, where they are shown.
	/// </summary>
	public void updateUI () {
		GameObject obj = GameObject.Find("GemsLabel");
		if (obj && obj.GetComponent<Text>()) {
			obj.GetComponent<Text>().text = m_gemsCount.ToString();
		}
		obj = GameObject.Find("CoinsLabel");
		if (obj && obj.GetComponent<Text>()) {
			obj.GetComponent<Text>().text = m_coinsCount.ToString();
		}
	}

	/// <summary>
	/// Asks the store for a pack of 100 gems; a paid purchase adds them and saves.
	/// </summary>
	public void buyGems () {
		int gems = Services.Store.BuyGems(100);
		if (gems > 0) {
			m_gemsCount += gems;
			saveGemsToLoc();
			updateUI();
		}
	}

	public void applovinShow () {
		Services.AdService.ShowInterstitial();
	}
}
