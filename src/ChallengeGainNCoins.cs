/*
 * Completes once the coins earned in the current run reach a target read from the challenge data.
 * Each coin reward triggers a check of ScoreManager's running total, and the amount passed with
 * the event is ignored. The progress overrides report that total capped at the target.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengeGainNCoins : Challenge 
{
    public ChallengeGainNCoins(string _challengeName, Dictionary<string,object> challengeDict)
        :base(_challengeName, challengeDict)
    {
		additionnalIntParameter = (int)(long)challengeDict["intParameter"];
	}

    public override void SubscribeToEvent(bool subscribe)
    {
        if(subscribe)
        {
            GameEventManager.OnCoinsReward += EventOccured;
        }
        else
        {
            GameEventManager.OnCoinsReward -= EventOccured;
        }
    }

    public void EventOccured(Pawn pawn, int coinAmount)
    {
        // The check uses ScoreManager's total rather than coinAmount, so once the total reaches
        // the target, every later reward passes it.
        if(ScoreManager.GetInstance().earnedCoins >= additionnalIntParameter)
        {
            OnValidOccurence();
        }
    }

    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_gainNcoins"),
                             additionnalIntParameter.ToString());
    }
    
    public override int GetInitialProgress()
    {
        return 0;
    }
    
    public override int GetFinalProgress()
    {
        // An unlocked challenge reports full progress.
        if(statusLocked == PlayerParameters.EStatusLocked.Unlocked)
        return additionnalIntParameter;
                
        // Without a GUIManager, progress is 0. Otherwise capped earnings are shown, except on the
        // GameWin screen with the target unmet, where 0 is returned. For target 500 and 320
        // earned, that is 320 elsewhere and 0 on GameWin.
        if(GUIManager.GetInstance() != null)
            if(GUIManager.GetInstance().menuState != GUIManager.MenuState.GameWin || ScoreManager.GetInstance().earnedCoins >= additionnalIntParameter)
                return Mathf.Min(ScoreManager.GetInstance().earnedCoins, additionnalIntParameter);
        
        return 0;
    }
    
    public override int GetMaxProgress()
    {
        return additionnalIntParameter;
    }
    
    protected  override void SetLastRoundPlayedOccurrences(){
        // The last round's contribution is the coins earned, capped at the target: 700 earned
        // against a target of 500 gives 500.
        lastRoundNewOccurences = Mathf.Min(ScoreManager.GetInstance().earnedCoins, additionnalIntParameter);
    }
}
