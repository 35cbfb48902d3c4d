/*
 * Listens for combo streak changes and, when the streak rises, asks the sibling
 * AudioThresholdEvent to fire for every threshold level crossed since the last value. Without that
 * component, or while score and streak are hidden, nothing fires.
 */
using UnityEngine;

public class AudioComboStreakChange : MonoBehaviour {
	private int previousCombosStreak {get; set;}

	private AudioThresholdEvent audioThresholdEvent;
	
	void Start () {

		audioThresholdEvent = GetComponent<AudioThresholdEvent>();
		if((audioThresholdEvent) && audioThresholdEvent.UseLastClipForHigherValues) {
			Logger.LogWarning( Logger.Mask_Sound, "UseLastClipForHigherValues not implemented for AudioComboStreakChange" );
		}

		previousCombosStreak = 0;

        GameEventManager.OnComboStreakChanged += OnComboStreakChanged;
	}
	
	void OnDestroy() {
        GameEventManager.OnComboStreakChanged -= OnComboStreakChanged;
	}
	
	void OnComboStreakChanged(int comboStreak) {
		if(comboStreak > 0 && SOLRALIOTutosManager.instance.ShouldScoreAndComboStreakBeDisplayed() && audioThresholdEvent) {
				int change = comboStreak - previousCombosStreak;
				if(change > 0) {
					for(int i=0;i<audioThresholdEvent.thresholdLevels.Length;i++) {
						int thresholdLevel = audioThresholdEvent.thresholdLevels[i];
						// Each level in (previous, current] fires once, so a jump from 3 to 12
						// with levels 5, 10 and 20 fires 5 and 10.
						if((previousCombosStreak < thresholdLevel) && (comboStreak >= thresholdLevel) ) {
							audioThresholdEvent.EventForValue(thresholdLevel);
						}
					}
				}
		}
		// This is updated even when nothing fired, so growth while the streak is hidden does not
		// fire later.
		previousCombosStreak = comboStreak;
	}
}
