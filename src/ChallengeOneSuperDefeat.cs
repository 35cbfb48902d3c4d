/*
 * Completes when enough matching enemies die during a single super move. OnSuperMoveStateChange
 * tracks whether a super move is executing and resets the kill count when one starts and when it
 * ends. Death notifications add to the count only while a super move runs, and the threshold comes
 * from the challenge data.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeOneSuperDefeat : Challenge 
{
    /// <summary>
    /// Number of matching kills during the current super move.
    /// </summary>
    int count = 0;
    /// <summary>
    /// True from the Execution state until the Off state.
    /// </summary>
    bool superOn = false;

    public ChallengeOneSuperDefeat(string _challengeName, Dictionary<string,object> challengeDict)
        :base(_challengeName, challengeDict)
    {
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        ResetVariables();

        if(subscribe)
        {
            GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
            GameEventManager.ChallengeDeadEnemy += EventOccured;
        }
        else
        {
            GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
            GameEventManager.ChallengeDeadEnemy -= EventOccured;
        }
    }

    protected override void ResetVariables()
    {
        base.ResetVariables();
        this.count = 0; 
        this.superOn = false; 
    }

    public void EventOccured(string enemyType)
    {
        // Kills outside a super move are dropped.
        if (superOn && this.IsCorrectEnemy(enemyType))
        {                
            this.count++;
                
            // With a threshold of 3, the third kill and each later kill in the same super move
            // call OnValidOccurence.
            if (this.count >= additionnalIntParameter)
            {
                OnValidOccurence();
            }
        }
    }

    public void OnSuperMoveStateChange(FightManager.SuperMoveState state)
    {
        // Only these two transitions matter; other states leave superOn and count unchanged.
        // Entering Execution while already on does not reset the count.
        if (superOn && state == FightManager.SuperMoveState.Off)
        {
            superOn = false;
            count = 0;
        }
        else if (!superOn && state == FightManager.SuperMoveState.Execution)
        {
            count = 0;
            superOn = true;            
        }
    }

    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_super_defeat"),
                             additionnalIntParameter.ToString(),
                             GetLocEnemy(additionnalParameter, additionnalIntParameter));
    }
    
    public override bool HasProgress()
    {
        return false;
    }

}
