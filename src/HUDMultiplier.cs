/*
 * Shows a combo multiplier of up to four digits followed by an x glyph, animating each change with
 * one of several transitions. SetValue only records a target. Update starts a transition when none
 * is playing and picks the style: crossing a multiple of 50 gives a bounce fall, crossing a
 * multiple of 10 gives a white scale, and anything else slides. It then commits currentValue
 * immediately. isPlayingTransition blocks new transitions until the animation hooked to slot 0,
 * the ones digit, calls back, so rapid changes collapse into the latest value. GetChar slot 4 is
 * the x glyph, and each digit slot has a Bis copy used for the outgoing digit or a white flash.
 * Every frame, visible glyphs jitter on their parents.
 */
using System;
using UnityEngine;

public class HUDMultiplier : MonoBehaviour
{
	/// <summary>
	/// Remove fades a glyph out downward; it is used for slots beyond the new length and for
	/// clearing everything when the value drops to zero or below.
	/// </summary>
	private enum ETransitionStyle
	{
		Pop = 0,
		Slide,
		WhiteScale, 
		BounceFall,
		Remove,
	}
	
	public UISprite charX;
	public UISprite char1;
	public UISprite char2;
	public UISprite char3;
	public UISprite char4;
	
	public UISprite char1Bis;
	public UISprite char2Bis;
	public UISprite char3Bis;
	public UISprite char4Bis;
	
	public HUDParticlesSystem particlesSystem;
	
	private int currentValue = 0;
	private int newValue = 0;
	private bool isPlayingTransition = false;
	private float normalTransitionDuration = 0.1f;
	private float scaleDownDuration = 0.2f;
	private float bounceFirstStepDuration = 0.1f;
	private float bounceSecondStepDuration = 0.15f;
	private float bounceThirdStepDuration = 0.2f;
	private float slideEffectHeight = 70;
	private float standardNumberHeight = 173;
	private float bounceScaleFactor = 0.6f;
	
	private int currentWhiteScaleNumber = -1;
	
	/// <summary>
	/// Where the x sits when all four digit slots are used. With fewer digits, it takes the
	/// transform of the first unused slot instead.
	/// </summary>
	private Vector3 xMaxPosition = new Vector3(-240, -10, 0);
	private Vector3 xMaxRotation = Vector3.zero;
	
	// Use this for initialization
	private void Start ()
	{
		// Every glyph starts transparent; alpha > 0 serves throughout as the "is visible" test.
		for( int i = 0; i < 4; ++i )
		{
			GetChar(i).alpha = 0;
			GetCharBis(i).alpha = 0;
		}
		charX.alpha = 0;
	}
	
