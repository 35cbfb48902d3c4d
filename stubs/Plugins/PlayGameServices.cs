// Stand-in for the Android games-services plug-in (PlayGameServices, GPGScore,
// GPGAchievementMetadata, GPGPlayerInfo). Not rebuilt: the player is never signed in, scores and
// achievements go nowhere, the service has nothing to load and its screens are not shown.
using System;
using System.Collections.Generic;

public class GPGPlayerInfo
{
	public string avatarUrl;
}

public class GPGScore
{
	public long value;
	public string displayName;
	public long rank;
}

public class GPGAchievementMetadata
{
	public string achievementId;
	public int state;
	public int type;
	public int numberOfSteps;
	public int completedSteps;
	public string achievementDescription;
	public string name;
}

public static class PlayGameServices
{
	public static void enableDebugLog(bool enable)
	{
	}

	/// <summary>
	/// Signing in fails: isSignedIn stays false.
	/// </summary>
	public static void authenticate()
	{
	}

	public static bool isSignedIn()
	{
		return false;
	}

	public static List<GPGAchievementMetadata> getAllAchievementMetadata()
	{
		return new List<GPGAchievementMetadata>();
	}

	/// <summary>
	/// Never answers: a player who isn't signed in can't load scores.
	/// </summary>
	public static void loadScoresForLeaderboard(string leaderboardId, bool friendsOnly, Action<List<GPGScore>> onLoaded)
	{
	}

	/// <summary>
	/// Never answers: a player who isn't signed in has no score.
	/// </summary>
	public static void loadCurrentPlayerScore(string leaderboardId, Action<GPGScore> onLoaded)
	{
	}

	/// <summary>
	/// The player as known to the service: nobody, with no avatar.
	/// </summary>
	public static GPGPlayerInfo getLocalPlayerInfo()
	{
		return new GPGPlayerInfo();
	}

	public static void loadProfileImageForUri(string uri)
	{
	}

	public static void submitScore(string leaderboardId, long score)
	{
	}

	public static void incrementAchievement(string achievementId, int numSteps)
	{
	}

	/// <summary>
	/// The service's own achievements and leaderboards screens: not shown to a player who isn't
	/// signed in.
	/// </summary>
	public static void showAchievements()
	{
		UnityEngine.Debug.Log("Google Play games services: achievements not shown, not signed in");
	}

	public static void showLeaderboards()
	{
		UnityEngine.Debug.Log("Google Play games services: leaderboards not shown, not signed in");
	}
}
