/*
 * Reveals and hides a character portrait and its background by animating their fillAmount.
 * OpenCharacter and CloseCharacter set a direction and restart a 0.3 s timer, and Update ramps the
 * fill up or down over that time. Colorize switches to the coloured sprites at once, and a
 * finished close swaps the gray ones back in.
 */
using UnityEngine;

using System;
using System.Linq;

public class HUDSuperBarCharacterPortrait : MonoBehaviour
{	
	public UISprite portraitBgSprite;
	public UISprite portraitSprite;
	
	private string character;
	/// <summary>
	/// 1 means opening, -1 closing and 0 idle; Update animates only while the value is nonzero.
	/// </summary>
	private int state = 0;
	private float transitionCounter = -1;
	private float transitionDuration = 0.3f;
	private string bg_name = "SuperMeterCharacterBg";
	private string gray_suffix = "_gray";
	
	
	public void Init(string characterName)
	{
		character = characterName;
		portraitSprite.spriteName = GetPortraitNameForCharacter(character) + gray_suffix;
		portraitBgSprite.spriteName = bg_name + gray_suffix;
		portraitSprite.fillAmount = 0.0f;
		portraitBgSprite.fillAmount = 0.0f;
	}
	
	public void OpenCharacter()
	{
		state = 1;
		transitionCounter = transitionDuration;
	}
	
	public void Colorize()
	{
		portraitSprite.spriteName = GetPortraitNameForCharacter(character);
		portraitBgSprite.spriteName = bg_name;
	}
	
	public void CloseCharacter()
	{
		state = -1;
		transitionCounter = transitionDuration;
	}
	
	void Update ()
	{
		if (state != 0)
		{
			transitionCounter -= Time.deltaTime;
			transitionCounter = Mathf.Max(transitionCounter, 0.0f);
			
			float fillRatio;
			if (state > 0)
			{
				// While opening with 0.1 s left, the fill is 1 - 0.1 / 0.3, about 0.67.
				fillRatio = 1.0f - transitionCounter / transitionDuration;
			}
			else
			{
				fillRatio = transitionCounter / transitionDuration;
			}
			
			portraitSprite.fillAmount = fillRatio;
			portraitBgSprite.fillAmount = fillRatio;
			
			if (transitionCounter <= 0)
			{
				// The gray sprites return only after a close completes, so a coloured portrait
				// stays coloured while it shrinks.
				if (state < 0)
				{
					portraitSprite.spriteName = GetPortraitNameForCharacter(character) + gray_suffix;
					portraitBgSprite.spriteName = bg_name + gray_suffix;
				}
				
				state = 0;
			}
		}
	}
	
	public bool IsOpenOrOpening()
	{
		// Returns true while opening, or when idle and fully shown. A closing or empty portrait
		// returns false, which makes the bar call OpenCharacter again.
		return ((portraitSprite.fillAmount == 1.0f && state == 0) || state > 0);
	}
	
	public string GetPortraitNameForCharacter(string characterName)
	{
		if (characterName.Equals("mick"))
		{
			return "Mick";
		}
		else if (characterName.Equals("raph"))
		{
			return "Raph";
		}
		else if (characterName.Equals("don"))
		{
			return "Dony";
		}
		else if (characterName.Equals("leo"))
		{
			return "Leo";
		}
		
		// Any unknown key falls back to the same portrait as "don".
		return "Dony";
	}
}
