// Stand-in for the engine's asset bundles and their download cache. A bundle file is read as a plain zip archive of
// named assets, Resources-like files (a data file is a TextAsset, a .prefab a prefab, any other file a blank
// AudioClip); its first entry is the main asset. The cache keeps each downloaded bundle, by URL and version, in the
// "Cache" folder of Host.prefsFolder, so it outlasts a start.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		public Object mainAsset;
		readonly Dictionary<string, ZipArchiveEntry> entries = new Dictionary<string, ZipArchiveEntry>(StringComparer.OrdinalIgnoreCase);

		// The bundle in the data, or null when the data is not a bundle.
		internal static AssetBundle FromData(string name, byte[] data)
		{
			ZipArchive archive;
			try
			{
				archive = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
			}
			catch (InvalidDataException)
			{
				return null;
			}
			AssetBundle bundle = new AssetBundle();
			bundle.name = name;
			foreach (ZipArchiveEntry entry in archive.Entries)
			{
				string assetName = Path.GetFileNameWithoutExtension(entry.Name);
				if (assetName.Length > 0 && !bundle.entries.ContainsKey(assetName))
				{
					bundle.entries[assetName] = entry;
					if (bundle.mainAsset == null)
					{
						bundle.mainAsset = bundle.Load(assetName);
					}
				}
			}
			return bundle;
		}

		public bool Contains(string name)
		{
			return entries.ContainsKey(name);
		}

		public Object Load(string name)
		{
			ZipArchiveEntry entry;
			if (!entries.TryGetValue(name, out entry))
			{
				return null;
			}
			byte[] data;
			using (Stream stream = entry.Open())
			{
				MemoryStream copy = new MemoryStream();
				stream.CopyTo(copy);
				data = copy.ToArray();
			}
			string extension = Path.GetExtension(entry.Name).ToLowerInvariant();
			if (Array.IndexOf(Resources.dataExtensions, extension) >= 0)
			{
				TextAsset text = new TextAsset();
				text.name = name;
				text.data = data;
				return text;
			}
			if (extension == ".prefab")
			{
				return Prefab.Read(name, Encoding.UTF8.GetString(data).Split('\n'));
			}
			AudioClip clip = new AudioClip();
			clip.name = name;
			return clip;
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

		internal static string CachedFile(string url, int version)
		{
			return Path.Combine(Host.prefsFolder, "Cache", Uri.EscapeDataString(url) + "." + version);
		}

		public static bool IsVersionCached(string url, int version)
		{
			return File.Exists(CachedFile(url, version));
		}

		public static bool CleanCache()
		{
			string folder = Path.Combine(Host.prefsFolder, "Cache");
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
			return true;
		}
	}
}
