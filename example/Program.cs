// Does the engine's part at the game's start, and no more: sets up the engine stand-in, creates the
// first scene's object with the game's own SplashScreen on it, runs frames until the game asks the
// engine for its next scene (or a frame limit), and prints the game's log and that scene's name.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static string Run(string prefsFolder, int maxFrames)
	{
		Host.prefsFolder = prefsFolder;
		GameObject splash = new GameObject("SplashScreen");
		splash.AddComponent<SplashScreen>();
		for (int frame = 0; frame < maxFrames && Host.loadedLevels.Count == 0; frame++)
		{
			Host.Frame();
		}
		return Host.loadedLevels.Count > 0 ? Host.loadedLevels[0] : null;
	}

	public static int Main(string[] args)
	{
		string prefsFolder = args.Length > 0 ? args[0] : Path.Combine(Environment.CurrentDirectory, "prefs");
		string scene = Run(prefsFolder, 3000);
		Console.WriteLine("Scene asked of the engine: " + (scene ?? "(none)"));
		return scene != null ? 0 : 1;
	}
}
