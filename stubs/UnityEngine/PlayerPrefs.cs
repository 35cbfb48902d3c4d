// Stand-in for the engine's PlayerPrefs: key/value settings kept in a file in Host.prefsFolder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFolder;

		static string FilePath
		{
			get { return Path.Combine(Host.prefsFolder, "playerprefs.txt"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null || loadedFolder != Host.prefsFolder)
				{
					Load();
				}
				return values;
			}
		}

		static void Load()
		{
			values = new Dictionary<string, object>();
			loadedFolder = Host.prefsFolder;
			if (!File.Exists(FilePath))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(FilePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Uri.UnescapeDataString(parts[1]);
				string value = Uri.UnescapeDataString(parts[2]);
				if (parts[0] == "i")
				{
					values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				}
				else if (parts[0] == "f")
				{
					values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				}
				else
				{
					values[key] = value;
				}
			}
		}

		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				text.Append(kind).Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
			}
			Directory.CreateDirectory(Host.prefsFolder);
			File.WriteAllText(FilePath, text.ToString());
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Every set here, and DeleteAll too, rewrites the whole file at once; Unity keeps
			// changes in memory and writes them on Save or when the application quits.
			Save();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static string GetString(string key)
		{
			return Get(key, "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, defaultValue);
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}
}
