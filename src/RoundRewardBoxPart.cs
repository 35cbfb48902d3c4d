/*
 * One breakable piece of the reward box. Damage appends "b" to its sprite name when the piece is
 * flagged as damageable. Explode shows a white overlay and sends the piece to destination; once
 * the overlay has faded out, the normal sprite fades too.
 */
using UnityEngine;

public class RoundRewardBoxPart : MonoBehaviour
{
	public UISprite normalSprite;
	public UISprite whiteSprite;
	public Vector3 destination;
	public bool damagedState = false;

	private float travelDuration = 0.4f;
	private float whiteDuration = 0.19f;

	public void Damage()
	{
		if(damagedState)
		{
			// Each call appends another "b", so two calls turn the name into name + "bb".
			normalSprite.spriteName = normalSprite.spriteName + "b";
		}
	}

	public void Explode()
	{
		whiteSprite.alpha = 1.0f;
		UITweener tweener = TweenPosition.Begin(gameObject, travelDuration, destination);
		tweener.method = UITweener.Method.EaseOut;
		UITweener whiteTween = TweenAlpha.Begin(whiteSprite.gameObject, whiteDuration, 0.0f);
		whiteTween.method = UITweener.Method.EaseIn;
		// The normal sprite starts fading only after the white overlay is gone, about 0.38 seconds
		// in total, close to the 0.4 second flight.
		EventDelegate.Add(whiteTween.onFinished, OnWhitePartDisappeared, true);
	}

	private void OnWhitePartDisappeared()
	{
		UITweener tweener = TweenAlpha.Begin(normalSprite.gameObject, whiteDuration, 0.0f);
		tweener.method = UITweener.Method.EaseOut;
	}
}
