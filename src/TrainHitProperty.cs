/*
 * One hit-property label. Show slides it in from 50 units right of x = 0 while shrinking from 1.8x
 * and fading in over 0.1 s; Hide fades it and slides it back out.
 */
using UnityEngine;

public class TrainHitProperty : MonoBehaviour {
	public UILabel propertyLabel;
	
	private bool isVisible = false;
	
	private float scaleDuration = 0.1f;
	private float offset = 50f;

	private void OnEnable() {
		propertyLabel.alpha = 0.0f;
	}
	
	public void Show(string property) {
		propertyLabel.text = property;
		float scaleMultiplier = 1.8f;
		
		base.gameObject.transform.localScale = new Vector3(scaleMultiplier, scaleMultiplier, 1);
		TweenScale.Begin(this.gameObject, scaleDuration, new Vector3(1, 1, 1));
		
		Vector3 finalPosition = this.gameObject.transform.localPosition;
		finalPosition.x = 0;
		base.gameObject.transform.localPosition = finalPosition + new Vector3(offset, 0, 0);
		
		TweenPosition.Begin(this.gameObject, scaleDuration, finalPosition);
		TweenAlpha.Begin(propertyLabel.gameObject, scaleDuration, 1);
		
		isVisible = true;
	}
	
	public void Hide() {
		// Ignored while hidden, so repeated resets do not restart the tweens.
		if(!isVisible) {
			return;
		}
		
		TweenAlpha.Begin(propertyLabel.gameObject, scaleDuration, 0);
		Vector3 finalPosition = this.gameObject.transform.localPosition;
		finalPosition.x = offset;
		TweenPosition.Begin(this.gameObject, scaleDuration, finalPosition);
		
		isVisible = false;
	}
	
	private void Update() {
	}
}
