/*
 * Drives an HP bar that animates toward new values: a drop flashes a white overlay and shakes the
 * bar a few times, then eases down, while a gain fills up linearly over a longer regen time,
 * blinking as it goes. Values above maxValue wrap onto a second "double" fill sprite whose width
 * shows the remainder past a whole bar. Init must run first, since it sizes the background and
 * computes maxLenght, which every width calculation uses. UpdateValue sets the target and picks
 * the mode. Update steps the animation each frame and pushes the interpolated currentValue into
 * UpdateBarWithValue.
 */
using System;
using UnityEngine;

public class HUDHpBar : MonoBehaviour
{
	public UISprite bgLeftSprite;
	public UISprite bgMiddleSprite;
	public UISprite bgRightSprite;
	
	public UISprite lifeFillSprite;
	public UISprite lifeFillWhiteSprite;
	public UISprite doubleLifeFillSprite;
	public UISprite doubleLifeFillWhiteSprite;
	
	public bool initialized = false;
	private int maxValue;
	private int maxLenght;

	private int currentValue;
	private int newValue;
	
	private int decreaseStartValue;
	
	private float decreaseCounter = -1.0f;
	private int remainingBlinks = -1;
	private float blinkCounter = -1.0f;
	
	/// <summary>
	/// Pixels of fill hidden under each background end cap, so the fill is longer than the middle
	/// piece.
	/// </summary>
	private int fillSpaceIncludedInBgExtremity = 41;
	private int overlapBgWidth = 1;
	
	private float decreaseDuration = 0.3f;
	private float regenDuration = 2.5f;
	private int hitBlinkAmount = 3;
	private float blinkFrameDuration = 0.08f;
	
	private int maxShakeDistance = 15;
	
	private int defaultMaxLenght = 930;
	private int defaultMaxValue = Tweakables.defaultHpBarLenght;
	
	// Use this for initialization
	public void Init (int initValue) 
	{
		maxValue = defaultMaxValue;
		
		// adapt to dimensions
		int totalWidth = defaultMaxLenght;
		// The middle piece is the total minus both caps plus the overlap at each join. For
		// example, caps of 100 give 930 - 200 + 2 = 732.
		int fillWidth = totalWidth - bgLeftSprite.width - bgRightSprite.width + 2*overlapBgWidth;
		bgMiddleSprite.width = fillWidth;
		// The right cap starts where the middle ends, pulled back by the overlap on both joins.
		bgRightSprite.transform.localPosition = new Vector3(bgLeftSprite.width + fillWidth - 2*overlapBgWidth, 0, 0);
		// Continuing the example, the fill length is 732 + 82 - 2 = 812, because it also runs
		// under both caps.
		maxLenght = fillWidth + 2*fillSpaceIncludedInBgExtremity - 2*overlapBgWidth;
		
		currentValue = initValue;
		newValue = currentValue;
		
		// Initial values
		NGUITools.SetActive (lifeFillSprite.gameObject, true);
		NGUITools.SetActive (doubleLifeFillSprite.gameObject, true);
		lifeFillSprite.width = maxLenght;
		doubleLifeFillSprite.width = maxLenght;
		// Both fills are switched on first; UpdateBarWithValue then hides the double sprite if it
		// is unused and sizes the main one.
		UpdateBarWithValue(true, currentValue);
		
		NGUITools.SetActive (lifeFillWhiteSprite.gameObject, false);
		NGUITools.SetActive (doubleLifeFillWhiteSprite.gameObject, false);
		
		initialized = true;
	}
	
