/*
 * Keeps a UISlider among its children in step with one audio channel's volume. On Awake it reads
 * the current volume from SoundManager. While enabled, it listens for volume change events and
 * applies only those for its own channel.
 */
using UnityEngine;

public class VolumeSlider : MonoBehaviour
{
	public VolumeSetter.AudioType audioType;

	// Use this for initialization
	void Awake()
	{
		UpdateValue(audioType, -1);
	}

	private void UpdateValue(VolumeSetter.AudioType type, float newValue = -1)
	{
		if(type == audioType)
		{
			UISlider slider = this.gameObject.GetComponentInChildren<UISlider>();

			// -1 means the stored volume is read instead; when there is no SoundManager instance,
			// the slider shows 1.
			if(newValue == -1)
			{
				if(SoundManager.Instance)
				{
					switch(audioType)
					{
					case VolumeSetter.AudioType.Sound:
						newValue = SoundManager.Instance.volumeSound;
						break;
					case VolumeSetter.AudioType.Music:
						newValue = SoundManager.Instance.volumeMusic;
						break;
					}
				}
				else
				{
					newValue = 1;
				}
			}

			slider.value = newValue;
		}
	}

	void OnEnable()
	{
		GameEventManager.OnAudioVolumeChange += HandleGameEventManagerOnAudioVolumeChange;	
	}

	void HandleGameEventManagerOnAudioVolumeChange (VolumeSetter.AudioType audioType, float volumeRatio)
	{
		UpdateValue(audioType, volumeRatio);
	}

	void OnDisable()
	{
		GameEventManager.OnAudioVolumeChange -= HandleGameEventManagerOnAudioVolumeChange;
	}
	
	public void PlayExampleSFX()
	{
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonReleasedBig);
	}
}
