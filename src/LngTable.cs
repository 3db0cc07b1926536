using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The language table read from Resources/lng.json (key → text). A key it lacks comes back as it is.
/// </summary>
public class LngTable {
	Dictionary<string, string> m_table;

	public string getStr (string c_key) {
		if (m_table == null) {
			TextAsset text = (TextAsset)Resources.Load("lng");
			m_table = text ? JsonMapper.ToObject<Dictionary<string, string>>(text.text) : new Dictionary<string, string>();
		}
		string ret;
		if (c_key != null && m_table.TryGetValue(c_key, out ret)) {
			return ret;
		}
		return c_key;
	}
}
