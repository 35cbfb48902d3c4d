/*
 * Forwards each new super move multiplier to the sibling AudioThresholdEvent whenever turtle power
 * is available. When that component is absent nothing happens. The handler is added in Start and
 * removed in OnDestroy.
 */
using UnityEngine;

public class AudioSuperMoveMultiplierChange : MonoBehaviour {
	
	private AudioThresholdEvent audioThresholdEvent;
	
	void Start () {
		
		audioThresholdEvent = GetComponent<AudioThresholdEvent>();
		
		GameEventManager.OnSuperMoveMultiplierChanged += OnSuperMoveMultiplierChanged;
	}
	
	void OnDestroy() {
		GameEventManager.OnSuperMoveMultiplierChanged -= OnSuperMoveMultiplierChanged;
	}
	
	void OnSuperMoveMultiplierChanged(int superMoveMultiplier, int varietyAttackCount) {
		if(SOLRALIOTutosManager.instance.ShouldTurtlePowerBeAvailable() && audioThresholdEvent) {
			audioThresholdEvent.EventForValue(superMoveMultiplier);
		}
	}
}
