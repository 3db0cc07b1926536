/*
 * Draws an inventory grid for either the shared scene bag
 * (GDataClassScript.Instance.m_sceneItemList) or a storage bag kept in PlayerPrefs under
 * m_storeLid. It also draws the player's equipment slots and stat labels, and handles pressing,
 * dragging and item actions. A button press stores the chosen slot in m_curItem: list indices from
 * 0 upward, 10000 to 10008 for equipment, or -1 for none. Action handlers read the item dictionary
 * at that index, move it between lists or the player, save, and then call Relist. Relist destroys
 * everything it built before and rebuilds the whole view, so every visible change goes through it.
 * Start runs load before the first Relist so a storage bag has its items when first drawn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using LitJson;
using UnityEngine.UI;

public class BagScript : MonoBehaviour {
	/// <summary>
	/// Parent of the grid cells; Relist destroys all its descendants each time and resizes it to
	/// this object's RectTransform.
	/// </summary>
	public GameObject m_content;
	public ResManagerScript m_rm;
	public UIToolBarScript m_toolbar;
	/// <summary>
	/// Filter last passed to Relist; empty or null shows every item, and handlers pass it back so a
	/// rebuild keeps the same filter.
	/// </summary>
	public string m_category = string.Empty;
	/// <summary>
	/// PlayerPrefs key holding a storage bag's JSON array; only read and written when m_sceneBag is
	/// false.
	/// </summary>
	public string m_storeLid;
	/// <summary>
	/// Number of grid cells drawn; cells past the end of the item list become empty buttons with
	/// index -1.
	/// </summary>
	public int m_bagSize = 12;
	/// <summary>
	/// Sets the cell size, since Relist divides the usable width by m_rowCount + 1.
	/// </summary>
	public int m_rowCount = 6;
	/// <summary>
	/// Selected slot: an index into the bag's list, 10000 to 10008 for an equipment slot, or -1 for
	/// nothing selected.
	/// </summary>
	public int m_curItem;
	/// <summary>
	/// Button under the current press, used as the template for the drag copy; Update does nothing
	/// while it is null.
	/// </summary>
	public GameObject m_curObj;
	/// <summary>
	/// Copy of m_curObj that follows the pointer; created lazily by Update and destroyed on
	/// release.
	/// </summary>
	public GameObject m_curIcon;
	public Vector2 m_lastMousePos;
	/// <summary>
	/// True makes the bag view the global scene item list and save through GDataClassScript; false
	/// makes it use m_list and PlayerPrefs.
	/// </summary>
	public bool m_sceneBag = true;
	/// <summary>
	/// Paired bag: onMoveItemTo puts items into its list, and pressing a button here clears its
	/// selection.
	/// </summary>
	public BagScript m_other;
	public Text m_bottonText;
	/// <summary>
	/// Storage bag items, each a string dictionary with the keys itemid, type, sceneLid,
	/// durability, count, itemcategory, itemtype and saved (see load).
	/// </summary>
	List<Dictionary<string, string>> m_list;
	/// <summary>
	/// Item objects Relist creates for drawn items and slots; the next Relist destroys them.
	/// </summary>
	List<GameObject> m_objList;
	public Text m_upgrageButton;
	/// <summary>
	/// Set by onButtonDown and cleared on release; Update counts frames only while it is set.
	/// </summary>
	bool m_mouseMoving;
	int m_mouseTimer;
	/// <summary>
	/// Once any touch has been seen this stays true, so a release is then also detected as the
	/// touch count falling to zero.
	/// </summary>
	bool m_touchMode;

	// Use this for initialization
	void Start () {
		// Must exist before Relist, which returns at once while m_objList is null.
		m_objList = new List<GameObject>();
		load();
		Relist(string.Empty);
		m_lastMousePos = new Vector2();
		// A scene bag is left with a null m_list by load, so an empty list is given here for the
		// code that reads m_list.Count.
		if (m_list == null) {
			m_list = new List<Dictionary<string, string>>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing to drag or release until a button has been pressed.
		if (m_curObj == null) return;
		if ((Input.touchCount > 0)) {
			m_touchMode = true;
		}
		// A mouse-up, or no touches left in touch mode, ends the drag: the copy is destroyed and
		// all drag state reset.
		if (Input.GetMouseButtonUp(0) || (m_touchMode && Input.touchCount <= 0)) {
			if (m_curIcon) {
				Destroy(m_curIcon);
			}
			m_curObj = null;
			m_curIcon = null;
			m_mouseMoving = false;
			m_mouseTimer=0;
		}
		// Before the first drag frame, only the release check above runs.
		if (!m_mouseMoving) return;
		m_mouseTimer++;
		// The copy appears only after 10 frames of holding, so a short tap selects without showing
		// a drag copy.
		if(m_mouseTimer<10)return;
		// Starts from the mouse position; any touch in the Moved phase overrides it, and the last
		// such touch wins.
		Vector2 pos = Input.mousePosition;
		if ((Input.touchCount > 0)) {
			foreach (Touch curTouch in Input.touches) {
				if (curTouch.phase == TouchPhase.Moved) {
					pos = curTouch.position;
				}
			}
		}
		// The copy is made once per drag and parented to this bag's parent, so it is not cleared
		// with the grid content.
		if (m_curIcon == null) {
			m_curIcon = Instantiate(m_curObj);
			m_curIcon.transform.parent = gameObject.transform.parent.transform;
		}
		m_curIcon.GetComponent<RectTransform>().position = pos;
	}
	
	/// <summary>
	/// Passes the selected bag item's sceneLid to the toolbar with tryAdd and refreshes the
	/// toolbar. The bounds checks use whichever list backs this bag, so -1 and equipment indices of
	/// 10000 and up return without doing anything.
	/// </summary>
	public void onPut () {
		if (m_sceneBag) {
			if (m_curItem < 0 || m_curItem >= GDataClassScript.Instance.m_sceneItemList.Count) {
				return;
			}
		}
		if (!m_sceneBag) {
			if (m_curItem < 0 || m_curItem >= m_list.Count) {
				return;
			}
		}
		Dictionary<string, string> dictionary = null;
		if (m_sceneBag) {
			dictionary = GDataClassScript.Instance.m_sceneItemList[m_curItem];
		} else {
			dictionary = m_list[m_curItem];
		}
		// The toolbar is found by the object name UIItemMenu and cached for later calls.
		if (m_toolbar == null) {
			GameObject map = GameObject.Find("UIItemMenu");
			if (map) {
				m_toolbar = map.GetComponent<UIToolBarScript>();
			}
		}
		if (m_toolbar) {
			m_toolbar.tryAdd(dictionary["sceneLid"].ToString());
			m_toolbar.Relist(false);
		}
	}
	
	/// <summary>
	/// Uses the selection with no category filter.
	/// </summary>
	public void onUse () {
		onUseItem();
	}

	/// <summary>
	/// Rebuilds with the current filter when the page is shown.
	/// </summary>
	public void onPageShow () {
		Relist (m_category);
	}
	
	/// <summary>
	/// Has two paths. An equipment index of 10000 or more takes that slot off the player and puts
	/// it back in the scene bag. A bag index uses the item according to its itemcategory, and only
	/// when c_category is null or equal to that category.
	/// </summary>
	public void onUseItem (string c_category = null) {
		GameObject player = GameObject.Find ("Player");
		PlayerScript playerInfo = player.GetComponent<PlayerScript> ();
		Dictionary<string, string> dictionary = null;
		// Each slot block below does the same thing. It looks up the dictionary for the sceneLid
		// held in that player field, and refuses with a note when the scene bag already has 12
		// entries. It then moves the dictionary from m_itemList into m_sceneItemList and clears
		// the field. The field is cleared even when the lookup found nothing.
		if (m_curItem >= 10000) {//装备
			if (m_curItem == 10000) {//helmet
				dictionary = GDataClassScript.Instance.getItemInfoBySceneLid(player.GetComponent<PlayerScript>().m_itemH,false);
				if (GDataClassScript.Instance.m_sceneItemList.Count>= 12) {
					GDataClassScript.Instance.showNote("Your bag is full");
					return;
				}
				if (dictionary!=null) {
					GDataClassScript.Instance.m_sceneItemList.Add(dictionary);
					GDataClassScript.Instance.m_itemList.Remove(dictionary);
				}
				playerInfo.m_itemH = string.Empty;
			}
			if (m_curItem == 10001) {
				dictionary = GDataClassScript.Instance.getItemInfoBySceneLid(player.GetComponent<PlayerScript>().m_itemB,false);
				if (GDataClassScript.Instance.m_sceneItemList.Count>= 12) {
					GDataClassScript.Instance.showNote("Your bag is full");
					return;
				}
				if (dictionary!=null) {
					GDataClassScript.Instance.m_sceneItemList.Add(dictionary);
					GDataClassScript.Instance.m_itemList.Remove(dictionary);
				}
				playerInfo.m_itemB = string.Empty;
			}
			if (m_curItem == 10002) {
				dictionary = GDataClassScript.Instance.getItemInfoBySceneLid(player.GetComponent<PlayerScript>().m_itemF,false);
				if (GDataClassScript.Instance.m_sceneItemList.Count>= 12) {
					GDataClassScript.Instance.showNote("Your bag is full");
					return;
				}
				if (dictionary!=null) {
					GDataClassScript.Instance.m_sceneItemList.Add(dictionary);
					GDataClassScript.Instance.m_itemList.Remove(dictionary);
				}
				playerInfo.m_itemF = string.Empty;
			}
			if (m_curItem == 10003) {
				dictionary = GDataClassScript.Instance.getItemInfoBySceneLid(player.GetComponent<PlayerScript>().m_itemHa,false);
				if (GDataClassScript.Instance.m_sceneItemList.Count>= 12) {
					GDataClassScript.Instance.showNote("Your bag is full");
					return;
				}
				if (dictionary!=null) {
					GDataClassScript.Instance.m_sceneItemList.Add(dictionary);
					GDataClassScript.Instance.m_itemList.Remove(dictionary);
				}
				playerInfo.m_itemHa = string.Empty;
			}
			if (m_curItem == 10004) {
				dictionary = GDataClassScript.Instance.getItemInfoBySceneLid(player.GetComponent<PlayerScript>().m_itemHb,false);
				if (GDataClassScript.Instance.m_sceneItemList.Count>= 12) {
					GDataClassScript.Instance.showNote("Your bag is full");
					return;
				}
				if (dictionary!=null) {
					GDataClassScript.Instance.m_sceneItemList.Add(dictionary);
					GDataClassScript.Instance.m_itemList.Remove(dictionary);
				}
				playerInfo.m_itemHb = string.Empty;
			}
			if (m_curItem == 10005) {
				dictionary = GDataClassScript.Instance.getItemInfoBySceneLid(player.GetComponent<PlayerScript>().m_itemShield,false);
				if (GDataClassScript.Instance.m_sceneItemList.Count>= 12) {
					GDataClassScript.Instance.showNote("Your bag is full");
					return;
				}
				if (dictionary!=null) {
					GDataClassScript.Instance.m_sceneItemList.Add(dictionary);
					GDataClassScript.Instance.m_itemList.Remove(dictionary);
				}
				playerInfo.m_itemShield = string.Empty;
			}
			if (m_curItem == 10006) {
				dictionary = GDataClassScript.Instance.getItemInfoBySceneLid(player.GetComponent<PlayerScript>().m_itemSword,false);
				if (GDataClassScript.Instance.m_sceneItemList.Count>= 12) {
					GDataClassScript.Instance.showNote("Your bag is full");
					return;
				}
				if (dictionary!=null) {
					GDataClassScript.Instance.m_sceneItemList.Add(dictionary);
					GDataClassScript.Instance.m_itemList.Remove(dictionary);
				}
				playerInfo.m_itemSword = string.Empty;
				// A sword object other than the default one is destroyed. The default sword is
				// then reactivated and becomes both m_sword and the source of m_itemSwordInfo.
				if (playerInfo.m_sword && playerInfo.m_sword != playerInfo.m_defSword) {
					Destroy(playerInfo.m_sword);
					playerInfo.m_sword = null;
					playerInfo.m_itemSwordInfo = null;
				}
				if (playerInfo.m_defSword) {
					playerInfo.m_sword = playerInfo.m_defSword;
					playerInfo.m_defSword.SetActive(true);
					playerInfo.m_itemSwordInfo = playerInfo.m_sword.GetComponent<RewardCommonScript>();
				}
			}
			if (m_curItem == 10007) {
				dictionary = GDataClassScript.Instance.getItemInfoBySceneLid(player.GetComponent<PlayerScript>().m_itemGun,false);
				if (GDataClassScript.Instance.m_sceneItemList.Count >= 12) {
					GDataClassScript.Instance.showNote("Your bag is full");
					return;
				}
				if (dictionary != null) {
					GDataClassScript.Instance.m_sceneItemList.Add(dictionary);
					GDataClassScript.Instance.m_itemList.Remove(dictionary);
				}
				playerInfo.m_itemGun = string.Empty;
				// Same swap back to the default gun, without any info field.
				if(playerInfo.m_gun && playerInfo.m_gun != playerInfo.m_defGun){
					Destroy(playerInfo.m_gun);
					playerInfo.m_gun = null;
				}
				if(playerInfo.m_defGun){
					playerInfo.m_gun = playerInfo.m_defGun;
					playerInfo.m_defGun.SetActive(true);
				}
			}
			if (m_curItem == 10008) {
				dictionary = GDataClassScript.Instance.getItemInfoBySceneLid(player.GetComponent<PlayerScript>().m_itemLeftGun,false);
				if (GDataClassScript.Instance.m_sceneItemList.Count >= 12) {
					GDataClassScript.Instance.showNote("Your bag is full");
					return;
				}
				if (dictionary != null) {
					GDataClassScript.Instance.m_sceneItemList.Add(dictionary);
					GDataClassScript.Instance.m_itemList.Remove(dictionary);
				}
				playerInfo.m_itemLeftGun = string.Empty;
				// The left gun has no default; its object is simply destroyed.
				if(playerInfo.m_leftGun){
					Destroy(playerInfo.m_leftGun);
					playerInfo.m_leftGun = null;
				}
			}
			// After any slot, the image and attributes are recomputed and the grid rebuilt.
			// Refreshes are scheduled at 0.5 s and 1.9 s. The return keeps the equipment index
			// away from the bag bounds checks below.
			playerInfo.updateImage();
			playerInfo.configAttribute(false);
			Relist(m_category);
			Invoke("updatePlayerInfo", 0.5f);
			Invoke("updatePlayerInfo", 1.9f);
			return;
		}
		// Same bounds check as onPut; an out-of-range index quietly does nothing.
		if (m_sceneBag) {
			if (m_curItem < 0 || m_curItem >= GDataClassScript.Instance.m_sceneItemList.Count) {
				return;
			}
		}
		if (!m_sceneBag) {
			if (m_curItem < 0 || m_curItem >= m_list.Count) {
				return;
			}
		}
		if (m_sceneBag) {
			dictionary = GDataClassScript.Instance.m_sceneItemList[m_curItem];
		} else {
			dictionary = m_list[m_curItem];
		}
		// TryGetValue leaves each of these null when the key is absent.
		string itemId;dictionary.TryGetValue("itemid", out itemId);
		string itemCategory;dictionary.TryGetValue("itemcategory", out itemCategory);
		string stackType;dictionary.TryGetValue("type", out stackType);
		if (c_category != null && c_category != itemCategory) {
			return;
		}
		// Each category branch below acts only when an object named MapEditor with this component
		// exists.
		AutoMapShowScript mapScript = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
		// An already-equipped item is ignored. Otherwise it leaves the scene bag before setupItem
		// runs, and the sceneLid that setupItem returns is looked up and moved back in. For
		// example, equipping sword B while A is worn removes B and adds A, so the bag count stays
		// the same.
		if(itemCategory == "equip" && mapScript){
			PlayerScript playerInfo2 = mapScript.m_player.GetComponent<PlayerScript>();
			if(playerInfo2.isEquip(dictionary["sceneLid"].ToString())){
				return;
			}
			GDataClassScript.Instance.m_itemList.Add(dictionary);
			GDataClassScript.Instance.m_sceneItemList.Remove(dictionary);
			string ret = playerInfo2.setupItem(null,dictionary["sceneLid"].ToString());
			Dictionary<string, string> unEquip = GDataClassScript.Instance.getItemInfoBySceneLid(ret,false);
			if(unEquip!=null){
				GDataClassScript.Instance.m_sceneItemList.Add(unEquip);
				GDataClassScript.Instance.m_itemList.Remove(unEquip);
			}
			Relist(m_category);
			Invoke("updatePlayerInfo", 0.5f);
			Invoke("updatePlayerInfo", 1.9f);
		}
		// A temporary object built from itemid hands its RewardCommonScript to useItem and is then
		// destroyed. Only items of type "m" lose one unit through removeItem; other types stay in
		// the bag.
		if(itemCategory == "food"&& mapScript){
			GameObject itemObj = m_rm.makeObjectByLid(itemId);
			if(itemObj){
				player.GetComponent<PlayerScript>().useItem(itemObj.GetComponent<RewardCommonScript>());
				Destroy(itemObj);
				player.GetComponent<PlayerScript>().updateInfo();
				if(stackType == "m"){
					GDataClassScript.Instance.removeItem(itemId,1,m_sceneBag);
				}
				Relist(m_category);
			}
		}
		// Places the item's object at the player's position; the bag entry itself is left
		// unchanged here.
		if(itemCategory == "drawing"&& mapScript){
			GameObject itemObj = m_rm.makeObjectByLid(itemId);
			if(itemObj){
				mapScript.putObjectToScene(itemId,mapScript.m_player.transform.position);
				Destroy(itemObj);
				Relist(m_category);
			}
		}
	}
	
	/// <summary>
	/// Deletes the selected item. Equipped items are refused with a note. A scene bag loses one
	/// unit through removeItem, while a storage bag drops the whole dictionary at once. The bag is
	/// saved only when a paired bag is set.
	/// </summary>
	public void onRemoveItem () {
		if (m_sceneBag) {
			if (m_curItem < 0 || m_curItem >= GDataClassScript.Instance.m_sceneItemList.Count) {
				return;
			}
		}
		if (!m_sceneBag) {
			if (m_curItem < 0 || m_curItem >= m_list.Count) {
				return;
			}
		}
		Dictionary<string, string> dictionary = null;
		if (m_sceneBag) {
			dictionary = GDataClassScript.Instance.m_sceneItemList[m_curItem];
		} else {
			dictionary = m_list[m_curItem];
		}
		string itemId;dictionary.TryGetValue("itemid", out itemId);
		GameObject player = GameObject.Find ("Player");
		if(player && player.GetComponent<PlayerScript>().isEquip(itemId)){
			GDataClassScript.Instance.showNote("不能操作装备中的物品");
			return;
		}

		if (m_sceneBag) {
			GDataClassScript.Instance.removeItem(itemId, 1, m_sceneBag);
		} else {
			m_list.Remove(dictionary);
		}
		if (m_other != null) {
			save ();
		}
		Relist(m_category);
	}
	/// <summary>
	/// Moves one selected item between the scene bag and m_other's storage list, in whichever
	/// direction this bag is. The items go into m_other, while c_other is only rebuilt at the end.
	/// A non-null result from isCanAddItem means the target cannot take the item, so a note is
	/// shown and nothing moves.
	/// </summary>
	public void onMoveItemTo (BagScript c_other) {
		if (m_sceneBag) {
			if (m_curItem < 0 || m_curItem >= GDataClassScript.Instance.m_sceneItemList.Count) {
				return;
			}
		}
		if (!m_sceneBag) {
			if (m_curItem < 0 || m_curItem >= m_list.Count) {
				return;
			}
		}
		Dictionary<string, string> dictionary = null;
		if (m_sceneBag) {
			dictionary = GDataClassScript.Instance.m_sceneItemList [m_curItem];
		} else {
			dictionary = m_list [m_curItem];
		}
		string itemId;
		dictionary.TryGetValue ("itemid", out itemId);
		if (m_sceneBag) {
			if (m_curItem < 0 || m_curItem >= GDataClassScript.Instance.m_sceneItemList.Count) {
				return;
			}
			GameObject player = GameObject.Find ("Player");
			if(player && player.GetComponent<PlayerScript>().isEquip(itemId)){
				GDataClassScript.Instance.showNote("不能操作装备中的物品");
				return;
			}
			// From the scene bag, the capacity check targets m_other.m_list with a limit of 12,
			// after refusing equipped items.
			if (GDataClassScript.Instance.isCanAddItem (itemId, 12, null, null, null, 1, false, m_other.m_list)!= null) {
				GDataClassScript.Instance.showNote (GDataClassScript.Instance.m_lng.getStr ("储物箱已满"));
				return;
			}
		} else {
			// From a storage bag, the check targets the scene bag, which is selected by the true
			// flag and a null list.
			if (GDataClassScript.Instance.isCanAddItem (itemId, 12, null, null, null, 1, true, null)!= null) {
				GDataClassScript.Instance.showNote (GDataClassScript.Instance.m_lng.getStr ("Your bag is full"));
				return;
			}
		}
		// Stackable items of type "m" move one unit at a time through addItem and removeItem. Any
		// other item moves the same dictionary object from one list to the other.
		if (m_sceneBag) {
			if (dictionary ["type"].ToString () == "m") {
				GDataClassScript.Instance.addItem (itemId, null, null, null, 1, false, m_other.m_list);
				GDataClassScript.Instance.removeItem (itemId, 1, true, null);
			} else {
				m_other.m_list.Add (dictionary);
				GDataClassScript.Instance.m_sceneItemList.Remove (dictionary);
			}
		} else {
			if (dictionary ["type"].ToString () == "m") {
				GDataClassScript.Instance.addItem (itemId, null, null, null, 1, true, null);
				GDataClassScript.Instance.removeItem (itemId, 1, false, m_list);
			} else {
				GDataClassScript.Instance.m_sceneItemList.Add (dictionary);
				m_list.Remove (dictionary);
			}
		}
		// Both sides are saved, because both lists changed.
		save ();
		m_other.save ();
		// The source list shrank, so a selection past its end steps back by one and is clamped at
		// -1. For example, with 3 items and index 2 moved, the count becomes 2 and the index 1;
		// with 1 item and index 0 moved, the index becomes -1.
		if (m_sceneBag) {
			if (m_curItem >= GDataClassScript.Instance.m_sceneItemList.Count) {
				m_curItem--;
			}
			if (m_curItem < -1) {
				m_curItem = -1;
			}
		} else {
			if (m_curItem >= m_list.Count) {
				m_curItem--;
			}
			if (m_curItem < -1) {
				m_curItem = -1;
			}
		}
		Relist (m_category);
		c_other.Relist (m_category);
	}
	/// <summary>
	/// A scene bag is saved through saveToLoc. A storage bag is written as a JSON array under
	/// m_storeLid, with itemid stored as "lid". Durability and count go through int.Parse, which
	/// throws on text that is not an integer, such as "12.5". The saved flag is not written.
	/// </summary>
	public void save () {
		if(m_sceneBag){
			GDataClassScript.Instance.saveToLoc(null);
		}
		else{
			JsonData listJson = new JsonData ();
			foreach (Dictionary<string, string> dictionary in m_list) {
				JsonData itemJson = new JsonData ();
				itemJson ["lid"] = dictionary ["itemid"];
				itemJson ["durability"] = int.Parse (dictionary ["durability"]);
				itemJson ["count"] = int.Parse (dictionary ["count"]);
				itemJson ["sceneLid"] = dictionary ["sceneLid"];
				itemJson ["type"] = dictionary ["type"];
				itemJson ["itemcategory"] = dictionary ["itemcategory"];
				itemJson ["itemtype"] = dictionary ["itemtype"];
				listJson.Add (itemJson);
			}
			Debug.Log ("save :" + m_storeLid + " " + listJson.ToJson ());
			PlayerPrefs.SetString (m_storeLid, listJson.ToJson ());
			PlayerPrefs.Save ();
		}
	}
	/// <summary>
	/// Only storage bags read anything. A missing or empty key leaves the current list as it is,
	/// and entries without a lid are skipped. A missing itemcategory defaults to "equip" and a
	/// missing itemtype to empty, and every loaded entry is marked saved = "no".
	/// </summary>
	public void load () {
		if(m_sceneBag){
		}
		else{
			if (m_list == null) {
				m_list = new List<Dictionary<string, string>> ();
			}
			string savedText = PlayerPrefs.GetString (m_storeLid);
			Debug.Log ("load bag data :" + savedText);
			if (savedText != null && savedText.Length > 0) {
				JsonData listJson = JsonMapper.ToObject (savedText);
				if (listJson != null) {
					m_list.Clear ();
					for (int i = 0; i < listJson.Count; i++) {
						JsonData itemJson = listJson [i];
						if (((IDictionary)itemJson).Contains ("lid") && itemJson ["lid"] != null) {
							Dictionary<string, string> dictionary = new Dictionary<string, string> ();
							dictionary.Add ("itemid", itemJson ["lid"].ToString ());
							dictionary.Add ("type", itemJson ["type"].ToString ());
							dictionary.Add ("sceneLid", itemJson ["sceneLid"].ToString ());
							dictionary.Add ("durability", itemJson ["durability"].ToString ());
							dictionary.Add ("count", itemJson ["count"].ToString ());
							if (((IDictionary)itemJson).Contains ("itemcategory") && itemJson ["itemcategory"] != null) {
								dictionary.Add ("itemcategory", itemJson ["itemcategory"].ToString ());
							} else {
								dictionary.Add ("itemcategory", "equip");
							}
							if (((IDictionary)itemJson).Contains ("itemtype") && itemJson ["itemtype"] != null) {
								dictionary.Add ("itemtype", itemJson ["itemtype"].ToString ());
							} else {
								dictionary.Add ("itemtype", string.Empty);
							}
							dictionary.Add ("saved", "no");
							if (m_list == null) {
								m_list = new List<Dictionary<string, string>> ();
							}
							m_list.Add (dictionary);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Costs level³ × 10 coins; level 3 costs 3·3·3·10 = 270. The exp is set to exactly that amount
	/// and testLevelUp is called, then Relist redraws the labels. Too few coins shows a note and
	/// changes nothing.
	/// </summary>
	public void onButtonUpgrade () {
		Debug.Log ("onButtonUpgrade");

		PlayerScript playerInfo = PlayerScript.getPlayerInfo();
		if (playerInfo) {
			if(GDataClassScript.Instance.m_coinsCount<playerInfo.m_level*playerInfo.m_level*playerInfo.m_level*10){
				GDataClassScript.Instance.showNote("金币不够");
				return;
			}
			GDataClassScript.Instance.m_coinsCount -= playerInfo.m_level*playerInfo.m_level*playerInfo.m_level*10;
			playerInfo.m_exp = playerInfo.m_level*playerInfo.m_level*playerInfo.m_level*10;
			playerInfo.testLevelUp();
			Relist (m_category);
		}
	}
	
	public void onButtonClick (GameObject c_obj) {
		Debug.Log ("onButtonClick");
	}
	/// <summary>
	/// Same reset as the release path in Update, for presses handled through the button callbacks.
	/// </summary>
	public void onButtonUp (GameObject c_obj) {
		Debug.Log ("onButtonUp");
		if (m_curIcon) {
			Destroy(m_curIcon);
		}
		m_curObj = null;
		m_curIcon = null;
		m_mouseMoving = false;
		m_mouseTimer=0;
	}
	/// <summary>
	/// Dragging starts even for an empty cell, but a negative index returns before the selection
	/// changes. A valid press sets the action label, clears the paired bag's selection and rebuilds
	/// both bags. It then takes the button whose index matches as the drag source.
	/// </summary>
	public void onButtonDown (GameObject c_obj) {
		Debug.Log ("onButtonDown");
		m_mouseMoving = true;
		ButtonInfoScript info = c_obj.GetComponent<ButtonInfoScript>();
		if (info) {
			Debug.Log("onButtonDown: " + info.m_buttonIndex);
		} else {
			Debug.Log("onButtonDown: ");
		}
		if (m_sceneBag && info.m_buttonIndex < 0) {
			return;
		}
		if (!m_sceneBag && info.m_buttonIndex < 0) {
			return;
		}
		m_curItem = info.m_buttonIndex;
		if(m_bottonText){
			// Bag items get the "Equip/Use" label, and equipment slots (10000 and up) get
			// "Remove", matching the two paths of onUseItem.
			if(m_curItem<10000){
				m_bottonText.text = GDataClassScript.Instance.getStr("Equip/Use");
			}else{
				m_bottonText.text = GDataClassScript.Instance.getStr("Remove");
			}
		}
		if (m_other) {
			m_other.m_curItem = -1;
			m_other.Relist (m_category);
		}
		Relist(m_category);
		ButtonInfoScript[] buttons = gameObject.GetComponentsInChildren<ButtonInfoScript>();
		foreach (ButtonInfoScript a in buttons) {
			if (a.m_buttonIndex == m_curItem) {
				m_curObj = a.gameObject;
			}
		}
	}
	/// <summary>
	/// Called through Invoke after equipment changes so stats and labels catch up with the player's
	/// later updates.
	/// </summary>
	void updatePlayerInfo () {
		PlayerScript playerInfo = PlayerScript.getPlayerInfo();
		if (playerInfo) {
			playerInfo.configAttribute(false);
			playerInfo.updateInfo();
		}
		Relist(m_category);
	}
	
	/// <summary>
	/// Fills the detail panel found by the names ShopNameLabel, ShopNoteLabel and ShopIcon for one
	/// item object. configAttribute runs first so the reward values are current before they are
	/// shown. Equipment names get a level prefix, and durability is added when it is 0 or more and
	/// the item is not a gun.
	/// </summary>
	void showItemInfo (GameObject c_obj) {
		if(c_obj == null)return;
		ResManagerScript rm = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
		RewardCommonScript reward = c_obj.GetComponent<RewardCommonScript> ();
		reward.configAttribute ();
		int noResCount = 0;
		GameObject obj = GameObject.Find ("ShopNameLabel");
		if (obj) {
			if(reward.m_category == "equip"){
				obj.GetComponent<Text> ().text = "["+GDataClassScript.Instance.getStr("Lv.")+" "+reward.m_level+"]" + GDataClassScript.Instance.getStr(reward.m_name);
			}else{
				obj.GetComponent<Text> ().text = GDataClassScript.Instance.getStr(reward.m_name);
			}
			if (reward.m_durability >= 0 && reward.m_type!="gun") {
				obj.GetComponent<Text>().text += " "+GDataClassScript.Instance.getStr("Durability")+": "+ reward.m_durability;
			}
		}
		obj = GameObject.Find ("ShopNoteLabel");
		if (obj) {
			string str = string.Empty;
			// Guns get tags for m_type 0 to 8, bounce and target following. They also get a
			// per-second figure of 1.05^level × 10 × 1.5; level 10 gives about 1.629 × 15 ≈ 24.4.
			if(reward.m_type=="gun"){
				GunScript gun = c_obj.GetComponent<GunScript>();
				if(gun.m_type==0){
					str+="[" + GDataClassScript.Instance.getStr("标准")+"]";
				}
				if(gun.m_type==1){
					str+="[" + GDataClassScript.Instance.getStr("散弹")+"]";
				}
				if(gun.m_type==2){
					str+="[" + GDataClassScript.Instance.getStr("投射")+"]";
				}
				if(gun.m_type==3){
					str+="[" + GDataClassScript.Instance.getStr("光线")+"]";
				}
				if(gun.m_type==4){
					str+="[" + GDataClassScript.Instance.getStr("螺旋")+"]";
				}
				if(gun.m_type==5){
					str+="[" + GDataClassScript.Instance.getStr("波浪")+"]";
				}
				if(gun.m_type==6){
					str+="[" + GDataClassScript.Instance.getStr("宽幅")+"]";
				}
				if(gun.m_type==7){
					str+="[" + GDataClassScript.Instance.getStr("标准")+"]";
				}
				if(gun.m_type==8){
					str+="[" + GDataClassScript.Instance.getStr("环形")+"]";
				}
				if(gun.m_bounce !=0 ){
					str+="[" + GDataClassScript.Instance.getStr("反弹")+"]";
				}
				if(gun.m_followTarget){
					str+="[" + GDataClassScript.Instance.getStr("跟踪目标")+"]";
				}
				str += GDataClassScript.Instance.getStr("\r\n每秒输出")+": "+(Mathf.Pow(1.05f,gun.m_level)*10*1.5f).ToString();
			}
			// The item's own m_note is used when set; otherwise the note column of the resource
			// table row for m_index is used.
			if (reward.m_note!=null&&reward.m_note.Length>0) {
				str+=GDataClassScript.Instance.getStr(reward.m_note);
			} else {
				str+=GDataClassScript.Instance.getStr(rm.getString(rm.getIndexByLid(reward.m_index), "note"));
			}
			obj.GetComponent<Text> ().text = str;
		}
		// The stat rows are drawn only when the note text is empty, because a non-empty note makes
		// noResCount 1 and the return below skips them.
		if(obj.GetComponent<Text>().text.Length>0){
			noResCount++;
		}
		obj = GameObject.Find ("ShopIcon");
		if (obj) {
			obj.GetComponent<ButtonInfoScript>().m_image.GetComponent<Image>().sprite = m_rm.getIconInResUseInfo(reward.m_index);
			if(obj.GetComponent<ButtonInfoScript>().m_image.GetComponent<Image>().sprite==null){
				obj.GetComponent<ButtonInfoScript>().m_image.GetComponent<Image>().sprite = m_rm.getIconInRes(reward.m_index);
			} 
			obj.GetComponent<ButtonInfoScript>().m_image.GetComponent<Image>().color = Color.white;
		}
		// The menu is ShopIcon's parent. Every descendant except the menu, the three named
		// elements and ShopIcon's direct children is destroyed, which removes rows from the
		// previous call.
		GameObject menu = obj.transform.parent.gameObject;
		RectTransform[] trs = menu.GetComponentsInChildren<RectTransform>();
		foreach (RectTransform a in trs) {
			GameObject sub = a.gameObject;
			if (sub && sub.transform.parent.gameObject.name != "ShopIcon" && !(sub == menu) && sub.name != "ShopNameLabel" && sub.name != "ShopNoteLabel" && sub.name != "ShopIcon") {
				Destroy(sub);
			}
		}
		if(noResCount ==1)return;
		// The rows start at (176, -100) and move right only; showItemInfoValue skips zero values,
		// and a true last argument shows the value as a percentage.
		float xBase = 176f;
		float yBase = -100f;
		showItemInfoValue(menu,"HP","ui/image/fireAtk",reward.m_hp,ref xBase,ref yBase);
		showItemInfoValue(menu,"HP","ui/image/fireAtk",reward.m_hpR,ref xBase,ref yBase,true);
		showItemInfoValue(menu,"MP","ui/image/fireAtk",reward.m_mp,ref xBase,ref yBase);
		showItemInfoValue(menu,"MP","ui/image/fireAtk",reward.m_mpR,ref xBase,ref yBase,true);
		showItemInfoValue(menu,"ATK","ui/image/fireAtk",reward.m_atk,ref xBase,ref yBase);
		showItemInfoValue(menu,"DEF","ui/image/fireAtk",reward.m_def,ref xBase,ref yBase,true);
		showItemInfoValue(menu,"ATK","ui/image/fireAtk",reward.m_atkR,ref xBase,ref yBase,true);
		showItemInfoValue(menu,"DEF","ui/image/fireAtk",reward.m_defR,ref xBase,ref yBase,true);
		showItemInfoValue(menu,"FIRE ATK","ui/image/fireAtk",reward.m_fireAtt,ref xBase,ref yBase);
		showItemInfoValue(menu,"FIRE DEF","ui/image/fireAtk",reward.m_fireDef,ref xBase,ref yBase);
		showItemInfoValue(menu,"FIRE ATK","ui/image/fireAtk",reward.m_fireAttR,ref xBase,ref yBase,true);
		showItemInfoValue(menu,"FIRE DEF","ui/image/fireAtk",reward.m_fireDefR,ref xBase,ref yBase,true);
		showItemInfoValue(menu,"POISON ATK","ui/image/fireAtk",reward.m_poisonAtt,ref xBase,ref yBase);
		showItemInfoValue(menu,"POISON DEF","ui/image/fireAtk",reward.m_poisonDef,ref xBase,ref yBase);
		showItemInfoValue(menu,"POISON ATK","ui/image/fireAtk",reward.m_poisonAttR,ref xBase,ref yBase,true);
		showItemInfoValue(menu,"POISON DEF","ui/image/fireAtk",reward.m_poisonDefR,ref xBase,ref yBase,true);
		showItemInfoValue(menu,"FLASH ATK","ui/image/fireAtk",reward.m_flashAtt,ref xBase,ref yBase);
		showItemInfoValue(menu,"FLASH DEF","ui/image/fireAtk",reward.m_flashDef,ref xBase,ref yBase);
		showItemInfoValue(menu,"FLASH ATK","ui/image/fireAtk",reward.m_flashAttR,ref xBase,ref yBase,true);
		showItemInfoValue(menu,"FLASH DEF","ui/image/fireAtk",reward.m_flashDefR,ref xBase,ref yBase,true);
		showItemInfoValue(menu,"ICE ATK","ui/image/fireAtk",reward.m_iceAtt,ref xBase,ref yBase);
		showItemInfoValue(menu,"ICE DEF","ui/image/fireAtk",reward.m_iceDef,ref xBase,ref yBase);
		showItemInfoValue(menu,"ICE ATK","ui/image/fireAtk",reward.m_iceAttR,ref xBase,ref yBase,true);
		showItemInfoValue(menu,"ICE DEF","ui/image/fireAtk",reward.m_iceDefR,ref xBase,ref yBase,true);
	}
	
	/// <summary>
	/// Adds one label row: localized name, sign, then the absolute value to one decimal place,
	/// scaled by 100 with "%" when c_pre is set. For example, -0.125 with c_pre gives "-12.5%". The
	/// next row starts 30 units further right per character, so "ATK+5.0" moves it 210.
	/// </summary>
	void showItemInfoValue (GameObject c_root,string c_name,string c_iconPath,float c_value,ref float c_startx,ref float c_starty,bool c_pre=false) {
		if(c_value==0)return;
		GameObject obj = (GameObject) Resources.Load ("UIBagItemInfo");
		obj = Instantiate(obj);
		string value = GDataClassScript.Instance.getStr(c_name);
		if (c_value >= 0) {
			value+="+";
		} else {
			value+="-";
		}
		if (c_pre) {
			value+=(Mathf.Abs(c_value)*100).ToString("f1")+"%";
		} else {
			value+=Mathf.Abs(c_value).ToString("f1");
		}
		obj.GetComponentInChildren<Text> ().text = value;
		obj.transform.parent = c_root.transform;
		obj.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
		RectTransform tr = obj.GetComponent<RectTransform> ();
		tr.anchoredPosition = new Vector2 (c_startx, c_starty);
		tr.sizeDelta = new Vector2 (200, 60);
		c_startx += value.Length*30;
	}

	/// <summary>
	/// Rebuilds the whole view: status labels, equipment slot buttons and grid cells. It is a no-op
	/// before Start has created m_objList. The destroys are deferred to the end of the frame by
	/// Unity.
	/// </summary>
	public void Relist(string c_category) {
		if (m_objList == null) return;
		m_category = c_category;
		for(int i = 0; i < m_objList.Count; ++i) {
			Destroy(m_objList[i]);
		}
		RectTransform[] trs = m_content.GetComponentsInChildren<RectTransform>();
		foreach (RectTransform a in trs) {
			GameObject sub = a.gameObject;
			if (sub && sub != m_content) {
				Destroy(sub);
			}
		}
		// The stat labels are filled only when an object named PlayerImage exists. The level-up
		// cost and exp cap shown are level³ × 10, max HP and MP are cut to integers, and DEF is
		// shown times 100 as a percentage.
		GameObject player = GameObject.Find ("Player");
		PlayerScript playerInfo = player.GetComponent<PlayerScript>();
		if (player&& GameObject.Find("PlayerImage")) {
			GameObject.Find("LevelStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("Lv.")+" "+playerInfo.m_level;
			if(m_upgrageButton){
				m_upgrageButton.GetComponent<Text>().text = (playerInfo.m_level*playerInfo.m_level*playerInfo.m_level*10).ToString("f0");
			}
			if(GDataClassScript.Instance.m_curGame != "sfGame"){
				GameObject.Find("ExpStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("Exp")+": "+playerInfo.m_exp.ToString ("f0")+"/"+(playerInfo.m_level*playerInfo.m_level*playerInfo.m_level*10).ToString("f0");
			}
			GameObject.Find("HPStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("HP")+": "+playerInfo.m_hp.ToString ("f0")+"/"+((int)playerInfo.m_hpMax).ToString ("f0");
			if(GDataClassScript.Instance.m_curGame != "sfGame"){
				GameObject.Find("MPStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("MP")+": "+playerInfo.m_mp.ToString ("f0")+"/"+((int)playerInfo.m_mpMax).ToString ("f0");
			} else {
				GameObject.Find("MPStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("MP")+": "+playerInfo.m_mp.ToString ("f0")+"/"+((int)playerInfo.m_mpMax).ToString ("f0");
			}
			if(GameObject.Find("ATKStatus")){
				GameObject.Find("ATKStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("ATK")+": "+playerInfo.m_atk.ToString ("f1");
			}
			if(GameObject.Find("DEFStatus")){
				GameObject.Find("DEFStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("DEF")+": "+(playerInfo.m_def*100).ToString ("f1")+"%";
			}
			if(GameObject.Find("IceATKStatus")){
				GameObject.Find("IceATKStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("ICE ATK")+": "+playerInfo.m_iceAtt.ToString ("f1");
			}
			if(GameObject.Find("IceDEFStatus")){
				GameObject.Find("IceDEFStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("ICE DEF")+": "+playerInfo.m_iceDef.ToString ("f1");
			}
			if(GameObject.Find("FireATKStatus")){
				GameObject.Find("FireATKStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("FIRE ATK")+": "+playerInfo.m_fireAtt.ToString ("f1");
			}
			if(GameObject.Find("FireDEFStatus")){
				GameObject.Find("FireDEFStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("FIRE DEF")+": "+playerInfo.m_fireDef.ToString ("f1");
			}
			if(GameObject.Find("PoisonATKStatus")){
				GameObject.Find("PoisonATKStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("POISON ATK")+": "+playerInfo.m_poisonAtt.ToString ("f1");
			}
			if(GameObject.Find("PoisonDEFStatus")){
				GameObject.Find("PoisonDEFStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("POISON DEF")+": "+playerInfo.m_poisonDef.ToString ("f1");
			}
			if(GameObject.Find("FlashATKStatus")){
				GameObject.Find("FlashATKStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("FLASH ATK")+": "+playerInfo.m_flashAtt.ToString ("f1");
			}
			if(GameObject.Find("FlashDEFStatus")){
				GameObject.Find("FlashDEFStatus").GetComponent<Text>().text = GDataClassScript.Instance.getStr("FLASH DEF")+": "+playerInfo.m_flashDef.ToString ("f1");
			}
		}
		// A scene bag draws from a new list holding the same dictionary references, while a
		// storage bag reads m_list directly.
		List<Dictionary<string, string>> list = null;
		if(m_sceneBag){
			list = new List<Dictionary<string, string>>();
			foreach (Dictionary<string, string> dictionary in GDataClassScript.Instance.m_sceneItemList) {
				list.Add(dictionary);
			}
		}
		else{
			list = m_list;
		}
		// A storage bag with no list yet draws no grid.
		if (list == null) {
			return;
		}
		// Layout example with width 400 and m_rowCount 6: cellSize = 394 / 7 ≈ 56.29, horCount =
		// (int)(394 / 60.29) = 6 and the gap = (394 - 337.71) / 7 ≈ 8.04. The same gap is used
		// horizontally and vertically, and the offset centres m_bagSize / horCount rows (integer
		// division) vertically.
		RectTransform rt = m_content.GetComponent<RectTransform>();
		rt.anchoredPosition = new Vector2(0, 0);
		rt.sizeDelta = gameObject.GetComponent<RectTransform>().sizeDelta;
		float padding = 3;
		float cellSize = (rt.sizeDelta.x - padding * 2) / (m_rowCount + 1);
		float spaceY = 4;
		int horCount = (int)((rt.sizeDelta.x - padding * 2) / (cellSize + spaceY));
		spaceY = (rt.sizeDelta.x - padding*2 - horCount * cellSize) / (horCount + 1);
		float offsetVerY = (rt.sizeDelta.y - padding * 2 - ((m_bagSize / horCount) * (cellSize + spaceY)) + spaceY) / 2; 
		float x = spaceY + padding;
		float y = 0 - offsetVerY - padding;
		if(m_rm==null){
			m_rm = GameObject.Find("MapEditor").GetComponent<ResManagerScript>();
		}
		// The 9 equipment slots pair a placeholder name with a player field. Each placeholder
		// found by name is replaced by a button that copies its anchors, pivot and position, and
		// the button takes the placeholder's name so the next Relist finds and replaces it again.
		if (player) {
			GameObject button = null;
			for(int i=10000; i<10000+9; ++i){
				string emptyName = string.Empty;
				string itemLid = string.Empty;
				if(i==10000){
					emptyName="HelmetStatus";
				}
				if(i==10001){
					emptyName="BreastplateStatus";
				}
				if(i==10002){
					emptyName="BootsStatus";
				}
				if(i==10003){
					emptyName="PauldronStatus";
				}
				if(i==10004){
					emptyName="GlovesStatus";
				}
				if(i==10005){
					emptyName="ShieldStatus";
				}
				if(i==10006){
					emptyName="SwordStatus";
				}
				if(i==10007){
					emptyName="GunStatus";
				}
				if(i==10008){
					emptyName="OtherGunStatus";
				}
				if(i==10000){
					itemLid = playerInfo.m_itemH;
				}
				if(i==10001){
					itemLid = playerInfo.m_itemB;
				}
				if(i==10002){
					itemLid = playerInfo.m_itemF;
				}
				if(i==10003){
					itemLid = playerInfo.m_itemHa;
				}
				if(i==10004){
					itemLid = playerInfo.m_itemHb;
				}
				if(i==10005){
					itemLid = playerInfo.m_itemShield;
				}
				if(i==10006){
					itemLid = playerInfo.m_itemSword;
				}
				if(i==10007){
					itemLid = playerInfo.m_itemGun;
				}
				if(i==10008){
					itemLid = playerInfo.m_itemLeftGun;
				}
				// Player slot fields hold a sceneLid, which is turned into an itemid here; an
				// unknown or empty sceneLid leaves the slot empty.
				Dictionary<string, string> itemInfo = GDataClassScript.Instance.getItemInfoBySceneLid(itemLid,false);
				if(itemInfo != null){
					itemLid = itemInfo["itemid"].ToString();
				}
				else{
					itemLid = string.Empty;
				}
				GameObject parentObj = GameObject.Find(emptyName);
				if(parentObj){
					if (m_curItem == i) {
						button = (GameObject) Resources.Load("UIBagButtonSel");
					} else {
						button = (GameObject) Resources.Load("UIBagButton");
					}
					button = Instantiate(button);
					if (m_curItem == i) {
						m_curObj = button;
					}
					button.transform.parent = parentObj.transform.parent;
					button.GetComponent<RectTransform>().anchorMax = parentObj.GetComponent<RectTransform>().anchorMax;
					button.GetComponent<RectTransform>().anchorMin = parentObj.GetComponent<RectTransform>().anchorMin;
					button.GetComponent<RectTransform>().pivot = parentObj.GetComponent<RectTransform>().pivot;
					button.GetComponent<RectTransform>().anchoredPosition = parentObj.GetComponent<RectTransform>().anchoredPosition;
					button.GetComponent<RectTransform>().sizeDelta = new Vector2 (cellSize, cellSize);
					button.transform.GetComponent<RectTransform>().localScale = new Vector3 (1, 1, 1);
					button.name = emptyName;
					Destroy(parentObj);
					GameObject itemObj = null;
					// An item object is made only for a filled slot, and it takes its durability
					// from the stored dictionary.
					if(itemLid.Length > 0){
						itemObj = m_rm.makeObjectByLid(itemLid);
						m_objList.Add(itemObj);
						if (itemObj && itemInfo != null) {
							itemObj.GetComponent<RewardCommonScript>().m_durability = float.Parse(itemInfo["durability"]);
						}
					}
					ButtonInfoScript info = button.GetComponent<ButtonInfoScript>();
					info.m_buttonID = itemLid;
					info.m_buttonIndex = i;
					if(itemObj){
						info.m_obj = itemObj;
						if(m_curItem == i){
							showItemInfo(itemObj);
						}
					}
					Image image = info.m_image.GetComponent<Image>();
					if(image){
						if(itemLid.Length  > 0){
							image.sprite = m_rm.getIconInResUseInfo(itemLid);
							if(image.sprite==null){
								image.sprite = m_rm.getIconInRes (itemLid);
							}
							image.color = Color.white;
						}
						else if(i == 10007 && playerInfo && playerInfo.m_gun){
							image.sprite = playerInfo.m_gun.GetComponent<SpriteRenderer>().sprite;
							image.color = new Color(1,1,1,0.5f);
						}
						else{
							image.sprite = null;
							image.color = new Color(0,0,0,0);
						}
					}
					info.m_bottomText.GetComponent<Text>().text=string.Empty;
					// Clicks on the cell are routed to this object through m_msgReceiver.
					button.AddComponent<TableViewCellClickScript>().m_msgReceiver = this.gameObject;
				}
			}
		}
		// The counter i counts drawn cells while index walks the list. A filtered-out item does
		// i-- so it uses no cell, but its object still goes into m_objList. For example, with
		// [food, equip, food], filter "food" and 12 cells, cells 0 and 1 show list entries 0 and 2
		// and cells 2 to 11 are empty. A null item or failed object uses a cell without drawing or
		// advancing x.
		int index = 0;
		for(int i = 0; i < m_bagSize; ++i) {
			if (index < list.Count) {
				Dictionary<string, string> item = list[index++];
				if (item == null) {
					continue;
				}
				string itemId;
				item.TryGetValue("itemid", out itemId);
				GameObject itemObj = m_rm.makeObjectByLid(itemId);
				if (itemObj == null) {
					continue;
				}
				if (item != null && itemObj.GetComponent<RewardCommonScript>()) {
					itemObj.GetComponent<RewardCommonScript>().m_durability = float.Parse(item["durability"]);
				}
				m_objList.Add(itemObj);
				if (c_category != null && c_category.Length > 0 && item["itemcategory"] != c_category) {
					i--;
					continue;
				}
				// The button keeps the list position, not the cell number, so m_curItem still
				// indexes the list when a filter hides items.
				int itemIndex = index - 1;
				GameObject button = null;
				if (m_curItem == itemIndex) {
					button = (GameObject) Resources.Load("UIBagButtonSel");
				} else {
					button = (GameObject) Resources.Load("UIBagButton");
				}
				button = Instantiate(button);
				if (m_curItem == itemIndex) {
					m_curObj = button;
				}
				button.transform.parent = m_content.transform;
				button.transform.GetComponent<RectTransform>().localScale = new Vector3 (1, 1, 1);
				RectTransform tr = button.GetComponent<RectTransform>();
				tr.anchoredPosition = new Vector2(x, y);
				tr.sizeDelta = new Vector2(cellSize, cellSize);
				ButtonInfoScript info = button.GetComponent<ButtonInfoScript>();
				info.m_buttonID = itemId;
				info.m_buttonIndex = itemIndex;
				info.m_obj = itemObj;
				Image image = info.m_image.GetComponent<Image>();
				if(image){
					image.sprite = m_rm.getIconInResUseInfo(itemId);
					if(image.sprite==null){
						image.sprite = m_rm.getIconInRes (itemId);
					} 
					image.color = Color.white;
				}
				if (info.m_bottomText) {
					// A count is shown only for stacks larger than one.
					if (int.Parse(item["count"]) > 1) {
						info.m_bottomText.GetComponent<Text>().text = item["count"];
					} else {
						info.m_bottomText.GetComponent<Text>().text = string.Empty;
					}
				}
				if(itemIndex == m_curItem){
					showItemInfo(itemObj);
				}
				button.AddComponent<TableViewCellClickScript>().m_msgReceiver = this.gameObject;
			} else {
				GameObject button = null;
				button = (GameObject) Resources.Load("UIBagButton");
				button = Instantiate(button);
				button.transform.parent = m_content.transform;
				button.transform.GetComponent<RectTransform>().localScale = new Vector3 (1, 1, 1);
				RectTransform tr = button.GetComponent<RectTransform>();
				tr.anchoredPosition = new Vector2(x, y);
				tr.sizeDelta = new Vector2(cellSize, cellSize);
				ButtonInfoScript info = button.GetComponent<ButtonInfoScript>();
				info.m_buttonID = string.Empty;
				info.m_buttonIndex = -1;
				if(info.m_bottomText){
					info.m_bottomText.GetComponent<Text>().text=string.Empty;
				}
				button.AddComponent<TableViewCellClickScript>().m_msgReceiver = this.gameObject;
			}
			
			x += cellSize + spaceY;
			
			// Wraps to a new row when the next cell would cross the content width.
			if (x + cellSize + spaceY > rt.sizeDelta.x) {
				x = spaceY + padding;
				y -= cellSize + spaceY;
			}
		}
		// The toolbar is found lazily as in onPut and refreshed after every rebuild.
		if(m_toolbar==null){
			GameObject map = GameObject.Find("UIItemMenu");
			if(map){
				m_toolbar = map.GetComponent<UIToolBarScript>();
			}
		}
		if (m_toolbar) {
			m_toolbar.Relist(true);
		}
	}
}
