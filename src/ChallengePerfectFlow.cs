/*
 * Counts a win as an occurrence when ScoreManager reports a perfect flow for the game. The check
 * runs on the game-win event, and only while a game menu is current.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengePerfectFlow : Challenge {

    public ChallengePerfectFlow(string _challengeName, Dictionary<string,object> challengeDict)
        :base(_challengeName, challengeDict)
    {
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        if(subscribe)
        {
            GameEventManager.OnGameWin += EventOccured;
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
            if(ScoreManager.GetInstance().perfectFlow)
            {
                OnValidOccurence();
            }
        }
    }

    public override string GetDescription()
    {
        // The round-specific text is used only when a round is set and the mode is not Story;
        // otherwise the solo text, which has no round, is used.
        if(round>0 && mode!=MenuGame.EMenuGameMode.Story)
         return string.Format(GetLoc("challenge_perfect_flow_round"), round.ToString());
        else
            return GetLoc("challenge_perfect_flow_solo");
    }

    public override bool HasProgress()
    {
        return false;
    }
}
