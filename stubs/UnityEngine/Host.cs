// Stand-in for the engine's player host: the API that tests and the start program drive the engine stand-in with.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Host
	{
		public static string resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string prefsFolder = Path.Combine(Directory.GetCurrentDirectory(), "prefs");
		public static string serverFolder;
		public static float deltaTime = 1f / 30f;
		public static List<string> loadedLevels = new List<string>();
		public static List<string> log = new List<string>();
		public static List<Touch> touches = new List<Touch>();
		// Keys pressed this frame (cleared after each frame).
		public static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		public static void Frame()
		{
			Input.BeginFrame();
			Loop.Frame();
			keysDown.Clear();
		}

		public static void Reset()
		{
			Loop.Reset();
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			touches.Clear();
			keysDown.Clear();
			log.Clear();
			loadedLevels.Clear();
		}
	}
}
