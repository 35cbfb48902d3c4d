/*
 * Drives the skin screen for the current character: a 3D pawn wears the previewed skin, stat bars
 * compare it with the equipped one, and lock, buy or equip controls follow its status. Pawn setup
 * is spread over frames by flags that Init, LoadContent and OnNewCharacterChosen set and Update
 * consumes: load the prefab, finish its setup on a later Update, then refresh the preview. A
 * countdown in needsAnimUpdate schedules random unlocked attack animations and restarts whenever
 * the pawn returns to idle. Tapping, buying or equipping a skin only changes currentSkinName or
 * saved player data and flags the same preview refresh.
 */
using UnityEngine;
using System.Collections;

public class MenuGears : MenuScene
{
	//// USEFULS OBJECTS ////
	
	public UILabel 		currentSkinNameLabel;
	public UILabel 		secretExplanation;
	
	public StatBarsManager	statBars;
	
	public GameObject 	lockedElements;
	public GameObject 	unlockedElements;
	public GameObject 	secretElements;
	
	public GameObject 	equippedElements;
	public GameObject 	nonEquippedElements;
	
	public BuyButton		buyButton;
	
	public GameObject		newIcon;
	
	/// <summary>
	/// Static, so the previewed skin name is shared by every instance; Init and
	/// OnNewCharacterChosen reset it to the character's equipped skin.
	/// </summary>
	public static string currentSkinName;
	
	private PawnMenuController pawnController;
	private bool didLoadPlayingPawn;
	
	/// <summary>
	/// Camera position before its x is widened for the screen ratio.
	/// </summary>
	private Vector3 _referencePlayingPawnCameraPosition = new Vector3(1.52f, 2.488f, -0.19f);
	/// <summary>
	/// An x of zero means not yet computed; the getter below fills it on first read.
	/// </summary>
	private Vector3 _playingPawnCameraPosition = new Vector3(0,0,0);
	
	/// <summary>
	/// Computed on first read and then reused, with x == 0 as the not-yet-computed test. The x
	/// factor is (ratio - 1) * pawnXAdaptableRatio + 1: at ratio 1 it is 1 and x stays 1.52; at
	/// ratio 1.5 with pawnXAdaptableRatio 0.5 it is 1.25 and x becomes 1.9. Ratio changes after the
	/// first read are not picked up.
	/// </summary>
	private Vector3 playingPawnCameraPosition
	{
		get
		{
			if (_playingPawnCameraPosition.x == 0)
			{
				_playingPawnCameraPosition = _referencePlayingPawnCameraPosition;
				_playingPawnCameraPosition.x *= ( (AdaptableUIElement.ratio - 1) * this.pawnXAdaptableRatio + 1 );
			}
			
			return _playingPawnCameraPosition;
		}
	}
	
	////
	
	public override bool HasPlayingPawn()
	{
		return true;
	}
	
	public override Vector3 GetFinalPawnCameraPosition()
	{
		return this.playingPawnCameraPosition;
	}
	
	protected override void OnEnable()
	{
		base.OnEnable ();
		
		this.Init();
		
		// Listening only while enabled lets a product list that arrives late refresh a real-money
		// price; OnDisable removes the same handler.
		IAPManager.instance.ProductsListLoaded += this.IapLoaded;
	}
	
	protected override void OnDisable()
	{
		base.OnDisable ();
		
		IAPManager.instance.ProductsListLoaded -= this.IapLoaded;
		
	}
	
	/// <summary>
	/// pawnController is set only by FinishPlayingPawnInitialization, so that step has to have run
	/// before the screen is left.
	/// </summary>
	public override void QuitScreen(TurtlesLairManager.ETurtlesLairState destScreen)
	{
		// We revert the skins that may have have been on the previewed pawn
		GameEventManager.SkinChangeRequest(this.pawnController.gameObject, PlayerParameters.getInstance().GetCurrentSkinForCharacter(TurtlesLairManager.instance.currentCharacter));
	}
	