	public void UpdateValue(int _newValue)
	{
		// Repeating the same target is ignored, so a running animation is not restarted.
		if (newValue != _newValue)
		{
			newValue = _newValue;
			// Sizes the white overlay to the value before the change and hides it, resetting any
			// blink in progress.
			UpdateBarWithValue(false, currentValue);
			NGUITools.SetActive (lifeFillWhiteSprite.gameObject, false);
			NGUITools.SetActive (doubleLifeFillWhiteSprite.gameObject, false);
			blinkCounter = -1;
			
			// Interpolation in Update runs from this snapshot to newValue.
			decreaseStartValue = currentValue;
			
			// An equal or lower target starts the hit blinks, and the drop timer is set only after
			// the last blink. A higher target starts the regen timer at once.
			if (newValue <= currentValue)
				remainingBlinks = hitBlinkAmount;
			else
				decreaseCounter = regenDuration;
		}
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if (currentValue != newValue)
		{
			if (newValue < currentValue)
			{
				// Blink phase: each blink is one on period and one off period of
				// blinkFrameDuration, so three blinks make six toggles before the drop begins.
				if (remainingBlinks > 0)
				{
					if(blinkCounter < 0)
					{
						// Activation
						if(!lifeFillWhiteSprite.gameObject.activeSelf)
						{
							NGUITools.SetActive (lifeFillWhiteSprite.gameObject, true);
							if (currentValue > maxValue)
								NGUITools.SetActive (doubleLifeFillWhiteSprite.gameObject, true);
							
							blinkCounter = blinkFrameDuration;
							// Random.Range with ints excludes the maximum, so the shake offset is
							// -15 to 14 on each axis while the overlay is on.
							gameObject.transform.localPosition = new Vector3(UnityEngine.Random.Range(-maxShakeDistance, maxShakeDistance),
						                                                 UnityEngine.Random.Range(-maxShakeDistance, maxShakeDistance),
						                                                 0);
						}
						else
						// Deactivation
						{
							gameObject.transform.localPosition = Vector3.zero;
							NGUITools.SetActive (lifeFillWhiteSprite.gameObject, false);
							if (currentValue > maxValue)
								NGUITools.SetActive (doubleLifeFillWhiteSprite.gameObject, false);
							remainingBlinks--;
							if (remainingBlinks > 0)
								blinkCounter = blinkFrameDuration;
							else
								decreaseCounter = decreaseDuration;
						}
					}
					else 
					{
						blinkCounter -= Time.deltaTime;
					}
				}
				else
				{
					// Ease-out drop: with r = counter / 0.3, progress is 1 - r². Halfway through
					// the time (r = 0.5), the bar has already covered 75% of the distance.
					decreaseCounter -= Time.deltaTime;
					if (decreaseCounter <= 0)
						currentValue = newValue;
					else
					{
						float decreaseRate = decreaseCounter/decreaseDuration;
						decreaseRate = decreaseRate*decreaseRate;
						decreaseRate = 1 - decreaseRate;
						// The int cast truncates, so intermediate values lag slightly toward the
						// start. When the timer runs out, the value snaps to newValue.
						currentValue = decreaseStartValue + (int) ((newValue - decreaseStartValue)*decreaseRate);
					}
					UpdateBarWithValue(true, currentValue);
				}
			}
			else
			{
				// Regen uses linear progress over regenDuration, and both the white overlay and
				// the normal fill are resized so they grow together.
				decreaseCounter -= Time.deltaTime;
				if (decreaseCounter <= 0)
					currentValue = newValue;
				else
				{
					float decreaseRate = 1 - decreaseCounter/regenDuration;
					currentValue = decreaseStartValue + (int) ((newValue - decreaseStartValue)*decreaseRate);
				}
				UpdateBarWithValue(false, currentValue);
				UpdateBarWithValue(true, currentValue);
				
				blinkCounter -= Time.deltaTime;
				// Blinks continue every blinkFrameDuration for the whole regen. Once the timer has
				// run out, the activation check below fails, so the overlay is hidden and the bar
				// recentered.
				if(blinkCounter < 0 || decreaseCounter <= 0)
				{
					// Activation
					if(!lifeFillWhiteSprite.gameObject.activeSelf && decreaseCounter > 0)
					{
						NGUITools.SetActive (lifeFillWhiteSprite.gameObject, true);
						if (currentValue > maxValue)
							NGUITools.SetActive (doubleLifeFillWhiteSprite.gameObject, true);
						
						blinkCounter = blinkFrameDuration;
						gameObject.transform.localPosition = new Vector3(UnityEngine.Random.Range(-maxShakeDistance, maxShakeDistance),
						                                                 UnityEngine.Random.Range(-maxShakeDistance, maxShakeDistance),
						                                                 0);
					}
					// Deactivation
					else
					{
						gameObject.transform.localPosition = Vector3.zero;
						NGUITools.SetActive (lifeFillWhiteSprite.gameObject, false);
						if (currentValue > maxValue)
							NGUITools.SetActive (doubleLifeFillWhiteSprite.gameObject, false);
						blinkCounter = blinkFrameDuration;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// With integer division, doubling is true when the count of whole bars (value / maxValue) is
	/// even, so the two fill sprites swap roles at each multiple. If maxValue were 100, a value of
	/// 150 gives 1 (odd): the normal fill is full and the double sprite shows 50%. A value of 250
	/// gives 2 (even): the double fill is full and the normal sprite shows the 50% on top. The
	/// depths below always put the sprite holding the remainder in front of the full one.
	/// </summary>
	private void UpdateBarWithValue (bool normalBar, int value)
	{
		UISprite mainSprite, doubleSprite;
		bool doubling = false;
		if (value > maxValue)
			doubling = ((value / maxValue) % 2 == 0);
		
		if (normalBar)
		{
			// Retrieving sprites that will be used for setting fill amount
			mainSprite = doubling ? doubleLifeFillSprite : lifeFillSprite;
			doubleSprite = doubling ? lifeFillSprite : doubleLifeFillSprite;
		}
		else
		{
			// Idem for 'white', blinking overlay bar
			mainSprite = doubling ? doubleLifeFillWhiteSprite : lifeFillWhiteSprite;
			doubleSprite = doubling ? lifeFillWhiteSprite : doubleLifeFillWhiteSprite;
		}
		
		// Updating the depth so that the main sprite is in front
		if (doubling)
		{
			lifeFillSprite.depth = 12;
			lifeFillWhiteSprite.depth = 13;
			doubleLifeFillSprite.depth = 10;
			doubleLifeFillWhiteSprite.depth = 11;
		}
		else
		{
			lifeFillSprite.depth = 10;
			lifeFillWhiteSprite.depth = 11;
			doubleLifeFillSprite.depth = 12;
			doubleLifeFillWhiteSprite.depth = 13;
		}
		
		// Setting the sprites
		if (normalBar && value <= 0)
			NGUITools.SetActive(mainSprite.gameObject, false);
		else
		{
			if (normalBar && !lifeFillSprite.gameObject.activeSelf)
				NGUITools.SetActive(lifeFillSprite.gameObject, true);
			if (value > maxValue)
			{
				if (!doubleSprite.gameObject.activeSelf)
					NGUITools.SetActive(doubleSprite.gameObject, true);
				
				mainSprite.width = maxLenght;
				// Multiplying before dividing keeps integer precision. For example, 150 out of 100
				// over a length of 812 gives 812 * 50 / 100 = 406.
				doubleSprite.width = (maxLenght * (value % maxValue)) / maxValue;
			}
			else
			{
				// If there is doubling and the current value has gone below the max value, we are obliged to turn the doubling overlay off
				if (doubleSprite.gameObject.activeSelf)
					NGUITools.SetActive(doubleSprite.gameObject, false);
				
				// For example, 37 out of 100 over 812 gives 30044 / 100 = 300.
				mainSprite.width = (maxLenght * value)/maxValue;
			}
		}
	}
}
