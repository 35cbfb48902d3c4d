/*
 * Shows the leaderboard for one level on the map menu, in either friends or world mode. Init
 * records the level, draws the scores already held, and asks OnlineScoreManager for fresh ones.
 * When NewScoreLoaded fires for this level while the panel is enabled, the list is redrawn in the
 * current mode. InitPlayers reuses existing row items, adds rows from the prefab as needed, and
 * destroys rows past the last one it drew. The first row comes from the panel's own child, and its
 * height sets the row spacing.
 */
using UnityEngine; 
using System.Collections.Generic; 

public class MenuMapRankings : MonoBehaviour 
{
	public UIScrollView playersPanel;

	public UIButton friendsButton;
	public UIButton worldButton;

	public BoxCollider scrollCollider;

	public GameObject playerItemPrefab;
	
	private List<MenuMapRankingsPlayerItem> playerItems;

	private int level;
	
	private bool initialized = false;
	private int itemHeight;

	private bool friendsShown = true;
	private int maxWorldScoresShown = 20;

	private void OnEnable()
	{
		OnlineScoreManager.instance.NewScoreLoaded += HandleNewScoreLoaded;
	}
	
	private void OnDisable()
	{
		OnlineScoreManager.instance.NewScoreLoaded -= HandleNewScoreLoaded;
	}
	
	private void Start()
	{
		InitializeStaticElements();
	}

	#region instanciation
	private void InitializeStaticElements()
	{
		// Both Start and Init call this. The flag makes any later call do nothing, so the template
		// row is listed only once.
		if(!initialized)
		{
			MenuMapRankingsPlayerItem itemChild = playersPanel.gameObject.GetComponentInChildren<MenuMapRankingsPlayerItem>();
			playerItems = new List<MenuMapRankingsPlayerItem>();
			playerItems.Add(itemChild);
			itemHeight = (int)NGUIMath.CalculateRelativeWidgetBounds(itemChild.transform).size.y;

			initialized = true;
		}
	}
	#endregion
	
	public void Init(int _level)
	{
		InitializeStaticElements();
		
		Activate(true);
		
		level = _level;
		InitPlayers(friendsShown);
		OnlineScoreManager.instance.RetrieveScore(_level);
	}

	#region players
	private void InitPlayers(bool friends)
	{
		// The very high spring strength sends the scroll view back to the origin almost at once,
		// before the rows are rewritten.
		SpringPanel.Begin(playersPanel.gameObject, Vector3.zero, 100000);
		friendsShown = friends;

		// The button for the mode being shown is disabled, so only the other mode can be picked.
		if(friends)
		{
			friendsButton.isEnabled = false;
			worldButton.isEnabled = true;
		}
		else
		{
			worldButton.isEnabled = false;
			friendsButton.isEnabled = true;
		}


		List<object> sortedPlayers = OnlineScoreManager.instance.GetSortedScores(level, friends);
		
		int index = 0;
		bool haveAlreadyInsertedMaxScore = false;
		string playerName = Localization.Get("victory_leaderboards_me");
		
		foreach(object sortedPlayer in sortedPlayers)
		{
			
			Dictionary<string, object> sortedPlayerDict = (Dictionary<string, object>)sortedPlayer;
			
			string pName = (string)sortedPlayerDict[LeaderboardScore.LS_PLAYER_NAME_KEY];
			long pScore = (long) sortedPlayerDict[LeaderboardScore.LS_PLAYER_SCORE_KEY];

			// The player's own entry is found by comparing with the localized "me" name. A match
			// is highlighted and stops the extra row from being added below.
			bool highlight = pName.Equals(playerName);
			if(highlight)
			{
				haveAlreadyInsertedMaxScore = true;
			}
			
			InsertPlayer(index, pName, pScore, highlight);
			
			index ++;
		}
		
		// When the player is not in the list, a highlighted row is appended. It shows their saved
		// best score, from survival or from that story floor, and the rank from
		// OnlineScoreManager.
		if(!haveAlreadyInsertedMaxScore)
		{
			int rank = OnlineScoreManager.instance.GetRank(level);
			long maxScore = 0;
			if(level == OnlineScoreManager.SURVIVAL_SCORE_TYPE)
				maxScore = PlayerParameters.getInstance().getBestScoreForSurvival();
			else
				maxScore = PlayerParameters.getInstance().getBestScoreStoryForFloor(level);

			InsertPlayer(index, playerName, maxScore, true, rank);

			index++;
		}	
		
		// Destroy remaining playerItems
		if(index < playerItems.Count)
		{
			while(playerItems.Count > index)
			{
				MenuMapRankingsPlayerItem playerToDestroy = playerItems[index];
				playerItems.RemoveAt(index);
				NGUITools.Destroy(playerToDestroy.gameObject);
			}
		}
	}
	
	private void InsertPlayer(int playerNumber, string playerName, long playerScore, bool highlight = false, int specialRank = -10)
	{
		// -10 means no rank was given, so the rank defaults to the row position plus one: row 0
		// shows rank 1. A negative rank passed in is shown as "??".
		if(specialRank == -10) specialRank = playerNumber + 1;
		MenuMapRankingsPlayerItem playerItem;
		if(playerNumber < playerItems.Count)
		{
			playerItem = playerItems[playerNumber];
		}
		else
		{
			GameObject newPlayer = NGUITools.AddChild(playersPanel.gameObject, playerItemPrefab);
			playerItem = newPlayer.GetComponent<MenuMapRankingsPlayerItem>();
			playerItems.Add(playerItem);
		}
		
		playerItem.Init(specialRank, playerName, playerScore, highlight);
		
		// Rows stack downward from y = -10. With an itemHeight of 40, row 2 sits at -90.
		playerItem.transform.localPosition = new Vector3(0, -10 - (playerNumber * itemHeight), 0);
	}
	#endregion

	#region events
	public void OnFriends()
	{
		InitPlayers(true);
	}

	public void OnWorld()
	{
		InitPlayers(false);
	}
	#endregion

	#region leaderboard events
	private void HandleNewScoreLoaded(string param)
	{
		if(param.Equals(level.ToString()))
		{
			InitPlayers(friendsShown);
		}
	}
	#endregion

	#region 
	/// <summary>
	/// Dimming to 0.3 alpha and disabling the scroll collider blocks scrolling. Only the button of
	/// the mode not shown is toggled, so the current mode's button stays disabled.
	/// </summary>
	public void Activate(bool activate)
	{
		if(friendsShown) worldButton.isEnabled = activate;
		else friendsButton.isEnabled = activate;
		scrollCollider.enabled = activate;
		float alpha = activate ? 1f : 0.3f;
		
		TweenAlpha.Begin(playersPanel.gameObject, 0.2f, alpha);
	}
	#endregion
}
