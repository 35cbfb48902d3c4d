/*
 * Lists leaderboard scores for one level and switches between the friends list and the world list.
 * Init takes the single item already under the scroll view as a template and measures row spacing.
 * It also subscribes to OnlineScoreManager, so a newly loaded score for this level rebuilds the
 * list on screen; OnDestroy unsubscribes. InitPlayers reuses existing rows by index, adds rows
 * from the prefab as needed and destroys the leftovers.
 */
using UnityEngine;
using System.Collections.Generic;

using Applifier;

public class SOLRALIOVictoryScreenLeaderboards : SOLRALIOVictoryScreenPanel
{
	public UIScrollView playersPanel;
	public UIButton friendsButton;
	public UIButton worldButton;

	public GameObject playerItemPrefab;

	List<SOLRALIOVictoryLeaderboardItem> playerItems;
	int level;
	int itemHeight;

	bool friendsShown = true;
	
	int maxWorldScoresShown = 20;
	
	public void Init(SOLRALIOVictoryScreen _manager, bool _lastScreen, int _level)
	{
		buttonsHeight = -556f;

		// grab the items
		SOLRALIOVictoryLeaderboardItem tItem = playersPanel.gameObject.GetComponentInChildren<SOLRALIOVictoryLeaderboardItem>();
		playerItems = new List<SOLRALIOVictoryLeaderboardItem>();
		playerItems.Add(tItem);

		// calculate item height
		itemHeight = (int)(NGUIMath.CalculateRelativeWidgetBounds(tItem.transform).size.y * 1.2f);

		// save the level
		level = _level;
		
		// subscribe to new score events
		OnlineScoreManager.instance.NewScoreLoaded += HandleNewScoreLoaded;

		// init it
		InitPlayers(true);

		// base method
		base.Init(_manager, _lastScreen);
	}
	
	public override void Begin()
	{
		base.Begin();

		PopButtons(false);
	}
	
	private void InitPlayers(bool friends)
	{
		SpringPanel.Begin(playersPanel.gameObject, Vector3.zero, 100000f);

		friendsShown = friends;

		if (friends)
		{
			friendsButton.isEnabled = false;
			worldButton.isEnabled = true;
		}
		else
		{
			worldButton.isEnabled = false;
			friendsButton.isEnabled = true;
		}

		// Each entry is cast to a string-keyed dictionary; the name must be a string and the score
		// a boxed long, or the cast throws.
		List<object> scores = OnlineScoreManager.instance.GetSortedScores(level, friends);
		
		// init all the score items
		int tScoreNumber = 0;
		bool tPlayerScorePresent = false;
		string tPlayerScoreName = Localization.Get("victory_leaderboards_me");
		foreach (object score in scores)
		{
			Dictionary<string, object> tScore = (Dictionary<string, object>)score;
			string tName = (string)tScore[LeaderboardScore.LS_PLAYER_NAME_KEY];
			long   tValue = (long) tScore[LeaderboardScore.LS_PLAYER_SCORE_KEY];
			
			// The player's row is recognised only by matching the localized "me" label.
			bool tHilighted = tName.Equals(tPlayerScoreName);
			if (tHilighted)
			{
				tPlayerScorePresent = true;
			}
			
			InsertPlayer(tScoreNumber, tName, tValue, tHilighted);
			tScoreNumber++;
		}
		
		// add the player's score manually if not already present
		if (!tPlayerScorePresent)
		{
			int tMyRank = OnlineScoreManager.instance.GetRank(level);
			
			long tMyScore = 0L;
			if (level == OnlineScoreManager.SURVIVAL_SCORE_TYPE)
			{
				tMyScore = PlayerParameters.getInstance().getBestScoreForSurvival();
			}
			else
			{
				tMyScore = PlayerParameters.getInstance().getBestScoreStoryForFloor(level);
			}
			
			InsertPlayer(tScoreNumber, tPlayerScoreName, tMyScore, true, tMyRank);
			tScoreNumber++;
		}
		
		// destroy unused items
		if (tScoreNumber < playerItems.Count)
		{
			while (playerItems.Count > tScoreNumber)
			{
				SOLRALIOVictoryLeaderboardItem item = playerItems[tScoreNumber];
				playerItems.RemoveAt(tScoreNumber);
				NGUITools.Destroy(item.gameObject);
			}
		}
	}
	
	private void InsertPlayer(int playerNumber, string playerName, long playerScore, bool highlight = false, int specialRank = -10)
	{
		// -10 marks that no rank was given, so the rank becomes the position plus one.
		if (specialRank == -10)
		{
			specialRank = playerNumber + 1;
		}
		SOLRALIOVictoryLeaderboardItem item;
		if (playerNumber < playerItems.Count)
		{
			item = playerItems[playerNumber];
		}
		else
		{
			GameObject itemObject = NGUITools.AddChild(playersPanel.gameObject, playerItemPrefab);
			item = itemObject.GetComponent<SOLRALIOVictoryLeaderboardItem>();
			playerItems.Add(item);
		}
		item.Init(specialRank, playerName, playerScore, highlight);
		// Rows stack downward from y = -10: with itemHeight 60, row 2 sits at -130.
		item.transform.localPosition = new Vector3(0f, -10 - playerNumber * itemHeight, 0f);
	}
	
	public void OnFriends()
	{
		InitPlayers(true);
	}
	
	public void OnWorld()
	{
		InitPlayers(false);
	}
	
	void HandleNewScoreLoaded (string param)
	{
		// Score events are keyed by the level number as a string.
		if (param.Equals(level.ToString()))
		{
			InitPlayers(friendsShown);
		}
	}
	
	private void OnDestroy()
	{
		OnlineScoreManager.instance.NewScoreLoaded -= HandleNewScoreLoaded;				
	}
	
	public void OnGameCenter()
	{
		GameEventManager.ShowLeaderboards();
	}

	public override void OnContinue ()
	{
		GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Level1LeaderboardsContinueButton);
		base.OnContinue ();
	}
}
