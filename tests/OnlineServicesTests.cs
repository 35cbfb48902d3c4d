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
		player.addBreakablesDestructTotal(499 - player.getBreakablesDestructTotal());
		player.SawNewUnlockedTrophy("trophy_07");
		Host.Reset();
		StartGame();

		// A box broken in a fight.
		GameEventManager.BreakableBreak(new GameObject("Box"));
		Assert.Contains("trophy_07", player.GetNewUnlockedTrophies());

		// The lair's trophies screen and its item prefab.
		GameObject item = new GameObject("Trophy");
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
		Host.Frame();

		FrontendTrophieObject trophy = null;
		foreach (FrontendTrophieObject shown in screen.scrollPanel.GetComponentsInChildren<FrontendTrophieObject>())
		{
			if (shown.trophieNameLabel.text == Localization.Get("achievement_title_trophy_07"))
			{
				trophy = shown;
			}
		}
		Assert.Equal("achievement_trophy_07", trophy.trophieSprite.spriteName);
		Assert.True(trophy.trophieSprite.GetComponent<BoxCollider>().enabled);

		int coins = player.getMoneyCoin();
		trophy.OnTap();

		Assert.Equal(coins + 100, player.getMoneyCoin());
		Assert.DoesNotContain("trophy_07", player.GetNewUnlockedTrophies());
		Assert.False(trophy.trophieSprite.GetComponent<BoxCollider>().enabled);
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}
}
