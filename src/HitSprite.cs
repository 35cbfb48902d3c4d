/*
 * Places and shows a randomly chosen hit-flash sprite when its parent lands a hit, then hides it
 * after a fixed lifetime. A pawn carries a front and a back instance; only the front one handles
 * pawn hits and forwards back-locator hits to the back instance. When parented to a Hadoken
 * projectile, the sprite instead plays at the struck pawn's x position. PlayHit positions, orients
 * and picks the frame, the overridden PlayAnim swaps the sprite id and starts the scale tween, and
 * Update counts the lifetime down to StopAnim.
 */
using UnityEngine;
using System;

public class HitSprite : SfxAnimatedSprite {
    
    /// <summary>
    /// Indices 0-2 are the normal hits and 3-5 the critical variants; PlayHit draws only from these
    /// ranges, so the trailing empty entry is never chosen.
    /// </summary>
    private static string[] animNames = new string[] { "fxHit01", "fxHit02", "fxHit03", "fxHit01_varied", "fxHit02_varied", "fxHit03_varied", string.Empty };
	    
    /// <summary>
    /// Set in Start by comparing this object with the pawn's hitInstanceFront.
    /// </summary>
    private bool isFront { get; set; }
    /// <summary>
    /// Assigned only on the front instance; the back instance leaves it null.
    /// </summary>
    private HitSprite backHitSprite { get; set; }
    
    public tk2dSprite sprite { get; set; }

    /// <summary>
    /// Seconds left before Update hides the sprite; zero means idle.
    /// </summary>
    public float currentLifeTime { get; set; }
    public float lifeTime;
	
	public Vector3 scaleTo;
	public bool scaleSprite = true;

    public bool forProjectile { get; set; }

    private Quaternion defaultRotation { get; set; }
    /// <summary>
    /// Frame number of the last accepted PlayHit, used to drop repeated hits within one frame.
    /// </summary>
    private int lastHitFrame { get; set; }

    public override void Start() {
        base.Start();

        // Cached so PlayHit can restore it after a team-combo hit has turned the sprite toward the
        // camera.
        defaultRotation = transform.rotation;
        lastHitFrame = 0;

        sprite = GetComponent<tk2dSprite>();
        if (pawn) {
            forProjectile = false;

            if (pawn.hitInstanceFront == gameObject) {
                isFront = true;
                backHitSprite = pawn.hitInstanceBack.GetComponent<HitSprite>();
            }
            else {
                isFront = false;
            }
        }
        else if (transform.parent && transform.parent.gameObject) {
            ProjectileHadoken projectile = transform.parent.GetComponent<ProjectileHadoken>();
            if (projectile) {
                forProjectile = true;
				staticPosition = true;
            }
        }

        StopAnim();

        GameEventManager.OnTargetHit += OnTargetHit;
    }

    void OnDestroy() {
        GameEventManager.OnTargetHit -= OnTargetHit;
    }

