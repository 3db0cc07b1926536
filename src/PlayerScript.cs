using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// The player ("Player"): figures, equipment slots and pickups. Each slot field holds the sceneLid
/// of an entry of GDataClassScript.m_itemList, or "". Animator "status" 0: the normal state, that a
/// revive and an attack's end return to.
/// </summary>
public class PlayerScript : MonoBehaviour {
	// The slot fields in BagScript's order (10000..10008) and the item type each one takes.
	static readonly string[] s_slots = {"m_itemH", "m_itemB", "m_itemF", "m_itemHa", "m_itemHb", "m_itemShield", "m_itemSword", "m_itemGun", "m_itemLeftGun"};
	static readonly string[] s_slotTypes = {"helmet", "breastplate", "boots", "pauldron", "gloves", "shield", "sword", "gun", "leftgun"};

	public float m_hp = 100, m_hpMax = 100, m_mp = 50, m_mpMax = 50, m_exp, m_atk = 10, m_def;
	public float m_iceAtt, m_iceDef, m_fireAtt, m_fireDef, m_poisonAtt, m_poisonDef, m_flashAtt, m_flashDef;
	public int m_level = 1;
	public int cantRecvATKCount;
	public float killedT;
	public bool cantRecvATK;
	public bool m_running;
	public Animator m_ani;
	public GameObject m_sword, m_defSword, m_gun, m_defGun, m_leftGun, m_target;
	public RewardCommonScript m_itemSwordInfo;
	public string m_itemH = string.Empty, m_itemB = string.Empty, m_itemF = string.Empty, m_itemHa = string.Empty, m_itemHb = string.Empty;
	public string m_itemShield = string.Empty, m_itemSword = string.Empty, m_itemGun = string.Empty, m_itemLeftGun = string.Empty;
	public string m_lastSceneFrame = string.Empty;

	// The saved equipped items (m_itemList) go back into their slots; an entry pushed out returns to
	// the bag, as BagScript.onUseItem does.
	void Start () {
		GDataClassScript data = GDataClassScript.Instance;
		foreach (Dictionary<string, string> item in data.m_itemList.ToArray()) {
			Dictionary<string, string> old = data.getItemInfoBySceneLid(setupItem(null, item["sceneLid"]), false);
			if (old != null) {
				data.m_sceneItemList.Add(old);
				data.m_itemList.Remove(old);
			}
		}
	}

	public static PlayerScript getPlayerInfo () {
		GameObject player = GameObject.Find("Player");
		return player ? player.GetComponent<PlayerScript>() : null;
	}

	static ResManagerScript resManager () {
		GameObject map = GameObject.Find("MapEditor");
		return map ? map.GetComponent<ResManagerScript>() : null;
	}

	FieldInfo slot (int c_i) {
		return typeof(PlayerScript).GetField(s_slots[c_i]);
	}

	public bool isEquip (string c_id) {
		for (int i = 0; i < s_slots.Length; ++i) {
			string lid = (string)slot(i).GetValue(this);
			if (lid != null && lid.Length > 0 && lid == c_id) return true;
		}
		return false;
	}

	/// <summary>
	/// Puts the m_itemList entry with that sceneLid into the slot of its type and returns the
	/// sceneLid it pushed out, or "". A sword or gun gets its object (c_obj, else made from the
	/// resource table) in place of the default one.
	/// </summary>
	public string setupItem (GameObject c_obj, string c_sceneLid) {
		Dictionary<string, string> info = GDataClassScript.Instance.getItemInfoBySceneLid(c_sceneLid, false);
		ResManagerScript rm = resManager();
		if (info == null) return string.Empty;
		string type = rm ? rm.getString(rm.getIndexByLid(info["itemid"]), "type") : string.Empty;
		if (type.Length == 0) type = info["itemtype"];
		int i = System.Array.IndexOf(s_slotTypes, type);
		if (i < 0) return string.Empty;
		string old = (string)slot(i).GetValue(this);
		slot(i).SetValue(this, c_sceneLid);
		GameObject obj = c_obj;
		if (obj == null && rm && (type == "sword" || type == "gun")) {
			obj = rm.makeObjectByLid(info["itemid"]);
		}
		if (obj && (type == "sword" || type == "gun")) {
			GameObject def = type == "sword" ? m_defSword : m_defGun;
			GameObject cur = type == "sword" ? m_sword : m_gun;
			if (cur && cur != def) Destroy(cur);
			obj.transform.parent = transform;
			obj.transform.localPosition = def ? def.transform.localPosition : new Vector3(0, 0, 0);
			obj.SetActive(true);
			if (def) def.SetActive(false);
			if (type == "sword") {
				m_sword = obj;
				m_itemSwordInfo = obj.GetComponent<RewardCommonScript>();
				m_itemSwordInfo.m_durability = float.Parse(info["durability"]);
			} else {
				m_gun = obj;
			}
		}
		updateImage();
		configAttribute(false);
		return old == null ? string.Empty : old;
	}

	/// <summary>
	/// The sword and gun objects show the icons of the equipped items.
	/// </summary>
	public void updateImage () {
		setIcon(m_sword, m_itemSword);
		setIcon(m_gun, m_itemGun);
		setIcon(m_leftGun, m_itemLeftGun);
	}

	void setIcon (GameObject c_obj, string c_sceneLid) {
		Dictionary<string, string> info = GDataClassScript.Instance.getItemInfoBySceneLid(c_sceneLid, false);
		ResManagerScript rm = resManager();
		if (c_obj == null || info == null || rm == null || c_obj.GetComponent<SpriteRenderer>() == null) return;
		SpriteRenderer sr = c_obj.GetComponent<SpriteRenderer>();
		sr.sprite = rm.getIconInResUseInfo(info["itemid"]);
		if (sr.sprite == null) {
			sr.sprite = rm.getIconInRes(info["itemid"]);
		}
	}

