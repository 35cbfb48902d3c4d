/*
 * Builds and runs the horizontal NGUI scroll strip used across the lair screens, choosing which
 * item set to create from the lair manager's current state and, on the map, from the map's scroll
 * state. RefreshItems is the entry coroutine: it destroys old children, calls one Populate method,
 * adds separators, resets the shared selection and drag fields in ResetCommonValues, and may then
 * auto-select an item, after which a pending Show slides the strip up. Taps go through
 * OnScrollMenuItemTapped into SelectItem, which springs the item toward the centre and locks
 * interactions until the spring ends, and into ApplyEffectOfItem, which reports the choice to the
 * lair manager. Most lookups index items, attacks, skins or itemNames by an item's type, so they
 * depend on type matching list position. In the Ninjas state, pressing an unlocked attack and
 * pulling upward shows a floating copy that is handed back to the manager on release.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using ETurtlesLairState = TurtlesLairManager.ETurtlesLairState;

public class TurtlesLairScrollMenu : MonoBehaviour
{
	/// <summary>
	/// Hiding covers both the slide-down and the off-screen rest; Shown is set only once the show
	/// tween has finished, and Show acts only from Hiding while Hide acts only from Shown.
	/// </summary>
	public enum EScrollMenuState {
		Hiding,
		Shown
	}
	/// <summary>
	/// Static request read by PopulateForBankMenu to preselect the first visible pack with a
	/// positive reward in that currency; the populate step and RefreshItems both reset it to None,
	/// so it affects a single refresh.
	/// </summary>
	public enum ESpecialSelectedItemType {
		None,
		LightMoney,
		HardMoney,
	}
	
	public GameObject scrollMenuPanel;
	public GameObject selectedItemOver;
	public UISprite selectedItemOverSprite;
	public AttackScrollMenuItem draggedAttackItem;
	public GameObject leftHelper;
	public GameObject rightHelper;

	public GameObject characterSelectionPanel;
	
	/// <summary>
	/// When true, Update moves items from one end to the other as the panel scrolls and the panel
	/// is not restricted to its bounds; every Populate method that adds items sets it back to
	/// false.
	/// </summary>
	bool endlessLoop = true;
	
	public GameObject menuItemPrefab;
	public GameObject lineSeparatorPrefab;
	/// <summary>
	/// Index into attacks and items of the attack being pressed for dragging, or -1 when no drag is
	/// armed; Update only tracks touches while this is 0 or more.
	/// </summary>
	int currentlyDraggedItemType = -1;
	/// <summary>
	/// -1 means the drag start height has not been recorded yet; the first DraggingItem call stores
	/// the touch y in reference-height units.
	/// </summary>
	float dragHeightBeganAt = -1f;
	
	int draggablePanelDefaultMomentum = 35;
	
	public EScrollMenuState state = EScrollMenuState.Shown;
	/// <summary>
	/// Local y of the whole menu while off-screen; Show tweens it back to y 0.
	/// </summary>
	float hiddenMenuYPos = -330;
	
	const int maxItemsAmountInWidth = 5; // This many items will be displayed on the menu at most, EVEN WITH smaller widths!!!! (should be an odd number!)
	
	/// <summary>
	/// Extra width added to the highlight sprite beyond the centred item's width, so an item 400
	/// wide gets a 500-wide highlight.
	/// </summary>
	int selectedItemOverAdditionnalWidth = 100;

	/// <summary>
	/// A touch must rise more than this many reference units above where the drag began before the
	/// attack copy detaches from the strip.
	/// </summary>
	float itemDragStartHeight = 100.0f;
	/// <summary>
	/// Lower bound on the touch y, in the same units, for the copy to detach.
	/// </summary>
	float itemDragStartMinimumHeight = -400.0f;
	
	/// <summary>
	/// Array order is the left-to-right order of the default map strip; ApplyEffectOfItem casts the
	/// selected type back to a state, so the item type here is expected to be the state's int
	/// value.
	/// </summary>
	ETurtlesLairState[] mapIcons = new ETurtlesLairState[]{
		ETurtlesLairState.Shop,
		ETurtlesLairState.Tutorials,
		ETurtlesLairState.Survival,
		ETurtlesLairState.Trophies,
		ETurtlesLairState.Options
	};

	ETurtlesLairState[] shopIcons = new ETurtlesLairState[]{
		ETurtlesLairState.Food,
		ETurtlesLairState.Training,
		ETurtlesLairState.Gear,
		ETurtlesLairState.Ninjas,
		ETurtlesLairState.Bank
	};

	/// <summary>
	/// RecycleItem picks the state for a recycled item from this array by wrapped slot index.
	/// </summary>
	ETurtlesLairState[] welcomeIcons = new ETurtlesLairState[]{
	};

	/// <summary>
	/// Used when localization is allowed; the second list is the same without Language.
	/// </summary>
	MenuOptions.EOptionsCategory[] optionsIcons = new MenuOptions.EOptionsCategory[]{
		MenuOptions.EOptionsCategory.Audio,
		MenuOptions.EOptionsCategory.Credits,
		MenuOptions.EOptionsCategory.Language,
		MenuOptions.EOptionsCategory.Privacy,
		MenuOptions.EOptionsCategory.RestorePurchases
	};
	
	MenuOptions.EOptionsCategory[] noLocalizationOptionsIcons = new MenuOptions.EOptionsCategory[]{
		MenuOptions.EOptionsCategory.Audio,
		MenuOptions.EOptionsCategory.Credits,
		MenuOptions.EOptionsCategory.Privacy,
		MenuOptions.EOptionsCategory.RestorePurchases
	};
	
	UIScrollView draggablePanel;
	
	/// <summary>
	/// Left-to-right order of the live items; in endless mode Update rotates entries between the
	/// two ends.
	/// </summary>
	List<TurtlesLairScrollMenuItem> items;
	List<GameObject> lineSeparators;
	TurtlesLairScrollMenuItem draggedItem = null;
	/// <summary>
	/// Slot numbers of the leftmost and rightmost items in endless mode; a slot times the item
	/// offset gives an item's x.
	/// </summary>
	int currentStart;
	int currentEnd;
	
	/// <summary>
	/// Set per refresh from the lair manager; when true the item nearest the centre becomes
	/// selected while scrolling and a highlight sits under the centre.
	/// </summary>
	bool selectedAlwaysInCenter;
	/// <summary>
	/// When true, a tap on a new item only selects it and the effect is applied on a tap of the
	/// already-selected item.
	/// </summary>
	bool applyOnlyIfCentered;
	/// <summary>
	/// When true, tapping the already-selected item is not ignored by the tap guard.
	/// </summary>
	bool applyEvenIfCentered;
	/// <summary>
	/// When true, Select and Unselect are called on items as the selection moves; only the Options
	/// menu turns it on.
	/// </summary>
	bool disableSelectedItem;
	
	/// <summary>
	/// Show called before RefreshItems completes only sets shouldShow; Update calls Show again once
	/// both flags are true, then clears them.
	/// </summary>
	bool areItemsRefreshed;
	bool shouldShow;
	/// <summary>
	/// Type of the selected item, or -1 after a reset.
	/// </summary>
	int currentSelectedType;
	TurtlesLairScrollMenuItem currentSelectedItem;
	/// <summary>
	/// True from DeactivateScroll until the centring spring finishes; taps are ignored meanwhile.
	/// </summary>
	bool isBusy;
	bool isDragging;
	
	/// <summary>
	/// Set by StopScrollInput and consumed by the next OnDragProgress call.
	/// </summary>
	bool shouldStopDrag;
	
	public static ESpecialSelectedItemType specialSelectedItemType = ESpecialSelectedItemType.None;
	public static string specialSelectedItemName;
	List<PlayerAttack> attacks;
	List<SkinInfo> skins;
	List<string> itemNames;

	/// <summary>
	/// Screen width in units of a 1536-tall reference screen, computed in Init.
	/// </summary>
	[HideInInspector]
	public int screenWidth;
	/// <summary>
	/// Divisor used to wrap slot numbers into array indices in Update.
	/// </summary>
	int iconsListLength;
	
	void Start()
	{
	}
	
	/* SETUP + ADD TO LIST */
	
	public void Init()
	{
		// All three scroll events reuse the OnDragFinished delegate type, which fits any
		// parameterless handler.
		draggablePanel = scrollMenuPanel.GetComponent<UIScrollView>();
		draggablePanel.onDragStarted += new UIScrollView.OnDragFinished(OnDragStarted);
		draggablePanel.onDragProgress += new UIScrollView.OnDragFinished(OnDragProgress);
		draggablePanel.onDragFinished += new UIScrollView.OnDragFinished(OnDragFinished);

		screenWidth = Screen.width;
		int screenHeight = Screen.height;
		int referenceHeight = 1536;
		// Integer math, multiplication first. Example: a 1920x1080 screen gives 1536*1920/1080 =
		// 2730, and a 2048x1536 screen stays 2048.
		screenWidth = referenceHeight*screenWidth/screenHeight;
		UIPanel panel = scrollMenuPanel.GetComponent<UIPanel>();
		// Keeps the clip region's centre and height but makes its width the reference screen
		// width.
		Vector4 reg = new Vector4(panel.baseClipRegion.x, panel.baseClipRegion.y, screenWidth, panel.baseClipRegion.w);
		panel.baseClipRegion = reg;
		
		// The parent is activated so the drag copy can appear later, while the copy itself starts
		// hidden.
		NGUITools.SetActive(draggedAttackItem.transform.parent.gameObject, true);
		draggedAttackItem.MakeDisappear();

		NGUITools.SetActive(characterSelectionPanel, false);
		
		NGUITools.SetActive(selectedItemOver, false);
		
		// Starts off-screen with no tween, so a Show call is needed before the strip is visible.
		state = EScrollMenuState.Hiding;
		transform.localPosition = new Vector3(transform.localPosition.x, hiddenMenuYPos, transform.localPosition.z);
	}
	
	/// <summary>
	/// Returns the index to auto-select, or -1 for none; which layout is built depends only on
	/// MenuMap.scrollState.
	/// </summary>
	int PopulateForMapMenu()
	{
		items = new List<TurtlesLairScrollMenuItem>();
	
		if (MenuMap.scrollState == MenuMap.EMapScrollState.Default) {
			// Five icons give each a fifth of the reference width.
			float itemWidth = GetItemsOffset(mapIcons.Length);

			// First, place them from left to right.
			float xOffset = -(mapIcons.Length-1)*itemWidth/2;
			// Starting at -(n-1)*w/2 centres the row on x 0. Example: 5 icons of width 400 sit at
			// -800, -400, 0, 400 and 800.
			for (int i = 0; i < mapIcons.Length; i++) {
				ETurtlesLairState state = mapIcons[i];
				GameObject go = NGUITools.AddChild(scrollMenuPanel, menuItemPrefab);
				TurtlesLairScrollMenuItem item = go.GetComponent<TurtlesLairScrollMenuItem>();
				item.Init(state, itemWidth);
				go.transform.localPosition = new Vector3(xOffset, 0, 0);
				items.Add(item);
				
				xOffset += itemWidth;
			}
			endlessLoop = false;
			return -1;
		} else if (MenuMap.scrollState == MenuMap.EMapScrollState.Level || MenuMap.scrollState == MenuMap.EMapScrollState.LevelLocked || MenuMap.scrollState == MenuMap.EMapScrollState.Survival || MenuMap.scrollState == MenuMap.EMapScrollState.Tuto) {
			
			float sideItemsWidth = 250.0f;
			// The five buttons fill the width exactly: 2*250 + 2*middle + big (2*middle) = 500 +
			// 4*middle = screenWidth. Example: width 2048 gives middle 387 and big 774.
			float middleItemWidth = (screenWidth-2*sideItemsWidth)/4;
			float bigItemWidth = 2*middleItemWidth;

			// left arrow
			GameObject go = NGUITools.AddChild(scrollMenuPanel, menuItemPrefab);
			// Buttons are added in the order of EMapScrollViewButtonType, because
			// UpdateInfoRankingButton, UpdateCurrentItem and GetMapLevelButton index items by that
			// enum cast to int.
			TurtlesLairScrollMenuItem item = go.GetComponent<TurtlesLairScrollMenuItem>();
			item.InitMapLevelButton(MenuMap.EMapScrollViewButtonType.PreviousLevel, sideItemsWidth);
			// Positions make neighbouring edges touch: the left arrow's centre is 125 in from the
			// left edge, Fight sits at 0 and the right arrow mirrors the left.
			go.transform.localPosition = new Vector3(-screenWidth/2f+sideItemsWidth/2, 0, 0);
			items.Add(item);

			// change turtle
			go = NGUITools.AddChild(scrollMenuPanel, menuItemPrefab);
			item = go.GetComponent<TurtlesLairScrollMenuItem>();
			item.InitMapLevelButton(MenuMap.EMapScrollViewButtonType.ChangeTurtle, middleItemWidth);
			go.transform.localPosition = new Vector3(-screenWidth/2f+sideItemsWidth+middleItemWidth/2, 0, 0);
			items.Add(item);

			// Fight Button
			go = NGUITools.AddChild(scrollMenuPanel, menuItemPrefab);
			item = go.GetComponent<TurtlesLairScrollMenuItem>();
			item.InitMapLevelButton(MenuMap.EMapScrollViewButtonType.Fight, bigItemWidth);
			go.transform.localPosition = new Vector3(0, 0, 0);
			items.Add(item);

			// Ranking Button
			go = NGUITools.AddChild(scrollMenuPanel, menuItemPrefab);
			item = go.GetComponent<TurtlesLairScrollMenuItem>();
			item.InitMapLevelButton(MenuMap.EMapScrollViewButtonType.Rankings, middleItemWidth);
			go.transform.localPosition = new Vector3(bigItemWidth/2+middleItemWidth/2, 0, 0);
			items.Add(item);

			// right arrow
			go = NGUITools.AddChild(scrollMenuPanel, menuItemPrefab);
			item = go.GetComponent<TurtlesLairScrollMenuItem>();
			item.InitMapLevelButton(MenuMap.EMapScrollViewButtonType.NextLevel, sideItemsWidth);
			go.transform.localPosition = new Vector3(screenWidth/2f-sideItemsWidth/2, 0, 0);
			items.Add(item);

			endlessLoop = false;
			return -1;
		}
		else if (MenuMap.scrollState == MenuMap.EMapScrollState.BoosterSelection) {
			
			// Booster layout starts at x 0 and advances by a fifth of the width, so the first item
			// sits at the centre rather than the row being centred.
			items = new List<TurtlesLairScrollMenuItem>();
			
			GameObject itemPrefab = (GameObject)Resources.Load("BoostScrollMenuItem");
			
			float itemWidth = GetItemsOffset(maxItemsAmountInWidth);

			Dictionary<string, object> dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters);
			// Dictionary key order gives item order, and itemNames[i] later turns an item type
			// back into a booster name.
			itemNames = new List<string>(dict.Keys);
			
			float xOffset = 0;
			for (int i = 0; i < itemNames.Count; i++) {
				string itemName = itemNames[i];
				Dictionary<string, object> itemDict = (Dictionary<string, object>)dict[itemName];
				
				string atlasName = (string)itemDict["atlas"];
				UIAtlas atlas = ((GameObject)Resources.Load(atlasName, typeof(GameObject))).GetComponent<UIAtlas>();
				string spriteName = (string)itemDict["sprite_name"];
				
				GameObject go = NGUITools.AddChild(scrollMenuPanel, itemPrefab);
				BoostScrollMenuItem item = go.GetComponent<BoostScrollMenuItem>();
				item.InitMapBoost(i, itemName, spriteName, atlas, itemWidth);
				
				go.transform.localPosition = new Vector3(xOffset, 0, 0);
				
				items.Add(item);
				
				xOffset += itemWidth;
			}
			
			endlessLoop = false;
			// Lets a tap on the selected booster pass the guard again, so it can be toggled
			// repeatedly; returning 0 auto-selects the first booster.
			applyEvenIfCentered = true;
			return 0;
		} else {
			// Other scroll states add no items and request no auto-selection.
			return -1;
		}
	}
	
	/// <summary>
	/// Swaps the label on the Rankings button; it depends on the level layout where list index
	/// equals the button enum.
	/// </summary>
	public void UpdateInfoRankingButton(bool info){
		if (info){
			items[(int)MenuMap.EMapScrollViewButtonType.Rankings].itemName.text = Localization.Get("map_level_info_scroll_button_info");
			
		}
		else{
			items[(int)MenuMap.EMapScrollViewButtonType.Rankings].itemName.text = Localization.Get("map_level_info_scroll_button_rankings");
		}
	}
	
	void PopulateForCharacterSelection()
	{
		items = new List<TurtlesLairScrollMenuItem>();
		// A copy of the names, so itemNames can be indexed by item type.
		itemNames = new List<string>(TurtlesLairManager.instance.characterSelection.pawnsNames);
		
		float itemWidth = GetItemsOffset(itemNames.Count);

		float xOffset = -(itemNames.Count - 1) * itemWidth / 2;
		for (int i = 0; i < itemNames.Count; i++) {
			GameObject go = NGUITools.AddChild(scrollMenuPanel, menuItemPrefab);
			TurtlesLairScrollMenuItem item = go.GetComponent<TurtlesLairScrollMenuItem>();
			item.InitCharacter(i, itemNames[i], itemWidth);
			go.transform.localPosition = new Vector3(xOffset, 0, 0);
			items.Add(item);
			
			xOffset += itemWidth;
		}
		endlessLoop = false;
	}

	void PopulateForShopMenu()
	{
		items = new List<TurtlesLairScrollMenuItem>();
		
		float itemWidth = GetItemsOffset(shopIcons.Length);

		// First, place them from left to right.
		float xOffset = -(shopIcons.Length-1)*itemWidth/2;
		for (int i = 0; i < shopIcons.Length; i++) {
			ETurtlesLairState state = shopIcons[i];
			GameObject go = NGUITools.AddChild(scrollMenuPanel, menuItemPrefab);
			TurtlesLairScrollMenuItem item = go.GetComponent<TurtlesLairScrollMenuItem>();
			item.Init(state, itemWidth);
			go.transform.localPosition = new Vector3(xOffset, 0, 0);
			items.Add(item);
			
			xOffset += itemWidth;
		}
		endlessLoop = false;
	}

	void PopulateForOptionsMenu()
	{
		items = new List<TurtlesLairScrollMenuItem>();
		
		// Without localization the Language entry is left out, giving four options instead of
		// five.
		MenuOptions.EOptionsCategory[] icons = optionsIcons;
		if (!Tweakables.allowLocalization) {
			icons = noLocalizationOptionsIcons;
		}
		 
		float itemWidth = GetItemsOffset(icons.Length);
		
		// First, place them from left to right.
		float xOffset = -(icons.Length-1)*itemWidth/2;
		for (int i = 0; i < icons.Length; i++) {
			MenuOptions.EOptionsCategory optionsCategory = icons[i];
			GameObject go = NGUITools.AddChild(scrollMenuPanel, menuItemPrefab);
			TurtlesLairScrollMenuItem item = go.GetComponent<TurtlesLairScrollMenuItem>();
			item.InitSetting(optionsCategory, itemWidth);
			go.transform.localPosition = new Vector3(xOffset, 0, 0);
			items.Add(item);
			
			xOffset += itemWidth;
		}
		endlessLoop = false;
	}
	
	int PopulateForNinjasMenu()
	{
		items = new List<TurtlesLairScrollMenuItem>();
		
		GameObject itemPrefab = (GameObject)Resources.Load("AttackScrollMenuItem");
		
		// A sorted copy of the character's attacks, so item types index the sorted order, not the
		// character's list.
		attacks = new List<PlayerAttack>(PlayerParameters.getInstance().getCharacter(TurtlesLairManager.instance.currentCharacter).attackList);
		attacks.Sort(new System.Comparison<PlayerAttack>(PlayerAttack.compareForNinjasMenu));
		int itemsAmount = attacks.Count;
		
		// Items are always a fifth of the width here, so more than five attacks overflow and the
		// panel stays draggable.
		float itemWidth = GetItemsOffset(maxItemsAmountInWidth);
		
		float xOffset = 0;
		int selectedAttackIndex = 0;
		for (int i = 0; i < itemsAmount; i++) {
			GameObject go = NGUITools.AddChild(scrollMenuPanel, itemPrefab);
			AttackScrollMenuItem item = go.GetComponent<AttackScrollMenuItem>();
			item.InitAttack(i, attacks[i], itemWidth);
			go.transform.localPosition = new Vector3(xOffset, 0, 0);
			items.Add(item);
			
			// A pending special name takes precedence over MenuNinja.currentSelectedAttack; if
			// several attacks match, the last match wins, and with no match the first item is
			// chosen.
			if (!string.IsNullOrEmpty(specialSelectedItemName)) {
				if (specialSelectedItemName.Equals(attacks[i].attackName)) {
					selectedAttackIndex = i;
				}
			} else if (attacks[i] == MenuNinja.currentSelectedAttack) {
				selectedAttackIndex = i;
			}
			
			xOffset += itemWidth;
		}
		endlessLoop = false;
		return selectedAttackIndex;
	}
	
	int PopulateForGearsMenu()
	{
		items = new List<TurtlesLairScrollMenuItem>();
		int selectedSkinIndex = 0;
		
		float itemWidth = GetItemsOffset(maxItemsAmountInWidth);
		
		// Copies the skin list for the current character so skins[type] matches each item.
		skins = new List<SkinInfo>(GameParameters.GetInstance().skinSettingsDictionary[TurtlesLairManager.instance.currentCharacter]);
		PlayerCharacter character = PlayerParameters.getInstance().getCharacter(TurtlesLairManager.instance.currentCharacter);
		int itemsAmount = skins.Count;
		
		float xOffset = 0;
		// The menu's remembered skin name wins; otherwise the character's current skin is
		// preselected.
		string specifiedSkinName = MenuGears.currentSkinName;
		if (string.IsNullOrEmpty(specifiedSkinName)) {
			specifiedSkinName = character.currentSkin;
		}
		for (int i = 0; i < itemsAmount; i++) {
			GameObject go = NGUITools.AddChild(scrollMenuPanel, menuItemPrefab);
			TurtlesLairScrollMenuItem item = go.GetComponent<TurtlesLairScrollMenuItem>();
			bool isCurrent = false;
			// The current marker comes only from the character's equipped skin, independent of
			// which skin gets preselected.
			if (character.currentSkin.Equals(skins[i].name)) {
				isCurrent = true;
			}
			item.InitGear(i, skins[i], isCurrent, itemWidth);
			
			if (!string.IsNullOrEmpty(specialSelectedItemName)) {
				if (skins[i].name.Equals(specialSelectedItemName)) {
					selectedSkinIndex = i;
				}
			} else if (specifiedSkinName.Equals(skins[i].name)) {
				selectedSkinIndex = i;
			}
			
			go.transform.localPosition = new Vector3(xOffset, 0, 0);
			items.Add(item);
			
			xOffset += itemWidth;
		}
		endlessLoop = false;
		return selectedSkinIndex;
	}
	
	/// <summary>
	/// Same booster source as map booster selection, but items use InitBoost; the first item is
	/// always preselected.
	/// </summary>
	int PopulateForFoodMenu()
	{
		items = new List<TurtlesLairScrollMenuItem>();
		
		GameObject itemPrefab = (GameObject)Resources.Load("BoostScrollMenuItem");
		
		float itemWidth = GetItemsOffset(maxItemsAmountInWidth);
		
		Dictionary<string, object> dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters);
		itemNames = new List<string>(dict.Keys);
		
		float xOffset = 0;
		for (int i = 0; i < itemNames.Count; i++) {
			string itemName = itemNames[i];
			Dictionary<string, object> itemDict = (Dictionary<string, object>)dict[itemName];
			
			string atlasName = (string)itemDict["atlas"];
			UIAtlas atlas = ((GameObject)Resources.Load(atlasName, typeof(GameObject))).GetComponent<UIAtlas>();
			string spriteName = (string)itemDict["sprite_name"];
			
			GameObject go = NGUITools.AddChild(scrollMenuPanel, itemPrefab);
			BoostScrollMenuItem item = go.GetComponent<BoostScrollMenuItem>();
			item.InitBoost(i, itemName, spriteName, atlas, itemWidth);
			
			go.transform.localPosition = new Vector3(xOffset, 0, 0);
			
			items.Add(item);
			
			xOffset += itemWidth;
		}
		
		endlessLoop = false;
		return 0;
	}

	int PopulateForTrainingMenu()
	{
		items = new List<TurtlesLairScrollMenuItem>();
		
		float itemWidth = GetItemsOffset(maxItemsAmountInWidth);
		
		Dictionary<string, object> dict = GameParameters.GetInstance().GetTrainingDictionary(TurtlesLairManager.instance.currentCharacter);
		itemNames = new List<string>(dict.Keys);
		
		float xOffset = 0;
		int selectedTrainingIndex = 0;
		for (int i = 0; i < itemNames.Count; i++) {
			string itemName = itemNames[i];
			Dictionary<string, object> itemDict = (Dictionary<string, object>)dict[itemName];
			
			string atlasName = (string)itemDict["atlas"];
			UIAtlas atlas = ((GameObject)Resources.Load(atlasName, typeof(GameObject))).GetComponent<UIAtlas>();
			string spriteName = (string)itemDict["sprite_name"];
			
			GameObject go = NGUITools.AddChild(scrollMenuPanel, menuItemPrefab);
			TurtlesLairScrollMenuItem item = go.GetComponent<TurtlesLairScrollMenuItem>();
			item.InitTraining(i, itemName, spriteName, atlas, itemWidth);
			
			go.transform.localPosition = new Vector3(xOffset, 0, 0);
			
			items.Add(item);
			
			// Preselects the item matching the pending purchase name; with no match the first item
			// is used.
			if (itemName.Equals(MenuTraining.selectedPurchaseItemName)) {
				selectedTrainingIndex = i;	
			}
			
			xOffset += itemWidth;
		}
		
		endlessLoop = false;
		return selectedTrainingIndex;
	}
	
	/// <summary>
	/// Packs marked hidden are skipped: i still counts them, so an item's type stays its index into
	/// itemNames, while xOffset only advances for visible packs and leaves no gaps on screen.
	/// </summary>
	int PopulateForBankMenu()
	{
		items = new List<TurtlesLairScrollMenuItem>();
		
		float itemWidth = GetItemsOffset(maxItemsAmountInWidth);
		
		Dictionary<string, object> dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.CheatPacks);
		itemNames = new List<string>(dict.Keys);
		
		float xOffset = 0;
		int selectedPackIndex = 0;
		for (int i = 0; i < itemNames.Count; i++) {
			string itemName = itemNames[i];
			Dictionary<string, object> itemDict = (Dictionary<string, object>)dict[itemName];
			if (!(bool)itemDict["hidden"]) {
				string atlasName = (string)itemDict["atlas"];
				UIAtlas atlas = ((GameObject)Resources.Load(atlasName, typeof(GameObject))).GetComponent<UIAtlas>();
				string spriteName = (string)itemDict["sprite_name"];
				
				GameObject go = NGUITools.AddChild(scrollMenuPanel, menuItemPrefab);
				TurtlesLairScrollMenuItem item = go.GetComponent<TurtlesLairScrollMenuItem>();
				item.InitBank(i, itemName, spriteName, atlas, itemWidth);
				
				go.transform.localPosition = new Vector3(xOffset, 0, 0);
				
				items.Add(item);
				
				if (specialSelectedItemType == ESpecialSelectedItemType.HardMoney) {
					// Rewards are read as boxed long values and then narrowed to int. Once a pack
					// matches, the type is reset to None, so the first visible matching pack wins.
					if (itemDict["hard_reward"] != null && (int)((long)itemDict["hard_reward"]) > 0) {
						selectedPackIndex = i;
						specialSelectedItemType = ESpecialSelectedItemType.None;
					}
				} else if (specialSelectedItemType == ESpecialSelectedItemType.LightMoney) {
					if (itemDict["coins_reward"] != null && (int)((long)itemDict["coins_reward"]) > 0) {
						selectedPackIndex = i;
						specialSelectedItemType = ESpecialSelectedItemType.None;
					}
				} 
				
				xOffset += itemWidth;
			}
		}
		
		endlessLoop = false;
		return selectedPackIndex;
	}
	
	/// <summary>
	/// Places one separator at the left edge of the first item, then one at the right edge of each
	/// item. Example: an item at x 400 of width 400 gets a separator at 600.
	/// </summary>
	void AddLineSeparators()
	{
		lineSeparators = new List<GameObject>();
		
		if (items.Count > 0) {
			// Items narrower than 10 units get no separators at all; the list stays empty so
			// CleanupItems has nothing to destroy.
			if (items[0].GetWidth() < 10) {
				return;
			}
			GameObject lineSep = NGUITools.AddChild(scrollMenuPanel, lineSeparatorPrefab);
			lineSep.transform.localPosition = new Vector3(items[0].transform.localPosition.x - items[0].GetWidth()/2, 0, 0);
			lineSeparators.Add(lineSep);
		}
		for (int i = 0; i < items.Count; i++) {
			GameObject lineSep = NGUITools.AddChild(scrollMenuPanel, lineSeparatorPrefab);
			lineSep.transform.localPosition = new Vector3(items[i].transform.localPosition.x + items[i].GetWidth()/2, 0, 0);
			lineSeparators.Add(lineSep);
		}
	}
	
	/// <summary>
	/// Reads the last entry of items, so it needs at least one item; it must run after population
	/// and before AutoSelect, since it clears the selection.
	/// </summary>
	void ResetCommonValues()
	{
		// A very high spring strength snaps the panel back to x 0 almost at once.
		SpringPanel.Begin(scrollMenuPanel, new Vector3(0, scrollMenuPanel.transform.localPosition.y, scrollMenuPanel.transform.localPosition.z), 1000000.0f);
		
		draggablePanel.restrictWithinPanel = !endlessLoop;
		
		// The last item's width is used unless centring is on, where the fixed fifth-of-screen
		// width applies.
		float itemWidth = items[items.Count-1].GetWidth();
		if (selectedAlwaysInCenter) {
			itemWidth = GetItemsOffset(maxItemsAmountInWidth);
		}
		
		// Dragging is disabled when the last item's centre lies within half a screen minus half an
		// item (plus 1 of slack). Example: width 2048 and 5 centred items of 409.6 put the last at
		// 819.2, under the limit 820.2, so the panel is disabled.
		if (!endlessLoop && !selectedAlwaysInCenter && items[items.Count-1].transform.localPosition.x <= screenWidth/2f-itemWidth/2+1) {
			draggablePanel.enabled = false;
		} else {
			draggablePanel.enabled = true;
		}
		
		// Clears the selection and hides any floating attack copy left from a previous drag.
		currentSelectedItem = null;
		currentSelectedType = -1;
		if (draggedItem != null) {
			NGUITools.SetActive(draggedItem.gameObject, false);
			draggedItem = null;
		}
		isBusy = false;
		currentlyDraggedItemType = -1;
		dragHeightBeganAt = -1f;
		shouldStopDrag = false;
		
		if (selectedAlwaysInCenter) {
			draggablePanel.momentumAmount = draggablePanelDefaultMomentum;
			
			NGUITools.SetActive(selectedItemOver, true);
			// The highlight is sized to the item width plus the extra margin.
			selectedItemOverSprite.width = (int)(itemWidth + selectedItemOverAdditionnalWidth);
			
			NGUITools.SetActive(leftHelper, true);
			NGUITools.SetActive(rightHelper, true);
			
			// This is half of the clip width (z). The helpers sit half a screen
			// beyond the first and last items so the end items can still reach the centre.
			float halfClipWidth = scrollMenuPanel.GetComponent<UIPanel>().baseClipRegion.z / 2;
			leftHelper.transform.localPosition = new Vector3(-halfClipWidth, leftHelper.transform.localPosition.y, leftHelper.transform.localPosition.z);
			rightHelper.transform.localPosition = new Vector3(items[items.Count-1].transform.localPosition.x + halfClipWidth, leftHelper.transform.localPosition.y, leftHelper.transform.localPosition.z);
		} else {
			draggablePanel.momentumAmount = draggablePanelDefaultMomentum;
			
			NGUITools.SetActive(selectedItemOver, false);
			
			NGUITools.SetActive(leftHelper, false);
			NGUITools.SetActive(rightHelper, false);
		}
	}
	
	/// <summary>
	/// Used after attacks change: it re-sorts them and re-inits each item with the attack at its
	/// type index, so positions stay fixed while contents follow the new order; then it selects the
	/// given attack through a fake tap that skips the guard.
	/// </summary>
	public void UpdateItemsAndSelect(System.Object selectedItem)
	{
		if (TurtlesLairManager.instance.currentState == ETurtlesLairState.Ninjas) {
			
			attacks.Sort(new System.Comparison<PlayerAttack>(PlayerAttack.compareForNinjasMenu));
			
			foreach (TurtlesLairScrollMenuItem item in items) {
				((AttackScrollMenuItem)item).InitAttack(item.type, attacks[item.type], 0);
			}
			if (selectedItem != null) {
				int index = attacks.IndexOf((PlayerAttack)selectedItem);
				OnScrollMenuItemTapped(items[index], true, true);
			}
		} else if (TurtlesLairManager.instance.currentState == ETurtlesLairState.Options) {
			foreach (TurtlesLairScrollMenuItem item in items) {
				item.UpdateSettingLanguage();
			}
		}
	}
	
	/// <summary>
	/// Refreshes only the selected item for the current state; in the map states it re-inits the
	/// level buttons with width -1 and switches Fight on for Level and off for LevelLocked.
	/// </summary>
	public void UpdateCurrentItem()
	{
		if (TurtlesLairManager.instance.currentState == ETurtlesLairState.Gear) {
			items[currentSelectedType].InitGear(currentSelectedType, skins[currentSelectedType], false, 0.0f);
		} else if (TurtlesLairManager.instance.currentState == ETurtlesLairState.Food) {
			((BoostScrollMenuItem)items[currentSelectedType]).UpdateCount(itemNames[currentSelectedType]);
		} else if (TurtlesLairManager.instance.currentState == ETurtlesLairState.Training) {
			items[currentSelectedType].UpdateTraining(itemNames[currentSelectedType]);
		} else if (TurtlesLairManager.instance.currentState == ETurtlesLairState.Bank) {
			items[currentSelectedType].UpdateBank(itemNames[currentSelectedType]);
		} else if (TurtlesLairManager.instance.currentState == ETurtlesLairState.Map) {
			if (MenuMap.scrollState == MenuMap.EMapScrollState.Level) {
				items[(int)MenuMap.EMapScrollViewButtonType.PreviousLevel].InitMapLevelButton(MenuMap.EMapScrollViewButtonType.PreviousLevel, -1);
				items[(int)MenuMap.EMapScrollViewButtonType.ChangeTurtle].InitMapLevelButton(MenuMap.EMapScrollViewButtonType.ChangeTurtle, -1);
				items[(int)MenuMap.EMapScrollViewButtonType.Fight].GetComponent<UIButton>().isEnabled = true;
				items[(int)MenuMap.EMapScrollViewButtonType.Rankings].InitMapLevelButton(MenuMap.EMapScrollViewButtonType.Rankings, -1);
				items[(int)MenuMap.EMapScrollViewButtonType.NextLevel].InitMapLevelButton(MenuMap.EMapScrollViewButtonType.NextLevel, -1);
			} else if (MenuMap.scrollState == MenuMap.EMapScrollState.LevelLocked) {
				items[(int)MenuMap.EMapScrollViewButtonType.PreviousLevel].InitMapLevelButton(MenuMap.EMapScrollViewButtonType.PreviousLevel, -1);
				items[(int)MenuMap.EMapScrollViewButtonType.ChangeTurtle].InitMapLevelButton(MenuMap.EMapScrollViewButtonType.ChangeTurtle, -1);
				items[(int)MenuMap.EMapScrollViewButtonType.Fight].GetComponent<UIButton>().isEnabled = false;
				items[(int)MenuMap.EMapScrollViewButtonType.Rankings].InitMapLevelButton(MenuMap.EMapScrollViewButtonType.Rankings, -1);
				items[(int)MenuMap.EMapScrollViewButtonType.NextLevel].InitMapLevelButton(MenuMap.EMapScrollViewButtonType.NextLevel, -1);
			} else if (MenuMap.scrollState == MenuMap.EMapScrollState.Survival || MenuMap.scrollState == MenuMap.EMapScrollState.Tuto) {
				items[(int)MenuMap.EMapScrollViewButtonType.PreviousLevel].InitMapLevelButton(MenuMap.EMapScrollViewButtonType.PreviousLevel, -1);
				items[(int)MenuMap.EMapScrollViewButtonType.Fight].InitMapLevelButton(MenuMap.EMapScrollViewButtonType.Fight, -1);
				items[(int)MenuMap.EMapScrollViewButtonType.NextLevel].InitMapLevelButton(MenuMap.EMapScrollViewButtonType.NextLevel, -1);
			}
		}
	}
	
	/// <summary>
	/// Only the Food menu needs all counts refreshed at once.
	/// </summary>
	public void UpdateAllItems()
	{
		if (TurtlesLairManager.instance.currentState == ETurtlesLairState.Food) {
			for (int i = 0; i < items.Count; i++) {
				((BoostScrollMenuItem)items[i]).UpdateCount(itemNames[i]);
			}
		}
	}
	
	public void UpdateShopNewIcons(string characterName)
	{
		foreach (TurtlesLairScrollMenuItem item in items) {
			item.UpdateNewIconForShop(characterName);
		}
	}

	/// <summary>
	/// Checks every item of the selected type and unchecks all others.
	/// </summary>
	public void CheckCurrentItem()
	{
		foreach (TurtlesLairScrollMenuItem item in items) {
			if (item.type == currentSelectedType) {
				item.Check();
			} else {
				item.Uncheck();
			}
		}
	}
	
	/// <summary>
	/// In endless mode it moves one item per frame between the ends of the row and keeps the
	/// selection on the nearest copy of its type. It also feeds touches to an armed attack drag and
	/// runs a Show that was deferred.
	/// </summary>
	void Update()
	{
		if (items != null) {
			if (endlessLoop) {
				float localX = scrollMenuPanel.transform.localPosition.x;
				// -localX is the view centre in content coordinates. Example: offset 400, width
				// 2000 and currentEnd 3 recycle the leftmost item once the centre passes 200,
				// since 200 + 1000 > 1200.
				if (-localX + screenWidth / 2 > currentEnd * GetItemsOffset(maxItemsAmountInWidth)) {
					TurtlesLairScrollMenuItem item = items[0];
					items.RemoveAt(0);
					// The selected item is about to be reused, so the nearest remaining copy of
					// the same type takes over as the selection.
					if (item == currentSelectedItem) {
						FindNewCurrentSelectedItem();
					}
					currentStart++;
					currentEnd++;
					// A double modulo keeps the index in 0..iconsListLength-1 even when currentEnd
					// is negative. Example: with length 5 and currentEnd -7, -7 % 5 = -2, (-2 + 5)
					// % 5 = 3.
					int index = ((currentEnd % iconsListLength)+iconsListLength) % iconsListLength;
					
					items.Add(item);
					item.transform.localPosition = new Vector3(currentEnd * GetItemsOffset(maxItemsAmountInWidth), 0, 0);
					RecycleItem(item, index);
				} else if (-localX - screenWidth / 2 < currentStart * GetItemsOffset(maxItemsAmountInWidth)) {
					int lastIndex = items.Count - 1;
					TurtlesLairScrollMenuItem item = items[lastIndex];
					items.RemoveAt(lastIndex);
					if (item == currentSelectedItem) {
						FindNewCurrentSelectedItem();
					}
					currentStart--;
					currentEnd--;
					int index = ((currentStart % iconsListLength) + iconsListLength) % iconsListLength;
					
					items.Insert(0, item);
					item.transform.localPosition = new Vector3(currentStart * GetItemsOffset(maxItemsAmountInWidth), 0, 0);
					RecycleItem(item, index);
				}
				
				// Once the selected copy drifts more than half a screen from the view centre, the
				// selection moves to the closest copy of the same type.
				if (currentSelectedItem != null) {
					float dist = Mathf.Abs(currentSelectedItem.transform.localPosition.x + localX);
					if (dist > screenWidth / 2) {
						foreach (TurtlesLairScrollMenuItem item in items) {
							if (item != currentSelectedItem) {
								if (item.type == currentSelectedItem.type) {
									if (Mathf.Abs(item.transform.localPosition.x + localX) < dist) {
										currentSelectedItem = item;
									}
								}
							}
						}
					}
				}
			}
			
			// Each touch moves the drag copy; when no touches remain the drag ends and the attack
			// is dropped.
			if (currentlyDraggedItemType >= 0) {
				if (Input.touchCount > 0) {
					foreach (Touch touch in Input.touches) {
						DraggingItem(new Vector3(touch.position.x, touch.position.y, 0));
					}
				} else {
					StoppedDraggingItem();
				}
			}
		}
		if (shouldShow && areItemsRefreshed) {
			Show();
			shouldShow = false;
			areItemsRefreshed = false;
		}
	}
	
	/// <summary>
	/// Re-inits a recycled item with the state for its wrapped slot, marks it if that state is
	/// selected, and adopts it as the selected item when none is set.
	/// </summary>
	private void RecycleItem(TurtlesLairScrollMenuItem item, int index)
	{
		ETurtlesLairState state = welcomeIcons[index];
		item.Init(state, 0, (int)state == currentSelectedType);
		if (currentSelectedItem == null && (int)state == currentSelectedType) {
			currentSelectedItem = item;
		}
	}
	
	/// <summary>
	/// Cancels a running centring spring and its callback, so it cannot finish and unlock
	/// interactions in the middle of a drag.
	/// </summary>
	void OnDragStarted()
	{
		SpringPanel sp = scrollMenuPanel.GetComponent<SpringPanel>();
		if (sp.enabled) {
			sp.onFinished -= OnSpringPanelFinished;
			sp.enabled = false;
		}
		
		isDragging = true;
	}
	
	/// <summary>
	/// The guard ignores taps while busy, while not fully shown, when the item is unavailable, or
	/// when re-tapping the selected type unless an apply flag is set or items are not selectable
	/// right now; ignoreState bypasses all of it, and fakeTape turns off realTap.
	/// </summary>
	public void OnScrollMenuItemTapped(TurtlesLairScrollMenuItem item, bool ignoreState = false, bool fakeTape = false, bool immediate = false)
	{
		if (!ignoreState) {
			if (isBusy || state != EScrollMenuState.Shown || (item.type == currentSelectedType && !applyOnlyIfCentered && !applyEvenIfCentered && TurtlesLairManager.instance.AreScrollMenuitemsSelectableRightNow()) || !IsItemAvailableForTap(item)) {
				Debug.Log ("Ignoring scroll menu item tap.");
				return;
			}
		}
		
		bool wasAlreadySelected = item.type == currentSelectedType;
		SelectItem(item, true, immediate);
		// With applyOnlyIfCentered the first tap only selects, and the effect runs when the tapped
		// item was already selected.
		if (!applyOnlyIfCentered || wasAlreadySelected) {
			ApplyEffectOfItem(item, !fakeTape);
		}
	}
	
	/// <summary>
	/// Reports the selection to the lair manager according to the current state; character
	/// selection takes precedence over every menu state.
	/// </summary>
	void ApplyEffectOfItem(TurtlesLairScrollMenuItem item, bool realTap = false)
	{
		ETurtlesLairState state = TurtlesLairManager.instance.currentState;

		if (TurtlesLairManager.instance.isSelectingCharacter) {
			TurtlesLairManager.instance.characterSelection.FinishCharacterSelection(item.type);
		} else if (state == ETurtlesLairState.Map) {
			if (MenuMap.scrollState == MenuMap.EMapScrollState.Default) {
				// In the default map the selected type is the lair state itself; in level layouts
				// item.type is the button enum instead.
				TurtlesLairManager.instance.OnSpecialScrollMenuItemTapped((ETurtlesLairState)currentSelectedType);
			} else if (MenuMap.scrollState == MenuMap.EMapScrollState.Level || MenuMap.scrollState == MenuMap.EMapScrollState.LevelLocked || MenuMap.scrollState == MenuMap.EMapScrollState.Survival || MenuMap.scrollState == MenuMap.EMapScrollState.Tuto) {
				TurtlesLairManager.instance.OnSpecialScrollMenuItemTapped(item.type);
			} else if (MenuMap.scrollState == MenuMap.EMapScrollState.BoosterSelection) {
				string itemName = itemNames[item.type];
				TurtlesLairManager.instance.OnSpecialScrollMenuItemTapped(itemName);
				int count = PlayerParameters.getInstance().GetItemAmount(itemName);
				// Adjusts the count shown on the booster before toggling. Example: a player with 3
				// in a running survival game, tapping an unchecked booster not in the inventory,
				// gets 2; outside survival, any unchecked booster gets one less.
				if (MenuMap.shouldOpenSurvival) {
					bool isSurvival = !string.IsNullOrEmpty(PlayerParameters.getInstance().GetCurrentSurvivalGame());
					bool hasBooster = MenuMap.inventory.Contains(itemName);
					
					if (isSurvival) {
						if (item.IsChecked() && hasBooster) {
							count += 1;
						} else if (!item.IsChecked() && !hasBooster) {
							count -= 1;
						}
					} else {
						if (!item.IsChecked()) {
							count -= 1;
						}
					}
				}
				if (realTap) {
					item.ToggleMapBoost(count);
				}
			}
		} else if (state == ETurtlesLairState.Shop) {
			TurtlesLairManager.instance.GoTo((ETurtlesLairState)currentSelectedType);
		} else if (state == ETurtlesLairState.Ninjas) {
			TurtlesLairManager.instance.OnSpecialScrollMenuItemTapped(attacks[currentSelectedType]);
			// Applying a new attack also records that the player has seen it.
			if (currentSelectedItem.IsNewItem()) {
				string attackName = attacks[currentSelectedType].attackName;
				PlayerParameters.getInstance().DidSeeNewAttack(attackName);
			}
		} else if (state == ETurtlesLairState.Gear) {
			TurtlesLairManager.instance.OnSpecialScrollMenuItemTapped(skins[currentSelectedType]);
			if (currentSelectedItem.IsNewItem()) {
				string gearName = skins[currentSelectedType].name;
				PlayerParameters.getInstance().DidSeeNewGear(gearName);
			}
		} else if (state == ETurtlesLairState.Food || state == ETurtlesLairState.Training || state == ETurtlesLairState.Bank) {
			TurtlesLairManager.instance.OnSpecialScrollMenuItemTapped(itemNames[currentSelectedType]);
		} else if (state == ETurtlesLairState.Options) {
			TurtlesLairManager.instance.OnSpecialScrollMenuItemTapped((MenuOptions.EOptionsCategory)currentSelectedType);
		}
	}

	/// <summary>
	/// Taps are currently accepted for every item type.
	/// </summary>
	bool IsItemAvailableForTap(TurtlesLairScrollMenuItem item)
	{
		return IsItemAvailableForTap(item.type);
	}

	bool IsItemAvailableForTap(int type)
	{
		return true;
	}
	bool IsItemAvailableForPressed(TurtlesLairScrollMenuItem item)
	{
		return IsItemAvailableForPressed(item.type);
	}

	/// <summary>
	/// Pressing to drag is allowed only in the Ninjas menu, outside character selection, and only
	/// for unlocked attacks.
	/// </summary>
	bool IsItemAvailableForPressed(int type)
	{
		ETurtlesLairState state = TurtlesLairManager.instance.currentState;
		if (state == ETurtlesLairState.Ninjas && !TurtlesLairManager.instance.isSelectingCharacter) {
			PlayerAttack attack = attacks[type];
			if (attack.statusLocked != PlayerParameters.EStatusLocked.Unlocked) {
				return false;
			}
		} else {
			return false;	
		}
		return true;
	}
	
	void SelectItem(TurtlesLairScrollMenuItem item, bool bringItemToCenter = true, bool immediate = false)
	{
		// While items are not selectable, the selection is recorded without visuals, new-icon
		// updates or centring.
		if (!TurtlesLairManager.instance.AreScrollMenuitemsSelectableRightNow()) {
			currentSelectedItem = item;
			currentSelectedType = item.type;
			return;
		}
		if (currentSelectedItem != null) {
			if (disableSelectedItem) {
				foreach (TurtlesLairScrollMenuItem indexedItem in items) {
					if (indexedItem.type == currentSelectedType) {
						indexedItem.Unselect();
					}
				}
			}
		
			// Moving away from a selected new item hides its new marker.
			if (currentSelectedItem.IsNewItem() && currentSelectedItem != item) {
				currentSelectedItem.ActivateNewIcon(false);
			}
		}
		
		currentSelectedItem = item;
		currentSelectedType = item.type;
		
		if (disableSelectedItem) {
			currentSelectedItem.Select();
		}
			
		// Centring is skipped during an active drag or when the panel is disabled;
		// DeactivateScroll locks input until OnSpringPanelFinished.
		if (bringItemToCenter && !draggablePanel.isDragging && draggablePanel.enabled) {
			DeactivateScroll();
			Vector3 springTarget;
			if (endlessLoop || selectedAlwaysInCenter) {
				springTarget = new Vector3(-item.transform.localPosition.x, scrollMenuPanel.transform.localPosition.y, scrollMenuPanel.transform.localPosition.z);	
			} else {
				float xOffset = -item.transform.localPosition.x;
				// The target is clamped to [-lastX + screenWidth/2, 0] when the row overflows,
				// else 0. Example: width 2000 and last item at 2800 give the range [-1800, 0];
				// tapping the item at 2800 targets -1800 and the item at 400 targets -400.
				float totalDistance = -items[items.Count-1].transform.localPosition.x+screenWidth/2f;
				if (totalDistance < 0) {
					xOffset = Mathf.Min(0, xOffset);
					xOffset = Mathf.Max(xOffset, -items[items.Count-1].transform.localPosition.x + screenWidth/2f);
				} else {
					xOffset = 0;
				}
				springTarget = new Vector3(xOffset, scrollMenuPanel.transform.localPosition.y, scrollMenuPanel.transform.localPosition.z);
			}
			// Immediate selection uses a far stronger spring so the jump is near-instant.
			SpringPanel sp = SpringPanel.Begin(scrollMenuPanel, springTarget, immediate ? 10000 : 20);
			sp.onFinished += new SpringPanel.OnFinished(OnSpringPanelFinished);
		}
	}
	
	void DeactivateScroll()
	{
		isBusy = true;
		draggablePanel.enabled = false;
		TurtlesLairManager.instance.LockScreenInteractions();
	}
	
	void ActivateScroll()
	{
		isBusy = false;
		draggablePanel.enabled = true;
		TurtlesLairManager.instance.UnlockScreenInteractions();
	}
	
	/// <summary>
	/// Only flags the request; the next drag progress event cuts the scroll drag.
	/// </summary>
	public void StopScrollInput()
	{
		if (draggablePanel.isDragging) {
			shouldStopDrag = true;
		}
	}
	
	void OnDragProgress()
	{
		// Clears NGUI's pressed and dragged targets so the scroll view stops following the touch,
		// releases the pressed item, and then selects it with a fake tap.
		if (shouldStopDrag) {
			if (UICamera.currentTouch != null) {
				UICamera.currentTouch.pressed = null;
				UICamera.currentTouch.dragged = null;
				items[currentlyDraggedItemType].gameObject.SendMessage("OnPress", false);
			}	
			shouldStopDrag = false;
			if (currentlyDraggedItemType >= 0) {
				UIScrollView scrv = scrollMenuPanel.GetComponent<UIScrollView>();
				scrv.ResetMomentum();
				OnScrollMenuItemTapped(items[currentlyDraggedItemType], true, true, false);
			}
		} else if (selectedAlwaysInCenter) {
			// Distances are measured from the view centre through the first item's position, and
			// the selection moves at most one neighbour per call, applying the effect along the
			// way unless applyOnlyIfCentered is set.
			float minDist = Mathf.Abs(items[currentSelectedType].transform.localPosition.x - items[0].transform.localPosition.x + draggablePanel.transform.localPosition.x);
			bool movedToPrevious = false;
			if (currentSelectedType > 0) {
				if (Mathf.Abs(items[currentSelectedType-1].transform.localPosition.x - items[0].transform.localPosition.x + draggablePanel.transform.localPosition.x) < minDist) {
					SelectItem(items[currentSelectedType - 1], false);
					if (!applyOnlyIfCentered) {
						ApplyEffectOfItem(items[currentSelectedType], false);
					}
					movedToPrevious = true;
				}
			}
			if (!movedToPrevious && currentSelectedType < items.Count-1) {
				if (Mathf.Abs(items[currentSelectedType+1].transform.localPosition.x - items[0].transform.localPosition.x + draggablePanel.transform.localPosition.x) < minDist) {
					SelectItem(items[currentSelectedType + 1], false);
					if (!applyOnlyIfCentered) {
						ApplyEffectOfItem(items[currentSelectedType], false);
					}
				}
			}
			UIScrollView scrv = scrollMenuPanel.GetComponent<UIScrollView>();
			// When momentum has nearly run out and no finger is dragging, the drag is finished
			// here so the selection gets centred.
			if (scrv.GetMomentumMagnitude() < 0.015f && !scrv.IsBeingDragged()) {
				OnDragFinished();
				scrv.ResetMomentum();
			}
		}
	}
	
	/// <summary>
	/// isDragging makes this act once per drag; with centring on, it springs the selected item to
	/// the centre.
	/// </summary>
	void OnDragFinished()
	{
		if (isDragging) {
			isDragging = false;
			if (selectedAlwaysInCenter) {
				SelectItem(items[currentSelectedType]);
			}
		}
	}
	
	/// <summary>
	/// Ends the centring spring and unlocks the scroll and screen interactions locked by
	/// DeactivateScroll.
	/// </summary>
	void OnSpringPanelFinished()
	{
		SpringPanel sp = scrollMenuPanel.GetComponent<SpringPanel>();
		sp.enabled = false;
		ActivateScroll();
	}
	
	/// <summary>
	/// Falls back to null when no item of the selected type remains.
	/// </summary>
	void FindNewCurrentSelectedItem()
	{
		TurtlesLairScrollMenuItem closest = GetClosestItemWithType(currentSelectedType);
		if (closest != null) {
			currentSelectedItem = closest;
		} else {
			currentSelectedItem = null;
		}
	}
	
	public void Hide()
	{
		if (state == EScrollMenuState.Shown) {
			state = EScrollMenuState.Hiding;
			// Slides down over half the manager's transition time; the callback is registered as
			// one-shot, so DidHide runs once per hide.
			UITweener t = TweenPosition.Begin(gameObject, TurtlesLairManager.instance.transitionDuration / 2, new Vector3(transform.localPosition.x, hiddenMenuYPos, transform.localPosition.z));
			t.method = UITweener.Method.EaseOut;
			EventDelegate.Add(t.onFinished, DidHide, true);
		}
	}
	
	public void DidHide()
	{
		TurtlesLairManager.instance.ScrollMenuDidHide();
	}
	
	public void Show()
	{
		// A Show before RefreshItems completes is deferred to Update.
		if (!areItemsRefreshed) {
			shouldShow = true;
			return;
		} 
		if (state == EScrollMenuState.Hiding) {
			// Interactions stay locked until the show tween reaches OnShown.
			TurtlesLairManager.instance.LockScreenInteractions();
			UITweener t = TweenPosition.Begin(gameObject, TurtlesLairManager.instance.transitionDuration / 2, new Vector3(transform.localPosition.x, 0, transform.localPosition.z));
			t.method = UITweener.Method.EaseOut;
			EventDelegate.Add(t.onFinished, OnShown, true);
		}
	}
	
	void OnShown()
	{
		state = EScrollMenuState.Shown;
		TurtlesLairManager.instance.DidShowScrollMenu();
		TurtlesLairManager.instance.UnlockScreenInteractions();
	}
	
	void CleanupItems()
	{
		// Destroys every scroll item component found under the panel, then every separator
		// recorded by the last AddLineSeparators call.
		TurtlesLairScrollMenuItem[] allItems = scrollMenuPanel.GetComponentsInChildren<TurtlesLairScrollMenuItem>();
		foreach (TurtlesLairScrollMenuItem item in allItems) {
			NGUITools.Destroy(item.gameObject);
		}
		if (lineSeparators != null) {
			foreach (GameObject lineSep in lineSeparators) {
				NGUITools.Destroy(lineSep);
			}
		}
	}
	
	/// <summary>
	/// Coroutine that waits a frame after telling the manager not to load, then rebuilds the strip.
	/// Population must precede AddLineSeparators and ResetCommonValues, which read items, and
	/// AutoSelect must follow the reset, which clears the selection.
	/// </summary>
	public IEnumerator RefreshItems()
	{
		areItemsRefreshed = false;
		TurtlesLairManager.instance.DoNotLoad();
		yield return null;
		
		CleanupItems();
		
		applyOnlyIfCentered = false;
		applyEvenIfCentered = false;
		disableSelectedItem = false;
		if (TurtlesLairManager.instance.DoesCurrentMenuRecquireSelectedObjectAlwaysInCenter()) {
			selectedAlwaysInCenter = true;
		} else {
			selectedAlwaysInCenter = false;
		}
		
		ETurtlesLairState state = TurtlesLairManager.instance.currentState;
		
		int autoSelectIndex = 0;
		
		if (TurtlesLairManager.instance.isSelectingCharacter) {
			PopulateForCharacterSelection();
			// Character selection and the shop start with nothing selected.
			autoSelectIndex = -1;
		} else if (state == ETurtlesLairState.Ninjas) {
			autoSelectIndex = PopulateForNinjasMenu();
		} else if (state == ETurtlesLairState.Gear) {
			autoSelectIndex = PopulateForGearsMenu();
		} else if (state == ETurtlesLairState.Shop) {
			PopulateForShopMenu();
			autoSelectIndex = -1;
		} else if (state == ETurtlesLairState.Options) {
			// Options keeps the default index 0, so the first option is auto-selected and shown as
			// selected.
			disableSelectedItem = true;
  			PopulateForOptionsMenu();
		} else if (state == ETurtlesLairState.Map) {
			autoSelectIndex = PopulateForMapMenu();
		} else if (state == ETurtlesLairState.Food) {
			// Food's return value is ignored; the default 0 selects the first booster.
			PopulateForFoodMenu();
		} else if (state == ETurtlesLairState.Training) {
			autoSelectIndex = PopulateForTrainingMenu();
		} else if (state == ETurtlesLairState.Bank) {
			autoSelectIndex = PopulateForBankMenu();
		} else {
			PopulateForShopMenu();
			autoSelectIndex = -1;
		}
		AddLineSeparators();
		ResetCommonValues();
		if (autoSelectIndex >= 0) {
			AutoSelect(autoSelectIndex);
		}
		// Pending special selections are cleared so they apply to one refresh only.
		specialSelectedItemType = ESpecialSelectedItemType.None;
		specialSelectedItemName = string.Empty;
		TurtlesLairManager.instance.DidPopulateScrollMenu();
		
		areItemsRefreshed = true;
	}
	
	void AutoSelect(int itemIndex = 0)
	{
		ETurtlesLairState state = TurtlesLairManager.instance.currentState;
		// Auto-selection happens only in these states, through an immediate fake tap that skips
		// the tap guard.
		if (state == ETurtlesLairState.Ninjas || state == ETurtlesLairState.Gear || state == ETurtlesLairState.Food || state == ETurtlesLairState.Training || state == ETurtlesLairState.Bank || state == ETurtlesLairState.Map || state == ETurtlesLairState.Options) {
			OnScrollMenuItemTapped(items[itemIndex], true, true, true);
		}
	}
	
	/// <summary>
	/// Arms an attack drag for unlocked attacks in the Ninjas menu; any other press disarms it.
	/// </summary>
	public void OnItemPressed(int _type)
	{
		if (!IsItemAvailableForPressed(_type)) {
			currentlyDraggedItemType = -1;
			return;
		}
		if (TurtlesLairManager.instance.currentState == ETurtlesLairState.Ninjas) {
			if (attacks[_type].statusLocked == PlayerParameters.EStatusLocked.Unlocked) {
				currentlyDraggedItemType = _type;
				dragHeightBeganAt = -1f;
			} else {
				currentlyDraggedItemType = -1;
			}
		} else {
			currentlyDraggedItemType = -1;
		}
	}
	
	void DraggingItem(Vector3 touchPosition)
	{	
		// Scales screen pixels to the 1536-tall reference. Example: on a 1080-tall screen a touch
		// at y 540 becomes 768.
		touchPosition *= 1536f / Screen.height;
		
		if (dragHeightBeganAt < 0) {
			dragHeightBeganAt = touchPosition.y;
		}
		
		// While the scroll view still owns the drag, pulling up past the threshold stops scrolling
		// and shows the copy; once scrolling has stopped, the copy just follows the touch.
		if (draggablePanel.isDragging) {
			if (touchPosition.y - dragHeightBeganAt > itemDragStartHeight && touchPosition.y > itemDragStartMinimumHeight) {
				StopScrollInput();
				
				NGUITools.SetActive(draggedItem.gameObject, true);	
				
				((AttackScrollMenuItem)draggedItem).InitAttack(currentlyDraggedItemType, attacks[currentlyDraggedItemType], 0);
				draggedItem.MakeAppear();
				draggedItem.transform.localPosition = GetDraggedItemPosition(touchPosition);
				TurtlesLairManager.instance.OnScrollMenuItemDragBegan(attacks[currentlyDraggedItemType]);
			}
		} else {
			if (draggedItem == null) {
				draggedItem = draggedAttackItem;
			}
			draggedItem.transform.localPosition = GetDraggedItemPosition(touchPosition);
		}
	}
	
	Vector3 GetDraggedItemPosition(Vector3 touchPosition)
	{
		// Moves the origin from the bottom-left of the reference screen to its centre, subtracting
		// half the reference width and 768.
		return touchPosition - new Vector3(screenWidth/2f, 1536/2, 0);			
	}
	
	/// <summary>
	/// The drop is reported only if the copy was shown; the drag state is reset either way.
	/// </summary>
	void StoppedDraggingItem()
	{
		if (draggedItem.gameObject.activeSelf) {
			TurtlesLairManager.instance.OnScrollMenuItemDropped(attacks[currentlyDraggedItemType], draggedItem.transform.localPosition);
			draggedItem.MakeDisappear();
			draggedItem = null;
		}
		dragHeightBeganAt = -1.0f;
		currentlyDraggedItemType = -1;
	}
	
	TurtlesLairScrollMenuItem GetClosestItemWithType(int type)
	{
		// Distance is taken from the view centre (item x plus panel x); items 100000 or more away
		// are ignored and null is returned when nothing matches.
		float minDistX = 100000;
		float offsetX = scrollMenuPanel.transform.localPosition.x;
		TurtlesLairScrollMenuItem closest = null;
		foreach (TurtlesLairScrollMenuItem item in items) {
			if (item.type == type) {
				float itemX = item.transform.localPosition.x + offsetX;
				if (Mathf.Abs(itemX) < minDistX) {
					closest = item;
					minDistX = Mathf.Abs(itemX);
				}
			}
		}
		return closest;
	}
	
	public List<string> GetCheckedItemsNames()
	{
		List<string> names = new List<string>();
		foreach (TurtlesLairScrollMenuItem item in items) {
			if (item.IsChecked()) {
				// Item type indexes itemNames, so this depends on the booster lists built by the
				// populate methods.
				names.Add(itemNames[item.type]);
			}
		}
		return names;
	}
	
	/// <summary>
	/// At most five items share the width; fewer items split it evenly. Example: width 2048 and 3
	/// items give 682.67, and 7 items still give 409.6.
	/// </summary>
	float GetItemsOffset(int itemsAmount)
	{
		if (itemsAmount >= 5) {
			return screenWidth/5f;
		} else {
			return ((float)screenWidth)/itemsAmount;
		}
	}
	
	public GameObject GetCategoryItem(ETurtlesLairState category)
	{
		foreach (TurtlesLairScrollMenuItem item in items) {
			// Returns the first item whose type equals the state's int value, or null.
			if (item.type == (int)category) {
				return item.gameObject;
			}
		}
		return null;
	}

	public GameObject GetMapLevelButton(MenuMap.EMapScrollViewButtonType buttonType)
	{
		// Relies on the level layout, where list position equals the button enum.
		return items[(int)buttonType].gameObject;
	}
	
	public GameObject GetBoostItem(string itemName)
	{
		// Assumes a booster's index in itemNames is also its position in items.
		return items[itemNames.IndexOf(itemName)].gameObject;
	}
	
	public void SelectCurrencyTypeInBank(ESpecialSelectedItemType currencyType)
	{
		Dictionary<string, object> dict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.CheatPacks);
		string selectedItemName = itemNames[currentSelectedType];
		Dictionary<string, object> currentSelectedItemDict = (Dictionary<string, object>)dict[selectedItemName];
		// Does nothing if the selected pack already gives a positive reward in the requested
		// currency.
		if (currencyType == ESpecialSelectedItemType.HardMoney) {
			if (currentSelectedItemDict["hard_reward"] != null && (int)((long)currentSelectedItemDict["hard_reward"]) > 0) {
				return;
			}
		} else if (currencyType == ESpecialSelectedItemType.LightMoney) {
			if (currentSelectedItemDict["coins_reward"] != null && (int)((long)currentSelectedItemDict["coins_reward"]) > 0) {
				return;
			}
		}
		
		// Taps the first pack in items order that gives the currency, through the normal guard,
		// and stops after that tap even if the guard ignores it.
		foreach (TurtlesLairScrollMenuItem item in items) {
			string itemName = itemNames[item.type];
			Dictionary<string, object> currentOptionItemDict = (Dictionary<string, object>)dict[itemName];
			if (currencyType == ESpecialSelectedItemType.HardMoney) {
				if (currentOptionItemDict["hard_reward"] != null && (int)((long)currentOptionItemDict["hard_reward"]) > 0) {
					OnScrollMenuItemTapped(item, false, false, false);
					break;
				}
			} else if (currencyType == ESpecialSelectedItemType.LightMoney) {
				if (currentOptionItemDict["coins_reward"] != null && (int)((long)currentOptionItemDict["coins_reward"]) > 0) {
					OnScrollMenuItemTapped(item, false, false, false);
					break;
				}
			}
		}
	}
}
