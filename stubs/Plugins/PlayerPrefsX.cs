// Stand-in for the PlayerPrefsX helper: bool preferences kept in PlayerPrefs as ints (1 or 0).
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool GetBool(string key)
	{
		return GetBool(key, false);
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}
}
