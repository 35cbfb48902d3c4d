/*
 * Describes one hit trigger of an attack: impulses, X and Z reach, which targets it affects, and
 * dizzy or knockdown effects. IsTargetValid and IsInRange filter candidates. ApplyTrigger then
 * resolves the hit: it decides whether a guard holds, applies damage and impulse, raises game
 * events and sounds, and returns whether the target should turn. The ApplyTriggerImpulse overloads
 * turn impulse values into a rigidbody impulse whose sign follows the instigator, and mark pawns
 * propulsed or juggled. FightManager, BoostersManager and Tweakables supply shared fight state and
 * thresholds.
 */
using UnityEngine;

public class TriggerInfo {
	public string triggerName { get; set; }
	public float impulseInstigatorX { get; set; }
	public float impulseInstigatorY { get; set; }
	public float impulseTargetX { get; set; }
	public float impulseTargetY { get; set; }
	public float rangeX { get; set; }
	public float rangeZ { get; set; }
	public bool affectsFront { get; set; }
	public bool affectsBack { get; set; }
	public bool affectsStanding { get; set; }
	public bool affectsGround { get; set; }
	public bool guardBreaker { get; set; }
	public bool causeDizzy { get; set; }
	public bool knockdown { get; set; }
	public bool isAir { get; set; }
	public bool isRush { get; set; }
	public bool isRepulsiveCounterGuard { get; set; }
	public TriggerInfo() {}
	public TriggerInfo(string triggerName_, 
	                   float impulseInstigatorX_, 
	                   float impulseInstigatorY_, 
	                   float impulseTargetX_,
	                   float impulseTargetY_,
	                   float rangeX_, 
	                   float rangeZ_, 
	                   bool affectsFront_,
	                   bool affectsBack_, 
	                   bool affectsStanding_,
	                   bool affectsGround_, 
	                   bool guardBreaker_,
	                   bool causeDizzy_,
	                   bool knockdown_,
	                   bool isAir_,
	    			   bool isRush_,
	    			   bool isRepulsiveCounterGuard_) {
		triggerName = triggerName_;
		impulseInstigatorX = impulseInstigatorX_;
		impulseInstigatorY = impulseInstigatorY_;
		impulseTargetX = impulseTargetX_;
		impulseTargetY = impulseTargetY_;
		rangeX = rangeX_;
		rangeZ = rangeZ_;
		affectsFront = affectsFront_;
		affectsBack = affectsBack_;
		affectsStanding = affectsStanding_;
		affectsGround = affectsGround_;
		guardBreaker = guardBreaker_;
		causeDizzy = causeDizzy_;
		knockdown = knockdown_;
		isAir = isAir_;
		this.isRush = isRush_;
		this.isRepulsiveCounterGuard = isRepulsiveCounterGuard_;
	}

	/// <summary>
	/// During speed motion or a team combo super move every target passes. Otherwise a pawn passes
	/// if the trigger affects ground, or if it affects standing targets and the pawn is neither
	/// IdleGround nor ReceiveHitPropulsed. Non-pawn hitables always pass.
	/// </summary>
	public bool IsTargetValid(Hitable target) {
		bool valid = false;
		Pawn pawn = target.GetComponent<Pawn>();
		if (FightManager.GetInstance().speedMotionActive || FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo) {
			valid = true;

		}else if(pawn) {
			// checking if pawn attack hit target.
			if(affectsGround) {
				valid = true;
			}
			if(affectsStanding) {
				if(pawn.pawnState != Pawn.PawnState.IdleGround && pawn.pawnState != Pawn.PawnState.ReceiveHitPropulsed) {
					valid = true;
				}
			}
		}else {
			valid = true;
		}
		return valid;
	}

