// Stand-in for the engine's Application: level loading (recorded in Host.loadedLevels), platform facts, paths, URLs, quit.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static void LoadLevel(string name)
		{
			Host.loadedLevels.Add(name);
			Loop.pendingLevel = name;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string levelName)
		{
			Host.loadedLevels.Add(levelName);
			AsyncOperation op = new AsyncOperation();
			// This operation is finished at once with nothing loaded, while Unity's loads the
			// level over later frames.
			op.done = true;
			return op;
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(Host.prefsFolder, "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
		}
	}
}
