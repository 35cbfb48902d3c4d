/*
 * Counts enemy hits of a chosen type that the player's side counters. It handles the counter-hit
 * event in which the enemy is the instigator and a non-enemy pawn is the target. Each match
 * reports one occurrence.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeCounterXHits : Challenge 
{
    public ChallengeCounterXHits(string _challengeName, Dictionary<string, object> challengeDict)
        :base(_challengeName, challengeDict)
    {
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
        {
            GameEventManager.OnTargetCounterHit += EventOccured;
        }
        else
        {
            GameEventManager.OnTargetCounterHit -= EventOccured;
        }
    }

    public void EventOccured(Hitable instigator, Hitable target)
    {
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();
        Pawn targetPawn = target.GetComponent<Pawn>();


        // The roles are the reverse of the other hit challenges: the enemy is the instigator, so
        // IsCorrectEnemy is applied to the instigator's type.
        if(targetPawn && instigatorPawn && !targetPawn.isEnemy && instigatorPawn.isEnemy)
        {
            bool occurCountAsHit = false;
            if(this.IsCorrectEnemy(instigatorPawn.pawnType))
            {   
                occurCountAsHit = true;
            }

            if(occurCountAsHit)
            {
                OnValidOccurence();
            }
        }
    }

    public override string GetDescription()
    {
        // GetLocEnemy is called here without the count, unlike in the other hit challenges.
        return string.Format(GetLoc("challenge_counterXhits"),
                             totalOccurences.ToString(),
                             GetLocEnemy(additionnalParameter));
    }
}
