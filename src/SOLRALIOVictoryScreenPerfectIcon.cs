/*
 * Shows the perfect-round icon. Init sets a faint backdrop if the icon is already earned and hides
 * the icon. PlayPerfect scales the icon in from three times its size, and once that ends the owner
 * is notified and Update loops a short sprite animation.
 */
using UnityEngine;

public class SOLRALIOVictoryScreenPerfectIcon : MonoBehaviour 
{
	public UISprite alreadyHaveSprite;
	public UISprite iconSprite;

	private SOLRALIOVictoryScreenScorePanel owner;

	private float scaleDuration = 0.5f;
	private float frameDuration = 0.05f;
	private float restDuration = 1.5f;

	private bool isPlayingAnim = false;
	private int currentFrame;
	private float frameTimer = -1;

	public void Init(bool alreadyHave, SOLRALIOVictoryScreenScorePanel _owner)
	{
		owner = _owner;

		if (!alreadyHave)
		{
			alreadyHaveSprite.alpha = 0;
		}
		else
		{
			alreadyHaveSprite.alpha = 0.3f;
		}
		
		alreadyHaveSprite.width = 177;
		alreadyHaveSprite.height = 177;

		iconSprite.alpha = 0;
		iconSprite.width = 177;
		iconSprite.height = 177;
	}

	public void PlayPerfect()
	{
		if (!isPlayingAnim)
		{
			iconSprite.transform.localScale = Vector3.one * 3;
			iconSprite.alpha = 1;

			UITweener tweener = TweenScale.Begin(iconSprite.gameObject, scaleDuration, Vector3.one);
			tweener.method = UITweener.Method.EaseIn;
			EventDelegate.Add (tweener.onFinished, OnScaleEnd, true);
		}
	}

	void OnScaleEnd()
	{
		if (owner!=null) {
			owner.OnPerfectEnd();
		}
		// Set only here, so PlayPerfect and SkipToEnd do nothing once the loop is running.
		isPlayingAnim = true;
		frameTimer = restDuration;
	}

	public void SkipToEnd()
	{
		if (!isPlayingAnim)
		{
			// Removing OnScaleEnd from the tween keeps it from running again besides the direct
			// call below.
			if (iconSprite.gameObject.GetComponent<UITweener>() != null)
			{
				TweenScale tween = iconSprite.gameObject.GetComponent<TweenScale>();
				EventDelegate.Remove(tween.onFinished, OnScaleEnd);
				tween.enabled = false;
			}

			iconSprite.alpha = 1;
			iconSprite.transform.localScale = Vector3.one;
			OnScaleEnd();
		}
	}

	void Update()
	{
		if (isPlayingAnim)
		{
			frameTimer -= Time.deltaTime;

			// The first change comes after the 1.5 s rest. A cycle then shows Perfect01 to
			// Perfect06 at 0.05 s each, then Perfect00 for 1.5 s; the size is reset after each
			// sprite change.
			if (frameTimer < 0)
			{
				currentFrame ++;
				currentFrame = currentFrame%7;

				iconSprite.spriteName = "Perfect" + string.Format("{0:00}", currentFrame);
				iconSprite.width = 177;
				iconSprite.height = 177;

				if (currentFrame == 0)
				{
					frameTimer = restDuration;
				}
				else
				{
					frameTimer = frameDuration;
				}

			}

		}
	}
}
