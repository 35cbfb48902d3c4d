// Stand-in for the expansion-file downloader plug-in (GooglePlayDownloader). The expansion folder is
// the program's own folder; the main expansion file is a "main.*.obb" file there, if one is. Nothing
// is downloaded.
using System;
using System.IO;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return AppContext.BaseDirectory;
	}

	// The main expansion file's path, or null when the folder has none.
	public static string GetMainOBBPath(string expansionFilePath)
	{
		string[] files = Directory.Exists(expansionFilePath) ? Directory.GetFiles(expansionFilePath, "main.*.obb") : new string[0];
		return files.Length > 0 ? files[0] : null;
	}

	public static void FetchOBB()
	{
		UnityEngine.Debug.Log("Expansion file not fetched: no store to fetch it from");
	}
}
