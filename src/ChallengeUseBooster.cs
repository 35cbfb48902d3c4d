/*
 * Counts booster uses reported with a booster name. If the challenge parameter equals BOOSTER_KEY,
 * any booster counts; otherwise only the named booster does.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeUseBooster : Challenge 
{
    public ChallengeUseBooster(string _challengeName, Dictionary<string,object> challengeDict)
        :base(_challengeName, challengeDict)
    {
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        if(subscribe)
        {
            GameEventManager.ChallengeBoosterUse += EventOccured;
        }
        else
        {
            GameEventManager.ChallengeBoosterUse -= EventOccured;
        }
    }

    public void EventOccured(string parameter)
    {
        // The BOOSTER_KEY check runs first, so in that case any booster name passes. A CompareTo
        // result of 0 means the two strings are equal.
        if(this.additionnalParameter.CompareTo(BOOSTER_KEY) == 0)
        {	
            OnValidOccurence();
        }
        else if(this.additionnalParameter.CompareTo(parameter) == 0)
        {
            OnValidOccurence();   
        }
    }

    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_booster"),
                             totalOccurences.ToString(),
                             GetLocBooster(additionnalParameter, totalOccurences));
    }
}
