// Stand-in for the Kindle games-services plug-in (AGSClient, AGSLeaderboardsClient,
// AGSAchievementsClient, AGSPlayerProfile). Not rebuilt: the service is never ready, and scores
// and achievement progress go nowhere, and its screens are not shown.
public class AGSPlayerProfile
{
	public string playerId;
	public string alias;
}

public static class AGSClient
{
	/// <summary>
	/// Starting the service fails: IsServiceReady stays false.
	/// </summary>
	public static void Init()
	{
	}

	/// <summary>
	/// No player: the service is never ready.
	/// </summary>
	public static AGSPlayerProfile GetLocalPlayerProfile()
	{
		return null;
	}

	public static bool IsServiceReady()
	{
		return false;
	}
}

public static class AGSLeaderboardsClient
{
	public static void SubmitScore(string leaderboardId, long score, int userData)
	{
	}

	// The service's leaderboards screen: not shown while the service isn't ready.
	public static void ShowLeaderboards()
	{
		UnityEngine.Debug.Log("Amazon games services: leaderboards not shown, service not ready");
	}
}

public static class AGSAchievementsClient
{
	public static void UpdateAchievementProgress(string achievementId, float progress, int userData)
	{
	}

	public static void ShowAchievements()
	{
		UnityEngine.Debug.Log("Amazon games services: achievements not shown, service not ready");
	}
}