	public void SetValue(int _newValue)
	{
		if (_newValue != currentValue)
		{
			// A value above the tweakable maximum is logged and dropped, leaving the previous
			// target in place.
			if (_newValue > Tweakables.maxMultiplierValue)
				Debug.Log("Error: multiplier greater than 999.");
			else
				newValue = _newValue;
		}
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if (newValue != currentValue && !isPlayingTransition)
		{
			if (newValue > 0)
			{
				// Integer division detects crossing a band. From 48 to 52, 52/50 = 1 > 0, giving
				// BounceFall. From 18 to 21, 21/10 = 2 > 1, giving WhiteScale. From 21 to 23, the
				// result is Slide. A decrease can never give BounceFall or WhiteScale because the
				// quotients cannot grow.
				ETransitionStyle style = (newValue / 50 > currentValue / 50)
				                              ? ETransitionStyle.BounceFall
				                              : ((newValue / 10 > currentValue / 10)
				                                 ? ETransitionStyle.WhiteScale
				                                 : ETransitionStyle.Slide);
				
				string numberString = newValue.ToString();
				int length = numberString.Length;
				
				// Displaying each character
				for (int i = length-1; i >= 0; --i)
					DisplayNewValue(numberString[length-1-i].ToString(), i, style);
				
				// Removing the higher digits left from a longer value
				for (int i = length; i < 4; ++i)
					DisplayNewValue(string.Empty, i, ETransitionStyle.Remove);
				
				// Adapting the X
				Vector3 targetPosition = xMaxPosition;
				Vector3 targetRotation = xMaxRotation;
				
				if( length < 4 )
				{
					// The grandparent transform of the first unused slot is where the x should go.
					Transform target = GetChar(length).transform.parent.parent;
					targetPosition = target.localPosition;
					targetRotation = target.localRotation.eulerAngles;
				}
				
				// An x that is already visible tweens to its new place. A hidden x is snapped
				// there and then faded in by sliding slot 4.
				if (charX.alpha > 0)
				{
					if (!charX.transform.parent.parent.localPosition.Equals(targetPosition))
					{
						UITweener tweener = TweenPosition.Begin(charX.transform.parent.parent.gameObject, normalTransitionDuration, targetPosition);
						tweener.method = UITweener.Method.EaseInOut;
						tweener = TweenRotation.Begin(charX.transform.parent.parent.gameObject, normalTransitionDuration, Quaternion.Euler(targetRotation));
						tweener.method = UITweener.Method.EaseInOut;
					}
				}
				else
				{
					charX.transform.parent.parent.localPosition = targetPosition;
					charX.transform.parent.parent.localRotation = Quaternion.Euler(targetRotation);
					DisplayNewValue(string.Empty, 4, ETransitionStyle.Slide);
				}
			}
			else
			{
				// Empty the char characters
				for(int i = 0; i <= 4; ++i)
					DisplayNewValue(string.Empty, i, ETransitionStyle.Remove);
			}
			currentValue = newValue;
		}
		
		// Pure graphic effects - shaking
		for( int i = 0; i <= 4; ++i )
		{
			UISprite curIcon = GetChar(i);
			if (curIcon.alpha > 0)
			{
				int shakingDistance = 7;
				int x = UnityEngine.Random.Range(-shakingDistance,shakingDistance);
				int y = UnityEngine.Random.Range(-shakingDistance,shakingDistance);
				curIcon.transform.parent.localPosition = new Vector3(x, y, 0);
			}
		}
	}
	
	private void DisplayNewValue(string value, int characterNumber, ETransitionStyle style)
	{
		// Slot 4 with Slide is the x fade-in, which must still run while a white scale holds the
		// digit slots.
		bool mustMovesChar = characterNumber == 4 && style == ETransitionStyle.Slide;
		
		// Allow only one white scale animation at a time.
		if (style == ETransitionStyle.WhiteScale && currentWhiteScaleNumber < 0)
		{
			isPlayingTransition = true;
			currentWhiteScaleNumber = characterNumber;
			UpdateWhiteScale(true);
			return;
		}
		else if (currentWhiteScaleNumber >= 0  && !mustMovesChar)
			return;
		
		bool firstChar = characterNumber == 0;
		
		UISprite icon = GetChar(characterNumber);
		UISprite iconBis = GetCharBis(characterNumber);
		
		switch (style)
		{
			case ETransitionStyle.Slide:
				
				// Fix position of "bis" character that was made visible as a swap but must not be
				if (iconBis != null && icon.alpha > 0)
				{
					iconBis.alpha = 1;
					iconBis.spriteName = icon.spriteName;
					iconBis.transform.localPosition = icon.transform.localPosition;
					iconBis.transform.localRotation = icon.transform.localRotation;
					iconBis.MakePixelPerfect();
					
					TweenAlpha.Begin(iconBis.gameObject, normalTransitionDuration, 0);
					TweenPosition.Begin(iconBis.gameObject, normalTransitionDuration, new Vector3(0, -slideEffectHeight, 0));
				}
				
				icon.alpha = 0;
				// An empty value keeps the current sprite, which is how the x glyph slides in.
				if(!String.IsNullOrEmpty(value))
				{
					icon.spriteName = value;
					icon.MakePixelPerfect();
				}
				icon.transform.localPosition = new Vector3(0, slideEffectHeight, 0);
				
				TweenAlpha.Begin(icon.gameObject, normalTransitionDuration, 1);
				UITweener animComponent = TweenPosition.Begin(icon.gameObject, normalTransitionDuration, Vector3.zero);
				
				// Only the ones digit's tween releases the transition lock; the x slide never
				// takes it.
				if (firstChar && !mustMovesChar)
				{
					isPlayingTransition = true;
					EventDelegate.Add(animComponent.onFinished, OnCurrentAnimationEnded, true);
				}
				break;
			
			case ETransitionStyle.Remove:
				
				// A hidden slot needs nothing. A removal on a visible slot 0 holds the lock until
				// its fade ends.
				if (icon.alpha > 0)
				{
					TweenAlpha.Begin(icon.gameObject, normalTransitionDuration, 0);
					UITweener anim = TweenPosition.Begin(icon.gameObject, normalTransitionDuration, new Vector3(0, -slideEffectHeight, 0));
					
					if (firstChar)
					{
						isPlayingTransition = true;
						EventDelegate.Add(anim.onFinished, OnCurrentAnimationEnded, true);
					}
				}
				break;
			
			case ETransitionStyle.BounceFall:
				
				// The old glyph moves onto the Bis copy and is squashed vertically. The new glyph
				// drops from one number height up, squashed to 30%, tilted between -15 and 14
				// degrees, and lands at 60% of that height.
				if (icon.alpha > 0)
				{
					iconBis.alpha = 1;
					iconBis.spriteName = icon.spriteName;
					iconBis.transform.localPosition = icon.transform.localPosition;
					iconBis.transform.localRotation = icon.transform.localRotation;
					iconBis.MakePixelPerfect();
					TweenScale.Begin(iconBis.gameObject, bounceFirstStepDuration, new Vector3(1, bounceScaleFactor,1));
				}
				
				icon.alpha = 0;
				icon.spriteName = value;
				icon.MakePixelPerfect();
				icon.transform.localPosition = new Vector3(0, standardNumberHeight, 0);
				icon.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(-15,15)));
				
