/*
 * Counts successful player hits during the phase after a team combo, and reports an occurrence
 * when the super move turns Off with at least the configured number of hits. Entering
 * PostTeamCombo zeroes the count and opens the window; Off closes it and checks the count.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeTurtlePowerPostHitX : Challenge
{
	int hitCount;
	bool bValid;

	public ChallengeTurtlePowerPostHitX(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}

	public override void SubscribeToEvent (bool subscribe)
	{
		// Runs on both subscribe and unsubscribe, so hitCount is zero when the handlers are
		// hooked.
		ResetVariables();

		if (subscribe)
		{
			GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
			GameEventManager.OnPlayerTargetHitSuccess += OnPlayerTargetHitSuccess;
		}
		else
		{
			GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
			GameEventManager.OnPlayerTargetHitSuccess -= OnPlayerTargetHitSuccess;
		}
	}

	public void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
	{
		switch (newSuperMoveState)
		{
			case FightManager.SuperMoveState.PostTeamCombo:
			{
				// Team Combo start

				hitCount = 0;
				bValid = true;

			}break;

			case FightManager.SuperMoveState.Off:
			{
				// Team Combo ends
				bValid = false;

				// Example with a threshold of 5: five hits between PostTeamCombo and Off report
				// once, four do not, and the count is zeroed either way.
				if (hitCount >= additionnalIntParameter)
				{
					OnValidOccurence();
				}
				hitCount = 0;
			}break;
		}
    }

    void OnPlayerTargetHitSuccess(Pawn.AttackInput attackInput, bool isCharged, int damage)
    {
		if (bValid)
		{
			hitCount++;
		}
    }

    public override string GetDescription()
    {
        return string.Format(Localization.Get("challenge_turtle_power_post_hit"), additionnalIntParameter.ToString());
    }
	
	public override bool HasProgress ()
	{
		return false;
	}

	protected override void ResetVariables ()
	{
		hitCount = 0;

		base.ResetVariables ();
	}
}
