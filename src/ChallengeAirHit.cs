/*
 * Counts hits by the player's side on a chosen enemy type made with an air attack.
 * SubscribeToEvent attaches or detaches EventOccured on the shared target-hit event. Each
 * qualifying hit reports one occurrence through OnValidOccurence. The description shows the target
 * count and the enemy name.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeAirHit : Challenge 
{
    public ChallengeAirHit(string _challengeName, Dictionary<string, object> challengeDict)
        :base(_challengeName, challengeDict)
    {
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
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

        // Hits are skipped if they lack animation info or a trigger name, or if either side has no
        // Pawn component. These checks run before triggerName is used as a lookup key.
        if(animationEventInfo != null && 
           animationEventInfo.triggerName != null && 
           instigatorPawn && targetPawn)
        {
            if(!instigatorPawn.isEnemy)
            {
                TriggerInfo triggerInfo = GameParameters.GetInstance().GetTriggerInfo(animationEventInfo.triggerName);
                // The air flag comes from the trigger's configuration, looked up by name, not from
                // the pawn's state.
                if(triggerInfo.isAir)
                {
                    if(this.IsCorrectEnemy(targetPawn.pawnType))
                    {
                        OnValidOccurence();
                    }
                }
            }
        }
    }

    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_airHit"),
                             totalOccurences.ToString(),
                             GetLocEnemy(additionnalParameter, totalOccurences));
    }
}
