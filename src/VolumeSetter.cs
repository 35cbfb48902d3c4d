/*
 * Scales this GameObject's AudioSource by the global sound or music volume, relative to the volume
 * and pitch it had at Awake. It swaps the pitch during variable-motion events. Event subscriptions
 * are made only when an AudioSource exists at Awake.
 */
using UnityEngine;


[System.Serializable]
[AddComponentMenu("Arena/Audio/Volume Setter")]
public class VolumeSetter : MonoBehaviour
{
	public enum AudioType{
		Sound,
		Music
	}

	public AudioType audioType;

	public float initialVolume
	{
		get;set;
	} 

	public float initialPitch
	{
		get;set;
	} 


	void Awake()
	{
		if(audio){

			// Captured once, so the Inspector values act as the full level. An initial 0.8 with
			// ratio 0.5 gives 0.4, and repeated changes never compound.
			initialVolume = audio.volume;
			initialPitch = audio.pitch;
			ResetVolume();
			GameEventManager.OnAudioVolumeChange += OnAudioVolumeChange;
			GameEventManager.OnVariableMotionStart += OnVariableMotionStart;
			GameEventManager.OnVariableMotionEnd += OnVariableMotionEnd;
			GameEventManager.OnGameRestart += OnGameRestart;
		}
	}

	void OnDestroy()
	{
		if(audio){
			GameEventManager.OnAudioVolumeChange -= OnAudioVolumeChange;
			GameEventManager.OnVariableMotionStart -= OnVariableMotionStart;
			GameEventManager.OnVariableMotionEnd -= OnVariableMotionEnd;
			GameEventManager.OnGameRestart -= OnGameRestart;
		}
	}

	void OnGameRestart(){
		ResetPitch();
	}

	void OnAudioVolumeChange(AudioType type, float volumeRatio){
		// Only changes of this source's own type apply, so music sliders leave sound sources
		// untouched.
		if(type == audioType){
			audio.volume = initialVolume * volumeRatio;
		}
	}

	public void ResetVolume(){
		if(audio){

			if(SoundManager.Instance){
				if(audioType==AudioType.Sound){
					audio.volume = initialVolume * SoundManager.Instance.volumeSound;
				}
				else{
					audio.volume = initialVolume * SoundManager.Instance.volumeMusic;
				}
			}
			else{
				audio.volume = initialVolume;
			}
		}
	}

	public void ResetPitch(){
		if(audio){

			audio.pitch = initialPitch;
		}
	}

	void OnVariableMotionStart(){
		if(audio && audioType == AudioType.Sound){
			// Only Sound sources change pitch; Music keeps its pitch through variable motion until
			// ResetPitch restores the Awake value.
			audio.pitch = Tweakables.speedMotionSoundPitch;
		}

	}

	void OnVariableMotionEnd(){
		ResetPitch();
	}
}
