/*
 * Runs the attack training menu for the current character. It loads and poses the character's
 * pawn, previews a selected attack by playing its animation with its damage and hit properties,
 * sells locked attacks, and assigns unlocked attacks to touch gestures by tap or drag and drop.
 * Callbacks mostly set flags. Update consumes them each frame in a fixed order: initialize, finish
 * pawn setup, load pawn, refresh preview, clear hit display. Hit events reach promptHit, which
 * accumulates damage and labels until the hit count computed by UpdatePreview is reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuNinja : MenuScene {
	/// <summary>
	/// Static, so every instance shares one selection. Init clears it, taps set it, and
	/// UpdatePreview, OnBuy and promptHit act on it.
	/// </summary>
	public static PlayerAttack currentSelectedAttack = null;

	public GameObject attackPreviewItems;
	public GameObject lockedAttackItems;
	public GameObject secretAttackItems;
	public GameObject unlockedAttackItems;
	
	public UILabel currentAttackNameLabel;
	public UILabel currentAttackIndexLabel;
	public UILabel secretAttackExplanation;
	
	public BuyButton buyButton;
	
	public GameObject propertiesScrollList;
	public NinjaPropertyDisplayObject[] propertyObjects;
	
	public GameObject newIcon;
	
	public PlayerAttack currentDraggedAttack;
	
	/// <summary>
	/// Computed on first read, with an x of zero meaning not yet set. The reference x is scaled by
	/// the UI ratio, so a ratio of 1.5 gives x = 0.72 × 1.5 = 1.08; y and z stay as given.
	/// </summary>
	private Vector3 playingPawnCameraPosition {
		get {
			if(_playingPawnCameraPosition.x == 0) {
				_playingPawnCameraPosition = _referencePlayingPawnCameraPosition;
				_playingPawnCameraPosition.x *= AdaptableUIElement.ratio;
			}
			
			return _playingPawnCameraPosition;
		}
	}
	
	private Vector3 _referencePlayingPawnCameraPosition = new Vector3(0.72f, 2.488f, -0.19f);
	private Vector3 _playingPawnCameraPosition = new Vector3(0.0f, 0.0f, 0.0f);	
	
	private PawnMenuController pawnController;
	/// <summary>
	/// Work requested by callbacks and carried out in Update. Init and OnNewCharacterChosen reset
	/// these flags before a pawn reload.
	/// </summary>
	private bool shouldInitialize = false;
	private bool didLoadPlayingPawn = false;
	private bool shouldLoadPlayingPawn = false;
	private bool needsPreviewUpdate = false;
	private bool shouldFinishPlayingPawnInitialization = false;
	
	public override bool HasPlayingPawn() {
		return true;
	}
	
	public override Vector3 GetFinalPawnCameraPosition() {
		return playingPawnCameraPosition;
	}
	
	public override float GetFinalPawnScale() {
		return 1.25f;
	}
	
	public TrainDamagesObject damagesObject;	
	public TrainHitProperty[] hitProperties;
	public GameObject subhitSection;
	public GameObject subhitObjectPrefab;
	
	private List<TrainSubhitObject> subhitsPool;
	
	public bool showScoreDebug = false;
	/// <summary>
	/// Hit display state. totalHitsAmount is the trigger count across the attack's clips and
	/// currentHit counts the hits received. currentProperty is the next free hitProperties slot and
	/// currentDamages is the running total. resetHits is the realtime at which Update clears the
	/// display, with 0 meaning nothing is pending.
	/// </summary>
	private int totalHitsAmount = 0;
	private int currentHit = 0;
	private int currentProperty = 0;
	private int currentDamages = 0;
	private float resetHits = 0;

	protected override void OnEnable() {
		base.OnEnable();
		
		// Init waits for the next Update. If LoadContent runs first while initialized is false, it
		// calls Init itself, and Init's clearing of this flag keeps it from running twice.
		shouldInitialize = true;
	}
	
	private void Init() {
		string currentCharacter = TurtlesLairManager.instance.currentCharacter;
		// A null or empty name is replaced by the default both in the manager and locally, so the
		// name used below is non-empty.
		if(currentCharacter == null || currentCharacter.CompareTo(string.Empty) == 0) {
			TurtlesLairManager.instance.currentCharacter = Tweakables.defaultSelectedCharacter;
			currentCharacter = Tweakables.defaultSelectedCharacter;
		}
		
		currentSelectedAttack = null;
		currentDraggedAttack = null;
		
		didLoadPlayingPawn = false;
		shouldLoadPlayingPawn = false;
		needsPreviewUpdate = false;
		shouldFinishPlayingPawnInitialization = false;
		
		NGUITools.SetActive(currentAttackNameLabel.gameObject, false);
		NGUITools.SetActive(currentAttackIndexLabel.gameObject, false);
		NGUITools.SetActive(attackPreviewItems, false);
		NGUITools.SetActive(lockedAttackItems, false);
		NGUITools.SetActive(secretAttackItems, false);
		NGUITools.SetActive(unlockedAttackItems, false);
		NGUITools.SetActive(propertiesScrollList, false);
		
		// If the requested character's pawn is already on screen, it is kept and only its setup is
		// redone in Update. Otherwise the old pawn is destroyed, and the new one is loaded once
		// LoadContent sets shouldLoadPlayingPawn.
		if(currentCharacter.CompareTo(TurtlesLairManager.instance.currentDisplayedPawnName) == 0) {
			Debug.Log("Current displayed pawn is " + TurtlesLairManager.instance.currentDisplayedPawnName + " so no loading is needed.");
			
			didLoadPlayingPawn = true;
			shouldFinishPlayingPawnInitialization = true;
		} else {
			Debug.Log(currentCharacter + " is not loaded so it should be.");
			
			if(TurtlesLairManager.instance.currentDisplayedPawn != null) {
				NGUITools.Destroy(TurtlesLairManager.instance.currentDisplayedPawn);
			
				MenuManager.getInstance().ResetMeshAnimEvent();
			}
		}
		
		shouldInitialize = false;
		initialized = true;
	}
	
	public override IEnumerator LoadContent() {
		if(!initialized) {
			Init();
		}
		
		if(didLoadPlayingPawn) {
			TurtlesLairManager.instance.DoNotLoad();
			yield return null;
		} else {
			yield return null; //Need this to actually start the loading cycle after the YIELD RETURN we have in Menu Manager
			shouldLoadPlayingPawn = true;
		}
	}
	
	/// <summary>
	/// Hides the attack panels, destroys the displayed pawn and schedules the new pawn for loading.
	/// currentSelectedAttack is kept, and UpdatePreview shows idle if it is not in the new
	/// character's list.
	/// </summary>
	public override IEnumerator OnNewCharacterChosen() {
		yield return null;
		
		currentDraggedAttack = null;
		
		didLoadPlayingPawn = false;
		needsPreviewUpdate = false;
		shouldFinishPlayingPawnInitialization = false;
		
		NGUITools.SetActive(currentAttackNameLabel.gameObject, false);
		NGUITools.SetActive(currentAttackIndexLabel.gameObject, false);
		NGUITools.SetActive(attackPreviewItems, false);
		NGUITools.SetActive(lockedAttackItems, false);
		NGUITools.SetActive(secretAttackItems, false);
		NGUITools.SetActive(unlockedAttackItems, false);
		
		shouldLoadPlayingPawn = true;
		
		if(TurtlesLairManager.instance.currentDisplayedPawn != null) {
			NGUITools.Destroy(TurtlesLairManager.instance.currentDisplayedPawn);
			MenuManager.getInstance().ResetMeshAnimEvent();
		}
	}
	
	public override void OnCancelledCharacterSelection() {
		needsPreviewUpdate = true;
	}
	
	/// <summary>
	/// Needs a displayed pawn with PawnMenuController and PawnMenuAnimController. Setting
	/// needsPreviewUpdate makes the same Update call run UpdatePreview right after, because that
	/// check comes later in Update.
	/// </summary>
	private void FinishPlayingPawnInitialization() {
		GameObject currentDisplayedPawn = TurtlesLairManager.instance.currentDisplayedPawn;
		
		pawnController = currentDisplayedPawn.GetComponent<PawnMenuController>();
		PawnMenuAnimController animController = pawnController.GetComponent<PawnMenuAnimController>();
		animController.menuScene = this;
		animController.useIdleMenu = false;
		
		string currentCharacter = TurtlesLairManager.instance.currentCharacter;
		Transform pawnTransform = TurtlesLairManager.instance.currentDisplayedPawn.transform;
		
		pawnTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		pawnTransform.localRotation = Quaternion.Euler(new Vector3(CharacterSelection3D.pawnXRotation, 0.0f, 0.0f));
		pawnTransform.localScale = Vector3.one * GetFinalPawnScale();
		
		GameEventManager.SkinChangeRequest(pawnController.gameObject, PlayerParameters.getInstance().GetCurrentSkinForCharacter(currentCharacter));
		
		animController.PlayIdleAnim();

		// Set flags
		shouldFinishPlayingPawnInitialization = false;
		didLoadPlayingPawn = true;
		needsPreviewUpdate = true;
	}
	
	public override void OnCharacterSelectionOpening() {
		base.OnCharacterSelectionOpening();
	}
	
	private void Start() {
	}
	
	private void Update() {
		if(shouldInitialize) {
			Init();
		}
		
		// Checked before the load step, so a pawn instantiated in this frame is set up on the next
		// frame.
		if(shouldFinishPlayingPawnInitialization) {
			FinishPlayingPawnInitialization();
		}
		
		if(shouldLoadPlayingPawn) {
			Debug.Log("Load playing pawn!");
			
			string currentCharacter = TurtlesLairManager.instance.currentCharacter;
			TurtlesLairManager.instance.currentDisplayedPawnName = currentCharacter;
			
			// Upper-cases the first letter and appends _Basic, so abc becomes Abc_Basic. Substring
			// needs a non-empty name.
			string cloneName = currentCharacter.Substring(0, 1).ToUpper() + currentCharacter.Substring(1, currentCharacter.Length - 1) + "_Basic";
			var prefab = Resources.Load("Pawns/players/" + cloneName);
			GameObject clone = (GameObject) GameObject.Instantiate(prefab);
			clone.transform.parent = TurtlesLairManager.instance.playingPawn.transform;
			TurtlesLairManager.instance.currentDisplayedPawn = clone;
			Resources.UnloadUnusedAssets();
			
			shouldLoadPlayingPawn = false;
			shouldFinishPlayingPawnInitialization = true;
			
			TurtlesLairManager.instance.OnLoadingEnded();
		}
		
		if(needsPreviewUpdate) {
			UpdatePreview();
			needsPreviewUpdate = false;
		}
		
		// One-shot timer: it is cleared before ResetHits so the display is hidden once per
		// scheduled time.
		if(resetHits > 0 && resetHits <= Time.realtimeSinceStartup) {
			resetHits = 0;
			ResetHits();
		}
	}
	
	/// <summary>
	/// Re-tapping the attack already selected does nothing, so its animation is not restarted.
	/// </summary>
	public override void OnScrollMenuItemTapped(object tappedObject) {
		if(((PlayerAttack) tappedObject) != currentSelectedAttack) {
			currentSelectedAttack = (PlayerAttack) tappedObject;
			needsPreviewUpdate = true;
		}
	}
	
	public override void OnScrollMenuItemDragBegan(object draggedObject) {
		currentDraggedAttack = (PlayerAttack) draggedObject;
		UpdateUnlockedItems();
	}
	
	/// <summary>
	/// The first gesture sprite whose box contains the drop point receives the attack. A drop
	/// outside every sprite, or onto the gesture the attack already holds, assigns nothing. The
	/// buttons then revert to the selected attack, since currentDraggedAttack is already cleared.
	/// </summary>
	public override void OnScrollMenuItemDropped(object droppedObject, Vector3 droppedPosition) {
		currentDraggedAttack = null;
		
		bool didAssignMove = false;
		foreach(NinjaAssignableMoveSprite moveSprite in unlockedAttackItems.GetComponentsInChildren<NinjaAssignableMoveSprite>()) {
			if(moveSprite.Contains(droppedPosition)) {
				didAssignMove = true;
				
				PlayerAttack.EPowerMoveTouchType moveType = moveSprite.moveType;
				PlayerAttack selectedAttackItem = (PlayerAttack) droppedObject;
				
				if(selectedAttackItem.isAssigned && selectedAttackItem.touchType == moveType) {
					didAssignMove = false;
					break;
				}
				
				AssignAttack(selectedAttackItem, moveType);
				break;
			}
		}

		if(!didAssignMove) {
			UpdateUnlockedItems();
		}
	}
	
	/// <summary>
	/// Click handler of a gesture button, found through UIButton.current. Only an unlocked selected
	/// attack is assigned, and only when it is not already on that gesture.
	/// </summary>
	public void OnTouchTypeSelected() {
		GameObject inputButtonGO = UIButton.current.gameObject;
		NinjaAssignableMoveSprite moveSprite = inputButtonGO.GetComponent<NinjaAssignableMoveSprite>();
		
		if(currentSelectedAttack != null && currentSelectedAttack.statusLocked == PlayerParameters.EStatusLocked.Unlocked) {
			if(!currentSelectedAttack.isAssigned || currentSelectedAttack.touchType != moveSprite.moveType) {
				AssignAttack(currentSelectedAttack, moveSprite.moveType);
				UpdateUnlockedItems();
			}
		}
	}
	
	/// <summary>
	/// Keeps the gesture-to-attack dictionary one-to-one. Trace: A is on gesture S and B is on T;
	/// assigning A to T moves B to S and A to T, a swap. If A had no gesture, B is marked
	/// unassigned and its entry is overwritten by A. If T was free, A's old entry is removed. The
	/// character is then saved, A is reselected in the scroll menu, and the buttons are refreshed.
	/// </summary>
	private void AssignAttack(PlayerAttack selectedAttackItem, PlayerAttack.EPowerMoveTouchType touchType) {
		string currentCharacter = TurtlesLairManager.instance.currentCharacter;
		PlayerCharacter character = PlayerParameters.getInstance().getCharacter(currentCharacter);
		
		Dictionary<PlayerAttack.EPowerMoveTouchType, PlayerAttack> assignedMovesDict = character.assignedAttackDict;
		
		PlayerAttack oldTouchTypeAssignedAttack = null;
		if(assignedMovesDict.ContainsKey(touchType)) {
			oldTouchTypeAssignedAttack = assignedMovesDict[touchType];
		}
		
		if(oldTouchTypeAssignedAttack != null) {
			if(selectedAttackItem.isAssigned) {
				oldTouchTypeAssignedAttack.touchType = selectedAttackItem.touchType;
				
				assignedMovesDict[oldTouchTypeAssignedAttack.touchType] = oldTouchTypeAssignedAttack;
			} else {
				oldTouchTypeAssignedAttack.isAssigned = false;
			}
		} else {
			if(selectedAttackItem.isAssigned) {
				// Without this removal the attack would stay mapped under its previous gesture
				// too.
				assignedMovesDict.Remove(selectedAttackItem.touchType);
			}
		}
		
		selectedAttackItem.isAssigned = true;
		selectedAttackItem.touchType = touchType;
		
		if(assignedMovesDict.ContainsKey(touchType)) {
			assignedMovesDict[touchType] = selectedAttackItem;
		} else {
			assignedMovesDict.Add(touchType, selectedAttackItem);
		}
		
		PlayerParameters.getInstance().saveCharacter(character);

		GameEventManager.EquippedPowerMove();
		TurtlesLairManager.instance.scrollMenu.UpdateItemsAndSelect(selectedAttackItem);
		UpdateUnlockedItems();
	}
	
	/// <summary>
	/// With no selection, or an attack outside the displayed character's list, the pawn just idles.
	/// A locked or unlocked attack shows its name, plays its animation, and shows the buy button or
	/// the gesture buttons. Any other status is treated as secret and shows the unlock condition.
	/// Property rows are filled only for locked or unlocked attacks.
	/// </summary>
	private void UpdatePreview() {
		if(currentSelectedAttack != null) {
			if(PlayerParameters.getInstance().getCharacter(TurtlesLairManager.instance.currentDisplayedPawnName).attackList.Contains(currentSelectedAttack)) {
				if(!currentAttackNameLabel.gameObject.activeSelf) {
					NGUITools.SetActive(currentAttackNameLabel.gameObject, true);
				}
				
				if(currentSelectedAttack.statusLocked == PlayerParameters.EStatusLocked.Unlocked || currentSelectedAttack.statusLocked == PlayerParameters.EStatusLocked.Locked) {
					currentAttackNameLabel.text = Localization.Get("attack_name_" + currentSelectedAttack.attackName);
					NGUITools.SetActive(secretAttackItems, false);
					NGUITools.SetActive(attackPreviewItems, true);
					
					if(currentSelectedAttack.statusLocked == PlayerParameters.EStatusLocked.Locked) {
						NGUITools.SetActive(lockedAttackItems, true);
						NGUITools.SetActive(unlockedAttackItems, false);
						
						BuyButton.EBuyButtonType buyButtonType = BuyButton.EBuyButtonType.LightMoney;
						if(currentSelectedAttack.costsFistos) {
							buyButtonType = BuyButton.EBuyButtonType.HardMoney;
						}
						
						buyButton.Init(buyButtonType, currentSelectedAttack.cost);
					} else {
						NGUITools.SetActive(lockedAttackItems, false);
						NGUITools.SetActive(unlockedAttackItems, true);
					}
					
					// Clears the hit counters. Setting resetHits to now makes the next Update hide
					// the previous attack's labels and damage.
					totalHitsAmount = 0;
					currentHit = 0;
					currentProperty = 0;
					currentDamages = 0;
					resetHits = Time.realtimeSinceStartup;					
					
					// Determine the total hits.
					string currentCharacter = TurtlesLairManager.instance.currentCharacter;
					
					// Clips with 3 and 2 triggers give 5, so promptHit treats the fifth hit as the
					// last.
					foreach(AnimInfo animInfo in currentSelectedAttack.animSequence.animPairList) {
						List<TriggerInfo> triggerInfo;
						GameParameters.GetInstance().GetTriggerList(currentCharacter, animInfo.animClipName, out triggerInfo);
						if(triggerInfo != null) {
							totalHitsAmount += triggerInfo.Count;
						}
					}
					
					if(pawnController != null) {
						PawnMenuAnimController animController = pawnController.GetComponent<PawnMenuAnimController>();
						animController.useIdleMenu = false;
						
						pawnController.PlayAnim(currentSelectedAttack.animId);
					}
					UpdateUnlockedItems();
				} else {
					NGUITools.SetActive(attackPreviewItems, false);
					NGUITools.SetActive(lockedAttackItems, false);
					NGUITools.SetActive(unlockedAttackItems, false);
					NGUITools.SetActive(secretAttackItems, true);
					
					currentAttackNameLabel.text = Localization.Get("train_attack_item_secret");
					secretAttackExplanation.text = currentSelectedAttack.GetAttackUnlockCondition();
					
					// Reset hits.
					ResetHits();
					
					if(pawnController != null) {
						PawnMenuAnimController animController = pawnController.GetComponent<PawnMenuAnimController>();
						animController.useIdleMenu = false;
						
						animController.PlayIdleAnim();
					}
				}
			} else {
				if(pawnController != null) {
					PawnMenuAnimController animController = pawnController.GetComponent<PawnMenuAnimController>();
					animController.useIdleMenu = false;
					
					animController.PlayIdleAnim();
				}
			}
		} else {
			if(pawnController != null) {
				PawnMenuAnimController animController = pawnController.GetComponent<PawnMenuAnimController>();
				animController.useIdleMenu = false;
				
				animController.PlayIdleAnim();
			}
		}
		
		// Properties
		if(currentSelectedAttack != null && PlayerParameters.getInstance().getCharacter(TurtlesLairManager.instance.currentDisplayedPawnName).attackList.Contains(currentSelectedAttack)) {
			// The very large strength makes the properties list snap back to its origin almost at
			// once.
			SpringPanel.Begin(propertiesScrollList, Vector3.zero, 10000000);
			if(currentSelectedAttack.statusLocked == PlayerParameters.EStatusLocked.Locked || currentSelectedAttack.statusLocked == PlayerParameters.EStatusLocked.Unlocked) {
				NGUITools.SetActive(propertiesScrollList, true);
				
				int i = 0;
				
				// Rows are filled in property order, the last filled row is marked and the rest
				// are disabled. For example, 3 properties with 5 rows fill rows 0–2, mark row 2
				// and disable rows 3–4.
				foreach(PlayerAttack.EAttackProperty attackProperty in currentSelectedAttack.orderedProperties) {
					propertyObjects[i].UpdateWithProperty(attackProperty, currentSelectedAttack.properties[attackProperty]);
					i++;
				}
				
				propertyObjects[i - 1].SetLast();
				for(int k = i; k < propertyObjects.Length; k++) {
					propertyObjects[k].Disable();
				}
			} else {
				for(int j = 0; j < propertyObjects.Length; j++) {
					propertyObjects[j].Disable();
				}
			}
		} else {
			for(int k = 0; k < propertyObjects.Length; k++) {
				propertyObjects[k].Disable();
			}
		}
		
		NGUITools.SetActive(newIcon, false);
	}
	
	/// <summary>
	/// With enough of the attack's currency it deducts the cost, unlocks, saves, refreshes the
	/// preview and scroll menu, and raises sale events. Otherwise it records which currency ran
	/// short and opens the short-money popup.
	/// </summary>
	public void OnBuy() {
		bool costsFistos = currentSelectedAttack.costsFistos;
		
		// Only the currency the attack is priced in is checked, so a cost of 300 with 250 coins
		// fails.
		if((!costsFistos && PlayerParameters.getInstance().getMoneyCoin() >= currentSelectedAttack.cost) || (costsFistos && PlayerParameters.getInstance().getMoneyFist() >= currentSelectedAttack.cost)) {
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyOk);
			
			if(!costsFistos) {
				PlayerParameters.getInstance().addMoneyCoin(-currentSelectedAttack.cost);
			} else {
				PlayerParameters.getInstance().addMoneyFist(-currentSelectedAttack.cost);
			}
			
			currentSelectedAttack.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
			PlayerParameters.getInstance().Save();
			
			needsPreviewUpdate = true;
			
			GameEventManager.VirtualGoodSale(currentSelectedAttack.attackName, KontagentManager.NINJUTSUS_CATEGORY, currentSelectedAttack.cost);
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.UnlockPowerMove);
			
			TurtlesLairManager.instance.scrollMenu.UpdateItemsAndSelect(currentSelectedAttack);
			GameEventManager.BoughtPowerMove();			
			PlayerParameters.getInstance().PlayerBoughtAPM();			
		} else {
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.BuyNotOk);
			
			if(costsFistos) {
				TurtlesLairScrollMenu.specialSelectedItemType = TurtlesLairScrollMenu.ESpecialSelectedItemType.HardMoney;
			} else {
				TurtlesLairScrollMenu.specialSelectedItemType = TurtlesLairScrollMenu.ESpecialSelectedItemType.LightMoney;
			}
			MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.ShortMoney);

			Debug.Log("Not enough money!");
		}
	}

	public override void OnIdleAfterAttackEnd(PawnMenuAnimController mac, Pawn.PawnState currentState)
	{
		if (mac && mac.pawnModel.attackInfo != null)
			mac.pawnModel.attackInfo.ResetRunTimeVariables();
		
		base.OnIdleAfterAttackEnd (mac, currentState);
	}

	/// <summary>
	/// Handles one hit of the previewed attack. Trigger flags become localized labels, and the
	/// damage comes from the pawn's own calculation. The total, label slots and a floating per-hit
	/// number are updated.
	/// </summary>
	public override void promptHit(AnimationEventInfo aei) {
		TriggerInfo triggerInfo = GameParameters.GetInstance().GetTriggerInfo(aei.triggerName);
		
		List<string> properties = new List<string>();
		// Front and back together give one 360 label; front alone gives none.
		if(triggerInfo.affectsBack && triggerInfo.affectsFront) {
			properties.Add(Localization.Get("train_hit_property_360"));
		} else if(triggerInfo.affectsBack) {
			properties.Add(Localization.Get("train_hit_property_back"));
		}
		if(triggerInfo.affectsGround) {
			properties.Add(Localization.Get("train_hit_property_ground"));
		}
		if (triggerInfo.guardBreaker){
			properties.Add(Localization.Get("train_hit_property_guard_breaker"));
		}
		if(triggerInfo.causeDizzy) {
			properties.Add(Localization.Get("train_hit_property_dizzy"));
		}
		if(triggerInfo.isAir) {
			properties.Add(Localization.Get("train_hit_property_air"));
		}
		if(triggerInfo.knockdown) {
			properties.Add(Localization.Get("train_hit_property_knockdown"));
		}
		if(triggerInfo.HasLaunchEffect()) {
			properties.Add(Localization.Get("train_hit_property_launch"));
		}
		if(triggerInfo.HasJuggleEffect()) {
			properties.Add(Localization.Get("train_hit_property_juggle"));
		}
		if(triggerInfo.HasLongRangeEffect()) {
			properties.Add(Localization.Get("train_hit_property_long_range"));
		}

		AnimInfo animInfo = null;
		
		// If no sequence entry matches the clip, an error is logged and a null entry goes to the
		// damage calculation.
		foreach(AnimInfo anInfo in currentSelectedAttack.animSequence.animPairList) {
			if(anInfo.animClipName.CompareTo(aei.clipName) == 0) {
				animInfo = anInfo;
				break;
			}
		}
		
		if(animInfo == null) {
			Debug.LogError("Did NOT find anim info for clip: " + aei.clipName);
		}
		
		// Calculate damages the hard way.
		PawnPlayer p = pawnController.GetComponent<PawnPlayer>();
		p.attackInfo.ordinalHitPosition++;
		int damages = p.GetDamageForAttack(animInfo, aei, p.attackInfo);
		
		// moveDamage keeps the raw damage. With showScoreDebug set, the shown value is a score
		// built from it and the combo streak as it was before this hit, and the streak grows by
		// the raw damage.
		int moveDamage = damages;
		if(showScoreDebug) {
			int index = 0;
			List<int> scoreAttackType = GameParameters.GetInstance().scoreDicitonary["attack_type"];
			index = scoreAttackType[4];
			damages = ScoreManager.CalculateScore(damages, index, damagesObject.currentComboStreak);
		}
		
		if(moveDamage > 0) {
			damagesObject.currentComboStreak += moveDamage;
		}
		damagesObject.debugScore = showScoreDebug;
		
		currentDamages += damages;
		if(currentDamages > 0) {
			damagesObject.SetValue(currentDamages);
		}
		// Labels fill hitProperties in order across all hits, and extras are dropped. With 4
		// slots, hits giving 3 then 2 labels show only the first 4.
		foreach(string property in properties) {
			if(currentProperty < hitProperties.Length) {
				hitProperties[currentProperty].Show(property);
				currentProperty++;
			}
		}
		
		// Reuses the first available pooled object or adds a new child. The first damaging hit
		// creates the pool.
		if(damages > 0) {
			TrainSubhitObject subhitObject = null;
			if(subhitsPool == null) {
				subhitsPool = new List<TrainSubhitObject>();
				
				subhitObject = NGUITools.AddChild(subhitSection, subhitObjectPrefab).GetComponent<TrainSubhitObject>();
				subhitsPool.Add(subhitObject);
			} else {
				foreach(TrainSubhitObject aSubhitObject in subhitsPool) {
					if(aSubhitObject.available) {
						subhitObject = aSubhitObject;
						break;
					}
				}
				
				if(subhitObject == null) {
					subhitObject = NGUITools.AddChild(subhitSection, subhitObjectPrefab).GetComponent<TrainSubhitObject>();
					subhitsPool.Add(subhitObject);
				}
			}
			
			// Each hit sits 20 units further left, so currentHit 3 is placed at x = -60.
			subhitObject.transform.localPosition = new Vector3(-currentHit * 20, 0, 0);
			subhitObject.Init(damages);
		}
		
		currentHit++;
		
		// After the last counted hit, the counters restart so later hits accumulate from zero.
		// Update clears the display one second later.
		if(currentHit == totalHitsAmount) {
			currentHit = 0;
			currentDamages = 0;
			currentProperty = 0;
			
			resetHits = Time.realtimeSinceStartup + 1.0f;
		}
	}
	
	/// <summary>
	/// Hides every property label, fades the damage total out and resets its combo streak.
	/// </summary>
	private void ResetHits() {
		foreach(TrainHitProperty hitProperty in hitProperties) {
			hitProperty.Hide();
		}
		
		damagesObject.ResetValues();
	}
	
	/// <summary>
	/// The dragged attack takes precedence over the selected one. The button for the gesture the
	/// attack already holds is disabled and all others are enabled; an unassigned attack leaves all
	/// of them enabled. Needs a selected or dragged attack.
	/// </summary>
	private void UpdateUnlockedItems() {
		PlayerAttack selectedAttackItem = currentSelectedAttack;
		if(currentDraggedAttack != null) {
			selectedAttackItem = currentDraggedAttack;
		}
		
		PlayerAttack.EPowerMoveTouchType touchType = selectedAttackItem.touchType;
		
		foreach(NinjaAssignableMoveSprite moveSprite in unlockedAttackItems.GetComponentsInChildren<NinjaAssignableMoveSprite>()) {
			if(moveSprite.moveType == touchType && selectedAttackItem.isAssigned) {
				moveSprite.Hide();
			} else {
				moveSprite.Show();
			}
		}
	}
}
