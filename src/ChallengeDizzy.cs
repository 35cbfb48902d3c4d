/*
 * Counts enemies of a chosen type that start being dizzy. Each dizzy-start notification for a
 * matching enemy pawn adds one occurrence.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeDizzy : Challenge 
{
    public ChallengeDizzy(string _challengeName, Dictionary<string, object> challengeDict)
        :base(_challengeName, challengeDict)
    {
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnPawnDizzyStart += EventOccured;
        }
        else
        {
            GameEventManager.OnPawnDizzyStart -= EventOccured;
        }
    }

    public void EventOccured(Pawn pawn)
    {
        // Non-enemy pawns that become dizzy are ignored.
        if (pawn.isEnemy)
        {
            if(IsCorrectEnemy(pawn.pawnType))
            {
                OnValidOccurence();
            }
        }
    }

    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_dizzy"),
                             totalOccurences.ToString(),
                             GetLocEnemy(additionnalParameter, totalOccurences));
    }
}
