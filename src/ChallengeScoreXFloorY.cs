/*
 * Completes when the score reaches a threshold read from the challenge data. Each score change is
 * compared with that threshold.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeScoreXFloorY : Challenge {

    public ChallengeScoreXFloorY(string _challengeName, Dictionary<string,object> challengeDict)
        : base(_challengeName, challengeDict)
    {		
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        if(subscribe)
        {
            GameEventManager.OnScoreChanged += EventOccured;
        }
        else
        {
            GameEventManager.OnScoreChanged -= EventOccured;
        }
    }

    public void EventOccured(long score)
    {
        // The score is a long and the threshold an int, so the int is widened for the comparison.
        // Every later change at or above the threshold calls OnValidOccurence again.
        if(score >= additionnalIntParameter)
        {
            OnValidOccurence();
        }
    }
    
    public override string GetDescription()
    {
        // Helper.GetSpacedScore formats the threshold for display.
        return string.Format(Localization.Get("challenge_scoreXfloorY"),
                            Helper.GetSpacedScore(additionnalIntParameter));
    }

    public override bool HasProgress()
    {
        return false;
    }
}
