/*
 * Manages a pop-up action button. Init collapses it to a near-zero scale, and Open pops it in with
 * an elastic tween and a sound. Allow and Disallow switch between the animated and grey looks and
 * turn the collider on or off. OnUse plays flash and ripple effects, notifies the HUD manager and
 * schedules removal. One second later, Update bounces the button to 1.3x and then shrinks it. The
 * hiding flag blocks Disallow, Close and repeated OnUse until that shrink finishes.
 */
using UnityEngine;

public class HUDSuperButton : MonoBehaviour {
	
	public BoxCollider buttonCollider;
	
	public UISprite flashSprite;
	public UISprite buttonSprite;
	
	public UISprite buttonEffectSprite;
	
	private bool hiding = false;
	private float removeCounter = -1;
	
	private float openTransitionDuration = 0.3f;
	private float closeBounceDuration = 0.2f;
	private float closeDuration = 0.2f;
	
	private float timeBeforeCloseAfterUse = 1.0f;
	private float closedScale = 0.000001f;
	
	private float maxClosingScale = 1.3f;
	
	public void Init ()
	{
		flashSprite.alpha = 0.0f;
		buttonEffectSprite.alpha = 0.0f;
		
		transform.localScale = Vector3.one * closedScale;
		
		hiding = false;
	}
	
	public void Open()
	{
		TweenScale tweenScale = TweenScale.Begin(gameObject, openTransitionDuration, Vector3.one);
		tweenScale.method = UITweener.Method.ElasticIn;
		
		SoundManager.TriggerMenuSound( SoundManager.MenuSoundEvent.TurtlePowerButtonPop);
	}
	
	public void Allow()
	{
		buttonSprite.spriteName = "bt_team_00";
		buttonSprite.GetComponent<UISpriteAnimation>().enabled = true;
		buttonSprite.GetComponent<UISpriteAnimation>().Reset();
		buttonCollider.enabled = true;
	}
	
	public void Disallow()
	{
		if (!hiding)
		{
			buttonSprite.GetComponent<UISpriteAnimation>().enabled = false;
			buttonSprite.spriteName = "bt_team_grey";
			buttonCollider.enabled = false;
		}
	}
	
	public void OnUse()
	{
		if (!hiding)
		{
			flashSprite.alpha = 0.8f;
			TweenAlpha.Begin(flashSprite.gameObject, 0.2f, 0.0f);
			
			buttonEffectSprite.alpha = 1.0f;
			buttonEffectSprite.transform.localScale = Vector3.one;
			TweenAlpha.Begin(buttonEffectSprite.gameObject, 0.5f, 0.0f);
			TweenScale.Begin(buttonEffectSprite.gameObject, 0.5f, Vector3.one * 2);
			
			
			HUDManager.GetInstance().OnSuperMove();
			
			// Real time is unaffected by Time.timeScale, so the one-second delay runs the same in
			// slow motion.
			removeCounter = Time.realtimeSinceStartup + timeBeforeCloseAfterUse;
			
			// The collider is disabled at once so a second tap cannot register before hiding
			// completes.
			buttonCollider.enabled = false;
			
			hiding = true;
		}
	}
	
	public void Close()
	{
		if (!hiding)
		{
			Disallow();
			TweenScale tweenScale = TweenScale.Begin(gameObject, closeDuration, Vector3.one * closedScale);
			tweenScale.method = UITweener.Method.EaseOut;
		}
	}
	
	void Update()
	{
		// A removeCounter of -1 means nothing is scheduled. It is reset before tweening so the
		// bounce starts only once.
		if (removeCounter >= 0 && Time.realtimeSinceStartup > removeCounter)
    	{
        	removeCounter = -1;

			TweenScale tweenScale = TweenScale.Begin(gameObject, closeBounceDuration, Vector3.one * maxClosingScale);
			tweenScale.method = UITweener.Method.EaseOut;
			// The callback is added as one-shot, so it runs for this tween only. The chain
			// continues with a shrink in OnRemoveBounceEnd.
			EventDelegate.Add(tweenScale.onFinished, OnRemoveBounceEnd, true);
       }
	}
	
	public void OnRemoveBounceEnd()
	{
		TweenScale tweenScale = TweenScale.Begin(gameObject, closeDuration, Vector3.one * closedScale);
		tweenScale.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tweenScale.onFinished, OnRemoveEnd, true);
	}
	
	public void OnRemoveEnd()
	{
		// Hiding is cleared only after the final shrink, which re-enables Disallow, Close and
		// OnUse.
		hiding = false;
	}
}
