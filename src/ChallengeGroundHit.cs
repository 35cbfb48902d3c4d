/*
 * Counts hits by the player's side on a chosen enemy type while the target stands idle on the
 * ground. It shares the target-hit event with the other hit challenges. It reads the target's pawn
 * state at the moment of the hit, and each match adds one occurrence.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeGroundHit : Challenge 
{
    public ChallengeGroundHit(string _challengeName, Dictionary<string,object> challengeDict)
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

        if(instigatorPawn && targetPawn)
        {
            if(!instigatorPawn.isEnemy)
            {
                // The state is read when the event arrives, so a target hit while airborne, or in
                // any other state, is not counted. The target's side is not checked.
                if (targetPawn.pawnState == Pawn.PawnState.IdleGround)
                {
                    if (this.IsCorrectEnemy(targetPawn.pawnType))
                    {
                        OnValidOccurence();
                    }
                }
            }
        }
    }

    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_groundHit"),
                             totalOccurences.ToString(),
                             GetLocEnemy(additionnalParameter, totalOccurences));
    }
}
