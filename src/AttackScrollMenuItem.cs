/*
 * Fills one scroll-menu entry from a PlayerAttack. InitAttack stores the attack, sizes the item,
 * and hides the damage and name labels. It then picks the icon, localized name and lock badge from
 * the attack's lock status. The check icon shows the gesture bound to an assigned attack, and the
 * "new" marker is set from the player's saved data. SetAttackIcon loads the character's attack
 * atlas from Resources and falls back to the "Default" sprite when the picture is not in it.
 * Select and Unselect do nothing here.
 */
using UnityEngine; 

/**
 * Menu item d'une attaque
 */
public class AttackScrollMenuItem : TurtlesLairScrollMenuItem 
{
	
	public UILabel damagesLabel;

	// Icone de verrouillage
	public GameObject lockedIcon;

	private PlayerAttack attack;

	// Initialise l'item à partir d'une attaque
	public void InitAttack(int itemNumber, PlayerAttack _attack, float width)
	{
		type = itemNumber;
		
		if(attack==null || attack!=_attack)
		{
			attack = _attack;
		}
		
		InitWidth((int)width);
		
		NGUITools.SetActive(damagesLabel.gameObject, false);
		centeredItem = true;
		if(itemName!=null) NGUITools.SetActive(itemName.gameObject, false);


		// Unlocked and Locked attacks both show their real picture and name, and only Locked shows
		// the price badge. Any other status shows the "Default" sprite and the text "secret".
		if(attack.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
		{
			SetAttackIcon();
			itemLocalizedName = Localization.Get("attack_name_" + attack.attackName);
			// Icone de verrouillage
			if(lockedIcon != null)
			{
				NGUITools.SetActive(lockedIcon, false);
			}
		}
		else if(attack.statusLocked == PlayerParameters.EStatusLocked.Locked)
		{
			SetAttackIcon();
			itemLocalizedName = Localization.Get("attack_name_" + attack.attackName);
			// Icone de verrouillage
			if(lockedIcon != null)
			{
				NGUITools.SetActive(lockedIcon, true);
				// The badge currency follows costsFistos: the hard-money icon when true, the
				// light-money icon otherwise. The badge is then snapped to pixel size and halved.
				if(attack.costsFistos)lockedIcon.GetComponent<UISprite>().spriteName = "iconHardMoney";
				else lockedIcon.GetComponent<UISprite>().spriteName = "iconLightMoney";
				lockedIcon.GetComponent<UISprite>().MakePixelPerfect();
				lockedIcon.transform.localScale = Vector3.one * 0.5f;
			}
		}
		else
		{
			itemSprite.spriteName = "Default";
			itemSprite.MakePixelPerfect();
			itemLocalizedName = "secret";
			NGUITools.SetActive(lockedIcon, false);
		}
		
		
		if(attack.isAssigned && checkIconSprite != null)
		{
			NGUITools.SetActive(checkIconSprite.gameObject, true);
			PlayerAttack.EPowerMoveTouchType touchType = attack.touchType;
			checkIconSprite.spriteName = Helper.GetGestureSpriteName(touchType);
			checkIconSprite.MakePixelPerfect();
		}
		else if(checkIconSprite != null)
		{
			NGUITools.SetActive(checkIconSprite.gameObject, false);
		}
		
		// Activate new icon
		ActivateNewIcon(PlayerParameters.getInstance().IsAttackNew(attack.attackName));
	}

	// Sprite de l'attaque
	private void SetAttackIcon()
	{
		string spriteName = attack.GetAttackPictureName();
		string atlasName = PlayerParameters.getInstance().getCharacter(attack.characterName).attacksAtlas;
		UIAtlas attacksAtlas = ((GameObject)Resources.Load(atlasName, typeof(GameObject))).GetComponent<UIAtlas>();
		
		if(attacksAtlas.GetSprite(spriteName)!=null)
		{
			itemSprite.atlas = attacksAtlas;
			itemSprite.spriteName = spriteName;
		}
		else
		{
			itemSprite.spriteName = "Default";
		}
		itemSprite.MakePixelPerfect();
	}
	
	public override void Select()
	{
	}
	
	public override void Unselect()
	{
	}
}
