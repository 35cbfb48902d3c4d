/*
 * Counts enemies of a chosen type thrown to the ground. Each notification for a matching enemy
 * pawn adds one occurrence, and non-enemy pawns are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeThrowGround : Challenge 
{
    public ChallengeThrowGround(string _challengeName, Dictionary<string, object> challengeDict)
        :base(_challengeName, challengeDict)
    {
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnThrowGround += EventOccured;
        }
        else
        {
            GameEventManager.OnThrowGround -= EventOccured;
        }
    }

    public void EventOccured(Pawn pawn)
    {
        if (pawn.isEnemy)
        {
            if (IsCorrectEnemy(pawn.pawnType))
            {
                OnValidOccurence();
            }
        }
    }

    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_throw_ground"),
                             totalOccurences.ToString(), GetLocEnemy(additionnalParameter, totalOccurences));
    }
}
