/*
 * Animates one medal thumb: Init hides the earned medal, EarnMedal plays a two-stage scale and
 * rotation into place only once, tracked by state, and SkipToEnd cuts any stage short to the final
 * pose.
 */
using UnityEngine;


public class SOLRALIOVictoryScreenStoryScoreThumb : MonoBehaviour
{
	private enum MedalState
	{
		Default,
		Appearing,
		ScalingMedalUp,
		Ended
	}

	public UISprite alreadyHaveThumbSprite;

	public UISprite earnMedal;

	private float firstScaleDuration = 0.5f;

	private float secondScaleDuration = 0.05f;

	public HUDParticlesSystem particles;

	/// <summary>
	/// Only Default lets EarnMedal start; the tween callbacks move it through Appearing and
	/// ScalingMedalUp to Ended.
	/// </summary>
	private SOLRALIOVictoryScreenStoryScoreThumb.MedalState state;

	private UITweener medalTweener;

	public void Init(bool alreadyHave)
	{
		// The already-owned mark stays visible only when the former best reached this medal.
		if (!alreadyHave)
		{
			this.alreadyHaveThumbSprite.alpha = 0f;
		}
		// Near-zero scale keeps the medal hidden until earned.
		this.earnMedal.transform.localScale = new Vector3(1E-05f, 1E-05f, 1f);
	}

	public bool EarnMedal()
	{
		// Medal starts at 1.5 scale, transparent and tilted -65°, then over 0.5 s shrinks to 0.7
		// and turns to 20° while fading in within 0.125 s; OnFirstScaleEnded follows.
		if (this.state == SOLRALIOVictoryScreenStoryScoreThumb.MedalState.Default)
		{
			this.earnMedal.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			this.earnMedal.alpha = 0f;
			this.medalTweener = TweenScale.Begin(this.earnMedal.gameObject, this.firstScaleDuration, Vector3.one * 0.7f);
			this.medalTweener.method = UITweener.Method.EaseIn;
			EventDelegate.Add(this.medalTweener.onFinished, new EventDelegate.Callback(this.OnFirstScaleEnded), true);
			TweenAlpha.Begin(this.earnMedal.gameObject, this.firstScaleDuration / 4f, 1f);
			this.earnMedal.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -65f));
			TweenRotation tweenRotation = TweenRotation.Begin(this.earnMedal.gameObject, this.firstScaleDuration, Quaternion.Euler(new Vector3(0f, 0f, 20f)));
			tweenRotation.method = UITweener.Method.EaseIn;
			this.particles.Launch();
			this.state = SOLRALIOVictoryScreenStoryScoreThumb.MedalState.Appearing;
			// True only on the first call, so the panel plays the medal sound once.
			return true;
		}
		return false;
	}

	public void OnFirstScaleEnded()
	{
		this.medalTweener.enabled = false;
		// Snaps to full size and upright in 0.05 s.
		this.medalTweener = TweenScale.Begin(this.earnMedal.gameObject, this.secondScaleDuration, Vector3.one);
		EventDelegate.Add(this.medalTweener.onFinished, new EventDelegate.Callback(this.OnSecondScaleEnded), true);
		TweenRotation.Begin(this.earnMedal.gameObject, this.secondScaleDuration, Quaternion.Euler(Vector3.zero));
		this.state = SOLRALIOVictoryScreenStoryScoreThumb.MedalState.ScalingMedalUp;
	}

	public void OnSecondScaleEnded()
	{
		this.medalTweener.enabled = false;
		this.state = SOLRALIOVictoryScreenStoryScoreThumb.MedalState.Ended;
	}

	public void SkipToEnd()
	{
		// Detaches the callback pending for the current stage so it cannot continue the animation
		// after the pose is forced.
		switch (this.state)
		{
		case SOLRALIOVictoryScreenStoryScoreThumb.MedalState.Appearing:
			EventDelegate.Remove(this.medalTweener.onFinished, new EventDelegate.Callback(this.OnFirstScaleEnded));
			this.medalTweener.enabled = false;
			break;
		case SOLRALIOVictoryScreenStoryScoreThumb.MedalState.ScalingMedalUp:
			EventDelegate.Remove(this.medalTweener.onFinished, new EventDelegate.Callback(this.OnSecondScaleEnded));
			this.medalTweener.enabled = false;
			break;
		}
		TweenRotation rotationTween = this.earnMedal.gameObject.GetComponent<TweenRotation>();
		if (rotationTween != null)
		{
			rotationTween.enabled = false;
		}
		this.earnMedal.transform.localScale = new Vector3(1f, 1f, 1f);
		this.earnMedal.alpha = 1f;
		this.earnMedal.transform.localRotation = Quaternion.Euler(Vector3.zero);
		// Ended also blocks later EarnMedal calls, even if the medal never animated.
		this.state = SOLRALIOVictoryScreenStoryScoreThumb.MedalState.Ended;
	}
}
