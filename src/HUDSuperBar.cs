/*
 * Drives an animated meter that fills toward a target between 0 and maxValue. UpdateValue records
 * the target and starts either a growth or a decrease, and Update then animates in two phases:
 * first a highlight sprite stretches across the gap between the current and target fill, then the
 * fill width slides toward the target while the highlight shrinks. Large increases and reaching
 * full make the meter's parent transform shake, and reaching full also swaps the background,
 * scales and tilts it, launches particles and plays a sound. The portrait component is opened on
 * growth, colorized at full and closed on decrease. Init must run first, because it resets
 * sprites, values and the parent transform.
 */
using UnityEngine;
using System;
using System.Linq;

public class HUDSuperBar : MonoBehaviour {
	
	public UISprite bgSprite;
	public UISprite fullEffectSprite;
	
	public UISprite fillSprite;
	public UISprite fillEffectSprite;
	
	public HUDSuperBarCharacterPortrait characterPortrait;
	
	public HUDParticlesSystem particlesSystem;
	
	/// <summary>
	/// Seconds left in the highlight-stretch phase and in the fill-slide phase. Update runs the
	/// slide only once effectCounter is no longer positive, so the fill does not move until the
	/// highlight has reached its goal. A value of -1 means idle.
	/// </summary>
	private float effectCounter = -1;
	private float increaseCounter = -1;
	
	/// <summary>
	/// Fill width in pixels when the value equals maxValue; every conversion is value * maxLenght /
	/// maxValue, so a value of 0.5 gives 114 px.
	/// </summary>
	private int maxLenght = 228;
	private float maxValue = 1.0f;
	
	private float currentValue = 0.0f;
	private float newValue = 0.0f;
	
	private float increaseStartValue = 0.0f;
	
	/// <summary>
	/// At or below this width the highlight uses the Simple sprite type and a proportionally
	/// smaller left offset; above it the highlight switches to Sliced.
	/// </summary>
	private int fillEffectSimpleToSlicedThreshold = 64;
	
	private int fillEffectLittleHeight = 89;
	
	private int fillEffectBigHeight = 107;
	
	private int fillEffectLeftOffset = -8;
	
	private float effectDuration = 0.2f;
	private float increaseDuration = 0.2f;
	
	/// <summary>
	/// Highlight position and width captured when a stretch starts. Update interpolates from them
	/// toward the goal and overwrites them with the final geometry when the stretch ends.
	/// </summary>
	private float startEffectPosition = 0;
	private int startEffectWidth = 0;
	
	private int fillEffectAdditionnalWidth = 16;
	
	private float scaleDuration = 0.4f;
	private float rotationDuration = 0.2f;
	private Vector3 fullRotation = new Vector3(0.0f, 0.0f, 4.0f);
	private Vector3 fullPosition = new Vector3(0.0f, -22.0f, 0.0f);
	
	private int maxShakeDistance = 7;
	private bool isShaking = false;
	
	/// <summary>
	/// An increase of at least this amount in one call, which is 20% of the bar when maxValue is 1,
	/// starts shaking and uses the taller highlight.
	/// </summary>
	private float shakeThreshold = 0.2f;
	
	private string character;
	
	
	
	/// <summary>
	/// Resets the bar to empty with the normal background and hides the fill and the highlight. It
	/// also resets the parent transform, because an earlier full state can leave it scaled, tilted
	/// or offset by shaking.
	/// </summary>
	public void Init(string characterName)
	{
		character = characterName;
		characterPortrait.Init(character);
		fillSprite.spriteName = GetFillNameForCharacter(character);
		
		
		fullEffectSprite.alpha = 0.0f;
		
		bgSprite.spriteName = "BG_Meter";		
		
		bgSprite.MakePixelPerfect();
		
		fillSprite.width = 0;
		NGUITools.SetActive(fillSprite.gameObject, false);
		
		NGUITools.SetActive(fillEffectSprite.gameObject, false);
		
		currentValue = 0.0f;
		newValue = 0.0f;
		
		isShaking = false;
		
		Transform transformParent = bgSprite.transform.parent;
		transformParent.localScale = Vector3.one;
		transformParent.localRotation = Quaternion.Euler(Vector3.zero);
		transformParent.localPosition = Vector3.zero;
	}
	
	
	
	
	
