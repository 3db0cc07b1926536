// Stand-in for the game's server that saveToServer and saveLog send to: keeps and logs what it was
// sent (Saves: the data strings; Logs: "kind: text").
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
	public static class GameServer
	{
		public static readonly List<string> Saves = new List<string>();
		public static readonly List<string> Logs = new List<string>();

		public static void Save(string data)
		{
			Saves.Add(data);
			Debug.Log("server save: " + data);
		}

		public static void Log(string kind, string text)
		{
			Logs.Add(kind + ": " + text);
			Debug.Log("server log: " + kind + ": " + text);
		}
	}
}
