// Stand-in for the engine's Input: touches and keys as the host program or a test set them in Host before a frame.
namespace UnityEngine
{
	public static class Input
	{
		static System.Collections.Generic.HashSet<KeyCode> held = new System.Collections.Generic.HashSet<KeyCode>();
		static System.Collections.Generic.HashSet<KeyCode> released = new System.Collections.Generic.HashSet<KeyCode>();

		public static bool multiTouchEnabled = true;

		public static Touch[] touches
		{
			get { return Host.touches.ToArray(); }
		}

		public static int touchCount
		{
			get { return Host.touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return Host.touches[index];
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return Host.keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return released.Contains(key);
		}

		// A key pressed last frame and not pressed now is released this frame.
		internal static void BeginFrame()
		{
			released.Clear();
			foreach (KeyCode key in held)
			{
				if (!Host.keysDown.Contains(key))
				{
					released.Add(key);
				}
			}
			held.Clear();
			held.UnionWith(Host.keysDown);
		}

		internal static void Reset()
		{
			held.Clear();
			released.Clear();
			multiTouchEnabled = true;
		}
	}
}
