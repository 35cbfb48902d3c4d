/*
 * Drives the training screen, where the player previews and buys perks for the current character
 * while that character's pawn is shown and animated. The scene's enable and load hooks reset state
 * and decide whether a pawn must be spawned. Update then works through one-shot flags in a fixed
 * order: finish setting up the pawn, spawn it, refresh the preview and buy button, launch a random
 * attack animation, and return to idle after a victory pose. Purchases either go through the
 * in-app store, whose success comes back through OnRealMoneyPurchaseSucceeded, or spend in-game
 * currency directly. Both paths end in the same unlock, save and refresh routine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuTraining : MenuScene
{
	public BuyButton buyButton;

	public UILabel currentTrainingNameLabel;

	public UILabel currentTrainingDescriptionLabel;

	public StatBarsManager statBars;

	public GameObject lockedElements;

	public GameObject unlockedElements;

	private PawnMenuController pawnController;

	private bool didLoadPlayingPawn;

	private bool shouldLoadPlayingPawn;

	private bool shouldFinishPlayingPawnInitialization;

	/// <summary>
	/// One-shot flag consumed by Update, which rebuilds the buy button and stat bars for
	/// selectedPurchaseItemName.
	/// </summary>
	private bool needsPreviewUpdate = true;

	/// <summary>
	/// A value of -1 means no countdown; a positive value counts down each frame, and the idle
	/// animation plays when it reaches zero.
	/// </summary>
	private float backToIdleTimer = -1f;

	private float victoryPoseDuration = 2f;

	/// <summary>
	/// Frame countdown before a random attack animation plays: values above 0 drop by one per
	/// Update, 0 triggers the animation, and -1 is idle.
	/// </summary>
	private int shouldLaunchAnim = -1;

	/// <summary>
	/// Static, so the selection is shared across instances and survives until Init or a tap
	/// replaces it.
	/// </summary>
	public static string selectedPurchaseItemName;

	private Vector3 _referencePlayingPawnCameraPosition = new Vector3(1.52f, 2.488f, -0.19f);

	private Vector3 _playingPawnCameraPosition = new Vector3(0f, 0f, 0f);

	private Vector3 playingPawnCameraPosition
	{
		get
		{
			// An x of 0 marks the cached value as not yet computed. With a ratio of 1, the factor
			// is 1 and x stays at the reference value; larger ratios scale x by
			// pawnXAdaptableRatio.
			if (_playingPawnCameraPosition.x == 0f)
			{
				_playingPawnCameraPosition = _referencePlayingPawnCameraPosition;
				_playingPawnCameraPosition.x *= (AdaptableUIElement.ratio - 1f) * pawnXAdaptableRatio + 1f;
			}
			return _playingPawnCameraPosition;
		}
	}

	public override bool HasPlayingPawn()
	{
		return true;
	}

	public override Vector3 GetFinalPawnCameraPosition()
	{
		return playingPawnCameraPosition;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Resets the screen to the character's first training entry and decides whether the pawn
	/// already on display can be reused. A different character's pawn is destroyed here so that the
	/// load path spawns a new one.
	/// </summary>
	private void Init()
	{
		string characterName = TurtlesLairManager.instance.currentCharacter;
		// An empty or missing current character falls back to the default in Tweakables, so the
		// name lookups and prefab name building below always have a non-empty name.
		if (characterName == null || characterName.CompareTo(string.Empty) == 0)
		{
			Debug.LogWarning("CurrentCharacter is null! Setting Parker.");
			TurtlesLairManager.instance.currentCharacter = Tweakables.defaultSelectedCharacter;
			characterName = Tweakables.defaultSelectedCharacter;
		}
		Dictionary<string, object> trainingDictionary = GameParameters.GetInstance().GetTrainingDictionary(characterName);
		// Selects whichever key the dictionary's enumerator yields first as the initial preview
		// item.
		Dictionary<string, object>.KeyCollection.Enumerator enumerator = trainingDictionary.Keys.GetEnumerator();
		enumerator.MoveNext();
		selectedPurchaseItemName = enumerator.Current;
		needsPreviewUpdate = true;
		didLoadPlayingPawn = false;
		shouldFinishPlayingPawnInitialization = false;
		shouldLoadPlayingPawn = false;
		backToIdleTimer = -1f;
		NGUITools.SetActive(unlockedElements, false);
		// The pawn on display already matches this character, so it only needs the positioning and
		// animation setup done in Update.
		if (characterName.CompareTo(TurtlesLairManager.instance.currentDisplayedPawnName) == 0)
		{
			didLoadPlayingPawn = true;
			shouldFinishPlayingPawnInitialization = true;
		}
		else
		{
			Debug.Log(characterName + " is not loaded so it should be.");
			if (TurtlesLairManager.instance.currentDisplayedPawn != null)
			{
				NGUITools.Destroy(TurtlesLairManager.instance.currentDisplayedPawn);
				MenuManager.getInstance().ResetMeshAnimEvent();
			}
		}
		initialized = true;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		Init();
		// Subscribed here and removed in OnDisable, so store price updates reach this screen only
		// while it is active.
		IAPManager.instance.ProductsListLoaded += IapLoaded;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		IAPManager.instance.ProductsListLoaded -= IapLoaded;
	}

	public override IEnumerator LoadContent()
	{
		if (!initialized)
		{
			Init();
		}
		// The pawn is already loaded, so the lair manager is told to skip loading and the
		// coroutine ends without requesting a spawn.
		if (didLoadPlayingPawn)
		{
			TurtlesLairManager.instance.DoNotLoad();
			yield return null;
			yield break;
		}
		yield return null;
		// Spawning happens in Update on a later frame, not inside this coroutine.
		shouldLoadPlayingPawn = true;
	}

	public override IEnumerator OnNewCharacterChosen()
	{
		// Init runs first because it may destroy the old pawn. The flags are then overridden to
		// force a fresh spawn, with needsPreviewUpdate cleared.
		Init();
		yield return null;
		shouldLoadPlayingPawn = true;
		didLoadPlayingPawn = false;
		needsPreviewUpdate = false;
		shouldFinishPlayingPawnInitialization = false;
		backToIdleTimer = -1f;
	}

	/// <summary>
	/// Requires currentDisplayedPawn to exist. It stores the pawn controller used later by
	/// animations and purchases, resets the pawn's transform for this screen, and arms the attack
	/// animation countdown.
	/// </summary>
	private void FinishPlayingPawnInitialization()
	{
		pawnController = TurtlesLairManager.instance.currentDisplayedPawn.GetComponent<PawnMenuController>();
		PawnMenuAnimController animController = pawnController.GetComponent<PawnMenuAnimController>();
		animController.menuScene = this;
		animController.useIdleMenu = true;
		Transform pawnTransform = TurtlesLairManager.instance.currentDisplayedPawn.transform;
		pawnTransform.localPosition = new Vector3(0f, 0f, 0f);
		pawnTransform.localRotation = Quaternion.Euler(new Vector3(CharacterSelection3D.pawnXRotation, 0f, 0f));
		pawnTransform.localScale = Vector3.one * GetFinalPawnScale();
		backToIdleTimer = -1f;
		// Update decrements this in the same call, so the attack animation starts two Update calls
		// later.
		shouldLaunchAnim = 2;
		shouldFinishPlayingPawnInitialization = false;
		didLoadPlayingPawn = true;
	}

	public override void OnCancelledCharacterSelection()
	{
		shouldLaunchAnim = 2;
	}

	private void Update()
	{
		// This check comes before the spawn block, so a pawn spawned in this frame is finished on
		// the next frame, one frame after instantiation.
		if (shouldFinishPlayingPawnInitialization)
		{
			FinishPlayingPawnInitialization();
		}
		if (shouldLoadPlayingPawn)
		{
			Debug.Log("Load playing pawn!");
			string currentCharacter = TurtlesLairManager.instance.currentCharacter;
			TurtlesLairManager.instance.currentDisplayedPawnName = currentCharacter;
			// Capitalizes the first letter and appends "_Basic"; for example, "abc" becomes
			// "Abc_Basic" under Pawns/players.
			string pawnPrefabName = currentCharacter.Substring(0, 1).ToUpper() + currentCharacter.Substring(1, currentCharacter.Length - 1) + "_Basic";
			GameObject pawn = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Pawns/players/" + pawnPrefabName));
			pawn.transform.parent = TurtlesLairManager.instance.playingPawn.transform;
			TurtlesLairManager.instance.currentDisplayedPawn = pawn;
			Resources.UnloadUnusedAssets();
			shouldLoadPlayingPawn = false;
			shouldFinishPlayingPawnInitialization = true;
			TurtlesLairManager.instance.OnLoadingEnded();
		}
		if (needsPreviewUpdate)
		{
			string value = selectedPurchaseItemName;
			PlayerCharacter character = PlayerParameters.getInstance().getCharacter(TurtlesLairManager.instance.currentCharacter);
			// Owned perks hide the locked elements, including the buy button; otherwise the button
			// is configured from the perk's shop entry.
			if (character.IsPerkUnlocked(value))
			{
				NGUITools.SetActive(lockedElements, false);
			}
			else
			{
				Dictionary<string, object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks);
				Dictionary<string, object> dictionary = (Dictionary<string, object>)shopDictionary[selectedPurchaseItemName];
				NGUITools.SetActive(lockedElements, true);
				bool costsRealMoney = (bool)dictionary["real_money"];
				if (costsRealMoney)
				{
					string price = IAPManager.instance.GetProductPrice(GetSelectedObjectId());
					buyButton.Init(BuyButton.EBuyButtonType.RealMoney, price);
				}
				else
				{
					bool costsFists = (bool)dictionary["fists"];
					// Numeric shop values are stored as long and must be unboxed as long before
					// narrowing to int. A true "fists" flag selects hard currency; otherwise light
					// currency is used.
					buyButton.Init((!costsFists) ? BuyButton.EBuyButtonType.LightMoney : BuyButton.EBuyButtonType.HardMoney, (int)(long)dictionary["cost"]);
				}
			}
			UpdateBars();
			needsPreviewUpdate = false;
		}
		if (shouldLaunchAnim > 0)
		{
			shouldLaunchAnim--;
		}
		else if (shouldLaunchAnim == 0)
		{
			PlayerAttack playerAttack = null;
			string currentCharacter2 = TurtlesLairManager.instance.currentCharacter;
			PlayerCharacter character2 = PlayerParameters.getInstance().getCharacter(currentCharacter2);
			// Keeps drawing random indices until it hits an attack whose status is Unlocked.
			while (playerAttack == null)
			{
				int index = UnityEngine.Random.Range(0, character2.attackList.Count);
				if (character2.attackList[index].statusLocked == PlayerParameters.EStatusLocked.Unlocked)
				{
					playerAttack = character2.attackList[index];
				}
			}
			if (pawnController != null)
			{
				PawnMenuAnimController animController = pawnController.GetComponent<PawnMenuAnimController>();
				// Turning off the idle menu animation keeps the attack from being replaced
				// straight away by idle.
				animController.useIdleMenu = false;
				pawnController.PlayAnim(playerAttack.animId);
			}
			shouldLaunchAnim = -1;
		}
		if (backToIdleTimer > 0f)
		{
			backToIdleTimer -= Time.deltaTime;
			if (backToIdleTimer <= 0f)
			{
				// The timer only starts from OnPurchaseSuceeded, which already uses
				// pawnController, so the controller exists when this runs.
				PawnMenuAnimController animController = pawnController.GetComponent<PawnMenuAnimController>();
				animController.PlayIdleAnim();
			}
		}
	}

	/// <summary>
	/// Fills the name label, plus either the three stat bars (base value against value with the
	/// perk) or a text description when the perk changes no stat.
	/// </summary>
	private void UpdateBars()
	{
		string currentCharacter = TurtlesLairManager.instance.currentCharacter;
		PlayerCharacter character = PlayerParameters.getInstance().getCharacter(currentCharacter);
		Dictionary<string, object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks);
		Dictionary<string, object> dictionary = (Dictionary<string, object>)shopDictionary[selectedPurchaseItemName];
		int initialHp = character.getMaxHealth();
		int currentHp = initialHp;
		int damagesMod = PlayerParameters.getInstance().GetDamagesMod(currentCharacter);
		int currentDamages = damagesMod;
		float initialMoveSpeed = character.getTurtleMeterSpeed();
		float currentMoveSpeed = initialMoveSpeed;
		int hpBonus = (int)(long)dictionary["hp_bonus"];
		int damagesBonus = (int)(long)dictionary["basic_damages_bonus"];
		int speedBonus = (int)(long)dictionary["turtle_meter_speed_bonus"];
		// Bonuses are added to the preview only for perks not yet owned; for an owned perk, each
		// bar shows the same value on both sides.
		if (!character.IsPerkUnlocked(selectedPurchaseItemName))
		{
			currentHp += hpBonus;
			currentDamages += damagesBonus;
			// Speed bonus is a percentage added to the character's modifier. For a base of 10, a
			// modifier of 1.0 and a bonus of 20: 10 * (100 + 20) / 100 = 12.
			currentMoveSpeed = GameParameters.GetInstance().getTurtlePowerSpeedForCharacter(currentCharacter) * (PlayerParameters.getInstance().GetTurtleMeterSpeedMod(currentCharacter) * 100f + (float)speedBonus) / 100f;
		}
		currentTrainingNameLabel.text = Localization.Get("shop_" + selectedPurchaseItemName + "_name");
		if (hpBonus != 0 || damagesBonus != 0 || speedBonus != 0)
		{
			statBars.ActiveBars(true);
			NGUITools.SetActive(currentTrainingDescriptionLabel.gameObject, false);
			statBars.UpdateBar(StatBar.EStatBarType.Life, initialHp, currentHp, false);
			statBars.UpdateBar(StatBar.EStatBarType.BasicDamages, damagesMod, currentDamages, false);
			statBars.UpdateBar(StatBar.EStatBarType.TurtleMeterSpeed, initialMoveSpeed, currentMoveSpeed, false);
		}
		else
		{
			statBars.ActiveBars(false);
			NGUITools.SetActive(currentTrainingDescriptionLabel.gameObject, true);
			currentTrainingDescriptionLabel.text = Localization.Get("shop_" + selectedPurchaseItemName + "_description");
		}
	}

	public override void OnScrollMenuItemTapped(object tappedObject)
	{
		string itemName = (string)tappedObject;
		// Tapping the item that is already selected does not trigger a rebuild.
		if (itemName != selectedPurchaseItemName)
		{
			selectedPurchaseItemName = itemName;
			needsPreviewUpdate = true;
		}
	}

	/// <summary>
	/// Store prices can arrive after the preview was built, so a real-money button is refreshed
	/// with the new price string.
	/// </summary>
	private void IapLoaded()
	{
		Dictionary<string, object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks);
		Dictionary<string, object> dictionary = (Dictionary<string, object>)shopDictionary[selectedPurchaseItemName];
		bool costsRealMoney = (bool)dictionary["real_money"];
		if (costsRealMoney)
		{
			string price = IAPManager.instance.GetProductPrice(GetSelectedObjectId());
			buyButton.Init(BuyButton.EBuyButtonType.RealMoney, price);
		}
	}

	public void OnPurchase()
	{
		Dictionary<string, object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks);
		Dictionary<string, object> dictionary = (Dictionary<string, object>)shopDictionary[selectedPurchaseItemName];
		bool costsRealMoney = (bool)dictionary["real_money"];
		if (costsRealMoney)
		{
			string productPrice = IAPManager.instance.GetProductPrice(GetSelectedObjectId());
			// An empty price means the store has no listing for this id, so an information popup
			// is shown instead of starting a purchase.
			if (!string.IsNullOrEmpty(productPrice))
			{
				// This object's gameObject is passed to the store call; the success path on this
				// screen is OnRealMoneyPurchaseSucceeded.
				IAPManager.instance.BuyNonConsumableProduct(GetSelectedObjectId(), Localization.Get("shop_" + selectedPurchaseItemName + "_name"), base.gameObject);
			}
			else
			{
				PopUpMainPanel.informationKey = "purchase_not_available";
				MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
			}
		}
		else
		{
			bool costsFists = (bool)dictionary["fists"];
			int cost = (int)(long)dictionary["cost"];
			// Compares the cost against the balance of the currency the item is priced in, and
			// deducts by adding the negated cost.
			if ((costsFists && PlayerParameters.getInstance().getMoneyFist() >= cost) || (!costsFists && PlayerParameters.getInstance().getMoneyCoin() >= cost))
			{
				if (costsFists)
				{
					PlayerParameters.getInstance().addMoneyFist(-1 * cost);
				}
				else
				{
					PlayerParameters.getInstance().addMoneyCoin(-1 * cost);
				}
				OnPurchaseSuceeded();
			}
			else
			{
				SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyNotOk);
				if (costsFists)
				{
					// Records which currency was short before opening the ShortMoney popup.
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
	}

	public override void OnRealMoneyPurchaseSucceeded()
	{
		Debug.Log("Real money purchase succeeded!");
		OnPurchaseSuceeded();
	}

	/// <summary>
	/// Shared success path for both payment types. It plays the victory pose, unlocks and saves the
	/// perk, reports the purchase, and flags the preview for rebuild. It needs pawnController to be
	/// set.
	/// </summary>
	public void OnPurchaseSuceeded()
	{
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyOk);
		PawnMenuAnimController animController = pawnController.GetComponent<PawnMenuAnimController>();
		animController.PlayAnim(Pawn.PawnState.Victory);
		// Update counts this down and returns the pawn to idle after two seconds.
		backToIdleTimer = victoryPoseDuration;
		PlayerCharacter character = PlayerParameters.getInstance().getCharacter(TurtlesLairManager.instance.currentCharacter);
		character.UnlockPerk(selectedPurchaseItemName);
		PlayerParameters.getInstance().saveCharacter(character);
		PlayerParameters.getInstance().Save();
		GameEventManager.ItemPurchased(MenuManager.EShopType.Perks, selectedPurchaseItemName);
		Dictionary<string, object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks);
		Dictionary<string, object> dictionary = (Dictionary<string, object>)shopDictionary[selectedPurchaseItemName];
		bool costsRealMoney = (bool)dictionary["real_money"];
		// The virtual-goods sale event with its cost is sent only for in-game currency purchases.
		if (!costsRealMoney)
		{
			int cost = (int)(long)dictionary["cost"];
			GameEventManager.VirtualGoodSale(selectedPurchaseItemName, KontagentManager.TRAINING_CATEGORY, cost);
		}
		TurtlesLairManager.instance.scrollMenu.UpdateCurrentItem();
		needsPreviewUpdate = true;
	}

	public override void OnIdleAfterAttackEnd(PawnMenuAnimController mac, Pawn.PawnState currentState)
	{
	}

	/// <summary>
	/// Builds the store product id as the bundle id, a dot, and the item's id under the store key
	/// chosen by Tweakables.useAmazonIAPInsteadOfGooglePlay.
	/// </summary>
	private string GetSelectedObjectId()
	{
		Dictionary<string, object> shopDictionary = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks);
		Dictionary<string, object> dictionary = (Dictionary<string, object>)shopDictionary[selectedPurchaseItemName];
		if (Tweakables.useAmazonIAPInsteadOfGooglePlay)
		{
			return Tweakables.GetIapBundleId() + "." + (string)dictionary[GameParameters.GetIapAmazonIdKey()];
		}
		return Tweakables.GetIapBundleId() + "." + (string)dictionary[GameParameters.GetIapGoogleIdKey()];
	}
}