	/// <summary>
	/// Checks Z, then X, then height, skipping later checks after the first failure; a Breakable
	/// target widens both X and Z by its extraRange. E.g. rangeX 2, rangeZ 0.5 and extraRange 0.5
	/// accept dx 2.2 and dz 0.8. Z fails only above its limit, while X must be strictly below it,
	/// and the facing side then picks affectsFront or affectsBack.
	/// </summary>
	public bool IsInRange(Transform instigatorTransform, Transform targetTransform, bool isFacing) {
		bool valid = true;

		// Range Z
		float instigatorZPos = instigatorTransform.position.z;
		float targetZPos = targetTransform.position.z;
		float breakableExtraRange = 0;
		Breakable breakable = targetTransform.GetComponent<Breakable>();
		if(breakable) {
			breakableExtraRange += breakable.extraRange;
		}
		if(Mathf.Abs(targetZPos - instigatorZPos) > (rangeZ + breakableExtraRange)) {
			valid = false;
		}

		if(valid) {
			// Range X
			float instigatorXPos = instigatorTransform.position.x;
			float targetXPos = targetTransform.position.x;

			float distanceValue = Mathf.Abs(targetXPos - instigatorXPos);
			if(distanceValue < (rangeX + breakableExtraRange)) {
				if(isFacing) {
					if(!affectsFront) {
						valid = false;
					}
				}else {
					if(!affectsBack) {
						valid = false;
					}
				}
			}else {
				valid = false;
			}
		}

		// checking if the attack is out of range in height, as seen by the camera
		if(valid) {
			float instigatorYPos = instigatorTransform.position.y;
			float targetYPos = targetTransform.position.y;
			float distanceValueY = Mathf.Abs(targetYPos - instigatorYPos);
			// Vertical distance is scaled by the sine of the camera complement angle to measure
			// the gap as seen on screen; at or above hitRangeY the hit misses.
			float valueY = distanceValueY * Mathf.Sin(Tweakables.cameraComplementAngleRad);
			if(valueY >= Tweakables.hitRangeY) {
				valid = false;
			}
		}
		return valid;
	}

