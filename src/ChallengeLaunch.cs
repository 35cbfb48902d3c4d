/*
 * Counts hits by the player's side on a chosen enemy type that launch it. A hit qualifies through
 * its trigger's launch effect, by being charged, or by being a normal attack while a booster makes
 * every move launch. Each qualifying hit adds one occurrence.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeLaunch : Challenge 
{
    public ChallengeLaunch(string _challengeName, Dictionary<string,object> challengeDict)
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

        // Animation info and a trigger name are required even for charged or booster-driven hits,
        // because the trigger lookup runs first.
        if(animationEventInfo != null && 
           animationEventInfo.triggerName != null && 
           instigatorPawn && targetPawn
           && !instigatorPawn.isEnemy && targetPawn.isEnemy)
        {
            TriggerInfo triggerInfo = GameParameters.GetInstance().GetTriggerInfo(animationEventInfo.triggerName);
            // There are three ways to qualify: the trigger's launch effect, a charged hit, or the
            // instigator's current attack input being Normal while BoostersManager reports that
            // all moves launch. attackInfo is null-checked before it is read.
            if(triggerInfo.HasLaunchEffect() || isCharged 
                || (instigatorPawn.attackInfo != null && 
                    instigatorPawn.attackInfo.attackInput == Pawn.AttackInput.Normal && 
                    BoostersManager.GetInstance().ShouldAllMoveLaunch()))
            {
                if(this.IsCorrectEnemy(targetPawn.pawnType))
                {
                    OnValidOccurence();
                }
            }
        }
    }

    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_launch"),
                             totalOccurences.ToString(),
                             GetLocEnemy(additionnalParameter, totalOccurences));
    }
}
