using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;

/// <summary>
/// The resource table (on "MapEditor"): the rows of Resources/resTable.json, all values strings,
/// followed by the generated resources saved in PlayerPrefs ("resSavedList" holds their lids,
/// "res_" + lid each row's json, "resImg_" + lid its image name, "resBytes_" + lid its image bytes).
/// </summary>
public class ResManagerScript : MonoBehaviour {
	public List<Dictionary<string, string>> m_list;

	void Awake () {
		load();
	}

	// Loaded here or on first use, so calls made before Awake still find the table.
	void load () {
		if (m_list != null) return;
		TextAsset text = (TextAsset)Resources.Load("resTable");
		m_list = JsonMapper.ToObject<List<Dictionary<string, string>>>(text.text);
		foreach (string lid in savedLids()) {
			string json = PlayerPrefs.GetString("res_" + lid);
			if (json.Length > 0 && getIndexByLid(lid) < 0) {
				m_list.Add(JsonMapper.ToObject<Dictionary<string, string>>(json));
			}
		}
	}

	List<string> savedLids () {
		string json = PlayerPrefs.GetString("resSavedList");
		return json.Length > 0 ? JsonMapper.ToObject<List<string>>(json) : new List<string>();
	}

	public int getIndexByLid (string c_lid) {
		load();
		return m_list.FindIndex(row => get(row, "lid") == c_lid);
	}

	/// <summary>
	/// The column's text, empty when the row or the column is missing.
	/// </summary>
	public string getString (int c_index, string c_key) {
		load();
		string ret;
		if (c_index < 0 || c_index >= m_list.Count || !m_list[c_index].TryGetValue(c_key, out ret) || ret == null) {
			return string.Empty;
		}
		return ret;
	}

	public float getFloat (int c_index, string c_key) {
		float ret;
		float.TryParse(getString(c_index, c_key), NumberStyles.Float, CultureInfo.InvariantCulture, out ret);
		return ret;
	}

	/// <summary>
	/// A column holding json (such as "rewardInfo") parsed, null when it is empty.
	/// </summary>
	public JsonData getJson (int c_index, string c_key) {
		string text = getString(c_index, c_key);
		return text.Length > 0 ? JsonMapper.ToObject(text) : null;
	}

	public void setString (int c_index, string c_key, string c_value, bool c_b) {
		m_list[c_index][c_key] = c_value;
	}

	public void setFloat (int c_index, string c_key, float c_value, bool c_b) {
		setString(c_index, c_key, c_value.ToString(CultureInfo.InvariantCulture), c_b);
	}

	public void addRes (Dictionary<string, string> c_row) {
		load();
		m_list.Add(c_row);
	}

	/// <summary>
	/// The rows of a template group ("" main game, "sfGame") at a level; type "" means any type.
	/// </summary>
	public List<Dictionary<string, string>> getInfosByIndexAndLevel (string c_index, string c_type, int c_level) {
		load();
		return m_list.FindAll(row => get(row, "index") == c_index && (c_type.Length == 0 || get(row, "type") == c_type)
			&& get(row, "level") == c_level.ToString());
	}

	/// <summary>
	/// A random lid among the rows of group c_lid made for that theme and colour, else c_lid.
	/// </summary>
	public string getLidByThemeRandom (string c_theme, string c_lid, string c_color) {
		load();
		List<Dictionary<string, string>> rows = m_list.FindAll(row => get(row, "group") == c_lid
			&& get(row, "theme") == c_theme && get(row, "color") == c_color);
		if (rows.Count == 0) return c_lid;
		return rows[UnityEngine.Random.Range(0, rows.Count)]["lid"];
	}

	static string get (Dictionary<string, string> c_row, string c_key) {
		string ret;
		return c_row.TryGetValue(c_key, out ret) && ret != null ? ret : string.Empty;
	}

	/// <summary>
	/// A new inactive object for the resource: its icon, a box collider, its reward data, its
	/// drawable data and, for a gun, its gun data. Null for an unknown lid.
	/// </summary>
	public GameObject makeObjectByLid (string c_lid) {
		int index = getIndexByLid(c_lid);
		if (index < 0) return null;
		GameObject obj = new GameObject(c_lid);
		obj.SetActive(false);
		SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
		sr.sprite = getIconInResUseInfo(c_lid);
		if (sr.sprite == null) {
			sr.sprite = getIconInRes(c_lid);
		}
		obj.AddComponent<BoxCollider2D>();
		RewardCommonScript reward = obj.AddComponent<RewardCommonScript>();
		reward.m_index = c_lid;
		reward.m_rm = this;
		reward.configAttribute();
		reward.m_durability = getString(index, "durability").Length > 0 ? getFloat(index, "durability") : -1;
		obj.AddComponent<ItemCommonScript>().m_type = reward.m_type;
		DrawableItemScript item = obj.AddComponent<DrawableItemScript>();
		item.m_lid = c_lid;
		item.m_resManager = this;
		item.m_price = getFloat(index, "price");
		if (reward.m_type == "gun") {
			GunScript gun = obj.AddComponent<GunScript>();
			gun.m_type = (int)getFloat(index, "gunType");
			gun.m_level = reward.m_level;
		}
		return obj;
	}

	/// <summary>
	/// The row's reward data. Its holder object is removed at the end of the frame, so read it at once.
	/// </summary>
	public RewardCommonScript getRewardInfo (string c_lid) {
		GameObject obj = makeObjectByLid(c_lid);
		if (obj == null) return null;
		Destroy(obj);
		return obj.GetComponent<RewardCommonScript>();
	}

	public Sprite getIconInRes (string c_lid) {
		return makeSprite(Resources.Load(getString(getIndexByLid(c_lid), "icon")) as Texture2D);
	}

	/// <summary>
	/// The image saved with a generated resource, else null.
	/// </summary>
	public Sprite getIconInResUseInfo (string c_lid) {
		string img = PlayerPrefs.GetString("resImg_" + c_lid);
		return img.Length > 0 ? makeSprite(Resources.Load(img) as Texture2D) : null;
	}

	static Sprite makeSprite (Texture2D c_tex) {
		if (c_tex == null) return null;
		return Sprite.Create(c_tex, new Rect(0, 0, c_tex.width, c_tex.height), new Vector2(0.5f, 0.5f));
	}

	/// <summary>
	/// The row as json, its image name and that image's bytes (null when there are none to hand).
	/// </summary>
	public string getResJsonByLid (string c_lid, out string c_img, out byte[] c_bytes) {
		int index = getIndexByLid(c_lid);
		c_img = getString(index, "icon");
		c_bytes = null;
		return index < 0 ? string.Empty : JsonMapper.ToJson(m_list[index]);
	}

	/// <summary>
	/// Keeps a generated resource in PlayerPrefs so the next load of the table has it again.
	/// </summary>
	public void saveAResByLid (string c_lid, string c_json, string c_img, byte[] c_bytes) {
		if (getIndexByLid(c_lid) < 0) {
			addRes(JsonMapper.ToObject<Dictionary<string, string>>(c_json));
		}
		List<string> lids = savedLids();
		if (!lids.Contains(c_lid)) {
			lids.Add(c_lid);
		}
		PlayerPrefs.SetString("resSavedList", JsonMapper.ToJson(lids));
		PlayerPrefs.SetString("res_" + c_lid, c_json);
		PlayerPrefs.SetString("resImg_" + c_lid, c_img == null ? string.Empty : c_img);
		if (c_bytes != null) {
			PlayerPrefs.SetString("resBytes_" + c_lid, Convert.ToBase64String(c_bytes));
		}
		PlayerPrefs.Save();
	}
}