	private void Init()
	{
		// SCENE INITIALIZATION
		currentSkinName = string.Empty;
		
		// A null or empty character is replaced by the default both in the manager and locally, so
		// the string calls below and in Update work on a real name.
		string currentCharacter = TurtlesLairManager.instance.currentCharacter;
		
		if(currentCharacter == null || currentCharacter.CompareTo(string.Empty) == 0 ) {
			TurtlesLairManager.instance.currentCharacter = Tweakables.defaultSelectedCharacter;
			currentCharacter			= Tweakables.defaultSelectedCharacter;
		}
		
		didLoadPlayingPawn = false;
		shouldLoadPlayingPawn = false;
		needsPreviewUpdate = true;
		this.needsAnimUpdate = -1;
		this.lastAttackIndex = -1;
		this.shouldFinishPlayingPawnInitialization = false;
		
		// The preview starts on the skin the character already wears.
		currentSkinName = PlayerParameters.getInstance().GetCurrentSkinForCharacter(currentCharacter);
		
		// AND PAWNS NEEDS TO BE UPDATED
		if(currentCharacter.CompareTo(TurtlesLairManager.instance.currentDisplayedPawnName) == 0)
		{
			// The pawn on display already belongs to this character, so it is kept and only its
			// setup is redone on the next Update.
			didLoadPlayingPawn = true;
			
			this.shouldFinishPlayingPawnInitialization = true;
		}
		else if(TurtlesLairManager.instance.currentDisplayedPawn != null)
		{
			// Another character's pawn is destroyed here; LoadContent then flags a fresh load.
			NGUITools.Destroy(TurtlesLairManager.instance.currentDisplayedPawn);
			MenuManager.getInstance().ResetMeshAnimEvent();	
		}
		
		// LoadContent calls Init only while this is still false.
		this.initialized = true;
	}
	
	/// <summary>
	/// Coroutine run by the manager: a reused pawn means DoNotLoad is called, otherwise it waits
	/// one frame and leaves the actual instantiation to Update through shouldLoadPlayingPawn.
	/// </summary>
	public override IEnumerator LoadContent()
	{	
		if (!this.initialized)
		{
			this.Init();
		}
		
		// CHARACTERS DON'T HAVE TO BE LOADED AGAIN - scene instancing DISABLED
		if(didLoadPlayingPawn)
		{
			TurtlesLairManager.instance.DoNotLoad();
			yield return null;
		}
		else 
		{
			yield return null;
			this.shouldLoadPlayingPawn = true;
		}
	}
	
	/// <summary>
	/// Every pawn flag is reset, the preview skin becomes the new character's equipped skin and the
	/// old pawn is destroyed; the next Update loads the new one. needsPreviewUpdate is cleared
	/// because FinishPlayingPawnInitialization refreshes the preview itself.
	/// </summary>
	public override IEnumerator OnNewCharacterChosen()
	{
		yield return null;
		
		this.shouldLoadPlayingPawn = true;
		didLoadPlayingPawn = false;
		needsPreviewUpdate = false;
		this.needsAnimUpdate = -1;
		this.lastAttackIndex = -1;
		this.shouldFinishPlayingPawnInitialization = false;

		var currentCharacterName = TurtlesLairManager.instance.currentCharacter;
		currentSkinName			= PlayerParameters.getInstance().GetCurrentSkinForCharacter(currentCharacterName);
		
		// Destroy pawn //
		if(TurtlesLairManager.instance.currentDisplayedPawn != null)
		{
			NGUITools.Destroy(TurtlesLairManager.instance.currentDisplayedPawn);
			MenuManager.getInstance().ResetMeshAnimEvent();
		}
	}
	
	public override void OnCancelledCharacterSelection()
	{
		// Zero makes the next Update play a random attack at once.
		this.needsAnimUpdate = 0;
	}
	
	/// <summary>
	/// Wires the anim controller back to this scene, sets rotation and scale, plays idle, applies
	/// the previewed skin, then refreshes the preview and schedules an attack. It clears its own
	/// flag so it runs once per load.
	/// </summary>
	private void FinishPlayingPawnInitialization()
	{
		pawnController = TurtlesLairManager.instance.currentDisplayedPawn.GetComponent<PawnMenuController>();
					
		PawnMenuAnimController pawnMenuAnimController = pawnController.GetComponent<PawnMenuAnimController>();
		
		pawnMenuAnimController.menuScene = this;
		pawnMenuAnimController.useIdleMenu = true;
		
		Transform pawnTransform = TurtlesLairManager.instance.currentDisplayedPawn.transform;
		pawnTransform.localRotation = Quaternion.Euler(new Vector3(CharacterSelection3D.pawnXRotation, 0, 0));
		
		pawnTransform.localScale = Vector3.one * this.GetFinalPawnScale();
		
		pawnMenuAnimController.PlayIdleAnim();
		
		// Change skin if any equipped //
		
		GameEventManager.SkinChangeRequest(pawnController.gameObject, currentSkinName);
		
		this.shouldFinishPlayingPawnInitialization = false;
		didLoadPlayingPawn = true;
		
		this.needsAnimUpdate = 2;
		
		this.UpdatePreview();
	}
	
