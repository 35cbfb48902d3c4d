/*
 * Runs the fight loop for one arena. It decides which enemy attacks the player and when, spawns
 * enemy waves, hands out placement points around the player, and drives the super move and team
 * combo states. GameEventManager handlers update shared state as targets are locked and released,
 * pawns die, hits land and the menu changes, and Update reads that state each frame to launch
 * attacks and waves. Start must create pawnTagInfo and dualRushInstigators before ResetVariables,
 * because that method and the willAttackPlayerHitable setter write into both.
 * GameEventManager.GameStart is raised only after both the pawns-instantiated and audio-ready
 * events have been received.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and returned by GetInstance; a later FightManager waking up overwrites it.
    /// </summary>
    private static FightManager instance;
	/// <summary>
	/// Backing field for willAttackPlayerHitable; while it is non-null, Update sends no new enemy
	/// to attack.
	/// </summary>
	private Hitable willAttackPlayerHitable_;
	/// <summary>
	/// The two enemies sent together by a dual rush, filled in SendEnemyToAttack. The
	/// willAttackPlayerHitable setter reads them to pass the pending-attacker role from one to the
	/// other. The array is created in Start.
	/// </summary>
	public Hitable[] dualRushInstigators {get;set;}
	/// <summary>
	/// The enemy the player has locked; every attacker search removes this pawn from its
	/// candidates.
	/// </summary>
	public Hitable currentPlayerTargetHitable {get;set;}
	
	/// <summary>
	/// Assigning a non-null value stores it. Assigning null hands the role to the other dual rush
	/// instigator when the current one is in a slot. Example: slots A and B with A pending; setting
	/// null leaves B pending. Callers clear the released pawn's slot after this assignment. Later,
	/// when null is set with B pending and slot 0 already empty, the role passes to slot 0 and the
	/// result is null.
	/// </summary>
	public Hitable willAttackPlayerHitable {
        get
        {
			return willAttackPlayerHitable_;
		}
		set
		{		
			if (value == null)
			{
				if (willAttackPlayerHitable_ == dualRushInstigators[0])
				{
					willAttackPlayerHitable_ = dualRushInstigators[1];
				}
				else if (willAttackPlayerHitable_ == dualRushInstigators[1])
				{
					willAttackPlayerHitable_ = dualRushInstigators[0];
				}
				else
				{
					willAttackPlayerHitable_ = null;
				}
			}
			else
			{
				willAttackPlayerHitable_ = value;
			}			
		}
	}


	/// <summary>
	/// Enemy chosen by ChooseNextPotentialAttacker to strike while enemyAttackTimer runs down. The
	/// attack time is its animation time to hit. The BigSlap target is its victim when the chosen
	/// move is BigSlap.
	/// </summary>
	public Pawn nextPotentialAttacker {get;set;}
	public float nextPotentialAttackerAttackTime {get;set;}
	public Pawn nextPotentialAttackerBigSlapTarget {get;set;}


	/// <summary>
	/// Countdown set by PlayerAttackingTime to the player's attack duration plus a buffer. The two
	/// flags record whether that player attack was a power move or a normal one.
	/// enemyAttackTimerOver accumulates seconds once the countdown has run out.
	/// </summary>
	public float enemyAttackTimer {get;set;}
	public bool enemyAttackTimerIsPowerMove {get;set;}
	public bool enemyAttackTimerIsNormal {get;set;}
	public float enemyAttackTimerOver {get;set;}

	/// <summary>
	/// Arena bounds on the ground plane: Rect x is world x and Rect y is world z, as
	/// IsPointInsideArena and GetClosestPointInsideArena read it.
	/// </summary>
	public Rect arenaLimits;

	public float spawnTimer {get;set;}
	/// <summary>
	/// Set by OnChargeAnimTrigger and cleared whenever the countdown restarts; while a countdown
	/// started by a normal attack is running, no enemy is launched until this is true.
	/// </summary>
	public bool chargeTriggerPassed {get;set;}

	/// <summary>
	/// The restriction flag is chosen once per round in Start. The elapsed value grows each frame
	/// in Off state and returns to 0 when an enemy is sent or the player lands a power move. The
	/// Effective value is the time limit.
	/// </summary>
	public bool attackDuringPowerMovesOnly {get;set;}
	public float enemyAttackOnlyDuringPowerMovesTimerEffective {get;set;}
	public float enemyAttackOnlyDuringPowerMovesTime {get;set;}
	
	/// <summary>
	/// True only while the restriction is on and the elapsed time has not passed the limit.
	/// Example: with a limit of 5 and 6 seconds elapsed, this is false and enemies attack normally
	/// again until the elapsed time is reset.
	/// </summary>
	public bool attackDuringPowerMovesOnlyEffective
	{
		get
		{
			bool effective = attackDuringPowerMovesOnly;
            if (effective && (enemyAttackOnlyDuringPowerMovesTime > enemyAttackOnlyDuringPowerMovesTimerEffective))
			{
				effective = false;
			}
			return effective;
		}
	}

	/// <summary>
	/// Built by InitEnemyPlacementPoint; a point counts as free while its pawn is null.
	/// </summary>
	public List<EnemyPlacementPoint> placementPointArray {get;set;}
	public PawnTagInfo pawnTagInfo {get;set;}
	
	/// <summary>
	/// 0 before the first wave of a round; after each increment it is the 1-based index of the last
	/// spawned wave.
	/// </summary>
	public int currentWave {get;set;}
    /// <summary>
    /// In the superMoveState setter, Off is the only value that reaches the reset branch.
    /// WaitingInput counts down in Update, Execution processes the tagged enemies, and the four
    /// team combo values pass through untouched.
    /// </summary>
    public enum SuperMoveState
    {
        Off,
        WaitingInput,
        Execution,
        TeamComboTransitionIn,
        TeamCombo,
        TeamComboTransitionOut,
        PostTeamCombo,
    }

    public bool enableSuperMove = false;

    /// <summary>
    /// Entering this state through the setter resets the tag info, tags the SuperMove input and
    /// refills superMoveTimer.
    /// </summary>
    public FightManager.SuperMoveState GetSuperMoveStartState()
    {
        return FightManager.SuperMoveState.TeamComboTransitionIn;
    }

    public float superMoveTimerMax;
    public float superMoveTimer { get; set; }
    /// <summary>
    /// Fraction of the super move countdown left; for example, a timer of 1.5 with a max of 6 gives
    /// 0.25.
    /// </summary>
    public float GetSuperMoveTimeRatio()
    {
        return superMoveTimer / superMoveTimerMax;
    }

    private SuperMoveState _superMoveState;
    /// <summary>
    /// Every assignment raises SuperMoveStateChange after its side effects, including assignments
    /// of the value already held.
    /// </summary>
    public SuperMoveState superMoveState
    {
        get
        {
            return _superMoveState;
        }
        set
        {
            _superMoveState = value;
            if (_superMoveState == GetInstance().GetSuperMoveStartState())
            {
                pawnTagInfo.Reset();
                pawnTagInfo.taggedAttackInput = Pawn.AttackInput.SuperMove;
                superMoveTimer = superMoveTimerMax;
            }
            if (_superMoveState != SuperMoveState.WaitingInput)
            {
                if (_superMoveState == SuperMoveState.Execution)
                {
                    // With an empty tagged list, the error is logged and the state stays Execution
                    // with nothing processed.
                    if (pawnTagInfo.superMoveList.Count > 0)
                    {
                        // A separate list, so ProcessSuperMove can trim it without changing
                        // pawnTagInfo's own list.
                        superMoveList = new List<Hitable>(pawnTagInfo.superMoveList);
                        pawnTagInfo.taggedAttackInput = Pawn.AttackInput.None;
                        ProcessSuperMove();
                    }
                    else
                    {
                        Logger.LogError(Logger.Mask_All, "No pawn to attack during super move, this should NOT happen!");
                    }
                }
                else
                {
                    // Of all states, only Off gets here: this clears the working list, the ally
                    // index and the team combo target, and restores normal time scale.
                    if (_superMoveState != SuperMoveState.TeamCombo && _superMoveState != SuperMoveState.TeamComboTransitionIn && _superMoveState != SuperMoveState.TeamComboTransitionOut && _superMoveState != SuperMoveState.PostTeamCombo)
                    {
                        if (superMoveList != null)
                        {
                            superMoveList.Clear();
                        }
                        currentAllyIndex = 0;
                        teamComboTarget = null;
                        Time.timeScale = 1f;
                    }
                }
            }
            GameEventManager.SuperMoveStateChange(_superMoveState);
        }
    }

    /// <summary>
    /// True for every state but Off, including the team combo states.
    /// </summary>
    public bool IsSuperMoveStateOn()
    {
        bool r = false;
        if (superMoveState != SuperMoveState.Off)
        {
            r = true;
        }
        return r;
    }

    public bool speedMotionActive { get; set; }
    
    private bool _gameStarted = false;
    public bool gameStarted
    {
        get
        {
            return _gameStarted;
        }
        set
        {
            _gameStarted = value;
        }
    }

    public bool startAutomatically { get; set; }
	
	public float minAttackInterval {get;set;}
	
	private int successiveCounter_;
	/// <summary>
	/// Each assignment recomputes minAttackInterval. Example: with a threshold of 3 and a mod of 1,
	/// a count of 4 sets the interval to comboTimer + 1, and a count back at 0 restores
	/// enemyAttackInterval times its mod.
	/// </summary>
	public int successiveCounter
	{
		get
		{
			return successiveCounter_;
		}
		set
		{
			successiveCounter_ = value;
			if (successiveCounter_ > Tweakables.maxSuccessiveCounterForNormalTiming * SOLRALIOTutosManager.instance.GetMaxSuccessiveCounterForNormalTimingMod())
			{
				minAttackInterval = Tweakables.comboTimer + 1;
			}
			else
			{
				minAttackInterval = Tweakables.enemyAttackInterval * SOLRALIOTutosManager.instance.GetEnemyAttackIntervalMod();
			}
		}

	}

    /// <summary>
    /// Team combo working state: the ally index and target are reset whenever a team combo is
    /// triggered, and superMoveList is the working copy that ProcessSuperMove trims.
    /// </summary>
    public int currentAllyIndex { get; set; }
    public List<Hitable> superMoveList { get; set; }
    public Hitable teamComboTarget { get; set; }

    /// <summary>
    /// Unity runs Awake before any Start, so other components' Start methods can already reach
    /// GetInstance. The two readiness flags are cleared only here, not in ResetVariables.
    /// </summary>
    public void Awake()
    {
        instance = this;
        gameStarted = false;
        currentAllyIndex = 0;
        pawnInstantiatedDone = false;
        gameAudioDone = false;
    }

    public static FightManager GetInstance()
    {
        return instance;
    }

	// Use this for initialization
	void Start ()
	{
		// Both must exist before ResetVariables, which writes both slots and calls
		// pawnTagInfo.Reset.
		pawnTagInfo = new PawnTagInfo();		
		dualRushInstigators = new Hitable[2];
        ResetVariables();
		
        // Each subscription here has a matching removal in OnDestroy. A handler added here must
        // also be removed there, or the event keeps referencing this destroyed manager.
        GameEventManager.OnAttackAnimEnd += OnAttackAnimEnd;
        GameEventManager.OnCurrentEnemySet += OnCurrentEnemySet;
        GameEventManager.OnCurrentEnemyUnset += OnCurrentEnemyUnset;
        GameEventManager.OnHpZero += OnHpZero;
        GameEventManager.OnPawnDead += OnPawnDead;
        GameEventManager.OnGameRestart += OnGameRestart;
        GameEventManager.OnGUIStateChanged += OnGUIStateChanged;
        GameEventManager.OnSlowMotionEvent += OnSlowMotionEvent;
        GameEventManager.OnHitableActivate += OnHitableActivate;
        GameEventManager.OnHitableDeactivate += OnHitableDeactivate;
        GameEventManager.OnPlayerTargetHitSuccess += OnPlayerTargetHitSuccess;
        GameEventManager.OnTargetHit += OnTargetHit;
        GameEventManager.OnChargeAnimTrigger += OnChargeAnimTrigger;
        GameEventManager.OnPawnStateChange += OnPawnStateChange;
        GameEventManager.OnTargetCounterHit += OnTargetCounterHit;
        GameEventManager.OnPawnsInstantiated += OnPawnsInstantiated;
        GameEventManager.OnGameAudioReady += OnGameAudioReady;


        InitEnemyPlacementPoint();
		
        // Defaults come from the normal tweakables, and Survival mode swaps in the CC set. With no
        // current menu game, startAutomatically lets Update set gameStarted on its first frame.
        bool _attackDuringPowerMovesOnly = Tweakables.enemyAttackOnlyDuringPowerMoves;
        int _attackDuringPowerMovesOnlyLevelStart = Tweakables.enemyAttackOnlyDuringPowerMovesLevelStart;
        int _attackDuringPowerMovesOnlyLevelEnd = Tweakables.enemyAttackOnlyDuringPowerMovesLevelEnd;

        enemyAttackOnlyDuringPowerMovesTimerEffective = Tweakables.enemyAttackOnlyDuringPowerMovesTimer;

        startAutomatically = false;
        MenuGame menuGameInstance = MenuManager.getInstance().currentMenuGame;
        if (menuGameInstance == null)
        {
            startAutomatically = true;
        }
        else
        {
            if (menuGameInstance.mode == MenuGame.EMenuGameMode.Survival)
            {
                _attackDuringPowerMovesOnly = Tweakables.enemyAttackOnlyDuringPowerMovesCC;
                _attackDuringPowerMovesOnlyLevelStart = Tweakables.enemyAttackOnlyDuringPowerMovesLevelStartCC;
                _attackDuringPowerMovesOnlyLevelEnd = Tweakables.enemyAttackOnlyDuringPowerMovesLevelEndCC;

                enemyAttackOnlyDuringPowerMovesTimerEffective = Tweakables.enemyAttackOnlyDuringPowerMovesTimerCC;
            }
        }

        attackDuringPowerMovesOnly = false;
        if (_attackDuringPowerMovesOnly)
        {
            // currentRound is zero-based here, so the +1 gives the round number, checked against
            // the inclusive range. Example: with start 3, end 5 and currentRound 2, the number is
            // 3 and the restriction applies.
            int currentRoundNumber = PawnManager.GetInstance().currentRound + 1;
            if (currentRoundNumber >= _attackDuringPowerMovesOnlyLevelStart && currentRoundNumber <= _attackDuringPowerMovesOnlyLevelEnd)
            {
                attackDuringPowerMovesOnly = true;
            }
        }
	}

    void OnDestroy()
    {
        GameEventManager.OnAttackAnimEnd -= OnAttackAnimEnd;
        GameEventManager.OnCurrentEnemySet -= OnCurrentEnemySet;
        GameEventManager.OnCurrentEnemyUnset -= OnCurrentEnemyUnset;
        GameEventManager.OnHpZero -= OnHpZero;
        GameEventManager.OnPawnDead -= OnPawnDead;
        GameEventManager.OnGameRestart -= OnGameRestart;
        GameEventManager.OnGUIStateChanged -= OnGUIStateChanged;
        GameEventManager.OnSlowMotionEvent -= OnSlowMotionEvent;
        GameEventManager.OnHitableActivate -= OnHitableActivate;
        GameEventManager.OnHitableDeactivate -= OnHitableDeactivate;
        GameEventManager.OnPlayerTargetHitSuccess -= OnPlayerTargetHitSuccess;
        GameEventManager.OnTargetHit -= OnTargetHit;
        GameEventManager.OnChargeAnimTrigger -= OnChargeAnimTrigger;
        GameEventManager.OnPawnStateChange -= OnPawnStateChange;
        GameEventManager.OnTargetCounterHit -= OnTargetCounterHit;
        GameEventManager.OnPawnsInstantiated -= OnPawnsInstantiated;
        GameEventManager.OnGameAudioReady -= OnGameAudioReady;
        // pawnTagInfo is created in Start, so it is null if this object is destroyed before Start
        // runs.
        if (pawnTagInfo != null)
        {
            pawnTagInfo.UnsubscribeFromGameEvents();
        }
    }

	/// <summary>
	/// Called from Start and on game restart. The slots are emptied before willAttackPlayerHitable
	/// is set to null, so the setter finds no partner and the field ends at null.
	/// </summary>
	public void ResetVariables()
	{
		dualRushInstigators[0] = null;
		dualRushInstigators[1] = null;
		currentPlayerTargetHitable = null;		
		willAttackPlayerHitable = null;
		nextPotentialAttacker = null;
		nextPotentialAttackerBigSlapTarget = null;
		pawnTagInfo.Reset();
		enemyAttackTimer = 0;
		enemyAttackTimerIsPowerMove = false;
		enemyAttackTimerIsNormal = false;
		chargeTriggerPassed = false;
		enemyAttackTimerOver = 0;
		spawnTimer = 0;
		currentWave = 0;
        gameStarted = false;
		minAttackInterval = Tweakables.enemyAttackInterval * SOLRALIOTutosManager.instance.GetEnemyAttackIntervalMod();
		// The setter assigns minAttackInterval again from the count it receives.
		successiveCounter = 0;
		enemyAttackOnlyDuringPowerMovesTime = 0;
		
        speedMotionActive = false;

        if (superMoveList != null)
        {
            superMoveList.Clear();
            superMoveList = null;
        }
	}

    private bool pawnInstantiatedDone { get; set; }
    private bool gameAudioDone { get; set; }

    /// <summary>
    /// Either event may arrive first; CheckGameStart raises GameStart on the later one. The flags
    /// are never cleared after Awake, so a repeat of either event raises GameStart again.
    /// </summary>
    void OnPawnsInstantiated()
    {
        pawnInstantiatedDone = true;
        CheckGameStart();
    }

    void OnGameAudioReady()
    {
        gameAudioDone = true;
        CheckGameStart();
    }

    void CheckGameStart()
    {
        if (pawnInstantiatedDone && gameAudioDone)
        {
            GameEventManager.GameStart();
        }
    }

	void OnGameRestart()
	{
		ResetVariables();
	}

    /// <summary>
    /// When the player is the pawn that got countered, another enemy is sent at once with a
    /// round-based probability. Example: with a ratio of 0.3, a draw below 0.3 sends one about 30%
    /// of the time.
    /// </summary>
    void OnTargetCounterHit(Hitable instigator, Hitable target)
    {
        if (target)
        {
            Pawn player = target.GetComponent<Pawn>();
            if (player && player.isEnemy == false)
            {
                if (Random.Range(0f, 1f) < GetSuccessiveCounterRatio())
                {
                    SendEnemyToAttack();
                }
            }
        }
    }

    /// <summary>
    /// Brackets by 1-based round: rounds 1 to 10 use ratio1, 11 to 20 use ratio2, and 21 and up use
    /// ratio3.
    /// </summary>
    private float GetSuccessiveCounterRatio()
    {
        float r = 0;
        int currentRound = PawnManager.GetInstance().currentRound + 1;
        if (currentRound <= 10)
        {
            r = Tweakables.successiveCounterRatio1;
        }
        else if (currentRound <= 20)
        {
            r = Tweakables.successiveCounterRatio2;
        }
        else
        {
            r = Tweakables.successiveCounterRatio3;
        }
        return r;
    }

    void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        // During Execution, each player attack that returns to Idle advances the super move to
        // its next step.
        if (superMoveState == SuperMoveState.Execution && pawn_.isEnemy == false && oldState == Pawn.PawnState.Attack && newState == Pawn.PawnState.Idle)
        {
            ProcessSuperMove();
        }
    }

    /// <summary>
    /// Called when Execution starts and after each player attack returns to Idle. A null or empty
    /// list ends the super move; otherwise dead entries are dropped and a single survivor becomes
    /// the team combo target.
    /// </summary>
    void ProcessSuperMove()
    {
        bool currentAttackEnd = false;
        if (superMoveList == null || superMoveList.Count == 0)
        {
            currentAttackEnd = true;
        }
        if (!currentAttackEnd)
        {
            Hitable firstValidElementInList = superMoveList[0];
            // If every entry is dead, the former first entry is put back so there is still a
            // target. Example: [A with hp 0, B with hp 0] becomes [] and then [A].
            superMoveList.RemoveAll(item => item.hp <= 0);
            if (superMoveList.Count == 0)
            {
                superMoveList.Add(firstValidElementInList);
            }
        }
        if (!currentAttackEnd)
        {
            bool sendTeamCombo = false;
            // With more than one survivor, nothing happens on this call; the list is filtered
            // again on the next attack-to-idle transition.
            if (superMoveList.Count == 1)
            {
                Hitable target = superMoveList[0];
                // Unity's bool check: a destroyed target ends the super move instead of starting a
                // combo.
                if (target)
                {
                    teamComboTarget = target;
                    sendTeamCombo = true;
                }
                else
                {
                    currentAttackEnd = true;
                }
            }
            if (sendTeamCombo)
            {
                superMoveList.Clear();
                currentAllyIndex = 0;
                TeamComboManager.GetInstance().TriggerTeamCombo(teamComboTarget);
            }
        }
        if (currentAttackEnd)
        {
            SuperMoveFinished();
        }
    }
	
    /// <summary>
    /// Public entry used by SuperMoveTriggered; unlike ProcessSuperMove, it leaves superMoveList as
    /// it is.
    /// </summary>
    public void TriggerTeamCombo(Hitable target)
    {
        currentAllyIndex = 0;
        teamComboTarget = target;
        TeamComboManager.GetInstance().TriggerTeamCombo(teamComboTarget);
    }

    /// <summary>
    /// Entering the running or pre-tutorial menu state marks the game as started, which Update
    /// requires.
    /// </summary>
    void OnGUIStateChanged(GUIManager.MenuState menuState)
    {
        if (menuState == GUIManager.MenuState.GameRunning || menuState == GUIManager.MenuState.TempBeforeTuto)
        {
            if (gameStarted == false)
            {
                gameStarted = true;
            }
        }
    }

	/// <summary>
	/// Drops every reference this manager holds to the dead pawn. willAttackPlayerHitable is
	/// released before the slots are cleared, so a living dual rush partner takes over the pending
	/// role. The else-if assumes a pawn fills at most one slot.
	/// </summary>
	public void OnPawnDead(Pawn pawn)
	{
		if (currentPlayerTargetHitable == pawn.hitable)
		{
			currentPlayerTargetHitable = null;
		}
		if (willAttackPlayerHitable == pawn.hitable)
		{
			willAttackPlayerHitable = null;
		}
		if (dualRushInstigators[0] == pawn.hitable)
		{
			dualRushInstigators[0] = null;
		}
		else if (dualRushInstigators[1] == pawn.hitable)
		{
			dualRushInstigators[1] = null;
		}
		
		if (nextPotentialAttacker == pawn)
		{
			nextPotentialAttacker = null;
		}
		if (nextPotentialAttackerBigSlapTarget == pawn)
		{
			nextPotentialAttackerBigSlapTarget = null;
		}
		
		if (pawnTagInfo != null && pawnTagInfo.taggedEnemy && pawnTagInfo.taggedEnemy.gameObject == pawn.gameObject)
		{
			pawnTagInfo.taggedEnemy = null;
		}
	}
	/// <summary>
	/// Unlike OnPawnDead, this only clears the tag, since the pawn may still be playing out its
	/// death.
	/// </summary>
	public void OnHpZero(GameObject go)
	{
		Pawn pawn = go.GetComponent<Pawn>();
		
		if (pawn && pawnTagInfo != null && pawnTagInfo.taggedEnemy && pawnTagInfo.taggedEnemy.gameObject == pawn.gameObject)
		{
			pawnTagInfo.taggedEnemy = null;
		}
	}


	/// <summary>
	/// An activated ballistic projectile becomes the pending attacker, which holds back further
	/// enemy attacks until it deactivates.
	/// </summary>
	private void OnHitableActivate(Hitable hitable)
	{
		if (hitable.type == Hitable.Type.Projectile)
		{
			ProjectileBallistic pb = hitable.GetComponent<ProjectileBallistic>();
			
			if (pb)
			{
				willAttackPlayerHitable = hitable;
			}
		}
	}


	/// <summary>
	/// Releases only when this projectile is still the pending attacker, so a melee attacker set in
	/// between is kept.
	/// </summary>
	private void OnHitableDeactivate(Hitable hitable)
	{
		if (hitable == willAttackPlayerHitable)
		{
			if (hitable.type == Hitable.Type.Projectile)
			{
				ProjectileBallistic pb = hitable.GetComponent<ProjectileBallistic>();
				
				if (pb)
				{
					willAttackPlayerHitable = null;
				}
			}
		}
	}	


	/// <summary>
	/// Runs when an instigator locks onto a target. A potential attacker that gets locked is
	/// dropped. An enemy target becomes the player's current target. A player target restarts the
	/// enemy attack countdown state.
	/// </summary>
	public void OnCurrentEnemySet(Hitable hitableTarget, Pawn instigatorPawn)
	{
		// determine whether was the good pawn that was locked
		Pawn targetPawn = hitableTarget.GetComponent<Pawn>();
		{
			if (targetPawn == nextPotentialAttacker)
			{
				nextPotentialAttacker = null;
			}
			if (targetPawn == nextPotentialAttackerBigSlapTarget)
			{
				nextPotentialAttackerBigSlapTarget = null;
			}
			
			
			if (targetPawn && targetPawn.isEnemy)
			{
				currentPlayerTargetHitable = hitableTarget;
			}
			if (targetPawn && !targetPawn.isEnemy)
			{
				enemyAttackTimer = 0;
				enemyAttackTimerIsPowerMove = false;
				enemyAttackTimerIsNormal = false;
				chargeTriggerPassed = false;
				enemyAttackTimerOver = 0;
			}
			
			if (targetPawn)
			{			
    			// The instigator becomes the pending attacker when it targets the player, or when
    			// it is doing a BigSlap on any target.
    			if (targetPawn.isEnemy == false || (instigatorPawn && instigatorPawn.attackInfo && instigatorPawn.attackInfo.attackInput == Pawn.AttackInput.BigSlap))
    			{
    				willAttackPlayerHitable = instigatorPawn.hitable;
    			}
				
			}
		}
	}
	
	
	/// <summary>
	/// Runs when a lock is released. If the target was the player, the instigator gives up the
	/// pending role and its dual rush slot. Any other target means the player dropped a lock.
	/// </summary>
	public void OnCurrentEnemyUnset(Hitable hitableTarget, Pawn instigatorPawn)
	{
		// determine whether was the good pawn that was locked

		Pawn targetPawn = hitableTarget.gameObject.GetComponent<Pawn>();
		{
			if (targetPawn && !targetPawn.isEnemy)
			{
				if (instigatorPawn)
				{
					Hitable instigatorHitable = instigatorPawn.GetComponent<Hitable>();
					
					// Released before the slot is cleared, so the setter can still hand the role
					// to the other dual rusher.
					if (instigatorHitable && willAttackPlayerHitable == instigatorHitable)
					{
						willAttackPlayerHitable = null;
					}
					
					if (instigatorHitable == dualRushInstigators[0])
					{
						dualRushInstigators[0] = null;
					}
					else if (instigatorHitable == dualRushInstigators[1])
					{
						dualRushInstigators[1] = null;
					}
				}
			}
			else
			{
				// Also reached when the target has no Pawn component.
				currentPlayerTargetHitable = null;
			}
		}
	}
	
	/// <summary>
	/// Instantiates the placement point prefab, parents it under this manager and appends it;
	/// placementPointArray must already exist.
	/// </summary>
	public void AddPlacementPoint(Vector3 position)
	{
		GameObject o = (GameObject)Instantiate(Resources.Load("GPE/EnemyPlacementPoint"), position, Quaternion.identity);
		o.transform.parent = this.transform;
		EnemyPlacementPoint epp = o.GetComponent<EnemyPlacementPoint>();
		
		placementPointArray.Add(epp);
	}
	
	/// <summary>
	/// Nearest free point by straight distance; returns null when no point is free.
	/// </summary>
	public EnemyPlacementPoint GetClosestAvailablePlacementPointForPawn(Pawn pawn)
	{
		float maxDistance = 9999999f; 
		EnemyPlacementPoint best = null;
		foreach(EnemyPlacementPoint epp in placementPointArray)
		{
			if (epp.pawn == null)
			{
				float thisDistance = (epp.transform.position - pawn.transform.position).magnitude;
				
				if (thisDistance < maxDistance)
				{
					maxDistance = thisDistance;
					best = epp;
				}
			}
		}
		
		return best;
	}
	
	/// <summary>
	/// Scores each free point by squared distance to the player plus squared distance to this AI;
	/// lowest score wins. Returns null without a player pawn or a free point.
	/// </summary>
	public EnemyPlacementPoint GetBestPlacementPointForPawn(PawnAI pawnAI)
	{
        float maxSum = 9999;
        EnemyPlacementPoint best = null;

        PawnPlayer _pawn = PawnManager.GetInstance().GetPlayerPawn();

        if (_pawn)
        {
            bool foundOneInside = false;
            // Both pawn positions are flattened to y = 0, but each point's own height is used.
            Vector3 playerPos = new Vector3(_pawn.transform.position.x, 0, _pawn.transform.position.z);
            Vector3 pawnAIPos = new Vector3(pawnAI.transform.position.x, 0, pawnAI.transform.position.z);
            for (int i = 0; i < placementPointArray.Count; i++)
            {
                EnemyPlacementPoint epp = placementPointArray[i];
                if (epp.pawn == null)
                {
                    bool pointIsInside = false;
                    bool testPoint = false;

                    pointIsInside = IsPointInsideArena(epp.transform.position);
                    if (foundOneInside)
                    {
                        if (pointIsInside)
                        {
                            testPoint = true;
                        }
                    }
                    else
                    {
                        testPoint = true;
                    }

                    if (testPoint)
                    {
                        float distanceFromPlayer = (epp.transform.position - playerPos).sqrMagnitude;
                        float distanceFromThis = (epp.transform.position - pawnAIPos).sqrMagnitude;
                        float sum = distanceFromPlayer + distanceFromThis;
                        // Player-aligned points are favoured for pawns that can dual rush and
                        // penalised for the rest. Example: a score of 30 becomes 20 or 45.
                        if (epp.isPlayerAligned)
                        {
                            float playerAlignedDividingFactor = 1.5f;
                            if (pawnAI.canDualRush)
                            {
                                sum /= playerAlignedDividingFactor;
                            }
                            else
                            {
                                sum *= playerAlignedDividingFactor;
                            }
                        }

                        // Points outside the arena compete only until the first inside point is
                        // seen. That inside point wins whatever its score, and from then on only
                        // inside points are tested. An outside point scoring 9999 or more is never
                        // picked.
                        if (sum < maxSum || (!foundOneInside && pointIsInside))
                        {
                            maxSum = sum;
                            best = epp;
                            foundOneInside = pointIsInside;
                        }
                    }
                }
            }
        }

		return best;
	}

    /// <summary>
    /// Same inside-first rule as GetBestPlacementPointForPawn, but picks the free point farthest
    /// from the pawn.
    /// </summary>
    public EnemyPlacementPoint GetBestPlacementPointForBystander(Pawn pawn)
    {
        float maxDistance = 0;
        EnemyPlacementPoint best = null;
        bool foundOneInside = false;
		foreach(EnemyPlacementPoint epp in placementPointArray)
		{
			if (epp.pawn == null)
			{
                bool pointIsInside = false;
                bool testPoint = false;

                pointIsInside = IsPointInsideArena(epp.transform.position);
                if (foundOneInside)
                {
                    if (pointIsInside)
                    {
                        testPoint = true;
                    }
                }
                else
                {
                    testPoint = true;
                }

                if (testPoint)
                {
                    float thisDistance = (epp.transform.position - pawn.transform.position).magnitude;

                    if (thisDistance > maxDistance || (!foundOneInside && pointIsInside))
                    {
                        maxDistance = thisDistance;
                        best = epp;
                        foundOneInside = pointIsInside;
                    }
                }
			}
		}
		
		return best;
    }
	
	/// <summary>
	/// Builds concentric rings of points around the world origin, rotated about Y; each ring is
	/// turned by a further offset. Example: radius 3 plus 1.5 per ring, 8 points and a 22.5 offset
	/// gives ring 0 at 0, 45 and so on, and ring 1 at radius 4.5 starting at 22.5 degrees.
	/// </summary>
	public void InitEnemyPlacementPoint()
	{
        placementPointArray = new List<EnemyPlacementPoint>();

		for (int i = 0; i < Tweakables.enemyRingCount; i++)
		{
            float distance = Tweakables.enemyRingDistanceFromPlayer + i * Tweakables.enemyRingDistanceInterval;

            Vector3 v3 = new Vector3(distance, 0, 0);
            
            int nThis = Tweakables.enemyPointPerRing;
            float degreesInterval = 360f / nThis;
			float ringOffset = Tweakables.enemyRingDegreesOffsetPerLayer * i;
			
			for (int n = 0 ; n < nThis ; ++n)
			{
				float angle = ringOffset + degreesInterval*n;
				
				Vector3 pointPosition = Quaternion.AngleAxis(angle, Vector3.up) * v3;
		
				AddPlacementPoint(pointPosition);
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
        // Scenes without a menu game start here instead of through OnGUIStateChanged.
        if (startAutomatically && !gameStarted)
        {
            gameStarted = true;
        }

		if (!gameStarted || (GUIManager.GetInstance().menuState != GUIManager.MenuState.GameRunning && GUIManager.GetInstance().menuState != GUIManager.MenuState.TempBeforeTuto))
		{
			return;
		}
		
		PawnPlayer playerPawn = PawnManager.GetInstance().GetPlayerPawn();

        // In WaitingInput the countdown runs only when the tutorial manager allows it.
        if (superMoveState == SuperMoveState.WaitingInput)
        {
            if (SOLRALIOTutosManager.instance.CanTimerCancelTPMeter())
            {
                superMoveTimer -= Time.deltaTime;
                if (superMoveTimer <= 0)
                {
                    // At zero: tagged enemies start Execution. If none are tagged, a team combo is
                    // launched on the enemy with the highest max HP while the timer stays at or
                    // below zero. With no enemy at all, the super move ends.
                    if (pawnTagInfo.superMoveList.Count > 0)
                    {
                        superMoveTimer = 0;
                        superMoveState = SuperMoveState.Execution;
                    }
                    else if (PawnManager.GetInstance().GetEnemyWithMaxHpMax() != null)
                    {
                        SuperMoveTriggered();
                    }
                    else
                    {
                        superMoveTimer = 0;
                        SuperMoveFinished();
                    }
                }
            }
        }
        else if (superMoveState == SuperMoveState.Off)
        {		
    		// Elapsed time for the power-moves-only limit grows only while no super move is
    		// running.
    		enemyAttackOnlyDuringPowerMovesTime += Time.deltaTime;
        }
		
  		// Enemy attacks and waves run only in Off state with a living player.
  		if (superMoveState == SuperMoveState.Off && playerPawn && playerPawn.hp > 0)
		{
			if (!willAttackPlayerHitable && !Tweakables.disableEnemiesAttacking)
			{
               // An idle player longer than minAttackInterval triggers an attack at once, unless
               // enemies are currently restricted to power moves.
               if (attackDuringPowerMovesOnlyEffective == false && playerPawn.idleTime > minAttackInterval)
				{
					SendEnemyToAttack();
				}
				else
				{
					if (enemyAttackTimer > 0)
					{
						// Under the restriction, only a countdown started by a power move runs
						// down.
						if (!attackDuringPowerMovesOnlyEffective || (attackDuringPowerMovesOnlyEffective && enemyAttackTimerIsPowerMove))
						{
							enemyAttackTimer -= Time.deltaTime;
							
							if (nextPotentialAttacker)
							{
								// The attacker launches once the remaining countdown is shorter
								// than its time to hit, so its blow lands about when the player's
								// attack window closes.
								if (enemyAttackTimer < nextPotentialAttackerAttackTime)
								{
									// A countdown from a normal attack also waits for the player's
									// charge trigger.
									if (!enemyAttackTimerIsNormal || 
										(enemyAttackTimerIsNormal && chargeTriggerPassed))
									{
										if (nextPotentialAttacker.canAttack())
										{
											PawnAIController pawnAIController = nextPotentialAttacker.GetComponent<PawnAIController>();
											
											Pawn defender = playerPawn;

											// A chosen BigSlap goes to its recorded victim instead
											// of the player.
											if (pawnAIController.nextAttackInput == Pawn.AttackInput.BigSlap && nextPotentialAttackerBigSlapTarget != null)
											{
											    defender = nextPotentialAttackerBigSlapTarget;
											}
											
											pawnAIController.MoveAndAttackEnemy(defender);
																						
											nextPotentialAttacker = null;
											nextPotentialAttackerBigSlapTarget = null;
                                            enemyAttackOnlyDuringPowerMovesTime = 0;
										}
										else
										{
											// An attacker that can no longer attack is replaced on
											// the same frame.
											nextPotentialAttacker = null;
											ChooseNextPotentialAttacker();
										}
                                    }
								}
							}
							else
							{
								ChooseNextPotentialAttacker();
							}
						}
					}
					else
					{
						if (!attackDuringPowerMovesOnlyEffective)
						{
							// After the countdown expires, a second wait of minAttackInterval
							// sends an enemy even if the player never attacks again.
							enemyAttackTimerOver += Time.deltaTime;
							
							if (enemyAttackTimerOver > minAttackInterval)
							{
                                SendEnemyToAttack();
							}
						}
					}
				}
			}

			int nbOfEnemies = PawnManager.GetInstance().enemyPawns.Count;
			
			// A wave spawns when at most one enemy is left, or none in the tutorial. Example: a
			// round of 3 waves with currentWave 0 spawns waveInfoList[0] and reports wave 1 of 3.
			// Once all waves are out, nothing more spawns.
			bool needsNewWave = nbOfEnemies <= 1;
			if (MenuManager.getInstance().currentMenuGame != null && MenuManager.getInstance().currentMenuGame.mode == MenuGame.EMenuGameMode.Tuto)
			{
				needsNewWave = (nbOfEnemies <= 0);
			}
			
			if (needsNewWave)
			{
                RoundInfo currentRoundInfo = PawnManager.GetInstance().currentRoundInfo;

                if (currentWave < currentRoundInfo.waveInfoList.Count)
				{
					currentWave ++;
					
                    WaveInfo wi = currentRoundInfo.waveInfoList[currentWave - 1];
					foreach(WaveEnemyInfo ewi in wi.enemyInfoList)
					{
						for (int n = 0 ; n < ewi.count ; ++n)
						{
							SpawnEnemy(ewi.type, ewi.level);
						}
					}

                    GameEventManager.NewEnnemyWave(currentWave, currentRoundInfo.waveInfoList.Count);
				}
			}
		}
	}

	/// <summary>
	/// Chooses the enemy that will strike during the current countdown. A BigSlap pair comes first;
	/// otherwise it takes the nearest enemy able to attack, other than the player's target. It
	/// primes that enemy's controller with the move and records the hit time.
	/// </summary>
	void ChooseNextPotentialAttacker()
	{
		Pawn player = PawnManager.GetInstance().GetPlayerPawn();
		
		if (player)
		{
			List<Pawn> enemyPawns = new List<Pawn>(PawnManager.GetInstance().enemyPawns);
			
			if (currentPlayerTargetHitable)
			{
				enemyPawns.Remove(currentPlayerTargetHitable.GetComponent<Pawn>());
			}
			
			int nbEnnemyPawns = enemyPawns.Count;
			
			if (nbEnnemyPawns > 0)
			{
				Pawn bigSlapVictim;
				Pawn iCanBigSlap = CheckEnemyCanDoBigSlap(out bigSlapVictim);
				
				float distance = 99999f;
				Pawn best = null;
				
				if (iCanBigSlap != null)
				{
					best = iCanBigSlap;
				}
				else
				{
					foreach(Pawn p in enemyPawns)
					{
						if (p.canAttack())
						{
							float thisDistance = (player.transform.position - p.transform.position).magnitude;	
							if (thisDistance < distance)
							{
								distance = thisDistance;
								best = p;
							}
						}
					}
				}
				
				
				if (best)
				{
					PawnAIController pAI = best.GetComponent<PawnAIController>();
					if (pAI)
					{
						PawnAI _pAI = (PawnAI)best;
						
						Pawn.AttackInput attackInput = Pawn.AttackInput.None;
						
						if (iCanBigSlap != null)
						{
						    attackInput = Pawn.AttackInput.BigSlap;
						}
						else
						{
                            attackInput = _pAI.GetRandomPawnInput();
						}
						
						// Without attack info for this pawn and input, no attacker is recorded and
						// Update retries on the next frame.
						AttackInfo attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(best.pawnName, attackInput);		
						if (attackInfo != null)
						{
							int randomRangeIndex = attackInfo.GetRandomRangeIndex();
							pAI.SetNextAttack(attackInput, randomRangeIndex);
							
							nextPotentialAttacker = best;
							
							if (attackInput == Pawn.AttackInput.BigSlap)
							{
							    nextPotentialAttackerBigSlapTarget = bigSlapVictim;
							}
							
							PawnAnimController an = best.GetComponent<PawnAnimController>();
							// Read by Update against enemyAttackTimer to decide when to launch.
							nextPotentialAttackerAttackTime = an.GetTimeToHit(attackInput, randomRangeIndex);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Finds an able BigSlap enemy plus another idle, living enemy on a player-aligned point with
	/// arenaBorderMultiplier 0, on the same side of the player. Returns null and a null victim when
	/// there is no pair.
	/// </summary>
	public Pawn CheckEnemyCanDoBigSlap(out Pawn victim)
	{
	    Pawn bigSlapInstigator = null;
	    victim = null;
	
        PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
        
        List<Pawn> enemyPawns = new List<Pawn>(PawnManager.GetInstance().enemyPawns);
            
        if (currentPlayerTargetHitable)
        {
            enemyPawns.Remove(currentPlayerTargetHitable.GetComponent<Pawn>());
        }
        
        foreach(Pawn p in enemyPawns)
        {
            if (p.canAttack())
            {
                PawnAI pawnAI = (PawnAI)p;
                if (pawnAI.canBigSlap)
                {
                    foreach (Pawn p2 in enemyPawns)
                    {
                        PawnAI pawnAI2 = (PawnAI)p2;
                        if (pawnAI2.hp > 0 && pawnAI2 != pawnAI && pawnAI2.placementPoint != null && pawnAI2.placementPoint.isPlayerAligned && pawnAI2.arenaBorderMultiplier == 0 && pawnAI2.pawnState == Pawn.PawnState.Idle)
                        {
                            float aiSide = (pawnAI.transform.position.x - player.transform.position.x);
                            float aiSide2 = (pawnAI2.transform.position.x - player.transform.position.x);
                            // Same side means the x offsets from the player share a sign. Example:
                            // offsets 2 and 5 give 10, a match; an offset of exactly 0 never
                            // matches.
                            if (aiSide * aiSide2 > 0)
                            {
                                bigSlapInstigator = p;
                                victim = pawnAI2;
                                // Only the inner search stops; the outer loop goes on, so the last
                                // qualifying instigator and its victim are what is returned.
                                break;
                            }
                        }
                    }
                }
            }
        }
        return bigSlapInstigator;
    }

	/// <summary>
	/// Takes the first two able dual rush enemies on player-aligned points, in list order, and
	/// reports true only if they flank the player. The second out value is filled even when the
	/// answer is false.
	/// </summary>
	public bool CheckEnemyCanDoDualRush(out Pawn instigator1, out Pawn instigator2)
	{
        bool answer = false;
        instigator1 = null;
        instigator2 = null;

        PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();

        List<Pawn> enemyPawns = new List<Pawn>(PawnManager.GetInstance().enemyPawns);

        if (currentPlayerTargetHitable)
        {
            enemyPawns.Remove(currentPlayerTargetHitable.GetComponent<Pawn>());
        }

        foreach (Pawn p in enemyPawns)
        {
            if (p.canAttack())
            {
                PawnAI pawnAI = (PawnAI)p;
                if (pawnAI.canDualRush && pawnAI.placementPoint != null && pawnAI.placementPoint.isPlayerAligned)
                {
                    if (instigator1 == null)
                    {
                        instigator1 = pawnAI;
                    }
                    else
                    {
						instigator2 = pawnAI;
                        float aiSide = (instigator1.transform.position.x - player.transform.position.x);
                        float aiSide2 = (instigator2.transform.position.x - player.transform.position.x);
                        // Opposite sides give a product of zero or less. Example: offsets -3 and 4
                        // give -12, so true. Any third candidate is never looked at.
                        if (aiSide * aiSide2 <= 0)
                        {
                            answer = true;
                        }
                        break;
                    }
                }
            }
        }
        return answer;
    }
    
	/// <summary>
	/// Sends an enemy to attack the player at once, preferring BigSlap, then dual rush, then the
	/// nearest able enemy. The dual rush check runs only when no BigSlap pair exists.
	/// </summary>
	public void SendEnemyToAttack()
	{		
		Pawn player = PawnManager.GetInstance().GetPlayerPawn();

		if (player)
		{
			List<Pawn> enemyPawns = new List<Pawn>(PawnManager.GetInstance().enemyPawns);
			
			if (currentPlayerTargetHitable)
			{
				enemyPawns.Remove(currentPlayerTargetHitable.GetComponent<Pawn>());
			}
			
            bool iCanDualRush = false;
            Pawn rushInstigator1 = null;
            Pawn rushInstigator2 = null;
            Pawn bigSlapVictim;
            Pawn iCanBigSlap = CheckEnemyCanDoBigSlap(out bigSlapVictim);
            if (!iCanBigSlap)
            {
                iCanDualRush = CheckEnemyCanDoDualRush(out rushInstigator1, out rushInstigator2);
            }

			int nbEnnemyPawns = enemyPawns.Count;
			
			if (nbEnnemyPawns > 0)
			{                
				float distance = 99999f;
				Pawn best = null;

                if (iCanBigSlap)
				{
					best = iCanBigSlap;
				}
                else if (iCanDualRush)
                {
                    best = rushInstigator1;
                }
				else
				{
					foreach(Pawn p in enemyPawns)
					{
						if (p.canAttack())
						{
							float thisDistance = (player.transform.position - p.transform.position).magnitude;	
							if (thisDistance < distance)
							{
								distance = thisDistance;
								best = p;
							}
						}
					}
				}
				
				if (best)
				{
					PawnAIController pAI = best.GetComponent<PawnAIController>();
					if (pAI)
					{
						PawnAI _pAI = (PawnAI)best;
						
						Pawn.AttackInput attackInput = Pawn.AttackInput.None;
                        if (iCanBigSlap)
                        {
                            attackInput = Pawn.AttackInput.BigSlap;
                        }
                        else if (iCanDualRush)
                        {
                            attackInput = Pawn.AttackInput.DualRush;
                        }
                        else
                        {
    						attackInput = _pAI.GetRandomPawnInput();
                        }
						
						AttackInfo attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(best.pawnName, attackInput);		
						if (attackInfo != null)
						{
							int randomRangeIndex = attackInfo.GetRandomRangeIndex();
							pAI.SetNextAttack(attackInput, randomRangeIndex);
							
                            if (attackInput == Pawn.AttackInput.BigSlap)
                            {
                                pAI.MoveAndAttackEnemy(bigSlapVictim);
                            }
                            else if (attackInput == Pawn.AttackInput.DualRush)
                            {
                                // The second rusher gets its own range index, and both rushers are
                                // moved at the player.
                                AttackInfo attackInfo2 = GameParameters.GetInstance().GetAttackInfoForInput(rushInstigator2.pawnName, attackInput);
                                int randomRangeIndex2 = attackInfo2.GetRandomRangeIndex();
                                PawnAIController pAI2 = rushInstigator2.GetComponent<PawnAIController>();
                                pAI2.SetNextAttack(attackInput, randomRangeIndex2);

                                pAI.MoveAndAttackEnemy(player);
                                pAI2.MoveAndAttackEnemy(player);

                                // Recorded so the willAttackPlayerHitable setter can hand the
                                // pending role between the two rushers.
                                dualRushInstigators[0] = rushInstigator1.GetComponent<Hitable>();
                                dualRushInstigators[1] = rushInstigator2.GetComponent<Hitable>();
                            }
                            else
                            {
                                pAI.MoveAndAttackEnemy(player);
                            }

                            // Any sent attack restarts the power-moves-only elapsed time.
                            enemyAttackOnlyDuringPowerMovesTime = 0;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts the enemy countdown for a player attack lasting attackTime. Example: 0.8 plus a
	/// buffer of 0.2 gives 1.0. The potential attacker is always cleared so Update picks a fresh
	/// one; the countdown is skipped while an enemy is already committed.
	/// </summary>
	public void PlayerAttackingTime(float attackTime, Pawn.AttackType attackType)
	{		
		nextPotentialAttacker = null;
		
		if (!willAttackPlayerHitable)
		{
            enemyAttackTimer = attackTime + Tweakables.attackTimeBuffer;

            if (attackType == Pawn.AttackType.PowerMove)
			{
				enemyAttackTimerIsPowerMove = true;
                enemyAttackOnlyDuringPowerMovesTime = 0;
			}
			else
			{
				enemyAttackTimerIsPowerMove = false;
			}
			
			if (attackType == Pawn.AttackType.Normal)
			{
				enemyAttackTimerIsNormal = true;
			}
			else
			{
				enemyAttackTimerIsNormal = false;
			}
			
			chargeTriggerPassed = false;
			enemyAttackTimerOver = 0;
		}		
	}

	/// <summary>
	/// Marks the charge point as reached. If the player is charging, the countdown is extended by a
	/// random time from the minimum increment up to the player's full charge time.
	/// </summary>
	private void OnChargeAnimTrigger(bool playerCharging)
	{
		chargeTriggerPassed = true;
		
	    if (playerCharging)
	    {
	        PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
	        if (player)
            {
                float playerChargeTime = player.fullChargeTime;

                float randomTime = Random.Range(Tweakables.attackTimeMinIncrementIfPlayerCharing, playerChargeTime);

                enemyAttackTimer += randomTime;
            }
	    }
	}
	
	
	/// <summary>
	/// The finished attacker gives up the pending role, passing it to a dual rush partner through
	/// the setter.
	/// </summary>
	public void OnAttackAnimEnd(Pawn pawn)
	{
		if (willAttackPlayerHitable == pawn.hitable)
		{
			willAttackPlayerHitable = null;
		}
	}
    
    /// <summary>
    /// Consecutive counters raise successiveCounter; any other successful hit resets it, and so
    /// does OnTargetHit when the player is struck.
    /// </summary>
    void OnPlayerTargetHitSuccess(Pawn.AttackInput attackInput, bool isCharged, int damage)
    {
        if (attackInput == Pawn.AttackInput.Counter)
        {
            ++successiveCounter;
        }
        else
        {
            successiveCounter = 0;
        }
    }

    public void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical)
	{
		PawnPlayer playerPawn = PawnManager.GetInstance().GetPlayerPawn();
		
		if (playerPawn && target.gameObject == playerPawn.gameObject)
		{
			successiveCounter = 0;
		}		
	}

	/// <summary>
	/// Spawns on the side with fewer enemies, measured from x = 0; enemies at exactly 0 count as
	/// left. Example: 3 on the right and 1 on the left gives x = -enemySpawnPositionFromMiddle, and
	/// a tie spawns on the right.
	/// </summary>
	public Vector3 FindSpawnPoint()
	{
		List<Pawn> pawns = PawnManager.GetInstance().enemyPawns;

		int rightAmount = 0;
		int leftAmount = 0;
		
		float playerX = 0; // always 0, but could be 1 day, whynot

		foreach(Pawn p in pawns)
		{
			if (p.transform.position.x > playerX)
			{
				++rightAmount;
			}
			else
			{
				++leftAmount;
			}
		}
		bool isToTheRight = (rightAmount > leftAmount);

		Vector3 playerPos = new Vector3(0, 0, 0);
		Vector3 spawnPos;
		
		if (isToTheRight)
		{
			spawnPos = new Vector3(playerPos.x - Tweakables.enemySpawnPositionFromMiddle, 0, 0);
		}
		else
		{
			spawnPos = new Vector3(playerPos.x + Tweakables.enemySpawnPositionFromMiddle, 0, 0);
		}
		
		// z is jittered only toward negative values, between -noise and 0.
		spawnPos = new Vector3(spawnPos.x, 0, spawnPos.z + UnityEngine.Random.Range(-1f,0f) * Tweakables.enemySpawnPositionNoise);
		
		return spawnPos;
	}
	
	public void SpawnEnemy(string pawnType, int level)
	{
		Vector3 spawnPos = FindSpawnPoint();
		PawnManager.GetInstance().SpawnEnemy(pawnType, level, spawnPos);
	}
	
	public bool IsPointInsideArena(Vector3 point)
	{
	    // The world z becomes the Rect's y.
	    Vector2 xyPoint = new Vector2(point.x, point.z);
	    return arenaLimits.Contains(xyPoint); // Rect.Contains() (UnityEngine)
	}
	
    /// <summary>
    /// Clamps x and z to 0.1 inside the bounds so the result tests as inside; y is kept.
    /// </summary>
    public Vector3 GetClosestPointInsideArena(Vector3 point)
    {
		float x = point.x;
		float z = point.z;
		float delta = 0.1f;
       
		x = Mathf.Clamp(x, arenaLimits.xMin + delta, arenaLimits.xMax - delta);
		z = Mathf.Clamp(z, arenaLimits.yMin + delta, arenaLimits.yMax - delta);
       
		return new Vector3(x, point.y, z);
    }
	
    /// <summary>
    /// Used when the super move countdown expires with nothing tagged.
    /// </summary>
    public void SuperMoveTriggered()
    {
        // first of all, choose the enemy that should give the TP 
        Pawn pawn = PawnManager.GetInstance().GetEnemyWithMaxHpMax();
        // do we have one
        if (pawn != null)
        {
            GetInstance().TriggerTeamCombo(pawn.GetComponent<Hitable>());
        }
        else
        {
            Logger.Log(Logger.Mask_TeamCombo, "SuperMoveTriggered() but no valid enemy for turtle power target", this.gameObject);
        }
    }

    public void SuperMoveFinished()
    {
        superMoveState = SuperMoveState.Off;
	}

    void OnSlowMotionEvent(GameObject go, AnimationEventInfo aei)
    {       
        if (superMoveState == SuperMoveState.TeamCombo)
        {
            // team combo case, delegate the hit time scale scale choice to team combo manager and write in soundWoosh field
            GameEventManager.TeamComboVariableMotionChange(aei.soundWoosh);
        }
        else
        {
            // default case - super move scale is stored in soundWoosh field
            Time.timeScale = aei.soundWoosh;
        }
    }

	/// <summary>
	/// True once the last wave of the round has been spawned.
	/// </summary>
	public bool IsCurrentlyLastWave()
	{
		bool r = false;
		RoundInfo currentRoundInfo = PawnManager.GetInstance().currentRoundInfo;
		if (currentWave == currentRoundInfo.waveInfoList.Count)
		{
			r = true;
		}
		return r;
	}
	
	/// <summary>
	/// No alert on wave 1, so a round with a single wave never alerts, and none is given in
	/// tutorial mode.
	/// </summary>
	public bool ShouldAlertLastWave()
	{
		bool r = false;
		if (currentWave != 1)
		{
			if (IsCurrentlyLastWave())
			{
				if (MenuManager.getInstance().currentMenuGame == null || MenuManager.getInstance().currentMenuGame.mode != MenuGame.EMenuGameMode.Tuto)
				{
					r = true;
				}
			}
		}
		return r;
	}
}
