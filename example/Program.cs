// The host example: Unity is not here, so this builds the play scene in code with the game's own
// components and sends it the engine's frames and the player's events, one command a line, from
// standard input or from the file named as the first argument.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	static void Main(string[] args)
	{
		Services.SyncServer sync = new Services.SyncServer();
		Scene.build(sync.Start(0));
		Host.Step();
		Console.WriteLine("Scene ready. Commands: step N, click/down/up NAME, mouse X Y, send NAME METHOD [ARG], set NAME FIELD VALUE, trigger/collide A B [exit], show [NAME], quit");
		TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		for (string line = input.ReadLine(); line != null; line = input.ReadLine())
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#")) continue;
			if (w[0] == "quit") break;
			Console.WriteLine("> " + line.Trim());
			Dictionary<GameObject, string> before = new Dictionary<GameObject, string>();
			foreach (GameObject go in Host.Objects) before[go] = describe(go);
			try { run(w); }
			catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
			if (w[0] != "show") report(before);
		}
		sync.Stop();
	}

	static void run(string[] w)
	{
		switch (w[0])
		{
			case "step": Host.Step(w.Length > 1 ? int.Parse(w[1]) : 1); break;
			case "mouse": Input.mousePosition = new Vector3(num(w[1]), num(w[2]), 0); break;
			case "show": if (w.Length == 1) show(null); else if (find(w[1])) show(find(w[1])); break;
			case "click": case "down": case "up":
				GameObject target = find(w[1], true);
				if (!target) return;
				if (w[0] == "click") Host.Click(target);
				if (w[0] == "down") Host.PointerDown(target);
				if (w[0] == "up") { Host.PointerUp(target); Input.mouseButtonUp = true; }
				Host.Step();
				break;
			case "send": send(find(w[1]), w[2], w.Length > 3 ? w[3] : null); Host.Step(); break;
			case "set": set(find(w[1]), w[2], w[3]); break;
			case "trigger": case "collide":
				GameObject a = find(w[1]), b = find(w[2]);
				if (!a || !b) return;
				string when = w.Length > 3 && w[3] == "exit" ? "Exit2D" : "Enter2D";
				if (w[0] == "trigger") a.SendMessage("OnTrigger" + when, b.GetComponent<Collider2D>(), SendMessageOptions.DontRequireReceiver);
				else a.SendMessage("OnCollision" + when, new Collision2D(b.GetComponent<Collider2D>()), SendMessageOptions.DontRequireReceiver);
				Host.Step();
				break;
			default: Console.WriteLine("unknown command " + w[0]); break;
		}
	}

	static float num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// A scene object by name, inactive ones too (Find sees only active ones); "NAME#k" is the k-th
	// of that name, counted from 0 in the order the objects were made.
	static GameObject find(string name, bool activeOnly = false)
	{
		string[] parts = name.Split('#');
		int k = parts.Length > 1 ? int.Parse(parts[1]) : 0;
		foreach (GameObject go in Host.Objects)
			if (go.name == parts[0] && (!activeOnly || go.activeInHierarchy) && k-- == 0) return go;
		Console.WriteLine("no " + (activeOnly ? "active " : "") + "object " + name);
		return null;
	}

	// Calls a public method by name on the object's scripts, as SendMessage does, and prints what it
	// returns; SetActive is the object's own.
	static void send(GameObject obj, string method, string arg)
	{
		if (!obj) return;
		if (method == "SetActive") { obj.SetActive(arg != "false"); return; }
		foreach (MonoBehaviour mb in obj.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m == null) continue;
			ParameterInfo[] ps = m.GetParameters();
			object[] values = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				values[i] = i > 0 || arg == null ? (ps[i].DefaultValue is DBNull ? null : ps[i].DefaultValue)
					: typeof(Component).IsAssignableFrom(ps[i].ParameterType) ? find(arg)?.GetComponent(ps[i].ParameterType)
					: Convert.ChangeType(arg, ps[i].ParameterType, CultureInfo.InvariantCulture);
			object ret = m.Invoke(mb, values);
			if (m.ReturnType != typeof(void)) Console.WriteLine(method + " returned " + (ret is UnityEngine.Object o && !o ? "null" : ret ?? "null"));
			return;
		}
		Console.WriteLine(obj.name + " has no method " + method);
	}

	// Sets a public field of one of the object's scripts, as the scene file would.
	static void set(GameObject obj, string field, string value)
	{
		if (!obj) return;
		foreach (MonoBehaviour mb in obj.GetComponents<MonoBehaviour>())
		{
			FieldInfo f = mb.GetType().GetField(field);
			if (f != null) { f.SetValue(mb, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture)); return; }
		}
		Console.WriteLine(obj.name + " has no field " + field);
	}

	static void show(GameObject root)
	{
		foreach (GameObject go in Host.Objects)
			if (root ? go == root : go.transform.parent == null) print(go, 0);
	}

	// What an event did: the texts, images, layers and active states that changed, and the objects
	// made (by the top of each new subtree) or removed.
	static void report(Dictionary<GameObject, string> before)
	{
		List<string> made = new List<string>();
		int kept = 0;
		foreach (GameObject go in Host.Objects)
		{
			if (!before.TryGetValue(go, out string was))
			{
				if (go.transform.parent == null || before.ContainsKey(go.transform.parent.gameObject)) made.Add(go.name);
				continue;
			}
			kept++;
			if (was != describe(go)) Console.WriteLine("  " + was + "  ->  " + describe(go));
		}
		if (made.Count > 0) Console.WriteLine("  made: " + string.Join(", ", made));
		if (before.Count > kept) Console.WriteLine("  removed " + (before.Count - kept) + " objects");
	}

	static string describe(GameObject go)
	{
		string line = go.name + (go.activeSelf ? "" : " (inactive)");
		Text text = go.GetComponent<Text>();
		if (text && !string.IsNullOrEmpty(text.text)) line += " text=\"" + text.text + "\"";
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		Image image = go.GetComponent<Image>();
		Sprite sprite = sr ? sr.sprite : image ? image.sprite : null;
		if (sprite) line += " sprite=" + sprite.texture.name;
		if (go.layer != 0) line += " layer=" + LayerMask.LayerToName(go.layer);
		return line;
	}

	static void print(GameObject go, int depth)
	{
		Vector3 p = go.transform.position;
		Console.WriteLine(new string(' ', depth * 2) + describe(go) + string.Format(CultureInfo.InvariantCulture, " pos=({0:0.##},{1:0.##})", p.x, p.y));
		for (int i = 0; i < go.transform.childCount; i++) print(go.transform.GetChild(i).gameObject, depth + 1);
	}
}
