/*
 * Reports an occurrence each time the super move multiplier changes to a positive value while the
 * reported count of varied attacks is at least the configured integer.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeVarietyForSuper : Challenge
{
	public ChallengeVarietyForSuper(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}

	public override void SubscribeToEvent (bool subscribe)
	{
		if (subscribe)
		{
			GameEventManager.OnSuperMoveMultiplierChanged += OnSuperMoveMultiplierChanged;
		}
		else
		{
			GameEventManager.OnSuperMoveMultiplierChanged -= OnSuperMoveMultiplierChanged;
		}
	}

	public void OnSuperMoveMultiplierChanged(int superMoveMultiplier, int varietyAttackCount)
	{
		// A multiplier of zero or below never counts; for example, with a threshold of 3, values
		// (2, 3) report but (0, 5) and (2, 2) do not.
		if (superMoveMultiplier > 0 && varietyAttackCount >= additionnalIntParameter)
		{
			OnValidOccurence();
		}
	}
	
	public override string GetDescription()
	{
		return string.Format(Localization.Get("challenge_variety_for_super"), additionnalIntParameter.ToString());
	}

	public override bool HasProgress ()
	{
		return false;
	}
}
