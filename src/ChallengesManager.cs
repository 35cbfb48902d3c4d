using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds every challenge of GameParameters' challengesSettings with the player's saved progress.
/// At each game start it picks the current ones (the level's story challenge, or the first three
/// survival challenges still locked) and activates them; at round end it closes them and keeps the
/// rewards they unlocked for the victory screen.
/// </summary>
public class ChallengesManager
{
	/// <summary>
	/// Slots shown by the survival reminder, pause and victory screens.
	/// </summary>
	private const int maxSurvivalChallenges = 3;

	private static ChallengesManager mInst = null;

	private List<Challenge> challenges = new List<Challenge>();

	/// <summary>
	/// The challenges of the round being played; kept after RoundEnded so the victory screen can
	/// show them, replaced at the next game start.
	/// </summary>
	public Challenge[] currentChallenges = new Challenge[0];

	public List<RewardInfo> currentRoundUnlockedRewardsList = new List<RewardInfo>();

	public static ChallengesManager instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = new ChallengesManager();
				mInst.Initialize();
				GameEventManager.OnGameStart += mInst.OnGameStart;
				GameEventManager.OnGameQuit += mInst.OnGameQuit;
			}
			return mInst;
		}
	}

	/// <summary>
	/// Rebuilds every challenge from data and the saved profile (also after a profile reset).
	/// </summary>
	public void Initialize()
	{
		challenges = new List<Challenge>();
		foreach (KeyValuePair<string, object> pair in GameParameters.GetInstance().challengesSettings)
		{
			challenges.Add(Challenge.GetChallenge(pair.Key, (Dictionary<string, object>)pair.Value));
		}
		challenges.Sort(Challenge.compare);
		currentChallenges = new Challenge[0];
		currentRoundUnlockedRewardsList = new List<RewardInfo>();
		Logger.Log(Logger.Mask_Challenges, "Challenges loaded: " + challenges.Count);
	}

	void OnGameStart()
	{
		MenuGame game = MenuManager.getInstance().currentMenuGame;
		List<Challenge> selected = new List<Challenge>();
		if (game != null && game.mode == MenuGame.EMenuGameMode.Story)
		{
			Challenge storyChallenge = GetStoryChallenge(game.round);
			if (storyChallenge != null && storyChallenge.statusLocked != PlayerParameters.EStatusLocked.Unlocked)
			{
				selected.Add(storyChallenge);
			}
		}
		else if (game != null && game.mode == MenuGame.EMenuGameMode.Survival)
		{
			foreach (Challenge challenge in challenges)
			{
				if (challenge.mode != MenuGame.EMenuGameMode.Story && challenge.statusLocked != PlayerParameters.EStatusLocked.Unlocked && selected.Count < maxSurvivalChallenges)
				{
					selected.Add(challenge);
				}
			}
		}

		// A restart raises the game start again: challenges still active from the previous try
		// and not selected any more are closed as a loss.
		foreach (Challenge challenge in currentChallenges)
		{
			if (challenge.active && !selected.Contains(challenge))
			{
				challenge.RoundEnded(false);
			}
		}

		currentChallenges = selected.ToArray();
		currentRoundUnlockedRewardsList = new List<RewardInfo>();
		foreach (Challenge challenge in currentChallenges)
		{
			challenge.Activate();
		}
	}

	/// <summary>
	/// Leaving a fight from the pause screen counts as a lost round for its challenges.
	/// </summary>
	void OnGameQuit()
	{
		RoundEnded(false);
	}

	/// <summary>
	/// Closes the current challenges; those completed by a won round give their reward (in
	/// Challenge.RoundEnded) and it is queued for the victory screen's reward panels.
	/// </summary>
	public void RoundEnded(bool won)
	{
		foreach (Challenge challenge in currentChallenges)
		{
			bool wasLocked = challenge.statusLocked != PlayerParameters.EStatusLocked.Unlocked;
			challenge.RoundEnded(won);
			if (wasLocked && challenge.statusLocked == PlayerParameters.EStatusLocked.Unlocked && challenge.reward != null)
			{
				currentRoundUnlockedRewardsList.Add(challenge.reward);
			}
		}
		PlayerParameters.getInstance().Save();
	}

	/// <summary>
	/// Takes the next unlocked reward of the round, or null when none is left.
	/// </summary>
	public RewardInfo PopReward()
	{
		if (currentRoundUnlockedRewardsList.Count == 0)
		{
			return null;
		}
		RewardInfo reward = currentRoundUnlockedRewardsList[0];
		currentRoundUnlockedRewardsList.RemoveAt(0);
		return reward;
	}

	public Challenge GetChallenge(int itemNumber)
	{
		foreach (Challenge challenge in challenges)
		{
			if (challenge.itemNumber == itemNumber)
			{
				return challenge;
			}
		}
		return null;
	}

	/// <summary>
	/// The story challenge of a level is the Story one set on that round; null when the level has
	/// none.
	/// </summary>
	public Challenge GetStoryChallenge(int level)
	{
		foreach (Challenge challenge in challenges)
		{
			if (challenge.mode == MenuGame.EMenuGameMode.Story && challenge.round == level)
			{
				return challenge;
			}
		}
		return null;
	}

	/// <summary>
	/// Writes the challenge's description in container: a character sprite for the "&amp;name&amp;"
	/// tag, the text wrapped at width, and, when asked and the challenge has one, a progress label,
	/// which is returned (null otherwise) for the caller to Init.
	/// </summary>
	public IncrementingLabel AddChallengeDescription(GameObject container, Challenge challenge, float width, int textSize, bool showProgress, SOLRALIOLabelFormat.SpecialSOLRALIOFormat format)
	{
		string description = challenge.GetFinalDescription();
		float x = -width / 2f;
		string[] parts = description.Split('&');
		if (parts.Length >= 3)
		{
			UISprite characterSprite = NGUITools.AddWidget<UISprite>(container);
			characterSprite.spriteName = parts[1];
			characterSprite.MakePixelPerfect();
			characterSprite.pivot = UIWidget.Pivot.Left;
			characterSprite.transform.localPosition = new Vector3(x, 0f, 0f);
			x += characterSprite.width;
			description = parts[2];
		}

		UILabel label = AddLabel(container, description, textSize, format);
		label.overflowMethod = UILabel.Overflow.ResizeHeight;
		label.width = (int)(width / 2f - x);
		label.transform.localPosition = new Vector3(x, 0f, 0f);

		if (!showProgress || !challenge.HasProgress())
		{
			return null;
		}
		UILabel progressLabel = AddLabel(container, string.Empty, textSize, format);
		progressLabel.transform.localPosition = new Vector3(x, -label.height, 0f);
		return progressLabel.gameObject.AddComponent<IncrementingLabel>();
	}

	private UILabel AddLabel(GameObject container, string text, int textSize, SOLRALIOLabelFormat.SpecialSOLRALIOFormat format)
	{
		UILabel label = NGUITools.AddWidget<UILabel>(container);
		label.trueTypeFont = ForeignFontManager.instance.GetNormalFont();
		label.fontSize = textSize;
		label.pivot = UIWidget.Pivot.TopLeft;
		label.text = text;
		label.gameObject.AddComponent<SOLRALIOLabelFormat>().SetFormat(format);
		return label;
	}
}