	// returns whether the target should be flipped
	public virtual bool ApplyTrigger(
		Hitable instigator,
		Hitable target,
		AnimInfo animInfo,
		bool lastTriggerInSequence,
		AnimationEventInfo animationEventInfo,
		Pawn pawnOwner,
		Pawn.AttackType attackType = Pawn.AttackType.Normal,
		int ordinalHitPosition = 1) {

		// This stays false unless a pawn target is hit outside a team combo, its impulse is not
		// ignored, and its final push is zero or positive.
		bool shouldFlipTarget = false;


		Pawn pawnTarget = target.GetComponent<Pawn>();
		Pawn pawnInstigator = instigator.GetComponent<Pawn>();

		PawnController pawnInstigatorController = null;
		bool isMoveLaunchingTarget = false;
		float chargeRatio = 0;

		// LAUNCH BOOSTER
		if(pawnInstigator) {
			pawnInstigatorController = pawnInstigator.GetComponent<PawnController>();
			// A ratio of exactly 1 is a full charge. A full charge forces camera shake, raises
			// damage, overrides guard and forces a propulsion impulse.
			chargeRatio = pawnInstigatorController.GetAttackChargeRatio();
			// The launch booster makes a player's Normal-input attacks bypass guard and push with
			// the full-charge impulse.
			if(pawnInstigator.isEnemy == false && BoostersManager.GetInstance().ShouldAllMoveLaunch() && pawnInstigator.attackInfo != null && pawnInstigator.attackInfo.attackInput == Pawn.AttackInput.Normal) {
				isMoveLaunchingTarget = true;
			}
		}

		bool isPawnTargetGuarding = false;
		bool wasGuardedFromTheBack = false;
		if(pawnTarget != null) {
			// Full guard blocks every trigger; upper guard blocks only triggers that affect
			// standing targets.
			if(pawnTarget.IsGuardedFull() || (pawnTarget.IsGuardedUpper() && affectsStanding)) {
				isPawnTargetGuarding = true;

				PawnController pawnTargetController = pawnTarget.GetComponent<PawnController>();
				if(pawnTargetController && pawnTargetController.IsFacingPoint(instigator.transform.position) == false) {
					// if the pawn target is guarding but the position of the instigator is in his back, the guard is ignored
					isPawnTargetGuarding = false;
					wasGuardedFromTheBack = true;
				}
			}
		}

		// Any one clause lets the hit land. The last clause is only reached with a guarding pawn
		// target, since a missing or unguarded target already satisfies an earlier clause.
		if((pawnTarget == false) 
			|| (pawnTarget && !isPawnTargetGuarding) 
			|| guardBreaker 
			|| chargeRatio == 1
			|| isMoveLaunchingTarget
			|| FightManager.GetInstance().speedMotionActive
			|| (pawnTarget.isEnemy && BoostersManager.GetInstance().ShouldAllMoveBreakGuard())) {

			int cameraShakeIndex = animationEventInfo.cameraShakeIndex;
			// -1 means the event sets no shake; a full charge still shakes with index 0.
			if(cameraShakeIndex == -1) {
				if(chargeRatio == 1f) {
					cameraShakeIndex = 0;
				}
			}

			// Apply Damage
			bool isTeamComboWithoutDamage = false;
			int damage = animationEventInfo.damage;
			// In a team combo, events of 100 damage or more deal GetCurrentQTEDamage and weaker
			// events deal none.
			if(FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo) {
				if(animationEventInfo.damage >= 100) {
					damage = TeamComboManager.GetInstance().GetCurrentQTEDamage();
				}else {
					isTeamComboWithoutDamage = true;
				}
			}
			int damageApplied = 0;
			if(isTeamComboWithoutDamage == false) {
				damageApplied = pawnOwner.GetDamageForAttack(animInfo, damage, attackType, ordinalHitPosition);
				// Overcharge Super Move
				if(chargeRatio == 1f) {
					// The result is truncated after scaling; e.g. a modifier of 1.5 turns 45 into
					// 67.
					damageApplied = (int)(damageApplied * Tweakables.chargeDamageModifier);
				}
				target.applyDamage(damageApplied, instigator);
			}

			// Apply Impulse
			if(target.IgnoreTriggerImpulse() == false) {
				if(FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo) {
					if((!HasLaunchEffect() && !HasJuggleEffect()) || FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo) {
						bool applyImpulse = true;
						if(pawnTarget) {
							float impulseTargetFinalX = impulseTargetX;
							// The X push is mirrored unless the target's flip flag is set, then
							// scaled by its arena border multiplier. A negative result keeps the
							// target's facing, and only strong, fully charged or launch-boosted
							// pushes still apply. A zero or positive result asks the caller to
							// flip the target.
							if(!pawnTarget.shouldFlipFacingDirection) {
								impulseTargetFinalX =-impulseTargetFinalX;
							}
							float finalImpulse = pawnTarget.arenaBorderMultiplier * impulseTargetFinalX;
							if(finalImpulse < 0) {
								if(Mathf.Abs(impulseTargetFinalX) >= Tweakables.impulsePropulseValue || chargeRatio == 1f || isMoveLaunchingTarget) {
									applyImpulse = true;
								}else {
									applyImpulse = false;
								}
								shouldFlipTarget = false;
							}else {
								shouldFlipTarget = true;
							}
						}

						if(applyImpulse) {
							float chargeRatioImpulse = chargeRatio;
							if(isMoveLaunchingTarget) {
								chargeRatioImpulse = 1f;
							}
							// The raw impulseTargetX is passed; the static overload works out the
							// sign from the instigator.
							ApplyTriggerImpulse(impulseTargetX, impulseTargetY, instigator, target, chargeRatioImpulse, true);
						}else if(target.rigidbody) {
							// A dropped push still zeroes velocity, but only when the trigger
							// carries some impulse.
							if(impulseTargetX != 0 || impulseTargetY != 0) {
								target.rigidbody.velocity = Vector3.zero;
							}
						}
					}
				}
			}

			if(pawnTarget && pawnInstigator && pawnInstigator.currentEnemy && pawnTarget.gameObject == pawnInstigator.currentEnemy.gameObject) {
				pawnTarget.isLocked = true;
			}

			// Specific Triggers
			if(pawnTarget && causeDizzy) {
				pawnTarget.SetDizzy(Tweakables.dizzyTime);
			}

			// SuperSpecific Triggers
			if(pawnTarget && knockdown) {
				pawnTarget.willBeKnockedDown = true;
			}

			bool isCritical = false;
			if(pawnInstigatorController != null) {
				isCritical = pawnInstigatorController.WillHitBeCrititcal();
			}

			GameEventManager.TargetHit(instigator, target, lastTriggerInSequence, (chargeRatio == 1), animationEventInfo, damageApplied, isCritical);

			// A player's counter attack plays ImpactCounter instead of the event's impact and ouch
			// sounds.
			if(pawnInstigator != null && pawnInstigator.isEnemy == false 
				&& pawnInstigator.attackInfo != null && pawnInstigator.attackInfo.attackType == Pawn.AttackType.Counter) {
				SoundManager.TriggerSound(SoundManager.SoundEvent.ImpactCounter);
			}else if(animationEventInfo) {

				bool isBlade = false;
				if(pawnInstigator != null) {
					if(pawnInstigator.hasBladeWeapon) {
						// A blade sound needs both a blade-carrying instigator and an event
						// located on the weapon.
						if(animationEventInfo.LocatorIsWeapon()) {
							isBlade = true;
						}
					}
				}
				PlayAnimTriggerSound(animationEventInfo, isBlade, isCritical);
				if(pawnTarget) {
					PlayOuchSound(animationEventInfo, pawnTarget);
				}
			}
			if(cameraShakeIndex >= 0) {
				GameEventManager.CameraShake(cameraShakeIndex);
			}

			// Other conditions
			if(wasGuardedFromTheBack) {
				GameEventManager.HitGuardedFromBack(instigator, target);
			}
		}else if (isPawnTargetGuarding) {
			// Apply Impulse
			if(instigator != null && instigator.rigidbody) {
				if(impulseInstigatorX != 0 || impulseInstigatorY != 0) {
					instigator.rigidbody.velocity = Vector3.zero;
				}
			}
			if(!pawnTarget.IsRepulsiveCounterGuard()) {
				SoundManager.TriggerSound(SoundManager.SoundEvent.ImpactBlocked);
			}
			GameEventManager.TargetCounterHit(instigator, target);
		}
		return shouldFlipTarget;
	}

