/*
 * Shows one challenge's description with an optional progress counter and a check mark, then
 * reveals them in order. Init rebuilds the content. DisplayProgress then runs the counter, then
 * the check when the challenge's status is Unlocked, and finally raises
 * ChallengeItemDidDisplayProgress. Each step hands on to the next through an event subscription
 * that its handler removes, and state tracks the current step so SkipToEnd can finish from any
 * point.
 */
using UnityEngine;

public class SOLRALIOChallengeItem : MonoBehaviour
{
	public ChallengeCheck challengeCheck;

	public GameObject challengeTextContainer;

	public int textSize = Tweakables.challengesFontSize;
	public SOLRALIOLabelFormat.SpecialSOLRALIOFormat format = SOLRALIOLabelFormat.SpecialSOLRALIOFormat.GradientWithShadow;

	public int width;

	public bool showProgress;
	public Challenge challenge;
	private IncrementingLabel progressLabel;

	public delegate void ChallengeItemEvent();
	public event ChallengeItemEvent ChallengeItemDidDisplayProgress;

	private EChallengeItemState state;
	private enum EChallengeItemState
	{
		Default,
		Incrementing,
		Checking,
		Ended
	}

	public void Init(Challenge _challenge, bool prepareForProgress = false)
	{
		challenge = _challenge;
		// A null challenge hides the item, which is how callers fill slots they have no challenge
		// for.
		if (challenge == null)
		{
			NGUITools.SetActive(gameObject, false);
			return;
		}
		
		NGUITools.SetActive(gameObject, true);

		// Clears the description built by an earlier Init; the loop ends only because each
		// NGUITools.Destroy takes child 0 out of the container at once.
		while (challengeTextContainer.transform.childCount > 0) 
		{
			NGUITools.Destroy(challengeTextContainer.transform.GetChild(0).gameObject);
		}

		// When progress will be animated, the check starts unticked so it can appear later.
		bool isComplete = challenge.IsComplete () && !prepareForProgress;
		challengeCheck.Init(isComplete);

		progressLabel = ChallengesManager.instance.AddChallengeDescription(challengeTextContainer, challenge, width, textSize, showProgress, format);

		// The counter's two values are offset by the last round's new occurrences. Example: final
		// 5, last round 2, max 10, no enemy type and not a one-round challenge gives Init(3, 5,
		// "/10"). Challenges with an enemy type get no suffix and the offset sign reversed.
		if (prepareForProgress && progressLabel != null)
		{
			int maxProgress = challenge.GetMaxProgress();
			int finalProgress = challenge.GetFinalProgress();
			int lastRoundProgress = challenge.GetLastRoundNewOccurences();

			if(challenge.oneRound && !challenge.IsComplete())
			{
				if (string.IsNullOrEmpty(challenge.GetEnemyType()))
				{
					progressLabel.Init(finalProgress, finalProgress + lastRoundProgress, "/" + maxProgress.ToString());
				}
				else
				{
					progressLabel.Init(finalProgress, finalProgress - lastRoundProgress, string.Empty);
				}
			}
			else
			{
				if (string.IsNullOrEmpty(challenge.GetEnemyType()))
				{
					progressLabel.Init(finalProgress - lastRoundProgress, finalProgress, "/" + maxProgress.ToString());
				}
				else
				{
					progressLabel.Init(finalProgress + lastRoundProgress, finalProgress, string.Empty);
				}
			}
		}
		else if (progressLabel != null) 
		{
			int maxProgress = challenge.GetMaxProgress();
			int finalProgress = challenge.GetFinalProgress();
			int lastRoundProgress = challenge.GetLastRoundNewOccurences();
			if(string.IsNullOrEmpty(challenge.GetEnemyType()))
			{
				progressLabel.Init(finalProgress + lastRoundProgress, finalProgress + lastRoundProgress, "/" + maxProgress.ToString());	
			}
			else
			{
				progressLabel.Init(finalProgress - lastRoundProgress, finalProgress - lastRoundProgress, string.Empty);
			}
		}
	}

	/// <summary>
	/// Without a challenge, the completion event is raised at once.
	/// </summary>
	public void DisplayProgress()
	{
		if (challenge != null)
		{
			if (progressLabel != null)
			{
				state = EChallengeItemState.Incrementing;
				progressLabel.labelDidEndIncrementing += HandlelabelDidEndIncrementing;
				progressLabel.Begin();
			}
			else
			{
				HandlelabelDidEndIncrementing();
			}
		}
		else
		{
			DidEndDisplayingProgress();
		}
	}

	void HandlelabelDidEndIncrementing()
	{
		// Detaching first keeps a later end of the counter from restarting this chain.
		if (progressLabel != null)
		{
			progressLabel.labelDidEndIncrementing -= HandlelabelDidEndIncrementing;
		}

		if (challenge.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ChallengeChecked);
			state = EChallengeItemState.Checking;
			challengeCheck.CheckDidAppear += HandleCheckDidAppear;
			challengeCheck.Begin();
		}
		else
		{
			DidEndDisplayingProgress();
		}
	}

	void HandleCheckDidAppear ()
	{
		challengeCheck.CheckDidAppear -= HandleCheckDidAppear;
		DidEndDisplayingProgress();
	}

	void DidEndDisplayingProgress()
	{
		state = EChallengeItemState.Ended;
		if (ChallengeItemDidDisplayProgress != null)
		{
			ChallengeItemDidDisplayProgress();
		}
	}

	/// <summary>
	/// Jumps to the final look without raising ChallengeItemDidDisplayProgress. From Incrementing,
	/// the counter's handler is detached so the chain does not resume. From Checking, the sound has
	/// already played, so only the check is finished. Ended does nothing.
	/// </summary>
	public void SkipToEnd()
	{
		if (challenge == null)
		{
			return;
		}

		switch (state) 
		{
		case EChallengeItemState.Default:
			if (progressLabel != null)
			{
				progressLabel.SkipToEnd();
			}

			if (challenge.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
			{
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ChallengeChecked);
				challengeCheck.SkipToEnd();
			}

			break;

		case EChallengeItemState.Incrementing:
			progressLabel.SkipToEnd();
			progressLabel.labelDidEndIncrementing -= HandlelabelDidEndIncrementing;

			if (challenge.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
			{
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ChallengeChecked);
				challengeCheck.SkipToEnd();
			}
			break;

		case EChallengeItemState.Checking:
			challengeCheck.CheckDidAppear -= HandleCheckDidAppear;
			challengeCheck.SkipToEnd();
			break;
		}

		state = EChallengeItemState.Ended;
	}
}
