// Stand-in for the widget kit's text lookup: reads the game's key/value texts from Resources/Localization
// (CSV: a header "KEY,<language>,<language>..." then one key per line; an empty cell falls back to the first language).
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] mLanguages;
	static Dictionary<string, string[]> mTexts;
	static int mColumn;

	public static string language
	{
		get
		{
			Load();
			return mLanguages[mColumn];
		}
		set
		{
			Load();
			int column = Array.IndexOf(mLanguages, value);
			if (column >= 0)
			{
				// The chosen language is kept for the next start (the game reads it back from "Language").
				PlayerPrefs.SetString("Language", value);
			}
			if (column >= 0 && column != mColumn)
			{
				mColumn = column;
				UILocalize.LocalizeAll();
			}
		}
	}

	/// <summary>The text of the key in the current language; a key with no entry gives the key back.</summary>
	public static string Get(string key)
	{
		Load();
		string[] texts;
		if (key == null || !mTexts.TryGetValue(key, out texts))
		{
			return key;
		}
		if (mColumn < texts.Length && texts[mColumn].Length > 0)
		{
			return texts[mColumn];
		}
		return texts[0];
	}

	static void Load()
	{
		if (mTexts != null)
		{
			return;
		}
		mTexts = new Dictionary<string, string[]>();
		mLanguages = new string[] { "English" };
		mColumn = 0;
		TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
		if (asset == null || string.IsNullOrEmpty(asset.text))
		{
			return;
		}
		string[] lines = asset.text.Replace("\r", "").Split('\n');
		List<string> header = ParseLine(lines[0]);
		header.RemoveAt(0);
		mLanguages = header.ToArray();
		for (int i = 1; i < lines.Length; i++)
		{
			if (lines[i].Length == 0)
			{
				continue;
			}
			List<string> cells = ParseLine(lines[i]);
			string key = cells[0];
			cells.RemoveAt(0);
			mTexts[key] = cells.ToArray();
		}
	}

	/// <summary>Splits a CSV line; a cell in double quotes may hold commas, and "" inside it is one quote.</summary>
	static List<string> ParseLine(string line)
	{
		List<string> cells = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (quoted)
			{
				if (c == '"' && i + 1 < line.Length && line[i + 1] == '"')
				{
					cell.Append('"');
					i++;
				}
				else if (c == '"')
				{
					quoted = false;
				}
				else
				{
					cell.Append(c);
				}
			}
			else if (c == '"')
			{
				quoted = true;
			}
			else if (c == ',')
			{
				cells.Add(cell.ToString());
				cell.Length = 0;
			}
			else
			{
				cell.Append(c);
			}
		}
		cells.Add(cell.ToString());
		return cells;
	}
}
