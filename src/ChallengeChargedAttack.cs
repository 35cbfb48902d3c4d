/*
 * Counts charged hits landed by the player's side on a chosen enemy type. It listens to the same
 * target-hit event as the other hit challenges. It relies on the isCharged flag passed with the
 * event rather than on the attack's trigger data, and each match adds one occurrence.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeChargedAttack : Challenge 
{
    public ChallengeChargedAttack(string _challengeName, Dictionary<string,object> challengeDict)
        :base(_challengeName, challengeDict)
    {
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        if(subscribe)
        {
            GameEventManager.OnTargetHit += EventOccured;
        }
        else
        {
            GameEventManager.OnTargetHit -= EventOccured;
        }
    }

    public void EventOccured(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical)
    {
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();
        Pawn targetPawn = target.GetComponent<Pawn>();

        // Both hitables must carry a Pawn, so hits on or by non-pawn objects are skipped.
        if(instigatorPawn && targetPawn)
        {
            // Only non-enemy instigators count. The target's side is not checked, only its type
            // through IsCorrectEnemy.
            if(isCharged && !instigatorPawn.isEnemy)
            {
                if(IsCorrectEnemy(targetPawn.pawnType))
                {
                    OnValidOccurence();
                }
            }
        }
    }

    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_charged_attack"),
                             totalOccurences.ToString(),
                             GetLocEnemy(additionnalParameter, totalOccurences));
    }
}