	public void ApplyTriggerImpulse(
		float impulseX, 
		float impulseY,
	    Hitable instigator,
	    Hitable target,
		float chargeRatio,
		bool isFromPawnAttack) {
		// A full charge raises X to impulsePropulseValue when neither component exceeds it; with a
		// threshold of 10, impulse (3, 2) becomes (10, 2), while (3, 12) is unchanged.
		if(chargeRatio == 1) {
			if(impulseX <= Tweakables.impulsePropulseValue && impulseY <= Tweakables.impulsePropulseValue) {
				// force propulse
				impulseX = Tweakables.impulsePropulseValue;
			}
		}

		ApplyTriggerImpulse (impulseX, impulseY, instigator, target, isFromPawnAttack);
	}

	public static void ApplyTriggerImpulse(
		float impulseX, 
		float impulseY,
		Hitable instigator,
		Hitable target,
		bool isFromPawnAttack) {

		if (target.rigidbody == null)
		{
			return;
		}

		if(impulseX != 0 || impulseY != 0) {
			Pawn pawnTarget = target.GetComponent<Pawn>();
			Pawn pawnInstigator = null;
			if(instigator) {
				pawnInstigator = instigator.GetComponent<Pawn>();
				// An instigator already flying from a pawn attack pushes along the sign of its own
				// X velocity. Otherwise the target is pushed away from the instigator, which is
				// negative when the target stands to its left.
				if(pawnInstigator && pawnInstigator.propulsedInitiatedByPawnAttack) {
					if(pawnInstigator.rigidbody.velocity.x < 0) {
						impulseX =-impulseX;
					}
				}else {
					if(target.transform.position.x < instigator.transform.position.x) {
						impulseX =-impulseX;
					}
				}

				if(pawnTarget) {
                    PawnController pawnController = pawnTarget.GetComponent<PawnController>();
                    pawnController.StopMove();
				}
			}else if(pawnTarget && pawnTarget.shouldFlipFacingDirection) {
				impulseX =-impulseX;
			}

			if(pawnTarget) {
				// Either component at or above impulsePropulseValue propels the target. The
				// pawn-attack flags are recorded only for a pawn instigator with a nonzero X push.
				if((Mathf.Abs(impulseX) >= Tweakables.impulsePropulseValue) || (Mathf.Abs(impulseY) >= Tweakables.impulsePropulseValue)) {
					pawnTarget.willBePropulsed = true;
					if(pawnInstigator && isFromPawnAttack && impulseX != 0f) {
						pawnTarget.propulsedInitiatedByPawnAttack = true;
						pawnTarget.propulsedInitiatedByPawnAttackFromEnemey = pawnInstigator.isEnemy;
					}
				}
			}
			bool isOutsideCamera = false;
			if(pawnTarget) {
				isOutsideCamera = pawnTarget.isOutsideCamera;
			}

			Vector3 impulse = new Vector3(impulseX, impulseY, 0);
			// Velocity is cleared first so the impulse replaces current motion; a target outside
			// the camera is stopped but gets no force.
			target.rigidbody.velocity = Vector3.zero;
			if(!isOutsideCamera) {
				target.rigidbody.AddForce(impulse, ForceMode.Impulse);
			}

			if(pawnTarget && pawnInstigator && pawnInstigator.isEnemy == false) {
				// Only player instigators juggle; the target is recorded on both the instigator
				// pawn and its controller.
				if(Mathf.Abs(impulseY) >= Tweakables.impulsePropulseValue) {
					pawnTarget.isJuggled = true;
					pawnInstigator.juggledEnemy = pawnTarget;

                    PawnController pawnInstigatorController = pawnInstigator.GetComponent<PawnController>();
                    pawnInstigatorController.juggledHitables.Add(target);
				}
			}
		}else {
			// A zero impulse just stops the target's controlled movement, if it has a controller.
			PawnController pawnController = target.GetComponent<PawnController>();
			if(pawnController) {
				pawnController.StopMove();
			}
		}
	}