	public void UpdateValue(float _newValue)
	{
		// A call with the same target as before is ignored, so an animation already in progress is
		// not restarted.
		if (newValue != _newValue)
		{
			newValue = _newValue;
			
			// An equal or higher target counts as growth. For example, going from 0.3 to 0.55 is a
			// difference of 0.25, which is at least 0.2, so the bar shakes.
			if (newValue >= currentValue)
			{
				if (newValue - currentValue >= shakeThreshold)
				{
					isShaking = true;
					fillEffectSprite.height = fillEffectBigHeight;
				}
				else
				{
					fillEffectSprite.height = fillEffectLittleHeight;
				}
				
				if (!characterPortrait.IsOpenOrOpening())
				{
					characterPortrait.OpenCharacter();
				}
				
				// Only a growth that reaches 1.0 starts the full effects. InitGrowth runs after
				// GetFull, so the stretch begins from the current fill.
				if (newValue >= 1.0f)
				{
					GetFull();
					characterPortrait.Colorize();
				}
				
				InitGrowth();
			}
			else
			{
				// On a decrease the shake is cleared and the normal background restored before the
				// fill slides down.
				StopShaking();
				characterPortrait.CloseCharacter();
				InitDecrease();
			}
		}
	}
	
	private void InitGrowth()
	{
		// A fresh zero-width highlight is placed at the right end of the current fill only when no
		// slide is pending or the highlight is hidden. Otherwise the running highlight keeps its
		// geometry and the new stretch continues from it.
		if (increaseCounter <= 0 || !fillEffectSprite.gameObject.activeSelf)
		{
			NGUITools.SetActive(fillEffectSprite.gameObject, true);
			fillEffectSprite.width = 0;
			fillEffectSprite.transform.localPosition = new Vector3(fillSprite.transform.localPosition.x + (fillSprite.width), 0.0f, 0.0f);
		}
		
		startEffectPosition = fillEffectSprite.transform.localPosition.x;
		startEffectWidth = fillEffectSprite.width;
		
		// The slide interpolates from the value at the moment of this call, so a new target set
		// mid-animation continues from wherever the fill currently is.
		increaseStartValue = currentValue;
		effectCounter = effectDuration;
		increaseCounter = increaseDuration;
	}
	
	private void InitDecrease ()
	{
		// Setting effectCounter to 0 skips the stretch phase, so Update goes straight to sliding
		// the fill down. The highlight is reset to Simple and hidden.
		effectCounter = 0;
		
		increaseCounter = increaseDuration;
		increaseStartValue = currentValue;
		
		fillEffectSprite.type = UIBasicSprite.Type.Simple;
		NGUITools.SetActive(fillEffectSprite.gameObject, false);
	}
	
	void Update ()
	{
		if (isShaking)
		{
			// Random.Range with ints excludes the upper bound, so the horizontal offset runs from
			// -7 to 6 and the vertical offset from -7 to -1, which means the shake only moves
			// downward.
			Vector3 newPosition = new Vector3(UnityEngine.Random.Range(-maxShakeDistance, maxShakeDistance), UnityEngine.Random.Range(-maxShakeDistance, 0), 0.0f);
			
			// When full, the shake is centred on fullPosition, 22 px lower than normal.
			if (currentValue >= 1.0f)
			{
				newPosition += fullPosition;
			}
			
			bgSprite.transform.parent.localPosition = newPosition;
		}
		
		if (effectCounter > 0)
		{
			effectCounter -= Time.deltaTime;
			effectCounter = Mathf.Max(0, effectCounter);
			// The ratio falls from 1 to 0 over effectDuration and weights the start geometry in
			// the interpolation.
			float effectCounterRatio = effectCounter / effectDuration;
			
			
			// The goal centre of the highlight is the midpoint between the current and target fill
			// ends. With fill x 0, current 0.25 and target 0.5, it is 0.75 * 228 / 2, truncated to
			// 85.
			int fillAndGoalPosX = (int)(fillSprite.transform.localPosition.x + (newValue + currentValue) * maxLenght / (2.0f * maxValue));
			
			// The goal width is the gap plus 16 px. For 0.25 to 0.5 this is 57 + 16 = 73.
			int endWidth = (int)((newValue - currentValue) * maxLenght / maxValue) + fillEffectAdditionnalWidth;
			
			int width = endWidth + (int)((startEffectWidth - endWidth) * effectCounterRatio);
			int posX = fillAndGoalPosX + (int)((startEffectPosition - fillAndGoalPosX) * effectCounterRatio);
			
			int leftOffset;
			// Narrow highlights get a scaled offset, so a width of 32 gives -8 * 32 / 64 = -4,
			// while any width above 64 gets the full -8.
			if (width <= fillEffectSimpleToSlicedThreshold)
			{
				leftOffset = fillEffectLeftOffset * width / fillEffectSimpleToSlicedThreshold;
			}
			else
			{
				leftOffset = fillEffectLeftOffset;
			}
			posX += leftOffset;
			
			// This compares the previous frame's width, still on the sprite, with the new one, so
			// the switch to Sliced happens only when the width crosses the threshold upward.
			if (fillEffectSprite.width <= fillEffectSimpleToSlicedThreshold && width > fillEffectSimpleToSlicedThreshold)
			{
				fillEffectSprite.type = UIBasicSprite.Type.Sliced;
			}
			
			fillEffectSprite.width = width;
			fillEffectSprite.transform.localPosition = new Vector3(posX, 0.0f, 0.0f);
			
			// When the stretch ends, the stored start values are set to the final geometry.
			if (effectCounter <= 0)
			{
				startEffectWidth = width;
				startEffectPosition = posX;
			}
		}
		else if (increaseCounter > 0)
		{
			increaseCounter -= Time.deltaTime;
			increaseCounter = Mathf.Max(0, increaseCounter);
			
			float increaseCounterRatio = increaseCounter / increaseDuration;
			
			if (!fillSprite.gameObject.activeSelf)
			{
				NGUITools.SetActive(fillSprite.gameObject, true);
			}
			
			// currentValue moves linearly from increaseStartValue to newValue as the ratio falls
			// from 1 to 0.
			currentValue = newValue + increaseCounterRatio * (increaseStartValue - newValue);
			
			fillSprite.width = (int)(currentValue * maxLenght / maxValue);
			
			// An empty bar hides the fill sprite again.
			if (currentValue <= 0)
			{
				NGUITools.SetActive(fillSprite.gameObject, false);
			}
			
			if (fillEffectSprite.gameObject.activeSelf)
			{				
				// While the fill slides, the highlight stays centred between the fill end and the
				// target. Its width shrinks to the remaining gap, and its extra 16 px fades to
				// zero along with the ratio.
				int fillAndGoalPosX = (int)(fillSprite.transform.localPosition.x + (newValue + currentValue) * maxLenght / (2.0f * maxValue));
				
				int width = (int)((newValue - currentValue) * maxLenght / maxValue + fillEffectAdditionnalWidth * increaseCounterRatio);
				
				int leftOffset;
				if (width <= fillEffectSimpleToSlicedThreshold)
				{
					leftOffset = fillEffectLeftOffset * width / fillEffectSimpleToSlicedThreshold;
				}
				else
				{
					leftOffset = fillEffectLeftOffset;
				}
				fillAndGoalPosX += leftOffset;
				
				fillEffectSprite.width = width;
				fillEffectSprite.transform.localPosition = new Vector3(fillAndGoalPosX, 0.0f, 0.0f);
				
				if (fillEffectSprite.width > fillEffectSimpleToSlicedThreshold && width <= fillEffectSimpleToSlicedThreshold)
				{
					fillEffectSprite.type = UIBasicSprite.Type.Simple;
				}
				
				// When the slide ends, shaking stops unless the bar is full, so a full bar keeps
				// shaking until a decrease. The highlight is then hidden.
				if (increaseCounter <= 0)
				{
					if (isShaking && currentValue < 1.0f)
					{
						StopShaking();
					}
					NGUITools.SetActive(fillEffectSprite.gameObject, false);
				}
			}
		}
	}
	
