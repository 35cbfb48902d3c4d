using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class GameParametersTests
{
	[Fact]
	public void SplashStartLoadsEveryDataFileAndReadsThemBack()
	{
		Host.Reset();
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "gp-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);

		bool ready = false;
		GameEventManager.GameEvent onReady = () => ready = true;
		GameEventManager.OnGameParametersReady += onReady;
		try
		{
			// As SplashScreen.Start does.
			GameParameters.checkCachedGameParametersOnStart = true;
			GameParameters.GetInstance();
			for (int i = 0; i < 100 && !ready; i++)
			{
				Host.Frame();
			}
		}
		finally
		{
			GameEventManager.OnGameParametersReady -= onReady;
		}

		Assert.True(ready);
		Assert.DoesNotContain(Host.log, line => line.Contains("Exception"));
		GameParameters gp = GameParameters.GetInstance();
		// The files kept as plain dictionaries are not parsed at load; none may be missing.
		foreach (object dict in new object[] { gp.characters, gp.enemies, gp.attackList, gp.shopSettings,
			gp.trophiesSettings, gp.challengesSettings, gp.tutosSettings, gp.cutscenes, gp.animationsTexts,
			gp.storyDialogs, gp.leaderboardAchievementIds })
		{
			Assert.NotNull(dict);
		}

		// A round of the story chapter and one of survival.
		RoundInfo round = gp.roundLists[0];
		Assert.Equal(2, round.waveInfoList.Count);
		Assert.Equal("Punk", round.waveInfoList[0].enemyInfoList[0].type);
		Assert.True(round.bronzeScore < round.silverScore && round.silverScore < round.goldScore);
		Assert.Equal(RewardInfo.Type.SoftCurrency, round.rewardInfo.type);
		Assert.Equal(100, round.rewardInfo.intParam);
		Assert.NotEmpty(gp.roundListsSurvival);

		// A character's stats, and the new player's profile built from them.
		Assert.Equal(100, gp.getMaxHealthForCharacter("mick"));
		Assert.Equal(1f, gp.getTurtlePowerSpeedForCharacter("mick"));
		Assert.Equal(250, gp.getMaxHealthForCharacter("Rocksteady", true));
		PlayerCharacter mick = PlayerParameters.getInstance().getCharacter("mick");
		Assert.Equal(5, mick.attackList.Count);
		// One move on each of the four gestures, as the first tutorial teaches them.
		Assert.Equal(4, mick.assignedAttackDict.Count);
		Assert.True(mick.attackList[0].damages > 0);

		// A challenge, built by the game's own factory.
		Dictionary<string, object> challengeDict = (Dictionary<string, object>)gp.challengesSettings["challenge_story_01"];
		Challenge challenge = Challenge.GetChallenge("challenge_story_01", challengeDict);
		Assert.IsType<ChallengeCombo>(challenge);
		Assert.Equal(MenuGame.EMenuGameMode.Story, challenge.mode);
		Assert.Equal(1, challenge.round);
		Assert.Equal(RewardInfo.Type.SoftCurrency, challenge.reward.type);

		// The fight's QTE settings (their grids need a camera).
		new GameObject("Camera").AddComponent<Camera>();
		gp.LoadQTESettings();
		Assert.Equal(2, gp.qteSettings.qteTapSettingsList.Count);
		Assert.Equal(2, gp.qteSettings.qteSwipeSettingsList[1].patternsList[0].arrowList.Count);
		Assert.Equal(2, gp.qteSettings.qteDragSettingsList.Count);
		Assert.Equal(2, gp.qteSettings.qteSuperSwipeSettingsList.Count);
	}
}