	/// <summary>
	/// Figures from the level plus the stats of each equipped item; c_full refills hp and mp.
	/// </summary>
	public void configAttribute (bool c_full) {
		m_hpMax = 100 + 10 * (m_level - 1);
		m_mpMax = 50 + 5 * (m_level - 1);
		m_atk = 10 + 2 * (m_level - 1);
		m_def = 0;
		m_iceAtt = m_iceDef = m_fireAtt = m_fireDef = m_poisonAtt = m_poisonDef = m_flashAtt = m_flashDef = 0;
		float atkR = 0;
		ResManagerScript rm = resManager();
		for (int i = 0; i < s_slots.Length && rm; ++i) {
			Dictionary<string, string> info = GDataClassScript.Instance.getItemInfoBySceneLid((string)slot(i).GetValue(this), false);
			int index = info == null ? -1 : rm.getIndexByLid(info["itemid"]);
			if (index < 0) continue;
			m_hpMax += rm.getFloat(index, "hp");
			m_mpMax += rm.getFloat(index, "mp");
			m_atk += rm.getFloat(index, "atk");
			atkR += rm.getFloat(index, "atkR");
			m_def += rm.getFloat(index, "def") + rm.getFloat(index, "defR");
			m_iceAtt += rm.getFloat(index, "iceAtt");
			m_iceDef += rm.getFloat(index, "iceDef");
			m_fireAtt += rm.getFloat(index, "fireAtt");
			m_fireDef += rm.getFloat(index, "fireDef");
			m_poisonAtt += rm.getFloat(index, "poisonAtt");
			m_poisonDef += rm.getFloat(index, "poisonDef");
			m_flashAtt += rm.getFloat(index, "flashAtt");
			m_flashDef += rm.getFloat(index, "flashDef");
		}
		m_atk *= 1 + atkR;
		m_def = Mathf.Min(m_def, 0.9f);
		if (c_full) {
			m_hp = m_hpMax;
			m_mp = m_mpMax;
		}
		m_hp = Mathf.Min(m_hp, m_hpMax);
		m_mp = Mathf.Min(m_mp, m_mpMax);
	}

	/// <summary>
	/// A food's hp and mp, plus its hpR and mpR shares of the maximum, capped at the maximum.
	/// </summary>
	public void useItem (RewardCommonScript c_reward) {
		if (c_reward == null) return;
		m_hp = Mathf.Min(m_hpMax, m_hp + c_reward.m_hp + c_reward.m_hpR * m_hpMax);
		m_mp = Mathf.Min(m_mpMax, m_mp + c_reward.m_mp + c_reward.m_mpR * m_mpMax);
	}

	/// <summary>
	/// Each level³·10 of exp is one level up, as BagScript shows.
	/// </summary>
	public void testLevelUp () {
		while (m_exp >= m_level * m_level * m_level * 10) {
			m_exp -= m_level * m_level * m_level * 10;
			m_level++;
			configAttribute(true);
		}
	}

	/// <summary>
	/// hp and mp into the HUD's "HPLabel" and "MPLabel" texts, where they are shown.
	/// </summary>
	public void updateInfo () {
		setLabel("HPLabel", GDataClassScript.Instance.getStr("HP") + ": " + m_hp.ToString("f0") + "/" + m_hpMax.ToString("f0"));
		setLabel("MPLabel", GDataClassScript.Instance.getStr("MP") + ": " + m_mp.ToString("f0") + "/" + m_mpMax.ToString("f0"));
	}

	static void setLabel (string c_name, string c_text) {
		GameObject obj = GameObject.Find(c_name);
		if (obj && obj.GetComponent<Text>()) {
			obj.GetComponent<Text>().text = c_text;
		}
	}

	// Back to running after a revive, which has set the animator's status itself.
	public void startRun () {
		m_running = true;
	}

	void FixedUpdate () {
		if (cantRecvATKCount > 0) {
			cantRecvATKCount--;
			if (cantRecvATKCount == 0) {
				cantRecvATK = false;
			}
		}
	}

	/// <summary>
	/// Picks up a reward object: coins to m_coinsCount, items into the bag (not when it is full),
	/// then removes it.
	/// </summary>
	public void CustOnTriggerEnter2D (Collider2D c_other) {
		RewardCommonScript reward = c_other.gameObject.GetComponentInParent<RewardCommonScript>();
		if (reward == null) return;
		GDataClassScript data = GDataClassScript.Instance;
		if (reward.m_category == "money" || reward.m_type == "coins") {
			data.m_coinsCount += Mathf.Max(1, reward.m_count);
			data.updateUI();
		} else {
			string itemType = reward.m_type.Length > 0 ? reward.m_type : null;
			string category = reward.m_category.Length > 0 ? reward.m_category : null;
			string type = reward.m_t.Length > 0 ? reward.m_t : null;
			if (data.isCanAddItem(reward.m_index, 12, itemType, category, type, 1, true, null) != null) return;
			data.addItem(reward.m_index, itemType, category, type, Mathf.Max(1, reward.m_count));
		}
		Debug.Log("picked up " + reward.m_index);
		Destroy(reward.gameObject);
	}

	/// <summary>
	/// The attack frame hits m_target: the enemy loses m_atk hp.
	/// </summary>
	public void onAttack () {
		if (m_target == null) return;
		EnemyCommonScript enemy = m_target.GetComponent<EnemyCommonScript>();
		if (enemy) {
			enemy.m_hp -= m_atk;
		}
	}

	public void onAttackEnd () {
		if (m_ani) {
			m_ani.SetInteger("status", 0);
		}
	}
}
