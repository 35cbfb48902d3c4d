/*
 * Shows the running damage total as a label that fades in, pops in scale on each new value and
 * shakes harder as the value grows. SetValue(-1) fades it out. The combo streak is a plain counter
 * that the menu reads and updates.
 */
using UnityEngine;
using System;

public class TrainDamagesObject : MonoBehaviour {
	public UILabel damagesLabel;
	private UITweener tweener;
	
	private float xShake = 0;
	private float yShake = 0;
	
	public bool debugScore = false;

	
	public int currentComboStreak {
		get;
		set;
	}
	
	private int currentValue = -1;
	private bool invisible = true;
	
	private float scaleDuration = 0.1f;
	private float fadeDuration = 0.2f;

	private void OnEnable() {
		damagesLabel.alpha = 0;
		currentValue = 0;
		invisible = true;
		
		currentComboStreak = 0;
	}
	
	public void ResetValues() {
		SetValue(-1);
		currentComboStreak = 0;
	}
	
	public void SetValue(int newValue) {
		if(invisible) {
			Color labelColor = damagesLabel.color;
			TweenColor.Begin(damagesLabel.gameObject, fadeDuration, new Color(labelColor.r, labelColor.g, labelColor.b, 1.0f));
		}
		
		// A new non-negative value jumps the scale to 1.5 + value/50, then tweens it to 1, or to
		// 1.1 above 20. For example, 30 starts at 2.1 and settles at 1.1. Any running scale tween
		// is stopped first.
		if(newValue != currentValue && newValue >= 0) {
			damagesLabel.text = newValue.ToString();
			
			if(newValue >= 0) {
				float scaleMultiplier = 1.5f + (float)newValue / 50.0f;
				base.gameObject.transform.localScale = new Vector3(scaleMultiplier, scaleMultiplier, 1);
	
				if(tweener != null) {
					tweener.enabled = false;
				}
				float scale = 0.0f;
				if(newValue > 20) {
					scale = 0.1f;
				}
				tweener = TweenScale.Begin(base.gameObject, scaleDuration, new Vector3(scale + 1.0f, scale + 1.0f, 1.0f));
			}
			
			currentValue = newValue;
		} else if(newValue == -1) {
			Color labelColor = damagesLabel.color;
			TweenColor.Begin(damagesLabel.gameObject, fadeDuration, new Color(labelColor.r, labelColor.g, labelColor.b, 0.0f));
		}
	}
	
	/// <summary>
	/// Takes a random step from -r to r-1, where r = 2 + value/10. The step is reversed if the
	/// offset would pass 10 in the same direction, then pushed away from zero by about (20 +
	/// value/2)/10; at value 20 a step of 3 becomes 6. Offsets are summed so the label can be moved
	/// back when shaking stops.
	/// </summary>
	private void Update() {
		if(currentValue > 0 && !debugScore) {
			int shakeRange= 2 + (currentValue/10);
			int xStep = UnityEngine.Random.Range(-shakeRange, shakeRange);
			int yStep = UnityEngine.Random.Range(-shakeRange, shakeRange);

			if(Mathf.Abs(xStep + xShake) > 10)
			{
				if ((xShake > 0 && xStep > 0) || (xShake < 0 && xStep < 0))
				{
					xStep = -xStep;
				}
			}
			
			if(Mathf.Abs(yStep + yShake) > 10)
			{
				if ((yShake > 0 && yStep > 0) || (yShake < 0 && yStep < 0))
				{
					yStep = -yStep;
				}
			}

			if(xStep != 0)
			{
				xStep += Mathf.Abs(xStep) * (20 +currentValue/2) /(10* xStep);
			}
			if (yStep != 0)
			{
				yStep += Mathf.Abs(yStep) * (20 +currentValue/2) /(10* yStep);
			}

			Vector3 currentPosition = base.gameObject.transform.localPosition;
			base.gameObject.transform.localPosition = new Vector3(currentPosition.x + xStep, currentPosition.y + yStep, 0);
			xShake += xStep;
			yShake += yStep;
		} else if(xShake != 0 || yShake != 0) {
			Vector3 currentPosition = base.gameObject.transform.localPosition;
			base.gameObject.transform.localPosition = new Vector3(currentPosition.x - xShake, currentPosition.y - yShake, 0);
			xShake = 0;
			yShake = 0;
		}
	}
}
