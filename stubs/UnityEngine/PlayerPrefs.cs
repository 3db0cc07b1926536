// Stand-in for Unity's PlayerPrefs: int and string values kept in ./PlayerPrefs.json (a JSON
// object in the working folder), read at first use and written on each Set and on Save.
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string File = "PlayerPrefs.json";
		static Dictionary<string, object> s_values;

		static Dictionary<string, object> values
		{
			get
			{
				if (s_values != null) return s_values;
				s_values = new Dictionary<string, object>();
				if (System.IO.File.Exists(File))
				{
					JsonData data = JsonMapper.ToObject(System.IO.File.ReadAllText(File));
					foreach (string key in data.Keys)
					{
						JsonData v = data[key];
						s_values[key] = v.IsInt ? (object)(int)v : v.IsString ? (string)v : v.ToString();
					}
				}
				return s_values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return values.TryGetValue(key, out object v) && v is int ? (int)v : defaultValue;
		}
		public static string GetString(string key, string defaultValue = "")
		{
			return values.TryGetValue(key, out object v) && v is string ? (string)v : defaultValue;
		}
		/// <summary>
		/// Every set rewrites the file here, where Unity keeps changes in memory until Save is
		/// called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value; Save(); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); Save(); }

		public static void Save()
		{
			JsonWriter w = new JsonWriter();
			w.WriteObjectStart();
			foreach (KeyValuePair<string, object> kv in values)
			{
				w.WritePropertyName(kv.Key);
				if (kv.Value is int) w.Write((int)kv.Value); else w.Write((string)kv.Value);
			}
			w.WriteObjectEnd();
			System.IO.File.WriteAllText(File, w.ToString());
		}
	}
}
