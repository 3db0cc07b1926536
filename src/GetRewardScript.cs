/*
 * Rolls a reward from a counter kept in PlayerPrefs and spawns it. GetReward picks an id by
 * checking that counter against up to three periods, saves the counter back, and then sends the id
 * one of three ways: ten "lgr1" coins locally, putReward both locally and over the PhotonView, or
 * an "autoEquip" path. The "autoEquip" path creates a new equipment resource with random stats,
 * saves it, broadcasts it and spawns it. putReward may swap the id for a theme-matched one before
 * handing it to putRewardByLid. putRewardByLid resolves a show type and builds the scene object in
 * one of five styles. The methods share m_itemInfo and m_resManager, which each entry point fills
 * in lazily from this object and the "MapEditor" object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetRewardScript : MonoBehaviour {
	/// <summary>
	/// Overwritten from PlayerPrefs at the start of every GetReward call, so a value set in the
	/// inspector never takes part in selection.
	/// </summary>
	public int m_rewardCount = 0;
	/// <summary>
	/// Period for m_rewardLidA; zero disables this check. A period p matches when the counter
	/// modulo p equals p-1, i.e. on counts p-1, 2p-1, and so on.
	/// </summary>
	public int m_rewardRateA = 0;
	public int m_rewardRateB = 0;
	/// <summary>
	/// Id used when none of the three periods match.
	/// </summary>
	public string m_baseReward = "lgr1";
	/// <summary>
	/// PlayerPrefs key of the counter; every instance with the same tag advances one shared
	/// counter.
	/// </summary>
	public string m_tag = "rewardCount";
	/// <summary>
	/// Used as the base count for "lgrsomeCoins" and as the resource level for "autoEquip"; a
	/// negative value means "fall back" on the "autoEquip" path.
	/// </summary>
	public int m_level = -1;
	public DrawableItemScript m_itemInfo = null;
	public ResManagerScript m_resManager = null;
	public string m_rewardLid	=	"";
	/// <summary>
	/// Checked before A and B, so it wins ties. With the default 6 and A set to 3, count 5 matches
	/// both (5%6==5, 5%3==2), and m_rewardLid is chosen. With m_rewardLid left empty, every sixth
	/// call yields an empty id and spawns nothing.
	/// </summary>
	public int m_rewardRate = 6;
	public string m_rewardLidA	=	"";
	public string m_rewardLidB	=	"";
	/// <summary>
	/// Only the "autoIcon" and "icon" styles play the sound.
	/// </summary>
	public bool m_playSound = false;
	/// <summary>
	/// When true, putReward replaces any id other than "sc" with the result of the theme lookup.
	/// </summary>
	public bool m_useThemeIndex = true;
	/// <summary>
	/// Fallback style when neither the "rewardInfo" JSON nor the registered reward info supply one.
	/// Values other than autoIcon, icon, tiled, jumpIcon and jump spawn nothing.
	/// </summary>
	public string m_showType = "jump";

	// Use this for initialization
	void Start () {
		if (m_itemInfo == null) {
			m_itemInfo = this.gameObject.GetComponent<DrawableItemScript> ();
		}
		if (m_resManager == null) {
			m_resManager = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
		}

	}



	/// <summary>
	/// Entry point for both the local call and the RPC. It repeats the lazy lookups so it works
	/// even if Start has not yet filled the fields.
	/// </summary>
	[PunRPC]
	public void putReward(string c_lid) {
		if (m_itemInfo == null) {
			m_itemInfo = this.gameObject.GetComponent<DrawableItemScript> ();
		}

		if (m_resManager == null) {
			m_resManager = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
		}

		AutoMapShowScript mapScript	=	GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();


		string lid	=	c_lid;
		// "sc" maps straight to the coin id and skips the theme lookup even when m_useThemeIndex
		// is true.
		if (c_lid == "sc") {
			lid	=	"lgrsomeCoins";
		}else if (m_useThemeIndex == true) {
			// Passes the map's theme and colour with the requested id; the returned id is what
			// gets spawned.
			lid	=	m_resManager.getLidByThemeRandom(mapScript.m_mapTheme, c_lid, mapScript.m_mapColor);
		}

		putRewardByLid (lid);
	}

	/// <summary>
	/// Spawns exactly the given id with no substitution. GetReward calls it directly for the
	/// "b_reward" coins and for generated equipment.
	/// </summary>
	[PunRPC]
	public void putRewardByLid(string c_lid) {
		if (m_itemInfo == null) {
			m_itemInfo = this.gameObject.GetComponent<DrawableItemScript> ();
		}

		if (m_resManager == null) {
			m_resManager = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
		}

		AutoMapShowScript mapScript	=	GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();


		string lid	=	c_lid;
		string showType	=	m_showType;//autoIcon jump icon jumpIcon tiled
		// Show type is resolved in this order: a "showType" key in the "rewardInfo" JSON, then a
		// non-empty m_showType on the registered RewardCommonScript, then the field default.
		// infoJson is reused below as the source of item stats.
		LitJson.JsonData infoJson = m_resManager.getJson (m_resManager.getIndexByLid (lid), "rewardInfo");
		if (infoJson != null && ((IDictionary)infoJson).Contains("showType") == true) {
			showType	=	infoJson["showType"].ToString();
		}else{
			RewardCommonScript rewardInfo	=	m_resManager.getRewardInfo( lid );
			if (rewardInfo && rewardInfo.m_showType != null && rewardInfo.m_showType.Length > 0) {
				showType	=	rewardInfo.m_showType;
			}
		}

		// Builds an "autoIconBase" instance at this object's exact position. Its linked child
		// carries the reward data, with m_canEat set to false.
		if (showType == "autoIcon") {
			if (m_playSound == true && GDataClassScript.Instance.m_rewardSound) {
				GDataClassScript.Instance.m_rewardSound.Play ();
			}
			GameObject objToSet	=	(GameObject)Resources.Load("autoIconBase");
			objToSet	=	GameObject.Instantiate(objToSet);
			objToSet.transform.position	=	new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z);
			GameObject subObj	=	objToSet.GetComponent<ObjLinkScript>().m_obj;

			RewardCommonScript baseComponent	=	subObj.GetComponent<RewardCommonScript>();
			baseComponent.m_index	=	lid;
			baseComponent.m_showType	=	"autoIcon";
			baseComponent.m_canEat	=	false;
			// These coin presets are overwritten just below by the JSON or the registered reward
			// info. For "lgrsomeCoins", Random.Range(1,6) on ints yields 1..5, so with the default
			// m_level of -1 the count is 0..4.
			if (lid == "lgr1") {
				baseComponent.m_category	=	"money";
				baseComponent.m_type	=	"coins";
			}
			if (lid == "lgrsomeCoins") {
				baseComponent.m_category	=	"money";
				baseComponent.m_type	=	"coins";
				baseComponent.m_count	=	m_level+Random.Range(1,6);
			}

			// Stats come from the JSON when present, otherwise from the registered reward info.
			// When neither exists, the fresh instance is destroyed and nothing is shown.
			if (infoJson != null) {
				baseComponent.m_category	=	infoJson["category"].ToString();
				baseComponent.m_type	=	infoJson["type"].ToString();
				baseComponent.m_t	=	infoJson["mt"].ToString();
				baseComponent.m_level	=	(int)infoJson["level"];
				baseComponent.m_name	=	infoJson["itemName"].ToString();
			}else{	//default
				RewardCommonScript rewardInfo	=	m_resManager.getRewardInfo( lid );
				if (rewardInfo == null) {
					Destroy(objToSet);
					return;
				}
				
				baseComponent.m_category	=	rewardInfo.m_category;
				baseComponent.m_type	=	rewardInfo.m_type;
				baseComponent.m_t	=	rewardInfo.m_t;
				baseComponent.m_level	=	rewardInfo.m_level;
				baseComponent.m_name	=	rewardInfo.m_name;
			}

			// Coin ids get a full coin object nested as the visual. Its collider and
			// RewardCommonScript are removed so the nested copy adds no collisions or reward data
			// of its own.
			if (subObj) {
				if (lid == "lgr1" || lid == "lgrsomeCoins") {
					GameObject subSubObj	=	m_resManager.makeObjectByLid(lid);
					if (subSubObj) {
						subSubObj.transform.position = subObj.transform.position - new Vector3(0, 0, 0.001f);
						// Set before parenting while the object has no parent. Because assigning a
						// parent keeps world scale, the child ends up at the parent's world scale.
						subSubObj.transform.localScale = subObj.transform.lossyScale;
						subSubObj.transform.parent = subObj.transform;
						subSubObj.SetActive (true);
						BoxCollider2D boxCollider = subSubObj.GetComponent<BoxCollider2D> ();
						if (boxCollider) {
							Destroy(boxCollider);
						}
						Destroy(subSubObj.GetComponent<RewardCommonScript>());
					}
				}else{
					// Non-coin ids show only a sprite: first from the resource use info, then from
					// local resources when that returns null.
					SpriteRenderer sr	=	subObj.GetComponent<SpriteRenderer> ();
					sr.sprite	=	m_resManager.getIconInResUseInfo (lid);
					if (sr.sprite == null) {
						//seek from local
						sr.sprite	=	m_resManager.getIconInRes (lid);
					}
				}
				
				
				objToSet.name	=	"RewardBaseObj";
			}
			
			return;
		}else if (showType == "icon") {
			if (m_playSound == true && GDataClassScript.Instance.m_rewardSound) {
				GDataClassScript.Instance.m_rewardSound.Play ();
			}

			GameObject objToSet	=	(GameObject)Resources.Load("RewardBasePre");
			objToSet	=	GameObject.Instantiate(objToSet);
			RewardCommonScript baseComponent	=	objToSet.AddComponent<RewardCommonScript>();
			baseComponent.m_index	=	c_lid;

			if (infoJson != null) {
				baseComponent.m_category	=	infoJson["category"].ToString();
				baseComponent.m_type	=	infoJson["type"].ToString();
				baseComponent.m_t	=	infoJson["mt"].ToString();
				baseComponent.m_level	=	(int)infoJson["level"];
				baseComponent.m_name	=	infoJson["itemName"].ToString();
			}

			objToSet.transform.position	=	new Vector3(this.transform.position.x, this.transform.position.y+1.0f, 0);
			GameObject subObj	=	objToSet.GetComponent<ObjLinkScript>().m_obj;
			if (subObj) {
				// A bare GameObject carries the icon sprite as a child of the linked object,
				// offset 0.001 along negative z.
				GameObject iconObj	=	new GameObject();
				if (iconObj) {
					iconObj.transform.position = subObj.transform.position - new Vector3(0,0,0.001f);
					iconObj.transform.localScale = subObj.transform.lossyScale;
					iconObj.transform.parent = subObj.transform;
				}
				
				SpriteRenderer sr	=	iconObj.AddComponent<SpriteRenderer> ();
				sr.sprite	=	m_resManager.getIconInResUseInfo (lid);
				if (sr.sprite == null) {
					sr.sprite	=	m_resManager.getIconInRes (lid);
				}
				
				objToSet.name	=	"RewardBasePre";
			}
			
			return;
		}else if (showType == "tiled") {
			DrawableItemScript drawable	=	this.gameObject.GetComponent<DrawableItemScript> ();
			if (drawable) {
				GameObject placedObj	=	m_resManager.makeObjectByLid(lid);
				if (placedObj == null) {
					return;
				}
				placedObj.transform.position	=	new Vector3(drawable.m_atX*mapScript.m_tiledWdith,drawable.m_atY*mapScript.m_tiledHeight,14.0f);
				DrawableItemScript placed	=	placedObj.GetComponent<DrawableItemScript> ();
				placedObj.SetActive(true);
				placed.m_sceneMode = this.gameObject.GetComponent<DrawableItemScript> ().m_sceneMode;
				placedObj.SendMessage("startRun", SendMessageOptions.DontRequireReceiver);
			}

			return;
		}else if (showType == "jumpIcon") {
			GameObject objToSet	=	(GameObject)Resources.Load("RewardBasePre");
			objToSet	=	GameObject.Instantiate(objToSet);
			RewardCommonScript baseComponent	=	objToSet.AddComponent<RewardCommonScript>();
			baseComponent.m_index	=	c_lid;

			if (infoJson != null) {
				baseComponent.m_category	=	infoJson["category"].ToString();
				baseComponent.m_type	=	infoJson["type"].ToString();
				baseComponent.m_t	=	infoJson["mt"].ToString();
				baseComponent.m_level	=	(int)infoJson["level"];
				baseComponent.m_name	=	infoJson["itemName"].ToString();
			}else{	//default
				RewardCommonScript rewardInfo	=	m_resManager.getRewardInfo( lid );
				if (rewardInfo) {
					baseComponent.m_category	=	rewardInfo.m_category;
					baseComponent.m_type	=	rewardInfo.m_type;
					baseComponent.m_t	=	rewardInfo.m_t;
					baseComponent.m_level	=	rewardInfo.m_level;
					baseComponent.m_name	=	rewardInfo.m_name;
					baseComponent.m_hp	=	rewardInfo.m_hp;
					baseComponent.m_mp	=	rewardInfo.m_mp;
					baseComponent.m_hpR	=	rewardInfo.m_hpR;
					baseComponent.m_mpR	=	rewardInfo.m_mpR;
				}
			}
			
			objToSet.transform.position	=	new Vector3(this.transform.position.x, this.transform.position.y+1.0f, 0);
			// Gun rewards get a "Pick up" prompt through ShowTextDlgScript.
			if (baseComponent.m_type == "gun") {
				ShowTextDlgScript showSc	=	objToSet.AddComponent<ShowTextDlgScript>();
				showSc.m_mode	=	"";
				showSc.m_text	=	GDataClassScript.Instance.getStr("Pick up");
			}

			GameObject subObj	=	objToSet.GetComponent<ObjLinkScript>().m_obj;
			if (subObj) {
				if (lid == "lgr1" || lid == "lgrsomeCoins") {
					GameObject subSubObj	=	m_resManager.makeObjectByLid(lid);
					if (subSubObj) {
						subSubObj.transform.position = subObj.transform.position - new Vector3(0, 0, 0.001f);
						subSubObj.transform.localScale = subObj.transform.lossyScale;
						subSubObj.transform.parent = subObj.transform;
						subSubObj.SetActive (true);
						BoxCollider2D boxCollider = subSubObj.GetComponent<BoxCollider2D> ();
						if (boxCollider) {
							Destroy(boxCollider);
						}
						Destroy(subSubObj.GetComponent<RewardCommonScript>());
					}
				}else{
					GameObject iconObj	=	new GameObject();
					if (iconObj) {
						iconObj.transform.position = subObj.transform.position - new Vector3(0, 0, 0.001f);
						iconObj.transform.localScale = subObj.transform.lossyScale;
						iconObj.transform.parent = subObj.transform;
					}
					
					SpriteRenderer sr	=	iconObj.AddComponent<SpriteRenderer> ();
					sr.sprite	=	m_resManager.getIconInResUseInfo (lid);
					if (sr.sprite == null) {
						//seek from local
						sr.sprite	=	m_resManager.getIconInRes (lid);
					}
				}
				
				objToSet.name	=	"RewardBasePre";
			}

			GameObject baseJumpObj	=	objToSet;
			if (baseJumpObj) {
				// Replaces the one-unit raise applied above, so the launch starts from this
				// object's own x,y at z 0.
				baseJumpObj.transform.position	=	new Vector3(this.transform.position.x, this.transform.position.y, 0);
				baseJumpObj.SetActive(true);
				baseJumpObj.SendMessage("startRun", SendMessageOptions.DontRequireReceiver);
				BoxCollider2D collider2d	=	baseJumpObj.GetComponent<BoxCollider2D>();
				if (collider2d) {
					collider2d.isTrigger	=	true;
				}
				Rigidbody2D rd2	=	baseJumpObj.GetComponent<Rigidbody2D>();
				if (rd2 == null) {
					rd2	=	baseJumpObj.AddComponent<Rigidbody2D>();
				}
				if (rd2) {
					if (baseJumpObj.tag != "enemy") {
						rd2.isKinematic	=	false;
					}else{
						rd2.isKinematic	=	false;
					}
					rd2.mass = 4.0f;
					rd2.gravityScale = 4.0f;
					// The current layer name is read before the layer switches to "dust"; reading
					// it afterwards would hand the timer "dust" instead.
					AutoSetLayerScript layerSc	=	baseJumpObj.AddComponent<AutoSetLayerScript>();
					layerSc.setTimer(30, LayerMask.LayerToName(baseJumpObj.layer));
					baseJumpObj.layer = LayerMask.NameToLayer("dust");
					SimGroundScript simGroundScript	=	baseJumpObj.AddComponent<SimGroundScript>();
					simGroundScript.setLen(3.0f, 0.5f);
					simGroundScript.loadShadow();
					// Int Random.Range excludes the max, so x is -899..899 and y is 1001..4999,
					// applied at this object's position. For example, draws of 900 and 1 give (0,
					// 1001), a straight low hop.
					rd2.AddForceAtPosition( new Vector2(Random.Range(1, 1800)-900, Random.Range(1, 4000)+1000), new Vector2(this.transform.position.x, this.transform.position.y), ForceMode2D.Force);
				}
			}
			return;
		}else if (showType == "jump") {
			GameObject objToSet	=	m_resManager.makeObjectByLid(lid);
			if (objToSet == null) {
				return;
			}

			if (objToSet) {
				objToSet.SetActive (true);
			}
			RewardCommonScript baseComponent	=	objToSet.GetComponent<RewardCommonScript>();
			if (baseComponent == null) {
				return;
			}

			if (baseComponent.m_type == "gun") {
				ShowTextDlgScript showSc	=	objToSet.AddComponent<ShowTextDlgScript>();
				showSc.m_mode	=	"";
				showSc.m_text	=	GDataClassScript.Instance.getStr("Pick up");
			}
			objToSet.tag	=	"reward";
			objToSet.layer	=	LayerMask.NameToLayer("reward");
			
			
			GameObject baseJumpObj	=	objToSet;
			if (baseJumpObj) {
				baseJumpObj.transform.position	=	new Vector3(this.transform.position.x, this.transform.position.y, 0);
				baseJumpObj.SetActive(true);
				baseJumpObj.SendMessage("startRun", SendMessageOptions.DontRequireReceiver);
				BoxCollider2D collider2d	=	baseJumpObj.GetComponent<BoxCollider2D>();
				// Guarantees a trigger collider exists before the physics body is added.
				if (collider2d == null) {
					collider2d	=	baseJumpObj.AddComponent<BoxCollider2D>();
					collider2d.isTrigger	=	true;
				}
				collider2d.isTrigger	=	true;
				Rigidbody2D rd2	=	baseJumpObj.GetComponent<Rigidbody2D>();
				if (rd2 == null) {
					rd2	=	baseJumpObj.AddComponent<Rigidbody2D>();
				}
				if (rd2) {
					if (baseJumpObj.tag != "enemy") {
						rd2.isKinematic	=	false;
					}else{
						rd2.isKinematic	=	false;
					}
					rd2.mass = 4.0f;
					rd2.gravityScale = 4.0f;
					AutoSetLayerScript layerSc	=	baseJumpObj.AddComponent<AutoSetLayerScript>();
					layerSc.setTimer(30, "reward");
					baseJumpObj.layer = LayerMask.NameToLayer("TransparentFX");
					baseJumpObj.AddComponent<jumpDust>();
					SimGroundScript simGroundScript	=	baseJumpObj.AddComponent<SimGroundScript>();
					simGroundScript.setLen(3.0f, 0.5f);
					simGroundScript.loadShadow();
					rd2.AddForceAtPosition( new Vector2(Random.Range(1, 1800)-900, Random.Range(1, 4000)+1000), new Vector2(this.transform.position.x, this.transform.position.y), ForceMode2D.Force);
				}
			}

			return;
		}
	}

	/// <summary>
	/// Example with m_rewardRate 6: a stored count of 5 gives 5%6 == 5, so m_rewardLid is picked
	/// and 6 is saved. c_level is only used by "autoEquip" when m_level is negative.
	/// </summary>
	public void GetReward(int c_level = -1) {
		PhotonView phView	=	this.GetComponent<PhotonView>();
		string rewardid	=	"";
		m_rewardCount	=	PlayerPrefs.GetInt(m_tag);
		if (m_rewardRate != 0 && m_rewardCount%m_rewardRate == (m_rewardRate-1)) {
			rewardid	=	m_rewardLid;
		}else if (m_rewardRateA != 0 && m_rewardCount%m_rewardRateA == (m_rewardRateA-1)) {
			rewardid	=	m_rewardLidA;
		}else if (m_rewardRateB != 0 && m_rewardCount%m_rewardRateB == (m_rewardRateB-1)) {
			rewardid	=	m_rewardLidB;
		}else{
			rewardid	=	m_baseReward;
		}

		// Selection uses the value before the increment. The counter wraps to 0 once it passes
		// 50000, so the stored value goes 50000 to 0.
		m_rewardCount++;
		if (m_rewardCount > 50000) {
			m_rewardCount	=	0;
		}
		PlayerPrefs.SetInt(m_tag, m_rewardCount);
		Debug.Log("rewardid: " + rewardid);
		// "b_reward" spawns ten "lgr1" coins locally only; no RPC is sent.
		if (rewardid == "b_reward") {
			for (int i = 0; i < 10; ++i) {
				putRewardByLid("lgr1");
				Debug.Log("rewardid : lgr1");
			}
		}else if (rewardid != null && rewardid.Length > 0 && rewardid != "autoEquip" && rewardid != "b_reward") {
			//do RPC
			putReward(rewardid);
			if (phView) {
				phView.RPC("putReward", (PhotonPlayer)null, new object[] {
					rewardid
				});
			}
		}else if (rewardid == "autoEquip") {
			if (m_itemInfo == null) {
				m_itemInfo = this.gameObject.GetComponent<DrawableItemScript> ();
			}
			if (m_itemInfo == null) {
				return;
			}
			
			if (m_itemInfo.m_resManager == null) {
				m_itemInfo.m_resManager = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
			}

			if (m_resManager == null) {
				m_resManager = GameObject.Find ("MapEditor").GetComponent<ResManagerScript> ();
			}

			float atkR	=	0;
			float def	=	0;
			
			float poisonAtt	=	0;
			float poisonDef	=	0;
			float fireAtt	=	0;
			float fireDefR	=	0;
			
			float iceAtt	=	0;
			float iceDefR	=	0;
			
			float flashAtt	=	0;
			float flashDefR	=	0;
			
			
			//info
			List<Dictionary<string, string> >	infoList	=	null;
			// The level comes from m_level, else c_level, else 1.
			int resLvl	=	m_level;
			if (resLvl < 0) {
				resLvl	=	c_level;
			}
			if (resLvl < 0) {
				resLvl	=	1;
			}
			if (GDataClassScript.Instance.m_curGame == "sfGame") {
				infoList	=	m_resManager.getInfosByIndexAndLevel ("sfGame", "", resLvl);
			}else{
				infoList	=	m_resManager.getInfosByIndexAndLevel ("", "", resLvl);
			}
			// Picks uniformly among the first ten entries at most; the int Random.Range gives
			// indices 0..infoCount-1.
			if (infoList != null && infoList.Count > 0) {
				int infoCount	=	infoList.Count;
				if (infoCount > 10) {
					infoCount	=	10;
				}
				int curInfoIndex	=	Random.Range(0, infoCount);
				Dictionary<string, string>	infoData	=	infoList[curInfoIndex];
				// Copies the entry so the source record is left untouched. The copy gets a fresh
				// "lgr" plus time-based lid.
				Dictionary<string, string>	addInfoData	=	new Dictionary<string, string> (infoData);
				string resId	=	"lgr"+GDataClassScript.Instance.GetLongTime();
				addInfoData["lid"]	=	resId;
				// Type and level come from the registered reward info and are overridden by the
				// JSON when it exists; unknown items default to level 1.
				RewardCommonScript rewardInfo	=	m_itemInfo.m_resManager.getRewardInfo( infoData["lid"].ToString() );
				bool foundItem	=	false;
				string infoType	=	"";
				int itemLvl	=	1;
				if (rewardInfo) {
					infoType	=	rewardInfo.m_type;
					itemLvl	=	rewardInfo.m_level;
				}
				LitJson.JsonData infoJson	=	m_itemInfo.m_resManager.getJson(m_itemInfo.m_resManager.getIndexByLid (infoData["lid"].ToString()), "rewardInfo");
				if (infoJson != null) {
					infoType	=	infoJson["type"].ToString();
					itemLvl	=	(int)infoJson["level"];
				}
				if (infoType == "aex" || infoType == "torch"  || infoType == "weapon" || infoType == "knife" || infoType == "sword" || infoType == "gun") {
					foundItem	=	true;
				}

				// Weapon types roll attack, others roll defence. Example: level 5 draws an int
				// 5..9, giving atkR 0.05..0.09 or def 0.02..0.036. Level 1 always draws 1, since
				// Random.Range(1,2) can only return 1.
				if (foundItem) {
					atkR	=	Random.Range (itemLvl, itemLvl*2)/100.0f;
				}else{
					def	=	Random.Range (itemLvl, itemLvl*2)/100.0f * 0.4f;
				}
				
				// The new resource is appended, so every setter below addresses it as
				// m_list.Count-1. This depends on nothing else being added in between.
				m_itemInfo.m_resManager.addRes (addInfoData);
				m_itemInfo.m_resManager.setString (m_itemInfo.m_resManager.m_list.Count-1, "index", resId, true);
				
				m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "atkR", atkR, false);
				m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "def", def, false);
				// The elemental values are all zero on this path.
				m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "poisonAttR", poisonDef, false);
				m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "poisonDefR", poisonAtt, false);
				//fire
				m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "fireAttR", fireAtt, false);
				m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "fireDefR", fireDefR, false);
				
				//ice
				m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "iceAttR", iceAtt, false);
				m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "iceDefR", iceDefR, false);
				
				//flash
				m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "flashAttR", flashAtt, false);
				m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "flashDefR", flashDefR, false);
				
				
				// Durability: sword 40..79, aex/torch/weapon 10..18 (int ranges exclude the max),
				// and -1 for everything else, knife and gun included.
				if (infoType == "sword") {
					m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "durability", Random.Range(40, 80), false);
				}else if (infoType == "aex" || infoType == "torch"  || infoType == "weapon") {
					m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "durability", Random.Range(10, 19), false);
				}else{
					m_itemInfo.m_resManager.setFloat (m_itemInfo.m_resManager.m_list.Count-1, "durability", -1, false);
				}
				
				string useImg;
				byte[] imgData;
				// The serialized JSON and image of the new resource are saved locally. The same
				// data goes to peers through putAndSaveItemByLidRPC, together with this position
				// and 5.0.
				string onlyInfoJson	=	m_itemInfo.m_resManager.getResJsonByLid (resId, out useImg, out imgData);
				m_itemInfo.m_resManager.saveAResByLid(resId,   onlyInfoJson, useImg, imgData);
				
				
				if (phView) {
					phView.RPC ("putAndSaveItemByLidRPC", (PhotonPlayer)null, new object[]{resId,
						this.transform.position.x, this.transform.position.y, this.transform.position.z,
						5.0f, onlyInfoJson, useImg, imgData});
				}
				// Uses putRewardByLid rather than putReward so the theme lookup cannot replace the
				// generated id.
				putRewardByLid(resId);
				
				

			}
		}
	}
}