				TweenAlpha.Begin(icon.gameObject, bounceFirstStepDuration, 1);
				TweenScale.Begin(icon.gameObject, bounceFirstStepDuration, new Vector3(1, 0.3f, 1));
				TweenRotation.Begin(icon.gameObject, bounceFirstStepDuration, Quaternion.Euler(Vector3.zero));
				
				UITweener anim2 = TweenPosition.Begin(icon.gameObject, bounceFirstStepDuration, new Vector3(0, standardNumberHeight*bounceScaleFactor, 0));
				if (firstChar)
				{
					isPlayingTransition = true;
					// Chain: OnBounceFirstStepEnd, then OnBounceSecondStepEnd, which finally
					// clears the lock. Slot 0 owns the chain.
					EventDelegate.Add(anim2.onFinished, OnBounceFirstStepEnd, true);
					// We play the particle effect
					particlesSystem.transform.localPosition = new Vector3((charX.transform.parent.parent.localPosition.x + char1.transform.parent.parent.localPosition.x)/2, particlesSystem.transform.localPosition.y, 0);
					particlesSystem.Launch();
				}
				break;
		}
	}
	
	public void OnCurrentAnimationEnded()
	{
		isPlayingTransition = false;
	}
	
	/// <summary>
	/// One link of the white-scale chain for slot currentWhiteScaleNumber. The glyph's parent
	/// starts at twice the scale and shrinks back over scaleDownDuration, while a "_white" copy
	/// fades out over normalTransitionDuration. The first call reads digits from newValue because
	/// currentValue is committed only after DisplayNewValue returns; later links read currentValue.
	/// Each fade triggers OnAlphaCharEnd for the next lower slot, and at slot 0 the scale tween
	/// releases the lock instead.
	/// </summary>
	private void UpdateWhiteScale(bool firstChar = false)
	{
		string curValue = firstChar ? newValue.ToString() : currentValue.ToString();
		string iconName = curValue[curValue.Length-1-currentWhiteScaleNumber].ToString();
		
		UISprite icon = GetChar(currentWhiteScaleNumber);
		UISprite iconBis = GetCharBis(currentWhiteScaleNumber);
		
		icon.alpha = 1;
		icon.spriteName = iconName;
		icon.MakePixelPerfect();
		icon.transform.localPosition = Vector3.zero;
		
		iconBis.alpha = 1;
		iconBis.spriteName = iconName + "_white";
		iconBis.transform.localPosition = Vector3.zero;
		iconBis.transform.localRotation = icon.transform.localRotation;
		iconBis.MakePixelPerfect();
		
		bool finalStep = currentWhiteScaleNumber == 0;
		
		// Scale (the parent so that it is also scaled while preserving the scalling values Tweening of rotation on the parent).
		icon.transform.parent.localScale = Vector3.one*2;
		UITweener animComponent = TweenScale.Begin(icon.transform.parent.gameObject,scaleDownDuration, Vector3.one);
		animComponent.method = UITweener.Method.EaseIn;
		if (finalStep)
		{
			// Drops the counter to -1 now, so DisplayNewValue stops skipping as soon as this last
			// link has started.
			currentWhiteScaleNumber--;
			EventDelegate.Add(animComponent.onFinished, OnCurrentAnimationEnded, true);
		}
		
		// Alpha
		animComponent = TweenAlpha.Begin(iconBis.gameObject, normalTransitionDuration, 0);
		if (!finalStep)
			EventDelegate.Add(animComponent.onFinished, OnAlphaCharEnd, true);
	}
	
	public void OnAlphaCharEnd()
	{
		currentWhiteScaleNumber--;
		UpdateWhiteScale(false);
	}
	
	/// <summary>
	/// Second bounce step for every visible digit: the glyph rises to 110% of the number height and
	/// returns to normal scale. Meanwhile its Bis copy jumps just below the slot and slides down a
	/// full height over both remaining steps. Only the first visible slot's tween schedules the
	/// third step, so that step runs once.
	/// </summary>
	public void OnBounceFirstStepEnd()
	{
		bool firstDone = false;
		for( int i = 0; i < 4; ++i )
		{
			UISprite icon = GetChar(i);
			UISprite iconBis = GetCharBis(i);
			if (icon.alpha > 0)
			{
				// Play the second step
				if (iconBis.alpha > 0)
				{
					// Move the char Bis a little and scale it back to normal
					iconBis.transform.localScale = Vector3.one;
					// 173 * (1 - 0.6) puts the copy about 69 units below the slot.
					iconBis.transform.localPosition = new Vector3(0, -standardNumberHeight*(1f-bounceScaleFactor), 0);
					iconBis.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(-15,15)));
					// Move it to it's final position
					TweenPosition.Begin(iconBis.gameObject, bounceSecondStepDuration + bounceThirdStepDuration, new Vector3(0, -standardNumberHeight, 0));
				}
				
				// Play the second step
				UITweener animComponent = TweenPosition.Begin(icon.gameObject, bounceSecondStepDuration, new Vector3(0, standardNumberHeight*1.1f, 0));
				animComponent.method = UITweener.Method.EaseOut;
				animComponent = TweenScale.Begin(icon.gameObject, bounceSecondStepDuration, Vector3.one);
				animComponent.method = UITweener.Method.EaseOut;
				
				if (!firstDone)
				{
					EventDelegate.Add(animComponent.onFinished, OnBounceSecondStepEnd, true);
					firstDone = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Third step: digits settle back to rest, Bis copies fade out, and a single tween releases the
	/// transition lock.
	/// </summary>
	public void OnBounceSecondStepEnd()
	{
		bool firstDone = false;
		for( int i = 0; i < 4; ++i )
		{
			UISprite icon = GetChar(i);
			UISprite iconBis = GetCharBis(i);
			if (icon.alpha > 0)
			{
				if (iconBis.alpha > 0)
				{
					// Final step for the Bis : fade out
					TweenAlpha.Begin(iconBis.gameObject, bounceThirdStepDuration, 0);
				}
				
				// Final step for the char : back to final position
				UITweener animComponent = TweenPosition.Begin(icon.gameObject, bounceThirdStepDuration, Vector3.zero);
				animComponent.method = UITweener.Method.EaseIn;
				
				if (!firstDone)
				{
					EventDelegate.Add(animComponent.onFinished, OnCurrentAnimationEnded, true);
					firstDone = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Any index outside 0 to 3 returns the x glyph, while GetCharBis returns null there because
	/// the x has no copy.
	/// </summary>
	private UISprite GetChar(int i)
	{
		switch(i)
		{
			case 0:
				return char1;
			case 1:
				return char2;
			case 2:
				return char3;
			case 3:
				return char4;
		}
		
		return charX;
	}
	
	private UISprite GetCharBis(int i)
	{
		switch(i)
		{
			case 0:
				return char1Bis;
			case 1:
				return char2Bis;
			case 2:
				return char3Bis;
			case 3:
				return char4Bis;
		}
		
		return null;
	}
}
