/*
 * Completes when enough matching enemies die almost at the same moment. Death notifications carry
 * the enemy type as a string. Kills within 0.05 seconds of a group's first kill are counted
 * together, and OnValidOccurence fires once the group reaches the threshold read from the
 * challenge data. The counters are reset whenever the subscription changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeDefeatSimultaneous : Challenge 
{

    /// <summary>
    /// Number of matching kills in the current group.
    /// </summary>
    int count = 0;
    /// <summary>
    /// Real time, in seconds since startup, of the current group's first kill.
    /// </summary>
    float timeCounter = 0;

    public ChallengeDefeatSimultaneous(string _challengeName, Dictionary<string,object> challengeDict)
        :base(_challengeName, challengeDict)
    {
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        ResetVariables();

        if(subscribe)
        {
            GameEventManager.ChallengeDeadEnemy += EventOccured;
        }
        else
        {
            GameEventManager.ChallengeDeadEnemy -= EventOccured;
        }
    }

    protected override void ResetVariables()
    {
        base.ResetVariables();
        this.count = 0; 
        this.timeCounter = 0; 
    }

    public void EventOccured(string enemyType)
    {
        bool occurCountAsHit = false;
        if(this.IsCorrectEnemy(enemyType))
        {   
            occurCountAsHit = true;
        }
        if(occurCountAsHit)
        {
            // The window is measured from the group's first kill, not from the previous one. Kills
            // at 10.00 and 10.03 give count 2, and a kill at 10.06 starts a new group at count 1.
            // Real time is used, so time scale has no effect.
            if(Time.realtimeSinceStartup - timeCounter < 0.05)
            {
                this.count ++;
                // Once count reaches the threshold, each further kill inside the same window calls
                // OnValidOccurence again.
                if(this.count >= additionnalIntParameter)
                {
                    OnValidOccurence();
                }
            }
            else
            {
                this.timeCounter = Time.realtimeSinceStartup;
                this.count = 1;
            }
        }
    }

    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_defeat_simultaneous"),
                             additionnalIntParameter.ToString(),
                             GetLocEnemy(additionnalParameter, additionnalIntParameter));
    }
    
    public override bool HasProgress()
    {
        return false;
    }

}
