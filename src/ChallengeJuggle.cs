/*
 * Counts hits by the player's side on a chosen enemy type made with an attack whose trigger has a
 * juggle effect. The trigger is looked up by the name carried in the hit's animation info, and
 * each match adds one occurrence.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeJuggle : Challenge 
{
    public ChallengeJuggle(string _challengeName, Dictionary<string, object> challengeDict)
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

        // Hits without animation info or a trigger name are skipped before the name is used for
        // lookup. So are hits where either side lacks a Pawn.
        if(animationEventInfo != null && 
           animationEventInfo.triggerName != null && 
           instigatorPawn && targetPawn)
        {
            // Both sides are checked here: the instigator must be on the player's side and the
            // target must be an enemy.
            if(!instigatorPawn.isEnemy && targetPawn.isEnemy )
            {
                TriggerInfo triggerInfo = GameParameters.GetInstance().GetTriggerInfo(animationEventInfo.triggerName);
                // The juggle property belongs to the trigger configuration, so whether a move
                // counts does not depend on the target's state.
                if(triggerInfo.HasJuggleEffect())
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
        return string.Format(GetLoc("challenge_juggle"),
                             totalOccurences.ToString(),
                             GetLocEnemy(additionnalParameter, totalOccurences));
    }
}
