/*
 * Shows a challenge reward panel as a chain of three tweens. It slides up from hiddenYPanel to the
 * origin over slideDuration, stays for Tweakables.rewardPanelStillDuration while a sound plays,
 * slides back down, and then destroys its own game object. Each step is started from the previous
 * tween's finish callback, which is registered as one-shot.
 */
using UnityEngine;

public class SOLRALIORewardFeedbackPanel : MonoBehaviour
{
	public SOLRALIOChallengeItem challengeItem;
	public GameObject feedbackPanel;
	private float hiddenYPanel = -260f;
	private float slideDuration = 0.5f;
	
	public void Launch(Challenge challenge)
	{
		// Initialize item
		challengeItem.Init(challenge,false);
		
		// Initial position
		feedbackPanel.transform.localPosition = new Vector3(0f,hiddenYPanel,0f);
		
		// Re-position item
		UITweener tween = TweenPosition.Begin(feedbackPanel, slideDuration, Vector3.zero);
		EventDelegate.Add(tween.onFinished, DidAppear, true);
	}
	
	private void DidAppear()
	{
		// Tweening to the position the panel already holds works as a timer for the still phase.
		UITweener tween = TweenPosition.Begin(feedbackPanel, Tweakables.rewardPanelStillDuration, Vector3.zero);
		EventDelegate.Add(tween.onFinished, DidStay, true);
		
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ChallengeChecked);
	}

	private void DidStay()
	{
		UITweener tween = TweenPosition.Begin(feedbackPanel, slideDuration, new Vector3(0f,hiddenYPanel,0f));
		EventDelegate.Add(tween.onFinished, DidDisappear, true);
	}

	private void DidDisappear()
	{
		NGUITools.Destroy(this.gameObject);
	}
}
