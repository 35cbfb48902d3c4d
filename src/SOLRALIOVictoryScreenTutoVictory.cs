/*
 * Shows the tutorial victory panel with the same opening as the score panel: title, content
 * slide-in, splinter slide. After the splinter arrives it ends, plays an audio event chosen by the
 * tutorial level and pops the buttons. Each tween or title callback calls BeginNextState to
 * advance one step, and Update provides the two-frame start.
 */
using UnityEngine;

public class SOLRALIOVictoryScreenTutoVictory : SOLRALIOVictoryScreenScorePanel
{
	public enum EMedalCompletionState
	{
		start,
		readyToBegin,
		begin,
		showingTitle,
		movingTitle,
		movingSplinter,
		ended
	}

	public StoryScoreTitle title;
	public GameObject popUpContent;
	public UILabel levelLabel;
	public GameObject splinter;

	[HideInInspector]
	public EMedalCompletionState state;

	private int level;
	private Vector3 contentStartPosition = new Vector3(0, -1400, 0);
	private Vector3 contentEndPosition = new Vector3(0, 0, 0);

	public void Init(SOLRALIOVictoryScreen _manager, bool _lastScreen, int _level)
	{
		Time.timeScale = 1;

		buttonsHeight = -524;
		
		level = _level;
		
		state = EMedalCompletionState.start;
		
		splinter.transform.localPosition = new Vector3(-AdaptableUIElement.screenWidth / 2, 0, 0);

		popUpContent.transform.localPosition = contentStartPosition;

		// The label key is built from the level, for example level 2 reads tuto_victory_2.
		levelLabel.text = Localization.Get("tuto_victory_" + level.ToString());
		
		title.Init(this);

		base.Init(_manager, _lastScreen);
	}

	public override void Begin()
	{
		state = EMedalCompletionState.readyToBegin;
		
		base.Begin();
	}

	/*end/begin*/
	
	private void BeginNextState()
	{
		BeginNextState(-1);
	}

	private void BeginNextState(long specificStartValue)
	{
		// Each case starts one animation; its callback comes back here for the next one, until
		// movingSplinter ends the panel.
		switch(state)
		{
		case EMedalCompletionState.begin:
			title.Begin();
			state = EMedalCompletionState.showingTitle;
			break;

		case EMedalCompletionState.showingTitle:
			TweenPosition tweenPosition = TweenPosition.Begin(popUpContent, 0.5f, contentEndPosition);
			tweenPosition.method = UITweener.Method.EaseIn;
			EventDelegate.Add(tweenPosition.onFinished, new EventDelegate.Callback(OnPopUpContentShown), true);
			state = EMedalCompletionState.movingTitle;
			break;

		case EMedalCompletionState.movingTitle:

			GameEventManager.PlayMusic(SoundManager.MusicType.Menu);

			state = EMedalCompletionState.movingSplinter;
			TweenPosition tweenSplinter = TweenPosition.Begin(splinter, 0.5f, Vector3.zero);
			tweenSplinter.method = UITweener.Method.EaseOut;
			EventDelegate.Add(tweenSplinter.onFinished, new EventDelegate.Callback(OnSplinterMoved), true);
			break;

		case EMedalCompletionState.movingSplinter:
			End();
			break;
		}
	}
	
	/*mam title load callback*/
	public override void OnTitleReadyToGo()
	{
		BeginNextState();
	}

	private void OnPopUpContentShown()
	{
		BeginNextState();
	}
	
	private void OnSplinterMoved()
	{
		BeginNextState();
	}

	/*update*/
	
	private void Update()
	{
		if(state == EMedalCompletionState.begin)
		{
			BeginNextState();
		}
		else if(state == EMedalCompletionState.readyToBegin)
		{
			// readyToBegin becomes begin one frame after Begin, and the following frame starts the
			// title.
			state = EMedalCompletionState.begin;

		}
	}
	
	private void End()
	{
		state = EMedalCompletionState.ended;

		// Only levels 1 to 4 play an audio event; any other level pops the buttons silently.
		switch(level)
		{
		case 1:
			GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.endLevelBasics);
			break;
		case 2:
			GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.endLevelGuardBreak);
			break;
		case 3:
			GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.endLevelTurtlePower);
			break;
		case 4:
			GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.endLevelAirAttack);
			break;
		}

		PopButtons(false);
	}

	/// <summary>
	/// Empty, so taps cannot skip this panel.
	/// </summary>
	public override void OnTap()
	{
	}

	protected override GameObject GetButtonsRoot()
	{
		return popUpContent;
	}
}
