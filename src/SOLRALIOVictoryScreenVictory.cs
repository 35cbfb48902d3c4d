/*
 * Plays the opening victory sprite pop: it scales from 0.001 up to 1.3 over 0.2 s, eases back to 1
 * over 0.1 s, and then tells the manager that the first screen has appeared. This panel has no
 * buttons.
 */
using UnityEngine;

public class SOLRALIOVictoryScreenVictory : SOLRALIOVictoryScreenPanel
{
	public UISprite victorySprite;
	
	public override void Init(SOLRALIOVictoryScreen _manager, bool _lastScreen)
	{
		base.Init (_manager, _lastScreen);
	}

	public override void Begin()
	{
		NGUITools.SetActive(gameObject, true);
		base.Begin();

		victorySprite.transform.localScale = Vector3.one * 0.001f;

		TweenScale tween = TweenScale.Begin(victorySprite.gameObject, 0.2f, Vector3.one * 1.3f);
		tween.method = UITweener.Method.EaseOut;
		EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(OnBigSprite), true);

		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.VictorySprite);
	}

	public void OnBigSprite()
	{
		TweenScale oldTween = victorySprite.gameObject.GetComponent<TweenScale>();
		// The finished overshoot tween is disabled before the settle tween is started.
		oldTween.enabled = false;

		TweenScale tween = TweenScale.Begin(victorySprite.gameObject, 0.1f, Vector3.one);
		tween.method = UITweener.Method.EaseIn;
		EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(OnNormalSprite), true);
	}

	public void OnNormalSprite()
	{
		// The manager is told only after both scale tweens have finished.
		manager.OnFirstScreenDidAppear();
	}

	protected override bool ShouldHaveButtons()
	{
		return false;
	}
}
