/*
 * Runs a tutorial step that uses no hand and places no limit on damage. It closes the screen and
 * completes as soon as an HP-zero event finds no enemy with hp left, without a finish-them phase.
 */
using UnityEngine;

public class TargetAndCombo : SOLRALIOTutoStep {

    protected override void Start() {
        base.Start();
        tutoId = "target_and_combo";

        GameEventManager.OnHpZero += HandleOnHpZero;
    }

    protected override void OnDestroy() {
        GameEventManager.OnHpZero -= HandleOnHpZero;
        base.OnDestroy();
    }

    /// <summary>
    /// An empty enemy list also counts as no enemy left, which completes the step.
    /// </summary>
    private void HandleOnHpZero(GameObject gameObject) {
        if(PawnManager.GetInstance() != null) {
            bool thereIsEnemyWithHp = false;
            foreach(Pawn enemyPawn in PawnManager.GetInstance().enemyPawns) {
                if(enemyPawn.hp > 0) {
                    thereIsEnemyWithHp = true;
                    break;
                }
            }
            if(!thereIsEnemyWithHp) {
                tutosScreen.Close(true);
                OnStepCompleted();
            }
        }
    }

    public override bool ShouldApplyDamages(Hitable target, Hitable instigator) {
        return true;
    }

    protected override bool UsesHand() {
        return false;
    }

    public override void OnExplanationRead() {
        base.OnExplanationRead();
    }
}
