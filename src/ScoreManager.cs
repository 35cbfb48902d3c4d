/*
 * Keeps one scene-wide record of a battle's score, kills, loot, combo streak and super-move meter,
 * and is driven by GameEventManager events it subscribes to in Awake and removes in OnDestroy.
 * Successful player hits grow the combo streak and the score, and fill superMoveRatio, which rolls
 * over into superMoveMultiplier. Hits on the player, or the combo timer running out in Update,
 * reset the combo unless a booster saves it. Update also detects a win (last wave cleared) or a
 * loss (player dead and the lose delay elapsed), and GameEnd then totals the score and grades the
 * medal. Start must run InitAttackMoves before ResetVariables, because resetting the combo indexes
 * attackMoves.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreManager : MonoBehaviour
{
 	/// <summary>
 	/// Set in Awake, so GetInstance returns whichever instance woke last and null before any has.
 	/// </summary>
 	private static ScoreManager instance;

    private long _score;
	public int earnedCoins = 0;
	public int earnedPaddos = 0;
	private int _kills;
    private int superMoveMultiplier_;
	private int _currentComboStreak;
	
	//Game status
	public enum GameStatus
	{
		Defeat,
		WinNoMedal,
		Bronze,
		Silver,
		Gold,
		NotFinished,
		Restarting
	}
	/// <summary>
	/// Indexed by the enum's integer value, so its order must match the GameStatus declaration.
	/// </summary>
	static string[] gameStatusString = {"Defeat", "WinNoMedal", "Bronze", "Silver", "Gold", "NotFinished", "Restarting" };
	public static string GetGameStatusString(GameStatus gameStatus)
	{
		return gameStatusString[(int)(gameStatus)];
	}
	/// <summary>
	/// Ranks finished results from Gold as 1 down to Defeat as 5; NotFinished and Restarting fall
	/// through to -1.
	/// </summary>
	public static int GetGameStatusInt(GameStatus gameStatus)
	{
		int ret = -1;
		if (gameStatus == GameStatus.Gold)
		{
			ret = 1;
		}
		else if (gameStatus == GameStatus.Silver)
		{
			ret = 2;
		}
		else if (gameStatus == GameStatus.Bronze)
		{
			ret = 3;
		}
		else if (gameStatus == GameStatus.WinNoMedal)
		{
			ret = 4;
		}
		else if (gameStatus == GameStatus.Defeat)
		{
			ret = 5;
		}
		return ret;
	}
	/// <summary>
	/// WinNoMedal is not counted as a win here, although SetGameStatus assigns it after a victory.
	/// </summary>
	public static bool IsGameStatusWin(GameStatus gameStatus)
	{
		bool ret = false;
		if(gameStatus == GameStatus.Bronze
		   || gameStatus == GameStatus.Silver
		   || gameStatus == GameStatus.Gold)
		{
			ret = true;
		}
		return ret;
	}
	
    /// <summary>
    /// Every assignment, including the reset to 0 and each += per hit, raises ScoreChanged with the
    /// new value.
    /// </summary>
    public long score
    {
        get
        {
            return _score;
        }
        set
        {
            _score = value;
            GameEventManager.ScoreChanged(value);
        }
    }

    public long scoreTotal { get; set; }

	public GameStatus gameStatus { get; set;}
    public int lastMoveScore {get; set;}
    public int kills
    {
        get
        {
            return _kills;
        }
        set
        {
            _kills = value;
            GameEventManager.KillsChanged(value);
        }
    }

    public PawnPlayer pawnPlayer { get; set; }

	public bool playerDead { get; set; }

	/// <summary>
	/// Eight flags, one per attack-type index, marking which moves were used since the last reset;
	/// the first use of a move earns the larger super-meter increment and counts as a critical hit.
	/// </summary>
	public List<bool> attackMoves { get; set; }
	public int attackMovesUsed { get; set; }
	public bool gameEnd { get; set; }
	public float gameLoseTimer { get; set; }

	//superMove
	public float superMoveRatio { get; set; }
	/// <summary>
	/// The setter only acts on a real change: it broadcasts the new level with the count of used
	/// attack types taken before clearing them, then clears the flags so variety has to be rebuilt
	/// for the next level.
	/// </summary>
	public int superMoveMultiplier
	{
		get
		{
			return superMoveMultiplier_;
		}
		set
		{
			if(superMoveMultiplier_ != value)
			{
				superMoveMultiplier_ = value;
				GameEventManager.SuperMoveMultiplierChanged(superMoveMultiplier_, GetVarietyAttackCount());
				ResetAttackMoves();
			}
		}
	}
	
	//Score related stuff
	public float baseScoreSuperMoveMultiplier { get; set; }
	public float superMoveScoreMultiplier { get; set;}
	
	//Combo
	public int currentComboStreak
	{
		get
		{
			return _currentComboStreak;
		}
		set
		{
			if(value != _currentComboStreak)
			{
				_currentComboStreak = value;
				// The clamp runs after the change check, so the event carries the clamped value;
				// with a maximum of 10, assigning 12 stores and announces 10.
				_currentComboStreak = Mathf.Min(_currentComboStreak, Tweakables.maxMultiplierValue);
				GameEventManager.ComboStreakChanged(_currentComboStreak);
				
			}
		}
	}
	public float comboTimer { get; set; }
	public bool perfectFlow { get; set; }
	public long perfectFlowBonus { get; set; }

	public int totalRewardChances { get; set; }
	public int totalBoosterChances { get; set; }

	//stats 
	public float battleDuration { get; set; }
	public int playerReceiveHitCount { get; set; }
	public int playerCounterCount { get; set; }

    public static ScoreManager GetInstance()
    {
        return instance;
    }

	/// <summary>
	/// Every subscription here is mirrored in OnDestroy, so the event lists don't keep calling a
	/// destroyed instance.
	/// </summary>
	void Awake()
    {
    	instance = this;
		GameEventManager.OnPawnDead += OnPawnDead;
		GameEventManager.OnTargetHit += OnTargetHit;
		GameEventManager.OnPlayerTargetHitSuccess += OnPlayerTargetHitSuccess;
		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
		GameEventManager.OnPawnStateChange += OnPawnStateChange;
		GameEventManager.OnNewEnnemyWave += OnNewEnnemyWave;
		GameEventManager.OnPawnSpawned += OnPawnSpawned;
		GameEventManager.OnBossEscape += OnBossEscape;
		GameEventManager.OnGameReadyToStart += OnGameReadyToStart;
    }

	// Use this for initialization
	void Start()
	{
		InitAttackMoves();
		InitRewardChances();
		ResetVariables();
	}
	
	void OnDestroy()
	{
		GameEventManager.OnPawnDead -= OnPawnDead;
		GameEventManager.OnTargetHit -= OnTargetHit;
		GameEventManager.OnPlayerTargetHitSuccess -= OnPlayerTargetHitSuccess;
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
		GameEventManager.OnPawnStateChange -= OnPawnStateChange;
		GameEventManager.OnNewEnnemyWave -= OnNewEnnemyWave;
		GameEventManager.OnPawnSpawned -= OnPawnSpawned;
		GameEventManager.OnBossEscape -= OnBossEscape;
		GameEventManager.OnGameReadyToStart -= OnGameReadyToStart;
	}
	
	/// <summary>
	/// Only the main player's pawn is stored; Update's battle logic waits until pawnPlayer is set.
	/// </summary>
	void OnPawnSpawned(Pawn pawn)
	{
		if(pawn.isMainPlayerPawn)
		{
			pawnPlayer = pawn.GetComponent<PawnPlayer>();
			superMoveScoreMultiplier = PlayerParameters.getInstance().GetSuperMoveScoreMultiplier(pawn.pawnName);
		}
	}

	public void OnGameRestart()
	{
		ResetVariables();
	}
		
	public void ResetVariables()
	{
		// Restarting is set first so ResetComboVariables clears the streak even when a booster
		// would save it; NotFinished is set once the reset is done.
		gameStatus = GameStatus.Restarting;
		score = 0;
		scoreTotal = 0;
		lastMoveScore = 0;
		kills = 0;
		playerDead = false;
		// Delay between the player's death and the loss being declared in Update.
		gameLoseTimer = Tweakables.gameLoseTimer;
		attackMovesUsed = 0;
		gameEnd = false;
		earnedCoins = 0;
		earnedPaddos = 0;
		baseScoreSuperMoveMultiplier = 1;
		ResetComboVariables();
		perfectFlow = true;
		perfectFlowBonus = 0;
		gameStatus = GameStatus.NotFinished;
		playerReceiveHitCount = 0;
		playerCounterCount = 0;
	}
	/// <summary>
	/// Adds with +=, so the totals are only correct when called once, from Start; they are the
	/// upper bounds for the loot draws in PawnGiveDeathReward.
	/// </summary>
	void InitRewardChances()
	{
		totalRewardChances += Tweakables.rewardChancesCoins;
		totalRewardChances += Tweakables.rewardChancesPaddos;
		totalRewardChances += Tweakables.rewardChancesBooster;
		
		for (int i = 0; i < 8 ; i++)
		{
			totalBoosterChances += BoostersManager.rewardBoosterChances[i];
		}
	}
	/// <summary>
	/// forHit means the player was struck. The reset is skipped in god mode and when the booster
	/// says to save the streak, except during a restart. Every reset clears the streak and loses
	/// perfect flow.
	/// </summary>
	void ResetComboVariables(bool forHit = false)
	{
		if(!Tweakables.godMode)
		{
			if(gameStatus == GameStatus.Restarting || !BoostersManager.GetInstance().ShouldSaveComboStreak())
			{
				currentComboStreak = 0;
				if(perfectFlow)
				{
					perfectFlow = false;
					GameEventManager.PerfectFlowLost();
				}
				if(forHit)
				{
					// On a hit, a partly filled meter is emptied first; only an already empty
					// meter costs one multiplier level, never going below 0. Example: ratio 0,
					// multiplier 2 gives multiplier 1, and the combo timer restarts because a
					// level remains.
					if(superMoveRatio == 0)
					{
						superMoveMultiplier = Mathf.Max(0, superMoveMultiplier - 1);
					}
					else
					{
						superMoveRatio = 0;
					}
					if(superMoveRatio > 0 || superMoveMultiplier > 0)
					{
						comboTimer = Tweakables.comboTimer;
					}
					else
					{
						comboTimer = 0;
					}
				}
				else
				{
					// A non-hit reset, such as the timer expiring or a restart, clears the meter
					// and multiplier entirely.
					comboTimer = 0;
					superMoveRatio = 0;
					superMoveMultiplier = 0;
				}
				ResetAttackMoves();
			}
		}
		// Hits are counted even when god mode or a booster prevented the reset.
		if(forHit)
		{
			playerReceiveHitCount++;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		// Battle logic only runs in GameRunning or TempBeforeTuto after PawnManager has
		// initialised, and only while a player pawn exists and the game hasn't ended.
		if((GUIManager.GetInstance().menuState == GUIManager.MenuState.GameRunning
		    || GUIManager.GetInstance().menuState == GUIManager.MenuState.TempBeforeTuto) 
		   && PawnManager.GetInstance().initializedDone)
		{
			if(pawnPlayer && !gameEnd)
			{
				// The combo timer is frozen during a super move and whenever the tutorial
				// disallows it; when it expires, the combo is reset without the hit penalties.
				if((comboTimer > 0)
				   && (!FightManager.GetInstance().IsSuperMoveStateOn())
				   && (SOLRALIOTutosManager.instance.CanTimerCancelTPMeter()))
				{
					comboTimer -= Time.deltaTime;
					if(comboTimer <= 0)
					{
						ResetComboVariables();
					}
				}
				if(FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.WaitingInput)
				{
		            // While waiting for super-move input, the meter mirrors FightManager's
		            // remaining-time ratio instead of hit gains.
		            superMoveRatio = FightManager.GetInstance().GetSuperMoveTimeRatio();
					GameEventManager.SuperMoveRatioDecreased(superMoveRatio);
		        }
				//game win
				if(FightManager.GetInstance().IsCurrentlyLastWave()
				   && PawnManager.GetInstance().enemyPawns.Count == 0
				   && pawnPlayer.pawnState == default(Pawn.PawnState))
				{
					GameEventManager.GameWin();
					GameEnd(true);
				}
				//game lose
				if(!gameEnd && playerDead)
				{
					if(gameLoseTimer > 0)
					{
						gameLoseTimer -= Time.deltaTime;
					}
					else
					{
						GameEventManager.GameLose();
						GameEnd(false);
					}
				}
				// Accumulates only while the battle runs; it is reset by OnGameReadyToStart, not
				// by ResetVariables.
				battleDuration += Time.deltaTime;
			}
		}
	}
	
	void OnGameReadyToStart()
	{
		battleDuration = 0f;
	}
	/// <summary>
	/// gameEnd is set first so Update stops, and the scores are totalled before SetGameStatus
	/// compares scoreTotal with the medal thresholds.
	/// </summary>
	void GameEnd(bool win)
	{
		gameEnd = true;
        SoundManager.Instance.StopMusic(1);
		if(win)
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.Victory);
		}
		else
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.Defeat);
		}
		CalculateFinalScores();
		SetGameStatus(win);
		GameEventManager.GameEnd();
	}
    void CalculateFinalScores()
    {
        if(perfectFlow)
        {
            // Perfect flow survives only if the combo was never reset; example: score 1000 with a
            // percentage of 0.1 gives a bonus of 100 and a total of 1100, with the cast truncating
            // fractions.
            perfectFlowBonus = (long)(score * Tweakables.perfectFlowBonusPercentage);
        }
        else
        {
            perfectFlowBonus = 0;
        }

    	scoreTotal = score + perfectFlowBonus;
        if(Tweakables.debugLogScore)
        {
            Debug.Log("Base score " + score + " + perfect flow bonus " + perfectFlowBonus + " = " + scoreTotal);
        }
    }
	void SetGameStatus(bool isVictory)
	{
        if(isVictory)
        {
            RoundInfo roundInfo = PawnManager.GetInstance().currentRoundInfo;
            int bronzeScore = roundInfo.bronzeScore;
            int silverScore = roundInfo.silverScore;
            int goldScore = roundInfo.goldScore;
            
            // Comparisons are strict, so reaching a threshold exactly earns that medal; with
            // bronze 1000, silver 2000 and gold 3000, a total of 2000 is Silver.
            if (scoreTotal < bronzeScore)
            {
            	gameStatus = GameStatus.WinNoMedal;
            }
            else if (scoreTotal < silverScore)
            {
            	gameStatus = GameStatus.Bronze;
            }
            else if (scoreTotal < goldScore)
            {
            	gameStatus = GameStatus.Silver;
            }
            else
            {
            	gameStatus = GameStatus.Gold;
            }
        }
        else
        {
        	gameStatus = GameStatus.Defeat;
        }
	}

	/// <summary>
	/// Every enemy death counts as a kill, bystanders included, but bystanders are rewarded through
	/// TreasureDead in OnPawnStateChange; any non-enemy death marks the player dead.
	/// </summary>
	public void OnPawnDead(Pawn pawn)
	{
		if(pawn.isEnemy)
		{
			kills++;
			PawnAI pawnAI = (PawnAI)pawn;
			if(!pawnAI.isBystander)
			{
                PawnGiveDeathReward(pawn);
			}
		}
		else
		{
			playerDead = true;
		}
	}

    /// <summary>
    /// Rewards only enemies at exactly 0 hp. Bystanders roll one draw split coins, then paddos,
    /// then booster: with chances 50, 30 and 20, a draw of 0–49 gives coins, 50–79 paddos and 80–99
    /// a booster. Other enemies pay their table coins unless they transform when dead.
    /// </summary>
    public void PawnGiveDeathReward(Pawn pawn)
    {
    	if(pawn.isEnemy && pawn.hp == 0)
    	{
			PawnAI pawnAI = (PawnAI)pawn;
    		int coinsEarned = 0;
    		if(pawnAI.isBystander)
			{
				int rand = Random.Range(0, totalRewardChances);
				if(rand < Tweakables.rewardChancesCoins)
				{
					coinsEarned = Tweakables.rewardCoinsAmount;
					coinsEarned *= PlayerParameters.getInstance().GetEarnedCoinsMod(pawnPlayer.pawnName) * BoostersManager.GetInstance().GetLootMultiplier();
					earnedCoins += coinsEarned;
					GameEventManager.CoinsReward(pawn, coinsEarned);
				}
				else if(rand < Tweakables.rewardChancesCoins + Tweakables.rewardChancesPaddos)
				{
					int paddos = 1 * BoostersManager.GetInstance().GetLootMultiplier();
					earnedPaddos += paddos;
					GameEventManager.PaddosReward(pawn, paddos);
				}
				else
				{
					// A second draw picks a booster by cumulative weight: booster i wins when the
					// draw is below the running sum of the first i+1 chances.
					rand = Random.Range(0, totalBoosterChances);				
					int rewardBoosterChanceStart = 0;
					for (int i = 0; i < 8 ; i++)
					{
						rewardBoosterChanceStart += BoostersManager.rewardBoosterChances[i];
						if(rand < rewardBoosterChanceStart)
						{
							MenuGame mg = MenuManager.getInstance().currentMenuGame;
							int boosterObtained = 1 * BoostersManager.GetInstance().GetLootMultiplier();
							// The item is only added to the player's stock while a game menu
							// exists, but the reward event fires either way.
							if (mg != null)
							{
								PlayerParameters.getInstance().AddItemAmount(BoostersManager.boosterString[i], boosterObtained);
								PlayerParameters.getInstance().ObtainsABooster();
							}
							
							GameEventManager.BoosterReward(pawn, i, boosterObtained);
							break;
						}
					}
				}
			}
			else if(string.IsNullOrEmpty(pawnAI.transformsWhenDead))
			{
	    		// The table stores coins_reward as a boxed long. Example: reward 10, level 3 and a
	    		// level multiplier of 0.5 give 10 + 10×2×0.5 = 20, which is then multiplied by the
	    		// character's coin modifier and the loot multiplier.
	    		coinsEarned = (int)(long)((Dictionary<string, object>)GameParameters.GetInstance().enemies[pawn.pawnName])["coins_reward"];
	    		coinsEarned += (int)((float)coinsEarned * (pawn.currentLevel - 1) * Tweakables.coinsEnemyLevelMultiplier);

	    		coinsEarned *= PlayerParameters.getInstance().GetEarnedCoinsMod(pawnPlayer.pawnName) * BoostersManager.GetInstance().GetLootMultiplier();

				earnedCoins += coinsEarned;
				GameEventManager.CoinsReward(pawn, coinsEarned);
			}
    	}
    }
    
	/// <summary>
	/// Creates exactly eight entries, which ResetAttackMoves and the move flags rely on.
	/// </summary>
	void InitAttackMoves()
	{
		attackMoves = new List<bool>();
		for (int i = 0; i < 8 ; i++)
		{
			attackMoves.Add(false);
		}
		attackMovesUsed = 0;
	}
	void ResetAttackMoves()
	{
		for (int i = 0; i < 8 ; i++)
		{
			attackMoves[i] = false;
		}
		attackMovesUsed = 0;
	}
	/// <summary>
	/// Bystanders pay loot on reaching TreasureDead. A dead enemy that returns to IdleGround and
	/// morphs when dead, or any pawn entering Morph, adds a full combo period to the timer.
	/// </summary>
	void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState)
	{
		if(pawn_.isEnemy
		   && newState == Pawn.PawnState.TreasureDead)
		{
			PawnAI pawnAI = (PawnAI)pawn_;
			if(pawnAI.isBystander)
			{
	            PawnGiveDeathReward(pawn_);
	        }
		}
		//Gives timer when pawn transform
		if(pawn_.isEnemy
		   && newState == Pawn.PawnState.IdleGround
		   && pawn_.hp <= 0)
		{
			PawnAI pawnAI = (PawnAI)pawn_;
			if(pawnAI.morphWhenDead)
			{
				comboTimer += Tweakables.comboTimer;
			}
		}
		if(newState == Pawn.PawnState.Morph)
		{
			comboTimer += Tweakables.comboTimer;
		}
	}
	void OnTargetHit(Hitable instigator, Hitable target, 
                    bool lastTriggerInSequence, bool isCharged,
                    AnimationEventInfo animationEventInfo, int damage, bool isCritical)
    {
    	// Only hits landing on a non-enemy pawn, the player, reset the combo, using the hit rules.
    	if(target)
    	{
			Pawn pawnTarget = target.GetComponent<Pawn>();
			if(pawnTarget && !pawnTarget.isEnemy)
			{
				ResetComboVariables(true);			
			}

    	}
    }
    
    /// <summary>
    /// A hit is critical when its converted attack type hasn't been used since the last reset; the
    /// bound check uses the raw input value, while the lookup uses the converted type.
    /// </summary>
    public bool IsHitCritical(Pawn.AttackInput attackInput, bool isCharged)
    {
    	bool ret = false;
    	if((int)attackInput < attackMoves.Count)
    	{
    		Pawn.AttackTypeCombo convertedAttackType = Pawn.ConvertAttackInputToAttackTypeCombo(attackInput, isCharged);
    		ret = !attackMoves[(int)convertedAttackType];
    	}
    	return ret;
    }
    void OnPlayerTargetHitSuccess(Pawn.AttackInput attackInput, bool isCharged, int damage)
	{
		
		// While the combo timer runs, or in god mode, the streak grows by the damage; otherwise it
		// restarts at the damage and baseCombo drops to 0 for scoring. Each hit refills the timer.
		int baseCombo = currentComboStreak;
		if(comboTimer > 0 || Tweakables.godMode)
		{
			currentComboStreak += damage;	
		}
		else
		{
			currentComboStreak = damage;
			baseCombo = 0;
		}
		comboTimer = Tweakables.comboTimer;

		// Zero-damage hits during a team combo only refresh the streak and timer and score
		// nothing.
		if(FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo
    	   && damage == 0)
		{
			return;
		}
    	float multiplier = 1f;
		
		int baseScore = 0;
		ScoreElements scoreElements = null;
		List<int> baseScoresList = GameParameters.GetInstance().scoreDicitonary["attack_type"];
		int bonusScore = 0;
        Pawn.AttackTypeCombo convertedAttackType;
		
		if( FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Execution
			|| FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo)
		{
			attackInput = Pawn.AttackInput.SuperMove;
            convertedAttackType = Pawn.AttackTypeCombo.TurtlePower;
			// During super-move execution or a team combo, score is qteNumber × the TurtlePower
			// base × the streak, and the hit counts as TurtlePower.
			lastMoveScore = TeamComboManager.GetInstance().qteNumber * baseScoresList[(int)Pawn.AttackTypeCombo.TurtlePower] * currentComboStreak;
		}
		else
		{
			convertedAttackType = Pawn.ConvertAttackInputToAttackTypeCombo(attackInput, isCharged);
			// multiplier is 1, so baseScore is the table value for the attack type.
			baseScore = (int)(baseScoresList[(int)convertedAttackType] * multiplier);
            lastMoveScore = CalculateScore(damage, baseScore, baseCombo);
		}
		string attackName = null;
		if(Pawn.IsAttackInputPowerMove(attackInput))
		{
			attackName = pawnPlayer.powerMoveName[attackInput];
		}
		else
		{
			attackName = Pawn.GetStringForAttackTypeCombo(convertedAttackType);
		}
        scoreElements = new ScoreElements(baseScore, currentComboStreak, bonusScore, damage, lastMoveScore, attackName);

        if(Tweakables.debugLogScore)
        {
            Debug.Log(attackName + " baseScore " + baseScore + " currentComboMultiplier " + baseCombo + " damage " + damage + " lastScore " + lastMoveScore);
        }
        GameEventManager.LastScoreChanged(scoreElements);
        score += lastMoveScore;
		
		float superMeterIncrement = 0f;
		// TurtlePower keeps this true and the increment at 0, so super-move hits never fill the
		// meter.
		bool attackMoveAlreadyUsed = true;
		if(convertedAttackType != Pawn.AttackTypeCombo.TurtlePower)
		{
			attackMoveAlreadyUsed = attackMoves[(int)convertedAttackType]; 
			if(!attackMoveAlreadyUsed)
			{
				attackMoves[(int)convertedAttackType] = true;
				attackMovesUsed++;
				GameEventManager.AttackMovesUsedChanged(attackMovesUsed);
	   			if(SOLRALIOTutosManager.instance.ShouldUseTutoValuesForSuperIncrements())
	   			{
					superMeterIncrement = FillTPMeter.superMeterIncrementPerNewMoveTuto;
	   			}
	   			else
	   			{
					superMeterIncrement = Tweakables.superMeterIncrementPerNewMove;
				}
			}
	   		else if(SOLRALIOTutosManager.instance.ShouldUseTutoValuesForSuperIncrements())
	   		{
				superMeterIncrement = Mathf.Min(FillTPMeter.superMeterIncrementPerOldMoveTuto * currentComboStreak, FillTPMeter.superMeterIncrementPerOldMoveMaxTuto);
				superMeterIncrement *= damage;
	   		}
	   		else
	   		{
				// Repeated moves gain a per-streak rate capped at the maximum, then scaled by
				// damage; with rate 0.01, streak 5 and max 0.1, the gain is 0.05, and 2 damage
				// gives 0.1.
				superMeterIncrement = Mathf.Min(Tweakables.superMeterIncrementPerOldMove * currentComboStreak, Tweakables.superMeterIncrementPerOldMoveMax);
				superMeterIncrement *= damage;
			}
		}
		// The meter fills only while no super move is active and the multiplier is below 3.
		// Reaching 1 raises the level and carries the overflow: ratio 1.2 at level 1 becomes level
		// 2 with 0.2. At level 3 the meter is zeroed.
		if(FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off
		   && superMoveMultiplier < 3)
		{
			//Supper meter increment is increased by gold finger, and by your turtle power filling multiplier
			superMoveRatio += superMeterIncrement * BoostersManager.GetInstance().GetSuperMoveRatioMultiplier() 
				* PawnManager.GetInstance().GetPlayerPawn().turtleMeterSpeedMultiplier;
			if(superMoveRatio >= 1)
			{
	            superMoveMultiplier++;
				if(superMoveMultiplier < 3)
				{
                	superMoveRatio = superMoveRatio - 1;
				}
				else
				{
					superMoveRatio = 0;
				}
				ResetAttackMoves();
			}			
		}
		if(attackInput == Pawn.AttackInput.Counter)
		{
			playerCounterCount++;
		}
	}
	void OnNewEnnemyWave(int waveNumber, int waveTotal)
	{
		// The first wave gets no timer bonus; later waves extend it.
		if(waveNumber > 1)
		{
			comboTimer += Tweakables.comboTimerNewWaveBonus;	
		}
	}
	void OnBossEscape()
	{
		comboTimer += Tweakables.comboTimer;
	}

	/// <summary>
	/// Sums baseScore × (comboStreak + i) for i from 1 to damage, so each damage point scores at
	/// the next combo step; base 10, streak 2 and damage 3 give 30 + 40 + 50 = 120. Zero or
	/// negative damage gives 0.
	/// </summary>
	public static int CalculateScore(int damage, int baseScore, int comboStreak)
	{
		int receivedScore = 0;
		for (int i = 1; i <= damage; ++i)
        {
			int comboScore = baseScore * (comboStreak + i);
			receivedScore += comboScore;
		}
		return receivedScore;
	}
	void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
	{
		// Entering a team combo keeps the current level as the score multiplier, then empties the
		// meter; setting the level to 0 raises its event and clears the move flags through the
		// setter.
		if(newSuperMoveState == FightManager.SuperMoveState.TeamCombo)
		{
            baseScoreSuperMoveMultiplier = superMoveMultiplier;
			superMoveMultiplier = 0;
            superMoveRatio = 0;
		}
	}

	/// <summary>
	/// Counts used attack types, giving 0 while the list hasn't been created.
	/// </summary>
	int GetVarietyAttackCount()
	{
		int varietyCount = 0;
		if(attackMoves != null)
		{
			foreach (bool b in attackMoves)
			{
				if(b)
				{
					varietyCount++;
				}
			}
		}
		return varietyCount;
	}

}
