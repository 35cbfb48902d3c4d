/*
 * Turns a string key into one kind of detection, then subscribes to the game, menu or player-data
 * events for that kind, and those handlers raise or lower a validity flag that is reported through
 * ChangedState. Validity is counted rather than toggled: validAmount goes up on each Validate and
 * down on each Unvalidate, isValid turns false only when the count lands back on zero, and Reset
 * clears everything at once. Instant kinds call Unvalidate straight after Validate, so each event
 * gives a true-then-false pulse. Subscriptions start in the constructor, and UnregisterFromEvent
 * must be called to detach them, because the registered delegates keep a reference to this
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class DetectionCase
{
    public enum EDetectionCaseType
    {
        EnemyOnScreen,
        AttackingEnemyOnScreen,
        EnemyAboutToAttack,
        EnemyGuards,
        ChargeAttack,
        SuperFull,
        SuperAttack,
        SwipeEnemy,
        Counter,
        GuardBreak,
        PowerMove,
        MoveWithJuggle,
        AirAttack,
        ComboStreak,
        SuperX2,
        HitEnemyDuringSuperInput,
        PowerMoveWhileTargeted,
        SuperNoInput,
		HasCoins,
		Menu,
		PowerMoveBought,
        AssignedMovePanelOpen,
        PowerMoveEquipped,
    };

    public delegate void DetectionCaseEvent(bool valid);
    /// <summary>
    /// Raised on every write to isValid, including writes that leave the value unchanged, such as
    /// Reset on an already invalid case.
    /// </summary>
    public DetectionCaseEvent ChangedState;

    public EDetectionCaseType type;
    protected bool _isValid = false;
    /// <summary>
    /// Net count of Validate minus Unvalidate calls, so several overlapping sources (for example
    /// several enemies on screen) keep the case valid until the last one goes away.
    /// </summary>
    private int validAmount = 0;
    /// <summary>
    /// Set by the constructor for kinds that should only pulse; Validate then immediately undoes
    /// its own increment.
    /// </summary>
    private bool instantCase = false;
    /// <summary>
    /// Only read for the Menu kind, where it chooses between the will-arrive and arrived menu
    /// events.
    /// </summary>
    private bool achieveCase = false;
    /// <summary>
    /// Used only by the SuperNoInput kind, as an armed flag between the super start state and the
    /// ratio check.
    /// </summary>
    private bool readyToBeValidated = false;

    //For Menu Cases
    public MenuManager.EMenuState destMenu;

    /// <summary>
    /// A key that matches none of the branches leaves type at its default value, the first enum
    /// member EnemyOnScreen, and that kind's events are then registered.
    /// </summary>
    public DetectionCase(string _type, bool _achieveCase = false)
    {
        achieveCase = _achieveCase;

        if(_type.CompareTo("enemyOnScreen") == 0)
            type = EDetectionCaseType.EnemyOnScreen;
        else if(_type.CompareTo("attackingEnemyOnScreen") == 0)
            type = EDetectionCaseType.AttackingEnemyOnScreen;
        else if(_type.CompareTo("enemyAboutToAttack") == 0)
            type = EDetectionCaseType.EnemyAboutToAttack;
        else if (_type.CompareTo("enemyGuards") == 0)
            type = EDetectionCaseType.EnemyGuards;
        else if(_type.CompareTo("chargeAttack") == 0)
        {
            type = EDetectionCaseType.ChargeAttack;
            instantCase = true;
        }
        else if(_type.CompareTo("superFull") == 0)
            type = EDetectionCaseType.SuperFull;
        else if(_type.CompareTo("superAttack") == 0)
        {
            type = EDetectionCaseType.SuperAttack;
            instantCase = true;
        }
        else if(_type.CompareTo("swipeEnemy") == 0)
        {
            type = EDetectionCaseType.SwipeEnemy;
            instantCase = true;
        }
        else if(_type.CompareTo("counter") == 0)
        {
            type = EDetectionCaseType.Counter;
            instantCase = true;
        }
        else if(_type.CompareTo("guardBreak") == 0)
        {
            type = EDetectionCaseType.GuardBreak;
            instantCase = true;
        }
        else if(_type.CompareTo("powerMove") == 0)
        {
            type = EDetectionCaseType.PowerMove;
            instantCase = true;
        }
        else if(_type.CompareTo("moveWithJuggle") == 0)
        {
            type = EDetectionCaseType.MoveWithJuggle;
        }
        else if(_type.CompareTo("airAttack") == 0)
        {
            type = EDetectionCaseType.AirAttack;
            instantCase = true;
        }
        else if(_type.CompareTo("comboStreak50") == 0)
        {
            type = EDetectionCaseType.ComboStreak;
        }
        else if(_type.CompareTo("superX2") == 0)
        {
            type = EDetectionCaseType.SuperX2;
        }
        else if(_type.CompareTo("hitEnemyDuringSuperInput") == 0)
        {
            type = EDetectionCaseType.HitEnemyDuringSuperInput;
            instantCase = true;
        }
        else if(_type.CompareTo("powerMoveWhileTargeted") == 0)
        {
            type = EDetectionCaseType.PowerMoveWhileTargeted;
        }
        else if(_type.CompareTo("superNoInput") == 0)
        {
            type = EDetectionCaseType.SuperNoInput;
        }
		else if (_type.CompareTo("moneyCoin") == 0)
		{
			type = EDetectionCaseType.HasCoins;
		}
        else if (_type.CompareTo("powerMoveBought") == 0)
        {
            type = EDetectionCaseType.PowerMoveBought;
        }
        else if (_type.CompareTo("openAssignedMovesPanel") == 0)
        {
            type = EDetectionCaseType.AssignedMovePanelOpen;
        }
        else if (_type.CompareTo("powerMoveEquipped") == 0)
        {
            type = EDetectionCaseType.PowerMoveEquipped;
        }

        // Must run last, because it switches on type and achieveCase set above. For HasCoins it
        // may call Validate before the constructor returns, when no ChangedState listener can be
        // attached yet, so callers should read isValid rather than wait for the event.
        RegisterToEvent();
    }

    // Getters / Setters
    public bool isValid {
        get { return _isValid; }
        set 
        {
			_isValid = value;
			if(ChangedState != null)
				ChangedState(_isValid);
		}
    }
    //-----------------------------------------------
    //
    // Helpers
    //
    //-----------------------------------------------
    private void RegisterToEvent()
    {
        // Each case here has a matching case in UnregisterFromEvent; adding a subscription to one
        // without the other leaves a handler attached after unregistering.
        switch(type)
        {
        case EDetectionCaseType.EnemyOnScreen:
            GameEventManager.OnSpawnEnemy += new GameEventManager.PawnEvent(ValidateEnemy);
            GameEventManager.OnPawnDead += new GameEventManager.PawnEvent(UnvalidateEnemy);
            // Clearing the count on every end-of-round event stops enemies counted in one round
            // from keeping the case valid in the next.
            GameEventManager.OnGameLose += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameWin += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameRestart += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameQuit += new GameEventManager.GameEvent(Reset);
            break;
        case EDetectionCaseType.AttackingEnemyOnScreen:
            GameEventManager.OnSpawnEnemy += new GameEventManager.PawnEvent(ValidateAttackingEnemy);
            GameEventManager.OnPawnDead += new GameEventManager.PawnEvent(UnvalidateAttackingEnemy);
            GameEventManager.OnGameLose += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameWin += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameRestart += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameQuit += new GameEventManager.GameEvent(Reset);
            break;
        case EDetectionCaseType.SwipeEnemy:
            GameEventManager.OnHitableSwiped += new GameEventManager.HitableEvent(ValidateHitEnemy);
            break;
        case EDetectionCaseType.EnemyAboutToAttack:
            // Each enemy entering its attack state adds one, but any enemy leaving it calls Reset,
            // which clears the whole count even if other enemies are still attacking.
            GameEventManager.OnAttackStateStart += ValidateEnemy;
            GameEventManager.OnAttackStateEnd += UnvalidateEnemyCounter;
            break;
        case EDetectionCaseType.Counter:
            GameEventManager.OnTargetCounterHit += ValidatePawnPair;
            break;
        case EDetectionCaseType.EnemyGuards:
            // Both handlers listen to the same event, so a move from one guard state to another
            // first adds one and then removes one; a count of 1 goes 1 to 2 to 1 and stays valid.
            GameEventManager.OnPawnStateChange += ValidateGuard;
            GameEventManager.OnPawnStateChange += UnvalidateGuard;
            break;
        case EDetectionCaseType.ChargeAttack:
            GameEventManager.OnTargetHit += OnChargeHit;
            break;
        case EDetectionCaseType.GuardBreak:
            GameEventManager.OnTargetHit += OnChargeHitBreakGuard;
            break;
        case EDetectionCaseType.SuperFull:
            GameEventManager.OnSuperAvailable += Validate;
            // Super availability can be reported several times, each adding to the count, but the
            // single Reset on loss of availability clears it all.
            GameEventManager.OnSuperNotAvailable += Reset;
            GameEventManager.OnGameLose += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameWin += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameRestart += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameQuit += new GameEventManager.GameEvent(Reset);
            break;
        case EDetectionCaseType.SuperAttack:
            GameEventManager.OnSuperMoveStateChange += ValidateSuperAttack;
            break;
        case EDetectionCaseType.PowerMove:
            GameEventManager.OnPawnStateChange += OnPlayerHitPowerMove;
            break;
        case EDetectionCaseType.MoveWithJuggle:
            GameEventManager.OnGameStart += OnPlayerWithJuggleMove;
            GameEventManager.OnGameLose += OnEndPlayerWithJuggleMove;
            GameEventManager.OnGameWin += OnEndPlayerWithJuggleMove;
            GameEventManager.OnGameQuit += OnEndPlayerWithJuggleMove;
            break;
        case EDetectionCaseType.AirAttack:
            GameEventManager.OnTargetHit += OnPlayerHitAirAttack;
            break;
        case EDetectionCaseType.ComboStreak:
            GameEventManager.OnComboStreakChanged += OnComboStreakChanged;
            break;
        case EDetectionCaseType.SuperX2:
            GameEventManager.OnSuperMoveMultiplierChanged += OnSuperMultiplierChanged;
            break;
        case EDetectionCaseType.HitEnemyDuringSuperInput:
            GameEventManager.OnEnemyTouchedDuringSuperInput += Validate;
            break;
        case EDetectionCaseType.PowerMoveWhileTargeted:
            GameEventManager.OnPawnStateChange += OnPowerMoveWhileTargeted;
            GameEventManager.OnGameLose += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameWin += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameRestart += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameQuit += new GameEventManager.GameEvent(Reset);
            break;
        case EDetectionCaseType.SuperNoInput:
            GameEventManager.OnSuperMoveStateChange += SuperNoInputStateChanged;
            GameEventManager.OnEnemyTouchedDuringSuperInput += SuperNoInputReset;
            GameEventManager.OnSuperMoveRatioDecreased += SuperMoveRatioDecreased;
            GameEventManager.OnGameLose += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameWin += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameRestart += new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameQuit += new GameEventManager.GameEvent(Reset);
            break;
        case EDetectionCaseType.Menu:
            // The will-arrive event is used for achievement cases and the arrived event otherwise;
            // UnregisterFromEvent makes the same choice so that it detaches from the right event.
            if(achieveCase)
                MenuManager.getInstance().OnWillArriveInState += OnArrivedInMenu;
            else
                MenuManager.getInstance().OnArrivedInState += OnArrivedInMenu;
            break;
		case EDetectionCaseType.HasCoins:
			PlayerParameters.getInstance ().MoneyCoinChanged += OnMoneyCoinChanged;
			// MoneyCoinChanged only reports later changes, so coins already owned are checked once
			// here.
			if(PlayerParameters.getInstance().getMoneyCoin() > 0) Validate();
			break;
        case EDetectionCaseType.PowerMoveBought:
            GameEventManager.OnPowerMoveBought += Validate;
            break;
        case EDetectionCaseType.AssignedMovePanelOpen:
            GameEventManager.OnAssignedMovesPanelOpened += Validate;
            break;
        case EDetectionCaseType.PowerMoveEquipped:
            GameEventManager.OnPowerMoveEquipped += Validate;
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Removal with a freshly built delegate still works, since delegates compare equal when they
    /// share the target instance and the method. HasCoins only detaches here; it does not reset the
    /// count.
    /// </summary>
    public void UnregisterFromEvent()
    {
        switch(type)
        {
        case EDetectionCaseType.EnemyOnScreen:
            GameEventManager.OnSpawnEnemy -= new GameEventManager.PawnEvent(ValidateEnemy);
            GameEventManager.OnPawnDead -= new GameEventManager.PawnEvent(UnvalidateEnemy);
            GameEventManager.OnGameLose -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameWin -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameRestart -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameQuit -= new GameEventManager.GameEvent(Reset);
            break;
        case EDetectionCaseType.AttackingEnemyOnScreen:
            GameEventManager.OnSpawnEnemy -= new GameEventManager.PawnEvent(ValidateAttackingEnemy);
            GameEventManager.OnPawnDead -= new GameEventManager.PawnEvent(UnvalidateAttackingEnemy);
            GameEventManager.OnGameLose -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameWin -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameRestart -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameQuit -= new GameEventManager.GameEvent(Reset);
            break;
        case EDetectionCaseType.SwipeEnemy:
            GameEventManager.OnHitableSwiped -= new GameEventManager.HitableEvent(ValidateHitEnemy);
            break;
        case EDetectionCaseType.EnemyAboutToAttack:
            GameEventManager.OnAttackStateStart -= ValidateEnemy;
            GameEventManager.OnAttackStateEnd -= UnvalidateEnemyCounter;
            break;
        case EDetectionCaseType.Counter:
            GameEventManager.OnTargetCounterHit -= ValidatePawnPair;
            break;
        case EDetectionCaseType.EnemyGuards:
            GameEventManager.OnPawnStateChange -= ValidateGuard;
            GameEventManager.OnPawnStateChange -= UnvalidateGuard;
            break;
        case EDetectionCaseType.ChargeAttack:
            GameEventManager.OnTargetHit -= OnChargeHit;
            break;
        case EDetectionCaseType.GuardBreak:
            GameEventManager.OnTargetHit -= OnChargeHitBreakGuard;
            break;
        case EDetectionCaseType.SuperFull:
            GameEventManager.OnSuperAvailable -= Validate;
            GameEventManager.OnSuperNotAvailable -= Reset;
            GameEventManager.OnGameLose -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameWin -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameRestart -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameQuit -= new GameEventManager.GameEvent(Reset);
            break;
        case EDetectionCaseType.SuperAttack:
            GameEventManager.OnSuperMoveStateChange -= ValidateSuperAttack;
            break;
        case EDetectionCaseType.PowerMove:
            GameEventManager.OnPawnStateChange -= OnPlayerHitPowerMove;
            break;
        case EDetectionCaseType.MoveWithJuggle:
            GameEventManager.OnGameStart -= OnPlayerWithJuggleMove;
            GameEventManager.OnGameLose -= OnEndPlayerWithJuggleMove;
            GameEventManager.OnGameWin -= OnEndPlayerWithJuggleMove;
            GameEventManager.OnGameQuit -= OnEndPlayerWithJuggleMove;
            break;
        case EDetectionCaseType.AirAttack:
            GameEventManager.OnTargetHit -= OnPlayerHitAirAttack;
            break;
        case EDetectionCaseType.ComboStreak:
            GameEventManager.OnComboStreakChanged -= OnComboStreakChanged;
            break;
        case EDetectionCaseType.SuperX2:
            GameEventManager.OnSuperMoveMultiplierChanged -= OnSuperMultiplierChanged;
            break;
        case EDetectionCaseType.HitEnemyDuringSuperInput:
            GameEventManager.OnEnemyTouchedDuringSuperInput -= Validate;
            break;
        case EDetectionCaseType.PowerMoveWhileTargeted:
            GameEventManager.OnPawnStateChange -= OnPowerMoveWhileTargeted;
            GameEventManager.OnGameLose -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameWin -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameRestart -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameQuit -= new GameEventManager.GameEvent(Reset);
            break;
        case EDetectionCaseType.SuperNoInput:
            GameEventManager.OnSuperMoveStateChange -= SuperNoInputStateChanged;
            GameEventManager.OnEnemyTouchedDuringSuperInput -= SuperNoInputReset;
            GameEventManager.OnSuperMoveRatioDecreased -= SuperMoveRatioDecreased;
            GameEventManager.OnGameLose -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameWin -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameRestart -= new GameEventManager.GameEvent(Reset);
            GameEventManager.OnGameQuit -= new GameEventManager.GameEvent(Reset);
            break;
        case EDetectionCaseType.Menu:
            if(achieveCase)
                MenuManager.getInstance().OnWillArriveInState -= OnArrivedInMenu;
            else
                MenuManager.getInstance().OnArrivedInState -= OnArrivedInMenu;
            break;
		case EDetectionCaseType.HasCoins:
			PlayerParameters.getInstance ().MoneyCoinChanged -= OnMoneyCoinChanged;
			break;
        case EDetectionCaseType.PowerMoveBought:
            GameEventManager.OnPowerMoveBought -= Validate;
            break;
        case EDetectionCaseType.AssignedMovePanelOpen:
            GameEventManager.OnAssignedMovesPanelOpened -= Validate;
            break;
        case EDetectionCaseType.PowerMoveEquipped:
            GameEventManager.OnPowerMoveEquipped -= Validate;
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Example for an instant kind starting at zero: isValid becomes true and listeners get true,
    /// the count goes to 1, then Unvalidate takes it back to 0 and listeners get false.
    /// </summary>
    private void Validate()
    {
        isValid = true;
        validAmount++;
        if(instantCase)
            Unvalidate();
    }

    /// <summary>
    /// Decrements without a floor; isValid is cleared only when the result is exactly zero.
    /// </summary>
    private void Unvalidate()
    {
        validAmount--;
        if(validAmount == 0)
        {
            isValid = false;
        }
    }

    /// <summary>
    /// Also disarms the SuperNoInput check, and it always raises ChangedState(false), even on a
    /// case that was already invalid.
    /// </summary>
    private void Reset()
    {
        validAmount = 0;
		isValid = false;
        readyToBeValidated = false;
    }

    /// <summary>
    /// Arriving at destMenu adds one, while any other state removes one; starting from 0, destMenu
    /// takes the count to 1 and the next different state takes it back to 0.
    /// </summary>
    private void OnArrivedInMenu( MenuManager.EMenuState newState )
    {
        if(newState == destMenu)
            Validate();
        else
            Unvalidate();
    }
    
    /// <summary>
    /// Shared by EnemyOnScreen (spawn) and EnemyAboutToAttack (attack start); with EnemyOnScreen,
    /// two spawns give a count of 2, one death leaves 1 and the case still valid, and the second
    /// death makes it invalid.
    /// </summary>
    private void ValidateEnemy(Pawn pawn)
    {
        if(pawn.isEnemy)
            Validate();
    }
    
    private void UnvalidateEnemy(Pawn pawn)
    {
        if(pawn.isEnemy)
            Unvalidate();
    }

    private void UnvalidateEnemyCounter(Pawn pawn)
    {
        if(pawn.isEnemy)
            Reset();
    }

    private void ValidateEnemyHitable(Hitable hitable)
    {
        Validate();
    }

    private void UnvalidateEnemyHitable(Hitable hitable)
    {
        if(hitable.pawn != null && hitable.pawn.isEnemy)
            Reset();
    }

    /// <summary>
    /// Only enemies with a PawnAI component whose HasAttack is true are counted, and the death
    /// handler applies the same test, so the spawn and death events for one pawn cancel out.
    /// </summary>
    private void ValidateAttackingEnemy(Pawn pawn)
    {
        PawnAI pawnAI = pawn.gameObject.GetComponent<PawnAI>();
        if(pawn.isEnemy && pawnAI != null && pawnAI.HasAttack())
		   Validate();
    }
    
    private void UnvalidateAttackingEnemy(Pawn pawn)
    {
        PawnAI pawnAI = pawn.gameObject.GetComponent<PawnAI>();
        if(pawn.isEnemy && pawnAI != null && pawnAI.HasAttack())
            Unvalidate();
    }

    /// <summary>
    /// Used by the instant SwipeEnemy kind, so each swiped enemy gives one pulse and other hitable
    /// types are ignored.
    /// </summary>
    private void ValidateHitEnemy(Hitable hitable)
    {
        if(hitable.type == Hitable.Type.Enemy) {
            Validate();
        }
    }

    /// <summary>
    /// The order of the arguments matters: the first must be an enemy and the second a non-enemy.
    /// Pairs with a null pawn on either side are skipped.
    /// </summary>
    private void ValidatePawnPair(Hitable aPawn, Hitable otherPawn)
    {
        if(aPawn.pawn != null && otherPawn.pawn != null) {
            if((aPawn.pawn.isEnemy) && (!otherPawn.pawn.isEnemy))
                Validate();
        }
    }

    /// <summary>
    /// Only the isCharged flag is read; the instant ChargeAttack kind pulses once for each charged
    /// hit, whoever dealt it.
    /// </summary>
    private void OnChargeHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical)
    {
        if(isCharged)
            Validate();
    }

    private void ValidateGuard(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if(pawn.isEnemy && Pawn.IsGuardState(newState))
            Validate();
    }

    private void UnvalidateGuard(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if(pawn.isEnemy && Pawn.IsGuardState(oldState))
            Unvalidate();
    }

    /// <summary>
    /// The guard test reads the target's state at the moment the hit event is raised. The Pawn
    /// check uses Unity's object truth test, so a missing or destroyed component is skipped.
    /// </summary>
    private void OnChargeHitBreakGuard(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical)
    {
        Pawn pawn = target.GetComponent<Pawn>();
        if(pawn && Pawn.IsGuardState(pawn.pawnState) && isCharged)
            Validate();
    }

    /// <summary>
    /// Pulses each time FightManager enters the state it reports as the super move start.
    /// </summary>
    private void ValidateSuperAttack(FightManager.SuperMoveState newSuperMoveState)
    {
        // At superAttack state
        if(newSuperMoveState == FightManager.GetInstance().GetSuperMoveStartState())
            Validate();
    }

    /// <summary>
    /// Reacts to any pawn, enemy or not, that enters Attack with a PowerMove attack type.
    /// </summary>
    private void OnPlayerHitPowerMove(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if(newState == Pawn.PawnState.Attack && pawn.attackInfo.attackType == Pawn.AttackType.PowerMove)
            Validate();
    }

    /// <summary>
    /// Same power move test as above, plus at least one enemy pawn that IsCounterable; the break
    /// limits this to one Validate per event. This kind is not instant, so the count builds until
    /// an end-of-round Reset.
    /// </summary>
    private void OnPowerMoveWhileTargeted(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if(newState == Pawn.PawnState.Attack && pawn.attackInfo.attackType == Pawn.AttackType.PowerMove)
        {
            foreach(Pawn enemyPawn in PawnManager.GetInstance().enemyPawns)
            {
                if( enemyPawn.IsCounterable() ) {
                    Validate();
                    break;
                }
            }
        }
    }

	/// <summary>
	/// The isValid guards keep the count at 0 or 1: coins going from 0 to 3 add one, from 3 to 5
	/// change nothing, and from 5 to 0 remove one.
	/// </summary>
	private void OnMoneyCoinChanged()
	{
		if(PlayerParameters.getInstance().getMoneyCoin() > 0 && !isValid)
			Validate();
		else if(PlayerParameters.getInstance().getMoneyCoin() <= 0 && isValid)
			Unvalidate();

	}

    /// <summary>
    /// On game start, walks the current character's assigned attacks, each animation in their
    /// sequences, and the trigger list of each animation, and stops at the first trigger with a
    /// juggle effect. The hasFoundJuggle break only leaves the animation loop; the loop over
    /// assigned attacks goes on, so each later attack with a juggle trigger can add another
    /// Validate.
    /// </summary>
    private void OnPlayerWithJuggleMove()
    {
        MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
        if (menuGame != null)
        {
            string currentCharacter = menuGame.currentCharacter;
            if ( PlayerParameters.getInstance().charactersDict.ContainsKey(currentCharacter) )
            {
                bool hasFoundJuggle = false;
                // get assigned moves for currentCharacter, check if one of their animations has a juggle effect
                PlayerCharacter playerCharacter = PlayerParameters.getInstance().charactersDict[currentCharacter];
                foreach(var dictEntry in playerCharacter.assignedAttackDict )
                {
                    foreach(AnimInfo animInfo in dictEntry.Value.animSequence.animPairList)
                    {
                        string animKey = animInfo.animClipName;
                        List<TriggerInfo> triggerList;
                        // The list comes back through the out parameter, and the null check below
                        // skips animations that have no trigger list.
                        GameParameters.GetInstance().GetTriggerList(currentCharacter, animKey, out triggerList);

                        if(triggerList != null)
                        {
                            foreach(TriggerInfo triggerInfo in triggerList)
                            {
                                if (triggerInfo.HasJuggleEffect() )
                                {
                                    Validate();
                                    hasFoundJuggle = true;
                                    break;
                                }
                            }
                        }

                        if (hasFoundJuggle)
                        {
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The count is copied into idx first, because each Unvalidate lowers validAmount during the
    /// loop; a count of 3 gives three calls, and the last one makes the case invalid. A count of
    /// zero or less runs no iterations.
    /// </summary>
    private void OnEndPlayerWithJuggleMove()
    {
        for(int idx = validAmount, i = 0; i < idx; ++i)
        {
            Unvalidate();
        }
    }

    /// <summary>
    /// Requires a trigger name and Pawn components on both sides, and a non-enemy instigator; the
    /// trigger's isAir flag then decides whether this instant kind pulses.
    /// </summary>
    private void OnPlayerHitAirAttack(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical)
    {
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();
        Pawn targetPawn = target.GetComponent<Pawn>();
        if(animationEventInfo != null && animationEventInfo.triggerName != null && instigatorPawn && targetPawn && !instigatorPawn.isEnemy)
        {
            TriggerInfo triggerInfo = GameParameters.GetInstance().GetTriggerInfo(animationEventInfo.triggerName);
            if (triggerInfo.isAir)
            {
                Validate();
            }
        }
    }

    /// <summary>
    /// The threshold of 50 is inclusive, and the guards keep the count at 0 or 1: 49 to 50
    /// validates, 50 to 60 does nothing, and 60 to 0 unvalidates.
    /// </summary>
    private void OnComboStreakChanged(int comboValue)
    {
        if(comboValue >= 50 && !isValid) {
            Validate();
        } else if (comboValue < 50 && isValid) {
            Unvalidate();
        }
    }

    /// <summary>
    /// Same pattern with an inclusive threshold of 2; the variety attack count is not used.
    /// </summary>
    private void OnSuperMultiplierChanged(int superMultiplierValue, int varietyAttackCount)
    {
        if(superMultiplierValue >= 2 && !isValid) {
            Validate();
        } else if (superMultiplierValue < 2 && isValid) {
            Unvalidate();
        }
    }

    /// <summary>
    /// Entering the super start state arms the check; entering any other state disarms it and
    /// clears any count built during the super.
    /// </summary>
    private void SuperNoInputStateChanged(FightManager.SuperMoveState state)
    {
        if(state == FightManager.GetInstance().GetSuperMoveStartState())
        {
            readyToBeValidated = true;
        }
        else
        {
            readyToBeValidated = false;
            Reset();
        }
    }

    /// <summary>
    /// Touching an enemy during super input only disarms the check; a validation already counted
    /// stays until the next Reset.
    /// </summary>
    private void SuperNoInputReset()
    {
        readyToBeValidated = false;
    }

    /// <summary>
    /// While armed, each reported ratio at or below 0.25 adds one: 0.3 does nothing, 0.25 gives a
    /// count of 1, and 0.1 gives 2.
    /// </summary>
    private void SuperMoveRatioDecreased(float newValue)
    {
        if(readyToBeValidated && newValue <= 0.25f)
            Validate();
    }
}
