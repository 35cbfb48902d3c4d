using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The online achievements and leaderboards, on the Google Play games service or, for Amazon
/// builds, on the Amazon one. It creates the achievements and leaderboards the game parameters
/// name; achievements report only once the player is signed in and the service has answered
/// with its achievement list.
/// </summary>
public class GCManager : MonoBehaviour
{
	private static GCManager _instance;

	public static GCManager instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject container = new GameObject("GCManager");
				_instance = container.AddComponent<GCManager>();
			}
			return _instance;
		}
	}

	public List<Achievement> achievementList;
	private List<Leaderboard> leaderboardList;
	// The Amazon player's profile, once the service gives it.
	public AGSPlayerProfile agsPlayerProfile;

	private void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
		GameEventManager.OnAuthenticateAndroidGameService += Authenticate;
		GameEventManager.OnResetAchievements += OnResetAchievements;
		GameEventManager.OnShowAchievements += OnShowAchievements;
		GameEventManager.OnShowLeaderboards += OnShowLeaderboards;
		CreateAchievementsAndLeaderboards();
	}

	private void OnDestroy()
	{
		GameEventManager.OnAuthenticateAndroidGameService -= Authenticate;
		GameEventManager.OnResetAchievements -= OnResetAchievements;
		GameEventManager.OnShowAchievements -= OnShowAchievements;
		GameEventManager.OnShowLeaderboards -= OnShowLeaderboards;
		foreach (Achievement achievement in achievementList)
		{
			achievement.Disable();
		}
		_instance = null;
	}

	/// <summary>
	/// Achievements and leaderboards are made with the manager, at start once the game parameters
	/// are loaded, so that an achievement completed in play is unlocked then. An achievement is
	/// the class named by a key of the game service ids; a story leaderboard is one
	/// "leaderboard_story_round_NN" key.
	/// </summary>
	private void CreateAchievementsAndLeaderboards()
	{
		achievementList = new List<Achievement>();
		leaderboardList = new List<Leaderboard>();
		leaderboardList.Add(new LeaderboardHighestFloorCCMode());
		foreach (string name in GameParameters.GetInstance().leaderboardAchievementIds.Keys)
		{
			Type type = Type.GetType(name);
			if (type != null && type.IsSubclassOf(typeof(Achievement)))
			{
				achievementList.Add((Achievement)Activator.CreateInstance(type));
			}
			else if (name == "LeaderboardSurvival")
			{
				leaderboardList.Add(new LeaderboardHighscoreCCMode());
			}
			else if (name == "LeaderboardTest")
			{
				leaderboardList.Add(new LeaderboardTest());
			}
			else if (name.StartsWith("leaderboard_story_round_"))
			{
				leaderboardList.Add(new LeaderboardHighscoreKOTMode(int.Parse(name.Substring("leaderboard_story_round_".Length))));
			}
		}
		foreach (Leaderboard leaderboard in leaderboardList)
		{
			leaderboard.Enable();
		}
		GCLog(achievementList.Count + " achievements, " + leaderboardList.Count + " leaderboards");
	}

	public static bool IsSignedIn()
	{
		if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
		{
			return AGSClient.IsServiceReady();
		}
		return PlayGameServices.isSignedIn();
	}

	public static void GCLog(string message)
	{
		Logger.Log(Logger.Mask_GameCenter, message);
	}

	private void Authenticate()
	{
		if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
		{
			AuthenticateAGS();
		}
		else
		{
			AuthenticateGPGS();
		}
	}

	public void AuthenticateGPGS()
	{
		GCLog("Signing in to Google Play games services");
		PlayGameServices.authenticate();
		OnSignInAnswered();
	}

	public void AuthenticateAGS()
	{
		GCLog("Signing in to Amazon games services");
		AGSClient.Init();
		OnSignInAnswered();
	}

	/// <summary>
	/// Signed in, the achievements take the progress the service knows and may report from then
	/// on; the leaderboards report their best scores.
	/// </summary>
	private void OnSignInAnswered()
	{
		if (!IsSignedIn())
		{
			GCLog("Not signed in");
			return;
		}
		GCLog("Signed in");
		if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
		{
			agsPlayerProfile = AGSClient.GetLocalPlayerProfile();
		}
		else
		{
			List<GPGSAchievement> serviceAchievements = GPGSAchievement.fromAchievementMetaDataList(PlayGameServices.getAllAchievementMetadata());
			foreach (Achievement achievement in achievementList)
			{
				GPGSAchievement serviceAchievement = serviceAchievements.Find(a => a.identifier == achievement.identifier);
				if (serviceAchievement != null && serviceAchievement.totalSteps > 0)
				{
					achievement.lastReported = 100f * serviceAchievement.currentSteps / serviceAchievement.totalSteps;
				}
			}
			GameEventManager.AchievementsGPLoaded(serviceAchievements);
		}
		foreach (Achievement achievement in achievementList)
		{
			achievement.canReport = true;
			achievement.Report();
		}
		foreach (Leaderboard leaderboard in leaderboardList)
		{
			leaderboard.Report();
		}
	}

	private void OnShowAchievements()
	{
		if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
		{
			AGSAchievementsClient.ShowAchievements();
		}
		else
		{
			PlayGameServices.showAchievements();
		}
	}

	private void OnShowLeaderboards()
	{
		if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
		{
			AGSLeaderboardsClient.ShowLeaderboards();
		}
		else
		{
			PlayGameServices.showLeaderboards();
		}
	}

	private void OnResetAchievements()
	{
		if (achievementList != null)
		{
			foreach (Achievement achievement in achievementList)
			{
				achievement.Reset();
			}
		}
	}

	/// <summary>
	/// Asks the service for a leaderboard's top scores, of the player's friends or of everyone;
	/// they come back through GameEventManager.LeaderboardScoreLoaded.
	/// </summary>
	public void RetrieveScoresForLeaderboard(string leaderboardId, bool friendsOnly)
	{
		GCLog("Retrieving scores of leaderboard " + leaderboardId + (friendsOnly ? " (friends)" : " (everyone)"));
		if (!Tweakables.useAmazonIAPInsteadOfGooglePlay)
		{
			PlayGameServices.loadScoresForLeaderboard(leaderboardId, friendsOnly, OnScoresLoaded);
		}
	}

	private void OnScoresLoaded(List<GPGScore> scores)
	{
		GameEventManager.LeaderboardScoreLoaded(LeaderboardScore.ConvertFromGPGSScoreList(scores));
	}

	/// <summary>
	/// Asks the service for the player's rank in a leaderboard; it comes back through
	/// GameEventManager.ReceiveLeaderboardRanking.
	/// </summary>
	public void GetRankForLeaderboard(string leaderboardId)
	{
		GCLog("Retrieving the player's rank in leaderboard " + leaderboardId);
		if (!Tweakables.useAmazonIAPInsteadOfGooglePlay)
		{
			PlayGameServices.loadCurrentPlayerScore(leaderboardId, OnPlayerScoreLoaded);
		}
	}

	private void OnPlayerScoreLoaded(GPGScore score)
	{
		GameEventManager.ReceiveLeaderboardRanking((int)score.rank);
	}
}
