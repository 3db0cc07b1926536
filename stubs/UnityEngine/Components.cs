// Stand-in for Unity's plain components: Camera (Camera.main = the active object tagged
// "MainCamera"), SpriteRenderer, AudioSource (Play is recorded), AudioListener and Animator
// (integer parameters).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.s_objects)
					if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public bool enabled = true;
	}

	public class AudioSource : Behaviour
	{
		public int playCount;
		public bool isPlaying;
		public void Play() { playCount++; isPlaying = true; }
	}

	public class AudioListener : Behaviour { }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
		public void SetInteger(string name, int value) { m_ints[name] = value; }
		public int GetInteger(string name) { return m_ints.TryGetValue(name, out int v) ? v : 0; }
	}
}
