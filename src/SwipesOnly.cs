/*
 * Runs the swipe tutorial, in which only Normal player attacks damage enemies. The hand points at
 * a randomly chosen idle enemy while the player is idle, and any player attack start hides it.
 * When an HP-zero event finds no enemy with hp left, the step reports the last-swipe FTUE step,
 * closes the screen and completes. There is no finish-them phase.
 */
using UnityEngine;

public class SwipesOnly : SOLRALIOTutoStep {

    protected override void Start() {
        base.Start();
        tutoId = "swipes_only";

        GameEventManager.OnHpZero += HandleOnHpZero;
        GameEventManager.OnAttackStateStart += HandleOnAttackStateStart;
    }

    protected override void OnDestroy() {
        GameEventManager.OnHpZero -= HandleOnHpZero;
        GameEventManager.OnAttackStateStart -= HandleOnAttackStateStart;
        base.OnDestroy();
    }

    /// <summary>
    /// An empty enemy list also counts as no enemy with hp left.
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
                GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial1LastSwipe);
                StopHand();
                tutosScreen.Close(true);   
                OnStepCompleted();
            }
        }
    }

    private void HandleOnAttackStateStart(Pawn pawn) {
        if(!pawn.isEnemy) {
            StopHand();
        }
    }

    public override bool ShouldApplyDamages(Hitable target, Hitable instigator) {
        // The reverse of the guard-break rule: only Normal attacks from the player hurt enemies,
        // and every other pair applies damage.
        if(target.type == Hitable.Type.Enemy && instigator.type == Hitable.Type.Player) {
            if(instigator.GetComponent<Pawn>().attackInfo.attackType == Pawn.AttackType.Normal) {
                return true;
            }
            return false;
        }
        return true;
    }

    protected override bool UsesHand() {
        return true;
    }

    protected override bool CanShowHand() {
        if(PawnManager.GetInstance() != null) {
            Pawn playerPawn = PawnManager.GetInstance().GetPlayerPawn();
            if(playerPawn != null) {
                return playerPawn.pawnState == Pawn.PawnState.Idle && base.CanShowHand();
            }
        }
        return false;
    }

    protected override SOLRALIOTutoStep.ETutoHandType GetHandType() {
        return SOLRALIOTutoStep.ETutoHandType.Swipe;
    }

    protected override bool ShowHand() {
        // Starts at a random index and wraps with a modulo, so each enemy is checked once. For
        // example, with 3 enemies and a start of 2, the order is 2, 0, 1. Returns false if no
        // enemy is idle, and Update then retries.
        if(PawnManager.GetInstance() != null && PawnManager.GetInstance().enemyPawns.Count > 0) {
            int _floorPawnCount = PawnManager.GetInstance().enemyPawns.Count;
            int _random = Random.Range(0, _floorPawnCount);
            GameObject targetInFloor = null;
            for(int i = _random; i < _random + _floorPawnCount; i++) {
                Pawn enemyPawn = PawnManager.GetInstance().enemyPawns[i % _floorPawnCount];
                if(enemyPawn.pawnState == Pawn.PawnState.Idle) {
                    targetInFloor = enemyPawn.gameObject;
                    break;
                }
            }
            if(targetInFloor != null) {
                tutosScreen.ShowHand(targetInFloor);
                return true;
            }
        }
        return false;
    }

    public override void OnExplanationRead() {
        base.OnExplanationRead();
    }
}
