/*
 * Completes when the combo streak reaches a threshold read from the challenge data. Each
 * combo-change notification is compared against that threshold, and no progress is tracked.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeCombo : Challenge 
{
    
    public ChallengeCombo(string _challengeName, Dictionary<string,object> challengeDict)
        :base(_challengeName, challengeDict)
    {	
        // The value is stored boxed as a long, so it is unboxed as long before being narrowed to
        // int; unboxing it straight to int would throw.
        additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}
    

    public override void SubscribeToEvent(bool subscribe)
    {
        if(subscribe)
        {
            GameEventManager.OnComboStreakChanged += EventOccured;
        }
        else
        {
            GameEventManager.OnComboStreakChanged -= EventOccured;
        }
    }

    public void EventOccured(int comboValue)
    {
        // With a threshold of 10, streak values 10, 11 and 12 each call OnValidOccurence.
        if(comboValue >= additionnalIntParameter)
        {
            OnValidOccurence();
        }
    }

    public override string GetDescription()
    {
        return string.Format(Localization.Get("challenge_combo"),additionnalIntParameter.ToString());
    }

    public override bool HasProgress()
    {
        return false;
    }
}
