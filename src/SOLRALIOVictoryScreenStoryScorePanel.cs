/*
 * Plays the story-mode score reveal on the victory screen as a state machine held in state.
 * BeginNextState advances it each time the current step finishes. Callers include the title hook,
 * the content and splinter tweens, Update's frame-timed counting, the perfect hook and the coins
 * and challenge events. The score counts up in segments between the bronze, silver and gold
 * thresholds, earning each medal as it is passed. If a perfect bonus exists, counting first stops
 * at the score without it, then the state steps back one segment and resumes from there up to the
 * final score. Coins and then the story challenge follow before End shows the buttons, while
 * SkipToEnd, reached by tap or back button once the splinter starts moving, detaches pending
 * callbacks and draws the final result in one Update call.
 */
using System;
using UnityEngine;


public class SOLRALIOVictoryScreenStoryScorePanel : SOLRALIOVictoryScreenScorePanel
{
	/// <summary>
	/// Steps of the reveal in the order they normally run; Update moves readyToBegin to begin and
	/// then out of begin, the medal states count the score, and TryAndAddPerfect can move a medal
	/// state back one step so its segment replays with the bonus.
	/// </summary>
	public enum EMedalCompletionState
	{
		start,
		readyToBegin,
		begin,
		showingTitle,
		movingTitle,
		movingSplinter,
		goingToBronze,
		goingToSilver,
		goingToGold,
		beyondGold,
		showingChallenges,
		winningChallenge,
		coins,
		ended
	}

	/// <summary>
	/// Seconds per counting segment; TryAndAddPerfect waits half of it before showing the perfect,
	/// and SkipToEnd sets it to 1 so a single Update finishes the count.
	/// </summary>
	private float stepDuration = 0.8f;

	/// <summary>
	/// Bar width added per medal segment, so the bar reaches 400 at bronze, 800 at silver and 1200
	/// at gold or beyond.
	/// </summary>
	private float stepWidth = 400f;

	/// <summary>
	/// Minimum change in the displayed score, in points, between two ScoreIncrement sounds, so
	/// counting plays at most one tick per 10 points.
	/// </summary>
	public int delayBetweenTwoSounds = 10;

	public StoryScoreTitle title;

	public GameObject popUpContent;

	public GameObject splinter;

	public SOLRALIOVictoryScreenStoryScoreThumb bronzeThumb;

	public SOLRALIOVictoryScreenStoryScoreThumb silverThumb;

	public SOLRALIOVictoryScreenStoryScoreThumb goldThumb;

	public UISprite bronzeShortcut;

	public UISprite silverShortcut;

	public UISprite goldShortcut;

	public SOLRALIOVictoryScreenLargePerfect largePerfect;

	public SOLRALIOVictoryScreenPerfectIcon perfectIcon;

	public UISprite flashSprite;

	public UISprite scoreBarSprite;

	public UILabel scoreLabel;

	public SOLRALIOChallengeItem challengeItem;

	public IncrementingLabel earnedCoins;

	public FlyingPaddos flyingPaddos;

	public FlyingPaddos challengeFlyingPaddos;

	[HideInInspector]
	public SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState state;

	/// <summary>
	/// Score before the perfect bonus; BeginNextState counts toward it until hasAddedPerfect is
	/// set, then toward finalScore.
	/// </summary>
	private long scoreWithoutPerfect;

	private long finalScore;

	private int bronzeScore;

	private int silverScore;

	private int goldScore;

	/// <summary>
	/// startValue and endValue are the displayed score at the start and end of the running segment;
	/// startThresholdValue and nextThreshold are the bounds the bar fills between.
	/// </summary>
	private long startValue;

	private long startThresholdValue;

	private long endValue;

	private int nextThreshold;

	/// <summary>
	/// Set once the bonus is queued or on skip; it switches currentScore to finalScore and stops
	/// TryAndAddPerfect from queuing it twice.
	/// </summary>
	private bool hasAddedPerfect;

	/// <summary>
	/// While set, Update spends stepTimer as a pause before showing the perfect instead of
	/// counting.
	/// </summary>
	private bool waitingForPerfect;

	/// <summary>
	/// Once set, BeginNextState returns at once, so late tween or event callbacks cannot restart
	/// the sequence.
	/// </summary>
	private bool didSkipToEnd;

