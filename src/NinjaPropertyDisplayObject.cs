/*
 * Shows one attack property as an icon, a localized label and a band sprite, and opens a help
 * pop-up when tapped. UpdateWithProperty makes the object active, fills it and resets the band to
 * its middle piece, so SetLast must be called after it to show the end piece. The shown property
 * is kept in currentProperty for TapOnMe to read.
 */
using UnityEngine;

public class NinjaPropertyDisplayObject : MonoBehaviour
{
	public UISprite	propertySprite;
	public UISprite bandSprite;
	public UILabel	propertyLabel;
	[HideInInspector]
	public PlayerAttack.EAttackProperty currentProperty;
	
	public void UpdateWithProperty(PlayerAttack.EAttackProperty property, int amount)
	{
		NGUITools.SetActive(gameObject, true);
		currentProperty = property;
		propertySprite.spriteName = GetPropertySpriteName( property );
		// The damages entry shows a total instead of a property name: the amount is put into a
		// localized template, so an amount of 250 fills the template's placeholder with "250".
		if ( property == PlayerAttack.EAttackProperty.FakePropertyDamages )
		{
			propertyLabel.text = string.Format(Localization.Get("ninja_total_damages"),amount.ToString());
		}
		else
		{
			propertyLabel.text = GetPropertyLocalizedName( property );
		}
		bandSprite.spriteName = "Combo_Band_middle";
		bandSprite.MakePixelPerfect();
	}
	
	/// <summary>
	/// Copies only the label text and icon from another display; this object's band sprite, active
	/// state and currentProperty stay as they were.
	/// </summary>
	public void UpdateForFormattedPopUpWithProperty(NinjaPropertyDisplayObject property)
	{
		propertyLabel.text = property.propertyLabel.text;
		propertySprite.spriteName = property.propertySprite.spriteName;
	}
		
	public void SetLast()
	{
		bandSprite.spriteName = "Combo_Band_end";
		bandSprite.MakePixelPerfect();
	}
	
	public void TapOnMe()
	{
		// The help text key reuses the label's key suffix, so Juggle looks up
		// "train_help_property_juggle".
		TurtlesLairManager.instance.OpenFormattedInfoPopUp(Localization.Get("train_help_title"), Localization.Get("train_help_property_" + GetPropertyLocalizationKey(currentProperty)), gameObject);
	}
	
	public void Disable()
	{
		NGUITools.SetActive(gameObject, false);	
	}
	
	#region helpers
	
	/// <summary>
	/// Any property not listed here gets an empty sprite name.
	/// </summary>
	string GetPropertySpriteName(PlayerAttack.EAttackProperty property)
	{
		switch ( property )
		{
			case PlayerAttack.EAttackProperty.Back :
				return "Back";
			case PlayerAttack.EAttackProperty.Circular :
				return "360";
			case PlayerAttack.EAttackProperty.Dizzy :
				return "Dizzy";
			case PlayerAttack.EAttackProperty.Ground :
				return "Ground";
			case PlayerAttack.EAttackProperty.Guardbreaker :
				return "GuardBreaker";
			case PlayerAttack.EAttackProperty.Juggle :
				return "Juggle";
			case PlayerAttack.EAttackProperty.Knockdown :
				return "Knockdown";
			case PlayerAttack.EAttackProperty.Launch :
				return "Launch";
			case PlayerAttack.EAttackProperty.Longrange :
				return "LongRange";
			case PlayerAttack.EAttackProperty.FakePropertyDamages :
				return "Basic";
			default :
				return string.Empty;
		}
	}
	
	string GetPropertyLocalizedName( PlayerAttack.EAttackProperty property )
	{
		string stringKey = GetPropertyLocalizationKey ( property );
		return Localization.Get("train_hit_property_"+stringKey);
	}

	/// <summary>
	/// FakePropertyDamages returns "basic" at once; unlisted properties fall through with an empty
	/// key, so callers look up the bare prefix.
	/// </summary>
	string GetPropertyLocalizationKey( PlayerAttack.EAttackProperty property )
	{
		string stringKey = string.Empty;
			switch( property )
			{
				case PlayerAttack.EAttackProperty.Back : stringKey = "back"; break;
				case PlayerAttack.EAttackProperty.Circular : stringKey = "360"; break;
				case PlayerAttack.EAttackProperty.Dizzy : stringKey = "dizzy"; break;
				case PlayerAttack.EAttackProperty.Ground : stringKey = "ground"; break;
				case PlayerAttack.EAttackProperty.Guardbreaker : stringKey = "guard_breaker"; break;
				case PlayerAttack.EAttackProperty.Juggle : stringKey = "juggle"; break;
				case PlayerAttack.EAttackProperty.Knockdown : stringKey = "knockdown"; break;
				case PlayerAttack.EAttackProperty.Launch : stringKey = "launch"; break;
				case PlayerAttack.EAttackProperty.Longrange : stringKey = "long_range"; break;
				case PlayerAttack.EAttackProperty.FakePropertyDamages : return "basic";
			}
		return stringKey;
	}
	#endregion
}
