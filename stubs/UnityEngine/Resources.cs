// Stand-in for the engine's Resources loader and TextAsset: data files from Host.resourcesFolder, ".prefab" templates
// (read by Prefab), and blank placeholders for missing art (a model's animation gets a blank clip).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] data = new byte[0];

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)Activator.CreateInstance(typeof(T));
		}
	}

	public static class Resources
	{
		internal static readonly string[] dataExtensions = { ".json", ".txt", ".bytes", ".xml" };
		static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = path + "|" + systemTypeInstance.FullName;
			Object asset;
			if (loaded.TryGetValue(key, out asset) && Object.Alive(asset))
			{
				return asset;
			}
			asset = LoadFresh(path, systemTypeInstance, true);
			loaded[key] = asset;
			return asset;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> result = new List<Object>();
			string folder = FindPath(path);
			if (folder != null && Directory.Exists(folder))
			{
				List<string> names = new List<string>();
				foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
				{
					string relative = Path.GetRelativePath(Host.resourcesFolder, file).Replace('\\', '/');
					relative = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
					if (!names.Contains(relative))
					{
						names.Add(relative);
					}
				}
				names.Sort(StringComparer.Ordinal);
				foreach (string name in names)
				{
					string key = name + "|" + systemTypeInstance.FullName;
					Object asset;
					if (!loaded.TryGetValue(key, out asset) || !Object.Alive(asset))
					{
						asset = LoadFresh(name, systemTypeInstance, false);
						if (asset != null)
						{
							loaded[key] = asset;
						}
					}
					if (asset != null)
					{
						result.Add(asset);
					}
				}
			}
			Array typed = Array.CreateInstance(systemTypeInstance, result.Count);
			for (int i = 0; i < result.Count; i++)
			{
				typed.SetValue(result[i], i);
			}
			return (Object[])typed;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}

		internal static void Reset()
		{
			loaded.Clear();
		}

		static Object LoadFresh(string path, Type type, bool placeholder)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string ext in dataExtensions)
				{
					string file = FindPath(path + ext);
					if (file != null && File.Exists(file))
					{
						TextAsset text = new TextAsset();
						text.name = name;
						text.data = File.ReadAllBytes(file);
						return text;
					}
				}
			}
			bool wantsObject = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			string prefab = FindPath(path + ".prefab");
			if (wantsObject && prefab != null && File.Exists(prefab))
			{
				GameObject template = Prefab.Read(name, File.ReadAllLines(prefab));
				if (typeof(Component).IsAssignableFrom(type))
				{
					return template.GetComponent(type);
				}
				return template;
			}
			if (!placeholder || type == typeof(TextAsset))
			{
				return null;
			}
			if (wantsObject)
			{
				GameObject blank = new GameObject(name, false);
				if (type == typeof(Animation))
				{
					// A blank model's animation (model@Clip) holds a blank clip of a second.
					Animation animation = blank.AddComponent<Animation>();
					animation.clip = new AnimationClip();
					animation.clip.name = name.Substring(name.IndexOf('@') + 1);
					animation.clip.length = 1f;
					return animation;
				}
				if (typeof(Component).IsAssignableFrom(type))
				{
					return blank.AddComponent(type);
				}
				return blank;
			}
			if (type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
			{
				return null;
			}
			Object other = (Object)Activator.CreateInstance(type);
			other.name = name;
			return other;
		}

		// Resource paths ignore case, as on the engine's own players.
		static string FindPath(string path)
		{
			string current = Host.resourcesFolder;
			if (!Directory.Exists(current))
			{
				return null;
			}
			foreach (string part in path.Split('/'))
			{
				string exact = Path.Combine(current, part);
				if (File.Exists(exact) || Directory.Exists(exact))
				{
					current = exact;
					continue;
				}
				string match = null;
				if (Directory.Exists(current))
				{
					foreach (string entry in Directory.GetFileSystemEntries(current))
					{
						if (string.Equals(Path.GetFileName(entry), part, StringComparison.OrdinalIgnoreCase))
						{
							match = entry;
							break;
						}
					}
				}
				if (match == null)
				{
					return null;
				}
				current = match;
			}
			return current;
		}
	}
}
