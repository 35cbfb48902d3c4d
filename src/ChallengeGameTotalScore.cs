/*
 * On every score change, checks whether the running game total has reached the configured integer
 * and reports an occurrence if so. The total is the menu game's stored score plus the score
 * manager's current score, which is added only while the GUI is not in its win state.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeGameTotalScore : Challenge
{
	public ChallengeGameTotalScore(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}

	public override void SubscribeToEvent (bool subscribe)
	{
		if (subscribe)
		{
			GameEventManager.OnScoreChanged += EventOccured;
		}
		else
		{
			GameEventManager.OnScoreChanged -= EventOccured;
		}
	}

	public void EventOccured(long score)
	{
		long validScoreToCheck = 0;
		MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;

		// Before the GUI is set up, or with no current menu game, the total stays 0, and only a
		// threshold of 0 or less would pass.
		if (GUIManager.GetInstance() != null && currentMenuGame != null && GUIManager.GetInstance().menuState != GUIManager.MenuState.NotSetupYet)
		{
			// shall be all precentage of the game until end of current fight
			validScoreToCheck = currentMenuGame.score;

			if (GUIManager.GetInstance() != null && GUIManager.GetInstance().menuState != GUIManager.MenuState.GameWin && ScoreManager.GetInstance() != null)
			{
				validScoreToCheck += ScoreManager.GetInstance().score;
			}
		}

		if (validScoreToCheck >= additionnalIntParameter)
		{
			OnValidOccurence();
		}
	}

	public override string GetDescription()
	{
		return string.Format(Localization.Get("challenge_game_total_score"), Helper.GetSpacedScore(additionnalIntParameter));
	}
	
	public override bool HasProgress()
	{
		return false;
	}
}
