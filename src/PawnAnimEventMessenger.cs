/*
 * Receives animation events by method name on the pawn's child mesh object and forwards each one,
 * with its AnimationEventInfo, to the parent's animation controller, the sound manager, the facial
 * animation or GameEventManager. Start looks up the pawn components on transform.parent, so the
 * object must have a parent.
 */
using UnityEngine;

public class PawnAnimEventMessenger : MonoBehaviour 
{
	public Pawn pawn { get; set; }
	public PawnAnimControllerBase pawnAnimController { get; set; }
	public PawnController pawnController { get; set; }
	public FacialAnimation facialAnimation { get; set; }
	
	void Start ()
	{
		// These references are read on the parent because the Animation that fires the events sits
		// on this child.
		pawn = transform.parent.GetComponent<Pawn>();
		pawnAnimController = transform.parent.GetComponent<PawnAnimControllerBase>();
		pawnController = transform.parent.GetComponent<PawnController>();
		facialAnimation = GetComponent<FacialAnimation>();
	}
	
	public void Hit(AnimationEvent animEvent)
	{
		AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
		pawnAnimController.OnAnimEventHit(animationEventInfo);
	}

	public void SoundWoosh(AnimationEvent animEvent)
	{
		AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
		// The blade woosh is used only when the pawn has a blade and the event's locator is the
		// weapon.
		if(pawn.hasBladeWeapon && animationEventInfo.LocatorIsWeapon())
		{
			SoundManager.TriggerSound(SoundManager.SoundEvent.WooshBlade);
		}
		else
		{
			SoundManager.TriggerSound(SoundManager.SoundEvent.Woosh);
		}
	}
	
	public void Sound(AnimationEvent animEvent)
	{
		AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
		// A victory sound from a gaming pawn is replaced by a voice-specific one chosen by whether
		// the flow was perfect.
		if(animationEventInfo.sound == SoundManager.SoundEvent.VictoryDon && pawn.isGamingPawn)
		{
			bool perfectFlow = ScoreManager.GetInstance().perfectFlow;
			Logger.Log(Logger.Mask_Sound, "Trigger sound event for victory perfect: " + perfectFlow);
			SoundManager.TriggerSound(SoundManager.GetVictorySoundEvent(pawn.characterVoiceType, perfectFlow));
		}
		else
		{
			bool triggerSound = true;

			// soundWoosh acts as a play chance: 0 or less always plays, and e.g. 0.3 plays only
			// when the random roll is at most 0.3.
			if(animationEventInfo.soundWoosh > 0.0f)
			{
				float randomCheck = Random.Range(0.0f, 1.0f);
				if(randomCheck > animationEventInfo.soundWoosh)
				{
					triggerSound = false;
				}
			}

			if(triggerSound)
			{
				SoundManager.TriggerSound(animationEventInfo.sound);

				if(pawnController)
				{
					// Records the last sound only if a PawnController was found on the parent.
					pawnController.lastSoundEvent = animationEventInfo.sound;
				}
			}
		}
	}
	
	public void Charging(AnimationEvent animEvent)
	{
		AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
		pawnAnimController.OnAnimEventCharging(animationEventInfo);
	}
	
	public void Throw(AnimationEvent animEvent)
	{
		AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
		pawnAnimController.OnAnimEventThrow(animationEventInfo);
	}
	
	public void FacialChange(AnimationEvent animEvent)
	{
		// Ignored when this object has no FacialAnimation.
		if(facialAnimation)
		{
			AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
			facialAnimation.ChangeTexture(animationEventInfo);
		}
	}

	public void SFX(AnimationEvent animEvent)
	{
		TriggerSfxAnimEvent(animEvent);
	}
	
	private void TriggerSfxAnimEvent(AnimationEvent animEvent)
	{
		AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
		// The parent pawn object is passed as the event source.
		GameEventManager.AnimSfxEvent(transform.parent.gameObject, animationEventInfo);
	}
	
	public void SlowMotion(AnimationEvent animEvent)
	{
		TriggerSlowMotionEvent(animEvent);
	}
	
	private void TriggerSlowMotionEvent(AnimationEvent animEvent)
	{
		AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
		// Passes null as the source, unlike the team-combo events, which pass the pawn.
		GameEventManager.SlowMotionEvent(null, animationEventInfo);
	}

	public void TeamComboSlowMotion(AnimationEvent animEvent)
	{
		AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
		GameEventManager.TeamComboSlowMotion(pawn, animationEventInfo);
	}
	
	public void TeamComboBackground(AnimationEvent animEvent)
	{
		AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
		GameEventManager.TeamComboBackground(pawn, animationEventInfo);
	}
	
	public void TeamComboSceneCut(AnimationEvent animEvent)
	{
		AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
		GameEventManager.TeamComboSceneCut(pawn, animationEventInfo);
	}
	
	public void TeamComboEnd(AnimationEvent animEvent)
	{
		AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
		GameEventManager.TeamComboEnd(pawn, animationEventInfo);
	}
	
	public void TeamComboMusicEnd(AnimationEvent animEvent)
	{
		AnimationEventInfo animationEventInfo = (AnimationEventInfo)animEvent.objectReferenceParameter;
		GameEventManager.TeamComboMusicEnd(pawn, animationEventInfo);
	}
}
