/*
 * Plays tutorial voice clips. A GameEventManager event carries a TutoAudioEvent, whose integer
 * value indexes the TutosAudioClipContainer on this GameObject, and the clip in that slot plays as
 * a one-shot. IsEventForType separately reports which container type, front end or level 1 to 4,
 * an event belongs to.
 */
using UnityEngine;

public class TutoAudioController : MonoBehaviour {

	/// <summary>
	/// Enum values are array indices into TutosAudioClipContainer. New entries must go before
	/// Count, and inserting one shifts every later index away from the clip stored for it.
	/// </summary>
	public enum TutoAudioEvent
	{
		/// <summary>
		/// None is -1 and has no slot in the clip array; honeskills01 is index 0.
		/// </summary>
		None = -1,
		honeskills01,	// Frontend

		endLevelBasics,		// Level 01
		endLevelGuardBreak,		// Level 02
		endLevelTurtlePower,// Level 03
		endLevelAirAttack,	// Level 04

		SwipeAir,
		SwipeAir1Finger,
		WaitToCounter,
		Again,
		Drag,
		DragOrder,
		Juggle,
		Swipe,
		Swipe1Finger,
		SwipeArrows,
		SwipeDown2Fingers,
		SwipeLeft2Fingers,
		SwipeTargetQuickly,
		SwipeRight2Fingers,
		SwipeUp2Fingers,
		TapTargets,
		TapToCounter,
		TapPowerButton,
		/// <summary>
		/// Count is not an event; its value sizes the clip array in TutosAudioClipContainer.Init.
		/// </summary>
		Count
		
	};

	TutosAudioClipContainer audioClipContainer { get; set; }

	// Use this for initialization
	void Awake () {
		audioClipContainer = GetComponent<TutosAudioClipContainer>();
		GameEventManager.OnPlayTutoAudioEvent += OnPlayTutoAudioEvent;
	}

	void OnDestroy(){
		GameEventManager.OnPlayTutoAudioEvent -= OnPlayTutoAudioEvent;
	}

	/// <summary>
	/// A missing container is skipped and an empty slot plays nothing. An index outside the array,
	/// such as None's -1, makes GetClip throw.
	/// </summary>
	void OnPlayTutoAudioEvent( TutoAudioController.TutoAudioEvent tutoAudioEvent ){
		int eventIndex = (int)tutoAudioEvent;

		if(audioClipContainer != null) {
			AudioClip audioClip = audioClipContainer.GetClip(eventIndex);
			if(audioClip != null) {
				// PlayOneShot lets a new line overlap one that is still playing instead of cutting
				// it off.
				audio.PlayOneShot(audioClip);	
			}
		}
	}

	/// <summary>
	/// The type parameter allow to avoid playing twice the same audio, by checking of the audio is the same then the type of the container.
	/// </summary>
	public static bool IsEventForType(TutoAudioEvent audioEvent, TutosAudioClipContainer.ETutosAudioClipsContainerType type ){

		// WaitToCounter, Again, Swipe, Swipe1Finger and the four directional two-finger swipes
		// return false for every type, as does anything unlisted, including None and Count. Each
		// other event matches exactly one type; for example, Drag is true only for Level3.
		switch(audioEvent){
			case TutoAudioEvent.honeskills01:	// Frontend
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Frontend;
			case TutoAudioEvent.endLevelBasics:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level1;
			case TutoAudioEvent.endLevelGuardBreak:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level2;
			case TutoAudioEvent.endLevelTurtlePower:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level3;
			case TutoAudioEvent.endLevelAirAttack:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level4;
			case TutoAudioEvent.SwipeAir:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level4;
			case TutoAudioEvent.SwipeAir1Finger:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level4;
			case TutoAudioEvent.WaitToCounter:
				return false;
			case TutoAudioEvent.Again:
				return false;
			case TutoAudioEvent.Drag:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level3;
			case TutoAudioEvent.DragOrder:	//10
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level3;
			case TutoAudioEvent.Juggle:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level4;
			case TutoAudioEvent.Swipe:
				return false;
			case TutoAudioEvent.Swipe1Finger:
				return false;
			case TutoAudioEvent.SwipeArrows:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level3;
			case TutoAudioEvent.SwipeDown2Fingers:
				return false;
			case TutoAudioEvent.SwipeLeft2Fingers:
				return false;
			case TutoAudioEvent.SwipeTargetQuickly:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level3;
			case TutoAudioEvent.SwipeRight2Fingers:
				return false;
			case TutoAudioEvent.SwipeUp2Fingers:
				return false;
			case TutoAudioEvent.TapTargets:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level3;
			case TutoAudioEvent.TapToCounter:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level1;
			case TutoAudioEvent.TapPowerButton:
				return type == TutosAudioClipContainer.ETutosAudioClipsContainerType.Level3;
			default:
				return false;
		}
	}
}
