using System.Collections.Generic;

/// <summary>
/// The online scores of the leaderboards the game shows: for each level (a story round, or
/// SURVIVAL_SCORE_TYPE), the friends' and everyone's top scores and the player's rank, as last
/// loaded from the games service. Nothing is loaded while the player is not signed in.
/// </summary>
public class OnlineScoreManager
{
	// The victory screen's leaderboards page is given -1 for the survival mode (story rounds count from 1).
	public const int SURVIVAL_SCORE_TYPE = -1;

	public delegate void ScoreEvent(string level);

	/// <summary>
	/// Raised with the level (as a string) whose scores and rank have just been loaded.
	/// </summary>
	public event ScoreEvent NewScoreLoaded;

	private static OnlineScoreManager _instance = null;

	public static OnlineScoreManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new OnlineScoreManager();
				GameEventManager.OnLeaderboardScoreLoaded += _instance.OnLeaderboardScoreLoaded;
				GameEventManager.OnReceiveLeaderboardRanking += _instance.OnReceiveLeaderboardRanking;
			}
			return _instance;
		}
	}

	private Dictionary<string, List<object>> scores = new Dictionary<string, List<object>>();
	private Dictionary<int, int> ranks = new Dictionary<int, int>();
	// The service answers in the order it was asked: friends' scores, everyone's, then the rank.
	private Queue<KeyValuePair<int, bool>> pendingScores = new Queue<KeyValuePair<int, bool>>();
	private Queue<int> pendingRanks = new Queue<int>();

	private static string GetLeaderboardId(int level)
	{
		if (level == SURVIVAL_SCORE_TYPE)
		{
			return GameParameters.GetInstance().GetLeaderboardIdSurvival();
		}
		return GameParameters.GetInstance().GetLeaderboardIdStory(level);
	}

	private static string GetKey(int level, bool friends)
	{
		return level + (friends ? "_friends" : "_world");
	}

	public void RetrieveScore(int level)
	{
		if (!GCManager.IsSignedIn())
		{
			Logger.Log(Logger.Mask_GameCenter, "Scores of level " + level + " not retrieved: not signed in");
			return;
		}
		string leaderboardId = GetLeaderboardId(level);
		pendingScores.Enqueue(new KeyValuePair<int, bool>(level, true));
		GCManager.instance.RetrieveScoresForLeaderboard(leaderboardId, true);
		pendingScores.Enqueue(new KeyValuePair<int, bool>(level, false));
		GCManager.instance.RetrieveScoresForLeaderboard(leaderboardId, false);
		pendingRanks.Enqueue(level);
		GCManager.instance.GetRankForLeaderboard(leaderboardId);
	}

	private void OnLeaderboardScoreLoaded(List<LeaderboardScore> leaderboardScores)
	{
		if (pendingScores.Count == 0)
		{
			return;
		}
		KeyValuePair<int, bool> request = pendingScores.Dequeue();
		List<object> list = new List<object>();
		foreach (LeaderboardScore score in leaderboardScores)
		{
			list.Add(score.GetDict());
		}
		scores[GetKey(request.Key, request.Value)] = list;
	}

	private void OnReceiveLeaderboardRanking(int ranking)
	{
		if (pendingRanks.Count == 0)
		{
			return;
		}
		int level = pendingRanks.Dequeue();
		ranks[level] = ranking;
		if (NewScoreLoaded != null)
		{
			NewScoreLoaded(level.ToString());
		}
	}

	/// <summary>
	/// The loaded scores of a level, best first, each a LeaderboardScore dictionary; empty when
	/// none were loaded.
	/// </summary>
	public List<object> GetSortedScores(int level, bool friends)
	{
		List<object> list;
		if (!scores.TryGetValue(GetKey(level, friends), out list))
		{
			return new List<object>();
		}
		List<object> sorted = new List<object>(list);
		sorted.Sort((a, b) => ((long)((Dictionary<string, object>)b)[LeaderboardScore.LS_PLAYER_SCORE_KEY]).CompareTo((long)((Dictionary<string, object>)a)[LeaderboardScore.LS_PLAYER_SCORE_KEY]));
		return sorted;
	}

	/// <summary>
	/// The player's loaded rank in a level, or -1 when unknown.
	/// </summary>
	public int GetRank(int level)
	{
		int rank;
		if (ranks.TryGetValue(level, out rank))
		{
			return rank;
		}
		return -1;
	}

	public void Reset()
	{
		scores.Clear();
		ranks.Clear();
		pendingScores.Clear();
		pendingRanks.Clear();
	}
}
