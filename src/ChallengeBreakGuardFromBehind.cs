/*
 * Reports an occurrence whenever a player-side pawn breaks the guard of a matching enemy by
 * hitting it from behind. The description reuses the total occurrence count as the number to
 * reach.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeBreakGuardFromBehind : Challenge
{
	public ChallengeBreakGuardFromBehind(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict) {}

	public override void SubscribeToEvent (bool subscribe)
	{
		if (subscribe)
		{
			GameEventManager.OnHitGuardedFromBack += HitGuardedFromBack;
		}
		else
		{
			GameEventManager.OnHitGuardedFromBack -= HitGuardedFromBack;
		}
	}

	public void HitGuardedFromBack(Hitable instigator, Hitable target)
	{
		// With no instigator the event is skipped; otherwise both objects must carry a Pawn, the
		// attacker must be on the player side and the target must pass the enemy-type filter.
		if (instigator)
		{
			Pawn instigatorPawn = instigator.GetComponent<Pawn>();
			Pawn targetPawn = target.GetComponent<Pawn>();

			if (instigatorPawn && !instigatorPawn.isEnemy && targetPawn && IsCorrectEnemy(targetPawn.pawnType))
			{
				OnValidOccurence();
			}
		}
	}

	public override string GetDescription()
	{
		return string.Format(Localization.Get("challenge_break_guard_from_behind"), totalOccurences.ToString(),
			GetLocEnemy(additionnalParameter, totalOccurences));
	}
	public override bool HasProgress()
	{
		return true;
	}
}
