/*
 * Gives a UI button its press and click sounds. At Start, buttonType selects clips from
 * SoundManager's menu events, and one UIPlaySound component per clip is added to the same
 * GameObject and kept in buttonSoundList. The volume-change subscription made at the end of Start
 * is removed in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
[AddComponentMenu("Arena/Audio/Button Sound")]
public class ButtonSoundArena : MonoBehaviour {
	/// <summary>
	/// Every type gets the shared ButtonPressed sound on press, and every type except Buy also gets
	/// its own click sound.
	/// </summary>
	public enum Type{
		Normal,
		Big,
		Pause,
		SuperMove,
		Buy,
		Small,
		Back,
		MainScrollMenu,
		CharacterSelection
	}

	/// <summary>
	/// Holds only the UIPlaySound components this script added; it stays null until Start runs.
	/// </summary>
	private List<UIPlaySound> _buttonSoundList;
	
	public List<UIPlaySound> buttonSoundList{
		get
		{
			return _buttonSoundList;
		}
		set
		{
			_buttonSoundList = value;
		}
	}
	public Type buttonType;

	void Start(){
		// The list is created before any AddTriggerSound call, because those calls append to it.
		buttonSoundList = new List<UIPlaySound>();
		if(buttonType == Type.Normal){
			AddTriggerSound(UIPlaySound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
			AddTriggerSound(UIPlaySound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonReleasedSmall));
		} 
		else if(buttonType == Type.Big){
			AddTriggerSound(UIPlaySound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
			AddTriggerSound(UIPlaySound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonReleasedBig));
		}
		else if(buttonType == Type.Pause)
		{
			AddTriggerSound(UIPlaySound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
			AddTriggerSound(UIPlaySound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.Pause));
		}
		else if(buttonType == Type.SuperMove)
		{
			AddTriggerSound(UIPlaySound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
			AddTriggerSound(UIPlaySound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.SuperMove));
		}
		else if(buttonType == Type.Small)
		{
			AddTriggerSound(UIPlaySound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
			AddTriggerSound(UIPlaySound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonReleasedVerySmall));
		}
		else if(buttonType == Type.Back)
		{
			AddTriggerSound(UIPlaySound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
			AddTriggerSound(UIPlaySound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonBack));
		}
		else if(buttonType == Type.MainScrollMenu)
		{
			AddTriggerSound(UIPlaySound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
			AddTriggerSound(UIPlaySound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ScrollMenuUnfold));
		}
		else if(buttonType == Type.Buy)
		{
			// Buy gets the press sound only, so nothing plays on click.
			AddTriggerSound(UIPlaySound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
		}
		else if(buttonType == Type.CharacterSelection)
		{
			AddTriggerSound(UIPlaySound.Trigger.OnPress, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.ButtonPressed));
			AddTriggerSound(UIPlaySound.Trigger.OnClick, SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.CharacterSelection));
		}
		
		// GameEventManager's event is static and outlives this button, so OnDestroy must remove
		// this same handler.
		GameEventManager.OnAudioVolumeChange += OnAudioVolumeChange;
	}

	void OnEnable(){

	}

	void OnDestroy() {
		GameEventManager.OnAudioVolumeChange -= OnAudioVolumeChange;
	}


	/// <summary>
	/// Adds a UIPlaySound with the given trigger and clip at volume 1 and records it. A missing
	/// clip adds nothing and logs buttonType, so a Normal button with no ButtonReleasedSmall clip
	/// still plays its press sound.
	/// </summary>
	void AddTriggerSound(UIPlaySound.Trigger triggerType, AudioClip audioClip){

		if(audioClip){
			
			UIPlaySound uiPlaySound = gameObject.AddComponent<UIPlaySound>();
			
			uiPlaySound.trigger = triggerType;
			uiPlaySound.audioClip = audioClip;
			uiPlaySound.volume = 1f;
			
			buttonSoundList.Add(uiPlaySound);

		}
		else{
			Debug.LogWarning("Missing reference to audio clip for type "+buttonType.ToString() );
		}
	}

	void OnAudioVolumeChange(VolumeSetter.AudioType type, float volumeRatio ){

	}
}
