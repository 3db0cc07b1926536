// Stand-in for Unity's Debug (log to standard output), Time (the host's frame clock) and
// Application (LoadLevel applied by the host at the end of the frame, OpenURL logged and recorded).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message == null ? "Null" : message.ToString()); }
	}

	public static class Time
	{
		internal static double s_time;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get { return fixedDeltaTime * timeScale; } }
		public static float time { get { return (float)s_time; } }
	}

	public static class Application
	{
		internal static string s_pendingLevel;
		public static string loadedLevelName = string.Empty;
		public static string lastOpenedUrl;

		public static void LoadLevel(string name) { s_pendingLevel = name; }
		public static void OpenURL(string url)
		{
			lastOpenedUrl = url;
			Debug.Log("OpenURL: " + url);
		}
	}
}
