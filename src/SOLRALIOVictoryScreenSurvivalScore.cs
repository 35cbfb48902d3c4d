/*
 * Runs the end-of-level survival score panel as a state machine: title, content slide-in, splinter
 * slide, score count-up, an optional perfect bonus, coin count-up, challenges pop-in, and then up
 * to three challenge items showing progress one after another. Each finished tween, label event,
 * challenge item event or title callback calls BeginNextState, which acts on the current state and
 * moves it one step forward. Update turns readyToBegin into begin, runs the screen shake and the
 * delayed perfect display. Once the content has started its splinter step, a tap or back press
 * calls SkipToEnd. SkipToEnd unhooks the pending callback, puts every element at its final value
 * and ends; after that, didSkipToEnd makes later BeginNextState calls do nothing.
 */
using UnityEngine;

public class SOLRALIOVictoryScreenSurvivalScore : SOLRALIOVictoryScreenScorePanel
{
	/// <summary>
	/// Steps in the order BeginNextState walks them; the perfect branch sends incrementingScore
	/// back to movingSplinter so that the score counts up a second time.
	/// </summary>
	public enum EMedalCompletionState
	{
		start,
		readyToBegin,
		begin,
		showingTitle,
		movingTitle,
		movingSplinter,
		incrementingScore,
		winningCoins,
		coins,
		showingChallenges,
		challenge1,
		challenge2,
		challenge3,
		ended
	}

	public StoryScoreTitle title;
	public GameObject popUpContent;
	public GameObject splinter;
	public GameObject challenges;
	public SOLRALIOChallengeItem survivalChallengeItem1;
	public SOLRALIOChallengeItem survivalChallengeItem2;
	public SOLRALIOChallengeItem survivalChallengeItem3;
	public SOLRALIOVictoryScreenLargePerfect largePerfect;
	public SOLRALIOVictoryScreenPerfectIcon perfectIcon;
	public UISprite flashSprite;
	public UILabel levelLabel;
	public UILabel allChallengesCompletedLabel;
	public IncrementingLabel scoreIncrementingLabel;
	public IncrementingLabel earnedCoins;
	public FlyingPaddos flyingPaddosChallenge1;
	public FlyingPaddos flyingPaddosChallenge2;
	public FlyingPaddos flyingPaddosChallenge3;

	public EMedalCompletionState state;

	/// <summary>
	/// A perfect bonus exists only when finalScore is greater than scoreWithoutPerfect; the score
	/// label first counts only up to scoreWithoutPerfect.
	/// </summary>
	private long scoreWithoutPerfect;
	private long finalScore;
	/// <summary>
	/// Set once so that the second pass through incrementingScore goes to coins instead of
	/// repeating the perfect.
	/// </summary>
	private bool hasAddedPerfect;
	/// <summary>
	/// Countdown before the large perfect appears; it only ticks while waitingForPerfect is true.
	/// </summary>
	private float stepTimer = -1;
	private bool waitingForPerfect;
	/// <summary>
	/// Negative means no shake; OnPerfectEnd sets it to shakeDuration and Update jitters the panel
	/// until it drops below zero.
	/// </summary>
	private float shakeTimer = -1;
	private float shakeDuration = 0.3f;
	private bool didSkipToEnd;
	
	/// <summary>
	/// Half of this (0.4 s) is the delay between the first count-up ending and the perfect
	/// appearing.
	/// </summary>
	private float stepDuration = 0.8f;

	/// <summary>
	/// The content starts 1400 units below and is tweened to the origin in the showingTitle step.
	/// </summary>
	private Vector3 contentStartPosition = new Vector3(0, -1400, 0);
	private Vector3 contentEndPosition = new Vector3(0, 0, 0);