	public void PlayAnimTriggerSound(AnimationEventInfo animationEventInfo_, bool isBlade, bool isCritical) {
		// MaxCount marks an event with no sound. Blade hits map to the critical, light or, for any
		// other sound, strong blade impacts. Other hits only swap in ImpactCritical when critical.
		if (animationEventInfo_.sound != SoundManager.SoundEvent.MaxCount) {
			SoundManager.SoundEvent soundEvent = animationEventInfo_.sound;
			if(isBlade) {
				if(isCritical) {
					soundEvent = SoundManager.SoundEvent.ImpactBladeCritical;
				}else {
					if(animationEventInfo_.sound == SoundManager.SoundEvent.ImpactLight) {
						soundEvent = SoundManager.SoundEvent.ImpactBladeLight;
					}else {
						soundEvent = SoundManager.SoundEvent.ImpactBladeStrong;
					}
				}
			}else {
				if(isCritical) {
					soundEvent = SoundManager.SoundEvent.ImpactCritical;
				}
			}
			SoundManager.TriggerSound(soundEvent);
		}
	}

	public void PlayOuchSound(AnimationEventInfo animationEventInfo_, Pawn pawnTarget) {
		// Float Random.Range includes both ends, so with ouchSoundRatio 0.3 about three hits in
		// ten voice a pain sound. The sound uses the pawn's voice type and plays only for light or
		// strong impacts.
		float randomValue = Random.Range(0, 1f);
		if(randomValue < Tweakables.ouchSoundRatio) {
			if(animationEventInfo_.sound == SoundManager.SoundEvent.ImpactLight) {
				SoundManager.TriggerSound(SoundManager.GetOuchSoundEvent(pawnTarget.characterVoiceType));
			}else if(animationEventInfo_.sound == SoundManager.SoundEvent.ImpactStrong) {
				SoundManager.TriggerSound(SoundManager.GetOuchBigSoundEvent(pawnTarget.characterVoiceType));
			}
		}
	}

	/// <summary>
	/// Each effect check compares one value with its Tweakables threshold, inclusive.
	/// </summary>
	public bool HasLaunchEffect() {
		return (impulseTargetX >= Tweakables.impulsePropulseValue) ? true : false;
	}

	public bool HasJuggleEffect() {
		return (impulseTargetY >= Tweakables.minImpulseTargetYToJuggle) ? true : false;
	}

	public bool HasLongRangeEffect() {
		return (rangeX >= Tweakables.minLongRange) ? true : false;
	}

	public bool IsHitTrigger() {
		bool isHit = true;
		// Only a trigger with both ranges zero counts as a non-hit; a default-constructed
		// TriggerInfo is one.
		if(rangeX == 0 && rangeZ == 0) {
			isHit = false;
		}
		return isHit;
	}
}
