/*
 * Holds the settings for one round: score thresholds, asset and cutscene names, rewards, its
 * waves, and tutorial settings parsed from a dash-separated string. The constructor starts with
 * empty wave and tutorial lists and a QTE difficulty of 1, so callers can add to the lists
 * straight away.
 */
using System.Collections.Generic;

public class RoundInfo
{
	public int bronzeScore;

	public int silverScore;

	public int goldScore;

	public int thresholdThumbs;

	public int thresholdStoryOrTuto;

	public string backgroundPrefabName;

	public string musicPrefabName;

	public int enemyLevelEndless;

	public string dialog;

	public RewardInfo rewardInfo;

	public int qteDifficultyLevel;

	public List<SOLRALIOTutosManager.ETutoSetting> tutosSettings;

	public string beginningCutscene;

	public string endCutscene;

	public string tutoAudioPrefab;

	public RoundInfo()
	{
		waveInfoList = new List<WaveInfo>();
		qteDifficultyLevel = 1;
		tutosSettings = new List<SOLRALIOTutosManager.ETutoSetting>();
	}

	public List<WaveInfo> waveInfoList
	{
		get;
		set;
	}

	public void SetTutoSettings(string stringSettings)
	{
		// Splitting on '-' turns "noScore-noSuper" into NoScoreOrComboStreak then NoSuper.
		// Matching is case-sensitive, unknown tokens are skipped, and each call appends to the
		// existing list.
		string[] array = stringSettings.Split('-');
		foreach (string s in array)
		{
			if (s.Equals("noScore"))
			{
				tutosSettings.Add(SOLRALIOTutosManager.ETutoSetting.NoScoreOrComboStreak);
				continue;
			}
			if (s.Equals("forceBreakingGuardPM"))
			{
				tutosSettings.Add(SOLRALIOTutosManager.ETutoSetting.ForceGuardBreakingGuardPM);
				continue;
			}
			if (s.Equals("forceJugglePM"))
			{
				tutosSettings.Add(SOLRALIOTutosManager.ETutoSetting.ForceJugglePM);
				continue;
			}
			if (s.Equals("noSuper"))
			{
				tutosSettings.Add(SOLRALIOTutosManager.ETutoSetting.NoSuper);
			}
		}
	}
}