	public void Init(SOLRALIOVictoryScreen _manager, bool _lastScreen, long _startScore, long _scoreWithoutPerfect, long _finalScore, int level)
	{
		Time.timeScale = 1;

		// buttonsHeight is set before base.Init.
		buttonsHeight = -560;

		scoreWithoutPerfect = _scoreWithoutPerfect;
		finalScore = _finalScore;

		state = EMedalCompletionState.start;

		// The splinter waits half a screen width to the left and is tweened to the origin when the
		// panel leaves movingTitle.
		splinter.transform.localPosition = new Vector3(-AdaptableUIElement.screenWidth / 2, 0, 0);

		perfectIcon.Init(false, this);

		// The count-up stops at scoreWithoutPerfect; OnPerfectEnd re-initialises it from
		// scoreWithoutPerfect to finalScore for the bonus part.
		scoreIncrementingLabel.Init(_startScore, scoreWithoutPerfect, string.Empty);
		int coinsGain = ScoreManager.GetInstance().earnedCoins;
		earnedCoins.Init(0, coinsGain, string.Empty);

		popUpContent.transform.localPosition = contentStartPosition;

		// The label shows level minus one, so a level value of 5 displays 4.
		levelLabel.text = string.Format(Localization.Get("victory_level"), (level-1).ToString());
			
		title.Init(this);
		
		Challenge[] currentChallenges = ChallengesManager.instance.currentChallenges;

		int challengesCount = currentChallenges.Length;

		// Each of the three slots follows the same rule: with a challenge, the item gets it and
		// its flying icon keeps a Box only for a present, non-Empty, non-Invalid reward; otherwise
		// the item gets null and the icon is destroyed.
		if (challengesCount > 0)
		{
			// The all-challenges-completed label is shown only when no current challenges exist.
			NGUITools.SetActive(allChallengesCompletedLabel.gameObject, false);

			Challenge challenge1 = currentChallenges[0];

			survivalChallengeItem1.Init(challenge1, true);

			if(challenge1.reward != null && challenge1.reward.type != RewardInfo.Type.Empty && challenge1.reward.type != RewardInfo.Type.Invalid)
			{
				// A HardCurrency reward of 1 or less keeps the icon object but does not Init it;
				// for example intParam 1 skips Init, while intParam 5 inits a Box.
				if(!(challenge1.reward.type == RewardInfo.Type.HardCurrency && challenge1.reward.intParam <= 1))
				{
					flyingPaddosChallenge1.Init(FlyingPaddos.FlyingPaddosType.Box);
				}
			}
			else
			{
				NGUITools.Destroy(flyingPaddosChallenge1.gameObject);
			}

		}
		else
		{
			NGUITools.SetActive(allChallengesCompletedLabel.gameObject, true);
			survivalChallengeItem1.Init(null, false); 
			NGUITools.Destroy(flyingPaddosChallenge1.gameObject);
		}

		if (challengesCount > 1)
		{
			Challenge challenge2 = currentChallenges[1];

			survivalChallengeItem2.Init(challenge2, true);

			if(challenge2.reward != null && challenge2.reward.type != RewardInfo.Type.Empty && challenge2.reward.type != RewardInfo.Type.Invalid)
			{
				if(!(challenge2.reward.type == RewardInfo.Type.HardCurrency && challenge2.reward.intParam <= 1))
				{
					flyingPaddosChallenge2.Init(FlyingPaddos.FlyingPaddosType.Box);
				}
			}
			else
			{
				NGUITools.Destroy(flyingPaddosChallenge2.gameObject);
			}
		}
		else
		{
			survivalChallengeItem2.Init(null, false);
			NGUITools.Destroy(flyingPaddosChallenge2.gameObject);
		}

		if (challengesCount > 2)
		{

			Challenge challenge3 = currentChallenges[2];

			survivalChallengeItem3.Init(challenge3, true);

			if(challenge3.reward != null && challenge3.reward.type != RewardInfo.Type.Empty && challenge3.reward.type != RewardInfo.Type.Invalid)
			{
				if(!(challenge3.reward.type == RewardInfo.Type.HardCurrency && challenge3.reward.intParam <= 1))
				{
					flyingPaddosChallenge3.Init(FlyingPaddos.FlyingPaddosType.Box);
				}
			}
			else
			{
				NGUITools.Destroy(flyingPaddosChallenge3.gameObject);
			}
		}
		else
		{
			survivalChallengeItem3.Init(null, false);
			NGUITools.Destroy(flyingPaddosChallenge3.gameObject);
		}

		// The challenges start almost invisible so the coins step can scale them up to full size.
		challenges.transform.localScale = Vector3.one * 0.0001f;

		base.Init(_manager, _lastScreen);
	}

