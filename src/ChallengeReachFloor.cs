/*
 * Completes when play reaches a round number read from the challenge data. It checks the current
 * round at subscription time and again on each win.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeReachFloor : Challenge 
{
    public ChallengeReachFloor(string _challengeName, Dictionary<string, object> challengeDict)
        :base(_challengeName, challengeDict)
    {		
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        if(subscribe)
        {
            GameEventManager.OnGameWin += EventOccured;
            MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
            
            if(currentMenuGame != null)
            {
                // At subscription time, the current round must already be at least the target.
                if(currentMenuGame.round >= additionnalIntParameter)
                {
                    OnValidOccurence();
                }
            }
        }
        else
        {
            GameEventManager.OnGameWin -= EventOccured;            
        }
    }

    public void EventOccured()
    {
        MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;

        if(currentMenuGame != null)
        {
            // On a win, reaching the round one below the target is enough: with a target of 5, a
            // win in round 4 counts.
            if(currentMenuGame.round >= (additionnalIntParameter - 1))
            {
                OnValidOccurence();
            }
        }

    }
    
    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_reach_floor"),
                             additionnalIntParameter.ToString());
    }
    
    public override bool HasProgress()
    {
        return false;
    }
}
