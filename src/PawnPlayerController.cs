/*
 * Runs the player fighter's combat loop on top of PawnController. Awake builds the power move
 * tables from the gestures the character has assigned and computes their damage. On each frame
 * where this pawn is the active ally and standing idle, Update reads the tag info held in
 * FightManager (the tagged enemy and the tagged input) and launches an attack, a bridge move
 * first, or a counter. It then hands the tag info on, so the next frame starts from fresh state.
 * GameEventManager events drive charging, touch release, counters and victory. A slow/fast
 * Time.timeScale toggle plays a finishing blow on the last enemy, and OnAnimEnd undoes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PawnPlayerController : PawnController {
	public bool isMainCharacter = true;
	
	public PawnPlayer playerPawn { get; set; }
	
	/// <summary>
	/// The last hit target that is either not a pawn or an enemy pawn; allies are never stored
	/// here.
	/// </summary>
	public Hitable lastHitable { get; set; }
	/// <summary>
	/// The tag info of the attack in progress, taken over from FightManager in Update; its event
	/// subscriptions are dropped before it is replaced and in OnDestroy.
	/// </summary>
	public PawnTagInfo pawnTagInfo { get; set; }

	public Pawn.AttackInput currentAttackInput { get; set; }
	
	private bool _isAttackCharged = false;
	public bool isAttackCharged
	{	
		get
		{
			return _isAttackCharged;
		}
		
		// Only a change from true to false sends AttackChargeEnd. Becoming charged is silent, and
		// setting the same value does nothing.
		set
		{
			if( _isAttackCharged != value )
			{
				if( value == false )
				{
					GameEventManager.AttackChargeEnd( playerPawn );
				}
				_isAttackCharged = value;
			}
		}
	}
	
	/// <summary>
	/// Share of fullChargeTime already charged, from 0 to 1; Update advances it while the attack is
	/// charged.
	/// </summary>
	public float attackChargeRatio { get; set; }
	
	/// <summary>
	/// This is FightManager's own list, so the entries Update removes are removed for every reader.
	/// </summary>
	public List<Hitable> superMoveList
	{
		get
		{
			return FightManager.GetInstance().superMoveList;
		}
	}
	
	public bool shouldPlayVictoryAnim { get; set; }
	
	public bool shouldDoVariableSpeedMotion { get; set; }
	
	public bool speedMotionSlow { get; set; }
	
	public bool shouldFatigue { get; set; }
	
	/// <summary>
	/// Counts consecutive Normal hits to pick the frenzy ordinal; a hit taken or any other input
	/// except a bridge resets it.
	/// </summary>
	public int frenzyHitCount { get; set; }
	
	public float cooldownTime { get; set; }
	
	public override bool isMainPlayerPawn
	{
		get
		{
			return this.isMainCharacter;
		}
	}
	
	public int allyIndex { get; set; }
	
	void Awake()
	{
		this.playerPawn = GetComponent<PawnPlayer>();
		
		this.playerPawn.powerMoveAvailable = new Dictionary<Pawn.AttackInput, bool>();
		this.playerPawn.powerMoveName = new Dictionary<Pawn.AttackInput, string>();
		// These dictionaries must exist before SetupPowerMove and CalculatePowerMoveDamages write
		// to them.
		this.playerPawn.moveDamage = new Dictionary<Pawn.AttackInput, int>();
		
		// Each power move input is bound to a touch gesture: A1 to down-down, A2 to up-up, B1 to
		// left-right, B2 to right-left.
		SetupPowerMove( this.playerPawn, Pawn.AttackInput.PowerMoveA1,
		           PlayerAttack.EPowerMoveTouchType.DownDown );
		SetupPowerMove( this.playerPawn, Pawn.AttackInput.PowerMoveA2,
		           PlayerAttack.EPowerMoveTouchType.UpUp );
		SetupPowerMove( this.playerPawn, Pawn.AttackInput.PowerMoveB1,
		           PlayerAttack.EPowerMoveTouchType.LeftRight );
		SetupPowerMove( this.playerPawn, Pawn.AttackInput.PowerMoveB2,
		           PlayerAttack.EPowerMoveTouchType.RightLeft );
		
		// Damage can only be computed after all four inputs have an availability entry; the
		// dictionary indexer throws for a missing key.
		CalculatePowerMoveDamages();

		if( isMainCharacter )
		{
			allyIndex = 0;
		}
	}
	
	/// <summary>
	/// Lookups go through pawnPlayer_, while the results are written to this controller's
	/// playerPawn.
	/// </summary>
	public void SetupPowerMove( PawnPlayer pawnPlayer_, Pawn.AttackInput attackInput, PlayerAttack.EPowerMoveTouchType powerMoveTouchType )
	{
		PlayerCharacter playerCharacter = PlayerParameters.getInstance().getCharacter( pawnPlayer_.pawnName );

		PlayerAttack powerMoveAttack = null;
		AttackInfo attackInfo = GameParameters.GetInstance().GetAttackInfoForInput( pawnPlayer_.pawnName, attackInput );
		bool isAssigned = false;
		// A gesture counts as assigned only when the character has an entry for it, the entry is
		// not null and its animId is not empty.
		if( playerCharacter.assignedAttackDict.TryGetValue( powerMoveTouchType, out powerMoveAttack ) && powerMoveAttack != null && !string.IsNullOrEmpty( powerMoveAttack.animId ) )
		{
			// Overwrites the animId of the AttackInfo returned for this input, so later damage and
			// animation lookups use the assigned move.
			attackInfo.animId = powerMoveAttack.animId;
			this.playerPawn.powerMoveAvailable[ attackInput ] = true;
			this.playerPawn.powerMoveName[ attackInput ] = powerMoveAttack.attackName;
			// For an assigned move, moveDamage is left for CalculatePowerMoveDamages to fill.
			isAssigned = true;
		}
		
		if( isAssigned == false )
		{
			// Clearing the animId lets GetDamageForPowerMoveAttackInput find no animations and
			// return 0 for this input.
			attackInfo.animId = null;
			this.playerPawn.powerMoveAvailable[ attackInput ] = false;
			this.playerPawn.powerMoveName[ attackInput ] = "unavailable";
			this.playerPawn.moveDamage[ attackInput ] = 0;
		}
	}
	
	/// <summary>
	/// Subscribed in Start, so a change to the damage multiplier refreshes the cached power move
	/// damages.
	/// </summary>
	private void OnPlayerBaseDamagesMultiplierChange()
	{
		CalculatePowerMoveDamages();
	}
	
	public void CalculatePowerMoveDamages()
	{
		CalculatePowerMoveDamageForAttackInput( Pawn.AttackInput.PowerMoveA1 );
		CalculatePowerMoveDamageForAttackInput( Pawn.AttackInput.PowerMoveA2 );
		CalculatePowerMoveDamageForAttackInput( Pawn.AttackInput.PowerMoveB1 );
		CalculatePowerMoveDamageForAttackInput( Pawn.AttackInput.PowerMoveB2 );
	}
	
	public void CalculatePowerMoveDamageForAttackInput( Pawn.AttackInput attackInput )
	{
		// Throws if SetupPowerMove has not yet given this input an entry.
		if( this.playerPawn.powerMoveAvailable[ attackInput ] == true )
		{
			int damageForPowerMove = this.playerPawn.GetDamageForPowerMoveAttackInput(attackInput);
			this.playerPawn.moveDamage[ attackInput ] = damageForPowerMove;
		}
		else
		{
			this.playerPawn.moveDamage[ attackInput ] = 0;
		}
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start();
		
		GameEventManager.OnTouchReleased += OnTouchReleased;
		GameEventManager.OnAttackAnimEnd += OnAttackAnimEnd;
		GameEventManager.OnTargetCounterHit += OnTargetCounterHit;
		GameEventManager.OnAttackChargeStart += OnAttackChargeStart;
		GameEventManager.OnAttackChargeEnd += OnAttackChargeEnd;
		GameEventManager.OnGameWin += OnGameWin;
		GameEventManager.OnPlayerTargetHitSuccess += OnPlayerTargetHitSuccess;
		GameEventManager.OnPlayerBaseDamagesMultiplierChange += OnPlayerBaseDamagesMultiplierChange;
	}
	
	/// <summary>
	/// Mirrors the subscriptions made in Start, and also releases the subscriptions of the tag info
	/// currently held.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		GameEventManager.OnTouchReleased -= OnTouchReleased;
		GameEventManager.OnAttackAnimEnd -= OnAttackAnimEnd;
		GameEventManager.OnTargetCounterHit -= OnTargetCounterHit;
		GameEventManager.OnAttackChargeStart -= OnAttackChargeStart;
		GameEventManager.OnAttackChargeEnd -= OnAttackChargeEnd;
		GameEventManager.OnGameWin -= OnGameWin;
		GameEventManager.OnPlayerTargetHitSuccess -= OnPlayerTargetHitSuccess;
		GameEventManager.OnPlayerBaseDamagesMultiplierChange -= OnPlayerBaseDamagesMultiplierChange;
		if( pawnTagInfo != null )
		{
			pawnTagInfo.UnsubscribeFromGameEvents();
		}
	}
	
	public override void ResetVariables()
	{
		base.ResetVariables();
		
		lastHitable = null;
		pawnTagInfo = null;
		
		// Set through the property, so resetting while charged still sends AttackChargeEnd.
		isAttackCharged = false;
		attackChargeRatio = 0f;
		
		currentAttackInput = Pawn.AttackInput.None;
		
		shouldPlayVictoryAnim = false;
		shouldDoVariableSpeedMotion = false;
		speedMotionSlow = false;
		shouldFatigue = false;
	}
	
	public override void OnCurrentEnemySet( Hitable hitableTarget, Pawn instigatorPawn )
	{
		base.OnCurrentEnemySet( hitableTarget, instigatorPawn );
		Pawn targetPawn = hitableTarget.gameObject.GetComponent<Pawn>();
		
		// A target with no Pawn component, such as a projectile or an object, is treated like an
		// enemy here.
		if( targetPawn == null || targetPawn.isEnemy )
		{
			this.lastHitable = hitableTarget;
			
			// Switching to another target ends the juggle on the previous enemy.
			if( pawn.juggledEnemy && targetPawn != pawn.juggledEnemy )
			{
				pawn.juggledEnemy = null;
			}
		}
	}
	
	public void OnAttackChargeStart( Pawn pawn_, AnimationEventInfo animationEventInfo )
	{
		if( pawn_ == this.pawn )
		{
			attackChargeRatio = 0f;
			GameEventManager.CameraShake( Tweakables.chargeCameraShakeIndex );
		}
	}
	
	public void OnAttackChargeEnd( Pawn pawn_ )
	{
		if( pawn_ == this.pawn )
		{
			attackChargeRatio = 0f;
		}
	}
	
	public override void OnSuperMoveStateChange( FightManager.SuperMoveState newSuperMoveState )
	{
		// The current input is set before the base handler runs, so that handler already sees
		// TeamCombo.
		if( newSuperMoveState == FightManager.SuperMoveState.TeamCombo )
		{
			this.currentAttackInput = Pawn.AttackInput.TeamCombo;
		}
		
		base.OnSuperMoveStateChange( newSuperMoveState );
	}
	
	/// <summary>
	/// Subscribed in Start but does nothing.
	/// </summary>
	private void OnPlayerTargetHitSuccess( Pawn.AttackInput attackInput, bool isCharged, int damage )
	{
	}
	
	protected override void Update()
	{
		base.Update();
		
		// Entering Fatigue happens only from Idle, and the flag is cleared at once so the
		// animation is not started again on the next frame.
		if( pawn.pawnState == Pawn.PawnState.Idle && shouldFatigue )
		{
			shouldFatigue = false;
			cooldownTime = Tweakables.cooldownTime;
			PawnAnimController animController = GetComponent<PawnAnimController>();
			animController.PlayAnim( Pawn.PawnState.Fatigue );
		}
		
		// Counts down the cooldown while fatigued, clamps it at zero and returns the pawn to Idle.
		if( pawn.pawnState == Pawn.PawnState.Fatigue )
		{
			cooldownTime -= Time.deltaTime;
			if( cooldownTime <= 0f )
			{
				cooldownTime = 0f;
				PawnAnimController animController = GetComponent<PawnAnimController>();
				animController.PlayAnim( Pawn.PawnState.Idle );
			}
		}
		
		// Only the ally whose index FightManager marks as current reads the tag info and attacks.
		if( allyIndex == FightManager.GetInstance().currentAllyIndex )
		{
			// Normally the pawn must be idle on the ground. With enableCounterAnytime, a tagged
			// Counter input is also taken while busy, but still only on the ground.
			if( (pawn.pawnState == Pawn.PawnState.Idle && !pawn.IsInAir()) || (Tweakables.enableCounterAnytime && FightManager.GetInstance().pawnTagInfo.taggedEnemy && FightManager.GetInstance().pawnTagInfo.taggedAttackInput == Pawn.AttackInput.Counter && !pawn.IsInAir()) )
			{
				if( superMoveList != null && superMoveList.Count > 0 )
				{
					// Takes targets from the front and drops dead ones until a living one is found
					// and tagged with Normal. For example, [dead, A, B] loses the dead entry and
					// A, tags A and leaves B for a later frame.
					while( superMoveList.Count > 0 )
					{
						Hitable superMoveTarget = superMoveList[0];
						superMoveList.RemoveRange( 0, 1 );
						if( superMoveTarget.hp > 0 )
						{
							FightManager.GetInstance().pawnTagInfo.taggedEnemy = superMoveTarget;
							FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Normal;
							break;
						}
					}
				}
				
				Hitable targetHitable = FightManager.GetInstance().pawnTagInfo.taggedEnemy;
				
				Pawn targetPawn = null;
				if( targetHitable )
				{
					targetPawn= targetHitable.gameObject.GetComponent<Pawn>();
				}
				
				bool shouldDoAttack = true;
				
				// An airborne target is attacked only by an Air input; otherwise the tag is kept
				// but nothing is launched.
				if( targetPawn && targetPawn.IsInAir() && FightManager.GetInstance().pawnTagInfo.taggedAttackInput != Pawn.AttackInput.Air )
				{
					shouldDoAttack = false;
				}
				
				// A dead target is dropped and its input cleared, unless the input is Air, which
				// can still strike it.
				if( targetHitable && targetHitable.hp <= 0 && FightManager.GetInstance().pawnTagInfo.taggedAttackInput != Pawn.AttackInput.Air)
				{
					targetHitable = null;
					FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.None;
				}
				
				if( targetHitable && shouldDoAttack )
				{
					Pawn.AttackInput attackInput = FightManager.GetInstance().pawnTagInfo.taggedAttackInput;
					
					AttackInfo attackInfo = GameParameters.GetInstance().GetAttackInfoForInput( pawn.pawnName, attackInput );
					
					if( attackInfo != null )
					{
						// Restarts the hit ordinal, so the first hit of this attack becomes
						// position 1.
						attackInfo.ordinalHitPosition = 0;
						
						this.currentAttackInput = attackInput;
						
						PawnTagInfo tempPawnTaginfo = null;
						bool shouldResetPawnTagInfo = true;
						
						// Counter and Air attacks are never replaced by a bridge.
						if( attackInfo.attackType != Pawn.AttackType.Counter && attackInfo.attackType != Pawn.AttackType.Air )
						{
							float distance = (targetHitable.transform.position - this.transform.position).magnitude;
							// A target farther than distanceForShortVersion, with no super move
							// running, first gets a NormalBridge to close the distance. A copy of
							// the tag info is saved so the original input is launched after the
							// bridge, and touchRelease on the live tag info is set.
							if( distance > Tweakables.distanceForShortVersion && FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off )
							{
								this.currentAttackInput = Pawn.AttackInput.NormalBridge;
								attackInfo = GameParameters.GetInstance().GetAttackInfoForInput( pawn.pawnName, Pawn.AttackInput.NormalBridge );
								tempPawnTaginfo = FightManager.GetInstance().pawnTagInfo.DeepClone();
								FightManager.GetInstance().pawnTagInfo.touchRelease = true;
							}
						}
						
						if( attackInfo.attackInput == Pawn.AttackInput.Normal && ( FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off || FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo ) )
						{
							attackInfo.attackOrientation = FightManager.GetInstance().pawnTagInfo.taggedAttackOrientation;
							// The ordinal grows with consecutive Normal hits up to the limit. With
							// a limit of 3, successive hits use ordinals 1, 2, 3, 3 and so on.
							attackInfo.ordinalPosition = Mathf.Min(frenzyHitCount+1, Tweakables.frenzyHitLimit);
							++frenzyHitCount;
						}
						else
						{
							// A bridge keeps the frenzy count, so the combo survives the approach
							// move.
							if( attackInfo.attackInput != Pawn.AttackInput.NormalBridge )
							{
								frenzyHitCount = 0;
							}
						}
						
						if( attackInfo.attackInput == Pawn.AttackInput.Normal && FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Execution )
						{
							// During an execution a Normal hit is randomly oriented Down or Up,
							// since the integer overload of Random.Range returns 0 or 1. Its
							// ordinal is fixed at 1.
							attackInfo.attackOrientation = Random.Range(0, 2) == 0 ? Pawn.AttackOrientation.Down : Pawn.AttackOrientation.Up;
							attackInfo.ordinalPosition = 1;
						}
						
						attackInfo.ProcessAnimIdUsed();
						
						playerPawn.attackInfo = attackInfo;
						
						// FightManager is told how long the attack lasts only when no bridge was
						// inserted; the duration is 0 without a PawnAnimController.
						if( tempPawnTaginfo == null )
						{
							float attackDuration = 0f;
							PawnAnimController anim =GetComponent<PawnAnimController>();
							if( anim != null )
							{
								attackDuration = anim.GetAnimationSequenceDuration( playerPawn.attackInfo.animIdUsed );
							}
							
							FightManager.GetInstance().PlayerAttackingTime( attackDuration, attackInfo.attackType );
						}
						
						if( attackInfo.attackType == Pawn.AttackType.Normal ||  attackInfo.attackType == Pawn.AttackType.PowerMove || attackInfo.attackType == Pawn.AttackType.Air )
						{
							// The tag info of the previous blow is let go here.
							if( pawnTagInfo != null )
							{
								pawnTagInfo.UnsubscribeFromGameEvents();
							}
							// This controller takes over FightManager's current tag info for the
							// attack it launches.
							pawnTagInfo = FightManager.GetInstance().pawnTagInfo;
							
							if( tempPawnTaginfo == null )
							{
								// A fresh tag info keeps the same enemy tagged but has no input,
								// so the enemy stays selected without relaunching the attack.
								FightManager.GetInstance().pawnTagInfo = new PawnTagInfo();
								FightManager.GetInstance().pawnTagInfo.taggedEnemy = pawnTagInfo.taggedEnemy;
							}
							else
							{
								// After a bridge the saved copy becomes current with its input
								// intact, so the real attack fires on a later frame.
								FightManager.GetInstance().pawnTagInfo = tempPawnTaginfo;
								shouldResetPawnTagInfo = false;
							}
							
							// The slow-motion finish starts from the slow step; OnMoveEnd and
							// OnHitTrigger then alternate the speed.
							shouldDoVariableSpeedMotion = ShouldDoVariableSpeedMotion( attackInfo.attackInput, targetPawn );
							if( shouldDoVariableSpeedMotion )
							{
								speedMotionSlow = false;
							}
							
							this.AttackEnemy( targetHitable );
						}
						else if( attackInfo.attackType == Pawn.AttackType.Counter )
						{
							this.currentAttackInput = Pawn.AttackInput.Counter;
							this.CounterEnemy();
						}
						
						// Clears the input on whatever tag info is now current so the same attack
						// is not launched again on the next frame; this is skipped after a bridge.
						if( shouldResetPawnTagInfo )
						{
							FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.None;
						}
					}
				}
				
				// The victory animation waits until this pawn is the active ally and can act.
				if( shouldPlayVictoryAnim )
				{
					shouldPlayVictoryAnim = false;
					PawnAnimController animController = GetComponent<PawnAnimController>();
					this.pawn.shouldFlipFacingDirection = false;
					animController.PlayAnim( Pawn.PawnState.Victory );
				}
			}
		}
		
		if( isAttackCharged )
		{
			// Converts the ratio back into seconds, adds this frame and divides again, capped at
			// 1. For example, a full charge of 2 s at ratio 0.5 with a 0.02 s frame gives 1.02 / 2
			// = 0.51.
			float timeBeingCharged = attackChargeRatio * this.playerPawn.fullChargeTime;
			timeBeingCharged += Time.deltaTime;
			attackChargeRatio = Mathf.Min( timeBeingCharged / this.playerPawn.fullChargeTime, 1.0f );
		}
	}
	
	public void CounterEnemy()
	{
		bool shouldAttack = false;
		// Counters the hitable that FightManager says is about to attack the player; with none,
		// nothing happens.
		Hitable instigatorHitable = FightManager.GetInstance().willAttackPlayerHitable;
		if( instigatorHitable )
		{
			Vector3 attackTargetPosition = Vector3.zero;
			// A projectile is countered at the pawn's stored distance-attack target location, and
			// the tagged enemy is cleared.
			if( instigatorHitable.type == Hitable.Type.Projectile )
			{
				
				this.playerPawn.currentEnemy = instigatorHitable;
				attackTargetPosition = this.playerPawn.enemyDistanceAttackTargetLocation;
				shouldAttack = true;
				FightManager.GetInstance().pawnTagInfo.taggedEnemy = null;
			}
			else
			{
				Pawn instigatorPawn = instigatorHitable.GetComponent<Pawn>();
				// A pawn that is anticipating a distance attack, or an instigator with no Pawn
				// component, is not countered.
				if( instigatorPawn != null && instigatorPawn.IsDistanceAttackAnticipation() == false )
				{
					this.playerPawn.currentEnemy = instigatorHitable;
					
					if( instigatorPawn.IsJumping() )
					{
						// A jumping enemy is met at the stored distance-attack location, and a
						// rushing one is awaited in place. Otherwise the position comes from the
						// enemy's own attack position relative to this pawn.
						attackTargetPosition = this.playerPawn.enemyDistanceAttackTargetLocation;
					}
					else if( instigatorPawn.IsRushing() )
					{
						attackTargetPosition = this.transform.position;
					}
					else
					{
						attackTargetPosition = instigatorHitable.GetAttackPositionFromPos( this.transform.position, this.GetComponent<Hitable>() );
					}
					shouldAttack = true;
				}
			}
			
			if( shouldAttack )
			{
				float moveTime = 0.1f;
				
				// The height is flattened to 0 so the move stays on the ground.
				attackTargetPosition = new Vector3(attackTargetPosition.x, 0f, attackTargetPosition.z);
				
				this.MoveTo( attackTargetPosition, moveTime );
				this.playerPawn.FacePoint( instigatorHitable.transform.position );
				
				PawnAnimController animController = GetComponent<PawnAnimController>();
				animController.PlayAnim( Pawn.PawnState.CounterGuard );
			}
		}
	}
	
	public override void OnTargetHit( Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical )
	{	
		bool shouldAccountForCombo = false;
		// A projectile whose owner is not an enemy counts toward the combo, whichever player pawn
		// fired it.
		if( instigator.type == Hitable.Type.Projectile )
		{
			Projectile projectile = instigator.GetComponent<Projectile>();
			if( projectile && projectile.owner.isEnemy == false )
				shouldAccountForCombo = true;
		}
		
		// When this pawn is hit, the pending tag, the frenzy count and any pending fatigue are all
		// cleared.
		if( target.gameObject == this.pawn.gameObject )
		{
			FightManager.GetInstance().pawnTagInfo.taggedEnemy = null;
			FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.None;
			frenzyHitCount = 0;
			shouldFatigue = false;
		}
		else if( instigator.gameObject == this.pawn.gameObject || shouldAccountForCombo )
		{
			// Success is reported once per attack sequence, on its last trigger, using the input
			// that launched the attack.
			if( lastTriggerInSequence )
			{
				GameEventManager.PlayerTargetHitSuccess( this.currentAttackInput, isCharged, damage );
			}
		}
		
		base.OnTargetHit( instigator, target, lastTriggerInSequence, isCharged, animationEventInfo, damage, isCritical );
	}
	
	public bool ShouldChargePause()
	{
		bool shouldPause = false;
		
		// Pausing for a charge needs the charged attack to be unlocked, no super move running, and
		// a tag info whose touch is still held (touchId not negative and not released).
		if( PlayerParameters.getInstance().IsChargedAttackUnlocked( this.pawn.pawnName ) && FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off
		   && pawnTagInfo != null && pawnTagInfo.touchId >= 0 && pawnTagInfo.touchRelease == false )
			shouldPause = true;
		
		return shouldPause;
	}
	
	public void OnTouchReleased( int touchReleaseId )
	{
		// Only the release of the touch that launched the current attack counts.
		if( pawnTagInfo != null && pawnTagInfo.touchId == touchReleaseId )
		{
			PawnAnimController animController = GetComponent<PawnAnimController>();
			// This undoes the zero animation speed set when the charge paused.
			animController.ResetAnimationToDefaultSpeed( true );
			if( isAttackCharged )
			{
				GameEventManager.AttackChargeReleased( pawn );
			}
		}
	}
	
	public void OnAttackAnimEnd( Pawn pawn_ )
	{
		if( this.pawn == pawn_ )
		{
			isAttackCharged = false;
		}
		
		// Any enemy's attack animation ending takes this pawn out of CounterGuard back to Idle.
		if( pawn_.isEnemy && pawn.pawnState == Pawn.PawnState.CounterGuard )
		{
			PawnAnimController animController = GetComponent<PawnAnimController>();
			animController.PlayAnim( Pawn.PawnState.Idle );
		}
	}
	
	public override bool IsCurrentAttackCharged()
	{
		return isAttackCharged;
	}
	
	public override float GetAttackChargeRatio()
	{
		return attackChargeRatio;
	}
	
	public void OnTargetCounterHit( Hitable instigator, Hitable target )
	{
		// When this pawn is the target, the combo timer is reset and the instigator is struck with
		// this character's Counter attack.
		if( target.gameObject == this.pawn.gameObject )
		{
			ScoreManager.GetInstance().comboTimer = Tweakables.comboTimer;
			this.playerPawn.attackInfo = GameParameters.GetInstance().GetAttackInfoForInput( pawn.pawnName, Pawn.AttackInput.Counter );
			this.AttackEnemy( instigator );
		}
	}

	private void OnGameWin()
	{
		shouldPlayVictoryAnim = true;
	}
	
	public bool ShouldDoVariableSpeedMotion( Pawn.AttackInput attackInput, Pawn target )
	{
		bool result = false;
		
		// A slow-motion finish is considered only with the Tweakables switch on, one enemy left
		// and no TeamCombo running.
		if( result == false && Tweakables.enableVariableSpeedMotion && PawnManager.GetInstance().IsOnlyLastEnemyRemaining() && FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo )
		{
			int damage = 0;
			// moveDamage holds only the four power move inputs set up in Awake, so other inputs
			// give false here. For example, a cached 40 damage against a vulnerable target with 35
			// hp gives true.
			if( target != null && playerPawn.moveDamage.TryGetValue( attackInput, out damage ) && damage >= target.hp && target.IsVulnerable() )
			{
				result = true;
			}
		}
		
		return result;
	}
	
	protected override void OnMoveEnd()
	{
		base.OnMoveEnd();
		if( shouldDoVariableSpeedMotion )
		{
			ToggleSpeedMotion();
		}
	}
	
	public override void OnHitTrigger()
	{
		base.OnHitTrigger();
		
		if( shouldDoVariableSpeedMotion )
		{
			ToggleSpeedMotion();
		}
	}
	
	/// <summary>
	/// The first call raises VariableMotionStart once and sets the slow scale; the following calls
	/// alternate between the fast and slow scales.
	/// </summary>
	public void ToggleSpeedMotion()
	{
		if( FightManager.GetInstance().speedMotionActive == false )
		{
			FightManager.GetInstance().speedMotionActive = true;
			GameEventManager.VariableMotionStart();
		}
		
		if( speedMotionSlow )
		{
			Time.timeScale = Tweakables.speedMotionFast;
		}
		else
		{
			Time.timeScale = Tweakables.speedMotionSlow;
		}
		
		speedMotionSlow = !speedMotionSlow;
	}
	
	public override void OnAnimEnd()
	{
		base.OnAnimEnd();
		
		this.shouldDoVariableSpeedMotion = false;
		// Normal time is restored every time an animation ends, and VariableMotionEnd is raised
		// only if slow motion was active.
		Time.timeScale = 1f;
		
		if( FightManager.GetInstance().speedMotionActive )
		{
			FightManager.GetInstance().speedMotionActive = false;
			GameEventManager.VariableMotionEnd();
		}
	}
	
	public void JumpMove( Vector3 destination )
	{
		MoveTo( destination, 0.2f );
		PawnAnimController animController = GetComponent<PawnAnimController>();
		animController.PlayAnim( Pawn.PawnState.Moving );
	}
	
	public override bool WillHitBeCrititcal()
	{
		bool result = false;
		if( isMainCharacter )
		{
			// Only the main character can land critical hits. A full charge counts because Update
			// caps the ratio at exactly 1.
			result = ScoreManager.GetInstance().IsHitCritical( currentAttackInput, GetAttackChargeRatio() == 1f );
		}
		return result;
	}
}
