// Stand-in for the expansion-file downloader plug-in (GooglePlayDownloader). The game's data ship
// with the program, so the expansion folder is the program's own folder and the main expansion
// file counts as there; nothing is downloaded.
using System;

public static class GooglePlayDownloader
{
	public static string GetExpansionFilePath()
	{
		return AppContext.BaseDirectory;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return expansionFilePath;
	}

	public static void FetchOBB()
	{
	}
}
