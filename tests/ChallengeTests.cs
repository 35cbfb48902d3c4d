using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ChallengeTests
{
	/// <summary>
	/// Loads the game's data, a fresh progress for the data's survival coins challenge (item 3:
	/// earn 100 coins in a round, reward 3 fists), and starts a survival game of round 1, as the
	/// fight scene's game start does; returns the challenge.
	/// </summary>
	private Challenge StartSurvivalRoundWithCoinsChallenge(out ScoreManager scoreManager)
	{
		Host.Reset();
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "challenge-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);
		GameParameters.checkCachedGameParametersOnStart = false;
		GameParameters gp = GameParameters.GetInstance();

		PlayerParameters.getInstance().SaveChallenge("challenge_survival_01", string.Empty);
		ChallengesManager.instance.Initialize();
		Challenge challenge = ChallengesManager.instance.GetChallenge(3);
		Assert.Equal("challenge_survival_01", challenge.challengeName);
		Assert.Equal(PlayerParameters.EStatusLocked.Locked, challenge.statusLocked);

		string character = new List<string>(gp.characters.Keys)[0];
		MenuManager.getInstance().currentMenuGame = new MenuGame(character, MenuGame.EMenuGameMode.Survival);
		scoreManager = new GameObject("ScoreManager").AddComponent<ScoreManager>();
		GameEventManager.GameStart();

		Assert.Contains(challenge, ChallengesManager.instance.currentChallenges);
		Assert.True(challenge.active);
		return challenge;
	}

	[Fact]
	public void CoinsEarnedInAWonSurvivalRoundCompleteTheChallengeAndGiveItsReward()
	{
		ScoreManager scoreManager;
		Challenge challenge = StartSurvivalRoundWithCoinsChallenge(out scoreManager);
		int fistsBefore = PlayerParameters.getInstance().getMoneyFist();

		// As ScoreManager does when a bystander drops coins.
		scoreManager.earnedCoins += 60;
		GameEventManager.CoinsReward(null, 60);
		Assert.False(challenge.IsComplete());
		scoreManager.earnedCoins += 60;
		GameEventManager.CoinsReward(null, 60);
		Assert.True(challenge.IsComplete());

		// The victory screen closes the round.
		ChallengesManager.instance.RoundEnded(true);

		Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, challenge.statusLocked);
		Assert.False(challenge.active);
		Assert.Equal(fistsBefore + 3, PlayerParameters.getInstance().getMoneyFist());
		RewardInfo reward = ChallengesManager.instance.PopReward();
		Assert.Equal(RewardInfo.Type.HardCurrency, reward.type);
		Assert.Null(ChallengesManager.instance.PopReward());

		// Reloaded from the saved profile, the challenge stays completed and is no longer current.
		ChallengesManager.instance.Initialize();
		Assert.Equal(PlayerParameters.EStatusLocked.Unlocked, ChallengesManager.instance.GetChallenge(3).statusLocked);
		GameEventManager.GameStart();
		Assert.DoesNotContain(ChallengesManager.instance.GetChallenge(3), ChallengesManager.instance.currentChallenges);
	}

	[Fact]
	public void ALostRoundKeepsTheChallengeLockedWithoutReward()
	{
		ScoreManager scoreManager;
		Challenge challenge = StartSurvivalRoundWithCoinsChallenge(out scoreManager);
		int fistsBefore = PlayerParameters.getInstance().getMoneyFist();

		scoreManager.earnedCoins += 120;
		GameEventManager.CoinsReward(null, 120);
		ChallengesManager.instance.RoundEnded(false);

		Assert.Equal(PlayerParameters.EStatusLocked.Locked, challenge.statusLocked);
		Assert.Equal(0, challenge.currentOccurences);
		Assert.Equal(fistsBefore, PlayerParameters.getInstance().getMoneyFist());
		Assert.Null(ChallengesManager.instance.PopReward());
	}
}
