/*
 * Shows one reward banner that slides from y −200 up to the origin, holds there, slides back down,
 * and then destroys itself. Each phase is chained through a one-shot tween completion callback:
 * Init, then DidAppear, then DidStay, then DidDisappear. For challenge rewards the text must be a
 * challenge number for int.Parse, and the label is replaced by a generated challenge description.
 * The crown sprite is kept only for lost-crown rewards.
 */
using UnityEngine;

public class HiddenRewardPanel : MonoBehaviour 
{
	public UILabel rewardLabel;
	public GameObject panelObject;
	public GameObject challengeContainer;
	public GameObject crownSprite;
	
	/// <summary>
	/// Set at the end of Init; DidAppear reads it to pick a sound, and InitToMiddle reads it
	/// without setting it.
	/// </summary>
	RewardFeedbackManager.ERewardType rewardType;

	float slideDuration = 0.5f;

	public void Init(string text, RewardFeedbackManager.ERewardType _rewardType)
	{
		if(_rewardType == RewardFeedbackManager.ERewardType.Challenge)
		{
			// Once the label is destroyed, Unity's equality makes it compare equal to null, which
			// is why InitToMiddle checks it first.
			NGUITools.Destroy(rewardLabel.gameObject);
			ChallengesManager.instance.AddChallengeDescription(challengeContainer, 
			                                                   ChallengesManager.instance.GetChallenge(int.Parse(text)),
			                                                   1480f,
			                                                   Tweakables.challengesFontSize,
			                                                   true,
															   SOLRALIOLabelFormat.SpecialSOLRALIOFormat.GradientWithShadow); 
		}
		else
			rewardLabel.text = text;

		if(_rewardType != RewardFeedbackManager.ERewardType.LostCrown)
			NGUITools.Destroy(crownSprite);

		panelObject.transform.localPosition = new Vector3(0f, -200f, 0f);
		UITweener tween = TweenPosition.Begin(panelObject,slideDuration,Vector3.zero );
		// The true flag makes the callback one-shot, so it is removed after it fires once.
		EventDelegate.Add(tween.onFinished,DidAppear,true);

		this.rewardType = _rewardType;
	}

	/// <summary>
	/// Skips the slide-in and starts straight at the hold phase, using the reward type stored by an
	/// earlier Init.
	/// </summary>
	public void InitToMiddle(string text)
	{
		if(rewardType == RewardFeedbackManager.ERewardType.Challenge)
		{
			if(rewardLabel != null)
				NGUITools.Destroy(rewardLabel.gameObject);
			ChallengesManager.instance.AddChallengeDescription(challengeContainer, 
			                                                   ChallengesManager.instance.GetChallenge(int.Parse(text)),
			                                                   1480f,
			                                                   Tweakables.challengesFontSize,
			                                                   true,
			                                                   SOLRALIOLabelFormat.SpecialSOLRALIOFormat.GradientWithShadow); 
		}
		else
			rewardLabel.text = text;

		// The target equals the resting position, so this tween moves nothing and only serves as a
		// timer for the hold duration.
		UITweener tween = TweenPosition.Begin(panelObject,Tweakables.rewardPanelStillDuration,Vector3.zero );
		EventDelegate.Add(tween.onFinished,DidStay,true);
	}

	void DidAppear()
	{
		UITweener tween = TweenPosition.Begin(panelObject,Tweakables.rewardPanelStillDuration,Vector3.zero );
		EventDelegate.Add(tween.onFinished,DidStay,true);

		// A None type plays no sound.
		if(rewardType == RewardFeedbackManager.ERewardType.Challenge)
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ChallengeChecked);
		else if(rewardType == RewardFeedbackManager.ERewardType.HiddenReward)
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.WinPaddos);
        else if(rewardType == RewardFeedbackManager.ERewardType.UnlockedAttack)
           SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ChallengeChecked);
        else if(rewardType == RewardFeedbackManager.ERewardType.LostCrown)
           SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.LostCrown);
	}

	void DidStay()
	{
		UITweener tween = TweenPosition.Begin(panelObject,slideDuration, new Vector3(0f, -200f, 0f));
		EventDelegate.Add(tween.onFinished,DidDisappear,true);
	}

	void DidDisappear()
	{
		// The manager is told before this object is destroyed, so it can launch the next queued
		// banner.
		RewardFeedbackManager.instance.OnRewardFeedbackEnded();
		NGUITools.Destroy(this.gameObject);
	}
}
