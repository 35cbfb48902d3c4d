/*
 * Plays named attack animations, victory or idle on the sibling PawnMenuAnimController. That
 * controller is fetched in Start, so calls made before Start find it unset.
 */
using UnityEngine;

public class PawnMenuController : PawnControllerBase {

	public PawnMenuAnimController pawnAnimController {get; set;}

	protected override void Start() {
		base.Start();
		pawnAnimController = GetComponent<PawnMenuAnimController>();
	}

	protected override void Update() {
		base.Update();
		// Pressing G plays the power_move_a2 attack, creating an AttackInfo first if the model has
		// none.
		if(Input.GetKeyDown(KeyCode.G)) {
			if(pawnAnimController.pawnModel.attackInfo == null) {
				pawnAnimController.pawnModel.attackInfo = new AttackInfo();
			}
			pawnAnimController.pawnModel.attackInfo.animId = "power_move_a2";
			pawnAnimController.PlayAnim(Pawn.PawnState.Attack);
		}
	}

	public void PlayAnim(string animName) {
		if(pawnAnimController.pawnModel.attackInfo == null) {
			pawnAnimController.pawnModel.attackInfo = new AttackInfo();
		}
		// Assigning animId rebuilds animIdUsed; the reset then clears orientation and ordinal
		// fields left by an earlier attack.
		pawnAnimController.pawnModel.attackInfo.animId = animName;
		pawnAnimController.pawnModel.attackInfo.ResetRunTimeVariables();
		pawnAnimController.PlayAnim(Pawn.PawnState.Attack);
	}

	public void PlayVictory() {
		pawnAnimController.PlayAnim(Pawn.PawnState.Victory);
	}

	public void PlayIdle() {
		pawnAnimController.PlayIdleAnim();
	}
}
