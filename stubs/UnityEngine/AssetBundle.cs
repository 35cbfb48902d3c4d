// Plain stand-in of the engine's asset bundles and their download cache: no bundle holds anything and nothing is cached.
namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public Object mainAsset;

		public bool Contains(string name)
		{
			return false;
		}

		public Object Load(string name)
		{
			return null;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
		}
	}

	public static class Caching
	{
		public static bool ready
		{
			get { return true; }
		}

		public static bool IsVersionCached(string url, int version)
		{
			return false;
		}

		public static bool CleanCache()
		{
			return true;
		}
	}
}
