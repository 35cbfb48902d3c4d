/*
 * Shows a combo timer made of a background, a fill that grows across 1480 px as real time passes,
 * and five window sprites marking input intervals. The state field ties the calls together. Show
 * fades the background in and sets Waiting. Launch places the windows and starts Counting.
 * OnSuccess and OnFail recolor the bar and return to Waiting, success going through ShowingSuccess
 * first. Hide fades everything out, and OnHidden then deactivates the object. Each transition
 * cancels the pending tween callback of the state it interrupts, so a late OnHidden or
 * OnSuccessShown cannot override the new state.
 */
using UnityEngine;

using System.Collections.Generic;


public class HudSuperTimeBar : MonoBehaviour {
	
	private enum EHudSuperTimeBarState
	{
		Waiting,
		Counting,
		ShowingSuccess,
		ShowingFail,
		Hiding,
		Hidden
	}
	
	public UISprite bgSprite;
	public UISprite fillSprite;
	public UISprite windowSprite;
	
	private EHudSuperTimeBarState state;
	
	private float totalDuration;
	private float currentTimer;
	
	
	
	
	
	
	
	
	/// <summary>
	/// Fill and window positions map linearly onto this width, so a window starting at 1 s of a 4 s
	/// bar sits at 370 px.
	/// </summary>
	private float totalFillWidth = 1480;
	
	
	
	private float alphaTweensDuration = 0.1f;
	
	private Color bgNormalColor = new Color(0.37f, 0.22f, 0.13f, 0.69f);
	private Color bgFailColor = Color.red;
	private Color bgSuccessColor = new Color(0.0f, 0.79f, 0.11f, 1.0f);
	
	private Color fillNormalColor = new Color(0.0f, 0.79f, 0.11f, 1.0f);
	private Color fillFailColor = new Color(0.0f, 0.21f, 0.03f, 1.0f);
	
	
	List<UISprite> windowList;
	

	/// <summary>
	/// Builds the window pool from the scene's window sprite plus four clones parented here, five
	/// in all. Launch takes one window per interval from this list by index.
	/// </summary>
	void Start()
	{
		windowList = new List<UISprite>();
		windowList.Add(windowSprite);
		
		for (int i = 0; i < 4; i++)
		{
			UISprite newWindow = (UISprite) Instantiate(windowSprite);
			newWindow.transform.parent = transform;
			windowList.Add(newWindow);
		}
	}
	
	public void Show()
	{
		// Removing Hide's callback stops a fade that is already running from deactivating the bar
		// after it has been shown again.
		if (state == EHudSuperTimeBarState.Hiding && bgSprite.GetComponent<TweenAlpha>() != null)
		{
			//we're currently hiding, remove the listener
			EventDelegate.Remove(bgSprite.GetComponent<TweenAlpha>().onFinished, OnHidden);
		}
		else if (state == EHudSuperTimeBarState.ShowingSuccess && bgSprite.GetComponent<TweenColor>() != null)
		{
			// Stopping the success colour tween and removing its callback stops OnSuccessShown
			// from starting another colour tween after Show.
			bgSprite.GetComponent<TweenColor>().enabled = false;
			EventDelegate.Remove(bgSprite.GetComponent<TweenColor>().onFinished, OnSuccessShown);
		}
		
		
		// The background starts at alpha 0, and a colour tween toward bgNormalColor, whose alpha
		// is 0.69, fades it in.
		bgSprite.color = bgNormalColor;
		bgSprite.alpha = 0.0f;
		TweenColor.Begin(bgSprite.gameObject, alphaTweensDuration, bgNormalColor);
		
		// Any running fade is disabled before the alpha is zeroed, so a leftover tween cannot
		// change it afterwards.
		StopAlphaTweener(fillSprite);
		fillSprite.alpha = 0.0f;
		
		foreach (UISprite window in windowList)
		{
			StopAlphaTweener(window);
			window.alpha = 0.0f;
		}
		
		state = EHudSuperTimeBarState.Waiting;
	}
	