	public override void Begin()
	{
		// Update turns readyToBegin into begin one frame later and calls BeginNextState the frame
		// after that.
		state = EMedalCompletionState.readyToBegin;

		base.Begin();
	}

	/*end/begin*/

	//need this function since EventDelegate.Add doesn't like a function call with param
	private void SimpleBeginNextState()
	{
		BeginNextState();
	}
	
	private void BeginNextState()
	{
		BeginNextState(false);
	}

	/// <summary>
	/// removeOnly unhooks the previous challenge item without starting the next one.
	/// </summary>
	private void BeginNextState(bool removeOnly)
	{
		// After a skip, late tween and label callbacks land here and are ignored.
		if(didSkipToEnd)
		{
			return;
		}

		SOLRALIOChallengeItem newChallengeItem = null;
		SOLRALIOChallengeItem prevChallengeItem = null;
		FlyingPaddos flyingPaddos = null;

		switch(state)
		{	
		case EMedalCompletionState.begin:
			// The next step runs when OnTitleReadyToGo is called.
			title.Begin();
			state = EMedalCompletionState.showingTitle;
			break;

		case EMedalCompletionState.showingTitle:
			TweenPosition tweenPosition = TweenPosition.Begin(popUpContent, 0.5f, contentEndPosition);
			tweenPosition.method = UITweener.Method.EaseIn;
			// The true argument registers a one-shot callback, so it is removed after it fires
			// once.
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
			state = EMedalCompletionState.incrementingScore;
			// The end of the count-up re-enters here with state incrementingScore.
			scoreIncrementingLabel.labelDidEndIncrementing += new IncrementingLabel.IncrementingLabelEvent(BeginNextState);
			scoreIncrementingLabel.Begin();
			break;

		case EMedalCompletionState.incrementingScore:
			// Unsubscribing here matters because the perfect path re-enters movingSplinter and
			// subscribes again; without it, the second count-up would fire twice.
			scoreIncrementingLabel.labelDidEndIncrementing -= new IncrementingLabel.IncrementingLabelEvent(BeginNextState);
			TryAndAddPerfect();
			break;

		case EMedalCompletionState.coins:
			earnedCoins.labelDidEndIncrementing -= new IncrementingLabel.IncrementingLabelEvent(BeginNextState);
			// Reached from the coins label's end event; the challenges pop in within 0.1 s and the
			// same tween's end starts challenge1.
			TweenScale challengeTweenScale = TweenScale.Begin(challenges, 0.1f, Vector3.one);
			challengeTweenScale.method = UITweener.Method.ElasticIn;
			EventDelegate.Add(challengeTweenScale.onFinished, new EventDelegate.Callback(SimpleBeginNextState), true);
			largePerfect.Hide();
			state = EMedalCompletionState.showingChallenges;
			break;

		case EMedalCompletionState.showingChallenges:
			// The challenge steps chain: each starts the next item's DisplayProgress and listens
			// for its event, which calls back here to advance.
			newChallengeItem = survivalChallengeItem1;
			state = EMedalCompletionState.challenge1;
			break;

		case EMedalCompletionState.challenge1:
			newChallengeItem = survivalChallengeItem2;
			prevChallengeItem = survivalChallengeItem1;
			flyingPaddos = flyingPaddosChallenge1;
			state = EMedalCompletionState.challenge2;
			break;

		case EMedalCompletionState.challenge2:
			newChallengeItem = survivalChallengeItem3;
			prevChallengeItem = survivalChallengeItem2;
			flyingPaddos = flyingPaddosChallenge2;
			state = EMedalCompletionState.challenge3;
			break;

		case EMedalCompletionState.challenge3:
			// After the third item the panel ends; the cleanup below still unhooks it and launches
			// its icon.
			prevChallengeItem = survivalChallengeItem3;
			flyingPaddos = flyingPaddosChallenge3;
			End();
			break;
		}

		// The item just finished launches its flying icon only if its challenge is complete, then
		// stops calling back.
		if(prevChallengeItem != null)
		{
			if(flyingPaddos != null)
			{
				Challenge c = prevChallengeItem.challenge;

				if(c != null && c.IsComplete())
				{
					flyingPaddos.Launch(false);
				}
			}


			prevChallengeItem.ChallengeItemDidDisplayProgress -= BeginNextState;
		}

		if(newChallengeItem != null && !removeOnly)
		{
			newChallengeItem.ChallengeItemDidDisplayProgress += BeginNextState;
			newChallengeItem.DisplayProgress();
		}
	}

