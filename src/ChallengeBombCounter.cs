/*
 * Counts each bomb-counter event raised through GameEventManager as one occurrence toward the
 * challenge total, with no filtering. The description switches between singular and plural text
 * based on that total.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeBombCounter : Challenge 
{
    public ChallengeBombCounter(string _challengeName, Dictionary<string,object> challengeDict)
        :base(_challengeName, challengeDict)
    {
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        if(subscribe)
        {
            GameEventManager.OnBombCountered += EventOccured;
        }
        else
        {
            GameEventManager.OnBombCountered -= EventOccured;
        }
    }

    public void EventOccured()
    {
        OnValidOccurence();
    }

    public override string GetDescription()
    {
        // A total of 1 or less picks the singular string, and 2 or more picks the plural one.
        if (totalOccurences <=1)
        {
            return string.Format(Localization.Get("challenge_bomb_counter_singular"),
                                 totalOccurences.ToString());
        }
        else
        {
            return string.Format(Localization.Get("challenge_bomb_counter_plural"),
                                 totalOccurences.ToString());
        }
    }
    
    /// <summary>
    /// Reports that this challenge tracks progress, unlike the threshold-style challenges here that
    /// return false.
    /// </summary>
    public override bool HasProgress()
    {
        return true;
    }
}