	public void Hide(bool immediately = false)
	{
		//already hiding or hidden, return
		if (state == EHudSuperTimeBarState.Hiding || state == EHudSuperTimeBarState.Hidden)
		{
			return;
		}
		
		//on va toujours caller le TweenAlpha.begin sur bgSprite.gameObject
		//s'il y a deja un tween il sera detruit
		//On va donc juste pb detruire le onFinished du tween successColor
		if (state == EHudSuperTimeBarState.ShowingSuccess && bgSprite.GetComponent<TweenColor>() != null)
		{
			bgSprite.GetComponent<TweenColor>().enabled = false;
			EventDelegate.Remove(bgSprite.GetComponent<TweenColor>().onFinished, OnSuccessShown);
		}
		
		// Only the background tween carries the OnHidden callback. With immediately set, a 0.01 s
		// tween is used instead of a direct alpha change, so the same state path runs either way.
		UITweener tween = TweenAlpha.Begin(bgSprite.gameObject, immediately ? 0.01f : alphaTweensDuration, 0.0f);
		TweenAlpha.Begin(fillSprite.gameObject, immediately ? 0.01f : alphaTweensDuration, 0.0f);
		
		// windowList is created in Start, so it can be null if Hide runs before Start.
		if (windowList != null)
		{
			foreach (UISprite window in windowList)
			{
				TweenAlpha.Begin(window.gameObject, immediately ? 0.01f : alphaTweensDuration, 0.0f);
			}
		}
		
		state = EHudSuperTimeBarState.Hiding;
		
		EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(this.OnHidden), true);
	}
	
	private void OnHidden()
	{
		// If Show ran after Hide, the state is no longer Hiding and this callback does nothing.
		if (state == EHudSuperTimeBarState.Hiding)
		{
			bgSprite.alpha = 0.0f;
			fillSprite.alpha = 0.0f;
			
			foreach (UISprite window in windowList)
			{
				window.alpha = 0.0f;
			}
			
			state = EHudSuperTimeBarState.Hidden;
			NGUITools.SetActive(gameObject, false);
		}
	}
	
	/// <summary>
	/// Needs a positive totalDuration and one pooled window per interval. Window x is 1480 *
	/// timeStart / total and width is 1480 * timeDuration / total, so a start of 0.5 and duration
	/// of 1 in a total of 4 give x 185 and width 370.
	/// </summary>
	public void Launch(float _totalDuration, List<TeamComboInputInterval> usedInputIntervalList)
	{
		totalDuration = _totalDuration;
		
		StopAlphaTweener(fillSprite);
		fillSprite.color = fillNormalColor;
		fillSprite.width = 0;
		fillSprite.alpha = 1.0f;
		
		for (int windowId = 0; windowId < usedInputIntervalList.Count; windowId++)
		{
			TeamComboInputInterval interval = usedInputIntervalList[windowId];
			UISprite window = windowList[windowId];
			
			window.transform.localPosition = new Vector3(totalFillWidth * interval.timeStart / totalDuration, 0.0f, 0.0f);
			window.width = (int)(totalFillWidth * interval.timeDuration / totalDuration);
			window.height = windowSprite.height;
			
			TweenAlpha.Begin(window.gameObject, alphaTweensDuration, 1.0f);
		}
		
		state = EHudSuperTimeBarState.Counting;
		currentTimer = 0.0f;
	}
	
	void Update ()
	{
		if (state == EHudSuperTimeBarState.Counting)
		{
			// The timer advances only in these two menu states, so it pauses elsewhere.
			if (GUIManager.GetInstance().menuState == GUIManager.MenuState.GameRunning || GUIManager.GetInstance().menuState == GUIManager.MenuState.TempBeforeTuto)
			{
				if (Time.timeScale != 0.0f)
				{
					// Dividing deltaTime by timeScale gives unscaled seconds, so the bar follows
					// real time during slow motion. A timeScale of 0 is skipped to avoid dividing
					// by zero, which pauses the bar.
					currentTimer += Time.deltaTime / Time.timeScale;
					fillSprite.width = (int)(totalFillWidth * currentTimer / totalDuration);
				}
			}
		}
	}
	
	/// <summary>
	/// Fades out the fill and windows and turns the background green. When that tween finishes,
	/// OnSuccessShown fades the background back to normal and returns to Waiting.
	/// </summary>
	public void OnSuccess()
	{
		TweenAlpha.Begin(fillSprite.gameObject, alphaTweensDuration, 0.0f);
		
		foreach (UISprite window in windowList)
		{
			TweenAlpha.Begin(window.gameObject, alphaTweensDuration, 0.0f);
		}
		
		//if we're showing success, cancel the TweenColor
		if (state == EHudSuperTimeBarState.ShowingSuccess && bgSprite.GetComponent<TweenColor>() != null)
		{
			bgSprite.GetComponent<TweenColor>().enabled = false;
			EventDelegate.Remove(bgSprite.GetComponent<TweenColor>().onFinished, OnSuccessShown);
		}
		
		UITweener tween = TweenColor.Begin(bgSprite.gameObject, alphaTweensDuration, bgSuccessColor);
		
		EventDelegate.Add(tween.onFinished, new EventDelegate.Callback(this.OnSuccessShown), true);
		state = EHudSuperTimeBarState.ShowingSuccess;
	}
	
	private void OnSuccessShown()
	{
		// The guard keeps a callback that arrives after a later transition from resetting the
		// colour.
		if (state == EHudSuperTimeBarState.ShowingSuccess)
		{
			TweenColor.Begin(bgSprite.gameObject, alphaTweensDuration, bgNormalColor);
			state = EHudSuperTimeBarState.Waiting;
		}
	}
	
	public void OnFail()
	{
		//if we're showing success, cancel the success TweenColor, we're replacing it with a failTween
		if (state == EHudSuperTimeBarState.ShowingSuccess && bgSprite.GetComponent<TweenColor>() != null)
		{
			bgSprite.GetComponent<TweenColor>().enabled = false;
			EventDelegate.Remove(bgSprite.GetComponent<TweenColor>().onFinished, OnSuccessShown);
		}
		
		// On failure the fill turns dark green and the background red, and the state returns to
		// Waiting at once with no completion callback.
		TweenColor.Begin(fillSprite.gameObject, alphaTweensDuration, fillFailColor);
		TweenColor.Begin(bgSprite.gameObject, alphaTweensDuration, bgFailColor);
		state = EHudSuperTimeBarState.Waiting;
	}
	
	/// <summary>
	/// Disabling an existing TweenAlpha freezes it, so an alpha set right afterwards is kept.
	/// </summary>
	private void StopAlphaTweener(UISprite target)
	{
		if (target.gameObject.GetComponent<TweenAlpha>() != null)
		{
			target.gameObject.GetComponent<TweenAlpha>().enabled = false;
		}
	}
}
