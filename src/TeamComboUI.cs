/*
 * Plays the team combo banners as chains of NGUI tweens: the intro on OnTeamComboBegin, and a
 * success or fail outro on OnTeamComboReadyToLaunchEndAnim. Each step registers the next as a
 * one-shot onFinished callback. The titles slide in from the screen edges, bounce apart and back,
 * and hold; then a transition sprite scales up and a flash fades out before the intro root is
 * hidden. Game events fire at fixed points: camera shake at the bounce, splash start with the
 * transition, and the animation-ended events as each flash begins.
 */
using UnityEngine;

public class TeamComboUI : MonoBehaviour 
{
	public GameObject beginningElements;

	public GameObject successElements;
	public GameObject failElements;

	public GameObject bLeftTitleSprite;
	public GameObject bRightTitleSprite;
	public GameObject bTransitionSprite;
	public GameObject bFlashSprite;
	public UISpriteAnimation bSplashAnim;

	public GameObject sTransitionSprite;
	public GameObject sFlashSprite;

	public GameObject fTransitionSprite;
	public GameObject fFlashSprite;

	/// <summary>
	/// Durations are in seconds; the bounce is split into two halves of 0.1 s, out and back.
	/// </summary>
	const float bTitleSlideDuration = 0.2f;
	const float bTitleBounceDuration = 0.2f;
	const float bWaitBeforeTransitionDuration = 0.5f;
	const float bTransitionSpriteScaleDuration = 0.4f;
	const float bFlashDuration = 0.2f;
	const float bTitleBounceDist = 50f;

	const float outTransitionScaleDuration = 0.4f;
	const float outFlashDuration = 0.2f;

	void Start () 
	{
		NGUITools.SetActive(beginningElements, false);
		NGUITools.SetActive(successElements, false);
		NGUITools.SetActive(failElements, false);

		GameEventManager.OnTeamComboBegin += LaunchBeginning;
		GameEventManager.OnTeamComboReadyToLaunchEndAnim += LaunchEnd;
	}

	void OnDestroy()
	{
		GameEventManager.OnTeamComboBegin -= LaunchBeginning;
		GameEventManager.OnTeamComboReadyToLaunchEndAnim -= LaunchEnd;
	}

	void Update()
	{
		// Hides the splash animation once it stops playing; OnBTitleSlideEnd re-activates it and
		// resets it for the next intro.
		if(bSplashAnim.gameObject.activeSelf && !bSplashAnim.isPlaying)
		{
			NGUITools.SetActive(bSplashAnim.gameObject, false);
		}
	}

	void LaunchBeginning()
	{
		NGUITools.SetActive(beginningElements, true);

		NGUITools.SetActive(bLeftTitleSprite, true);
		NGUITools.SetActive(bRightTitleSprite, true);
		// The titles start half a screen width left and right of center and tween to the origin.
		bLeftTitleSprite.transform.localPosition = new Vector3(-AdaptableUIElement.screenWidth/2, 0, 0);
		bRightTitleSprite.transform.localPosition = new Vector3(AdaptableUIElement.screenWidth/2, 0, 0);
		NGUITools.SetActive(bTransitionSprite, false);
		NGUITools.SetActive(bFlashSprite, false);
		NGUITools.SetActive(bSplashAnim.gameObject, false);

		UITweener tween = TweenPosition.Begin(bLeftTitleSprite, bTitleSlideDuration, Vector3.zero);
		tween.method = UITweener.Method.EaseIn;
		tween = TweenPosition.Begin(bRightTitleSprite, bTitleSlideDuration, Vector3.zero);
		tween.method = UITweener.Method.EaseIn;
		// Only the right title's tween carries the callback; both tweens share one duration. The
		// true flag makes the callback one-shot, so repeated launches don't stack handlers.
		EventDelegate.Add(tween.onFinished, OnBTitleSlideEnd, true);
	}

	void OnBTitleSlideEnd()
	{
		NGUITools.SetActive(bSplashAnim.gameObject, true);
		bSplashAnim.Reset();

		// Both titles move 50 units outward over 0.1 s; OnBTitleBounceMiddle then brings them back
		// to center over another 0.1 s.
		UITweener tween = TweenPosition.Begin(bLeftTitleSprite, bTitleBounceDuration / 2, new Vector3(-bTitleBounceDist, 0, 0));
		tween.method = UITweener.Method.EaseOut;
		EventDelegate.Add(tween.onFinished, OnBTitleBounceMiddle, true);
		tween = TweenPosition.Begin(bRightTitleSprite, bTitleBounceDuration/2, new Vector3(bTitleBounceDist, 0, 0));
		tween.method = UITweener.Method.EaseOut;

		GameEventManager.CameraShake(0);
	}