	/// <summary>
	/// Counting countdown; a negative value means no segment is running.
	/// </summary>
	private float stepTimer = -1f;

	private float shakeTimer = -1f;

	private float shakeDuration = 0.3f;

	/// <summary>
	/// Last score that played a tick; the large negative start makes the first counted frame always
	/// play one.
	/// </summary>
	private long lastValue = -100000L;

	/// <summary>
	/// Delay countdown before flyingPaddos launches; negative means not armed.
	/// </summary>
	private float flyingPaddosTimer = -1f;

	private float missingShortcutAlpha = 0.3f;

	/// <summary>
	/// Content starts 1400 units below its rest position and slides up in the showingTitle step.
	/// </summary>
	private Vector3 contentStartPosition = new Vector3(0f, -1400f, 0f);

	private Vector3 contentEndPosition = new Vector3(0f, 0f, 0f);

	private float delayBeforeFlyingPaddos = 0.3f;

	public void Init(SOLRALIOVictoryScreen _manager, bool _lastScreen, long _formerBestScore, long _scoreWithoutPerfect, long _finalScore, int _bronzeScore, int _silverScore, int _goldScore, bool alreadyHadPerfect, int level)
	{
		// Time.deltaTime scales with timeScale, so this keeps the Update timers and the shake
		// running at normal speed.
		Time.timeScale = 1f;
		base.buttonsHeight = -560f;
		this.scoreWithoutPerfect = _scoreWithoutPerfect;
		this.finalScore = _finalScore;
		this.bronzeScore = _bronzeScore;
		this.silverScore = _silverScore;
		this.goldScore = _goldScore;
		this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.start;
		// Splinter waits half a screen width to the left until the movingTitle step slides it to
		// the centre.
		this.splinter.transform.localPosition = new Vector3(-AdaptableUIElement.screenWidth / 2f, 0f, 0f);
		// Each thumb shows its already-owned mark only if the former best reached that threshold.
		this.bronzeThumb.Init(_formerBestScore >= this.bronzeScore);
		this.silverThumb.Init(_formerBestScore >= this.silverScore);
		this.goldThumb.Init(_formerBestScore >= this.goldScore);
		this.perfectIcon.Init(alreadyHadPerfect, this);
		this.bronzeShortcut.alpha = this.missingShortcutAlpha;
		this.silverShortcut.alpha = this.missingShortcutAlpha;
		this.goldShortcut.alpha = this.missingShortcutAlpha;
		// Bar stays hidden until a counting segment has a positive end value.
		this.scoreBarSprite.width = 1;
		NGUITools.SetActive(this.scoreBarSprite.gameObject, false);
		this.scoreLabel.text = "0";
		Challenge storyChallenge = ChallengesManager.instance.GetStoryChallenge(level);
		if (storyChallenge != null)
		{
			// True only when there are current challenges and the story challenge is Unlocked.
			bool lockedByDefault = ChallengesManager.instance.currentChallenges.Length > 0 && storyChallenge.statusLocked == PlayerParameters.EStatusLocked.Unlocked;
			this.challengeItem.Init(storyChallenge, lockedByDefault);
			// With no current challenges LaunchChallenge ends before winningChallenge, so the
			// challenge paddos are removed.
			if (ChallengesManager.instance.currentChallenges.Length == 0)
			{
				NGUITools.Destroy(this.challengeFlyingPaddos.gameObject);
			}
			// Near-zero scale hides the item until ShowChallenge grows it to full size.
			this.challengeItem.transform.localScale = Vector3.one * 0.0001f;
		}
		else
		{
			this.challengeItem.Init(null, false);
			NGUITools.Destroy(this.challengeFlyingPaddos.gameObject);
		}
		int earnedCoins = ScoreManager.GetInstance().earnedCoins;
		// Label counts from 0 up to the earned coins once LaunchCoins begins it.
		this.earnedCoins.Init(0L, earnedCoins, string.Empty);
		// The gold-medal paddos reward is given once per round; if already won they are removed,
		// and later != null checks treat the destroyed object as null.
		if (MenuManager.getInstance().currentMenuGame != null && HiddenRewardsManager.instance.HasPlayerWonGoldMedal(MenuManager.getInstance().currentMenuGame.round))
		{
			NGUITools.Destroy(this.flyingPaddos.gameObject);
		}
		this.popUpContent.transform.localPosition = this.contentStartPosition;
		this.title.Init(this);
		base.Init(_manager, _lastScreen);
	}

