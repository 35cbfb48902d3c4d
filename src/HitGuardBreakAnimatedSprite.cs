/*
 * Plays a guard-break effect on the owning pawn when that pawn's state moves from a guard state
 * straight into a receiving-hit state. Start hides the sprite and subscribes to the global
 * pawn-state event, and OnDestroy unsubscribes.
 */
using UnityEngine;

public class HitGuardBreakAnimatedSprite : SfxAnimatedSprite {
    
    public enum AnimType {
        HitGuardBreak,
        None
    }

    private static string[] animNames = new string[] { "hitguardbreak", string.Empty };

    public AnimType currentAnim { get; set; }

    public override void Start() {
        base.Start();

        StopAnim();

        GameEventManager.OnPawnStateChange += OnPawnStateChange;
    }

    void OnDestroy() {
        GameEventManager.OnPawnStateChange -= OnPawnStateChange;
    }

    public void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState) {
        // Both state checks are needed: a hit taken outside guard, or a guard released without a
        // hit, plays nothing.
        if (pawn == pawn_ && Pawn.IsGuardState(oldState) && Pawn.IsReceivingHitState(newState)) {
            PlayAnim(AnimType.HitGuardBreak);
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
