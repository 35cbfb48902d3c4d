/*
 * While a charge-pause animation event is handled, freezes the animation when PawnPlayerController
 * allows a charge, marks the attack charged and restores Time.timeScale to 1.
 */
using UnityEngine;

public class PawnPlayerAnimController : PawnAnimController {
	public PawnPlayer pawnPlayer { get; set; }
	
	protected override void Start () {
		base.Start();
		pawnPlayer = GetComponent<PawnPlayer>();
	}
	
	public override void OnAnimNotifChargePause( AnimationEventInfo animationEventInfo )
	{
		bool shouldPause = false;
		
		PawnPlayerController pawnPlayerController = GetComponent<PawnPlayerController>();

		shouldPause = pawnPlayerController.ShouldChargePause();
		
		if( shouldPause )
		{
			pawnPlayerController.isAttackCharged = true;
			GameEventManager.AttackChargeStart( this.pawnModel, animationEventInfo );
			this.SetAnimationSpeed( 0f );
		}
		// Sent whether or not a pause happened, carrying the current charged state.
		GameEventManager.ChargeAnimTrigger( pawnPlayerController.isAttackCharged );
		Time.timeScale = 1f;
	}
}
