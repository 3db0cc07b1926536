// Stand-in for Unity's Resources.Load: reads <resources root>/<path>.prefab|.png|.txt|.json once
// and returns the same asset afterwards. A .prefab is a JSON description of an object tree (name,
// active, tag, layer, components with field values, children; "@Name" names an object of the same
// prefab) built into a GameObject asset that is not in the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using LitJson;

namespace UnityEngine
{
	public static class Resources
	{
		public static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		public static Object Load(string path)
		{
			if (s_cache.TryGetValue(path, out Object cached)) return cached;
			string file = Path.Combine(root, path);
			Object asset = null;
			// Only these four extensions are tried, while Unity also loads text assets from other
			// files such as .bytes or .xml.
			if (File.Exists(file + ".prefab")) asset = loadPrefab(File.ReadAllText(file + ".prefab"), path);
			else if (File.Exists(file + ".png")) asset = loadPng(file + ".png");
			else if (File.Exists(file + ".txt")) asset = new TextAsset { text = File.ReadAllText(file + ".txt") };
			else if (File.Exists(file + ".json")) asset = new TextAsset { text = File.ReadAllText(file + ".json") };
			if (asset == null) return null;
			asset.name = Path.GetFileName(path);
			s_cache[path] = asset;
			return asset;
		}

		static Texture2D loadPng(string file)
		{
			// Only the size is taken from the file, whereas Unity loads the whole image.
			byte[] b = File.ReadAllBytes(file);
			// IHDR: width and height are big-endian at bytes 16 and 20.
			return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
		}

		static GameObject loadPrefab(string json, string path)
		{
			List<GameObject> all = new List<GameObject>();
			List<KeyValuePair<Component, JsonData>> fields = new List<KeyValuePair<Component, JsonData>>();
			GameObject go = build(JsonMapper.ToObject(json), Path.GetFileName(path), all, fields);
			foreach (KeyValuePair<Component, JsonData> kv in fields)
				foreach (string key in kv.Value.Keys)
					setMember(kv.Key, key, kv.Value[key], all, path);
			return go;
		}

		static bool has(JsonData d, string key) { return ((IDictionary)d).Contains(key) && d[key] != null; }

		static GameObject build(JsonData d, string defaultName, List<GameObject> all, List<KeyValuePair<Component, JsonData>> fields)
		{
			GameObject go = new GameObject(has(d, "name") ? (string)d["name"] : defaultName, false);
			all.Add(go);
			if (has(d, "active")) go.m_active = (bool)d["active"];
			if (has(d, "tag")) go.tag = (string)d["tag"];
			if (has(d, "layer")) go.layer = d["layer"].IsInt ? (int)d["layer"] : LayerMask.NameToLayer((string)d["layer"]);
			if (has(d, "components"))
				foreach (JsonData c in d["components"])
				{
					string typeName = (string)c["type"];
					Type type = findType(typeName);
					if (type == null) throw new Exception("prefab " + defaultName + ": no component type " + typeName);
					Component comp = go.AddComponent(type);
					if (has(c, "fields")) fields.Add(new KeyValuePair<Component, JsonData>(comp, c["fields"]));
				}
			if (has(d, "children"))
				foreach (JsonData c in d["children"])
					build(c, "GameObject", all, fields).transform.attachTo(go.transform);
			return go;
		}

		// A component class by name in any loaded assembly (the stand-ins or the game).
		internal static Type findType(string name)
		{
			if (s_types.TryGetValue(name, out Type found)) return found;
			for (int pass = 0; pass < 2 && found == null; pass++)
			{
				if (pass == 1) try { Assembly.Load("Game"); } catch (Exception) { }
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
					foreach (string ns in new[] { "", "UnityEngine.", "UnityEngine.UI.", "UnityEngine.EventSystems." })
					{
						Type t = asm.GetType(ns + name);
						if (t != null && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
					}
			}
			if (found != null) s_types[name] = found;
			return found;
		}

		static void setMember(Component comp, string name, JsonData value, List<GameObject> all, string path)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = comp.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, flags);
				if (f != null) { f.SetValue(comp, convert(value, f.FieldType, all)); return; }
				PropertyInfo p = t.GetProperty(name, flags);
				if (p != null && p.CanWrite) { p.SetValue(comp, convert(value, p.PropertyType, all)); return; }
			}
			throw new Exception("prefab " + path + ": " + comp.GetType().Name + " has no member " + name);
		}

		static float num(JsonData v)
		{
			return v.IsInt ? (int)v : v.IsLong ? (long)v : v.IsDouble ? (float)(double)v : float.Parse((string)v, System.Globalization.CultureInfo.InvariantCulture);
		}

		static object convert(JsonData v, Type t, List<GameObject> all)
		{
			if (v == null) return null;
			if (typeof(Object).IsAssignableFrom(t) && v.IsString)
			{
				GameObject go = all.Find(o => "@" + o.name == (string)v);
				if (go == null || t == typeof(GameObject) || t == typeof(Object)) return go;
				return go.GetComponent(t);
			}
			if (t == typeof(string)) return v.IsString ? (string)v : v.ToJson();
			if (t == typeof(bool)) return (bool)v;
			if (t.IsPrimitive) return Convert.ChangeType(num(v), t);
			throw new Exception("prefab value " + v.ToJson() + " does not fit " + t.Name);
		}
	}
}