	/// <summary>
	/// Set by LoadContent or OnNewCharacterChosen; Update then instantiates the pawn prefab.
	/// </summary>
	private bool shouldLoadPlayingPawn;
	private bool needsPreviewUpdate;
	/// <summary>
	/// Attack countdown: -1 means nothing pending, a positive value loses one per Update, and 0
	/// plays a random attack and returns to -1. Set to 2, the attack starts on the third Update: 2
	/// to 1, 1 to 0, then play.
	/// </summary>
	private int needsAnimUpdate = -1;
	/// <summary>
	/// Index of the last attack played, so the next random pick differs from it; -1 allows any
	/// index.
	/// </summary>
	private int lastAttackIndex = -1;
	
	private bool shouldFinishPlayingPawnInitialization;
	
	void Update()
	{
		// because of scrollview constraints, finish init separately
		if( this.shouldFinishPlayingPawnInitialization )
		{
			// Checked before the load block below, so a pawn instantiated in this Update is
			// finished in the following one.
			FinishPlayingPawnInitialization();
		}
		
		if(this.shouldLoadPlayingPawn)
		{
			var currentCharacterName = TurtlesLairManager.instance.currentCharacter;
			TurtlesLairManager.instance.currentDisplayedPawnName = currentCharacterName;
			                                      
			// Load character resource
			string charName = currentCharacterName.Substring(0,1).ToUpper() + currentCharacterName.Substring(1, currentCharacterName.Length-1) + "_Basic";
			// The prefab name is the character name with its first letter upper-cased plus
			// "_Basic"; for example "abc" loads "Pawns/players/Abc_Basic".
			Object ressource = Resources.Load("Pawns/players/" + charName);
			
			GameObject newChar = (GameObject)GameObject.Instantiate(ressource);
			// Parenting to playingPawn and zeroing localPosition puts the pawn at that anchor.
			newChar.transform.parent = TurtlesLairManager.instance.playingPawn.transform;
			TurtlesLairManager.instance.currentDisplayedPawn = newChar;
			newChar.transform.localPosition = Vector3.zero;
			
			Resources.UnloadUnusedAssets();
			
			this.shouldLoadPlayingPawn = false;
			this.shouldFinishPlayingPawnInitialization = true;
			// Called after the flags are set, so the finish step is already queued for the next
			// Update.
			TurtlesLairManager.instance.OnLoadingEnded();
		}
		
		if(needsAnimUpdate > 0)
		{
			needsAnimUpdate--;
		}
		else if(needsAnimUpdate == 0) 
		{
			PlayerAttack chosenAttack = null;

			var currentCharacterName = TurtlesLairManager.instance.currentCharacter;
			PlayerCharacter currentCharacter = PlayerParameters.getInstance().getCharacter(currentCharacterName);
			
			// If no unlocked attack exists apart from lastAttackIndex, for example a character with
			// a single unlocked attack that has already played, that attack may be repeated.
			bool hasOtherAttack = false;
			for(int i = 0; i < currentCharacter.attackList.Count; i++)
			{
				if(i != lastAttackIndex && currentCharacter.attackList[i].statusLocked == PlayerParameters.EStatusLocked.Unlocked)
				{
					hasOtherAttack = true;
					break;
				}
			}
			if(!hasOtherAttack)
			{
				lastAttackIndex = -1;
			}
			
			while(chosenAttack == null)
			{
				// Random.Range with int bounds excludes the upper one, so any list index can come
				// up; drawing repeats until it hits an unlocked index other than lastAttackIndex.
				int randomIndex = Random.Range(0, currentCharacter.attackList.Count);
				if(randomIndex != lastAttackIndex && currentCharacter.attackList[randomIndex].statusLocked == PlayerParameters.EStatusLocked.Unlocked)
				{
					chosenAttack = currentCharacter.attackList[randomIndex];
					lastAttackIndex = randomIndex;
				}
			}
			
			// The attack is still chosen and recorded without a pawn controller; only the
			// animation is skipped.
			if(pawnController != null)
			{
				PawnMenuAnimController pawnMenuAnimController = pawnController.GetComponent<PawnMenuAnimController>();
				
				pawnMenuAnimController.useIdleMenu = false;
				
				pawnController.PlayAnim( chosenAttack.animId );
			}
			
			needsAnimUpdate = -1;
		}
		
		if(needsPreviewUpdate)
		{
			UpdatePreview();
			
			
			// Each refresh schedules a new attack, replacing any countdown in progress.
			needsAnimUpdate = 2;
			needsPreviewUpdate = false;
		}
	}
	
	
	public override void OnScrollMenuItemTapped(object tappedObject)
	{
		// If we didn't browsed (and thus updated the 3D content)
		// and deselected the item yet, do not update the 3D content
		
		if(currentSkinName != ((SkinInfo)tappedObject).name)
		{
			// The tapped object must be a SkinInfo; tapping the skin already shown changes
			// nothing.
			currentSkinName = ((SkinInfo)tappedObject).name;
			needsPreviewUpdate = true;
		}
	}
	
