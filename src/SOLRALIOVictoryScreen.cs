/*
 * Runs the end-of-round wrap-up. Start reads how the round ended, credits currencies, scores,
 * unlocks and rewards through the persistence and event singletons, and queues the panels to show
 * as a list of states. Update first fades in the victory or defeat panel. Once the screen enters
 * the loading state through OnFirstScreenDidAppear, Update instantiates one prefab per queued
 * state, in queue order. PromptNextScreen then pops states from the front each time a panel ends,
 * sliding some panels in over the previous one. When the queue is empty, Finish leaves the screen
 * according to nextChoice.
 */
using UnityEngine;
using System.Collections.Generic;

public class SOLRALIOVictoryScreen : MonoBehaviour
{
	/// <summary>
	/// Parent under which every queued panel prefab is instantiated during the loading step.
	/// </summary>
	public GameObject anchorObject;
	/// <summary>
	/// Set to alpha 0 at the end of Start and tweened to 1 when the first screen appears.
	/// </summary>
	public GameObject darkPanel;
	public GameObject victoryPanel;
	public GameObject defeatPanel;
	/// <summary>
	/// Blocks input while a panel slides in and after the queue empties; OnAndroidBackButton
	/// ignores the back button while it is active.
	/// </summary>
	public GameObject bigCollider;
	
	/// <summary>
	/// Filled when the panels are spawned in Update; PromptNextScreen picks the matching reference
	/// when the state is popped.
	/// </summary>
	SOLRALIOVictoryScreenPanel storyScorePanel;
	SOLRALIOVictoryScreenPanel lbPanel;
	SOLRALIOVictoryScreenPanel hintPanel;
	SOLRALIOVictoryScreenPanel survivalScorePanel;
	SOLRALIOVictoryScreenPanel tutoVictoryPanel;
	SOLRALIOVictoryScreenPanel survivalEndPanel;

	/// <summary>
	/// One entry per reward state, in spawn order; PromptNextScreen removes from the front, so the
	/// n-th reward state shows the n-th spawned reward panel.
	/// </summary>
	List<SOLRALIOVictoryScreenPanel> rewardPanels;

	/// <summary>
	/// Fade duration in seconds for the dark panel and the defeat panel.
	/// </summary>
	float alphaTweenDuration = 0.1f;

	/// <summary>
	/// Values none through defeat are phases of this screen; storyScore onward name panels that can
	/// be queued in states, and each becomes the current state while its panel is shown.
	/// </summary>
	enum EVictoryScreenState
	{
		none,
		readyToAppear,
		appearing,
		loading,
		victory,
		defeat,
		storyScore,
		survivalScore,
		leaderboards,
		hint,
		reward,
		tutoVictory,
		survivalEnd
	};

	/// <summary>
	/// Phase driving Update: readyToAppear shows the first screen once, and loading spawns the
	/// queued panels.
	/// </summary>
	EVictoryScreenState state;

	SOLRALIOVictoryScreenPanel currentScreen;
	SOLRALIOVictoryScreenPanel formerScreen; // Used to make the effect when the new panel comes and pushes the old one
	/// <summary>
	/// Filled in Start, read whole in Update to spawn panels, then consumed from index 0 by
	/// PromptNextScreen; reward can appear several times.
	/// </summary>
	List<EVictoryScreenState> states;

	/// <summary>
	/// Destination chosen when the queue runs out, acted on in Finish.
	/// </summary>
	public enum EVictoryScreenNext
	{
		none,
		next,
		restart,
		menu,
		ninjutsu,
		gears,
		cutscene
	};

	/// <summary>
	/// Set to cutscene in Start when the story round has an end cutscene; OnPanelEnd may override
	/// it.
	/// </summary>
	public EVictoryScreenNext nextChoice;

	/// <summary>
	/// Makes the spawn loop in Update run on a single frame; the next loading frame moves on to
	/// showing panels.
	/// </summary>
	bool shouldLoadScreens;

	// Scores
	long currentSurvivalScore;
	/// <summary>
	/// Best score read before this round may overwrite it, so panels can compare old and new.
	/// Finish treats a value of 0 or less as a first clear.
	/// </summary>
	public long currentBestScore;

	/// <summary>
	/// Perfect-flow record for the round as it stood before this run, read before PerfectFlow
	/// stores the current one.
	/// </summary>
	bool alreadyHadPerfect;

	// Reward
	RewardInfo bonusReward;

	// Hint
	WrapUpHint currentHint;

	// Others
	RewardInfo survivalReward;

