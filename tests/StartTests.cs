/*
 * Runs the built game as a child process on a prefs folder, checks that it exits with code 0, and
 * returns its console output. The test starts it twice on one new folder. The first run makes new
 * player parameters and writes playerprefs.txt; the second reads them and leaves the file
 * unchanged.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[Collection("Engine")]
public class StartTests
{
	internal static string Start(string prefsFolder)
	{
		// The folder is quoted so a path with spaces stays one argument.
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "Example.dll \"" + prefsFolder + "\"");
		info.WorkingDirectory = AppContext.BaseDirectory;
		info.RedirectStandardOutput = true;
		using (Process process = Process.Start(info))
		{
			// Output is read to the end before waiting, so a full output pipe cannot block the
			// child.
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.Equal(0, process.ExitCode);
			return output;
		}
	}

	[Fact]
	public void TheGameStartsFromSplashScreenToItsNextSceneAndFindsItsPrefsOnTheSecondStart()
	{
		string prefsFolder = Path.Combine(Path.GetTempPath(), "start-test-" + Path.GetRandomFileName());

		string first = Start(prefsFolder);
		Assert.Contains("GameParameters.Init() loads stats now", first);
		Assert.Contains("New player parameters!", first);
		Assert.Contains("Scene asked of the engine: CutScene", first);
		Assert.DoesNotContain("Exception", first);
		string prefs = File.ReadAllText(Path.Combine(prefsFolder, "playerprefs.txt"));
		Assert.Contains("ppVersion", prefs);

		string second = Start(prefsFolder);
		Assert.Contains("Scene asked of the engine: CutScene", second);
		Assert.DoesNotContain("Exception", second);
		Assert.Equal(prefs, File.ReadAllText(Path.Combine(prefsFolder, "playerprefs.txt")));
	}
}
