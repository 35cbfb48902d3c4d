/*
 * Completes a round when the player wins without being hit by an enemy. OnHit watches every hit
 * and sets a flag when an enemy strikes a non-enemy pawn. The game-win handler then counts an
 * occurrence only if that flag is still clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeNoHit : Challenge 
{

    /// <summary>
    /// Set by any enemy hit on the player's side and cleared only by ResetVariables.
    /// </summary>
    bool receivedHit = false;

    public ChallengeNoHit(string _challengeName, Dictionary<string, object> challengeDict)
        :base(_challengeName, challengeDict)
    {
    }

    public override void SubscribeToEvent(bool subscribe)
    {
        // The flag is cleared on both subscribe and unsubscribe, so each new subscription starts
        // with no hit recorded.
        ResetVariables();

        if (subscribe)
        {
            GameEventManager.OnTargetHit += OnHit;
            GameEventManager.OnGameWin += EventOccured;
        }
        else
        {
            GameEventManager.OnTargetHit -= OnHit;
            GameEventManager.OnGameWin -= EventOccured;
        }
    }

    protected override void ResetVariables()
    {
        base.ResetVariables();
        receivedHit = false;
    }

    public void EventOccured()
    {
        if(!receivedHit)
        {
            OnValidOccurence();
        }
    }

    public void OnHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical)
    {
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();
        Pawn targetPawn = target.GetComponent<Pawn>();
        if(instigatorPawn && targetPawn)
        {
            if(instigatorPawn.isEnemy && !targetPawn.isEnemy)
            {
                // Damage is not checked, so any enemy hit sets the flag.
                receivedHit = true;
            }
        }
    }
    
    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_no_hit"),
                             totalOccurences.ToString(),
                             GetLocRound(totalOccurences));
    }
}