    public void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical) {
        // Only hits whose instigator is this sprite's parent, the pawn or the projectile, are
        // handled.
        if (instigator.gameObject == transform.parent.gameObject) {
            if (forProjectile) {
                if (target) {
                    Pawn pawn = target.GetComponent<Pawn>();
                    if (pawn) {
                        // Takes x from the struck pawn and y and z from the projectile; a pawn at
                        // x 4 and a projectile at (2.5, 1, 0) give (4, 1, 0).
                        worldPosition = new Vector3(pawn.transform.position.x, transform.parent.position.y, transform.parent.position.z);
                        bool mirrorOrientation = false;
                        // A projectile moving toward negative x mirrors the effect.
                        if (transform.parent.rigidbody.velocity.x < 0) {
                            mirrorOrientation = true;
                        }
                        PlayHit(worldPosition, mirrorOrientation, isCritical);
                    }
                }
            }
            else {
                // if this sprite is the Front one
                if (isFront && animationEventInfo != null) {
                    bool actingOnFrontLocator = true;
                    string locatorName = animationEventInfo.locatorName;

                    // With only one locator set, that one is used; when neither is set the back
                    // branch is taken with an empty name.
                    bool isLocatorNameDefined = !string.IsNullOrEmpty(animationEventInfo.locatorName);
                    bool isLocatorNameBackDefined = !string.IsNullOrEmpty(animationEventInfo.locatorNameBack);

                    // if a "front" and a "back" locator are defined, pick the correct one depending on the facing direction of the pawn
                    if (isLocatorNameDefined && isLocatorNameBackDefined) {
                        PawnController pawnController = pawn.GetComponent<PawnController>();
                        bool isFacingEnemy = pawnController.IsFacingPoint(target.transform.position);

                        // pawn is facing enemy, use "front" locator
                        if (isFacingEnemy) {
                            locatorName = animationEventInfo.locatorName;
                            actingOnFrontLocator = true;
                        }
                        else {
                            // pawn is facing opposite direction of enemy, use "back" locator
                            locatorName = animationEventInfo.locatorNameBack;
                            actingOnFrontLocator = false;
                        }
                    }
                    else if (isLocatorNameDefined) {
                        locatorName = animationEventInfo.locatorName;
                        actingOnFrontLocator = true;
                    }
                    else {
                        locatorName = animationEventInfo.locatorNameBack;
                        actingOnFrontLocator = false;
                    }

                    // In a team combo the locator is searched directly under the pawn's transform,
                    // and if it is not found the hit plays at the world origin.
                    Vector3 hitPos = Vector3.zero;
                    if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo) {
                        Transform locatorTransform = Helper.FindTransform(pawn.transform, locatorName);
                        if (locatorTransform) {
                            hitPos = locatorTransform.position;
                        }
                    }
                    else {
                        hitPos = Helper.FindPawnSfxPosition(pawn, locatorName);
                    }

                    bool mirrorOrientation = false;
                    if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo) {
                        // flip hit effects depending on pawns position/orientation during team-combo
                        Transform pawnLocator = Helper.FindTransform(pawn.transform, "bn_VertabraeBottom");
                        if (pawnLocator) {
                            // Both points go into the UI camera's local space, so left and right
                            // follow the team-combo camera rather than the world axes.
                            Vector3 enemyPosCamera = TeamComboManager.GetInstance().cameraUI.transform.InverseTransformPoint(target.transform.position);
                            Vector3 pawnPosCamera = TeamComboManager.GetInstance().cameraUI.transform.InverseTransformPoint(pawnLocator.position);

                            // An enemy to the right of the pawn on screen mirrors the effect.
                            if (enemyPosCamera.x > pawnPosCamera.x) {
                                mirrorOrientation = true;
                            }
                            else {
                                mirrorOrientation = false;
                            }
                        }
                        else {
                            // Without the spine locator there is no reference point, so the effect
                            // is mirrored by default.
                            mirrorOrientation = true;
                        }
                    }
                    else if (pawn.shouldFlipFacingDirection == actingOnFrontLocator) {
                        mirrorOrientation = true;
                    }

                    if (actingOnFrontLocator) {
                        PlayHit(hitPos, mirrorOrientation, isCritical);
                    }
                    else {
                        // Back-locator hits are drawn by the back instance, reached only through
                        // the front one.
                        backHitSprite.PlayHit(hitPos, mirrorOrientation, isCritical);
                    }
                }
            }

        }
    }

    public void PlayHit(Vector3 position, bool mirrorOrientation_, bool isCritical) {
        // Drops a second hit in the same frame, so several triggers in one frame give one flash
        // per sprite.
        if (lastHitFrame == Time.frameCount) {
            return;
        }
        lastHitFrame = Time.frameCount;

        transform.position = position;
        if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo) {
            // Turns the sprite to face the UI camera during a team combo.
            transform.LookAt(TeamComboManager.GetInstance().cameraUI.transform.position);
        }
        else {
            transform.rotation = defaultRotation;
        }
        mirrorOrientation = mirrorOrientation_;

        int animIndex = 0;
        int endIndex = 2;
        if (isCritical) {
            animIndex = 3;
            endIndex = 5;
        }

        // Random.Range with ints excludes its upper bound, hence endIndex + 1: normal hits draw
        // 0-2 and critical hits 3-5.
        int randI = UnityEngine.Random.Range(animIndex, endIndex + 1);
        PlayAnim(animNames[randI]);
    }
    
    /// <summary>
    /// Replaces the base behaviour without calling it: sets the tk2d sprite id by name, restarts
    /// the lifetime and applies mirroring through a negative x scale.
    /// </summary>
    public override void PlayAnim(string animName) {
        int spriteIndex = sprite.Collection.GetSpriteIdByName(animName);
        sprite.spriteId = spriteIndex;

        currentLifeTime = lifeTime;

        if (mirrorOrientation) {
            transform.localScale = new Vector3(-1, 1, 1);
        }
        else {
            transform.localScale = new Vector3(1, 1, 1);
        }
		
		if (scaleSprite) {
			Vector3 target;
			if (mirrorOrientation) { 
				target = new Vector3(-scaleTo.x, scaleTo.y, scaleTo.z); 
			} else {
				target = new Vector3(scaleTo.x, scaleTo.y, scaleTo.z); 
			}
			// The tween runs over the whole lifetime, with x negated when mirrored so the flip
			// survives the scaling.
			iTween.ScaleTo(gameObject, target, lifeTime);
		}

        renderer.enabled = true;
    }

    /// <summary>
    /// Only hides the renderer; the base StopAnim is not called.
    /// </summary>
    public override void StopAnim() {
        renderer.enabled = false;
    }

    public override void Update() {
        // With lifeTime 0.3 the sprite hides on the first frame where accumulated deltaTime
        // reaches 0.3; the value is clamped to zero so the countdown stays off until the next hit.
        if (currentLifeTime > 0) {
            currentLifeTime -= Time.deltaTime;
            if (currentLifeTime <= 0) {
                currentLifeTime = 0;
                StopAnim();
            }
        }

        base.Update();
    }    
}
