/*
 * Measures how much score a team combo earns and reports an occurrence when the gain strictly
 * exceeds the configured integer. The score is sampled at TeamComboTransitionIn, PostTeamCombo
 * arms the check, and Off compares the current score with the sample once before disarming it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeTurtlePowerScoreX : Challenge
{
	long scoreBeforeTurtlePower;
	bool bValid;

	public ChallengeTurtlePowerScoreX(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}

	public override void SubscribeToEvent (bool subscribe)
	{
		if (subscribe)
		{
			GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
		}
		else
		{
			GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
		}
	}

	public void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
	{
		switch (newSuperMoveState)
		{
			case FightManager.SuperMoveState.TeamComboTransitionIn:
			{
				// before Turle Power
				scoreBeforeTurtlePower = ScoreManager.GetInstance().score;

			}break;

			case FightManager.SuperMoveState.PostTeamCombo:
			{
				bValid = true;;
			}break;

			case FightManager.SuperMoveState.Off:
			{
				if (bValid)
				{
					bValid = false;
					long currentScore = ScoreManager.GetInstance().score;
					long differenceScore = currentScore - scoreBeforeTurtlePower;
					// The comparison is strictly greater: with a threshold of 1000, a gain from
					// 5000 to 6000 does not count, while 6001 does.
					if (differenceScore > additionnalIntParameter)
					{
						OnValidOccurence();
					}
				}
			}break;
		}
    }

    public override string GetDescription()
    {
        return string.Format(Localization.Get("challenge_turtle_power_score"), additionnalIntParameter.ToString());
    }
	
	public override bool HasProgress ()
	{
		return false;
	}
}