    // Use this for initialization
	void Start()
	{
		// Without a current game, Start stops with states null and state left at none, so Update
		// never does anything.
		MenuGame game = MenuManager.getInstance().currentMenuGame;
		if (game == null) return;

		states = new List<EVictoryScreenState>();
		state = EVictoryScreenState.none;

		// Detect victory or not the way the player lost his last life
		if(GUIManager.GetInstance().menuState == GUIManager.MenuState.GameLose)
		{
			// A lose menu state forces health to 0, and the rest of Start, Update and Finish
			// branch on health to tell defeat from victory.
			game.currentHealth = 0;
			ChallengesManager.instance.RoundEnded(false);
		}
		else
		{
			// Otherwise health comes from the player pawn; an hp of 0 would still take the defeat
			// path below.
			game.currentHealth = PawnManager.GetInstance().GetPlayerPawn().hp;
			ChallengesManager.instance.RoundEnded(true);
		}

		// Detect Boosters used
		BoostersManager.GetInstance().ConsumeUsedItems();

		// Reset inventory if mode is storyMode and reset level currently played
		if(game.mode == MenuGame.EMenuGameMode.Story)
		{
			// Story runs drop the inventory and record the round just played as the current story
			// level.
			game.inventory = null;
			PlayerParameters.getInstance().SetCurrentStoryLevel(game.round);
		}

		// Check if we will show a wrap up hint
		currentHint = WrapUpHintsManager.instance.PopHint();

		// ======
		// WIN
		// ======
		if(game.currentHealth > 0)
		{
			// Total score for the round, used for best scores and medals; the panels also receive
			// ScoreManager.score separately.
			long scoreTotal = ScoreManager.GetInstance().scoreTotal;

			int coinsToWin = ScoreManager.GetInstance().earnedCoins;
			// Coins and the second currency are credited on every win, whatever the mode.
			PlayerParameters.getInstance().addMoneyCoin(coinsToWin);

			int paddosToWin = ScoreManager.GetInstance().earnedPaddos;
			PlayerParameters.getInstance().addMoneyFist(paddosToWin);

			// ============
			// STORY WIN
			// ============
			if(game.mode == MenuGame.EMenuGameMode.Story)
			{
				// Story queue order is score, leaderboards, optional hint, then any reward states
				// appended further down, so rewards come last.
				states.Add(EVictoryScreenState.storyScore);
				states.Add(EVictoryScreenState.leaderboards);
				if(currentHint != null) states.Add(EVictoryScreenState.hint);

				// The round total is added to the game's running score before it is reported.
				game.score += scoreTotal;
				GameEventManager.SetScoreVictorySolo(game.score, game.round);
				// Read before PerfectFlow at the end of this branch, so it reflects earlier runs
				// only.
				alreadyHadPerfect = PlayerParameters.getInstance().DidPlayerMakePerfectFlow(game.round);

				// Is that a new level?
				int round = game.round;
				// Round numbers are 1-based, while roundLists is 0-based.
				RoundInfo ri = GameParameters.GetInstance().roundLists[round-1];

				if(round == 1)
				{
					GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Level1Win);
				}

				Challenge storyChallengeWon = ChallengesManager.instance.GetStoryChallenge(round);
				// Stays true when the round has no story challenge. That makes goldStarAlreadyWon
				// false below, so the gold check can pass again.
				bool isStoryChallengeWonForTheFirstTime = true;
				// Player has won a challenge
				if(storyChallengeWon != null)
				{
					// No more challenge activated and the current challenge is unlocked
					isStoryChallengeWonForTheFirstTime = ChallengesManager.instance.currentChallenges.Length > 0 && storyChallengeWon.statusLocked == PlayerParameters.EStatusLocked.Unlocked;
					// The first win of an unlocked story challenge grants one unit of the second
					// currency.
					if(isStoryChallengeWonForTheFirstTime)
					{
						PlayerParameters.getInstance().addMoneyFist(1);
						GameEventManager.StoryChallengeWon();
					}
				}

				// The previous best is read before setBestScoreForFloor, because the
				// bronze-crossing tests below need the old value.
				currentBestScore = PlayerParameters.getInstance().getBestScoreStoryForFloor(game.round);
				// Only a strictly higher score counts; equalling the best changes nothing.
				if(scoreTotal > currentBestScore)
				{
					PlayerParameters.getInstance().setBestScoreForFloor(scoreTotal, game.round, game.currentCharacter);
					
					// Counts as a new level only when this run crosses bronze. Example: bronze
					// 1000, old best 800, new 1200 passes; an old best of 1100 does not.
					if(currentBestScore < ri.bronzeScore && scoreTotal >= ri.bronzeScore)
					{
						PlayerParameters.getInstance().DidWinNewLevel(round);
					}

					// Unlocks the next round only if bronze was crossed, a next round exists
					// (roundLists[round] is round+1), its threshold tuto has been played, and not
					// all levels are unlocked yet.
					if(currentBestScore < ri.bronzeScore && scoreTotal >= ri.bronzeScore &&
					   round < GameParameters.GetInstance().roundLists.Count &&
					   PlayerParameters.getInstance().HasTutoRoundBeenPlayed(GameParameters.GetInstance().roundLists[round].thresholdStoryOrTuto) &&
					   !PlayerParameters.getInstance().AreAllLevelsUnlocked())
					{
						PlayerParameters.getInstance().DidUnlockNewLevel(round+1);
					}
					
					GameEventManager.ThumbWon();
				}

				// Check if a new gold star has been won
				// Don't check the challenge already won for the perfect flow
				// Also the gold star should be unlocked
				bool goldStarAlreadyWon = alreadyHadPerfect &&
					currentBestScore >= ri.goldScore &&
					(storyChallengeWon == null || storyChallengeWon.statusLocked == PlayerParameters.EStatusLocked.Locked) &&
					!isStoryChallengeWonForTheFirstTime;
				// Use "ScoreManager.GetInstance().score" or "max(currentBestScore, score)" to allow the player to earn a new gold star along a silver star already won
				if(!goldStarAlreadyWon &&
				   (ScoreManager.GetInstance().perfectFlow || alreadyHadPerfect) &&
				   Mathf.Max(currentBestScore, scoreTotal) >= ri.goldScore &&
				   (storyChallengeWon == null || storyChallengeWon.statusLocked == PlayerParameters.EStatusLocked.Unlocked))
				{
					// Reached when gold was not already counted, a perfect flow exists now or from
					// before, and the better of the old and new scores reaches goldScore. Example:
					// gold 5000, an earlier best of 5200, a perfect run now at 4000 gives max 5200
					// and passes.
					PlayerParameters.getInstance().DidPerfectNewLevel(round);
				}

				// Recorded after the gold check, so alreadyHadPerfect above is not affected by
				// this run.
				if(ScoreManager.GetInstance().perfectFlow)
				{
					PlayerParameters.getInstance().PerfectFlow(game.round);
				}

				// Indicate to that its character has won a story level
				PlayerParameters.getInstance().CharacterDidWinStoryLevel(round, game.currentCharacter);

				GameEventManager.StoryLevelWon();

				// Prompt only when this run reaches gold, the medal was not already won, and the
				// round is in the configured trigger list.
				int scoreToEarnGoldMedal = ri.goldScore;
				if(scoreTotal >= scoreToEarnGoldMedal && !HiddenRewardsManager.instance.HasPlayerWonGoldMedal(game.round) && Tweakables.appiraterGoldMedalTriggerLevels.Contains(game.round))
				{
					PlayerParameters.getInstance().AppiraterShouldBeShown();
				}

				// Reward
				RewardInfo bonusRewardInfo = GameParameters.GetInstance().GetRandomBonusRewardInfo();
				// The bonus is provided at once and kept in bonusReward, so the first reward panel
				// spawned in Update shows it.
				if(bonusRewardInfo.type != RewardInfo.Type.Empty && bonusRewardInfo.type != RewardInfo.Type.Invalid)
				{
					bonusReward = bonusRewardInfo;
					bonusRewardInfo.Provide();
					states.Add(EVictoryScreenState.reward);
				}
				// A round reward is given only once per round; its panel reads ri.rewardInfo again
				// when spawned in Update.
				if(!PlayerParameters.getInstance().DidPlayerGetRoundReward(round) &&
				   ri.rewardInfo != null &&
				   ri.rewardInfo.type != RewardInfo.Type.Invalid &&
				   PlayerParameters.getInstance().ShouldRewardBeGiven(ri.rewardInfo))
				{
					states.Add(EVictoryScreenState.reward);
					PlayerParameters.getInstance().ProvideRoundReward(round, ri);
				}

				// Cutscene next
				if(!string.IsNullOrEmpty(ri.endCutscene))
				{
					// A non-empty end cutscene makes Finish play it, unless a panel later chooses
					// restart or menu.
					nextChoice = EVictoryScreenNext.cutscene;
				}
			}
			// ================
			// SURVIVAL WIN
			// ================
			else if(game.mode == MenuGame.EMenuGameMode.Survival)
			{
				// Test if the flow is endless or not
				bool isEndless = false;
				// Checked before the round is incremented: the run is endless when the round just
				// won equals the number of survival rounds.
				if(GameParameters.GetInstance().roundListsSurvival.Count == game.round)
				{
					isEndless = true;
				}

				// Step to the next round
				game.round++;

				// The survival queue starts with the score panel; rewards come before the
				// leaderboards here, unlike in story.
				states.Add(EVictoryScreenState.survivalScore);

				// Update scores
				currentSurvivalScore = game.score;
				// The score before this round was kept in currentSurvivalScore, so the survival
				// panel can animate from it.
				game.score += scoreTotal;

				// Is that a player best score?
				currentBestScore = PlayerParameters.getInstance().getBestScoreForSurvival();
				// The event receives the already incremented round.
				GameEventManager.SetScoreVictorySurvival(game.score, game.round);

				// Save the current score
				if(game.score > currentBestScore)
				{
					// Survival best compares the accumulated run score, not the single-round
					// total.
					PlayerParameters.getInstance().setBestScoreForSurvival(game.score, game.currentCharacter);
				}
				
				// Save if this is the new furthest floor
				if(!isEndless)
				{
					// Non-endless runs store the furthest floor reached and save the run so it can
					// be resumed.
					PlayerParameters.getInstance().SetBestFloorSurvival(game.round);
					PlayerParameters.getInstance().SaveCurrentSurvivalGame(game);
				}

				// Reward
				RewardInfo bonusRewardInfo = GameParameters.GetInstance().GetRandomBonusRewardInfo();
				// Same bonus handling as in story mode; this reward shows on the first reward
				// panel.
				if(bonusRewardInfo.type != RewardInfo.Type.Empty && bonusRewardInfo.type != RewardInfo.Type.Invalid)
				{
					bonusReward = bonusRewardInfo;
					bonusRewardInfo.Provide();
					states.Add(EVictoryScreenState.reward);
				}
				// One reward state per qualifying challenge reward. Hard currency counts only with
				// an amount above 1 and only when ShouldRewardBeGiven agrees.
				foreach(RewardInfo ri in ChallengesManager.instance.currentRoundUnlockedRewardsList)
				{
					if(ri.type != RewardInfo.Type.Invalid && ri.type != RewardInfo.Type.Empty && (ri.type != RewardInfo.Type.HardCurrency || (ri.intParam > 1 && PlayerParameters.getInstance().ShouldRewardBeGiven(ri))))
					{
						states.Add(EVictoryScreenState.reward);
					}
				}

				// Leaderboards and the optional hint follow the rewards in survival.
				states.Add(EVictoryScreenState.leaderboards);
				if(currentHint != null) states.Add(EVictoryScreenState.hint);

				if(isEndless)
				{
					// The end panel is queued after the hint, and a first-time end reward after
					// it.
					states.Add(EVictoryScreenState.survivalEnd);
					if(!PlayerParameters.getInstance().DidPlayerGetSurvivalEndReward(game.currentCharacter))
					{
						// Provide a reward: character skin
						RewardInfo survivalEndReward = GameParameters.GetInstance().survivalRewards[game.currentCharacter];
						// The reward is looked up by character and provided immediately;
						// survivalReward is kept so it takes precedence over challenge rewards
						// when panels are spawned.
						if(survivalEndReward != null && survivalEndReward.type != RewardInfo.Type.Invalid && PlayerParameters.getInstance().ShouldRewardBeGiven(survivalEndReward))
						{
							states.Add(EVictoryScreenState.reward);
							survivalReward = survivalEndReward;

							PlayerParameters.getInstance().ProvideSurvivalEndReward(game.currentCharacter, survivalEndReward);
						}
					}

					// Call the event to test if the turtle skin challenge is won
					PlayerParameters.getInstance().CharacterDidWinSurvival(game.currentCharacter);

					// The event receives the turtle name derived from the pawn name.
					GameEventManager.SurvivalModeCompleted(PawnPlayer.GetTurtleNameFromPawnName(game.currentCharacter));
					// A finished endless run is not saved above, and any saved run is removed.
					PlayerParameters.getInstance().DeleteCurrentSurvivalGame();
				}
			}

			// ============
			// TUTO WIN
			// ============
			else if(game.mode == MenuGame.EMenuGameMode.Tuto)
			{
				// Tuto wins show the tuto victory panel first.
				states.Add(EVictoryScreenState.tutoVictory);
				
				int tutoRound = game.round;
				// Only rounds 1 to 4 report a tutorial step; other rounds send nothing.
				switch(tutoRound)
				{
					case 1:
						GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial1Win);
						break;
					case 2:
						GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial2Win);
						break;
					case 3:
						GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial3Win);
						break;
					case 4:
						GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial4Win);
						break;
				}

				// The first clear of a tuto round is recorded and gives one unit of the second
				// currency. Its reward panel is built in Update with a fixed RewardInfo.
				if(!PlayerParameters.getInstance().HasTutoRoundBeenPlayed(tutoRound))
				{
					PlayerParameters.getInstance().TutoRoundHasBeenPlayed(tutoRound);
					PlayerParameters.getInstance().addMoneyFist(1);
					states.Add(EVictoryScreenState.reward);
					
					// If story mode is satisfying the required score, unlock the corresponding speed checkpoint
					if(!PlayerParameters.getInstance().AreAllLevelsUnlocked())
					{
						// Finds the first story round gated by this tuto. It unlocks that round if
						// it is the very first one, or if the previous round's best reaches its
						// bronze score. Example: i = 2 checks floor 2's best against
						// roundLists[1].bronzeScore, then unlocks round 3.
						for(int i = 0; i < GameParameters.GetInstance().roundLists.Count; ++i)
						{
							RoundInfo ri = GameParameters.GetInstance().roundLists[i];
							if(ri.thresholdStoryOrTuto == tutoRound)
							{
								bool shouldUnlock = false;
								if(i == 0)
								{
									shouldUnlock = true;
								}
								else
								{
									RoundInfo riPrevious = GameParameters.GetInstance().roundLists[i-1];
									if(PlayerParameters.getInstance().getBestScoreStoryForFloor(i) >= riPrevious.bronzeScore)
									{
										shouldUnlock = true;
									}
								}
								
								if(shouldUnlock)
								{
									PlayerParameters.getInstance().DidUnlockNewLevel(i+1);
								}
								
								break;
							}
						}
					}
				}

				// Reported on every tuto win, first clear or not.
				GameEventManager.TutoRoundWin(game.round);
			}

			// =========
			PlayerParameters.getInstance().Save();
		}
		else
		{
			// =========
			// DEFEAT
			// =========
			if(game.mode == MenuGame.EMenuGameMode.Survival)
			{
				// Losing a survival run deletes its save, and the leaderboards and optional hint
				// are queued.
				PlayerParameters.getInstance().DeleteCurrentSurvivalGame();

				// WrapUp hint
				states.Add(EVictoryScreenState.leaderboards);
				if(currentHint != null) states.Add(EVictoryScreenState.hint);

				GameEventManager.SurvivalRoundFailed(game);
			}
			else if(game.mode == MenuGame.EMenuGameMode.Story)
			{
				// A story defeat queues only the hint; a tuto defeat queues nothing, so the defeat
				// panel is told it is the last screen.
				GameEventManager.StoryRoundFailed(game.round);

				// WrapUp hint
				if(currentHint != null) states.Add(EVictoryScreenState.hint);
			}
			else if(game.mode == MenuGame.EMenuGameMode.Tuto)
			{
				GameEventManager.TutoRoundFailed(game.round);
			}
			// =========
			PlayerParameters.getInstance().Save();
		}

		// ==== Retrieve score of the Leaderboards panel ====
		if(game.mode == MenuGame.EMenuGameMode.Story)
		{
			// Requested here, ahead of the panels, using the same keys the leaderboards panel is
			// given: the round in story, the survival score type in survival.
			OnlineScoreManager.instance.RetrieveScore(game.round);
		}
		else if(game.mode == MenuGame.EMenuGameMode.Survival)
		{
			OnlineScoreManager.instance.RetrieveScore(OnlineScoreManager.SURVIVAL_SCORE_TYPE);
		}

		// The next Update shows the first screen once and then switches to appearing.
		state = EVictoryScreenState.readyToAppear;
		NGUITools.SetActive(victoryPanel, false);
		NGUITools.SetActive(defeatPanel, false);
		NGUITools.SetActive(darkPanel, true);
		// The dark panel starts transparent so the tween in Update can fade it in.
		darkPanel.GetComponent<UIPanel>().alpha = 0;
	}
	
	/// <summary>
	/// Moves to loading, so the next Update spawns the queued panels, and re-enables input by
	/// hiding the big collider.
	/// </summary>
	public void OnFirstScreenDidAppear()
	{
		shouldLoadScreens = true;
		state = EVictoryScreenState.loading;
		NGUITools.SetActive(bigCollider, false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// This branch runs once, because the state changes to appearing at its end.
		if(state == EVictoryScreenState.readyToAppear)
		{
			MenuGame game = MenuManager.getInstance().currentMenuGame;

			TweenAlpha.Begin(darkPanel, alphaTweenDuration, 1f);
			// Health was set to 0 in Start on a loss, so this matches the defeat path there.
			if(game.currentHealth == 0)
			{
				NGUITools.SetActive(defeatPanel, true);
				SOLRALIOVictoryScreenDefeatPanel screen = defeatPanel.GetComponent<SOLRALIOVictoryScreenDefeatPanel>();
				currentScreen = screen;
				// The second argument is true when no panels are queued, meaning this screen is
				// the last one.
				screen.Init(this, states.Count == 0, game.round);
				screen.Begin();
				defeatPanel.GetComponent<UIPanel>().alpha = 0;
				UITweener tweener = TweenAlpha.Begin(defeatPanel, alphaTweenDuration, 1f);
				// The one-shot handler calls OnFirstScreenDidAppear when the defeat fade ends; the
				// victory branch registers nothing and only passes this component to its panel.
				EventDelegate.Add(tweener.onFinished, OnFirstScreenDidAppear, true);
			}
			else
			{
				NGUITools.SetActive(victoryPanel, true);
				SOLRALIOVictoryScreenVictory screen = victoryPanel.GetComponent<SOLRALIOVictoryScreenVictory>();
				currentScreen = screen;
				screen.Init(this, states.Count == 0);
				screen.Begin();
			}
			state = EVictoryScreenState.appearing;
		}
		else if(state == EVictoryScreenState.loading)
		{
			// The first loading frame spawns every queued panel; the following frame leaves the
			// loading state.
			if(shouldLoadScreens)
			{
				MenuGame game = MenuManager.getInstance().currentMenuGame;
				int round = game.round;
				RoundInfo ri = GameParameters.GetInstance().roundLists[round-1];
				rewardPanels = new List<SOLRALIOVictoryScreenPanel>();
				// Index of the last queued state, compared with panelsLoaded to flag the final
				// panel.
				int lastPanelIndex = states.Count-1;
				int panelsLoaded = 0;
				// Panels are spawned in queue order. Only the last one in the queue is told it is
				// last, through "panelsLoaded == lastPanelIndex". For example, with 4 queued
				// states, only the panel at index 3 gets true.
				foreach(EVictoryScreenState state in states)
				{
					if(state == EVictoryScreenState.storyScore)
					{
						// Prefabs are loaded by path from Resources and parented under
						// anchorObject.
						GameObject prefab = (GameObject)Resources.Load("Screens/VictoryScreenPanels/SOLRALIOVictoryScreenStoryScore");
						GameObject gObject = NGUITools.AddChild(anchorObject, prefab);
						storyScorePanel = gObject.GetComponent<SOLRALIOVictoryScreenPanel>();

						((SOLRALIOVictoryScreenStoryScorePanel)storyScorePanel).Init(
							this,
							panelsLoaded == lastPanelIndex,
							currentBestScore,
							ScoreManager.GetInstance().score,
							ScoreManager.GetInstance().scoreTotal,
							ri.bronzeScore,
							ri.silverScore,
							ri.goldScore,
							alreadyHadPerfect,
							round
						);
					}
					else if(state == EVictoryScreenState.survivalScore)
					{
						GameObject prefab = (GameObject)Resources.Load("Screens/VictoryScreenPanels/SOLRALIOVictoryScreenSurvivalScore");
						GameObject gObject = NGUITools.AddChild(anchorObject, prefab);
						// The survival panel gets the score before this round, then that score
						// plus the round's score and plus its total.
						survivalScorePanel = gObject.GetComponent<SOLRALIOVictoryScreenSurvivalScore>();

						((SOLRALIOVictoryScreenSurvivalScore)survivalScorePanel).Init(
							this,
							panelsLoaded == lastPanelIndex,
							currentSurvivalScore,
							currentSurvivalScore + ScoreManager.GetInstance().score,
							currentSurvivalScore + ScoreManager.GetInstance().scoreTotal,
							round
						);
					}
					else if(state == EVictoryScreenState.leaderboards)
					{
						GameObject prefab = (GameObject)Resources.Load("Screens/VictoryScreenPanels/SOLRALIOVictoryScreenLeaderboards");
						GameObject gObject = NGUITools.AddChild(anchorObject, prefab);
						// The leaderboard key is the survival score type or the story round, the
						// same as the RetrieveScore call in Start.
						lbPanel = gObject.GetComponent<SOLRALIOVictoryScreenPanel>();

						((SOLRALIOVictoryScreenLeaderboards)lbPanel).Init(
							this,
							panelsLoaded == lastPanelIndex,
							game.mode == MenuGame.EMenuGameMode.Survival ? OnlineScoreManager.SURVIVAL_SCORE_TYPE : round
						);
					}
					else if(state == EVictoryScreenState.hint)
					{
						GameObject prefab = (GameObject)Resources.Load("Screens/VictoryScreenPanels/SOLRALIOVictoryScreenWrapUpHint");
						GameObject gObject = NGUITools.AddChild(anchorObject, prefab);
						hintPanel = gObject.GetComponent<SOLRALIOVictoryScreenPanel>();

						((SOLRALIOVictoryScreenWrapUpHint)hintPanel).Init(
							this,
							panelsLoaded == lastPanelIndex,
							currentHint
						);
					}
					else if(state == EVictoryScreenState.reward)
					{
						GameObject prefab = (GameObject)Resources.Load("Screens/VictoryScreenPanels/SOLRALIOVictoryScreenRoundReward");
						GameObject gObject = NGUITools.AddChild(anchorObject, prefab);
						SOLRALIOVictoryScreenPanel rewardPanel = gObject.GetComponent<SOLRALIOVictoryScreenPanel>();
						
						RewardInfo currentRewardInfo = null;
						// Reward sources are tried in order: the bonus reward, used once and then
						// cleared, then the mode-specific reward.
						if(bonusReward != null)
						{
							currentRewardInfo = bonusReward;
							bonusReward = null;
						}
						// In story mode, every reward panel after the bonus shows the round's
						// reward info.
						if(currentRewardInfo == null && game.mode == MenuGame.EMenuGameMode.Story)
						{
							currentRewardInfo = ri.rewardInfo;
						}
						if(currentRewardInfo == null && game.mode == MenuGame.EMenuGameMode.Survival)
						{
							// We want to prioritize the probability to get the challenge reward before the survival end reward
							if(survivalReward != null)
							{
								// In survival, the end reward is used once and cleared before
								// challenge rewards are popped.
								currentRewardInfo = survivalReward;
								survivalReward = null;
							}
							else
							{
								// Pop the current Challenge rewards available one by one, we don't want the doublons (8+2+2)
								currentRewardInfo = ChallengesManager.instance.PopReward();
								// Hard-currency rewards of amount 1 are skipped; the loop stops
								// when PopReward returns null.
								while(currentRewardInfo != null && currentRewardInfo.type == RewardInfo.Type.HardCurrency && currentRewardInfo.intParam == 1)
								{
									currentRewardInfo = ChallengesManager.instance.PopReward();
								}
							}
						}
						if(currentRewardInfo == null && game.mode == MenuGame.EMenuGameMode.Tuto)
						{
							// Tuto reward panels get a fixed RewardInfo with amount "1".
							currentRewardInfo = new RewardInfo(RewardInfo.rewardTypeStrings[0], "1");
						}
						
						((SOLRALIOVictoryScreenRoundRewardPanel)rewardPanel).Init(
							this,
							panelsLoaded == lastPanelIndex,
							currentRewardInfo,
							nextChoice == EVictoryScreenNext.cutscene
						);
						
						// Kept in spawn order so PromptNextScreen can pair it with the matching
						// reward state.
						rewardPanels.Add(rewardPanel);
					}
					else if(state == EVictoryScreenState.tutoVictory)
					{
						GameObject prefab = (GameObject)Resources.Load("Screens/VictoryScreenPanels/SOLRALIOVictoryScreenTutoVictory");
						GameObject gObject = NGUITools.AddChild(anchorObject, prefab);
						tutoVictoryPanel = gObject.GetComponent<SOLRALIOVictoryScreenPanel>();

						((SOLRALIOVictoryScreenTutoVictory)tutoVictoryPanel).Init(
							this,
							panelsLoaded == lastPanelIndex,
							round
						);
					}
					else if(state == EVictoryScreenState.survivalEnd)
					{
						GameObject prefab = (GameObject)Resources.Load("Screens/VictoryScreenPanels/SOLRALIOVictoryScreenSurvivalEnd");
						GameObject gObject = NGUITools.AddChild(anchorObject, prefab);
						survivalEndPanel = gObject.GetComponent<SOLRALIOVictoryScreenPanel>();

						survivalEndPanel.Init(
							this,
							panelsLoaded == lastPanelIndex
						);
					}

					// Counts every queued state, matched or not, so the last-panel flag follows
					// queue positions.
					panelsLoaded++;
				}

				// Cleared so the next loading frame takes the branch below instead of spawning
				// again.
				shouldLoadScreens = false;
			}
			else
			{
				MenuGame game = MenuManager.getInstance().currentMenuGame;
				// On victory the first queued panel is shown right away; on defeat the next panel
				// waits until the defeat screen calls OnPanelEnd.
				if(game.currentHealth > 0)
				{
					state = EVictoryScreenState.victory;
					PromptNextScreen();
				}
				else
				{
					state = EVictoryScreenState.defeat;
				}
			}
		}
	}
	
	public void OnVictoryScreenTapped()
	{
		// Taps are forwarded to whichever panel is current.
		currentScreen.OnTap();
	}

	public void OnAndroidBackButton()
	{
		// If the big collider is active, do not disturb
		if(!bigCollider.activeSelf)
		{
			// Back presses are ignored while a slide or a scene change is blocking input.
			currentScreen.OnAndroidBackButton();
		}
	}

	public void OnPanelEnd(EVictoryScreenNext nextValue = EVictoryScreenNext.none)
	{
		if(nextValue != EVictoryScreenNext.none)
		{
			// A pending cutscene is kept unless the panel asks for restart or menu. Example: with
			// cutscene pending, next is ignored but menu replaces it.
			if(nextChoice != EVictoryScreenNext.cutscene || nextValue == EVictoryScreenNext.restart || nextValue == EVictoryScreenNext.menu)
			{
				nextChoice = nextValue;
			}
		}
		PromptNextScreen();
	}

	void PromptNextScreen()
	{
		// The outgoing panel is kept so a slide can push it away and OnScreenDidSlide can hide it.
		formerScreen = currentScreen;

		if(formerScreen != null)
		{
			// If the screen does not get out, we disable it now
			if(states.Count == 0 || !DoesNewScreenComeSliding(states[0]))
			{
				NGUITools.SetActive(formerScreen.gameObject, false);
			}
		}

		if(states.Count == 0)
		{
			// Input stays blocked while Finish changes scene.
			NGUITools.SetActive(bigCollider, true);
			Finish();
		}
		else
		{
			EVictoryScreenState firstState = states[0];
			// States are consumed from the front, in the order Start queued them.
			states.RemoveAt(0);

			switch(firstState)
			{
				case EVictoryScreenState.storyScore:
				{
					state = EVictoryScreenState.storyScore;
					currentScreen = storyScorePanel;
				}
				break;

				case EVictoryScreenState.survivalScore:
				{
					state = EVictoryScreenState.survivalScore;
					currentScreen = survivalScorePanel;
				}
				break;

				case EVictoryScreenState.reward:
				{
					state = EVictoryScreenState.reward;
					// Reward panels are taken from the front, in step with the reward states.
					currentScreen = rewardPanels[0];
					rewardPanels.RemoveAt(0);
				}
				break;

				case EVictoryScreenState.leaderboards:
				{
					state = EVictoryScreenState.leaderboards;
					currentScreen = lbPanel;
				}
				break;

				case EVictoryScreenState.hint:
				{
					state = EVictoryScreenState.hint;
					currentScreen = hintPanel;
				}
				break;

				case EVictoryScreenState.tutoVictory:
				{
					state = EVictoryScreenState.tutoVictory;
					currentScreen = tutoVictoryPanel;
				}
				break;

				case EVictoryScreenState.survivalEnd:
				{
					state = EVictoryScreenState.survivalEnd;
					currentScreen = survivalEndPanel;
				}
				break;
			}

			// The panel is activated before it is positioned, tweened or started.
			NGUITools.SetActive(currentScreen.gameObject, true);

			// If the new screen comes and push the older go ahead
			if(DoesNewScreenComeSliding(firstState))
			{
				// Play slide whoosh sound
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ChallengePanelAppear);

				// The new panel starts one screen width to the right and moves to zero while the
				// old one moves one width to the left, both over 0.5 s.
				int screenWidth = AdaptableUIElement.screenWidth;
				currentScreen.transform.localPosition = new Vector3(screenWidth, 0, 0);

				float slideOutTweenDuration = 0.5f;
				UITweener tweener = TweenPosition.Begin(currentScreen.gameObject, slideOutTweenDuration, Vector3.zero);
				tweener.method = UITweener.Method.EaseInOut;
				// The one-shot callback starts the new panel only once the slide is over.
				EventDelegate.Add(tweener.onFinished, OnScreenDidSlide, true);
				
				// The former panel has no callback; OnScreenDidSlide hides it.
				tweener = TweenPosition.Begin(formerScreen.gameObject, slideOutTweenDuration, new Vector3(-screenWidth, 0, 0));
				tweener.method = UITweener.Method.EaseInOut;
				
				// The big collider should block all interacrions
				NGUITools.SetActive(bigCollider, true);
			}
			// If new screen is just going to appear, begin it right away
			else
			{
				// Panels that do not slide start immediately.
				currentScreen.Begin();
			}
		}
	}

	/// <summary>
	/// Runs at the end of the slide: hides the pushed panel, frees input, and only then starts the
	/// new panel.
	/// </summary>
	void OnScreenDidSlide()
	{
		// Disable the old screen when the new one pushes it away
		if(formerScreen != null)
		{
			NGUITools.SetActive(formerScreen.gameObject, false);
		}
		// Disable the bigCollider
		NGUITools.SetActive(bigCollider, false);
		currentScreen.Begin();
	}

	void Finish()
	{
		MenuGame game = MenuManager.getInstance().currentMenuGame;
		if(game.mode == MenuGame.EMenuGameMode.Story || game.mode == MenuGame.EMenuGameMode.Tuto)
		{
			// Story and tuto reset health and score for the next run; survival keeps the
			// accumulated score and the already incremented round.
			game.currentHealth = game.currentHealthMax;
			game.score = 0;
		}

		switch(nextChoice)
		{
			case EVictoryScreenNext.cutscene:
			{
				// The cutscene belongs to the round just played, read before any increment below.
				RoundInfo ri = GameParameters.GetInstance().roundLists[game.round-1];
				// With no earlier best score, the player is sent back to the map after the
				// cutscene.
				bool firstRound = (currentBestScore <= 0);
				
				// Determine if all levels are unlocked
				bool allLevelsUnlocked = PlayerParameters.getInstance().AreAllLevelsUnlocked();
				// If not all levels are unlocked, test if a new level has been win
				int round = game.round;
				// Counts the next round as reachable when this round's best reaches bronze, the
				// next round exists, its tuto was played, and the first component of the thumbs
				// amount exceeds thresholdThumbs. Example: threshold 10 with 11 thumbs passes,
				// with 10 it fails.
				if (!allLevelsUnlocked &&
				    PlayerParameters.getInstance().getBestScoreStoryForFloor(round) >= GameParameters.GetInstance().roundLists[round-1].bronzeScore &&
				    GameParameters.GetInstance().roundLists.Count > round)
				{
					RoundInfo nextStoryRoundToUnlock = GameParameters.GetInstance().roundLists[round];
					int thumbsNeeded = nextStoryRoundToUnlock.thresholdThumbs;
					int tutoRoundNeeded = nextStoryRoundToUnlock.thresholdStoryOrTuto;
					// Also, check if the tuto corresponding to that level had been played so player couldn't look online what is inside
					if(PlayerParameters.getInstance().HasTutoRoundBeenPlayed(tutoRoundNeeded))
					{
						// Is player thumb amount validates the thumb needed condition?
						if((int)PlayerParameters.getInstance().GetThumbsAmount().x > thumbsNeeded)
						{
							allLevelsUnlocked = true;
						}
					}
				}
				
				// In case player doesn't want to replay the story mode, plays the next survival or story cinemat
				// Go to the next checkpoint
				if(firstRound || !allLevelsUnlocked || game.round >= GameParameters.GetInstance().roundLists.Count)
				{
					// A first clear, a locked next round or the last round plays the cutscene and
					// then returns to the map.
					MenuManager.getInstance().GoToCutScene(ri.endCutscene, MenuManager.EMenuState.TurtlesLair, TurtlesLairManager.ETurtlesLairState.Map);
				}
				// Go to next level directly!
				else
				{
					// Otherwise the round advances and the cutscene leads straight into the game
					// scene.
					game.round++;
					PlayerParameters.getInstance().SetCurrentStoryLevel(game.round);
					MenuManager.getInstance().GoToCutScene(ri.endCutscene, MenuManager.EMenuState.IngameScene, TurtlesLairManager.ETurtlesLairState.Main);
				}
			}
			break;
			
			case EVictoryScreenNext.next:
			{
				// A pending tuto round replaces the story game with a new tuto game.
				if(game.mode == MenuGame.EMenuGameMode.Story && PlayerParameters.getInstance().GetTutoRoundToPlay() > 0)
				{
					// This is the step that switch the mode from Story to Tuto
					MenuGame newGameSettings = new MenuGame(game.currentCharacter, MenuGame.EMenuGameMode.Tuto);
					newGameSettings.round = PlayerParameters.getInstance().GetTutoRoundToPlay();
					// Make sure the inventory is null for a tuto
					newGameSettings.inventory = null;
					// Setting the new game as current makes the loading scene start the tuto.
					MenuManager.getInstance().currentMenuGame = newGameSettings;
					
					// Make settings to match tuto requirements
					SOLRALIOTutosManager.instance.SetupSpecialSettings();
					
					// Load the ingameScene
					GameEventManager.ChangeScene("loadingScene");
				}
				else
				{
					// If the game mode was a story: step the round
					if(game.mode == MenuGame.EMenuGameMode.Story)
					{
						// Story saves the new current level; tuto only advances its round.
						game.round++;
						PlayerParameters.getInstance().SetCurrentStoryLevel(game.round);
					}
					else if(game.mode == MenuGame.EMenuGameMode.Tuto)
					{
						game.round++;
					}
					
					// In case there is a cutscene to play in next round
					// In case of the tuto: although there is never a cutscene to launch, this condition prevent from launching the first ingameScene
					if(!MenuManager.getInstance().CheckAndLaunchStoryBeginningCutScene())
					{
						// The loading scene is entered only when no story beginning cutscene was
						// launched.
						SOLRALIOTutosManager.instance.SetupSpecialSettings();
						GameEventManager.ChangeScene("loadingScene");
					}
				}
			}
			break;
			
			case EVictoryScreenNext.menu:
			{
				// Leaving the first tuto for the map reports a tutorial step.
				if(game.mode == MenuGame.EMenuGameMode.Tuto && game.round == 1)
				{
					GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial1MapButton);
				}

				// Soundtrack: Keep musics through next change scene
				SoundManager.Instance.doNotStopMusicOnSceneChange = true;
				
				// The music flag set just above keeps the soundtrack playing through this scene
				// change.
				MenuManager.getInstance().GoToScene(
					MenuManager.EMenuState.TurtlesLair,
					TurtlesLairManager.ETurtlesLairState.Map
				);
			}
			break;
			
			case EVictoryScreenNext.restart:
			{
				// Reloads with the same game settings, already reset above for story and tuto.
				SOLRALIOTutosManager.instance.SetupSpecialSettings();
				GameEventManager.ChangeScene("loadingScene");
			}
			break;
			
			case EVictoryScreenNext.ninjutsu:
			{
				// Soundtrack: Keep musics through next change scene
				SoundManager.Instance.doNotStopMusicOnSceneChange = true;
				// Opens the ninjas view of the lair with the music kept playing.
				MenuManager.getInstance().GoToScene(
					MenuManager.EMenuState.TurtlesLair,
					TurtlesLairManager.ETurtlesLairState.Ninjas
				);
			}
			break;

			case EVictoryScreenNext.gears:
			{
				// Soundtrack: Keep musics through next change scene
				SoundManager.Instance.doNotStopMusicOnSceneChange = true;
				// Opens the gear view of the lair with the music kept playing.
				MenuManager.getInstance().GoToScene(
					MenuManager.EMenuState.TurtlesLair,
					TurtlesLairManager.ETurtlesLairState.Gear
				);
			}
			break;
		}
	}

	/// <summary>
	/// Reward, leaderboards, hint and survival-end panels slide in; score and tuto victory panels
	/// appear in place.
	/// </summary>
	bool DoesNewScreenComeSliding(EVictoryScreenState state)
	{
		if(state == EVictoryScreenState.reward ||
		   state == EVictoryScreenState.leaderboards ||
		   state == EVictoryScreenState.hint ||
		   state == EVictoryScreenState.survivalEnd)
		{
			return true;
		}

		return false;
	}
}
