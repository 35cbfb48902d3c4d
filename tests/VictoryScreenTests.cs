using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The end of a story round 1, from the fight scene's own objects: the victory screen that the
/// GUIManager makes from its prefab, its pages and their buttons; and a story challenge completed
/// during the fight.
/// </summary>
[Collection("Engine")]
public class VictoryScreenTests
{
	[Fact]
	public void AWonStoryRoundShowsItsScoreLeaderboardsAndRewardPagesAndItsMenuButtonGoesToTheMap()
	{
		ScoreManager scoreManager = StartStoryRound1();
		int coinsBefore = PlayerParameters.getInstance().getMoneyCoin();

		// As ScoreManager does when the last wave is beaten: 100,000 points (bronze 26,000, silver
		// 81,000, gold 140,000) and 120 coins.
		scoreManager.score = 100000;
		scoreManager.scoreTotal = 100000;
		scoreManager.earnedCoins = 120;
		GameEventManager.GameWin();
		Seconds(1f);
		Assert.Null(Object.FindObjectOfType(typeof(SOLRALIOVictoryScreen)));
		Seconds(10f);

		SOLRALIOVictoryScreenStoryScorePanel score = Assert.IsType<SOLRALIOVictoryScreenStoryScorePanel>(Page());
		Assert.Equal(SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.ended, score.state);
		Assert.Equal("100,000", score.scoreLabel.text);
		Assert.Equal("120", score.earnedCoins.GetComponent<UILabel>().text);
		Assert.Equal(1f, score.silverShortcut.alpha);
		Assert.True(score.goldShortcut.alpha < 1f);
		Assert.Equal("Make a 10 hit combo", score.challengeItem.challengeTextContainer.GetComponentInChildren<UILabel>().text);
		Assert.Equal(100000, PlayerParameters.getInstance().getBestScoreStoryForFloor(1));
		Assert.Equal(new[] { "OnContinue" }, Buttons());

		Click("OnContinue");
		Seconds(1f);
		SOLRALIOVictoryScreenLeaderboards leaderboards = Assert.IsType<SOLRALIOVictoryScreenLeaderboards>(Page());
		SOLRALIOVictoryLeaderboardItem me = leaderboards.GetComponentInChildren<SOLRALIOVictoryLeaderboardItem>();
		Assert.Equal("100,000", me.playerScoreLabel.text);
		Click("OnContinue");
		Seconds(1f);

		// The bonus reward (drawn at random) may come first; the round's own reward comes last.
		int bonusCoins = 0;
		SOLRALIOVictoryScreenRoundRewardPanel reward = Assert.IsType<SOLRALIOVictoryScreenRoundRewardPanel>(Page());
		if (reward.rewardDescriptionLabel.text != "100 coins")
		{
			OpenBox();
			bonusCoins = reward.rewardDescriptionLabel.text == "50 coins" ? 50 : 0;
			Assert.Equal(new[] { "OnContinue" }, Buttons());
			Click("OnContinue");
			Seconds(1f);
			reward = Assert.IsType<SOLRALIOVictoryScreenRoundRewardPanel>(Page());
		}
		Assert.Equal("100 coins", reward.rewardDescriptionLabel.text);
		Assert.Empty(Buttons());
		OpenBox();
		// The last page: a tutorial is still to play, so Continue leads there, and Menu.
		Assert.Equal(new[] { "OnContinue", "OnMenu" }, Buttons());
		Assert.Equal(coinsBefore + 120 + 100 + bonusCoins, PlayerParameters.getInstance().getMoneyCoin());

		Click("OnMenu");
		Host.Frame();
		Assert.Equal(MenuManager.EMenuState.TurtlesLair, MenuManager.getInstance().menuState);
		Assert.Equal(TurtlesLairManager.ETurtlesLairState.Map, TurtlesLairManager.initialState);
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	[Fact]
	public void AStoryChallengeCompletedInTheFightSlidesItsFeedbackPanelInAndOut()
	{
		StartStoryRound1();
		Challenge challenge = ChallengesManager.instance.GetStoryChallenge(1);
		Assert.True(challenge.active);

		// The round's challenge: a combo streak of 10, as the fight's combo counter raises it.
		GameEventManager.ComboStreakChanged(10);
		SOLRALIORewardFeedbackPanel panel = (SOLRALIORewardFeedbackPanel)Object.FindObjectOfType(typeof(SOLRALIORewardFeedbackPanel));
		Assert.NotNull(panel);
		Assert.Same(challenge, panel.challengeItem.challenge);
		Assert.True(panel.challengeItem.challengeCheck.checkSprite.activeSelf);
		Assert.Equal(-260f, panel.feedbackPanel.transform.localPosition.y);

		Seconds(0.6f);
		Assert.Equal(0f, panel.feedbackPanel.transform.localPosition.y);
		Seconds(3f);
		Assert.True(panel.feedbackPanel.transform.localPosition.y < 0f);
		Seconds(0.5f);
		Assert.True(panel == null);
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	/// <summary>
	/// Round 3, won with a silver medal: its score page shows its story challenge and lets the
	/// player on with the back key; its reward, Mick's fifth power move, is given with its page.
	/// </summary>
	[Fact]
	public void AWonStoryRoundThreeGoesOnFromItsChallengeAndGivesItsRewardAttack()
	{
		ScoreManager scoreManager = StartStoryRound(3);
		// The profile outlives a test: the move is as a new profile has it, from the data.
		PlayerAttack attack = PlayerParameters.getInstance().GetAttack("mick_pm5");
		Dictionary<string, object> data = (Dictionary<string, object>)((Dictionary<string, object>)GameParameters.GetInstance().attackList["mick"])["mick_pm5"];
		attack.statusLocked = (PlayerParameters.EStatusLocked)(int)(long)data["status_locked"];
		RoundInfo round = GameParameters.GetInstance().roundLists[2];
		scoreManager.score = round.silverScore;
		scoreManager.scoreTotal = round.silverScore;
		GameEventManager.GameWin();
		Seconds(11f);

		SOLRALIOVictoryScreenStoryScorePanel score = Assert.IsType<SOLRALIOVictoryScreenStoryScorePanel>(Page());
		Assert.Equal(SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.ended, score.state);
		Assert.Equal(1f, score.silverShortcut.alpha);
		Assert.True(score.goldShortcut.alpha < 1f);
		Assert.Equal(new[] { "OnContinue" }, Buttons());
		// The back key on the ended page goes on, as its button does.
		Host.keysDown.Add(KeyCode.Escape);
		Host.Frame();
		Seconds(1f);
		Assert.IsType<SOLRALIOVictoryScreenLeaderboards>(Page());
		Click("OnContinue");
		Seconds(1f);
		// The bonus reward (drawn at random) may come first; the round's own reward comes last.
		SOLRALIOVictoryScreenRoundRewardPanel reward = Assert.IsType<SOLRALIOVictoryScreenRoundRewardPanel>(Page());
		if (!reward.rewardDescriptionLabel.text.EndsWith(Localization.Get("attack_name_mick_pm5")))
		{
			OpenBox();
			Click("OnContinue");
			Seconds(1f);
			reward = Assert.IsType<SOLRALIOVictoryScreenRoundRewardPanel>(Page());
		}
		Assert.EndsWith(Localization.Get("attack_name_mick_pm5"), reward.rewardDescriptionLabel.text);
		OpenBox();
		Assert.Equal(new[] { "OnContinue", "OnMenu" }, Buttons());
		// Given, the secret move shows in the ninjutsu screen (as one to buy), where the page's
		// button leads.
		Assert.Equal(PlayerParameters.EStatusLocked.Locked, attack.statusLocked);
		Assert.True(reward.checkInShopButton.activeSelf);
		reward.checkInShopButton.SendMessage("OnClick");
		Host.Frame();
		Assert.Equal(MenuManager.EMenuState.TurtlesLair, MenuManager.getInstance().menuState);
		Assert.Equal(TurtlesLairManager.ETurtlesLairState.Ninjas, TurtlesLairManager.initialState);
		Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
	}

	/// <summary>
	/// A story round 1 launched from the map, and the fight scene's objects that its end reads (the
	/// managers, and the player's pawn with hp left), with the round running.
	/// </summary>
	static ScoreManager StartStoryRound1()
	{
		return StartStoryRound(1);
	}

	static ScoreManager StartStoryRound(int round)
	{
		Host.Reset();
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "victory-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);
		GameParameters.checkCachedGameParametersOnStart = false;
		GameParameters.GetInstance();
		// Made at the start of the game by the splash screen.
		Object.Instantiate(Resources.Load("Sounds/Manager/SoundManager"));
		PlayerParameters.getInstance().SaveChallenge("challenge_story_" + round.ToString("00"), string.Empty);
		ChallengesManager.instance.Initialize();
		MenuGamesManager.getInstance().LaunchNewGameStory(round, "mick", null);
		Host.Frame();

		GameObject managers = new GameObject("Managers");
		managers.AddComponent<TeamComboManager>().enabled = false;
		PawnManager pawnManager = managers.AddComponent<PawnManager>();
		pawnManager.enabled = false;
		managers.AddComponent<FightManager>().enabled = false;
		ScoreManager scoreManager = managers.AddComponent<ScoreManager>();
		scoreManager.enabled = false;
		managers.AddComponent<BoostersManager>();
		GameEventManager.GameStart();
		GUIManager gui = managers.AddComponent<GUIManager>();
		gui.menuState = GUIManager.MenuState.GameRunning;

		GameObject player = new GameObject("mick");
		player.SetActive(false);
		PawnPlayer pawn = player.AddComponent<PawnPlayer>();
		pawn.hitable = player.AddComponent<Hitable>();
		pawn.hp = 50;
		pawnManager.allyPawns.Add(pawn);
		Host.Frame();
		// Only the round's end is checked for exceptions.
		Host.log.Clear();
		return scoreManager;
	}

	static void Seconds(float seconds)
	{
		for (float t = 0f; t < seconds; t += Host.deltaTime)
		{
			Host.Frame();
		}
	}

	/// <summary>The one victory screen page on show.</summary>
	static SOLRALIOVictoryScreenPanel Page()
	{
		SOLRALIOVictoryScreenPanel shown = null;
		foreach (SOLRALIOVictoryScreenPanel panel in Object.FindObjectsOfType(typeof(SOLRALIOVictoryScreenPanel)))
		{
			if (panel.gameObject.activeInHierarchy)
			{
				Assert.Null(shown);
				shown = panel;
			}
		}
		return shown;
	}

	static List<UIButtonMessage> ButtonsOf(SOLRALIOVictoryScreenPanel page)
	{
		List<UIButtonMessage> result = new List<UIButtonMessage>();
		foreach (UIButtonMessage button in page.GetComponentsInChildren<UIButtonMessage>())
		{
			if (NGUITools.FindInParents<SOLRALIOVictoryScreenButtonsSection>(button.gameObject) != null)
			{
				result.Add(button);
			}
		}
		return result;
	}

	/// <summary>The handlers of the page's button bar, in name order.</summary>
	static string[] Buttons()
	{
		List<string> names = ButtonsOf(Page()).ConvertAll(button => button.functionName);
		names.Sort();
		return names.ToArray();
	}

	/// <summary>A tap on a button of the page's bar.</summary>
	static void Click(string handler)
	{
		ButtonsOf(Page()).Find(button => button.functionName == handler).gameObject.SendMessage("OnClick");
	}

	/// <summary>Three taps on the reward box, then the time it takes to show the reward.</summary>
	static void OpenBox()
	{
		RoundRewardBox box = Page().GetComponentInChildren<RoundRewardBox>();
		for (int i = 0; i < 3; i++)
		{
			box.gameObject.SendMessage("OnClick");
			Host.Frame();
		}
		Seconds(2f);
	}
}
