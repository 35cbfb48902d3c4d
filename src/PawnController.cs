/*
 * Drives a pawn's movement, attack resolution and reactions to game events. MoveTo and
 * MoveWithSpeed only store a destination and a time; FixedUpdate then sets the rigidbody velocity
 * so the pawn arrives as the timer runs out. Animation triggers arrive through OnAnimTrigger,
 * which strikes opposite-side hitables in range, spreads propulsion to overlapping pawns and arms
 * air attacks. FixedUpdate lands those air attacks through ApplyManualAirTrigger once a juggled
 * target is within vertical range. Update runs the ground-idle countdown that makes a pawn get up
 * or be deactivated, and ends a propelled fall once the pawn has slowed; GameEventManager handlers
 * are attached in Start and removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PawnController : PawnControllerBase
{
	/// <summary>
	/// Seconds left in the current scripted move; at zero or below FixedUpdate leaves the velocity
	/// alone.
	/// </summary>
	protected float moveTimer {	get; set; }
	public Vector3 destination { get; set; }
	/// <summary>
	/// Countdown while lying in IdleGround or TreasureDead; when it reaches zero Update plays
	/// GettingUp or deactivates the pawn.
	/// </summary>
	public float groundIdleTimer { get; set; }
	/// <summary>
	/// Time spent grounded and nearly still while propelled; reset on entering ReceiveHitPropulsed.
	/// </summary>
	public float hitPropulsedTimer { get; set; }

	private bool _airAttack = false;
	/// <summary>
	/// Only a real change acts: switching on re-arms airAttackTriggered so FixedUpdate can land one
	/// air hit, switching off forgets the juggled targets.
	/// </summary>
	public bool airAttack 
	{ 
		get {
			return _airAttack;
		} 
		set {
			if( _airAttack != value )
			{
				if( value )
				{
					airAttackTriggered = false;
				}
				else
				{
					juggledHitables.Clear();
				}
				_airAttack = value;
			}
		}
	}
	public bool airAttackTriggered { get; set; }
	public bool shouldBlink { get; set; }
	/// <summary>
	/// Targets an air attack strikes; this class only reads and clears it.
	/// </summary>
	public List<Hitable> juggledHitables { get; set; }

	/// <summary>
	/// Sound tied to the current attack; MaxCount marks that none is pending.
	/// </summary>
	public SoundManager.SoundEvent lastSoundEvent {	get; set; }
	public virtual bool isMainPlayerPawn { get { return false; } }

	protected override void Start () 
	{
		base.Start();
		
		// base.Start has already called the ResetVariables override while this list was still
		// null, so the list is created here and ResetVariables runs once more with it in place.
		juggledHitables = new List<Hitable>();
		
		ResetVariables();
		
		// Each handler added here is removed in OnDestroy; keep the two lists matched.
		GameEventManager.OnTargetHit += OnTargetHit;
		GameEventManager.OnCurrentEnemySet += OnCurrentEnemySet;	
		GameEventManager.OnGameRestart += OnGameRestart;			
		GameEventManager.OnCurrentEnemyUnset += OnCurrentEnemyUnset;
		GameEventManager.OnPawnStateChange += OnPawnStateChange;
		GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
		GameEventManager.OnGoOutScreen += OnGoOutScreen;
	}

	protected override void OnDestroy () 
	{
		base.OnDestroy();
		
		GameEventManager.OnTargetHit -= OnTargetHit;
		GameEventManager.OnCurrentEnemySet -= OnCurrentEnemySet;
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnCurrentEnemyUnset -= OnCurrentEnemyUnset;
		GameEventManager.OnPawnStateChange -= OnPawnStateChange;
		GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
		GameEventManager.OnGoOutScreen -= OnGoOutScreen;
	}
	
	public virtual void OnGameRestart()
	{
		ResetVariables();
	}
	
	public override void ResetVariables()
	{
		moveTimer = 0.0f;	
		destination = Vector3.zero;		
		groundIdleTimer = 0.0f;
		
		lastTriggerInfo = null;
		lastAnimInfo = null;
		lastAnimationEventInfo = null;
		
		airAttack = false;
		shouldBlink = false;
		
		hitPropulsedTimer = 0;
		
		rigidbody.velocity = Vector3.zero;
		
		// Null on the first call, which comes from base.Start before Start creates the list.
		if( juggledHitables != null )
		{
			juggledHitables.Clear();	
		}

		lastSoundEvent = SoundManager.SoundEvent.MaxCount;
	}

	protected override void Update () 
	{
		base.Update();

		bool isWaitingForSuperMoveInput = false;
		// While the super move waits for input the ground countdown is frozen.
		if( FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.WaitingInput )
		{
			isWaitingForSuperMoveInput = true;
		}

		if( shouldBlink )
		{
			// One-shot flag: cleared here so each request starts one blink coroutine.
			shouldBlink = false;
			StartCoroutine( BlinkPawn() );
		}
		
		// prevent a player object from being dead while waiting input
		// this can happen using time stop
		if( !isWaitingForSuperMoveInput )
		{
			if( pawn.pawnState == Pawn.PawnState.IdleGround || pawn.pawnState == Pawn.PawnState.TreasureDead )
			{
				groundIdleTimer -= Time.deltaTime;
				if( groundIdleTimer <= 0 )
				{
					groundIdleTimer = 0;
					
					// A dead pawn gets up only when a subclass allows it through
					// ShouldGetUpWhenHpZero; otherwise it is handed to PawnManager for
					// deactivation.
					if( pawn.hp > 0 || ShouldGetUpWhenHpZero() )
					{
						PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
						pawnAnimController.PlayAnim(Pawn.PawnState.GettingUp);
					}
					else
					{
						PawnManager.GetInstance().DeactivatePawn(pawn);
					}
				}
			}
		}
		
		// A propelled pawn that is grounded and under 1 unit/s for more than 0.02 s is settled
		// into IdleGround with the wall-impact sound.
		if( pawn.pawnState == Pawn.PawnState.ReceiveHitPropulsed && !pawn.IsInAir() )
		{
			if( rigidbody.velocity.magnitude < 1.0f )
			{
				hitPropulsedTimer += Time.deltaTime;
				
				if( hitPropulsedTimer > 0.02f )
				{
					PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
					pawnAnimController.PlayAnim(Pawn.PawnState.IdleGround);
					SoundManager.TriggerSound(SoundManager.SoundEvent.ImpactWall);
				}
			}
		}
	}
	
	protected override void FixedUpdate () 
	{	
		base.FixedUpdate();
		
		// The move pauses, with its timer untouched, while the pawn is in ReceiveHit or airborne.
		if( pawn.pawnState != Pawn.PawnState.ReceiveHit && !pawn.IsInAir() && moveTimer > 0.0f )
		{
			// On the last step the pawn is placed exactly on destination instead of being given a
			// velocity, and OnMoveEnd runs.
			if( moveTimer <= Time.fixedDeltaTime )
			{			
				rigidbody.velocity = Vector3.zero;				
				transform.position = destination;
				moveTimer = 0.0f;						
				OnMoveEnd();
			}
			else
			{
				Vector3 distVec = destination - transform.position;
				// Velocity is the remaining distance over the remaining time, recomputed each
				// step: 4 units left with 0.5 s gives 8 units/s. Y is dropped so the move stays on
				// the ground plane.
				Vector3 velocity = distVec / moveTimer;
				rigidbody.velocity = new Vector3(velocity.x, 0, velocity.z);

				// Enemies switch from Idle to the Moving animation while a move runs; OnMoveEnd
				// switches them back.
				if( pawn.isEnemy && pawn.pawnState == Pawn.PawnState.Idle )
				{
					PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
					pawnAnimController.PlayAnim(Pawn.PawnState.Moving);
				}
			}
			
			moveTimer -= Time.deltaTime;	
		}

		// trigger an air attack only when reaching target
		if( airAttack && !airAttackTriggered && juggledHitables.Count > 0)
		{
			// target HAS to be in Y range otherwise air attack stops
			foreach( var hitable in juggledHitables )
			{
				// compare in Y
				float pawnYDiff = Mathf.Abs( transform.position.y - hitable.transform.position.y );
				// The first juggled target within airAttackVerticalRange fires the hit for all of
				// them; airAttackTriggered then blocks repeats until airAttack is switched on
				// again.
				if( pawnYDiff <= Tweakables.airAttackVerticalRange )
				{
					// send event to prevent further attacks
					GameEventManager.AnimHitTrigger(pawn);
					
					// this will force comboristic behavior be executed
					ApplyManualAirTrigger(lastTriggerInfo, lastAnimationEventInfo, juggledHitables);
					airAttackTriggered = true;								
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Cancels a move without calling OnMoveEnd; OnStopMove also drops the current enemy.
	/// </summary>
	public void StopMove()
	{	
		moveTimer = 0.0f;		
		rigidbody.velocity = Vector3.zero;
		OnStopMove();
	}
	
	protected virtual void OnStopMove()
	{
		pawn.currentEnemy = null;	
	}
	
	protected virtual void OnMoveEnd()
	{
		if( pawn.isEnemy && pawn.pawnState == Pawn.PawnState.Moving )
		{
			PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
			pawnAnimController.PlayAnim(Pawn.PawnState.Idle); 
		}
	}

	/// <summary>
	/// Only records the move for FixedUpdate; a player hears the Move sound just when the distance
	/// exceeds distanceForShortVersion.
	/// </summary>
	public void MoveTo(Vector3 destination_, float moveTime_)
	{	
		destination = destination_;	
		moveTimer = moveTime_;
		
		pawn.FacePoint(destination);

		if( !pawn.isEnemy && (destination - transform.position).magnitude > Tweakables.distanceForShortVersion )
		{
			SoundManager.TriggerSound(SoundManager.SoundEvent.Move);
		}
	}

	public void MoveWithSpeed(Vector3 destination_, float speed)
	{
		destination = destination_;
		Vector3 diff = destination - transform.position;
		float dist = diff.magnitude;
		// Converts speed into a time: 6 units at speed 3 gives a 2 s move.
		this.moveTimer = dist / speed;
		pawn.FacePoint(destination);
	}

	/// <summary>
	/// Sets the target, moves into attack position unless the target is already attacking this
	/// enemy, faces the target and plays Attack. With a null enemy, currentEnemy is only cleared
	/// and Attack still plays.
	/// </summary>
	public virtual void AttackEnemy(Hitable enemy)
	{
		pawn.currentEnemy = enemy;
		Pawn enemyPawn = enemy ? enemy.gameObject.GetComponent<Pawn>() : null;

		// move player to certain range depending on transition
		if(enemy)
		{
			Vector3 enemyPos = enemy.transform.position;

			if(pawn.isEnemy && enemyPawn && enemyPawn.currentEnemy && enemyPawn.currentEnemy.gameObject == pawn.gameObject )
			{
				// enemy is already attacking pawn
				// do not move to target
			}
			else
			{
				bool shouldMoveToTargetLocation = true;
				Vector3 attackPosition = Vector3.zero;	

				// distance attack desired
				if(!pawn.isEnemy && enemyPawn)
				{
					// A player facing a rushing or jumping enemy goes to its own distance-attack
					// location; the cast requires non-enemy pawns to be PawnPlayer.
					if(enemyPawn.IsRushing() || enemyPawn.IsJumping())
					{
						PawnPlayer pawnPlayer = (PawnPlayer)pawn;
						attackPosition = pawnPlayer.enemyDistanceAttackTargetLocation;
						shouldMoveToTargetLocation = false;					
					}
				}

				if( shouldMoveToTargetLocation )
				{
					attackPosition = enemy.GetAttackPositionFromPos(transform.position, GetComponent<Hitable>());
				}

				// limit to arena space if move to target and if outside arena bounds
				// this is used for boss battle for example where arena can be bigger than tinyRoom
				bool attackPositionOK = FightManager.GetInstance().IsPointInsideArena(attackPosition);
				
				// Outside the arena with a nonzero arenaBorderMultiplier, the position is
				// recomputed from a point one unit beside the enemy on that border side, and the
				// pawn faces a point one unit the other way from itself. With multiplier -1 and
				// the enemy at x 5, the probe is at x 4.
				if(!attackPositionOK && enemyPawn && enemyPawn.arenaBorderMultiplier != 0 )
				{
					float limitX = enemy.transform.position.x + enemyPawn.arenaBorderMultiplier * 1.0f; // -1.0f or 1.0f for each left/right border
					Vector3 tmpPos = new Vector3( limitX, transform.position.y, transform.position.z );
					attackPosition = enemy.GetAttackPositionFromPos(tmpPos, GetComponent<Hitable>());
					limitX = transform.position.x + enemyPawn.arenaBorderMultiplier * -1.0f; // -1.0f or 1.0f for each left/right border
					enemyPos = new Vector3( limitX, transform.position.y, transform.position.z );
				}
				
				float moveTime = pawn.attackInfo.timeToPosition;
				
				if( FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Execution )
				{
					// Execution speeds the approach: 0.4 s with a modifier of 2 becomes 0.2 s.
					moveTime /= Tweakables.superMoveSpeedModifier;  
				}
				
				MoveTo(attackPosition, moveTime);
			}
			
			pawn.FacePoint(enemyPos);
		}
		
		PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
		pawnAnimController.PlayAnim(Pawn.PawnState.Attack);
	}

	/// <summary>
	/// Records the trigger data for later air hits, counts the hit ordinal and arms air attacks.
	/// For ground, non-rush, non-counter-guard triggers it strikes every valid hitable, then
	/// applies the pawn's own impulse and calls OnHitTrigger.
	/// </summary>
	public virtual void OnAnimTrigger(TriggerInfo triggerInfo, AnimInfo animInfo, bool lastTriggerInSequence, AnimationEventInfo animationEventInfo)
	{
		lastTriggerInfo = triggerInfo;
		lastAnimInfo = animInfo;
		lastAnimationEventInfo = animationEventInfo;

		if( pawn.attackInfo != null )
		{
			// do not put it after continue
			++pawn.attackInfo.ordinalHitPosition;
		}

		if( triggerInfo.isAir )
		{
			airAttack = true;
		}

		// Air triggers send this event from FixedUpdate when the air hit lands instead.
		if( !triggerInfo.isAir && !triggerInfo.isRush && triggerInfo.IsHitTrigger() )
		{
			// update comboGuage only for regular attacks triggers
			GameEventManager.AnimHitTrigger(pawn);
		}

		if( triggerInfo.HasLaunchEffect() || triggerInfo.HasJuggleEffect() )
		{
			GameEventManager.TriggerHasPropulseEffect();
		}
		
		Hitable pawnHitable = pawn.GetComponent<Hitable>();
		bool atLeastOneHitHasBeenDone = false;

		// test if one of the hitable hit
		if( !triggerInfo.isAir && !triggerInfo.isRush && !triggerInfo.isRepulsiveCounterGuard )
		{
			List<Hitable> hitableList = HitableManager.GetInstance().hitableList;
			bool frontHit = false;
			bool backHit = false;
			List<Pawn> frontHitAlliesWhoWillGetHit = new List<Pawn>();
			List<Pawn> backHitAlliesWhoWillGetHit = new List<Pawn>();
			Pawn propulsedPawn = null;

			// if monster attack enemy and this enemy is targetting this monster we will remove this hitable from the list as it will prevent cool slam behavior
			Pawn currentEnemyPawn = null;
			// When an enemy targets another enemy, that pawn is exempt from the same-side skip
			// below so it can be struck.
			if( pawn.isEnemy && pawn.currentEnemy && pawn.currentEnemy.pawn && pawn.currentEnemy.pawn.isEnemy )
			{
				currentEnemyPawn = pawn.currentEnemy.pawn;
			}

			// parse all hitables on scene
			for( int index = 0; index < hitableList.Count; ++index )
			{
				Hitable hitable = hitableList[index];

				if( hitable == null )
				{
					continue;
				}

				Pawn hitablePawn = hitable.GetComponent<Pawn>();

				// Hitables without a Pawn component are never skipped here.
				if( hitablePawn && hitablePawn != currentEnemyPawn && hitablePawn.isEnemy == pawn.isEnemy )
				{
					continue;
				}

				if( triggerInfo.IsTargetValid(hitable) )
				{
					// A hitable counts as struck when it is in range or is the team-combo target.
					// For a player it also counts when it is the current enemy and is either a
					// projectile or the target of a counter attack.
					if( IsInRange(hitable.transform, triggerInfo) ||
						(FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo && TeamComboManager.GetInstance().target.gameObject ==  hitable.gameObject) ||
						( !pawn.isEnemy && pawn.currentEnemy == hitable && hitable.type == Hitable.Type.Projectile ) ||
						( !pawn.isEnemy && pawn.currentEnemy == hitable && pawn.attackInfo != null && pawn.attackInfo.attackInput == Pawn.AttackInput.Counter ) // counter : only targetting current enemy
					)
					{
						bool hitable_isPropulsed = triggerInfo.ApplyTrigger(pawnHitable, hitable, animInfo, lastTriggerInSequence, animationEventInfo, pawn, pawn.attackInfo.attackType, pawn.attackInfo.ordinalHitPosition);
						// Only hits that propel the target count; a plain hit leaves the flag
						// false.
						atLeastOneHitHasBeenDone = atLeastOneHitHasBeenDone || hitable_isPropulsed;
						if( hitable_isPropulsed )
						{							
							// fron & back check for repulse
							if( !frontHit && IsFacingPoint(hitable.transform.position) )
							{
								frontHit = true;
								if( hitablePawn != null )
								{
									frontHitAlliesWhoWillGetHit.Add(hitablePawn);
								}
							}
							else if( !backHit && !IsFacingPoint(hitable.transform.position) )
							{
								backHit = true;
								if( hitablePawn != null )
								{
									backHitAlliesWhoWillGetHit.Add(hitablePawn);
								}
							}					
						}
						
						if( hitablePawn && hitablePawn.isEnemy && hitablePawn.propulsedInitiatedByPawnAttack )
						{
							// One propelled enemy is kept: the first found, replaced by one that
							// is the current enemy.
							if( propulsedPawn == null ||
								(propulsedPawn != null && hitablePawn.isCurrentEnemy) )
							{
								propulsedPawn = hitablePawn;
							}
						}
					}			
					
					if( pawn.isEnemy && pawn.currentEnemy == hitable )
					{
						// An enemy whose current target is out of range raises a dodge event, by
						// air or ground depending on the target.
						if( !IsInRange(hitable.transform, triggerInfo) )
						{
							// Manage enemy dodging pawn attack
							if( hitablePawn.IsInAir() )
							{
								GameEventManager.DodgeByAirAttack(pawn); // dodge by air
							}
							else
							{
								GameEventManager.DodgeByGroundAttack(pawn); // dodge by ground
							}
						}
					}
				}
			}
			
			if( propulsedPawn )
			{
				List<Pawn> intertwinedPawns = null;
				// Passing pawn.isEnemy lets an enemy's attack spread to players, while a player's
				// spreads only to enemies.
				CheckIntertwinedPawns(propulsedPawn, out intertwinedPawns, pawn.isEnemy);
				if( intertwinedPawns != null )
				{
					foreach( var intertwinedPawn in intertwinedPawns )
					{
						triggerInfo.ApplyTrigger(pawnHitable, intertwinedPawn.GetComponent<Hitable>(), animInfo, lastTriggerInSequence, animationEventInfo, pawn, pawn.attackInfo.attackType, pawn.attackInfo.ordinalHitPosition);
					}
				}
			}

			if( frontHit && backHit )
			{
				// Raised only when propelled targets were found on both sides.
				GameEventManager.HitFrontAndBack(pawn, frontHitAlliesWhoWillGetHit, backHitAlliesWhoWillGetHit);
			}
		}
		
		// The pawn's own impulse applies after a propelling hit, on air triggers and on non-hit
		// triggers. A hit trigger that propels nothing instead has its velocity cleared, if the
		// trigger carried an impulse.
		if( atLeastOneHitHasBeenDone || triggerInfo.isAir || !triggerInfo.IsHitTrigger() )
		{
			if( triggerInfo.impulseInstigatorY > 0.0f )
			{
				SoundManager.TriggerSound(SoundManager.SoundEvent.Jump);
			}

			TriggerInfo.ApplyTriggerImpulse(triggerInfo.impulseInstigatorX, triggerInfo.impulseInstigatorY, null, pawnHitable, false);
		}
		else if( rigidbody && !atLeastOneHitHasBeenDone )
		{
			// exemple : during a counter press triggered opportunely, no enemy will be hit, but triggerInfo contains a velocity which needs to be reset to zero
			if( triggerInfo.impulseInstigatorX != 0.0f || triggerInfo.impulseInstigatorY != 0.0f )
			{
				rigidbody.velocity = Vector3.zero;
			}
		}

		// for y offset : wait for OnHitTrigger			
		if( triggerInfo.IsHitTrigger() )
		{
			OnHitTrigger();		
		}
	}
	
	/// <summary>
	/// Finds pawns overlapping the propelled one within its radiusSensor, skipping itself, pawns
	/// already marked willBePropulsed and duplicates, and keeping only enemies when includePlayer
	/// is false. The list stays null for a null pawn or no colliders, and can come back empty.
	/// </summary>
	private void CheckIntertwinedPawns(Pawn propulsedPawn, out List<Pawn> interTwinedPawns, bool includePlayer)
	{
		interTwinedPawns = null;
		
		if( propulsedPawn == null )
		{
			return;
		}
		
		Vector3 point = propulsedPawn.transform.position;
		float radius = propulsedPawn.radiusSensor;
		
		// include player this time
		Collider[] colliders = Physics.OverlapSphere(point, radius);
		int index = 0;
		if( colliders.Length > 0 )
		{
			interTwinedPawns = new List<Pawn>();
			for( ; index < colliders.Length; ++index )
			{						
				// The Pawn is looked up on the collider's parent, so colliders without a parent
				// are ignored.
				if( colliders[index].transform.parent )
				{
					Pawn pComp = colliders[index].transform.parent.GetComponent<Pawn>();
					if( pComp )
					{
						if( ( includePlayer || (!includePlayer && pComp.isEnemy) ) && pComp != propulsedPawn )
						{
							if( pComp.willBePropulsed == false && !interTwinedPawns.Contains(pComp) ) // if not already added
							{
								interTwinedPawns.Add(pComp);
							}
						}
					}
				}
			}
		}
	}
	
	public virtual void OnHitTrigger()
	{
	}

	public bool IsInRange(Transform targetTransform, TriggerInfo triggerInfo_)
	{
		bool facing = IsFacingPoint(targetTransform.position);
		return triggerInfo_.IsInRange(transform, targetTransform, facing);
	}
	
	/// <summary>
	/// Damages and propels every juggled opposite-side pawn currently in the air; hitables without
	/// a Pawn are skipped. Damage truncates: multiplier 1.5, damage 10, adder 2 and modifier 1.2
	/// give 21.
	/// </summary>
	public void ApplyManualAirTrigger(TriggerInfo triggerInfo_, AnimationEventInfo animationEventInfo, List<Hitable> juggledHitables_)
	{
		bool airHitHasBeenDone = false;
		bool isCritical = false;
		int hitCount = 0;
		List<string> hitPawnTypes = new List<string>();
		foreach( Hitable hitable in juggledHitables_ )
		{
			if( hitable == null )
			{
				continue;
			}

			Pawn hitablePawn = hitable.GetComponent<Pawn>();
			if( hitablePawn && hitablePawn.isEnemy == pawn.isEnemy )
			{
				continue;
			}

			if( hitablePawn && hitablePawn.IsInAir() )
			{
				airHitHasBeenDone = true;

				if( !isCritical )
				{
					// Once one hit rolls critical, the rest reuse it without asking again.
					isCritical = WillHitBeCrititcal();
				}
				
				++hitCount;
				hitPawnTypes.Add(hitablePawn.pawnType);
				int damageDone = (int)(lastAnimInfo.damageMultiplier * (animationEventInfo.damage + pawn.GetDamageAdder(Pawn.AttackType.Air, 1)) * pawn.GetDamageModifier(Pawn.AttackType.Air));
				hitable.applyDamage( damageDone, GetComponent<Hitable>());
				TriggerInfo.ApplyTriggerImpulse(triggerInfo_.impulseTargetX, triggerInfo_.impulseTargetY, pawn.GetComponent<Hitable>(), hitable, true);
				GameEventManager.TargetHit(GetComponent<Hitable>(), hitable, true, false, lastAnimationEventInfo, damageDone, isCritical);

				//if instigator already tagged enemy has been killed, remove tag
				if( triggerInfo_.isAir && hitable.hp <= 0 && hitable == FightManager.GetInstance().pawnTagInfo.taggedEnemy )
				{
					FightManager.GetInstance().pawnTagInfo.taggedEnemy = null;
				}

			}
		}
		
		if( hitCount > 0 )
		{
			GameEventManager.AirAttackHit(hitCount, hitPawnTypes);
		}
		
		// play sound after hit
		if( airHitHasBeenDone )
		{
			triggerInfo_.PlayAnimTriggerSound(animationEventInfo, false, isCritical );
		}

	}

	/// <summary>
	/// Acts only when this pawn is the target: it turns to the instigator, resets
	/// lastReceivedHitTime and records whether the hit came from its own side.
	/// </summary>
	public virtual void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical) 
	{ 
		if( target.gameObject == pawn.gameObject ) 
		{	
			pawn.FacePoint(instigator.transform.position);
			
			// reset timer here
			pawn.lastReceivedHitTime = 0.0f;

			// backup
			if( instigator != null && instigator.pawn && instigator.pawn.isEnemy == pawn.isEnemy )
			{
				pawn.lastReceivedHitWasFromAlly = true;
			}
			else
			{
				pawn.lastReceivedHitWasFromAlly = false;
			}
		} 
	}

	/// <summary>
	/// Compares x only: unflipped pawns face +x, flipped ones -x, and an equal x counts as facing.
	/// At x 2 with a point at x 1, an unflipped pawn is not facing.
	/// </summary>
	public bool IsFacingPoint(Vector3 point)
	{
		bool facing = true;
		if( pawn.shouldFlipFacingDirection == false )
		{
			if( transform.position.x > point.x )
			{
				facing = false;
			}
		}
		else
		{
			if( transform.position.x < point.x )
			{
				facing = false;
			}
		}
		return facing;
	}

	public virtual void OnCurrentEnemySet( Hitable hitableTarget, Pawn instigatorPawn ) 
	{ 
	}
	
	public virtual bool IsCurrentAttackCharged()
	{
		return false;
	}
	
	public virtual float GetAttackChargeRatio()
	{
		return 0.0f;
	}
	
	public virtual void OnCurrentEnemyUnset( Hitable hitableTarget, Pawn instigatorPawn )
	{
		// A dead pawn lying on the ground that stops being targeted may start blinking and
		// restarts its dead ground countdown.
		if( hitableTarget.gameObject == base.gameObject && pawn.hp <= 0 && pawn.pawnState == Pawn.PawnState.IdleGround )
		{
			if( pawn.CanBlink() )
			{
				shouldBlink = true;
			}
			
			groundIdleTimer = GetGroundIdleGroundTimeDead();
		}
	}
	
	public virtual void OnPawnStateChange( Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState )
	{
		// manage self
		if( pawn_ == pawn )
		{
			// A living pawn gets groundIdleTime; a dead one gets the dead time and its Hitable is
			// deactivated.
			if( newState == Pawn.PawnState.IdleGround )
			{
				if( pawn.hp > 0 )
				{	
					groundIdleTimer = Tweakables.groundIdleTime;
				}
				else
				{
					groundIdleTimer = GetGroundIdleGroundTimeDead();
					
					Hitable hitable = GetComponent<Hitable>();
					if(hitable)
					{
						hitable.Deactivate();
					}
				}
			}
			else if( newState == Pawn.PawnState.ReceiveHitPropulsed )
			{
				hitPropulsedTimer = 0;
			}
			
			if( oldState == Pawn.PawnState.ReceiveHitPropulsed )
			{
				pawn.isJuggled = false;
			}

			// an attack interrupted by a hit or a counter guard stops its sound
			if( Pawn.IsAttackState(oldState) )
			{
				if( Pawn.IsReceivingHitState(newState) || newState == Pawn.PawnState.CounterGuard )
				{
					if( lastSoundEvent != SoundManager.SoundEvent.MaxCount )
					{
						SoundManager.StopSound(lastSoundEvent);
						lastSoundEvent = SoundManager.SoundEvent.MaxCount;
					}
				}
			}
		}
		else if( pawn_ == pawn.juggledEnemy )
		{
			// A juggled enemy leaving the propelled state is no longer tracked.
			if( oldState == Pawn.PawnState.ReceiveHitPropulsed )
			{
				pawn.juggledEnemy = null;
			}
		}
	}
	
 	public virtual void OnSuperMoveStateChange( FightManager.SuperMoveState newSuperMoveState )
	{
		// The super-move start state freezes living pawns: move stopped, idle animation at speed
		// zero, dizzy cleared.
		if( newSuperMoveState == FightManager.GetInstance().GetSuperMoveStartState() ) // 1st frame of waiting input : stop
		{
			if( pawn.hp > 0 )
			{
				StopMove();
	
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				
				// stop current anim, otherwise pawn can have the wrong anim when stopping
				pawnAnimController.PlayIdleAnim();
				pawnAnimController.SetAnimationSpeed(0.0f);
				
				// dizzy stay off, it stoped slowly otherwise
				pawn.isDizzy = false; 
			}
		}
		else if( newSuperMoveState == FightManager.SuperMoveState.Execution || newSuperMoveState == FightManager.SuperMoveState.TeamCombo )
		{
			if( pawn.hp > 0 )
			{
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				pawnAnimController.PlayIdleAnim();
			}
			
			// During a team combo every enemy except its target is hidden; Off or PostTeamCombo
			// shows them again.
			if( newSuperMoveState == FightManager.SuperMoveState.TeamCombo && FightManager.GetInstance().teamComboTarget.gameObject != gameObject && pawn.isEnemy )
			{
				pawn.SetVisible(false);
			}
		}
		else if( newSuperMoveState == FightManager.SuperMoveState.Off || newSuperMoveState == FightManager.SuperMoveState.PostTeamCombo )
		{
			// Only pawns hidden earlier are restored: dead ones return to IdleGround, idle ones to
			// the idle animation.
			if( !pawn.IsVisible() )
			{
				pawn.SetVisible(true);

				// resume pawn anim !
				if( pawn.hp <= 0 )
				{
					PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
					pawnAnimController.PlayAnim(Pawn.PawnState.IdleGround);
				}
				else if( pawn.pawnState == Pawn.PawnState.Idle )
				{
					PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
					pawnAnimController.PlayIdleAnim();
				}
			}
		}
	}

	/// <summary>
	/// Loops with no exit, toggling the renderer, or else the first child SkinnedMeshRenderer,
	/// every deathBlinkInterval until the coroutine is stopped or its object disabled.
	/// </summary>
	IEnumerator BlinkPawn()
	{
		while(true)
		{
			yield return new WaitForSeconds(Tweakables.deathBlinkInterval);
			
			if(renderer)
				renderer.enabled = !renderer.enabled;
			else
			{
				SkinnedMeshRenderer skinMeshRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
				if( skinMeshRenderer )
					skinMeshRenderer.enabled = !skinMeshRenderer.enabled;
			}
		}
	}

	// limit horizontal pos when going out of screen at high speed
	void OnGoOutScreen(GameObject go, float limitX)
	{
		if( go == gameObject && FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo ) 
		{	
			// Ignored during a team combo; the pawn is clamped to limitX and stopped only above 10
			// units/s, or above 1 unit/s when dizzy.
			if( Mathf.Abs(rigidbody.velocity.x) > 10.0f || (pawn.isDizzy && Mathf.Abs(rigidbody.velocity.x) > 1.0f) )
			{
				rigidbody.velocity = Vector3.zero;
				transform.position = new Vector3(limitX, transform.position.y, transform.position.z);
			}
		}			
	}
	
	public virtual bool ShouldGetUpWhenHpZero()
	{
		return false;
	}
	
	public virtual void OnAnimEnd()
	{
	}
	
	public float GetGroundIdleGroundTimeDead()
	{
		float groundIdleTimeDead_ = 0.0f;
		// Enemies and players use separate dead-time tweakables.
		if( pawn.isEnemy )
		{
			groundIdleTimeDead_ = Tweakables.groundIdleTimeDead;
		}
		else
		{
			groundIdleTimeDead_ = Tweakables.groundIdleTimeDeadPlayer;
		}			
		
		return groundIdleTimeDead_;
	}
	
	public virtual bool WillHitBeCrititcal()
	{
		return false;
	}

}