	/// <summary>
	/// Picks one of three displays from the status GetStatusLockedForSkin returns, given the skin's
	/// initial status as well: Unlocked shows equip or equipped controls, Locked shows a buy
	/// button, and any other status is shown as secret, with the stat bars hidden and the unlock
	/// condition as text. Only the first two put the skin on the pawn.
	/// </summary>
	private void UpdatePreview()
	{
		var currentCharacterName = TurtlesLairManager.instance.currentCharacter;
		SkinInfo skinInfo = GameParameters.GetInstance().GetSkinInfo(currentCharacterName, currentSkinName);
		PlayerParameters.EStatusLocked skinLockedStatus = PlayerParameters.getInstance().GetStatusLockedForSkin(currentSkinName, skinInfo.initialStatusLocked);
		
		this.UpdateBars();
		
		// If not secret...
		if( skinLockedStatus == PlayerParameters.EStatusLocked.Unlocked || skinLockedStatus == PlayerParameters.EStatusLocked.Locked)
		{
			
			// Update character stats / desc
			currentSkinNameLabel.text = Localization.Get("skins_" + currentCharacterName + "_" + currentSkinName + "_name");
			
			GameEventManager.SkinChangeRequest(TurtlesLairManager.instance.currentDisplayedPawn, currentSkinName);
			NGUITools.SetActive(this.secretElements, false);
			statBars.ActiveBars(true);
			
			if( skinLockedStatus == PlayerParameters.EStatusLocked.Unlocked ) // If unlocked
			{
				NGUITools.SetActive(this.lockedElements, false);
				NGUITools.SetActive(this.unlockedElements, true);
				
				string currentSkin = PlayerParameters.getInstance().GetCurrentSkinForCharacter(currentCharacterName);
				// Compares against the saved equipped skin, so after OnEquip the refresh switches
				// to the equipped controls.
				if(currentSkin.Equals(currentSkinName))
				{
					// Item equipped
					NGUITools.SetActive(this.equippedElements, true);
					NGUITools.SetActive(this.nonEquippedElements, false);
				}
				else
				{
					// Item unequipped
					NGUITools.SetActive(this.equippedElements, false);
					NGUITools.SetActive(this.nonEquippedElements, true);
				}
			}
			else if( skinLockedStatus == PlayerParameters.EStatusLocked.Locked ) // If locked, display buy btn
			{	
				NGUITools.SetActive(this.lockedElements, true);
				NGUITools.SetActive(this.unlockedElements, false);
				
				// Coins by default; real money wins over fists, and only the real-money case
				// passes a store price string instead of the numeric cost.
				var skinInfoBuyButtonType = BuyButton.EBuyButtonType.LightMoney;
				
				if( skinInfo.costsRealMoney )
				{
					skinInfoBuyButtonType = BuyButton.EBuyButtonType.RealMoney;
					// The price comes from the store product list; IapLoaded runs this refresh
					// again when that list arrives.
					string formattedPrice = IAPManager.instance.GetProductPrice(skinInfo.GetId());
					
					buyButton.Init(skinInfoBuyButtonType, formattedPrice);
				}
				else
				{
					if(skinInfo.costsFists)
					{
						skinInfoBuyButtonType = BuyButton.EBuyButtonType.HardMoney;
					}
					
					buyButton.Init(skinInfoBuyButtonType, skinInfo.cost);
				}
			}
		}
		else
		{
			NGUITools.SetActive(this.lockedElements, false);
			NGUITools.SetActive(this.unlockedElements, false);
			NGUITools.SetActive(this.secretElements, true);
			statBars.ActiveBars(false);
			
			currentSkinNameLabel.text = Localization.Get("gears_locked_title");
			secretExplanation.text = skinInfo.GetSkinUnlockCondition();
		}

		// Hidden on every refresh, whatever the status.
		NGUITools.SetActive(this.newIcon, false);
	}
	
