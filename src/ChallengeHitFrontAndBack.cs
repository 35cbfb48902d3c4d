/*
 * Reports an occurrence when a player's attack hits pawns both in front and behind, with at least
 * one pawn of the configured type on each side. When the challenge targets enemies generically,
 * any pawns on both sides are enough.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeHitFrontAndBack : Challenge
{
	public ChallengeHitFrontAndBack(string _challengeName, Dictionary<string, object> challengeDict) : base(_challengeName, challengeDict)
	{}

	public override void SubscribeToEvent (bool subscribe)
	{
		if (subscribe)
		{
			GameEventManager.OnHitFrontAndBack += EventOccured;
		}
		else
		{
			GameEventManager.OnHitFrontAndBack -= EventOccured;
		}
	}

    public void EventOccured(Pawn instigator, List<Pawn> frontPawns, List<Pawn> backPawns)
    {
		if (!instigator.isEnemy)
		{
			bool bFront = false;
			bool bBack = false;
	
			// The generic case needs only non-empty lists; otherwise each side is scanned until
			// its first pawn whose type equals the configured type.
			if (IsGenericEnemy() && frontPawns.Count > 0 && backPawns.Count > 0)
			{
				bBack = bFront = true;
			}
			else
			{
				foreach (Pawn pawn in frontPawns)
				{
					if (pawn.pawnType.Equals(additionnalParameter))
					{
						bFront = true;
						break;
					}
				}

				foreach (Pawn pawn in backPawns)
				{
					if (pawn.pawnType.Equals(additionnalParameter))
					{
						bBack = true;
						break;
					}
				}
			}

			if (bBack && bFront)
			{
				OnValidOccurence();
			}
		}
    }

	public override string GetDescription()
	{
		return Localization.Get("challenge_hit_front_and_back");
	}
	public override bool HasProgress()
	{
		return true;
	}
}
