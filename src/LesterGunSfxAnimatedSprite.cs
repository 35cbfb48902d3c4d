/*
 * Shows a gun effect for the parent player pawn, driven by two sources: animation sfx triggers for
 * shot and idle, and the attack-charge events. A "LesterGun" charge start shows the idle animation
 * at the event's locator; charge end hides the sprite if it is visible, and the end of an attack
 * animation hides it only while idle. Every display goes through PlayAnimAtLocator, which
 * positions, mirrors and plays.
 */
using UnityEngine;
using System;

public class LesterGunSfxAnimatedSprite : SfxAnimatedSprite {
    public static string sfxTriggerName = "LesterGunShot";
    public static string sfxTriggerNameIdle = "LesterGunIdle";
    /// <summary>
    /// Passed to the sfx position helper as an offset from the locator.
    /// </summary>
    public Vector3 offsetFromAttachement = Vector3.zero;

    public enum AnimType {
        Idle,
        Shot,
        None
    }

    private static string[] animNames = new string[] { "idle", "shot", string.Empty };	
	
    public PawnPlayer pawnPlayer { get; set; }
    public AnimType currentAnim { get; set; }
    /// <summary>
    /// Locator of the most recent "LesterGun" charge start.
    /// </summary>
    public string lastLocatorName { get; set; }

    public override void Start() {
        base.Start();

        pawnPlayer = transform.parent.gameObject.GetComponent<PawnPlayer>();
        currentAnim = AnimType.None;
        StopAnim();

        GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
        GameEventManager.OnAttackChargeStart += OnAttackChargeStart;
        GameEventManager.OnAttackChargeEnd += OnAttackChargeEnd;
        GameEventManager.OnAttackAnimEnd += OnAttackAnimEnd;
    }

    void OnDestroy() {
        GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
        GameEventManager.OnAttackChargeStart -= OnAttackChargeStart;
        GameEventManager.OnAttackChargeEnd -= OnAttackChargeEnd;
        GameEventManager.OnAttackAnimEnd -= OnAttackAnimEnd;
    }

    public void PlayAnim(AnimType animType) {
        PlayAnim(animNames[(int)animType]);
        currentAnim = animType;
    }

    public override void StopAnim() {
        base.StopAnim();
        currentAnim = AnimType.None;
    }

    private void PlayAnimAtLocator(AnimType type, string locator) {
        transform.position = Helper.FindPawnSfxPosition(pawn, locator, offsetFromAttachement);
        // Mirroring follows the pawn's flip flag at the moment the animation starts and is not
        // updated while it runs.
        mirrorOrientation = pawn.shouldFlipFacingDirection;
        PlayAnim(type);
    }

    void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei) {
        if (gameObject == transform.parent.gameObject) {
            if (aei.triggerName.Equals(sfxTriggerName)) {
                PlayAnimAtLocator(AnimType.Shot, aei.locatorName);
            }
            else if (aei.triggerName.Equals(sfxTriggerNameIdle)) {
                PlayAnimAtLocator(AnimType.Idle, aei.locatorName);
            }
        }
    }

    public void OnAttackChargeStart(Pawn pawn, AnimationEventInfo animationEventInfo) {
        // Compares the event's Pawn with the PawnPlayer found in Start; other pawns' charges are
        // ignored.
        if (pawn == pawnPlayer && string.Equals(animationEventInfo.triggerName, "LesterGun")) {
            lastLocatorName = animationEventInfo.locatorName;
            PlayAnimAtLocator(AnimType.Idle, lastLocatorName);
        }
    }

    public void OnAttackChargeEnd(Pawn pawn) {
        if (pawn == pawnPlayer && renderer.enabled == true) {
                StopAnim();
        }
    }

    public void OnAttackAnimEnd(Pawn pawn_) {
        // A shot in progress is left to play; only the idle animation is stopped when the attack
        // animation ends.
        if (pawnPlayer == pawn_ && currentAnim == AnimType.Idle) {
            StopAnim();
        }
    }		
}