	/// <summary>
	/// Flashes the full effect and sets the background to 3x scale with a 4 degree tilt. The scale
	/// tweens back over 0.4 s while the flash fades over 0.2 s, and the tilt remains until
	/// StopShaking tweens it away.
	/// </summary>
	private void GetFull()
	{
		// bg
		fullEffectSprite.alpha = 1.0f;
		
		bgSprite.spriteName = "BG_Full_Meter";		
		
		bgSprite.MakePixelPerfect();
		
		Transform transformParent = bgSprite.transform.parent;
		transformParent.localScale = Vector3.one * 3.0f;
		transformParent.localRotation = Quaternion.Euler(fullRotation);
		TweenAlpha.Begin(fullEffectSprite.gameObject, rotationDuration, 0.0f);
		TweenScale.Begin(transformParent.gameObject, scaleDuration, Vector3.one);
		
		isShaking = true;
		
		particlesSystem.Launch();
		
		SoundManager.TriggerMenuSound( SoundManager.MenuSoundEvent.TurtlePowerBarFill);
	}
	
	
	
	/// <summary>
	/// Re-centres the parent, tweens its rotation back to zero and restores the normal background.
	/// It is called on every decrease and when a growth ends below full.
	/// </summary>
	private void StopShaking()
	{
		isShaking = false;
		bgSprite.transform.parent.localPosition = Vector3.zero;
		TweenRotation.Begin(bgSprite.transform.parent.gameObject, rotationDuration, Quaternion.Euler(Vector3.zero));
		bgSprite.spriteName = "BG_Meter";		
		bgSprite.MakePixelPerfect();
	}
	
	
	
	
	
	/// <summary>
	/// Maps the four known character keys to fill sprite names; any other key falls back to the
	/// same purple fill as "don".
	/// </summary>
	public string GetFillNameForCharacter(string characterName)
	{
		if (characterName.Equals("mick"))
		{
			return "Fill_meter_orange";
		}
		else if (characterName.Equals("raph"))
		{
			return "Fill_meter_red";
		}
		else if (characterName.Equals("don"))
		{
			return "Fill_meter_purple";
		}
		else if (characterName.Equals("leo"))
		{
			return "Fill_meter_blue";
		}
		
		return "Fill_meter_purple";
	}
}
