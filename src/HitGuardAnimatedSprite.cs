/*
 * Shows a hit-guard effect on the owning pawn whenever a counter-hit event names that pawn as the
 * target. Start hides the sprite and subscribes to the global event, and OnDestroy unsubscribes so
 * the static event keeps no handler for a destroyed object.
 */
using UnityEngine;

public class HitGuardAnimatedSprite : SfxAnimatedSprite {
    
    public enum AnimType {
        HitGuard,
        None
    }

    /// <summary>
    /// Indexed by AnimType, so the order must match the enum; None maps to an empty name.
    /// </summary>
    private static string[] animNames = new string[] { "hitguard", string.Empty };

    public AnimType currentAnim { get; set; }

    public override void Start() {
        base.Start();

        StopAnim();

        GameEventManager.OnTargetCounterHit += OnTargetCounterHit;
    }

    void OnDestroy() {
        GameEventManager.OnTargetCounterHit -= OnTargetCounterHit;
    }

    public void OnTargetCounterHit(Hitable instigator, Hitable target) {
        if (target.gameObject == pawn.gameObject) {
            PlayAnim(AnimType.HitGuard);
        }
    }

    public void PlayAnim(AnimType animType) {
        Vector3 hitPos = Helper.FindPawnSfxPosition(pawn, "bn_VertabraeBottom");
        transform.position = hitPos;

        PlayAnim(animNames[(int)animType]);
        currentAnim = animType;
    }

    public override void StopAnim() {
        base.StopAnim();
        currentAnim = AnimType.None;
    }
}
