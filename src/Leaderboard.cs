/*
 * Reports the player's scores to an online leaderboard and turns downloaded scores into plain
 * objects. Each Leaderboard subclass sets its identifier in the constructor. Its Enable turns
 * reporting on, sets bestScore and subscribes to a GameEventManager event, and Disable turns
 * reporting off and unsubscribes. Handlers pass the new value to OnNewScore, which stores it and
 * calls Report, and Report submits through the Amazon AGS client or Play Game Services depending
 * on a Tweakables flag. LeaderboardScore wraps GPGScore entries and flattens them into a
 * dictionary with short keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class Leaderboard
{
  public Leaderboard ()
  {
    bestScore = 0;
    canReport = false;
  }
  
  public string identifier 
  { 
    get; set; 
  }
  
  public long bestScore
  { 
    get; set; 
  }
  
  public bool canReport
  { 
    get; set; 
  }

  public virtual void Enable()
  {
    canReport = true;
  }

  public virtual void Disable()
  {
    canReport = false;
  }

  /// <summary>
  /// Submission needs all three conditions: Enable has been called, GCManager reports a signed-in
  /// player, and the score is positive; otherwise nothing happens, so a best score of 0 is never
  /// sent.
  /// </summary>
  public void Report()
  {
    bool isSignedIn = GCManager.IsSignedIn();

    if (canReport && isSignedIn && bestScore > 0)
    {
      //Log global
      GCManager.GCLog("Reporting to leaderboard " + identifier + " score: " + bestScore.ToString());

      if(Tweakables.useAmazonIAPInsteadOfGooglePlay)
      {
        //Submit score to AGS
        AGSLeaderboardsClient.SubmitScore(identifier, bestScore, 0);
      }
      else
      {
        PlayGameServices.submitScore(identifier, bestScore);
      }
    }
  }

  public void OnNewScore(long newScore)
  {
    // bestScore is overwritten without any comparison, so a lower value replaces a higher one:
    // with 900 stored, a call with 500 stores and reports 500.
    bestScore = newScore;
    
    Report();
  }
}

public class LeaderboardTest : Leaderboard
{
  public LeaderboardTest() : base()
  {
    identifier = GameParameters.GetInstance().GetLeaderboardId(GetType().Name);
  }

  public static string GetId()
  {
    return GameParameters.GetInstance().GetLeaderboardId("LeaderboardTest");
  }
  
  public override void Enable()
  {
    base.Enable();
    
    // The reset comes after base.Enable, so the first OnLeaderboardTest after enabling reports 1,
    // the next 2, and so on.
    bestScore = 0;
    
    GameEventManager.OnLeaderboardTest += OnLeaderboardTest;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnLeaderboardTest -= OnLeaderboardTest;
  }

  private void OnLeaderboardTest()
  {
    OnNewScore(bestScore+1);
  }
}

public class LeaderboardHighscoreCCMode : Leaderboard
{
  public LeaderboardHighscoreCCMode()
  {
    identifier = GameParameters.GetInstance().GetLeaderboardIdSurvival();
  }

  public override void Enable()
  {
    base.Enable();

    bestScore = PlayerParameters.getInstance().getBestScoreForSurvival();
    GameEventManager.OnSetScoreVictorySurvival += OnSetScoreVictorySurvival;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnSetScoreVictorySurvival -= OnSetScoreVictorySurvival;
  }

  private void OnSetBestScoreForSurvival(long score)
  {
		OnNewScore(score);
	}

  private void OnSetScoreVictorySurvival(long score, int floor)
  {
    OnNewScore(score);
  }
}

public class LeaderboardHighestFloorCCMode : Leaderboard
{
  public LeaderboardHighestFloorCCMode()
  {
    identifier = "YOUR_HIGHEST_FLOOR_LEADERBOARD_ID"; // Highest Floor ID
  }

  public override void Enable()
  {
    base.Enable();

    bestScore = PlayerParameters.getInstance().GetBestFloorSurvival();
    GameEventManager.OnSetScoreVictorySurvival += OnSetScoreVictorySurvival;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnSetScoreVictorySurvival -= OnSetScoreVictorySurvival;
  }

  private void OnSetBestFloorMulti(int floor)
  {
		OnNewScore(floor);
	}

  private void OnSetScoreVictorySurvival(long score, int floor)
  {
    // Reports the floor reached rather than the score; the int floor widens to long.
    OnNewScore(floor);
  }
}

public class LeaderboardHighscoreKOTMode : Leaderboard 
{
  /// <summary>
  /// Each instance serves one story floor; events for other floors are ignored by the floor checks
  /// below.
  /// </summary>
  private int roundLevel;

  public LeaderboardHighscoreKOTMode(int roundLevel_)
  {
    identifier = GameParameters.GetInstance().GetLeaderboardIdStory(roundLevel_);
    roundLevel = roundLevel_;
  }

  public override void Enable()
  {
    base.Enable();

    bestScore = PlayerParameters.getInstance().getBestScoreStoryForFloor(roundLevel);
    GameEventManager.OnSetScoreVictorySolo += OnSetScoreVictorySolo;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnSetScoreVictorySolo -= OnSetScoreVictorySolo;
  }

	private void OnSetBestScoreForFloor(long score, int floor)
  {
    if (floor == roundLevel)
    {
		  OnNewScore(score);
    }
	}

  private void OnSetScoreVictorySolo(long score, int floor)
  {
    if (floor == roundLevel)
		{
    	OnNewScore(score);
		}
  }
}

public class LeaderboardScore
{
  public static string LS_PLAYER_NAME_KEY = "pn";
  public static string LS_PLAYER_SCORE_KEY = "ps";
  public static string LS_PLAYER_RANK_KEY = "pr";

  public long score;
  public string playerName;
  public int rank;

  public LeaderboardScore ()
  {

  }

  public LeaderboardScore(GPGScore gpgScore)
  {
    this.score = (long)gpgScore.value;
    this.playerName = gpgScore.displayName;
    this.rank = (int)gpgScore.rank;
  }

  public static List<LeaderboardScore> ConvertFromGPGSScoreList(List<GPGScore> gpgScores)
  {
    List<LeaderboardScore> leaderboardList = new List<LeaderboardScore>();

    // A null input returns an empty list, and converted entries keep the order of the source list.
    if (gpgScores != null)
    {
      for (int i = 0; i < gpgScores.Count; i++)
      {
        GPGScore gpgScore = gpgScores[i];
        LeaderboardScore leaderboardScore = new LeaderboardScore(gpgScore);
        leaderboardList.Add(leaderboardScore);
      }
    }

    return leaderboardList;
  }

  public override string ToString()
  {
    return string.Format("[LeaderboardScore] playerName: {0}, rank: {1}, score {2}", playerName, rank, score);
  }

  public Dictionary<string, object> GetDict()
  {
    Dictionary<string, object> leaderboardScoreDict = new Dictionary<string, object>();

    leaderboardScoreDict.Add(LS_PLAYER_NAME_KEY, playerName);
    leaderboardScoreDict.Add(LS_PLAYER_SCORE_KEY, score);
    // rank is stored as a long, the same type used for score.
    leaderboardScoreDict.Add(LS_PLAYER_RANK_KEY, (long)rank);

    return leaderboardScoreDict;
  }
}