	void OnBTitleBounceMiddle()
	{
		UITweener tween = TweenPosition.Begin(bLeftTitleSprite, bTitleBounceDuration/2, Vector3.zero);
		tween.method = UITweener.Method.EaseIn;
		tween = TweenPosition.Begin(bRightTitleSprite, bTitleBounceDuration/2, Vector3.zero);
		tween.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tween.onFinished, OnBTitleBounceEnd, true);

	}

	void OnBTitleBounceEnd()
	{
		// A tween from zero to zero on the left title serves as a 0.5 s wait before the
		// transition.
		UITweener tween = TweenPosition.Begin(bLeftTitleSprite, bWaitBeforeTransitionDuration, Vector3.zero);
		((TweenPosition)tween).from = Vector3.zero;
		EventDelegate.Add(tween.onFinished, OnBWaitBeforeTransitionEnd, true);
	}

	void OnBWaitBeforeTransitionEnd()
	{
		NGUITools.SetActive(bTransitionSprite, true);
		// Starts at a tiny scale and grows to 3x over 0.4 s.
		bTransitionSprite.transform.localScale = Vector3.one * 0.00001f;
		UITweener tween = TweenScale.Begin(bTransitionSprite, bTransitionSpriteScaleDuration, Vector3.one * 3f);
		tween.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tween.onFinished, OnBTransitionScaleEnd, true);

		GameEventManager.TurtlePowerSplashStart();
	}

	void OnBTransitionScaleEnd()
	{
		NGUITools.SetActive(bFlashSprite, true);
		NGUITools.SetActive(bLeftTitleSprite, false);
		NGUITools.SetActive(bRightTitleSprite, false);
		NGUITools.SetActive(bTransitionSprite, false);
		// Alpha is reset to 1 before the fade to 0, since the previous fade leaves it at 0.
		bFlashSprite.GetComponent<UISprite>().alpha = 1f;
		UITweener tween = TweenAlpha.Begin(bFlashSprite, bFlashDuration, 0f);
		EventDelegate.Add(tween.onFinished, OnBFlashEnd, true);

		GameEventManager.TeamComboUIIntroAnimationEnded();
	}

	void OnBFlashEnd()
	{
		NGUITools.SetActive(beginningElements, false);
	}

	/// <summary>
	/// The success and fail branches mirror each other with their own sound and sprites. Each
	/// scale-end handler signals that the end animation has ended when its flash starts, not when
	/// the flash finishes.
	/// </summary>
	void LaunchEnd(bool success)
	{
		if(success)
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.TurtlePowerSuccess);
			NGUITools.SetActive(successElements, true);
			NGUITools.SetActive(sTransitionSprite, true);
			NGUITools.SetActive(sFlashSprite, false);
			sTransitionSprite.transform.localScale = Vector3.one * 0.0001f;
			UITweener tween = TweenScale.Begin(sTransitionSprite, outTransitionScaleDuration, Vector3.one * 3f);
			tween.method = UITweener.Method.EaseIn;
			EventDelegate.Add(tween.onFinished, OnSScaleEnd, true);
		}
		else
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.TurtlePowerFailure);
			NGUITools.SetActive(failElements, true);
			NGUITools.SetActive(fTransitionSprite, true);
			NGUITools.SetActive(fFlashSprite, false);
			fTransitionSprite.transform.localScale = Vector3.one * 0.0001f;
			UITweener tween = TweenScale.Begin(fTransitionSprite, outTransitionScaleDuration, Vector3.one * 3f);
			tween.method = UITweener.Method.EaseIn;
			EventDelegate.Add(tween.onFinished, OnFScaleEnd, true);
		}
	}

	void OnSScaleEnd()
	{
		NGUITools.SetActive(sTransitionSprite, false);
		NGUITools.SetActive(sFlashSprite, true);
		sFlashSprite.GetComponent<UISprite>().alpha = 1f;
		UITweener tween = TweenAlpha.Begin(sFlashSprite, outFlashDuration, 0f);
		tween.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tween.onFinished, OnSFlashEnd, true);

		GameEventManager.TeamComboUIEndAnimationEnded();
	}

	void OnSFlashEnd()
	{
		NGUITools.SetActive(successElements, false);
	}

	void OnFScaleEnd()
	{
		NGUITools.SetActive(fTransitionSprite, false);
		NGUITools.SetActive(fFlashSprite, true);
		fFlashSprite.GetComponent<UISprite>().alpha = 1f;
		UITweener tween = TweenAlpha.Begin(fFlashSprite, outFlashDuration, 0f);
		tween.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tween.onFinished, OnFFlashEnd, true);

		GameEventManager.TeamComboUIEndAnimationEnded();
	}

	void OnFFlashEnd()
	{
		NGUITools.SetActive(failElements, false);
	}
}