	/// <summary>
	/// Each bar sets the character's current value against the value with the previewed skin worn.
	/// Health and damage swap the equipped skin's bonus for the previewed one: if getMaxHealth
	/// gives 100, the equipped bonus is 10 and the previewed one 25, the bar shows 100 + 25 - 10 =
	/// 115. Move speed is asked for directly by skin name.
	/// </summary>
	private void UpdateBars()
	{
		var currentCharacterName = TurtlesLairManager.instance.currentCharacter;
		var currentEquippedSkinName = PlayerParameters.getInstance().GetCurrentSkinForCharacter(currentCharacterName);
		
		// skin we are about to maybe buy
		SkinInfo skinInfo = GameParameters.GetInstance().GetSkinInfo(currentCharacterName, currentSkinName);
		
		// Character we wanna know stats for
		PlayerCharacter currentCharacter = PlayerParameters.getInstance().getCharacter(currentCharacterName);
		SkinInfo currentEquippedSkinInfo = GameParameters.GetInstance().GetSkinInfo(currentCharacterName, currentEquippedSkinName);
		
		PlayerParameters.EStatusLocked skinLockedStatus = PlayerParameters.getInstance().GetStatusLockedForSkin(currentSkinName, skinInfo.initialStatusLocked);
		
		int initialHp = currentCharacter.getMaxHealth();
		int currentHp = initialHp;
		int initialDamages = PlayerParameters.getInstance().GetDamagesMod(currentCharacterName);
		int currentDamages = initialDamages;
		float initialMoveSpeed = currentCharacter.getTurtleMeterSpeed();
		float currentMoveSpeed = initialMoveSpeed;
		
		// Changing the values if we're buying a new skin
		if( skinLockedStatus == PlayerParameters.EStatusLocked.Locked || skinLockedStatus == PlayerParameters.EStatusLocked.Unlocked )
		{
			// For secret skins, or when the previewed skin is the equipped one, both values stay
			// equal.
			if(currentEquippedSkinInfo != skinInfo)
			{
				currentHp = currentHp + skinInfo.hpBonus - currentEquippedSkinInfo.hpBonus;
				currentDamages = currentDamages + skinInfo.basicDamagesBonus - currentEquippedSkinInfo.basicDamagesBonus;
				currentMoveSpeed = currentCharacter.getTurtleMeterSpeed(skinInfo.name);
			}
		}
		
		// And update bars
		statBars.UpdateBar(StatBar.EStatBarType.Life, initialHp, currentHp, false);
		statBars.UpdateBar(StatBar.EStatBarType.BasicDamages, initialDamages, currentDamages, false);
		statBars.UpdateBar(StatBar.EStatBarType.TurtleMeterSpeed, initialMoveSpeed, currentMoveSpeed, false);
	}
	
	/// <summary>
	/// Only a real-money skin needs the refresh, since only its button shows a store price.
	/// </summary>
	private void IapLoaded()
	{
		var currentCharacterName = TurtlesLairManager.instance.currentCharacter;
		SkinInfo skinInfo = GameParameters.GetInstance().GetSkinInfo(currentCharacterName, currentSkinName);
		
		if( skinInfo.costsRealMoney )
		{
			needsPreviewUpdate = true;
		}
	}
	
