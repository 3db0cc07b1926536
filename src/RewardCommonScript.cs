using UnityEngine;

/// <summary>
/// A reward or item object's data: m_index is its lid in the resource table.
/// </summary>
public class RewardCommonScript : MonoBehaviour {
	// The stat columns of the resource table; each fills the field named "m_" + column.
	public static readonly string[] s_stats = {"hp", "mp", "hpR", "mpR", "atk", "def", "atkR", "defR",
		"fireAtt", "fireDef", "fireAttR", "fireDefR", "poisonAtt", "poisonDef", "poisonAttR", "poisonDefR",
		"flashAtt", "flashDef", "flashAttR", "flashDefR", "iceAtt", "iceDef", "iceAttR", "iceDefR"};
	public string m_index = string.Empty;
	public string m_showType = string.Empty;
	public string m_category = string.Empty;
	public string m_type = string.Empty;
	public string m_t = string.Empty;
	public string m_name = string.Empty;
	public string m_note = string.Empty;
	public bool m_canEat = true;
	public int m_count;
	public int m_level = 1;
	public float m_durability = -1;
	public float m_hp, m_mp, m_hpR, m_mpR, m_atk, m_def, m_atkR, m_defR;
	public float m_fireAtt, m_fireDef, m_fireAttR, m_fireDefR, m_poisonAtt, m_poisonDef, m_poisonAttR, m_poisonDefR;
	public float m_flashAtt, m_flashDef, m_flashAttR, m_flashDefR, m_iceAtt, m_iceDef, m_iceAttR, m_iceDefR;
	public ResManagerScript m_rm;

	/// <summary>
	/// Its name, kind, level and stats from its row of the resource table. The durability is left
	/// as it is: it belongs to the bag entry.
	/// </summary>
	public void configAttribute () {
		if (m_rm == null) {
			GameObject map = GameObject.Find("MapEditor");
			m_rm = map ? map.GetComponent<ResManagerScript>() : null;
		}
		if (m_rm == null) return;
		int index = m_rm.getIndexByLid(m_index);
		if (index < 0) return;
		m_name = m_rm.getString(index, "name");
		m_note = m_rm.getString(index, "note");
		m_category = m_rm.getString(index, "category");
		m_type = m_rm.getString(index, "type");
		m_t = m_rm.getString(index, "mt");
		m_showType = m_rm.getString(index, "showType");
		m_level = (int)m_rm.getFloat(index, "level");
		foreach (string key in s_stats) {
			GetType().GetField("m_" + key).SetValue(this, m_rm.getFloat(index, key));
		}
	}
}
