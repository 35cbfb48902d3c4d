/*
 * Drives a non-player pawn, either a fighter or a bystander, from frame to frame. It walks the
 * pawn into attack range and starts rush, jump or projectile attacks, and it handles guarding,
 * counter-attacks, bystander repositioning and exit, and escape, morph or blink on death. Event
 * handlers such as OnPawnStateChange, OnCurrentEnemySet, OnTargetCounterHit and OnTriggerEnter
 * mostly set the flags and timers declared here, and Update acts on them later. For example, a
 * guard or counter decided during a state change only starts on a later Update where the pawn is
 * Idle. Start subscribes four GameEventManager events and OnDestroy removes the same four.
 */
using UnityEngine;
using System;

/// <summary>
/// Class for AI logic for the pawn enemies (and bystanders)
/// </summary>
public class PawnAIController : PawnController {

	/// <summary>
	/// Counts down during MoveToAttack. MoveAndAttackEnemy sets it to enemyMoveAttackMaxTime and
	/// OnStopMove zeroes it; once it runs out, Update attacks from wherever the pawn stands.
	/// </summary>
	public float moveAttackTimer { get; set; }
	/// <summary>
	/// Seconds left in a guard state. It is set on entering guard in OnPawnStateChange (1 second
	/// for a repulsive guard, otherwise ai.guardTime) and counted down in Update.
	/// </summary>
	public float guardTimer { get; set; }
	public PawnAI pawnAI { get; set; }

	/// <summary>
	/// nextAttackInput and nextAttackIndex are written together by SetNextAttack and read by
	/// MoveAndAttackEnemy to choose the AttackInfo and its animation id.
	/// </summary>
	public Pawn.AttackInput nextAttackInput { get; set; }
	public int nextAttackIndex { get; set; }
	/// <summary>
	/// A guard request. Update starts the guard only when the pawn is Idle or Moving and
	/// CheckBasicGuardCondition passes, and drops the request once hp is at or below 0 or the pawn
	/// is already guarding.
	/// </summary>
	public bool shouldGuard { get; set; }
	/// <summary>
	/// Marks a guard started from OnCurrentEnemySet because of hasRepulsiveCounterGuard. It
	/// shortens the guard to 1 second and makes a counter hit on the guard strike back. It is
	/// cleared when any guard state is left.
	/// </summary>
	public bool repulsiveGuard { get; set; }
	/// <summary>
	/// Idle time a bystander spends at one placement point before Update asks FightManager for
	/// another one.
	/// </summary>
	public float bystandSameLocationTimer { get; set; }
	/// <summary>
	/// Set when walking to the exit point; OnMoveEnd then deactivates the pawn instead of running
	/// the base move end.
	/// </summary>
	public bool bystandExiting { get; set; }
	public bool shouldPlayTreasureDead { get; set; }
	public bool canEscape { get; set; }
	public bool shouldMorph { get; set; }
	/// <summary>
	/// Delay after TreasureDead before shouldBlink is set; it is half of
	/// GetGroundIdleGroundTimeDead.
	/// </summary>
	public float blinkDelay { get; set; }
	/// <summary>
	/// Makes a rush, dual rush or jump attack force counterable to true only once; OnAttackStateEnd
	/// clears it for the next attack.
	/// </summary>
	public bool distanceCounterSet { get; set; }
	public bool shouldPlayLanding { get; set; }
	/// <summary>
	/// One-frame counter-attack request set in OnPawnStateChange; Update reads it and then clears
	/// it on every frame.
	/// </summary>
	public bool shouldAttack { get; set; }
	/// <summary>
	/// Anticipation countdown for DualRush; when it reaches zero, Update calls
	/// OnDistanceAttackAnticipationEnd to launch the rush.
	/// </summary>
	public float dualRushTimer { get; set; }

	protected override void Start() {
		base.Start();
		// pawnAI is fetched from the same GameObject and used throughout for AI settings, so a
		// PawnAI component must be present.
		pawnAI = GetComponent<PawnAI>();
		GameEventManager.OnAttackStateEnd += OnAttackStateEnd;
		GameEventManager.OnTargetCounterHit += OnTargetCounterHit;
		GameEventManager.OnAnimHitTrigger += OnAnimHitTrigger;
        GameEventManager.OnDualRushFail += OnDualRushFail;
	}
	
	protected override void OnDestroy() {
		base.OnDestroy();
		GameEventManager.OnAttackStateEnd -= OnAttackStateEnd;
		GameEventManager.OnTargetCounterHit -= OnTargetCounterHit;
		GameEventManager.OnAnimHitTrigger -= OnAnimHitTrigger;
        GameEventManager.OnDualRushFail -= OnDualRushFail;
	}
	
	/// <summary>
	/// Restores defaults so a pooled pawn can be reused. nextAttackIndex, distanceCounterSet and
	/// shouldAttack are left as they are.
	/// </summary>
	public override void ResetVariables() {
		base.ResetVariables();
		moveAttackTimer = 0;
		guardTimer = 0;
		nextAttackInput = Pawn.AttackInput.Normal;
		shouldGuard = false;
		repulsiveGuard = false;
		// Starts the repositioning countdown full, so a fresh bystander waits the whole switch
		// time before moving.
		bystandSameLocationTimer = Tweakables.bystandSwitchLocationTime;
		bystandExiting = false;
		shouldPlayTreasureDead = false;
		blinkDelay = 0;
		canEscape = false;
		shouldMorph = false;
		// Re-arms the landing sequence so the next spawn plays LandIdle.
		shouldPlayLanding = true;
        dualRushTimer = 0;
    }
	
