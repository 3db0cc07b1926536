// Test helpers: a fresh play scene, built by the example as the program builds it, and lookups.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Play
{
	// Clears the engine, saved data and server records, then builds the example's scene and runs its
	// first frame.
	public static void start()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		Services.GameServer.Saves.Clear();
		Services.GameServer.Logs.Clear();
		Scene.build(0);
		Host.Step();
	}

	// A scene object by name, inactive ones too; k picks the k-th of that name.
	public static GameObject obj(string name, int k = 0)
	{
		foreach (GameObject go in Host.Objects) if (go.name == name && k-- == 0) return go;
		return null;
	}

	public static T get<T>(string name) where T : Component { return obj(name).GetComponent<T>(); }

	public static GDataClassScript data { get { return GDataClassScript.Instance; } }

	public static List<Dictionary<string, string>> bag { get { return data.m_sceneItemList; } }

	public static string text(string name) { return get<UnityEngine.UI.Text>(name).text; }
}