	/// <summary>
	/// On the first pass with a bonus, the state is set back to movingSplinter so that the
	/// BeginNextState from OnPerfectEnd restarts the count-up. Example: 1000 without perfect and
	/// 1500 final shows the perfect, counts 1000 to 1500, and then the second pass calls
	/// LaunchCoins.
	/// </summary>
	private void TryAndAddPerfect()
	{
		if (!hasAddedPerfect && finalScore > scoreWithoutPerfect)
		{
			hasAddedPerfect = true;

			// When skipping, the flag is still set but no perfect is scheduled.
			if (didSkipToEnd)
			{
				return;
			}

			switch (state)
			{
				case EMedalCompletionState.incrementingScore:

					state = EMedalCompletionState.movingSplinter;
					break;
			}

			waitingForPerfect = true;
			stepTimer = stepDuration/2;
		}
		else
		{
			LaunchCoins();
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

	public override void OnPerfectEnd()
	{
		// Flashes at 0.7 alpha, fades over 0.2 s and shakes for shakeDuration; the flash and shake
		// run even after a skip.
		flashSprite.alpha = 0.7f;
		TweenAlpha.Begin(flashSprite.gameObject, 0.2f, 0).method = UITweener.Method.EaseIn;
		shakeTimer = shakeDuration;

		if(!didSkipToEnd)
		{
			scoreIncrementingLabel.Init(scoreWithoutPerfect, finalScore, string.Empty);
			BeginNextState();
		}
	}

	private void LaunchCoins()
	{
		// The state must be coins before the label finishes, because the coins case removes this
		// subscription.
		state = EMedalCompletionState.coins;
		earnedCoins.labelDidEndIncrementing += new IncrementingLabel.IncrementingLabelEvent(BeginNextState);
		earnedCoins.Begin();
	}

	/*update*/

	private void Update()
	{
		if(shakeTimer >= 0)
		{
			shakeTimer -= Time.deltaTime;

			if(shakeTimer < 0)
			{
				// When the shake ends, the panel is reset to the origin.
				transform.localPosition = Vector3.zero;
			}
			else
			{
				float shakeForce = 40;
				transform.localPosition = new Vector3(Random.Range(-shakeForce, shakeForce), Random.Range(-shakeForce, shakeForce), 0);
			}
		}

		if(state == EMedalCompletionState.begin)
		{
			BeginNextState();
		}
		else if(state == EMedalCompletionState.readyToBegin)
		{
			state = EMedalCompletionState.begin;
		}
		else if(waitingForPerfect)
		{
			stepTimer -= Time.deltaTime;

			if(stepTimer <= 0)
			{
				waitingForPerfect = false;

				largePerfect.Show();
				perfectIcon.PlayPerfect();

				// Both medal sounds play together when the large perfect shows.
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.MedalAppearGold);
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.MedalAppearSilver);
			}
		}
	}

	public void OnMedalAppeared()
	{
		BeginNextState();
	}

