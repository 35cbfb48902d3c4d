/*
 * Drives a menu pawn's animations. It loads either only the menu idle or every character
 * animation, skips in-game sound effects and routes hit and throw events to an optional MenuScene.
 * After an animation ends it plays an idle. Update then replays the stored state after IDLE_TIME
 * seconds of Idle, so a menu pawn can loop a move.
 */
using UnityEngine;
using System.Collections.Generic;

public class PawnMenuAnimController : PawnAnimControllerBase {

	public bool useIdleMenu = true;
	public bool loadIdleAnimOnly;

	private const float IDLE_TIME = 1.5f;
	private float idleTimer;
	private Pawn.PawnState currentState;

	public MenuScene menuScene;

	protected override void LoadAnimations() {
		if(loadIdleAnimOnly) {
			AddAnimForState(Pawn.PawnState.IdleMenu);
		} else {
			AddAllCharacterAnims(true);
		}
	}

	public override bool ShouldLoadInGameSfx() {
		return false;
	}

	protected override List<string> meshAnimEvents() {
		// The lair and game over screens take their mesh animation events from MenuManager; every
		// other state uses PawnManager's list.
		if (MenuManager.getInstance().menuState == MenuManager.EMenuState.TurtlesLair) {
			return MenuManager.getInstance().meshAnimEvents;
		}

		if (MenuManager.getInstance().menuState == MenuManager.EMenuState.GameOverScene) {
			return MenuManager.getInstance().meshAnimEvents;
		}
		
		return PawnManager.GetInstance().meshAnimEvents;
	}

	public override void OnAnimEndNextAnim() {
		idleTimer = 0f;
		// This keeps the finished state for Update's replay. PlayIdleMenu overwrites it with
		// IdleMenu, so only the plain idle path replays the move.
		currentState = pawnModel.pawnState;
		if(useIdleMenu) {
			PlayIdleMenu();
		} else {
			PlayIdle();
		}
		GameEventManager.AnimationEnded(this);
	}

	protected override void Update() {
		base.Update();
		if(pawnModel.pawnState == Pawn.PawnState.Idle && currentState != Pawn.PawnState.Idle) {
			idleTimer += Time.deltaTime;
			if(idleTimer >= IDLE_TIME) {
				if(menuScene != null) {
					menuScene.OnIdleAfterAttackEnd(this, currentState);
				}else {
					PlayAnim(currentState);
				}
				idleTimer = 0;
			}
		}
	}

	public override void PlayIdleAnim() {
		if(useIdleMenu) {
			PlayIdleMenu();
		}else {
			// Setting Idle here stops Update from replaying anything.
			currentState = Pawn.PawnState.Idle;
			PlayIdle();
		}
	}

	public void PlayIdle() {
		PlayAnim(Pawn.PawnState.Idle);
	}

	public void PlayIdleMenu() {
		currentState = Pawn.PawnState.IdleMenu;
		PlayIdleMenuAnim();
	}

	public override void OnAnimEventHit(AnimationEventInfo animationEventInfo) {
		if(menuScene != null) {
			menuScene.promptHit(animationEventInfo);
		}
	}

	public override void OnAnimEventThrow(AnimationEventInfo animationEventInfo) {
		if(menuScene != null) {
			menuScene.promptHit(animationEventInfo);
		}
		base.OnAnimEventThrow(animationEventInfo);
	}

}