	#region BUY
	/// <summary>
	/// Coins pay when the skin costs neither fists nor real money, fists pay when it costs fists,
	/// and the cost is taken by adding its negative. Otherwise a real-money skin goes to the store,
	/// and anything else opens the short-money popup with the matching shop tab preselected. A skin
	/// costing both fists and real money, with too few fists, reaches the store branch.
	/// </summary>
	public void OnBuy()
	{
		// Get character data //
		var currentCharacterName = TurtlesLairManager.instance.currentCharacter;
		
		SkinInfo skinInfo = GameParameters.GetInstance().GetSkinInfo(currentCharacterName, currentSkinName);

		bool useHardMoney = skinInfo.costsFists;
		bool needsRealMoney = skinInfo.costsRealMoney;
		
		if( ( !useHardMoney 	&& !needsRealMoney && PlayerParameters.getInstance().getMoneyCoin() >= skinInfo.cost )
			||
			( useHardMoney 	&& PlayerParameters.getInstance().getMoneyFist() >= skinInfo.cost ) )
		{
			// Cost the skin
			if(!useHardMoney)
			{
				PlayerParameters.getInstance().addMoneyCoin(-skinInfo.cost);
			}
			else
			{
				PlayerParameters.getInstance().addMoneyFist(-skinInfo.cost);
			}
			
			// Unlock the skin
			this.PurchaseSucceeded();
		}
		else if(needsRealMoney)
		{
			string formattedPrice = IAPManager.instance.GetProductPrice(skinInfo.GetId());
			
			// Without a price string the store purchase is not started and an information popup is
			// shown instead.
			if(!string.IsNullOrEmpty(formattedPrice))
			{
				string skinCharacterName = TurtlesLairManager.instance.currentCharacter;
				
				// OnRealMoneyPurchaseSucceeded finishes a store purchase through the same
				// PurchaseSucceeded path as coin and fist purchases.
				IAPManager.instance.BuyNonConsumableProduct(skinInfo.GetId(), Localization.Get("skins_" + skinCharacterName + "_" + skinInfo.name + "_name"), this.gameObject);
			}
			else
			{
				PopUpMainPanel.informationKey = "purchase_not_available";
			
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
			}
		}
		else // Not enough money
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyNotOk);
			
			// Indicates what should be selected when opening the shop
			if(useHardMoney)
			{
				TurtlesLairScrollMenu.specialSelectedItemType = TurtlesLairScrollMenu.ESpecialSelectedItemType.HardMoney;
			}
			else
			{
				TurtlesLairScrollMenu.specialSelectedItemType = TurtlesLairScrollMenu.ESpecialSelectedItemType.LightMoney;
			}
			
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.ShortMoney);
			
			Debug.Log("Not enough money!");
		}
	}
	
	public override void OnRealMoneyPurchaseSucceeded()
	{
		Debug.Log("Real money purchase succeeded!");
		this.PurchaseSucceeded();
	}
	
	/// <summary>
	/// Unlocks and saves the skin, records the sale event only for non-real-money purchases,
	/// updates the current scroll item and flags a preview refresh so the buy button gives way to
	/// the equip controls.
	/// </summary>
	private void PurchaseSucceeded()
	{
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.UnlockPowerMove);
		
		PlayerParameters.getInstance().SetStatusLockedForSkin(currentSkinName, PlayerParameters.EStatusLocked.Unlocked);
		PlayerParameters.getInstance().Save();
		
		var currentCharacterName = TurtlesLairManager.instance.currentCharacter;
		
		SkinInfo skinInfo = GameParameters.GetInstance().GetSkinInfo(currentCharacterName, currentSkinName);
		if(!skinInfo.costsRealMoney)
		{
			GameEventManager.VirtualGoodSale(skinInfo.name, KontagentManager.WEAPONS_CATEGORY, skinInfo.cost);
		}
		
		// Update scroll menu
		TurtlesLairManager.instance.scrollMenu.UpdateCurrentItem();
		
		this.needsPreviewUpdate = true;
	}
	#endregion
	
	#region EQUIP
	/// <summary>
	/// Writes the previewed skin onto the character record and saves that record before the scroll
	/// menu and preview refresh; the final Save persists the player data.
	/// </summary>
	public void OnEquip()
	{
		// Get character data //
		var currentCharacterName = TurtlesLairManager.instance.currentCharacter;
		PlayerCharacter currentCharacter = PlayerParameters.getInstance().getCharacter(currentCharacterName);
		
		// Equip //
		currentCharacter.currentSkin = currentSkinName;
	
		PlayerParameters.getInstance().saveCharacter(currentCharacter);

		TurtlesLairManager.instance.scrollMenu.CheckCurrentItem();
		
		this.needsPreviewUpdate = true;
		
		GameEventManager.EquipSkin(currentCharacter);
		
		PlayerParameters.getInstance().Save();
	}
	#endregion
	
	/// <summary>
	/// Setting the countdown to 0 plays a new random attack on the next Update, so attacks keep
	/// cycling while the screen is shown.
	/// </summary>
	public override void OnIdleAfterAttackEnd(PawnMenuAnimController mac, Pawn.PawnState currentState)
	{
		needsAnimUpdate = 0;
	}
}
