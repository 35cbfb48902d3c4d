/*
 * Plays this object's AudioSource when a combo streak that had reached comboStreakThreshold falls
 * back to zero while score and streak are shown; e.g. with threshold 10, a drop from 12 to 0 plays
 * it, but a drop from 9 to 0 does not.
 */
using System;
using UnityEngine;

[AddComponentMenu("Arena/Audio/Combo Streak Break Event")]
[System.Serializable]
public class AudioComboStreakBreak : MonoBehaviour {
	public int comboStreakThreshold = 10;
	private int previousCombosStreak {get; set;}

	void Start () {
		previousCombosStreak = 0;

        GameEventManager.OnComboStreakChanged += OnComboStreakChanged;
	}

	void OnDestroy() {
        GameEventManager.OnComboStreakChanged -= OnComboStreakChanged;
	}

	void OnComboStreakChanged(int comboStreak) {
		if(previousCombosStreak >= comboStreakThreshold) {
			if(comboStreak == 0 && SOLRALIOTutosManager.instance.ShouldScoreAndComboStreakBeDisplayed()) {
                SoundManager.PlaySoundOnAudioSource(this.audio);
			}
		}
		previousCombosStreak = comboStreak;
	}
}
