/*
 * Sets up one entry of a scroll menu in one of several modes: lair category, character, gear,
 * training, bank item, map level, settings category, or map action button. Each Init variant
 * stores an integer in `type` and shows or hides the name label, main sprite, check icon, money
 * icon and new badge, using unlock and ownership data from PlayerParameters and
 * TurtlesLairManager. Most variants also size the background and collider through InitWidth. The
 * Update methods refresh an item that is already set up and read back `type` or the check icon's
 * state, so they must follow the matching Init call. Taps and presses go to the manager's scroll
 * menu; MakeAppear and MakeDisappear fade the child widgets in and out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Select, Unselect and ToggleMapBoost are virtual so derived items can override them; the base
/// ToggleMapBoost does nothing.
/// </summary>
public class TurtlesLairScrollMenuItem : MonoBehaviour
{
	public UILabel 				itemName;
	public UISprite 			itemSprite;
	public UISprite 			checkIconSprite;
	public UISprite 			bgButtonSprite;
	public UISprite 			moneySprite;

	// New icon...
	public GameObject 			newIcon;

	/// <summary>
	/// Set true by the Init methods for usable entries and false when a map button is disabled or
	/// locked.
	/// </summary>
	protected bool 				isSelectable = true;

	/// <summary>
	/// Its meaning depends on the last Init call: a cast ETurtlesLairState, an item index, a level
	/// index, an options category or a map button type. OnItemPressed forwards it as is, and
	/// UpdateNewIconForShop and UpdateSettingLanguage cast it back to their own enum.
	/// </summary>
	[HideInInspector] public int type;

	const string lockedGearIconSpriteName = "";
	/// <summary>
	/// The fallback picture for gear that has no sprite or atlas name of its own.
	/// </summary>
	const string defaultGearSpriteName = "gear_default";
	/// <summary>
	/// The Resources path of the atlas used for fallback and unknown gear.
	/// </summary>
	const string gearDefaultAtlasName = "ShopItems2Atlas";

	[HideInInspector] public string itemLocalizedName;
	/// <summary>
	/// Set true by the gear, training, bank and level Inits and never set back to false in this
	/// class.
	/// </summary>
	protected bool centeredItem = false;

	/// <summary>
	/// Fade duration in seconds used by MakeAppear and MakeDisappear.
	/// </summary>
	float alphaTweensDuration = 0.2f;

	/// <summary>
	/// Changed only by InitWidth, so it stays 0, or at an earlier width, when InitWidth skips its
	/// update.
	/// </summary>
	private int finalWidth;
	/// <summary>
	/// The floor number as 1-based, set by InitLevel and used to index roundLists at level-1.
	/// </summary>
	[HideInInspector] public int level;

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Builds a lair category entry. The label key and the sprite name both come from the state
	/// string: "scroll_view_category_" + s and "icon_" + s.
	/// </summary>
	public void Init(TurtlesLairManager.ETurtlesLairState _type, float width, bool selected = false)
	{
		type = (int)_type;
	    var stateString = TurtlesLairManager.GetTurtleLairStateString(_type);

		// InitWidth runs first; the label is then given 90% of the width, so a width of 300 gives
		// a 270-wide label.
		InitWidth((int)width);
		NGUITools.SetActive(itemName.gameObject, true);
        itemName.text = Localization.Get("scroll_view_category_" + stateString);
		
		itemSprite.spriteName = "icon_" + stateString;
        itemSprite.MakePixelPerfect();
		itemSprite.transform.localPosition = new Vector3(0f, -50f, 0f);
		
		itemName.overflowMethod = UILabel.Overflow.ShrinkContent;
		itemName.width = (int)(width * 0.9f);
		
		GetComponent<ButtonSoundArena>().buttonType = ButtonSoundArena.Type.MainScrollMenu;
        isSelectable = true;

	    // Survival is greyed out when a tweakable turns it off or the player has not unlocked it.
	    // A "_desat" variant is used if the atlas has one; otherwise the sprite gets a translucent
	    // grey tint.
	    if (_type == TurtlesLairManager.ETurtlesLairState.Survival && (Tweakables.disableSurvival || !PlayerParameters.getInstance().ShouldSurvivalBeUnlocked()))
	    {
	        if (itemSprite.atlas.GetSprite(itemSprite.spriteName + "_desat") != null)
            {
                itemSprite.spriteName = itemSprite.spriteName + "_desat";
            }
            else
            {
                itemSprite.color = new Color(0.8f, 0.8f, 0.8f, 0.8f);
            }

	        itemName.color = new Color(0.8f, 0.8f, 0.8f, 0.8f);
	    }
	    else
	    {
	        // Restores full white so that no tint from an earlier greyed-out state stays on the
	        // icon.
	        itemSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	    }
        
		NGUITools.SetActive(checkIconSprite.gameObject, false);
		NGUITools.SetActive(moneySprite.gameObject, false);
	    // In the shop the new badge depends on the current character; other categories pass an
	    // empty character name.
	    if (TurtlesLairManager.instance.currentState == TurtlesLairManager.ETurtlesLairState.Shop)
	    {
	        UpdateNewIconForShop(TurtlesLairManager.instance.currentCharacter);
	    }
	    else
	    {
            ActivateNewIcon(PlayerParameters.getInstance().HasNewItemsInCategory(_type, string.Empty));
	    }

	}

    /// <summary>
    /// Casts `type` back to a lair state, so it gives a valid result only after Init has set up
    /// this item as a category.
    /// </summary>
    public void UpdateNewIconForShop(string characterName)
    {
        //Update new
        ActivateNewIcon(PlayerParameters.getInstance().HasNewItemsInCategory((TurtlesLairManager.ETurtlesLairState)type, characterName));
    }

	/// <summary>
	/// Builds a character entry that shows only a name. The icon sprite is hidden, and ResizeHeight
	/// makes the label grow taller for long names instead of shrinking the text.
	/// </summary>
	public void InitCharacter (int itemNumber, string characterName, float width, bool selected = false)
	{
		type = itemNumber;
		
		InitWidth((int)width);
		NGUITools.SetActive(itemName.gameObject, true);

		itemLocalizedName = Localization.Get("character_name_" + characterName);
		
		itemName.transform.localPosition = new Vector3(0f, -80f, 0f);
		itemName.isTitle = true;
		itemName.text = itemLocalizedName;		
		
		itemName.overflowMethod = UILabel.Overflow.ResizeHeight;
		itemName.width = (int)(width * 0.9f);

		GetComponent<ButtonSoundArena>().buttonType = ButtonSoundArena.Type.CharacterSelection;

		NGUITools.SetActive(itemSprite.gameObject, false);
		
		isSelectable = true;
		
		NGUITools.SetActive(checkIconSprite.gameObject, false);
		NGUITools.SetActive(moneySprite.gameObject, false);

	    // The new badge is checked in the manager's current state for this character.
	    ActivateNewIcon(PlayerParameters.getInstance().HasNewItemsInCategory(TurtlesLairManager.instance.currentState, characterName));
	}

	/// <summary>
	/// Builds a gear entry with no label. The displayed name goes to itemLocalizedName, and the
	/// lock status decides between the real picture and a "????" placeholder.
	/// </summary>
	public void InitGear (int itemNumber, SkinInfo gear, bool equipped, float width)
	{
		type = itemNumber;
		centeredItem = true;
		InitWidth((int)width);
		NGUITools.SetActive(itemName.gameObject, false);		
		
		PlayerParameters.EStatusLocked statusLocked = PlayerParameters.getInstance().GetStatusLockedForSkin(gear.name, gear.initialStatusLocked);
		
		// Only Unlocked and Locked gear is shown; every other status falls through to the
		// placeholder branch.
		if (statusLocked == PlayerParameters.EStatusLocked.Unlocked || statusLocked == PlayerParameters.EStatusLocked.Locked) 
		{
		
			if(!string.IsNullOrEmpty(gear.spriteName) && !string.IsNullOrEmpty(gear.atlasName)){
				// Loads the atlas prefab from Resources by name and takes its UIAtlas component,
				// so the gear's atlasName must be a Resources path to a prefab that has one.
				UIAtlas itemAtlas = ((GameObject)Resources.Load(gear.atlasName, typeof(GameObject))).GetComponent<UIAtlas>();
				itemSprite.atlas = itemAtlas;
				itemSprite.spriteName = gear.spriteName;
		
				if (statusLocked == PlayerParameters.EStatusLocked.Unlocked)
				{
					NGUITools.SetActive(moneySprite.gameObject, false);	
				}
				else
				{
					// Locked gear shows a price icon: the hard money icon if it costs fists, the
					// light money icon otherwise. Gear that costs real money only logs a warning
					// and keeps whatever icon name was already set.
					NGUITools.SetActive(moneySprite.gameObject, true);
					
					
					if(gear.costsRealMoney){
						Logger.LogWarning(Logger.Mask_Menus, "Warning: Gears are not supposed to be sold with real money.");
					}else if(gear.costsFists){
						moneySprite.spriteName = "iconHardMoney";
					}else{
						moneySprite.spriteName = "iconLightMoney";
					}
					
				
					
					moneySprite.MakePixelPerfect();
					// Pixel-perfect size first, then halved, so the icon is always half its native
					// size.
					moneySprite.transform.localScale = Vector3.one * 0.5f;
				}
			}else{
				UIAtlas itemAtlas = ((GameObject)Resources.Load(gearDefaultAtlasName, typeof(GameObject))).GetComponent<UIAtlas>();
				itemSprite.atlas = itemAtlas;
				itemSprite.spriteName = defaultGearSpriteName;
			}
            
            // The name key joins the manager's current character and the gear name between
            // "skins_" and "_name".
            itemLocalizedName = Localization.Get("skins_" + TurtlesLairManager.instance.currentCharacter + "_" + gear.name + "_name");
			
			
		}
		else
		{
			UIAtlas itemAtlas = ((GameObject)Resources.Load(gearDefaultAtlasName, typeof(GameObject))).GetComponent<UIAtlas>();
			itemSprite.atlas = itemAtlas;
			// An empty sprite name leaves the picture blank for gear that is neither Unlocked nor
			// Locked.
			itemSprite.spriteName = "";
			
			itemLocalizedName = "????";
			
			NGUITools.SetActive(moneySprite.gameObject, false);
		}
		
		itemSprite.MakePixelPerfect();
		itemSprite.transform.localPosition = new Vector3(0f, -78f, 0f);
		
		// Only hides the check; equipped gear keeps the check icon's current state, and Check() is
		// what shows it.
		if(!equipped)
		{
			NGUITools.SetActive(checkIconSprite.gameObject, false);
		}

	    ActivateNewIcon(PlayerParameters.getInstance().IsGearNew(gear.name));
	}

	/// <summary>
	/// Builds a training (perk) entry. A check shows if the current character already has the perk;
	/// otherwise a price icon shows.
	/// </summary>
	public void InitTraining (int itemNumber, string trainingName, string spriteName, UIAtlas atlas, float width)
	{
		type = itemNumber;
		centeredItem = true;
		NGUITools.SetActive(itemName.gameObject, false);
		InitWidth((int)width);
		itemSprite.atlas = atlas;
		itemSprite.spriteName = spriteName;
		itemSprite.MakePixelPerfect();
		itemSprite.transform.localPosition = new Vector3(0f, -78f, 0f);
		
		itemLocalizedName = Localization.Get("shop_" + trainingName +"_name");
		
		bool hasTraining = PlayerParameters.getInstance().getCharacter(TurtlesLairManager.instance.currentCharacter).IsPerkUnlocked(trainingName);
		
		if (hasTraining)
		{
			NGUITools.SetActive(checkIconSprite.gameObject, true);
			NGUITools.SetActive(moneySprite.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(checkIconSprite.gameObject, false);
			NGUITools.SetActive(moneySprite.gameObject, true);
			
			// Reads the perk's shop entry keyed by trainingName and its "real_money" and "fists"
			// flags. A missing key throws KeyNotFoundException, and a missing or non-bool value
			// makes the cast fail.
			Dictionary<string, object> dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks);
			Dictionary<string, object> perkDict = (Dictionary<string, object>)dict[trainingName];
			bool costsRealMoney = (bool)perkDict["real_money"];
			bool costsFists = (bool)perkDict["fists"];
			
			if(costsRealMoney){
				Logger.LogWarning(Logger.Mask_Menus, "Warning: Trainings are not supposed to be sold with real money.");
			}else if(costsFists){
				moneySprite.spriteName = "iconHardMoney";
			}else{
				moneySprite.spriteName = "iconLightMoney";
			}
			
			
			moneySprite.MakePixelPerfect();
			moneySprite.transform.localScale = Vector3.one * 0.5f;
		}

		ActivateNewIcon(false); // Never new
	}

	/// <summary>
	/// Acts only when the check is hidden and the perk is now unlocked, so calling it again after a
	/// purchase does not restart the animation.
	/// </summary>
	public void UpdateTraining (string trainingName)
	{
		if (!checkIconSprite.gameObject.activeSelf && PlayerParameters.getInstance().getCharacter(TurtlesLairManager.instance.currentCharacter).IsPerkUnlocked(trainingName))
		{
			NGUITools.SetActive(checkIconSprite.gameObject, true);
			checkIconSprite.MakePixelPerfect();
			
			// Saves the pixel-perfect scale as the target, then shrinks to 0.001 of it. This makes
			// the 0.2 s ElasticIn tween grow the check from almost nothing to its natural size.
			Vector3 finalScale = checkIconSprite.transform.localScale;
			checkIconSprite.transform.localScale *= 0.001f;
			UITweener tweener = TweenScale.Begin(checkIconSprite.gameObject, 0.2f, finalScale);
			tweener.method = UITweener.Method.ElasticIn;
			
			
			NGUITools.SetActive(moneySprite.gameObject, false);
		}
	}

	/// <summary>
	/// Builds a bank entry. The check icon shows when the player holds at least one of the item; a
	/// price icon never shows.
	/// </summary>
	public void InitBank (int itemNumber, string cheatName, string spriteName, UIAtlas atlas, float width)
	{
		type = itemNumber;
		centeredItem = true;
		NGUITools.SetActive(itemName.gameObject, false);
		InitWidth((int)width);
		
		itemSprite.transform.localPosition = bgButtonSprite.transform.localPosition;
		itemSprite.atlas = atlas;
		itemSprite.spriteName = spriteName;
		itemSprite.MakePixelPerfect();
		
		// Scales the pixel-perfect sprite to 60% and then places it at the same vertical offset as
		// gear and training icons.
		itemSprite.transform.localScale *= 0.6f;
		itemSprite.transform.localPosition = new Vector3(0f, -78f, 0f);
		
		itemLocalizedName = Localization.Get("bank_" + cheatName +"_name");
		
		bool hasItem = PlayerParameters.getInstance().GetItemAmount(cheatName) > 0;
		
		if (hasItem)
		{
			NGUITools.SetActive(checkIconSprite.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(checkIconSprite.gameObject, false);
		}

		ActivateNewIcon(false); // Never new
		NGUITools.SetActive(moneySprite.gameObject, false);
	}
	
	/// <summary>
	/// Works like UpdateTraining, but ownership is an item amount above zero; the money icon is
	/// left alone since bank items never show it.
	/// </summary>
	public void UpdateBank (string cheatName)
	{
		if (!checkIconSprite.gameObject.activeSelf && PlayerParameters.getInstance().GetItemAmount(cheatName) > 0)
		{
			NGUITools.SetActive(checkIconSprite.gameObject, true);
			checkIconSprite.MakePixelPerfect();
			
			Vector3 finalScale = checkIconSprite.transform.localScale;
			checkIconSprite.transform.localScale *= 0.001f;
			
			UITweener tweener = TweenScale.Begin(checkIconSprite.gameObject, 0.2f, finalScale);
			tweener.method = UITweener.Method.ElasticIn;
		}
	}

	/// <summary>
	/// Builds a floor thumbnail and returns true only when the floor is unlocked and the best story
	/// score reaches the round's bronzeScore. InitWidth is not called; the sprite is made width+1
	/// wide, so a width of 300 gives 301.
	/// </summary>
	public bool InitLevel(int index, int _level, bool unlocked, float width)
	{
		type = index;
		level = _level;
		
		RoundInfo round = GameParameters.GetInstance().roundLists[level-1];
		// The level-name template is filled with the level number and the localized environment
		// name of the round's background.
		itemLocalizedName = string.Format(Localization.Get("map_level_info_level_name"), level.ToString(), Localization.Get("map_level_info_environment_name_" + round.backgroundPrefabName));
		
		NGUITools.SetActive(itemName.gameObject, false);
		
		centeredItem = true;
		
	    ActivateNewIcon(false);

		if (unlocked)
		{			
			itemSprite.spriteName = "bgFloorThumb_" + round.backgroundPrefabName;
			itemSprite.MakePixelPerfect();
			itemSprite.width = (int)width+1;
			
			NGUITools.SetActive(checkIconSprite.gameObject, false);
			itemSprite.alpha = 1.0f;
			
			if(PlayerParameters.getInstance().getBestScoreStoryForFloor(level) >= round.bronzeScore)
			{
				return true;
			}				
		}
		else
		{	
			itemSprite.spriteName = "bgFloorThumb_BackgroundLocked";
			itemSprite.MakePixelPerfect();
			itemSprite.width = (int)width+1;
			NGUITools.SetActive(checkIconSprite.gameObject, false);
			// Locked floors share one placeholder thumbnail at 70% opacity.
			itemSprite.alpha = 0.7f;
		}
		
		return false;
	}
	
	/// <summary>
	/// Builds a text-only settings category entry.
	/// </summary>
	public void InitSetting(MenuOptions.EOptionsCategory category, float width)
	{
		type = (int)category;
		InitWidth((int)width);
		// Removes the sprite's GameObject rather than hiding it, so settings entries have no icon
		// at all.
		NGUITools.Destroy(itemSprite.gameObject);
		
		itemName.transform.localPosition = new Vector3(0f, -80f, 0f);
		itemName.isTitle = true;
		itemName.text = Localization.Get("options_scroll_category_" + MenuOptions.GetOptionsCategoryString(category));
		
		itemName.overflowMethod = UILabel.Overflow.ShrinkContent;
		itemName.height = 200;
		itemName.width = (int)(width * 0.9f);
		
		// Needs a SOLRALIOButtonLabelColor component on this object; its disabled look is set to
		// the pressed style.
		GetComponent<SOLRALIOButtonLabelColor>().disabledBehaviour = SOLRALIOButtonLabelColor.EDisabledBehaviour.Pressed;
		
		NGUITools.SetActive(checkIconSprite.gameObject, false);
	    ActivateNewIcon(false);
		NGUITools.SetActive(moneySprite.gameObject, false);
	}
	
	/// <summary>
	/// Reloads the label in the current language from the options category kept in `type`.
	/// </summary>
	public void UpdateSettingLanguage()
	{
		itemName.text = Localization.Get("options_scroll_category_" + MenuOptions.GetOptionsCategoryString((MenuOptions.EOptionsCategory)type));
	}
	
	/// <summary>
	/// Builds one of the map screen's buttons; which elements show depends on the button type and
	/// MenuMap's static scroll state.
	/// </summary>
	public void InitMapLevelButton (MenuMap.EMapScrollViewButtonType buttonType, float width)
	{
		type = (int)buttonType;
		
		if (bgButtonSprite != null)
		{
			NGUITools.SetActive(bgButtonSprite.gameObject, false);
		}
		NGUITools.SetActive(moneySprite.gameObject, false);
		
		if(buttonType == MenuMap.EMapScrollViewButtonType.Fight)
		{
			NGUITools.SetActive(itemName.gameObject, true);
			
			// In survival the label says "continue" when a survival game is saved. Tuto and the
			// other states use the plain fight label.
			if(MenuMap.scrollState == MenuMap.EMapScrollState.Survival)
			{
				// Verify if we have to continue a survival game
				string currentSurvivalGame = PlayerParameters.getInstance().GetCurrentSurvivalGame();
				if(string.IsNullOrEmpty(currentSurvivalGame))
				{
					itemName.text = Localization.Get("map_level_info_fight_button");
				}
				else
				{
					itemName.text = Localization.Get("map_level_info_fight_button_continue");
				}
			}
			else if(MenuMap.scrollState == MenuMap.EMapScrollState.Tuto)
			{
				itemName.text = Localization.Get("map_level_info_fight_button");
			}
			else
			{
				itemName.text = Localization.Get("map_level_info_fight_button");
			}
			
			itemName.isTitle = true;
			itemName.fontSize = 150;
			itemName.width = 440;
			itemName.overflowMethod = UILabel.Overflow.ShrinkContent;
			itemName.height = 200;
			
			GetComponent<SOLRALIOButtonLabelColor>().enabled = false;
			itemName.applyGradient = false;
			itemName.transform.localPosition = new Vector3(0f, -70.0f, 0f);

			// The background was hidden above for every button type; only the fight button turns
			// it back on here.
			NGUITools.SetActive(bgButtonSprite.gameObject, true);
			
			UIButton button = GetComponent<UIButton>();
			button.isEnabled = true;
			button.defaultColor = Color.white;
			button.pressed = Color.white;
			button.hover = Color.white;
			button.disabledColor = Color.white;			
			button.normalSprite = "button_fight_up";
			button.hoverSprite = "button_fight_up";
			button.pressedSprite = "button_fight_down";
			button.disabledSprite = "button_fight_disable";
			
			// The sprite is switched to Simple so that MakePixelPerfect gives it its native size.
			// It is then switched back to Sliced and stretched to 800 wide, which matches the
			// collider set below.
			UISprite sprite = button.tweenTarget.GetComponent<UISprite>();
			sprite.spriteName = "button_fight_up";
			sprite.type = UIBasicSprite.Type.Simple;
			sprite.alpha = 1.0f;
			sprite.MakePixelPerfect();
			sprite.type = UIBasicSprite.Type.Sliced;
			sprite.width = 800;
			sprite.transform.localPosition = new Vector3(0f, -46.0f, 0f);
			
			NGUITools.SetActive(itemSprite.gameObject, false);
			
			BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
			Vector3 boxSize = boxCollider.size;
			boxSize.x = 800;
			boxCollider.size = boxSize;

			GetComponent<ButtonSoundArena>().buttonType = ButtonSoundArena.Type.Big;
			
			isSelectable = true;
			
			// On a locked level the fight button stays visible but is disabled and cannot be
			// selected.
			if(MenuMap.scrollState == MenuMap.EMapScrollState.LevelLocked)
			{
				button.isEnabled = false;
				isSelectable = false;
				
			}
			
			itemName.color = Color.black;
			itemName.alpha = 0.5f;
		}
	    else if (buttonType == MenuMap.EMapScrollViewButtonType.PreviousLevel || buttonType == MenuMap.EMapScrollViewButtonType.NextLevel)
	    {
	        // At most one of these outcomes applies; disable wins over reset, and reset wins over
	        // activate.
	        bool disableButton = false;
	        bool activateButton = false;
	        bool showReset = false;

            if (MenuMap.scrollState == MenuMap.EMapScrollState.Survival)
            {
                // In survival the previous button is always disabled, and next is disabled when no
                // game is saved. With a saved game, next turns into a reset-game button.
                if (buttonType == MenuMap.EMapScrollViewButtonType.PreviousLevel || (MenuMap.scrollState == MenuMap.EMapScrollState.Survival && string.IsNullOrEmpty(PlayerParameters.getInstance().GetCurrentSurvivalGame())))
                {
                    disableButton = true;
                }
                else
                {
                    showReset = true;
                }
            }
            else if (MenuMap.scrollState == MenuMap.EMapScrollState.Tuto)
            {
                // In the tutorial both arrows are disabled while a tuto round is pending (a value
                // above 0). Otherwise previous is disabled on tuto level 1, and next is disabled
                // when the next tuto round is locked.
                if (PlayerParameters.getInstance().GetTutoRoundToPlay() > 0 ||
                    (buttonType == MenuMap.EMapScrollViewButtonType.PreviousLevel && MenuMap.currentlyShownTutoLevel == 1) ||
                    (buttonType == MenuMap.EMapScrollViewButtonType.NextLevel && !PlayerParameters.getInstance().IsTutoRoundUnlocked(MenuMap.currentlyShownTutoLevel + 1)))
                {
                    disableButton = true;
                }
                else
                {
                    activateButton = true;
                }
            }
            else if (MenuMap.scrollState == MenuMap.EMapScrollState.Level || MenuMap.scrollState == MenuMap.EMapScrollState.LevelLocked)
            {
                // Check if the new floor to show is unlocked
                if ((buttonType == MenuMap.EMapScrollViewButtonType.NextLevel && PlayerParameters.getInstance().ShouldFloorBeVisibleInMap(MenuMap.currentlyShownLevel + 1)) ||
                    (buttonType == MenuMap.EMapScrollViewButtonType.PreviousLevel && MenuMap.currentlyShownLevel > 1))
                {
                    activateButton = true;
                }
                else
                {
                    disableButton = true;
                }
            }
            else
            {
                // Any other scroll state leaves both arrows active.
                activateButton = true;
            }

            if (disableButton)
            {
                NGUITools.SetActive(itemName.gameObject, false);
                NGUITools.SetActive(itemSprite.gameObject, false);
                isSelectable = false;
                // Turning off the collider stops the hidden button from getting taps.
                gameObject.GetComponent<BoxCollider>().enabled = false;
            }
            else if (showReset)
            {
                NGUITools.SetActive(itemName.gameObject, true);
                NGUITools.SetActive(itemSprite.gameObject, true);
                itemName.text = Localization.Get("map_level_info_reset_game");
                itemName.overflowMethod = UILabel.Overflow.ShrinkContent;
                itemName.width = (int)(width * 0.95f);
                itemName.height = 140;
                itemName.transform.localPosition = new Vector3(0f, -150.0f, 0f);
                itemSprite.spriteName = "resetGameIcon";
                itemSprite.MakePixelPerfect();
                itemSprite.transform.localPosition = new Vector3(0f, -15.0f, 0f);
                isSelectable = true;
                gameObject.GetComponent<BoxCollider>().enabled = true;
            }
            else if (activateButton)
            {
                NGUITools.SetActive(itemName.gameObject, false);
                NGUITools.SetActive(itemSprite.gameObject, false);
                isSelectable = true;
                gameObject.GetComponent<BoxCollider>().enabled = true;

                if (bgButtonSprite != null)
                {
                    NGUITools.SetActive(bgButtonSprite.gameObject, true);

                    // The UIButton is on the background sprite's parent, and sideStr builds names
                    // such as "Left_button_down".
                    var button = bgButtonSprite.transform.parent.gameObject.GetComponent<UIButton>();
                    var sideStr = (buttonType == MenuMap.EMapScrollViewButtonType.PreviousLevel) ? "Left" : "Right";

                    bgButtonSprite.atlas = ((GameObject)Resources.Load("CommonItemsAtlas", typeof(GameObject))).GetComponent<UIAtlas>();
                    bgButtonSprite.type = UIBasicSprite.Type.Simple;
                    bgButtonSprite.spriteName = sideStr + "_button_up";
                    bgButtonSprite.alpha = 1.0f;
                    bgButtonSprite.MakePixelPerfect();

                    button.defaultColor = Color.white;
                    button.pressed = Color.white;
                    button.hover = Color.white;
                    button.disabledColor = Color.white;
                    button.normalSprite = sideStr + "_button_up";
                    button.hoverSprite = sideStr + "_button_up";
                    button.pressedSprite = sideStr + "_button_down";
                    // The disabled state reuses the up sprite, so an active arrow has no separate
                    // disabled look.
                    button.disabledSprite = sideStr + "_button_up";
                }
            }
        }
		else 
		{
			// The remaining types are the text buttons, which never show the icon sprite.
			NGUITools.SetActive(itemSprite.gameObject, false);
			
			if(buttonType == MenuMap.EMapScrollViewButtonType.ChangeTurtle)
			{
				bool activate = true;
				
				// Change-turtle is hidden while a survival game is saved and on locked levels.
				if(MenuMap.scrollState == MenuMap.EMapScrollState.Survival)
				{
					// Verify if we have to continue a survival game
					string currentSurvivalGame = PlayerParameters.getInstance().GetCurrentSurvivalGame();
					if(!string.IsNullOrEmpty(currentSurvivalGame))
					{
						activate = false;
					}
				}
				else if(MenuMap.scrollState == MenuMap.EMapScrollState.LevelLocked)
				{
					activate = false;
				}

				if (activate)
				{
					NGUITools.SetActive(itemName.gameObject, true);
					
					isSelectable = true;
	                gameObject.GetComponent<BoxCollider>().enabled = true;
					
					itemName.transform.localPosition = new Vector3(0f, -80f, 0f);
					itemName.isTitle = true;
					itemName.text = Localization.Get("map_level_info_scroll_button_change_turtle");
					
					itemName.overflowMethod = UILabel.Overflow.ShrinkContent;
					itemName.height = 200;
					// A width of 0 or less leaves the label at its current width.
					if(width > 0)
					{
						itemName.width = (int)(width * 0.9f);
					}
				}
				else
				{
					NGUITools.SetActive(itemName.gameObject, false);
					isSelectable = false;
					gameObject.GetComponent<BoxCollider>().enabled = false;
				}
			}
			else if(buttonType == MenuMap.EMapScrollViewButtonType.Rankings)
			{
				// Rankings is hidden in the tutorial and on locked levels; its label switches to
				// "info" while the popup shows rankings.
				if(MenuMap.scrollState == MenuMap.EMapScrollState.Tuto || MenuMap.scrollState == MenuMap.EMapScrollState.LevelLocked)
				{
					NGUITools.SetActive(itemName.gameObject, false);
					isSelectable = false;
					gameObject.GetComponent<BoxCollider>().enabled = false;
				}
				else
				{
					NGUITools.SetActive(itemName.gameObject, true);
					isSelectable = true;
	                gameObject.GetComponent<BoxCollider>().enabled = true;
					
					itemName.transform.localPosition = new Vector3(0f, -80f, 0f);
					itemName.isTitle = true;
					itemName.text = LevelInfoPopUp.onRankings ? Localization.Get("map_level_info_scroll_button_info") : Localization.Get("map_level_info_scroll_button_rankings");
					
					itemName.overflowMethod = UILabel.Overflow.ShrinkContent;
					itemName.height = 200;
					if(width > 0)
					{
						itemName.width = (int)(width * 0.9f);
					}
				}
			}
		}

		// Every map button ends with no check icon and no new badge.
		NGUITools.SetActive(checkIconSprite.gameObject, false);
	    ActivateNewIcon(false);

	}
	
	public virtual void ToggleMapBoost(int newAmount)
	{}

	/// <summary>
	/// Does nothing for widths of 1 or less or when there is no background sprite, leaving
	/// finalWidth unchanged. Otherwise it resizes the background and the BoxCollider's x size,
	/// which requires a BoxCollider on this object.
	/// </summary>
	protected void InitWidth(int bgWidth)
	{
		if (bgWidth > 1 && bgButtonSprite != null)
		{
			bgButtonSprite.width = bgWidth;
				
			BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
			Vector3 boxSize = boxCollider.size;
			boxSize.x = bgWidth;
			boxCollider.size = boxSize;
			
			finalWidth = bgWidth;
		}
	}

	public int GetWidth ()
	{
		return finalWidth;
	}

	/// <summary>
	/// Passes this item to the manager's scroll menu with all three flags false.
	/// </summary>
	public void OnTap()
	{
		TurtlesLairManager.instance.scrollMenu.OnScrollMenuItemTapped(this, false, false, false);
	}

	/// <summary>
	/// Passes the raw `type`, whose meaning depends on which Init set up the item.
	/// </summary>
	public void OnItemPressed()
	{		
		TurtlesLairManager.instance.scrollMenu.OnItemPressed(type);
	}

	/// <summary>
	/// Disabling the UIButton gives the selected item the button's disabled look and stops it from
	/// being pressed again; Unselect reverses this.
	/// </summary>
	public virtual void Select()
	{
		GetComponent<UIButton>().isEnabled = false;
	}

	public virtual void Unselect()
	{
		GetComponent<UIButton>().isEnabled = true;
	}

    /// <summary>
    /// False when no new badge is assigned or it is inactive.
    /// </summary>
    public bool IsNewItem()
    {
        if (newIcon != null && newIcon.activeSelf)
        {
            return true;
        }
        return false;
    }

	/// <summary>
	/// Sets the sprite name as well, so the icon always shows "iconCheck" when checked.
	/// </summary>
	public void Check()
	{
		NGUITools.SetActive(checkIconSprite.gameObject, true);
		checkIconSprite.spriteName = "iconCheck";
	}

	public void Uncheck()
	{
		NGUITools.SetActive(checkIconSprite.gameObject, false);
	}

	public bool IsChecked()
	{
		return checkIconSprite.gameObject.activeSelf;
	}

    /// <summary>
    /// Safe without a badge assigned. When activating, the badge needs a UITweener, which is set to
    /// a ping-pong bounce.
    /// </summary>
    public void ActivateNewIcon(bool activate)
    {
        if (newIcon != null)
        {
            if (activate)
            {
                NGUITools.SetActive(newIcon, true);

                UITweener tweener = newIcon.GetComponent<UITweener>();
                tweener.style = UITweener.Style.PingPong;
                tweener.method = UITweener.Method.BounceIn;
            }
            else
            {
                NGUITools.SetActive(newIcon, false);
            }
        }
    }

	/// <summary>
	/// Every active child widget starts at zero alpha and fades to full over alphaTweensDuration.
	/// </summary>
	public void MakeAppear()
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		
		foreach(UIWidget widget in widgets)
		{
			widget.alpha = 0.0f;
			TweenAlpha.Begin(widget.gameObject, alphaTweensDuration, 1.0f);
		}
	}
	
	/// <summary>
	/// Fades the widgets from their current alpha to zero without first resetting it.
	/// </summary>
	public void MakeDisappear()
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>();
		
		foreach(UIWidget widget in widgets)
		{
			TweenAlpha.Begin(widget.gameObject, alphaTweensDuration, 0.0f);
		}
	}
}
