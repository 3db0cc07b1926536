// Stand-in for Unity's Input, Touch and TouchPhase: state that the host (an example or a test)
// sets; mouseButtonUp is cleared after each Host.Step.
namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static bool mouseButtonUp;
		public static int touchCount { get { return touches.Length; } }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseButtonUp; }
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
}
