/*
 * Plays the phantom-punch effect when the parent's animation raises the "PhantomPunch" sfx
 * trigger, placing it at the event's locator and mirroring it by the pawn's flip flag. Start
 * resets the local position, hides the sprite and subscribes, and OnDestroy unsubscribes.
 */
using UnityEngine;
using System;

public class PhantomPunchAnimatedSprite : SfxAnimatedSprite {
    public static string sfxTriggerName = "PhantomPunch";
	
	public enum AnimType {
        PhantomPunch,
        None
    }

    /// <summary>
    /// Order must match AnimType.
    /// </summary>
    private static string[] animNames = new string[] { "phantompunch", string.Empty };
	
	public AnimType currentAnim { get; set; }
	
	public override void Start() {
		base.Start();
		
		transform.localPosition = new Vector3(0, 0, 0);
		
		StopAnim();
		
        GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
    }
	
	void OnDestroy()
    {
        GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
	}
	
	void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei) {
        // Events from other objects or with other trigger names are ignored.
        if (gameObject == transform.parent.gameObject && aei.triggerName.Equals(sfxTriggerName)) {
            transform.position = Helper.FindPawnSfxPosition(pawn, aei.locatorName);
            mirrorOrientation = pawn.shouldFlipFacingDirection;            
			PlayAnim(PhantomPunchAnimatedSprite.AnimType.PhantomPunch);			
		}
	}        

    public void PlayAnim(AnimType animType) {
        PlayAnim(animNames[(int)animType]);
        currentAnim = animType;
    }

    public override void StopAnim() {
        base.StopAnim();
        currentAnim = AnimType.None;
	}
}