	public void SkipToEnd()
	{
		// The flags are set first so that any callback fired during the skip does nothing.
		didSkipToEnd = true;

		hasAddedPerfect = true;

		waitingForPerfect = false;

		switch (state)
		{
			case EMedalCompletionState.movingSplinter:
			{
				// In movingSplinter, the TweenPosition added by the splinter step is stopped and
				// its callback removed before the splinter is placed at the origin.
				TweenPosition splinterTween = splinter.GetComponent<TweenPosition>();
				splinterTween.enabled = false;
				EventDelegate.Remove(splinterTween.onFinished, new EventDelegate.Callback(OnSplinterMoved));
				splinter.transform.localPosition = Vector3.zero;
				break;
			}

			default: 
			{
				// swallow
				break;
			}
		}

		// The perfect icon is finished only when a bonus exists.
		if (finalScore > scoreWithoutPerfect)
		{
			perfectIcon.SkipToEnd();
		}
		
		NGUITools.SetActive(largePerfect.gameObject, false);

		switch (state)
		{
			case EMedalCompletionState.incrementingScore:
				scoreIncrementingLabel.labelDidEndIncrementing -= new IncrementingLabel.IncrementingLabelEvent(BeginNextState);
				break;

			default: break;
		}

		// Re-initialising from 0 to finalScore and then skipping shows the final score whatever
		// the count-up had reached.
		scoreIncrementingLabel.Init(0, finalScore, string.Empty);
		scoreIncrementingLabel.SkipToEnd();

		switch (state)
		{
			case EMedalCompletionState.coins:
				earnedCoins.labelDidEndIncrementing -= new IncrementingLabel.IncrementingLabelEvent(BeginNextState);
				break;

			default: break;
		}

		earnedCoins.SkipToEnd();

		// A challenges scale tween in flight is stopped and its callback removed, and then the
		// challenges are forced to full scale.
		switch (state)
		{
			case EMedalCompletionState.showingChallenges:
			{
				TweenScale challengeTween = challenges.GetComponent<TweenScale>();

				if (challengeTween != null)
				{
					challengeTween.enabled = false;
					EventDelegate.Remove(challengeTween.onFinished, new EventDelegate.Callback(SimpleBeginNextState));
				}

				break;
			}

			default: break;
		}

		challenges.transform.localScale = Vector3.one;

		switch (state)
		{
			case EMedalCompletionState.challenge1:
			case EMedalCompletionState.challenge2:
			case EMedalCompletionState.challenge3:
				BeginNextState(true);
				break;

			default: break;
		}

		survivalChallengeItem1.SkipToEnd();
		survivalChallengeItem2.SkipToEnd();
		survivalChallengeItem3.SkipToEnd();

		// Flying icons already launched during the challenge chain are left alone, so none
		// launches twice.
		if(survivalChallengeItem1.challenge != null && survivalChallengeItem1.challenge.IsComplete() && !flyingPaddosChallenge1.hasStarted)
		{
			flyingPaddosChallenge1.Launch(false);
		}
		
		if(survivalChallengeItem2.challenge != null && survivalChallengeItem2.challenge.IsComplete() && !flyingPaddosChallenge2.hasStarted)
		{
			flyingPaddosChallenge2.Launch(false);
		}
		
		if(survivalChallengeItem3.challenge != null && survivalChallengeItem3.challenge.IsComplete() && !flyingPaddosChallenge3.hasStarted)
		{
			flyingPaddosChallenge3.Launch(false);
		}

		End();
	}

	/// <summary>
	/// A tap skips only from movingSplinter through the challenge steps; intro states and ended
	/// ignore it, and after a skip the state is ended.
	/// </summary>
	public override void OnTap()
	{
		if (state != EMedalCompletionState.ended
		    && state != EMedalCompletionState.begin
		    && state != EMedalCompletionState.movingTitle
		    && state != EMedalCompletionState.readyToBegin
		    && state != EMedalCompletionState.showingTitle
		    && state != EMedalCompletionState.start)
		{
			SkipToEnd();
		}
	}

	public override void OnAndroidBackButton()
	{
		// The first back press skips; once the panel has been skipped or has ended, back goes to
		// the base panel.
		if(!didSkipToEnd)
		{
			// A back press skips in the same window as a tap; during the intro it does nothing.
			if (state != EMedalCompletionState.ended
			    && state != EMedalCompletionState.begin
			    && state != EMedalCompletionState.movingTitle
			    && state != EMedalCompletionState.readyToBegin
			    && state != EMedalCompletionState.showingTitle
			    && state != EMedalCompletionState.start)
			{
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
				SkipToEnd();
			}
			else if (state == EMedalCompletionState.ended)
			{
				base.OnAndroidBackButton();
			}
		}
		else
		{
			base.OnAndroidBackButton();
		}
	}

	private void End()
	{
		state = EMedalCompletionState.ended;
		// The buttons pop under popUpContent, as returned by GetButtonsRoot.
		PopButtons(false);
	}

	protected override GameObject GetButtonsRoot()
	{
		return popUpContent;
	}
}
