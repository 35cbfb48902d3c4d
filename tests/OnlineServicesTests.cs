/*
 * Tests the trophies screen, the voice-over bundle download and the analytics events on a game
 * started through its splash screen. Each test resets the host and gives it a new prefs folder.
 * The voice-over tests also build a server folder of zipped bundles, or leave it unset so the
 * download fails. The trophy test keeps the profile across a reset, so it sets the box count it
 * needs before the start.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using Xunit;

/// <summary>
/// Trophies, voice-over downloads and analytics, from the game's start (the splash screen makes the
/// managers once the game parameters are loaded).
/// </summary>
[Collection("Engine")]
public class OnlineServicesTests
{
	static string NewFolder(string name)
	{
		string folder = Path.Combine(Path.GetTempPath(), name + "-" + Path.GetRandomFileName());
		Directory.CreateDirectory(folder);
		return folder;
	}

	// As the program starts: the first scene's splash screen, which stays on its scene here.
	static void StartGame()
	{
		// With the automatic load off, no next scene is asked for and the test goes on from here.
		new GameObject("SplashScreen").AddComponent<SplashScreen>().automaticLoadNextScene = false;
		Host.Frame();
		Assert.Contains(Host.log, line => line.Contains("OnGameParametersReady()"));
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	[Fact]
	public void ATrophyEarnedInPlayIsNewOnTheTrophiesScreenAndATapClaimsItsCoins()
	{
		Host.Reset();
		Host.prefsFolder = NewFolder("trophy-test");
		GameParameters.checkCachedGameParametersOnStart = false;
		// The profile outlives a test: one box short of the box breaker trophy (500 boxes).
		PlayerParameters player = PlayerParameters.getInstance();
		// Adds the difference, so the total is 499 whatever the profile held; one more box reaches
		// 500.
		player.addBreakablesDestructTotal(499 - player.getBreakablesDestructTotal());
		player.SawNewUnlockedTrophy("trophy_07");
		Host.Reset();
		StartGame();

		// A box broken in a fight.
		GameEventManager.BreakableBreak(new GameObject("Box"));
		// The one box broken here unlocks the trophy.
		Assert.Contains("trophy_07", player.GetNewUnlockedTrophies());

		// The lair's trophies screen and its item prefab.
		GameObject item = new GameObject("Trophy");
		// The fields the screen fills for each trophy, each on a child object as in the prefab.
		FrontendTrophieObject template = item.AddComponent<FrontendTrophieObject>();
		template.trophieSprite = Child(item, "Sprite").AddComponent<UISprite>();
		template.trophieSprite.gameObject.AddComponent<BoxCollider>();
		template.trophieNameLabel = Child(item, "Title").AddComponent<UILabel>();
		template.trophieLabel = Child(item, "Description").AddComponent<UILabel>();
		template.topFakeSprite = Child(item, "Top");
		template.bottomFakeSprite = Child(item, "Bottom");
		template.commonRewardSprite = Child(item, "Reward").AddComponent<UISprite>();
		template.commonRewardSprite.gameObject.AddComponent<FlyingPaddos>();
		MenuTrophies screen = new GameObject("MenuTrophies").AddComponent<MenuTrophies>();
		screen.scrollPanel = Child(screen.gameObject, "ScrollPanel");
		screen.flyingRewardsPanel = Child(screen.gameObject, "FlyingRewards").transform;
		screen.trophiePrefab = item;
		// One frame lets the screen build its trophies under the scroll panel.
		Host.Frame();

		FrontendTrophieObject trophy = null;
		foreach (FrontendTrophieObject shown in screen.scrollPanel.GetComponentsInChildren<FrontendTrophieObject>())
		{
			// Trophies are told apart by their localized title, not by object name.
			if (shown.trophieNameLabel.text == Localization.Get("achievement_title_trophy_07"))
			{
				trophy = shown;
			}
		}
		Assert.Equal("achievement_trophy_07", trophy.trophieSprite.spriteName);
		// An enabled collider means the trophy can be tapped.
		Assert.True(trophy.trophieSprite.GetComponent<BoxCollider>().enabled);

		int coins = player.getMoneyCoin();
		trophy.OnTap();

		// The claim pays 100 coins, and afterwards the trophy is no longer new and can no longer
		// be tapped.
		Assert.Equal(coins + 100, player.getMoneyCoin());
		Assert.DoesNotContain("trophy_07", player.GetNewUnlockedTrophies());
		Assert.False(trophy.trophieSprite.GetComponent<BoxCollider>().enabled);
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	// The voice-over scene's own objects; its download button's call.
	static void DownloadVoiceOver()
	{
		// Off, so nothing downloads until the button call below.
		DownloadVOScene.downloadImmediately = false;
		DownloadVOScene scene = new GameObject("DownloadVOScene").AddComponent<DownloadVOScene>();
		scene.questionPanel = new GameObject("Question");
		scene.downloadingPanel = new GameObject("Downloading");
		scene.downloadingSprite = new GameObject("Bar").AddComponent<UISprite>();
		scene.downloadingSpriteBg = new GameObject("BarBackground").AddComponent<UISprite>();
		Host.Frame();
		scene.OnDownloadSoundTrack();
		// At most 30 frames; the loop stops as soon as the download is no longer in progress.
		for (int i = 0; i < 30 && AssetBundleManager.instance.downloadProgressInfo.isDownloading; i++)
		{
			Host.Frame();
		}
	}

	[Fact]
	public void TheVoiceOverBundlesAreDownloadedOnceFromTheServerAndFoundInTheCacheAtTheNextStart()
	{
		Host.Reset();
		Host.prefsFolder = NewFolder("vo-test");
		Host.serverFolder = NewFolder("vo-server");
		GameParameters.checkCachedGameParametersOnStart = false;
		string language = AssetBundleManager.instance.GetCurrentVOLanguage();
		// One zip per bundle name in the enum below Max, each named after the bundle and the
		// voice-over language, such as InGameAudio plus "_" plus the language.
		for (int i = 0; i < (int)AssetBundleManager.AssetBundleName.Max; i++)
		{
			string name = ((AssetBundleManager.AssetBundleName)i) + "_" + language;
			// The remote URL's path loses its leading slash, so Path.Combine keeps the server
			// folder as its root instead of returning the rooted path alone.
			string file = Path.Combine(Host.serverFolder, new System.Uri(Tweakables.GetBundleRemotePath(name)).AbsolutePath.TrimStart('/'));
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			using (ZipArchive bundle = ZipFile.Open(file, ZipArchiveMode.Create))
			{
				// An empty entry named VO_ plus the bundle name and .ogg, which the cached bundle
				// is later checked for by name.
				bundle.CreateEntry("VO_" + name + ".ogg");
			}
		}
		try
		{
			DownloadVoiceOver();
		}
		finally
		{
			// Deleted even on failure, so the next start below finds no server and must use the
			// cache.
			Directory.Delete(Host.serverFolder, true);
			Host.serverFolder = null;
		}

		Assert.Contains(Host.log, line => line.Contains("OnDownloadAllAssetBundleDone: True"));
		// The lair scene is asked for after a successful download.
		Assert.Contains("TurtlesLair", Host.loadedLevels);

		// The next start, with no server: the bundles are in the cache, and a bundle asked for
		// comes from there.
		Host.Reset();
		// After the reset, nothing is left to download.
		Assert.Equal(0, AssetBundleManager.instance.GetAssetBundleToDownloadCount());
		AssetBundle loaded = null;
		GameEventManager.AssetBundleEvent onDone = (type, success, bundle) => loaded = bundle;
		GameEventManager.OnAssetBundleCacheOrDownloadDone += onDone;
		try
		{
			AssetBundleManager.instance.CacheOrDownloadAssetBundle(AssetBundleManager.AssetBundleName.InGameAudio, AssetBundleManager.RequestAssetBundleType.InGame);
			// Two frames for the load to report through the event.
			Host.Frame();
			Host.Frame();
		}
		finally
		{
			GameEventManager.OnAssetBundleCacheOrDownloadDone -= onDone;
		}
		Assert.True(loaded.Contains("VO_InGameAudio_" + language));
		Assert.IsType<AudioClip>(loaded.mainAsset);
	}

	[Fact]
	public void WithoutTheServerTheVoiceOverDownloadOpensTheErrorPopUp()
	{
		Host.Reset();
		Host.prefsFolder = NewFolder("vo-test");
		// No server folder, so the download cannot succeed.
		Host.serverFolder = null;
		GameParameters.checkCachedGameParametersOnStart = false;
		// Cleared first, so the pop-up found after the download comes from it.
		MenuManager.getInstance().popUpType = PopUpMainPanel.EPopUpType.NoPopUp;

		DownloadVoiceOver();

		Assert.Contains(Host.log, line => line.Contains("OnDownloadAllAssetBundleDone: False"));
		Assert.Equal(PopUpMainPanel.EPopUpType.DownloadVoError, MenuManager.getInstance().popUpType);
		// No scene is loaded when the download fails.
		Assert.Empty(Host.loadedLevels);
	}

	[Fact]
	public void TheEndOfAStoryRoundIsRecordedByTheAnalyticsService()
	{
		Host.Reset();
		Host.prefsFolder = NewFolder("analytics-test");
		StartGame();
		Assert.Contains("Analytics session started", Host.log);

		// Floor 1 launched from the map; the fight scene's managers.
		string character = new List<string>(GameParameters.GetInstance().characters.Keys)[0];
		MenuGamesManager.getInstance().LaunchNewGameStory(1, character, new Dictionary<string, object>());
		Host.Frame();
		GameObject managers = new GameObject("Managers");
		// Disabled so their own per-frame code does not run during the event.
		managers.AddComponent<TeamComboManager>().enabled = false;
		managers.AddComponent<PawnManager>().enabled = false;
		ScoreManager score = managers.AddComponent<ScoreManager>();

		// As ScoreManager ends a won round with its final score.
		score.scoreTotal = 25008;
		score.gameStatus = ScoreManager.GameStatus.Silver;
		GameEventManager.GameEnd();

		// StartsWith leaves the FirstTimePlayed value unchecked.
		Assert.Contains(Host.log, line => line.StartsWith("Analytics event: KOTResult_Floor_01 (Result=Silver, Score=20,000, FirstTimePlayed="));
	}
}
