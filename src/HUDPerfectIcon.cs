/*
 * Pops the perfect icon when the perfect flow is lost: it scales to double size over 0.2 s, then
 * shrinks to almost nothing. Start subscribes to game events, which OnDestroy removes. A game
 * restart stops any scale tween and resets the scale to one. The icon is hidden when
 * SOLRALIOTutosManager says the score and combo streak should not be shown.
 */
using UnityEngine;

public class HUDPerfectIcon : MonoBehaviour
{
	private bool growing;
	
	private void Start()
	{
		GameEventManager.OnGameRestart += HandleOnGameRestart;
		GameEventManager.OnPerfectFlowLost += HandleOnPerfectFlowLost;
		HandleOnGameRestart();
		
		// Hide the perfect icon
		if (!SOLRALIOTutosManager.instance.ShouldScoreAndComboStreakBeDisplayed())
			NGUITools.SetActive(gameObject, false);
	}
	
	private void OnDestroy()
	{
		GameEventManager.OnGameRestart -= HandleOnGameRestart;
		GameEventManager.OnPerfectFlowLost -= HandleOnPerfectFlowLost;
		TweenScale tween = gameObject.GetComponent<TweenScale>();
		if (tween != null)
		{
			if (growing)
				EventDelegate.Remove(tween.onFinished, OnPerfectBig);
			tween.enabled = false;
		}
	}
	
	private void HandleOnGameRestart()
	{
		TweenScale tween = gameObject.GetComponent<TweenScale>();
		if (tween != null)
		{
			if (growing)
				EventDelegate.Remove(tween.onFinished, OnPerfectBig);
			tween.enabled = false;
		}
		transform.localScale = Vector3.one;
	}
	
	private void HandleOnPerfectFlowLost()
	{
		UITweener animComponent = TweenScale.Begin(gameObject, 0.2f, Vector3.one*2);
		animComponent.method = UITweener.Method.EaseOut;
		// A one-shot callback starts the shrink once the grow finishes.
		EventDelegate.Add(animComponent.onFinished, OnPerfectBig, true);

		if (SOLRALIOTutosManager.instance.ShouldScoreAndComboStreakBeDisplayed())
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.GuardBreaker);
	}
	
	private void OnPerfectBig()
	{
		UITweener animComponent = TweenScale.Begin(gameObject, 0.2f, Vector3.one*0.00001f);
		animComponent.method = UITweener.Method.EaseIn;
	}
}
