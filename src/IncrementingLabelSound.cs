/*
 * Plays a menu sound when the IncrementingLabel on the same GameObject changes. A sound plays only
 * when the value has moved at least delayBetweenTwoSounds since the last sound, so a fast count
 * does not sound on every step. soundType picks which SoundManager menu event fires.
 */
using UnityEngine;

[AddComponentMenu("Arena/Audio/Incrementing Label Sound")]
public class IncrementingLabelSound : MonoBehaviour {

	public enum EIncrementingLabelType{
		ScoreBase,
		ScoreTotal,
		ScoreCoins,
		ScorePaddos
	}

	public EIncrementingLabelType soundType;
	IncrementingLabel linkedLabel;
	/// <summary>
	/// This is a value distance, not a time. With 10 and a label counting up by 1 from 0, sounds
	/// play at 0, 10, 20 and so on.
	/// </summary>
	public int delayBetweenTwoSounds = 10;
	/// <summary>
	/// Starts far below zero, so the first change of a non-negative label plays with the default
	/// distance.
	/// </summary>
	long lastValue = -100000;
	
	// Use this for initialization
	void Start () {
		linkedLabel = GetComponent<IncrementingLabel>();

		if(linkedLabel){
			linkedLabel.labelDidChange+=OnLabelDidChange;
		}
		else{
			Debug.LogWarning("Missing IncrementingLabel component for use with IncrementingLabelSound");
		}
	}

	void OnDestroy(){
		if(linkedLabel){
			linkedLabel.labelDidChange -= OnLabelDidChange;
		}
	}

	void OnLabelDidChange()
	{
		if(Mathf.Abs(linkedLabel.GetCurrentValue() - lastValue ) >= delayBetweenTwoSounds)
		{
			lastValue = linkedLabel.GetCurrentValue();

			// lastValue is already updated before this check, so with no SoundManager the step
			// passes silently.
			if(SoundManager.Instance){
				if(soundType == EIncrementingLabelType.ScoreBase){
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ScoreIncrement);
				}
				else if(soundType == EIncrementingLabelType.ScoreCoins){
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.CoinsIncrement);
				}
				else if(soundType == EIncrementingLabelType.ScorePaddos){
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.WinPaddos);
				}
				else if(soundType == EIncrementingLabelType.ScoreTotal){
					SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ScoreTotalIncrement);
				}
			}
		}
	}
}