	/// <summary>
	/// Two-step landing. While the landing is pending and the y position equals exactly
	/// enemySpawnHeight, it plays LandIdle once and faces the player. Later, while the pawn is in
	/// LandIdle, it plays LandEnd once y has dropped below 0.2.
	/// </summary>
	protected override void FixedUpdate() {
		base.FixedUpdate();
		if (shouldPlayLanding && transform.position.y == Tweakables.enemySpawnHeight) {
			shouldPlayLanding = false;
			PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
			pawnAnimController.PlayAnim(Pawn.PawnState.LandIdle);
			PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
			if (player) {
				pawn.FacePoint(player.transform.position);
			}
		}
		else if (pawn.pawnState == Pawn.PawnState.LandIdle) {
			if (transform.position.y < 0.2f) {
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				pawnAnimController.PlayAnim(Pawn.PawnState.LandEnd);
			}
		}
	}
	
	/// <summary>
	/// Runs several independent checks each frame in a fixed order: approaching an attack target,
	/// the guard countdown, distance-based counterability, a pending guard, a pending
	/// counter-attack, bystander or escape movement, and the DualRush anticipation timer.
	/// </summary>
	protected override void Update() {
		base.Update();
		if (pawn.currentEnemy && pawn.pawnState == Pawn.PawnState.MoveToAttack) {
			Vector3 targetPoint = Vector3.zero;
			// BigSlap approaches a point on the far side of the enemy; every other melee input
			// approaches the enemy's own attack position.
			if (pawn.attackInfo.attackInput == Pawn.AttackInput.BigSlap) {
				targetPoint = GetAttackPointForBigSlap(pawn.currentEnemy);
			}
			else {
				targetPoint = pawn.currentEnemy.GetAttackPositionFromPos(pawn.transform.position, this.GetComponent<Hitable>());
			}
			float distance = (pawn.transform.position - targetPoint).magnitude;
			moveAttackTimer -= Time.deltaTime;
			// Keeps walking only while still farther than pawnAttackPositionOffset and time
			// remains. When either check fails, for instance the timer hits 0 while still 2 units
			// away, it attacks from the current position.
			if (distance > Tweakables.pawnAttackPositionOffset && moveAttackTimer > 0) {
				MoveWithSpeed(targetPoint, pawnAI.moveSpeedAttack);
				pawn.FacePoint(pawn.currentEnemy.transform.position);
			}
			else {
				AttackEnemy(pawn.currentEnemy);
			}
		}
		// Counts the guard down and plays the matching end animation once it reaches zero; going
		// off-screen zeroes the timer so the guard ends on the next frame.
		if (Pawn.IsGuardState(pawn.pawnState)) {
			guardTimer -= Time.deltaTime;
			if (guardTimer <= 0) {
				guardTimer = 0;
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				if (pawn.pawnState == Pawn.PawnState.GuardUpper) {
					pawnAnimController.PlayAnim(Pawn.PawnState.GuardUpperEnd);
				}
				else {
					pawnAnimController.PlayAnim(Pawn.PawnState.GuardFullEnd);
				}
			}
			else if (pawn.isOutsideCamera) {
				// off screen, end guard
				guardTimer = 0;
			}
		}
		// With useDistanceForCounterable set, a melee attacker becomes counterable only once it is
		// closer than attackInfo.counterDistance. Distance attacks are skipped here, and
		// OnPawnStateChange covers the other mode.
		if (pawn.currentEnemy && Pawn.IsAttackState(pawn.pawnState) && !pawnAI.counterable) {
			if (pawn.attackInfo != null && Pawn.IsAttackInputDistanceAttack(pawn.attackInfo.attackInput)) {
				// nothing...
			}
			else {
				if (Tweakables.useDistanceForCounterable) {
					float distanceToTarget = (transform.position - pawn.currentEnemy.transform.position).magnitude;
					if (distanceToTarget < pawn.attackInfo.counterDistance) {
						pawnAI.counterable = true;
					}
				}
			}
		}
		// Starts a requested guard. Guarding stops movement before the guard animation plays.
		if (shouldGuard) {
			if (pawn.hp <= 0 || Pawn.IsGuardState(pawn.pawnState)) {
				shouldGuard = false;
			}
			else if (CheckBasicGuardCondition() && (pawn.pawnState == Pawn.PawnState.Idle || pawn.pawnState == Pawn.PawnState.Moving)) {
				StopMove();
				shouldGuard = false;
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				bool guardUpper = true;
				// check if should guard full
				if (pawnAI.canGuardFull) {
					// With canGuardFull, a draw above 0.5 picks the full guard, giving roughly an
					// even split; without it the guard is always upper.
					float random = UnityEngine.Random.Range(0f, 1f);
					if (random > 0.5f) {
						guardUpper = false;
					}
				}
				if (guardUpper) {
					pawnAnimController.PlayAnim(Pawn.PawnState.GuardUpper);
				}
				else {
					pawnAnimController.PlayAnim(Pawn.PawnState.GuardFull);
				}
			}
		}
		// counter attack for AI's
		if (pawn.pawnState == Pawn.PawnState.Idle && shouldAttack && FightManager.GetInstance().willAttackPlayerHitable) {
			PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
			if (!player.IsInAir()) {
				Pawn.AttackInput attackInput = Pawn.AttackInput.Normal;
				float distanceToPlayer = (player.transform.position-transform.position).magnitude;
				// Within 1 unit, the pawn counters at once with the Counter attack. Farther away,
				// it picks a Normal attack with a random range index and walks in through
				// MoveAndAttackEnemy.
				if (distanceToPlayer < 1f) {
					attackInput = Pawn.AttackInput.Counter;
					pawn.attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn.pawnName, attackInput);
					Hitable playerHitable = player.GetComponent<Hitable>();
					pawn.currentEnemy = playerHitable;
					AttackEnemy(playerHitable);
				}
				else {
					AttackInfo attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn.pawnName, attackInput);
					if (attackInfo != null ) {
						int randomIndex = attackInfo.GetRandomRangeIndex();
						SetNextAttack(attackInput, randomIndex);
						MoveAndAttackEnemy(player);
					}
				}
			}
		}
		// Cleared every frame, so a request that could not be acted on this frame is dropped.
		shouldAttack = false;
		// Bystanders count bystanderTimer down while free, meaning Idle or Moving, not locked, not
		// anyone's current enemy, and with no speed motion or super move active. While time
		// remains they switch placements; once it is at zero and they are Idle, they walk to the
		// exit.
		if (pawnAI.isBystander) {
			if (pawn.pawnState == Pawn.PawnState.Idle || pawn.pawnState == Pawn.PawnState.Moving) {
				if (!pawn.isLocked && !pawn.isCurrentEnemy && !FightManager.GetInstance().speedMotionActive && !FightManager.GetInstance().IsSuperMoveStateOn()) {
					if (pawnAI.bystanderTimer > 0) {
						pawnAI.bystanderTimer -= Time.deltaTime;
						if (pawnAI.bystanderTimer <= 0) {
							pawnAI.bystanderTimer = 0;
						}
						else {
							// The placement timer only runs while the pawn is Idle, so time spent
							// walking to a new point does not count.
							if (pawn.pawnState == Pawn.PawnState.Idle && bystandSameLocationTimer > 0) {
								bystandSameLocationTimer -= Time.deltaTime;
								if (bystandSameLocationTimer <= 0) {
									bystandSameLocationTimer = 0;
									// switch places to different available placement
									EnemyPlacementPoint nextPlacement = FightManager.GetInstance().GetBestPlacementPointForBystander(pawn);
									// If no placement is returned, the timer stays at 0 and the
									// check above (timer > 0) stops further switching until
									// ResetVariables.
									if (nextPlacement) {
										pawnAI.placementPoint = nextPlacement;
										// reset
										bystandSameLocationTimer = Tweakables.bystandSwitchLocationTime;
									}
								}
							}
						}
					}
					else if (pawn.pawnState == Pawn.PawnState.Idle) {
						// move out of screen
						Vector3 exitPosition = new Vector3(4f, 0, -2.5f);
						// The exit point is fixed at (4, 0, -2.5); reaching it makes OnMoveEnd
						// deactivate the pawn because bystandExiting is set.
						MoveWithSpeed(exitPosition, pawnAI.moveSpeedAttack);
						bystandExiting = true;
					}
				}
			}
			// Plays TreasureDead once, as requested by OnPawnStateChange when a bystander dies on
			// the ground.
			if (shouldPlayTreasureDead) {
				shouldPlayTreasureDead = false;
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				pawnAnimController.PlayAnim(Pawn.PawnState.TreasureDead);
			}
			if (pawn.pawnState == Pawn.PawnState.TreasureDead && blinkDelay > 0) {
				blinkDelay -= Time.deltaTime;
				if (blinkDelay <= 0) {
					blinkDelay = 0;
					shouldBlink = true;
				}
			}
		}
		else {
			bool isEscaping = false;
			// canEscape is set on death by OnPawnStateChange; clearing it below makes the exit
			// walk and the BossEscape event happen once.
			if (pawnAI.escapesWhenDead && canEscape) {
				if (pawn.pawnState == Pawn.PawnState.Idle || pawn.pawnState == Pawn.PawnState.Moving) {
					if (pawnAI.hp == 0) {
						// move out of screen
						Vector3 exitPosition = new Vector3(4f, 0, -2.5f);
						MoveWithSpeed(exitPosition, pawnAI.moveSpeedAttack);
						bystandExiting = true;
						GameEventManager.BossEscape();
						canEscape = false;
						isEscaping = true;
					}
				}
			}
			
			// A non-escaping idle fighter without a placement point asks FightManager for one.
			// MoveAndAttackEnemy nulls the point, so a new one is picked after each attack.
			if (!isEscaping && pawnAI.placementPoint == null && pawnAI.pawnState == Pawn.PawnState.Idle) {
				// must pick placement point
				pawnAI.placementPoint = FightManager.GetInstance().GetBestPlacementPointForPawn(pawnAI);
			}
		}
		
		// DualRush anticipation is timed here, whereas other distance attacks reach
		// OnDistanceAttackAnticipationEnd by other callers.
		if (pawn.pawnState == Pawn.PawnState.DistanceAttackAnticipationDualRush) {
			if (dualRushTimer > 0) {
				dualRushTimer -= Time.deltaTime;
				if (dualRushTimer <= 0) {
					dualRushTimer = 0;
					
					OnDistanceAttackAnticipationEnd();
				}
			}
		}
	}
	
	protected override void OnStopMove() {
		// Zeroing the timer makes the next MoveToAttack check in Update attack instead of walking.
		moveAttackTimer = 0;
	}
	
	/// <summary>
	/// A finished rush returns to Idle, and a finished jump waits for the animation event. Any
	/// other move either removes an exiting pawn or runs the base handling.
	/// </summary>
	protected override void OnMoveEnd() {
		if (pawn.IsRushing()) {
			PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
			pawnAnimController.PlayAnim(Pawn.PawnState.Idle);
		}
		else if (pawn.IsJumping()) {
			// wait for event from animation for attack end
		}
		else {
			if (bystandExiting) {
				PawnManager.GetInstance().DeactivatePawn(pawn);
			}
			else {
				base.OnMoveEnd();
			}
		}
	}
	
	/// <summary>
	/// Starts the attack stored by SetNextAttack against enemy. GetAttackInfoForInput must return
	/// an AttackInfo for nextAttackInput. Normal and BigSlap walk in with the MoveToAttack
	/// animation; distance attacks stand still and play their anticipation state.
	/// </summary>
	public void MoveAndAttackEnemy(Pawn enemy) {
		PawnAI ai = (PawnAI) pawn;
		// Drops the placement point so that Update picks a fresh one once the pawn is Idle again.
		ai.placementPoint = null;
		pawn.attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn.pawnName, nextAttackInput);
		pawn.attackInfo.SetAnimIdWithIndex(nextAttackIndex);
		Hitable hitable = enemy.gameObject.GetComponent<Hitable>();
		pawn.currentEnemy = hitable;
		if (pawn.attackInfo.attackInput == Pawn.AttackInput.Normal) {
			Vector3 targetPoint = hitable.GetAttackPositionFromPos(pawn.transform.position, this.GetComponent<Hitable>());
			// Caps the approach time; Update attacks anyway when it runs out.
			moveAttackTimer = Tweakables.enemyMoveAttackMaxTime;
			MoveWithSpeed(targetPoint, ai.moveSpeedAttack);
			pawn.FacePoint(enemy.transform.position);
			
			PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
			pawnAnimController.PlayAnim(Pawn.PawnState.MoveToAttack);
		}
		else if (pawn.attackInfo.attackInput == Pawn.AttackInput.BigSlap) {
			Vector3 targetPoint = GetAttackPointForBigSlap(pawn.currentEnemy);
			moveAttackTimer = Tweakables.enemyMoveAttackMaxTime;
			MoveWithSpeed(targetPoint, ai.moveSpeedAttack);
			pawn.FacePoint(enemy.transform.position);
			
			PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
			pawnAnimController.PlayAnim(Pawn.PawnState.MoveToAttack);
		}
		else if (Pawn.IsAttackInputDistanceAttack(pawn.attackInfo.attackInput)) {
			// Distance attacks do not walk here. The launch happens later in
			// OnDistanceAttackAnticipationEnd, and for DualRush that call comes from the countdown
			// set just below.
			StopMove();
			pawn.FacePoint(enemy.transform.position);
			
			PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
			pawnAnimController.PlayAnim(Pawn.GetPawnStateForDistanceAttackInput(pawn.attackInfo.attackInput));
			if (pawn.attackInfo.attackInput == Pawn.AttackInput.DualRush) {
				dualRushTimer = Tweakables.dualRushAnticipationStartTime;
			}
		}
	}
	
	/// <summary>
	/// Returns an approach point one unit to the side of the enemy away from the player. With the
	/// enemy at x=2 and the player at x=5 the multiplier is -1, giving x=1; with the player at x=0
	/// it gives x=3. That point is then passed through GetAttackPositionFromPos.
	/// </summary>
	public Vector3 GetAttackPointForBigSlap(Hitable enemy) {
		PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
		float playerMultiplier = 1f;
		if (player.transform.position.x > enemy.transform.position.x) {
			playerMultiplier *= -1f;
		}
		float x = enemy.transform.position.x + playerMultiplier*1f;
		Vector3 bigSlapPosition = new Vector3(x, enemy.transform.position.y, enemy.transform.position.z);
		
		Vector3 targetPoint = enemy.GetAttackPositionFromPos(bigSlapPosition, this.GetComponent<Hitable>());
		return targetPoint;
	}
	
	public void OnAttackStateEnd(Pawn instigator) {
		// Reacts only to its own pawn's attack ending, so the next distance attack can set
		// counterable again.
		if (instigator == this.pawn) {
			distanceCounterSet = false;
		}
	}
	
	public override void AttackEnemy(Hitable enemy) {
		base.AttackEnemy(enemy);
	}
	
	/// <summary>
	/// Launches a distance attack after its anticipation. Rush and DualRush race at enemyRushSpeed
	/// to a point past the target, and Jump moves to the attack position in
	/// attackInfo.timeToPosition. The state then always switches to Attack. pawn.currentEnemy must
	/// be set.
	/// </summary>
	public void OnDistanceAttackAnticipationEnd() {
		if (pawn.attackInfo != null && pawn.attackInfo.attackInput == Pawn.AttackInput.Rush) {
			Vector3 nextTargetPoint = FindRushDestination(pawn.currentEnemy.GetComponent<Pawn>());
			MoveWithSpeed(nextTargetPoint, Tweakables.enemyRushSpeed);
		}
		else if (pawn.attackInfo != null && pawn.attackInfo.attackInput == Pawn.AttackInput.DualRush) {
			Vector3 nextTargetPoint = FindRushDestination(pawn.currentEnemy.GetComponent<Pawn>());
			MoveWithSpeed(nextTargetPoint, Tweakables.enemyRushSpeed);
		}
		else if (pawn.attackInfo != null && pawn.attackInfo.attackInput == Pawn.AttackInput.Jump) {
			Vector3 targetPoint = pawn.currentEnemy.GetAttackPositionFromPos(pawn.transform.position, this.GetComponent<Hitable>());
			MoveTo(targetPoint, pawn.attackInfo.timeToPosition);
			pawn.FacePoint(pawn.currentEnemy.transform.position);
		}
		else if (pawn.attackInfo != null && pawn.attackInfo.attackInput == Pawn.AttackInput.Projectile) {
		}
		
		
		PawnPlayer player = pawn.currentEnemy.GetComponent<PawnPlayer>();
		if (player) {
			// Records the player's ground position (y forced to 0) at launch time.
			player.enemyDistanceAttackTargetLocation = new Vector3(player.transform.position.x, 0, player.transform.position.z);
		}
		
		PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
		pawnAnimController.PlayAnim(Pawn.PawnState.Attack);
	}
	
	/// <summary>
	/// Receives every pawn's state changes. Most blocks handle only this pawn's own changes, while
	/// the final block reacts when this pawn's current enemy enters CounterGuard.
	/// </summary>
	public override void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState) {
		base.OnPawnStateChange(pawn_, oldState, newState);
		if (pawn_ == this.pawn) {
			bool isDistanceAttackStart = false;
			// isAttacking is set to false when exit in HandleAttacksOverState
			if (newState == Pawn.PawnState.Attack && pawn.attackInfo != null) {
				if (pawn.attackInfo.attackInput == Pawn.AttackInput.Rush || pawn.attackInfo.attackInput == Pawn.AttackInput.DualRush || pawn.attackInfo.attackInput == Pawn.AttackInput.Jump) {
					isDistanceAttackStart = true;
					if (!distanceCounterSet) {
						distanceCounterSet = true;
						pawnAI.counterable = true;
					}
					if (pawn.attackInfo.attackInput == Pawn.AttackInput.Rush || pawn.attackInfo.attackInput == Pawn.AttackInput.DualRush) {
						if (pawn.currentEnemy && pawn.currentEnemy.pawn) {
							// AI special: dual rush / rush attack when starts attacking -> because if enemy wasnt in an attacking state,
							// OnAttackStarts wont trigger the OnTargetHit
							float distance = (this.transform.position-pawn.currentEnemy.transform.position).magnitude;
							// Already in contact at launch (for example two sensor radii of 0.5
							// each and a distance under 1), so the hit is applied right away
							// rather than waiting for a trigger.
							if (distance < pawn.radiusSensor + pawn.currentEnemy.pawn.radiusSensor) {
								lastTriggerInfo.ApplyTrigger(pawn.GetComponent<Hitable>(), pawn.currentEnemy, lastAnimInfo, false, lastAnimationEventInfo, pawn);
							}
						}
					}
				}
			}
			
			// In the non-distance mode, every melee attack state makes the pawn counterable as
			// soon as it starts.
			if (!isDistanceAttackStart && pawn.currentEnemy && Pawn.IsAttackState(newState) && !pawnAI.counterable) {
				if (pawn.attackInfo != null && Pawn.IsAttackInputDistanceAttack(pawn.attackInfo.attackInput)) {
					// nothing
				}
				else {
					if (Tweakables.useDistanceForCounterable == false) {
						pawnAI.counterable = true;
					}
				}
			}
			if (Pawn.IsGuardState(newState)) {
				// stop guard after duration stablished at the info
				PawnAI ai = (PawnAI) pawn;
				if (repulsiveGuard) {
					guardTimer = 1f;
				}
				else {
					guardTimer = ai.guardTime;
				}
			}
			if (Pawn.IsGuardState(oldState)) {
				repulsiveGuard = false;
			}
			// After recovering from a hit not dealt by an ally, the pawn may schedule a guard
			// using guardRatio. If it does not guard, it may schedule a counter-attack, which is
			// never made against a player attack of type PowerMove.
			if (oldState == Pawn.PawnState.ReceiveHit && newState == Pawn.PawnState.Idle && !pawn.lastReceivedHitWasFromAlly) {
				if (!shouldGuard && CheckBasicGuardCondition() && !pawn.isOutsideCamera) {
					float ratio = pawnAI.guardRatio;
					float random = UnityEngine.Random.Range(0f, 1f);
					if (random <= ratio) {
						shouldGuard = true;
					}
				}
				if (!shouldGuard && pawnAI.canCounterAttack) {
					if (!FightManager.GetInstance().willAttackPlayerHitable) {
						PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
						float randomRatio = UnityEngine.Random.Range(0f, 1f);
						randomRatio = 0f;
						// CHECK IF POWER MOVE SO DONT COUNTER!
						if (player && player.attackInfo && player.attackInfo.attackType != Pawn.AttackType.PowerMove && randomRatio <= pawnAI.counterAttackRatio) {
							shouldAttack = true;
						}
					}
				}
			}
            // Dying on the ground switches off the Hitable and then takes the first outcome that
            // applies: treasure death for bystanders, escape, morph, or blink when the pawn is not
            // locked.
            if (newState == Pawn.PawnState.IdleGround && pawn.hp <= 0) {
                Hitable hitable = GetComponent<Hitable>();
                if (hitable) {
                    hitable.Deactivate();
                }

				if (pawnAI.isBystander && pawnAI.canPlayTreasureDead) {
					shouldPlayTreasureDead = true;
					if (pawnAI.CanBlink()) {
						// Blinking starts halfway through the ground-dead time.
						blinkDelay = GetGroundIdleGroundTimeDead()/2f;
					}
				}
				else if (pawnAI.escapesWhenDead) {
					canEscape = true;
				}
				else if (pawnAI.morphWhenDead) {
					shouldMorph = true;
				}
				else if (pawn.isLocked == false && pawn.CanBlink()) {
					shouldBlink = true;
				}
			}
			
			// boss morphs when dies : flip facing direction to right AFTER he is back up
			if (newState == Pawn.PawnState.GettingUp && shouldMorph) {
				pawnAI.shouldFlipFacingDirection = false;
				AnimationEventInfo animationEventInfo = ScriptableObject.CreateInstance<AnimationEventInfo>();
	            animationEventInfo.eventName = "SFX";
	            animationEventInfo.triggerName = "AuraBossStart";
				GameEventManager.AnimSfxEvent(this.gameObject, animationEventInfo);
			}
			
			if (newState == Pawn.PawnState.Attack && pawn.attackInfo.attackInput == Pawn.AttackInput.BigSlap) {
                SoundManager.TriggerSound(SoundManager.SoundEvent.BigSlapAttack);
			}
			
			if (newState == Pawn.PawnState.DistanceAttackAnticipationDualRush) {
				SoundManager.TriggerSound(SoundManager.SoundEvent.DualRushAttack);
			}
		}
		
		// let the enemy we attack animate to the counter
		if (newState == Pawn.PawnState.CounterGuard && pawn.currentEnemy && pawn_.gameObject == pawn.currentEnemy.gameObject) {
			if (pawn.pawnState != Pawn.PawnState.Attack) {
				pawn.attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn.pawnName, Pawn.AttackInput.Normal);
				AttackEnemy(pawn.currentEnemy);
			}
			if (!pawn.IsJumping() && !pawn.IsThrowing() && !pawn.IsRushing()) {
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				pawnAnimController.SetAnimationSpeed(3f);
			}
		}
	}
	
	/// <summary>
	/// Runs when some pawn picks a target; the block only applies when the target is this pawn.
	/// Pawns busy rushing, jumping or in distance anticipation are not interrupted. The base call
	/// runs last in all cases.
	/// </summary>
	public override void OnCurrentEnemySet(Hitable hitableTarget, Pawn instigatorPawn) {
		if (hitableTarget.gameObject == pawn.gameObject) {
			if (instigatorPawn != null && instigatorPawn.attackInfo && instigatorPawn.attackInfo.attackInput == Pawn.AttackInput.BigSlap) {
				pawn.isBigSlapTarget = true;
			}
			if (!pawn.IsRushing() && !pawn.IsJumping() && !pawn.IsDistanceAttackAnticipation()) {
				StopMove();
				// A repulsive guard takes priority; otherwise a guard on the first hit is rolled
				// with guardRatio once the round unlocks it.
				if (!instigatorPawn.isEnemy && pawnAI.hasRepulsiveCounterGuard && CheckBasicGuardCondition() && !Pawn.IsAttackState(pawnAI.pawnState)) {
					shouldGuard = true;
					repulsiveGuard = true;
				}
				if (shouldGuard == false && !instigatorPawn.isEnemy && IsEnemyGuardOnFirstHitEnable() && CheckBasicGuardCondition() && UnityEngine.Random.Range(0f, 1f) < pawnAI.guardRatio) {
					shouldGuard = true;
				}
				// Without a guard, a moving pawn stops, goes Idle and turns toward whoever
				// targeted it.
				if (!shouldGuard && pawn.pawnState == Pawn.PawnState.Moving) {
					// stop move and look
					PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
					pawnAnimController.PlayAnim(Pawn.PawnState.Idle);
					pawn.FacePoint(instigatorPawn.transform.position);
				}
			}
		}
		base.OnCurrentEnemySet(hitableTarget, instigatorPawn);
	}
	
	/// <summary>
	/// Example: currentRound 2 means round 3, so a start level of 3 or lower enables guarding on
	/// the first hit.
	/// </summary>
	private bool IsEnemyGuardOnFirstHitEnable() {
		bool isTrue = false;
		int levelToBeAbleToGuardOnFirstHit = SOLRALIOTutosManager.instance.GetEnabledEnemyGuardOnFirstHitStartLevel();
		// round is 1 based and on level load we set current level PawnManager and set the roundCounter to 1
		// but current level is 0 based, so current level + 1 means current round
		if ((PawnManager.GetInstance().currentRound+1) >= levelToBeAbleToGuardOnFirstHit) {
			isTrue = true;
		}
		return isTrue;
	}
	
	public override void OnCurrentEnemyUnset(Hitable hitableTarget, Pawn instigatorPawn) {
		pawn.isBigSlapTarget = false;
		base.OnCurrentEnemyUnset(hitableTarget, instigatorPawn);
	}
	
	/// <summary>
	/// The pawn may guard only if all of these hold: it has guarding ability, is not dizzy, has hp
	/// above 0, no super move is active, it is on the ground, it is not locked and it is not
	/// already guarding.
	/// </summary>
	private bool CheckBasicGuardCondition() {
		bool isTrue = false;
		if (pawnAI.canGuard && 
		    pawn.isDizzy == false && 
			pawn.hp > 0 && 
			FightManager.GetInstance().IsSuperMoveStateOn() == false &&
			pawn.IsInAir() == false && 
			pawn.isLocked == false && 
			!Pawn.IsGuardState(pawn.pawnState)) {
			isTrue = true;
		}
		return isTrue;
	}
	
	/// <summary>
	/// Handles two kinds of collision with a Hitable parent object: this pawn flying after being
	/// propelled by a pawn attack, and this pawn rushing into another pawn.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if (other.transform.parent && other.transform.parent.gameObject) {
			Hitable otherHitable = other.transform.parent.gameObject.GetComponent<Hitable>();
			if (otherHitable) {
				Pawn otherPawn = otherHitable.GetComponent<Pawn>();
				if (pawn.propulsedInitiatedByPawnAttack && pawn.pawnState == Pawn.PawnState.ReceiveHitPropulsed) {
					// Only counts when the horizontal speed exceeds 10; it then hits non-pawn
					// Hitables, enemies, or anything when the launch came from an enemy.
					if (Mathf.Abs(pawn.rigidbody.velocity.x) > 10f) {
						if (!otherPawn || pawn.propulsedInitiatedByPawnAttackFromEnemey || otherPawn.isEnemy) {
							if (otherPawn) {
								if (otherPawn.pawnState == Pawn.PawnState.DistanceAttackAnticipationJump || 
									(otherPawn.pawnState == Pawn.PawnState.Attack && otherPawn.attackInfo != null && otherPawn.attackInfo.attackInput == Pawn.AttackInput.Jump)) {
									// A pawn that is winding up or performing a Jump attack is
									// stopped from jumping when struck this way.
									GameEventManager.PreventJumpByLaunch();
								}
								TriggerInfo.ApplyTriggerImpulse(Tweakables.impulsePropulseValue, 0f, pawn.GetComponent<Hitable>(), otherHitable, false);
							}
							int damage = Tweakables.pawnPropulsedPawnDamage;
							otherHitable.applyDamage(damage, GetComponent<Hitable>());
							GameEventManager.TargetHit(GetComponent<Hitable>(), otherHitable, false, false, null, damage, false);
							// Returns after the propelled hit, so the rush handling below is
							// skipped.
							return;
						}
					}
				}
				if (pawn.IsRushing() && otherPawn) {
					PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
					bool collision = true;
					bool rushStop = false;
					bool destroyDualRush = false;
					// For DualRush, meeting another rushing pawn deals no hit and raises
					// DualRushFail instead. Hitting a non-enemy hits and stops with
					// DualRushSuccess, and hitting an enemy hits without stopping. Other rush
					// inputs always hit.
					if (pawn.attackInfo != null && pawn.attackInfo.attackInput == Pawn.AttackInput.DualRush) {
						if (otherPawn.IsRushing()) {
							collision = false;
							destroyDualRush = true;
						}
						else if (!otherPawn.isEnemy) {
							rushStop = true;
						}
					}
					if (collision == true) {
						lastTriggerInfo.ApplyTrigger(pawn.GetComponent<Hitable>(), otherHitable, lastAnimInfo, false, lastAnimationEventInfo, pawn);
					}
					if (rushStop) {
						StopMove();
						pawnAnimController.PlayAnim(Pawn.PawnState.DualRushSuccess);
					}
					else if (destroyDualRush) {
						GameEventManager.DualRushFail(pawn.GetComponent<Hitable>(), otherHitable);
					}
				}
				// Any collision with a Hitable ends here, even when neither case applied.
				return;
			}
		}
	}
	
	public void SetNextAttack(Pawn.AttackInput attackInput, int index) {
		nextAttackInput = attackInput;
		nextAttackIndex = index;
	}
	
	/// <summary>
	/// Two roles. As the attacker whose hit was countered, it stops rushing or may schedule a
	/// guard, then goes Idle. As the guarding target, it either repels the hit or shakes and may
	/// counter-attack.
	/// </summary>
	public void OnTargetCounterHit(Hitable instigator, Hitable target) {
		if (instigator.gameObject == pawn.gameObject) {
			Pawn targetPawn = target.GetComponent<Pawn>();
			if (targetPawn && !targetPawn.isEnemy) {
				if (pawn.IsRushing()) {
					StopMove();
				}
				else if (!shouldGuard && pawnAI.canCounterGuard && CheckBasicGuardCondition()) {
					float random = UnityEngine.Random.Range(0f, 1f);
					if (random <= pawnAI.counterGuardRatio) {
						shouldGuard = true;
					}
				}
				PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
				pawnAnimController.PlayAnim(Pawn.PawnState.Idle);
			}
		}
		else if (target.gameObject == pawn.gameObject && Pawn.IsGuardState(pawn.pawnState)) {
			if (repulsiveGuard) {
				// The attacker is set as current enemy only for the duration of ApplyTrigger, so
				// the stored trigger hits back at it, and is cleared right after.
				pawn.currentEnemy = instigator;
				lastTriggerInfo.ApplyTrigger(target, instigator, lastAnimInfo, false, lastAnimationEventInfo, pawn);
				pawn.currentEnemy = null;
			}
			else {
				iTween.ShakePosition(this.gameObject, new Vector3(Tweakables.guardShakeIntensity, 0, 0), Tweakables.guardShakeDuration);
				if (pawnAI.canCounterAttack) {
					if (!FightManager.GetInstance().willAttackPlayerHitable) {
						Pawn instigatorPawn = instigator.GetComponent<Pawn>();
						if (instigatorPawn != null && instigatorPawn.currentEnemy == target) {
							float randomRatio = UnityEngine.Random.Range(0f, 1f);
							// CHECK IF POWER MOVE SO DONT COUNTER!
							if (instigatorPawn.attackInfo.attackType != Pawn.AttackType.PowerMove && randomRatio <= pawnAI.counterAttackRatio) {
								pawn.attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(pawn.pawnName, Pawn.AttackInput.Counter);
								Hitable instigatorHitable = instigator.GetComponent<Hitable>();
								pawn.currentEnemy = instigatorHitable;
								AttackEnemy(instigatorHitable);
								// counter animation: we need this event so the other Pawn Animation Controller can continue their CounterGuard attack animation after the counter state
								GameEventManager.EnemyCounterAttack(pawnAI.GetComponent<Hitable>(), instigatorHitable);
							}
							else {
								Hitable instigatorHitable = instigator.GetComponent<Hitable>();
								// no counter? -> EnemyCounterAttackEnd, but enemy will get back to idle state by himself, since we did not send the EnemyCounterAttack event
								GameEventManager.EnemyCounterAttackEnd(pawnAI.GetComponent<Hitable>(), instigatorHitable);
							}
						}
					}
				}
			}
		}
	}
	
	public override void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical) {
		// Pawns with hasRepulsiveCounterGuard become dizzy for dizzyTime whenever hit while not
		// already dizzy.
		if (target.gameObject == pawn.gameObject) {
			// repulsive guard
			if (pawnAI.hasRepulsiveCounterGuard && !pawnAI.isDizzy) {
				pawn.SetDizzy(Tweakables.dizzyTime);
			}
		}
		base.OnTargetHit(instigator, target, lastTriggerInSequence, isCharged, animationEventInfo, damage, isCritical);
	}
	
	/// <summary>
	/// Spawns a projectile at the animation locator and aims it at where the current enemy stands
	/// now. The position is read before currentEnemy is cleared.
	/// </summary>
	public override void OnAnimThrow(TriggerInfo triggerInfo, AnimInfo animInfo, AnimationEventInfo animationEventInfo) {
		base.OnAnimThrow(triggerInfo, animInfo, animationEventInfo);
		Vector3 initialProjectilePosition = Helper.FindPawnSfxPosition(pawn, animationEventInfo.locatorName);
        Vector3 target = pawn.currentEnemy.transform.position;

        // unset for don't look the player until attack animations end
        pawn.currentEnemy = null;
		
		string projectilePath = "GPE/Ball";
		// A non-empty locatorNameBack replaces the default resource path for the projectile.
		if (!string.IsNullOrEmpty(animationEventInfo.locatorNameBack)) {
			projectilePath = animationEventInfo.locatorNameBack;
		}
		GameObject ballObject = (GameObject) Instantiate(Resources.Load(projectilePath), initialProjectilePosition, Quaternion.AngleAxis(Tweakables.cameraAngle, Vector3.right));
		// The launch velocity is solved so the projectile reaches the target in projectileAirTime,
		// the same time given to the projectile.
		ballObject.rigidbody.velocity = Helper.GetInitialVelocity(initialProjectilePosition, target, Tweakables.projectileAirTime);
		Projectile projectile = ballObject.GetComponent<Projectile>();
		projectile.airTime = Tweakables.projectileAirTime;
		projectile.owner = pawn;
		// set infos for the animation event so the hit trigger can actually create the impulse! (they need this info)
		projectile.triggerInfo = triggerInfo;
		projectile.animInfo = animInfo;
		projectile.animationEventInfo = animationEventInfo;
	}
	
	/// <summary>
	/// For Rush basics, only X/Z is important so we get a premanent recalculation for Y on every target position
	/// </summary>
	public Vector3 FindRushDestination(Pawn target) {
		Vector3 destination = new Vector3(target.transform.position.x, 0, target.transform.position.z);
		Vector3 targetForwardVector = target.transform.position - this.transform.position;
		targetForwardVector = new Vector3(targetForwardVector.x, 0, targetForwardVector.z);
		float originalMag = targetForwardVector.magnitude;
		targetForwardVector.Normalize();
		Vector3 extendedPosition = this.transform.position + targetForwardVector*(originalMag+Tweakables.rushExtendedDistanceFromTarget);
		// keep pawn inside boundaries
		if (FightManager.GetInstance().IsPointInsideArena(extendedPosition)) {
			destination = extendedPosition;
		}
		return destination;
	}
	
	/// <summary>
	/// Escaping and morphing pawns always get up at zero hp so Update or the GettingUp state can
	/// run their exit or morph.
	/// </summary>
	public override bool ShouldGetUpWhenHpZero() {
		bool shouldGetUp = false;
		if (pawnAI.escapesWhenDead || pawnAI.morphWhenDead) {
			shouldGetUp = true;
		}
		else {
			shouldGetUp = base.ShouldGetUpWhenHpZero();
		}
		return shouldGetUp;
	}
	
	// called for the case player press on exact moment as enemy, so enemy beat player animation and counter hits him wil guard setters
	// but we dont want enemy to remain in guard state if hit achieved
	private void OnAnimHitTrigger(Pawn pawn_) {
		// Only this pawn's own hit trigger clears counterable.
		if (this.pawn == pawn_) {
			pawnAI.counterable = false;
		}
	}

    /// <summary>
    /// Every rushing AI controller whose DualRushFail target has a pawn stops and plays
    /// DualRushFail, whichever pawn is named as instigator.
    /// </summary>
    private void OnDualRushFail(Hitable instigator, Hitable target) {
        if (pawn.IsRushing() && target.pawn != null) {
            StopMove();
            PawnAnimController pawnAnimController = GetComponent<PawnAnimController>();
            pawnAnimController.PlayAnim(Pawn.PawnState.DualRushFail);
        }
    }
}