	public override void Begin()
	{
		// Update turns readyToBegin into begin on the next frame and calls BeginNextState on the
		// frame after, so the sequence starts two frames after Begin.
		this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.readyToBegin;
		base.Begin();
	}

	private void SimpleBeginNextState()
	{
		this.BeginNextState();
	}

	private void BeginNextState()
	{
		this.BeginNextState(-1L);
	}

	private void BeginNextState(long specificStartValue)
	{
		// Uses scoreWithoutPerfect until the bonus is queued, then finalScore.
		long currentScore = (!this.hasAddedPerfect) ? this.scoreWithoutPerfect : this.finalScore;
		if (this.didSkipToEnd)
		{
			return;
		}
		switch (this.state)
		{
		// Each case handles the end of the step named by state and starts the next one; the title
		// hook, tweens, Update and events call back in when that step finishes.
		case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.begin:
			this.title.Begin();
			this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.showingTitle;
			break;
		case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.showingTitle:
		{
			// Content slides up over 0.5 s; OnPopUpContentShown then calls back here in
			// movingTitle.
			UITweener contentTweener = TweenPosition.Begin(this.popUpContent, 0.5f, this.contentEndPosition);
			contentTweener.method = UITweener.Method.EaseIn;
			EventDelegate.Add(contentTweener.onFinished, new EventDelegate.Callback(this.OnPopUpContentShown), true);
			this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.movingTitle;
			break;
		}
		case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.movingTitle:
		{
			GameEventManager.PlayMusic(SoundManager.MusicType.Menu, null);
			this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.movingSplinter;
			UITweener splinterTweener = TweenPosition.Begin(this.splinter, 0.5f, Vector3.zero);
			splinterTweener.method = UITweener.Method.EaseOut;
			EventDelegate.Add(splinterTweener.onFinished, new EventDelegate.Callback(this.OnSplinterMoved), true);
			break;
		}
		// First counting segment, from 0 or from a given positive start when replaying after the
		// perfect, up to bronze or the current score if lower.
		case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.movingSplinter:
			this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToBronze;
			this.stepTimer = this.stepDuration;
			this.startValue = ((specificStartValue <= 0L) ? 0L : specificStartValue);
			this.startThresholdValue = 0L;
			this.endValue = ((this.bronzeScore < currentScore) ? this.bronzeScore : currentScore);
			this.nextThreshold = this.bronzeScore;
			// A zero score leaves the bar hidden.
			if (this.endValue > 0L)
			{
				NGUITools.SetActive(this.scoreBarSprite.gameObject, true);
			}
			break;
		// Example with thresholds 1000/2000/3000, 1500 without perfect and 2500 with: bronze is
		// earned and silver counts 1000 to 1500, falling short, so TryAndAddPerfect rolls state
		// back to goingToBronze; after OnPerfectEnd this case runs again, silver counts 1500 to
		// 2000, gold 2000 to 2500, then coins.
		case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToBronze:
			this.stepTimer = -1f;
			if (currentScore >= this.bronzeScore)
			{
				// EarnMedal returns true only the first time, so a replayed segment plays no
				// second medal sound.
				if (this.bronzeThumb.EarnMedal())
				{
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.MedalAppearBronze);
				}
				this.bronzeShortcut.alpha = 1f;
				// A score exactly at the threshold stops here instead of counting an empty next
				// segment.
				if (currentScore > this.bronzeScore)
				{
					this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToSilver;
					this.stepTimer = this.stepDuration;
					// A positive specificStartValue, the pre-perfect score, resumes counting where
					// it stopped instead of from the threshold.
					this.startValue = ((specificStartValue <= 0L) ? (this.bronzeScore) : specificStartValue);
					this.startThresholdValue = this.bronzeScore;
					this.endValue = ((this.silverScore < currentScore) ? this.silverScore : currentScore);
					this.nextThreshold = this.silverScore;
				}
				else
				{
					this.TryAndAddPerfect();
				}
			}
			else
			{
				this.TryAndAddPerfect();
				if (!this.hasAddedPerfect)
				{
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.Defeat);
				}
			}
			break;
		case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToSilver:
			this.stepTimer = -1f;
			if (currentScore >= this.silverScore)
			{
				if (this.silverThumb.EarnMedal())
				{
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.MedalAppearSilver);
				}
				this.silverShortcut.alpha = 1f;
				if (currentScore > this.silverScore)
				{
					this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToGold;
					this.stepTimer = this.stepDuration;
					this.startValue = ((specificStartValue <= 0L) ? (this.silverScore) : specificStartValue);
					this.startThresholdValue = this.silverScore;
					this.endValue = ((this.goldScore < currentScore) ? this.goldScore : currentScore);
					this.nextThreshold = this.goldScore;
				}
				else
				{
					this.TryAndAddPerfect();
				}
			}
			else
			{
				this.TryAndAddPerfect();
			}
			break;
		case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToGold:
			this.stepTimer = -1f;
			if (currentScore >= this.goldScore)
			{
				if (this.goldThumb.EarnMedal())
				{
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.MedalAppearGold);
				}
				this.goldShortcut.alpha = 1f;
				// The round's gold reward flies only the first time gold is reached and is
				// recorded straight away so it is not given again.
				if (!HiddenRewardsManager.instance.HasPlayerWonGoldMedal(MenuManager.getInstance().currentMenuGame.round) && this.flyingPaddos != null)
				{
					this.LaunchFlyingPaddos();
					HiddenRewardsManager.instance.EarnedGoldMedal(MenuManager.getInstance().currentMenuGame.round);
				}
				if (currentScore > this.goldScore)
				{
					this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.beyondGold;
					this.stepTimer = this.stepDuration;
					this.startValue = ((specificStartValue <= 0L) ? (this.goldScore) : specificStartValue);
					this.startThresholdValue = this.goldScore;
					this.endValue = currentScore;
				}
				else
				{
					this.TryAndAddPerfect();
				}
			}
			else
			{
				this.TryAndAddPerfect();
			}
			break;
		// beyondGold has no threshold to cross; its end leads to the perfect or the coins.
		case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.beyondGold:
			this.TryAndAddPerfect();
			break;
		case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.showingChallenges:
			this.LaunchChallenge();
			break;
		// OnChallengeChecked calls here after launching the challenge paddos; the panel shakes and
		// ends.
		case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.winningChallenge:
			this.shakeTimer = this.shakeDuration;
			this.challengeItem.ChallengeItemDidDisplayProgress -= new SOLRALIOChallengeItem.ChallengeItemEvent(this.BeginNextState);
			this.End();
			break;
		// Reached when the coins label finishes; the handler is removed first so the event cannot
		// call back again.
		case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.coins:
			this.earnedCoins.labelDidEndIncrementing -= new IncrementingLabel.IncrementingLabelEvent(this.BeginNextState);
			this.ShowChallenge();
			break;
		}
	}

	/// <summary>
	/// If a bonus exists and is not yet queued, moves state back one step so the next
	/// BeginNextState replays that case with finalScore, and pauses half a step before Update shows
	/// the perfect; otherwise the medal part is over and coins start.
	/// </summary>
	private void TryAndAddPerfect()
	{
		if (!this.hasAddedPerfect && this.finalScore > this.scoreWithoutPerfect)
		{
			this.hasAddedPerfect = true;
			// On skip the flag is still set, but no replay or pause is scheduled.
			if (this.didSkipToEnd)
			{
				return;
			}
			switch (this.state)
			{
			case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToBronze:
				this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.movingSplinter;
				break;
			case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToSilver:
				this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToBronze;
				break;
			case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToGold:
				this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToSilver;
				break;
			case SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.beyondGold:
				this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToGold;
				break;
			}
			this.waitingForPerfect = true;
			this.stepTimer = this.stepDuration / 2f;
		}
		else
		{
			this.LaunchCoins();
		}
	}

	/// <summary>
	/// Hook for the title; in showingTitle it starts the content slide.
	/// </summary>
	public override void OnTitleReadyToGo()
	{
		this.BeginNextState();
	}

	private void OnPopUpContentShown()
	{
		this.BeginNextState();
	}

	private void OnSplinterMoved()
	{
		this.BeginNextState();
	}

	/// <summary>
	/// Runs after the perfect plays: the flash sprite drops from 0.7 alpha to 0 over 0.2 s, the
	/// panel shakes, and the rolled-back state replays from scoreWithoutPerfect.
	/// </summary>
	public override void OnPerfectEnd()
	{
		this.flashSprite.alpha = 0.7f;
		UITweener flashTweener = TweenAlpha.Begin(this.flashSprite.gameObject, 0.2f, 0f);
		flashTweener.method = UITweener.Method.EaseIn;
		this.shakeTimer = this.shakeDuration;
		if (!this.didSkipToEnd)
		{
			this.BeginNextState(this.scoreWithoutPerfect);
		}
	}

	/// <summary>
	/// Grows the challenge item from its near-zero scale in 0.1 s; when done, SimpleBeginNextState
	/// runs the showingChallenges case.
	/// </summary>
	private void ShowChallenge()
	{
		this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.showingChallenges;
		this.largePerfect.Hide();
		TweenScale tweenScale = TweenScale.Begin(this.challengeItem.gameObject, 0.1f, Vector3.one);
		tweenScale.method = UITweener.Method.ElasticIn;
		EventDelegate.Add(tweenScale.onFinished, new EventDelegate.Callback(this.SimpleBeginNextState), true);
	}

	private void LaunchChallenge()
	{
		// Only the first current challenge is checked; when it is Unlocked the item shows progress
		// and OnChallengeChecked continues, otherwise the panel ends here.
		bool hasUnlockedChallenge = ChallengesManager.instance.currentChallenges.Length > 0 && ChallengesManager.instance.currentChallenges[0].statusLocked == PlayerParameters.EStatusLocked.Unlocked;
		if (hasUnlockedChallenge)
		{
			this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.winningChallenge;
			this.challengeItem.ChallengeItemDidDisplayProgress += new SOLRALIOChallengeItem.ChallengeItemEvent(this.OnChallengeChecked);
			this.challengeItem.DisplayProgress();
		}
		else
		{
			this.End();
		}
	}

	private void OnChallengeChecked()
	{
		this.challengeFlyingPaddos.Launch(false);
		this.BeginNextState();
	}

	/// <summary>
	/// The BeginNextState coins case runs when the label's increment event fires.
	/// </summary>
	private void LaunchCoins()
	{
		this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.coins;
		this.earnedCoins.labelDidEndIncrementing += new IncrementingLabel.IncrementingLabelEvent(this.BeginNextState);
		this.earnedCoins.Begin();
	}

	private void Update()
	{
		// Shake moves the panel by up to 40 units on each axis every frame and snaps it back to
		// zero when the timer runs out.
		if (this.shakeTimer >= 0f)
		{
			this.shakeTimer -= Time.deltaTime;
			if (this.shakeTimer < 0f)
			{
				base.transform.localPosition = Vector3.zero;
			}
			else
			{
				float shakeAmplitude = 40f;
				base.transform.localPosition = new Vector3(UnityEngine.Random.Range(-shakeAmplitude, shakeAmplitude), UnityEngine.Random.Range(-shakeAmplitude, shakeAmplitude), 0f);
			}
		}
		// Fires flyingPaddos once, delayBeforeFlyingPaddos seconds after LaunchFlyingPaddos arms
		// the timer.
		if (this.flyingPaddosTimer >= 0f)
		{
			this.flyingPaddosTimer -= Time.deltaTime;
			if (this.flyingPaddosTimer < 0f)
			{
				this.flyingPaddos.Launch(false);
			}
		}
		// Only one branch runs per frame, and the perfect pause takes priority over counting.
		if (this.state == SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.begin)
		{
			this.BeginNextState();
		}
		else if (this.state == SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.readyToBegin)
		{
			this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.begin;
		}
		else if (this.waitingForPerfect)
		{
			this.stepTimer -= Time.deltaTime;
			// Both medal sounds play together for the perfect; the sequence then waits for
			// OnPerfectEnd.
			if (this.stepTimer <= 0f)
			{
				this.waitingForPerfect = false;
				this.largePerfect.Show();
				this.perfectIcon.PlayPerfect();
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.MedalAppearGold);
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.MedalAppearSilver);
			}
		}
		else if (this.stepTimer >= 0f)
		{
			// Progress is elapsed over stepDuration, clamped to 1 and eased out as 1-(1-p)^2; with
			// 0.8 s steps, 0.4 s in gives 0.5, eased 0.75, so counting 1000 to 2000 shows 1750.
			this.stepTimer -= Time.deltaTime;
			float progress = (this.stepDuration - this.stepTimer) / this.stepDuration;
			progress = Mathf.Min(1f, progress);
			progress = 1f - (1f - progress) * (1f - progress);
			float displayedScore = (float)this.startValue + (float)(this.endValue - this.startValue) * progress;
			this.scoreLabel.text = Helper.GetSpacedScore((long)displayedScore);
			float barWidth = 0f;
			if (this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.beyondGold)
			{
				// Fill is the share of the threshold range covered plus one stepWidth per medal
				// already passed; in goingToSilver from 1000 to 2000, 1750 gives 0.75 × 400 + 400
				// = 700.
				float stepProgress = (displayedScore - (float)this.startThresholdValue) / (float)((long)this.nextThreshold - this.startThresholdValue);
				barWidth = this.stepWidth * stepProgress;
				if (this.state == SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToSilver)
				{
					barWidth += this.stepWidth;
				}
				else if (this.state == SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToGold)
				{
					barWidth += 2f * this.stepWidth;
				}
			}
			else
			{
				barWidth = 3f * this.stepWidth;
			}
			barWidth = Mathf.Max(barWidth, 0.0001f);
			this.scoreBarSprite.width = (int)barWidth;
			// Ticks once the shown score has moved delayBetweenTwoSounds points since the last
			// tick.
			if (Mathf.Abs((float)((long)displayedScore - this.lastValue)) >= (float)this.delayBetweenTwoSounds)
			{
				this.lastValue = (long)displayedScore;
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ScoreIncrement);
			}
			// Segment finished; the state's case in BeginNextState picks the next segment or step.
			if (progress >= 1f)
			{
				this.BeginNextState();
			}
		}
	}

	public void OnMedalAppeared()
	{
		this.BeginNextState();
	}

	/// <summary>
	/// Jumps to the final result: BeginNextState stops advancing, pending tweens and events for the
	/// current state are detached, the challenge, coins, perfect icon and medals jump to their end,
	/// and the counting fields are set to the segment holding finalScore.
	/// </summary>
	public void SkipToEnd()
	{
		this.didSkipToEnd = true;
		this.hasAddedPerfect = true;
		this.waitingForPerfect = false;
		// With stepTimer 0 and stepDuration 1 the Update call below computes progress of at least
		// 1, so label and bar draw the final score in one frame.
		this.stepTimer = 0f;
		if (this.state == SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.movingSplinter)
		{
			TweenPosition splinterTween = this.splinter.GetComponent<TweenPosition>();
			splinterTween.enabled = false;
			EventDelegate.Remove(splinterTween.onFinished, new EventDelegate.Callback(this.OnSplinterMoved));
			this.splinter.transform.localPosition = Vector3.zero;
		}
		NGUITools.SetActive(this.largePerfect.gameObject, false);
		if (this.state == SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.showingChallenges)
		{
			TweenScale challengeTween = this.challengeItem.GetComponent<TweenScale>();
			if (challengeTween != null)
			{
				challengeTween.enabled = false;
				EventDelegate.Remove(challengeTween.onFinished, new EventDelegate.Callback(this.SimpleBeginNextState));
			}
		}
		this.challengeItem.transform.localScale = Vector3.one;
		if (this.state == SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.winningChallenge)
		{
			this.challengeItem.ChallengeItemDidDisplayProgress -= new SOLRALIOChallengeItem.ChallengeItemEvent(this.BeginNextState);
		}
		bool hasUnlockedChallenge = ChallengesManager.instance.currentChallenges.Length > 0 && ChallengesManager.instance.currentChallenges[0].statusLocked == PlayerParameters.EStatusLocked.Unlocked;
		if (hasUnlockedChallenge)
		{
			this.challengeItem.SkipToEnd();
			// Challenge paddos launch unless already started or removed in Init.
			if (this.challengeFlyingPaddos != null && !this.challengeFlyingPaddos.hasStarted)
			{
				this.challengeFlyingPaddos.Launch(false);
			}
		}
		if (this.state == SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.coins)
		{
			this.earnedCoins.labelDidEndIncrementing -= new IncrementingLabel.IncrementingLabelEvent(this.BeginNextState);
		}
		this.earnedCoins.SkipToEnd();
		// Starts at the bronze segment and moves up one segment per threshold finalScore strictly
		// exceeds; with thresholds 1000/2000/3000 a final of 1500 leaves goingToSilver from 1000
		// toward 2000, drawing 0.5 × 400 + 400 = 600, while exactly 1000 stays in goingToBronze
		// with a full 400 bar.
		this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToBronze;
		this.startValue = 0L;
		this.startThresholdValue = 0L;
		this.endValue = this.finalScore;
		this.nextThreshold = this.bronzeScore;
		if (this.finalScore > 0L)
		{
			NGUITools.SetActive(this.scoreBarSprite.gameObject, true);
		}
		if (this.finalScore > this.scoreWithoutPerfect)
		{
			this.perfectIcon.SkipToEnd();
		}
		if (this.finalScore >= this.bronzeScore)
		{
			this.bronzeThumb.SkipToEnd();
			this.bronzeShortcut.alpha = 1f;
			if (this.finalScore > this.bronzeScore)
			{
				this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToSilver;
				this.startValue = this.bronzeScore;
				this.nextThreshold = this.silverScore;
			}
			if (this.finalScore >= this.silverScore)
			{
				this.silverThumb.SkipToEnd();
				this.silverShortcut.alpha = 1f;
				if (this.finalScore > this.silverScore)
				{
					this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.goingToGold;
					this.startValue = this.silverScore;
					this.nextThreshold = this.goldScore;
				}
				if (this.finalScore >= this.goldScore)
				{
					if (!HiddenRewardsManager.instance.HasPlayerWonGoldMedal(MenuManager.getInstance().currentMenuGame.round) && this.flyingPaddos != null && !this.flyingPaddos.hasStarted)
					{
						this.LaunchFlyingPaddos();
						HiddenRewardsManager.instance.EarnedGoldMedal(MenuManager.getInstance().currentMenuGame.round);
					}
					this.goldThumb.SkipToEnd();
					this.goldShortcut.alpha = 1f;
					if (this.finalScore > this.goldScore)
					{
						this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.beyondGold;
						this.startValue = this.goldScore;
					}
				}
			}
		}
		else
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.Defeat);
		}
		this.stepDuration = 1f;
		// The bar range begins at the chosen segment's start, which here equals its lower
		// threshold.
		this.startThresholdValue = this.startValue;
		// The finished-segment branch calls BeginNextState, which returns at once because
		// didSkipToEnd is set; End then pops the buttons.
		this.Update();
		this.End();
	}

	public override void OnTap()
	{
		// Taps skip only after the content has slid in and before the end; the intro states and
		// ended ignore them.
		if (this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.ended && this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.begin && this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.movingTitle && this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.readyToBegin && this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.showingTitle && this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.start)
		{
			this.SkipToEnd();
		}
	}

	/// <summary>
	/// The first back press skips the animation; once skipped or ended, it falls through to the
	/// base handling.
	/// </summary>
	public override void OnAndroidBackButton()
	{
		if (!this.didSkipToEnd)
		{
			if (this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.ended && this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.begin && this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.movingTitle && this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.readyToBegin && this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.showingTitle && this.state != SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.start)
			{
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
				this.SkipToEnd();
			}
			else if (this.state == SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.ended)
			{
				// Before a skip, a back press during the intro states does nothing; the base
				// handling runs only once the sequence has ended.
				base.OnAndroidBackButton();
			}
		}
		else
		{
			base.OnAndroidBackButton();
		}
	}

	/// <summary>
	/// Setting ended also stops taps and back presses from skipping.
	/// </summary>
	private void End()
	{
		this.state = SOLRALIOVictoryScreenStoryScorePanel.EMedalCompletionState.ended;
		this.PopButtons(false);
	}

	/// <summary>
	/// Only arms the timer when it is idle and the paddos exist and have not started.
	/// </summary>
	private void LaunchFlyingPaddos()
	{
		if (this.flyingPaddosTimer < 0f && this.flyingPaddos != null && !this.flyingPaddos.hasStarted)
		{
			this.flyingPaddosTimer = this.delayBeforeFlyingPaddos;
		}
	}

	/// <summary>
	/// Buttons attach to the sliding content, so they move with it.
	/// </summary>
	protected override GameObject GetButtonsRoot()
	{
		return this.popUpContent;
	}

	public override void OnContinue()
	{
		GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Level1ScoreContinueButton);
		base.OnContinue();
	}
}
