/*
 * Checks that a language picked on the options screen is the one the game sets up at its next
 * start. The game runs twice as a separate process on one prefs folder, with English at first.
 * Between the runs, the options screen's objects are built in this process and the French item is
 * clicked. The in-process state is then reset so later tests keep English.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LanguageTests
{
	static LanguageItem NewLanguageItem(string name)
	{
		LanguageItem item = new GameObject(name).AddComponent<LanguageItem>();
		item.nameLabel = new GameObject("Name").AddComponent<UILabel>();
		item.selectedMark = new GameObject("Selected");
		return item;
	}

	[Fact]
	public void TheLanguageChosenInTheOptionsIsStillTheLanguageAtTheNextStart()
	{
		string prefsFolder = Path.Combine(Path.GetTempPath(), "language-test-" + Path.GetRandomFileName());
		Assert.Contains("Font set up for English", StartTests.Start(prefsFolder));

		Host.Reset();
		Host.prefsFolder = prefsFolder;
		try
		{
			// The lair's options screen, as its scene holds it.
			TurtlesLairManager lair = new GameObject("TurtlesLairManager").AddComponent<TurtlesLairManager>();
			// Disabled so it only holds the scroll menu and top menu objects, and its own
			// per-frame code does not run.
			lair.enabled = false;
			lair.scrollMenu = new GameObject("ScrollMenu").AddComponent<TurtlesLairScrollMenu>();
			lair.topMenuItems = new GameObject("TopMenuItems").AddComponent<TopMenuItems>();
			lair.topMenuItems.enabled = false;
			lair.topMenuItems.topLabel = new GameObject("TopLabel").AddComponent<UILabel>();
			MenuOptions options = new GameObject("MenuOptions").AddComponent<MenuOptions>();
			options.musicSlider = new GameObject("Music").AddComponent<UISlider>();
			options.fxSlider = new GameObject("Fx").AddComponent<UISlider>();
			options.downloadVOButton = new GameObject("DownloadVO").AddComponent<UIButton>();
			options.languageItems = new LanguageItem[] { NewLanguageItem("English"), NewLanguageItem("French") };
			Host.Frame();
			// The first start saved English, so the first item is the selected one.
			Assert.True(options.languageItems[0].isSelected);

			options.languageItems[1].gameObject.SendMessage("OnClick");

			Assert.Equal("French", Localization.language);
			Assert.True(options.languageItems[1].isSelected);
			Assert.False(options.languageItems[0].isSelected);
		}
		finally
		{
			// The other tests' language, kept in a folder of its own.
			Host.prefsFolder = prefsFolder + "-after";
			Localization.language = "English";
			Host.Reset();
		}
		// A new process reads the prefs folder that the click wrote to.
		string second = StartTests.Start(prefsFolder);
		Assert.Contains("Font set up for French", second);
		Assert.DoesNotContain("Exception", second);
	}
}
