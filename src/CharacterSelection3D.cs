/*
 * Drives a 3D character picker in an NGUI menu. Four named characters each own a fixed slot. The
 * current character is shown by the manager's displayed pawn, and the other characters are
 * lightweight pawns instantiated from Resources and kept in the pawns list.
 * LoadCharacterSelectionPawns must run first to fill pawnsNames, scale the layout by the screen
 * ratio and build the pawns through UpdatePawns. Opening tweens the current pawn into its slot,
 * and the tween's finish callback fades the panels in and grows the other pawns. Selecting or
 * quitting moves the chosen pawn under the playing pawn, shrinks the rest and reports back to
 * TurtlesLairManager, and UpdatePawns later rebuilds the list around the new current character.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using ninja.characters;

public class CharacterSelection3D : MonoBehaviour
{
	public GameObject topPanel;
	public GameObject characterSelectionPawns;
	public GameObject newIcon1;
	public GameObject newIcon2;
	public GameObject newIcon3;
	public GameObject newIcon4;
	public BoxCollider bigCollider;
	public GameObject backButton;
	public UISprite darkSprite;
	/// <summary>
	/// Indexed like pawnsNames, so button i belongs to the character in slot i. Each button needs a
	/// UILabel child, which gets a UILocalize added at load, and several loops index 0 to 3, so at
	/// least four buttons are expected.
	/// </summary>
	public UIButton[] selectButtons;
	/// <summary>
	/// Holds only the non-current characters' pawns, in pawnsNames order with the current one
	/// skipped. A pawn moved under the playing pawn is removed from this list, so its count can
	/// drop below three.
	/// </summary>
	private List<GameObject> pawns;
	/// <summary>
	/// Filled in LoadCharacterSelectionPawns. A name's position in this list is its slot index into
	/// every position, scale and button array.
	/// </summary>
	public List<String> pawnsNames;
	/// <summary>
	/// Set while the picker or a single pawn is shown. OnCancel ignores input when it is false, and
	/// LoadingDidEnd keeps the pawn group and the new playing pawn alive while it is true.
	/// </summary>
	private bool isOpen;
	/// <summary>
	/// A pawn that UpdatePawns could not match to any non-current slot, held until LoadingDidEnd
	/// destroys it and reactivates the playing pawn.
	/// </summary>
	private GameObject placeholderUltraBasicPawn;
	/// <summary>
	/// The previously displayed pawn after a background swap in QuitBgPawns, destroyed once the
	/// fade-out ends.
	/// </summary>
	private GameObject formerBgCurrentPlayingPawn;
	/// <summary>
	/// A pawn moved under the playing pawn by a selection; LoadingDidEnd destroys it when the
	/// picker is no longer open.
	/// </summary>
	private GameObject newBgCurrentPlayingPawn;
	#region Pawn and button positions
	// For characterSelectionPawns
	private Vector3[] selectButtonsPositions = new Vector3[] {	new Vector3(-720, -280, 0),
																new Vector3(-240, -280, 0),
																new Vector3(240, -280, 0),
																new Vector3(720, -280, 0)	};
	// For characterSelectionPawns with shop positions
	private Vector3[] shopSelectButtonsPositions = new Vector3[] {	new Vector3(-720, -370, 0),
																	new Vector3(-240, -280, 0),
																	new Vector3(240, -280, 0),
																	new Vector3(720, -370, 0)	};


	/// <summary>
	/// Local positions per slot under characterSelectionPawns. Their x values are multiplied by
	/// AdaptableUIElement.ratio in LoadCharacterSelectionPawns, while the two shop arrays are used
	/// as written.
	/// </summary>
	private Vector3[] pawnsPositions = new Vector3[] {	new Vector3(0, 0, 0),
														new Vector3(1.45f, 0, 0),
														new Vector3(2.9f, 0, 0),
														new Vector3(4.35f, 0, 0)	};

	/// <summary>
	/// Shop layout: outer slots 0 and 3 sit lower than the inner two, like the outer shop buttons
	/// above.
	/// </summary>
	private Vector3[] shopPawnsPositions = new Vector3[]  {	new Vector3(0.05f, -0.48f, 0),
															new Vector3(1.5f, -0.14f, 0),
															new Vector3(2.92f, -0.14f, 0),
															new Vector3(4.34f, -0.48f, 0)	};
															
	/// <summary>
	/// Slot of the current character in pawnsNames, and -1 until UpdatePawns finds it. It must be 0
	/// to 3 before any opening, since it indexes the slot arrays.
	/// </summary>
	private int currentPawnIndex = -1;
	/// <summary>
	/// X tilt in degrees: 300 outside the shop and 285 in the shop, the same as -60 and -75 about
	/// x.
	/// </summary>
	public static float pawnXRotation = 300;
	public static float shopPawnXRotation = 285;
	#endregion

	// For character selection
	private Vector3 _referencePlayingPawnCameraPosition = new Vector3(2.21f, 2.488f, -0.19f);
	/// <summary>
	/// An x of zero marks the cached camera position as not yet computed.
	/// </summary>
	private Vector3 _playingPawnCameraPosition = new Vector3(0, 0, 0);
	/// <summary>
	/// Computed on first read from the reference with x scaled by the screen ratio. For example, a
	/// ratio of 1.5 gives x = 2.21 * 1.5 = 3.315, with y and z unchanged.
	/// </summary>
	private Vector3 playingPawnCameraPosition
	{
		get
		{
			if(_playingPawnCameraPosition.x == 0)
			{
				_playingPawnCameraPosition = _referencePlayingPawnCameraPosition;
				_playingPawnCameraPosition.x *= AdaptableUIElement.ratio;
			}
			return _playingPawnCameraPosition;
		}
	}

	/// <summary>
	/// Base length in seconds of fades and opening tweens. The closing tweens use openingDuration /
	/// 0.9, about 0.333 s.
	/// </summary>
	public readonly static float openingDuration = 0.3f;
	private float pawnScale = 1.25f;
	/// <summary>
	/// Shop scale per slot, with the outer slots slightly larger than the inner ones; it is always
	/// indexed by slot, never by position in pawns.
	/// </summary>
	private float[] shopPawnScales = new float[] {	0.94f,
													0.88f,
													0.88f,
													0.94f	};

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
	
	/// <summary>
	/// Returns false only when the picker is open and bigCollider is enabled. The code enables
	/// bigCollider when a transition starts and disables it in the finish callbacks, so false means
	/// a transition is under way.
	/// </summary>
	public bool isIdle()
	{
		return (!isOpen || (!bigCollider.enabled));
	}
	
	/// <summary>
	/// Must run before the other members: it creates pawns and pawnsNames, localizes the button
	/// labels, applies the screen ratio to the non-shop layouts and builds the pawns. This object
	/// and topPanel are active during setup and hidden again at the end.
	/// </summary>
	public void LoadCharacterSelectionPawns()
	{
		pawns = new List<GameObject>();
		pawnsNames = new List<string>();
		pawnsNames.Add("don");
		pawnsNames.Add("leo");
		pawnsNames.Add("raph");
		pawnsNames.Add("mick");

		NGUITools.SetActive(gameObject, true);
		NGUITools.SetActive(topPanel, true);
		for (int i = 0; i < 4; ++i)
		{
			// The multiplication is in place, so the stored array keeps the scaled value and every
			// later placement uses it.
			pawnsPositions[i].x *= AdaptableUIElement.ratio;
			UILocalize localize = selectButtons[i].gameObject.GetComponentInChildren<UILabel>().gameObject.AddComponent<UILocalize>();
			// The key is built from the name, for example character_name_leo for slot 1.
			localize.key = "character_name_" + pawnsNames[i];

			#region selection button positions
			selectButtonsPositions[i].x *= AdaptableUIElement.ratio;
			#endregion
		}

		Vector3 tempPos = backButton.transform.localPosition;
		tempPos.x = TopMenuItems.backButtonsXPosition;
		backButton.transform.localPosition = tempPos;

		NGUITools.SetActive(gameObject, false);
		NGUITools.SetActive(topPanel, false);
		// With pawns still empty, every non-current character gets a freshly instantiated pawn,
		// and init hides the pawn group.
		UpdatePawns(true);
	}
	
	/// <summary>
	/// Rebuilds pawns for the manager's current character by walking pawnsNames in order, so pawns
	/// stays in slot order. Existing pawns are reused by matching PawnPlayer.pawnName and missing
	/// ones are instantiated. The current character gets no pawn and only sets currentPawnIndex; if
	/// currentCharacter matches no name, currentPawnIndex keeps its previous value.
	/// </summary>
	private void UpdatePawns(bool init = false)
	{
		String currentCharacter = TurtlesLairManager.instance.currentCharacter;
		
		int index = 0;
		List<GameObject> oldPawns = new List<GameObject>(pawns);
		pawns = new List<GameObject>();

		foreach (String name in pawnsNames)
		{
			if(!name.Equals(currentCharacter))
			{
				int pawnIndex = -1;
				int oldPawnIndex = 0;
				foreach(GameObject pawn in oldPawns)
				{
					if(pawn.GetComponent<PawnPlayer>().pawnName.Equals(name))
					{
						pawnIndex = oldPawnIndex;
						break;
					}
					oldPawnIndex++;
				}

				if(pawnIndex >= 0)
				{
					GameObject pawnGameObject = oldPawns[pawnIndex];
					oldPawns.RemoveAt(pawnIndex);
					pawns.Add(pawnGameObject);
				}
				else
				{
					// Capitalizes the first letter for the resource name: "raph" becomes "Raph"
					// and loads Pawns/players/Raph_SuperBasic. The name must not be empty.
					string capName = name.Substring(0, 1).ToUpper() + name.Substring(1, name.Length - 1);
					string superFileName = capName + "_SuperBasic";
					UnityEngine.Object res = Resources.Load("Pawns/players/" + superFileName);
					// The new pawn is parented to characterSelectionPawns and starts inactive; the
					// opening methods activate it.
					GameObject go = (GameObject)UnityEngine.Object.Instantiate(res);
					go.transform.parent = characterSelectionPawns.transform;
					pawns.Add(go);
					NGUITools.SetActive(go, false);
				}
			}
			else
			{
				currentPawnIndex = index;
			}
			index++;
		}

		// Keep the remaining old pawn as placeholder if needed
		if(oldPawns.Count > 0)
		{
			// Only the first unmatched pawn is kept, and LoadingDidEnd destroys it later.
			placeholderUltraBasicPawn = oldPawns[0];
		}

		if(init)
		{
			NGUITools.SetActive(characterSelectionPawns, false);
		}
		NGUITools.SetActive(gameObject, false);
		NGUITools.SetActive(topPanel, false);
	}

	/// <summary>
	/// Opens in two phases. Here the camera and the current pawn tween to their slot, with both
	/// panels at alpha 0 and the select buttons invisible. When the position tween ends,
	/// OnCurrentCharacterArrived fades the panels in and grows the other pawns.
	/// </summary>
	public void OpenCharacterSelection()
	{
		isOpen = true;
		PlacePawns(false);
		foreach(GameObject pawn in pawns)
		{
			NGUITools.SetActive(pawn, true);
		}
		NGUITools.SetActive(gameObject, true);
		NGUITools.SetActive(topPanel, true);
		gameObject.GetComponent<UIPanel>().alpha = 0;
		topPanel.GetComponent<UIPanel>().alpha = 0;
		
		DisplaySelectButtons(false);
		
		bigCollider.enabled = true;
		
		// The duration is 0.3 / (4 - currentPawnIndex): 0.075 s for slot 0, 0.1 s for slot 1 and
		// 0.3 s for slot 3.
		float currentOpeningDuration = openingDuration / (4 - currentPawnIndex);
		TweenPosition.Begin(TurtlesLairManager.instance.playingPawnCamera, currentOpeningDuration, playingPawnCameraPosition);
		
		bool useShopPositions = UseShopPositions();
		
		Vector3 finalCharacterPos = (useShopPositions ? shopPawnsPositions[currentPawnIndex] : pawnsPositions[currentPawnIndex]);
		UITweener tweener = TweenPosition.Begin(TurtlesLairManager.instance.currentDisplayedPawn, currentOpeningDuration, finalCharacterPos);
		// Registered as one-shot, so the callback does not stay on the tweener for later openings.
		EventDelegate.Add(tweener.onFinished, OnCurrentCharacterArrived, true);
		
		float finalCharacterXRotation = (useShopPositions ? shopPawnXRotation : pawnXRotation);
		TweenRotation.Begin(TurtlesLairManager.instance.currentDisplayedPawn, currentOpeningDuration, Quaternion.Euler(new Vector3(finalCharacterXRotation, 0, 0)));
		
		Vector3 finalScale = (useShopPositions ? Vector3.one * shopPawnScales[currentPawnIndex] : Vector3.one * pawnScale);
		TweenScale.Begin(TurtlesLairManager.instance.currentDisplayedPawn, currentOpeningDuration, finalScale);
		
		PawnMenuAnimController pmac = TurtlesLairManager.instance.currentDisplayedPawn.GetComponent<PawnMenuAnimController>();
		pmac.useIdleMenu = true;
		pmac.PlayIdleAnim();
				
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ScrollMenuUnfold);
	}

	/// <summary>
	/// Second phase of opening. Each pawn starts at scale 0.0001 and grows with ElasticIn, and the
	/// shop scale is looked up from the pawn's name so it matches the slot rather than the pawn's
	/// place in pawns. Badges depend on the state: Gear shows characters with new gears, Ninjas
	/// shows new attacks, and any other state hides all four. Disabling bigCollider at the end
	/// marks the transition as done for isIdle.
	/// </summary>
	void OnCurrentCharacterArrived()
	{
		NGUITools.SetActive(characterSelectionPawns, true);
		TweenAlpha.Begin(gameObject, openingDuration, 1f);
		TweenAlpha.Begin(topPanel, openingDuration, 1f);
		
		bool useShopPositions = UseShopPositions();
		
		foreach(GameObject pawn in pawns)
		{
			Vector3 finalScale = (useShopPositions ? Vector3.one * shopPawnScales[pawnsNames.IndexOf(pawn.GetComponent<Pawn>().pawnName)] : Vector3.one * pawnScale);

			pawn.transform.localScale = Vector3.one * 0.0001f;
			UITweener tweener = TweenScale.Begin(pawn, openingDuration, finalScale);
			tweener.method = UITweener.Method.ElasticIn;
		}

		TurtlesLairManager.ETurtlesLairState currentState = TurtlesLairManager.instance.currentState;
		if(currentState == TurtlesLairManager.ETurtlesLairState.Gear)
		{
			List<string> charactersWithNewGears = PlayerParameters.getInstance().GetCharactersWithNewGears();
			ActivateNewIcon(newIcon1, charactersWithNewGears.Contains(pawnsNames[0]));
			ActivateNewIcon(newIcon2, charactersWithNewGears.Contains(pawnsNames[1]));
			ActivateNewIcon(newIcon3, charactersWithNewGears.Contains(pawnsNames[2]));
			ActivateNewIcon(newIcon4, charactersWithNewGears.Contains(pawnsNames[3]));
		}
		else if(currentState == TurtlesLairManager.ETurtlesLairState.Ninjas)
		{
			List<string> charactersWithNewAttacks = PlayerParameters.getInstance().GetCharactersWithNewAttacks();
			ActivateNewIcon(newIcon1, charactersWithNewAttacks.Contains(pawnsNames[0]));
			ActivateNewIcon(newIcon2, charactersWithNewAttacks.Contains(pawnsNames[1]));
			ActivateNewIcon(newIcon3, charactersWithNewAttacks.Contains(pawnsNames[2]));
			ActivateNewIcon(newIcon4, charactersWithNewAttacks.Contains(pawnsNames[3]));
		}
		else
		{
			ActivateNewIcon(newIcon1, false);
			ActivateNewIcon(newIcon2, false);
			ActivateNewIcon(newIcon3, false);
			ActivateNewIcon(newIcon4, false);
		}

		bigCollider.enabled = false;
	}
	
	/// <summary>
	/// Shows only the non-current pawn named characterName, at the group's origin with the menu
	/// scene's pawn scale and the non-shop tilt, and hides every other pawn. A name that matches no
	/// pawn leaves all of them hidden. Any TweenScale is disabled first so that a running tween
	/// cannot overwrite the scale set here.
	/// </summary>
	public void ShowOneUltraBasicCharacter(string characterName)
	{
		NGUITools.SetActive(characterSelectionPawns, true);

		foreach(GameObject pawn in pawns)
		{
			if(pawn.GetComponent<PawnPlayer>().pawnName.Equals(characterName))
			{
				NGUITools.SetActive(pawn, true);
				pawn.transform.localPosition = Vector3.zero;
				
				if(pawn.GetComponent<TweenScale>() != null)
				{
					pawn.GetComponent<TweenScale>().enabled = false;
				}

				MenuScene charaMenuScene = TurtlesLairManager.instance.GetScreenObject(TurtlesLairManager.instance.currentState).GetComponent<MenuScene>();
				float finalScale = 1f;
				if(charaMenuScene != null)
				{
					finalScale = charaMenuScene.GetFinalPawnScale();
				}
				
				pawn.transform.localScale = Vector3.one * finalScale;
				pawn.transform.localRotation = Quaternion.Euler(new Vector3(pawnXRotation, 0, 0));
			}
			else
			{
				NGUITools.SetActive(pawn, false);
			}
		}

		isOpen = true;
	}
	
	/// <summary>
	/// Undoes ShowOneUltraBasicCharacter, then UpdatePawns rebuilds the list, picking up any change
	/// of current character made in the meantime.
	/// </summary>
	public void HideUltraBasicCharacter()
	{
		foreach(GameObject pawn in pawns)
		{
			NGUITools.SetActive(pawn, false);
		}

		isOpen = false;
		NGUITools.SetActive(characterSelectionPawns, false);
		UpdatePawns(false);
	}
	
	/// <summary>
	/// Shows the pawns as a background row in the shop layout whatever the state, with the dark
	/// sprite and back button hidden and the select buttons visible. With immediately, pawns get
	/// their final scale and slot at once. Otherwise they start at 0.0001, the current pawn tweens
	/// to its slot, and OnCurrentCharacterArrivedForBgPawns grows the rest. changingScene chooses
	/// between fading this panel in and showing it at full alpha.
	/// </summary>
	public void ShowAllPawnsInBg(bool immediately, bool changingScene = true)
	{
		isOpen = true;
		// placeCurrentPawn follows immediately, so the current pawn is placed directly only when
		// no tween will move it.
		PlacePawns(immediately, true);
		foreach(GameObject pawn in pawns)
		{
			NGUITools.SetActive(pawn, true);

			if(pawn.GetComponent<TweenScale>() != null)
			{
				pawn.GetComponent<TweenScale>().enabled = false;
			}

			if(immediately)
			{
				pawn.transform.localScale = Vector3.one * shopPawnScales[pawnsNames.IndexOf(pawn.GetComponent<Pawn>().pawnName)];
			}
			else
			{
				pawn.transform.localScale = Vector3.one * 0.0001f;
			}
		}
		
		// Gears and attacks are merged so a badge shows if either is new; duplicates do no harm
		// since only Contains is used.
		List<string> charactersWithNewStuff = PlayerParameters.getInstance().GetCharactersWithNewGears();
		charactersWithNewStuff.AddRange(PlayerParameters.getInstance().GetCharactersWithNewAttacks());
		ActivateNewIcon(newIcon1, charactersWithNewStuff.Contains(pawnsNames[0]));
		ActivateNewIcon(newIcon2, charactersWithNewStuff.Contains(pawnsNames[1]));
		ActivateNewIcon(newIcon3, charactersWithNewStuff.Contains(pawnsNames[2]));
		ActivateNewIcon(newIcon4, charactersWithNewStuff.Contains(pawnsNames[3]));

		NGUITools.SetActive(gameObject, true);
		NGUITools.SetActive(topPanel, true);
		NGUITools.SetActive(darkSprite.gameObject, false);
		NGUITools.SetActive(backButton, false);
		// This panel's own BoxCollider stays off while the pawns sit in the background;
		// QuitBgPawns turns it back on.
		gameObject.GetComponent<BoxCollider>().enabled = false;
		
		DisplaySelectButtons(true);

		for(int i = 0; i < selectButtons.Length; ++i)
		{
			// The button of the character already current is disabled.
			selectButtons[i].isEnabled = (i != currentPawnIndex);
		}
		
		if(changingScene)
		{
			gameObject.GetComponent<UIPanel>().alpha = 0;
			TweenAlpha.Begin(gameObject, openingDuration, 1f);
			TweenAlpha.Begin(topPanel, openingDuration, 1f);
		}
		else
		{
			gameObject.GetComponent<UIPanel>().alpha = 1f;
		}
		
		if(!immediately)
		{
			bigCollider.enabled = true;
			
			// Always true here, because background pawns use the shop layout in any state.
			bool useShopPositions = true;
			
			float currentOpeningDuration = openingDuration / (4 - currentPawnIndex);
			
			Vector3 finalCharacterPos = (useShopPositions ? shopPawnsPositions[currentPawnIndex] : pawnsPositions[currentPawnIndex]);
			UITweener tweener = TweenPosition.Begin(TurtlesLairManager.instance.currentDisplayedPawn, currentOpeningDuration, finalCharacterPos);
			EventDelegate.Add(tweener.onFinished, OnCurrentCharacterArrivedForBgPawns, true);
			
			float finalCharacterXRotation = (useShopPositions ? shopPawnXRotation : pawnXRotation);
			TweenRotation.Begin(TurtlesLairManager.instance.currentDisplayedPawn, currentOpeningDuration, Quaternion.Euler(new Vector3(finalCharacterXRotation, 0, 0)));
			
			Vector3 finalScale = (useShopPositions ? Vector3.one * shopPawnScales[currentPawnIndex] : Vector3.one * pawnScale);
			TweenScale.Begin(TurtlesLairManager.instance.currentDisplayedPawn, currentOpeningDuration, finalScale);
		}
		else
		{
			bigCollider.enabled = false;
			NGUITools.SetActive(characterSelectionPawns, true);
		}
		
		if(TurtlesLairManager.instance.currentDisplayedPawn != null)
		{
			PawnMenuAnimController pmac = TurtlesLairManager.instance.currentDisplayedPawn.GetComponent<PawnMenuAnimController>();
			pmac.useIdleMenu = true;
			pmac.PlayIdleAnim();
		}
	}
	
	/// <summary>
	/// Snaps the displayed pawn straight to the shop position, tilt and scale of the current slot,
	/// with no tween. It needs currentPawnIndex in 0 to 3 and a non-null displayed pawn.
	/// </summary>
	public void UpdateBgPawnsCurrentPawnPositionAndScale()
	{
		// Bg pawns are always in shop positions
		Vector3[] pawnPos = shopPawnsPositions;
		
		// Assign final position and scale
		Vector3 finalCharacterPos = pawnPos[currentPawnIndex];
		TurtlesLairManager.instance.currentDisplayedPawn.transform.localPosition = finalCharacterPos;
		
		float finalCharacterXRotation = shopPawnXRotation;
		TurtlesLairManager.instance.currentDisplayedPawn.transform.localRotation = Quaternion.Euler(new Vector3(finalCharacterXRotation, 0, 0));
		
		float finalScale = shopPawnScales[currentPawnIndex];
		TurtlesLairManager.instance.currentDisplayedPawn.transform.localScale = Vector3.one * finalScale;
	}
	
	/// <summary>
	/// Background counterpart of OnCurrentCharacterArrived: it only grows the pawns to their shop
	/// scale, since ShowAllPawnsInBg already handled the panels and badges.
	/// </summary>
	void OnCurrentCharacterArrivedForBgPawns()
	{
		NGUITools.SetActive(characterSelectionPawns, true);
		foreach(GameObject pawn in pawns)
		{
			pawn.transform.localScale = Vector3.one * 0.0001f;
			UITweener tweener = TweenScale.Begin(pawn, openingDuration, Vector3.one * shopPawnScales[pawnsNames.IndexOf(pawn.GetComponent<Pawn>().pawnName)]);
			tweener.method = UITweener.Method.ElasticIn;
		}

		bigCollider.enabled = false;
	}
	
	/// <summary>
	/// The shop layout applies only in the Shop state; PlacePawns can override this with
	/// forceShopPosition.
	/// </summary>
	private bool UseShopPositions()
	{
		if(TurtlesLairManager.instance.currentState == TurtlesLairManager.ETurtlesLairState.Shop)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Places the buttons by index and the pawns by slot. slotIndex advances for every name, the
	/// current one included, so each character lands in the slot matching its place in pawnsNames.
	/// Non-current pawns are found by name in pawns and get the slot's position, tilt and scale; a
	/// missing one only logs a warning. With placeCurrentPawn, the manager's displayed pawn goes to
	/// the current slot as well.
	/// </summary>
	private void PlacePawns(bool placeCurrentPawn, bool forceShopPosition = false)
	{
		String currentCharacter = TurtlesLairManager.instance.currentCharacter;
		
		bool useShopPositions = (forceShopPosition ? true : UseShopPositions());
		
		Vector3[] usedPawnsPositions = (useShopPositions ? shopPawnsPositions : pawnsPositions);
		
		Vector3[] usedSelectButtonsPositions = (useShopPositions ? shopSelectButtonsPositions : selectButtonsPositions);
		
		float xRotation = (useShopPositions ? shopPawnXRotation : pawnXRotation);
		
		// Placing select buttons
		int slotIndex = 0;
		for(int i = 0 ; i < 4 ; ++i)
		{
			selectButtons[i].transform.localPosition = usedSelectButtonsPositions[i];
		}
		
		// Placing pawns
		foreach (String name in pawnsNames)
		{
			if(!name.Equals(currentCharacter))
			{
				int pawnIndex = -1;
				int oldPawnIndex = 0;
				foreach(GameObject pawn in pawns)
				{
					if(pawn.GetComponent<PawnPlayer>().pawnName.Equals(name))
					{
						pawnIndex = oldPawnIndex;
						break;
					}
					oldPawnIndex++;
				}
				
				if(pawnIndex >= 0)
				{
					GameObject pawnGameObject = pawns[pawnIndex];
					
					Vector3 position = usedPawnsPositions[slotIndex];
					pawnGameObject.transform.localPosition = position;
					
					pawnGameObject.transform.localRotation = Quaternion.Euler(new Vector3(xRotation, 0, 0));
					
					float scale = useShopPositions ? shopPawnScales[slotIndex] : pawnScale;
					pawnGameObject.transform.localScale = Vector3.one * scale;
				}
				else
				{
					Logger.LogWarning(Logger.Mask_Menus, "Warning: pawn " + name + " is not present in pawn selection.");
				}
			}
			else if(placeCurrentPawn)
			{
				// Current pawn special case
				if(forceShopPosition)
				{
					if(TurtlesLairManager.instance.currentDisplayedPawn != null)
					{
						TurtlesLairManager.instance.currentDisplayedPawn.transform.localPosition = usedPawnsPositions[slotIndex];
					}
				}
				else
				{
					TurtlesLairManager.instance.currentDisplayedPawn.transform.localPosition = usedPawnsPositions[slotIndex];
				}
				
				if(TurtlesLairManager.instance.currentDisplayedPawn != null)
				{
					TurtlesLairManager.instance.currentDisplayedPawn.transform.localRotation = Quaternion.Euler(new Vector3(xRotation, 0, 0));
					
					float scale = useShopPositions ? shopPawnScales[slotIndex] : pawnScale;
					TurtlesLairManager.instance.currentDisplayedPawn.transform.localScale = Vector3.one * scale;
				}
			}
			
			slotIndex++;
		}
	}
	
	/// <summary>
	/// OnSelect1 to OnSelect4 pass slots 0 to 3.
	/// </summary>
	public void OnSelect1()
	{
		FinishCharacterSelection(0);
	}
	
	public void OnSelect2()
	{
		FinishCharacterSelection(1);
	}
	
	public void OnSelect3()
	{
		FinishCharacterSelection(2);
	}
	
	public void OnSelect4()
	{
		FinishCharacterSelection(3);
	}
	
	/// <summary>
	/// Cancel reselects the character already displayed, so it closes the picker the same way a
	/// selection does.
	/// </summary>
	public void OnCancel()
	{
		if(isOpen)
		{
			FinishCharacterSelection(pawnsNames.IndexOf(TurtlesLairManager.instance.currentDisplayedPawnName));
		}
	}

	/// <summary>
	/// Has two outcomes, chosen by the manager. When selecting closes the picker, the camera tweens
	/// to the menu scene's pawn camera position, the chosen pawn moves to the origin, the others
	/// shrink, and OnNewPawnPlaced runs when the camera tween ends. Otherwise the row stays up as a
	/// background, and only currentPawnIndex, the shop badges and the button states change.
	/// </summary>
	public void FinishCharacterSelection(int selectedPawnIndex)
	{
		if(TurtlesLairManager.instance.ShouldSelectingACharacterCloseCharacterSelection())
		{
			isOpen = false;

			currentPawnIndex = selectedPawnIndex;
			
			bigCollider.enabled = true;
			
			TurtlesLairManager.instance.ClosingCharacterSelection();
			
			// This camera tween lasts openingDuration (0.3 s) while the pawn tweens below last
			// openingDuration / 0.9 (about 0.333 s), so OnNewPawnPlaced runs before the pawn
			// tweens end.
			UITweener tweener = TweenPosition.Begin(TurtlesLairManager.instance.playingPawnCamera, openingDuration, TurtlesLairManager.instance.GetScreenObject(TurtlesLairManager.instance.currentState).GetComponent<MenuScene>().GetFinalPawnCameraPosition());
			
			//SET UP TWEENER FOR SELECTED PAWN FIRST
			UITweener t;
			string charSelected = pawnsNames[currentPawnIndex];
			
			//SAME CHARACTER AS BEFORE
			if(charSelected.Equals(TurtlesLairManager.instance.currentDisplayedPawnName))
			{
				// Move current character to center
				TweenPosition.Begin(TurtlesLairManager.instance.currentDisplayedPawn, openingDuration/0.9f, Vector3.zero);
				
				// The scale falls back to 1 when the state has no screen object or that object has
				// no MenuScene.
				float finalScale = 1f;
				if(TurtlesLairManager.instance.GetScreenObject(TurtlesLairManager.instance.currentState) != null)
				{
					MenuScene charaMenuScene = TurtlesLairManager.instance.GetScreenObject(TurtlesLairManager.instance.currentState).GetComponent<MenuScene>();
					if(charaMenuScene != null)
					{
						finalScale = charaMenuScene.GetFinalPawnScale();
					}
				}
				TweenScale.Begin(TurtlesLairManager.instance.currentDisplayedPawn, openingDuration/0.9f, Vector3.one * finalScale);
				TweenRotation.Begin(TurtlesLairManager.instance.currentDisplayedPawn, openingDuration/0.9f, Quaternion.Euler(new Vector3(pawnXRotation, 0, 0)));

				// Hide the other character
				foreach(GameObject pawn in pawns)
				{
					t = TweenScale.Begin(pawn, openingDuration/0.9f, Vector3.one * 0.00001f);
					t.method = UITweener.Method.EaseOut;
				}
			}
			// DIFFERENT CHARACTERS
			else
			{
				// Hide current character
				t = TweenScale.Begin(TurtlesLairManager.instance.currentDisplayedPawn, openingDuration/0.9f, Vector3.one * 0.00001f);
				t.method = UITweener.Method.EaseOut;

				// The selected pawn is reparented under the playing pawn and kept as
				// newBgCurrentPlayingPawn. It is removed from pawns only after the loop, because
				// removing inside the foreach would break the enumeration.
				GameObject pawnToSet = null;

				// Move selected character to center
				foreach(GameObject pawn in pawns)
				{
					if(pawn.GetComponent<PawnPlayer>().pawnName.Equals(charSelected))
					{
						float finalScale = 1f;
						if(TurtlesLairManager.instance.GetScreenObject(TurtlesLairManager.instance.currentState) != null)
						{
							MenuScene charaMenuScene = TurtlesLairManager.instance.GetScreenObject(TurtlesLairManager.instance.currentState).GetComponent<MenuScene>();
							if(charaMenuScene != null)
							{
								finalScale = charaMenuScene.GetFinalPawnScale();
							}
						}
						
						pawn.transform.parent = TurtlesLairManager.instance.playingPawn.transform;
						pawnToSet = pawn;
						newBgCurrentPlayingPawn = pawn;
						TweenPosition.Begin(pawn, openingDuration/0.9f, Vector3.zero);
						TweenScale.Begin(pawn, openingDuration/0.9f, Vector3.one * finalScale);
						TweenRotation.Begin(pawn, openingDuration/0.9f, Quaternion.Euler(new Vector3(pawnXRotation, 0, 0)));
					}
					else
					{
						t = TweenScale.Begin(pawn, openingDuration/0.9f, Vector3.one * 0.00001f);
						t.method = UITweener.Method.EaseOut;
					}
				}

				pawns.Remove(pawnToSet);
			}
			
			// Shared
			TweenAlpha.Begin(gameObject, openingDuration/0.9f, 0);
			TweenAlpha.Begin(topPanel, openingDuration/0.9f, 0);
			
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ShopMenuItemUnfold);
			
			EventDelegate.Add(tweener.onFinished, OnNewPawnPlaced, true);
		}
		else
		{
			// Background mode starts no tween, so OnCurrentBgPawnSwapped clears bigCollider again
			// within the same call.
			bigCollider.enabled = true;
			
			GameObject bgCurrentCharacter = null;
			if(pawnsNames[currentPawnIndex].Equals(TurtlesLairManager.instance.currentDisplayedPawnName))
			{
				bgCurrentCharacter = TurtlesLairManager.instance.currentDisplayedPawn;
			}
			GameObject bgNewCharacter = null;
			if(pawnsNames[selectedPawnIndex].Equals(TurtlesLairManager.instance.currentDisplayedPawnName))
			{
				bgNewCharacter = TurtlesLairManager.instance.currentDisplayedPawn;
			}
			
			foreach(GameObject pawn in pawns)
			{
				if(bgCurrentCharacter == null && pawn.GetComponent<PawnPlayer>().pawnName.Equals(pawnsNames[currentPawnIndex]))
				{
					bgCurrentCharacter = pawn;
				}
				if(bgNewCharacter == null && pawn.GetComponent<PawnPlayer>().pawnName.Equals(pawnsNames[selectedPawnIndex]))
				{
					bgNewCharacter = pawn;
				}
			}
			
			// currentPawnIndex changes only after the lookups above, which read the previous slot.
			currentPawnIndex = selectedPawnIndex;
			
			TurtlesLairManager.instance.scrollMenu.UpdateShopNewIcons(pawnsNames[selectedPawnIndex]);

			for(int i = 0; i < selectButtons.Length; ++i)
			{
				selectButtons[i].isEnabled = (i != currentPawnIndex);
			}
			
			OnCurrentBgPawnSwapped();
		}
	}

	/// <summary>
	/// Stops any scale tween on the displayed pawn, deactivates each listed pawn whose scale is not
	/// exactly one, and hands the chosen name to the manager. Vector3.Equals compares exactly, so a
	/// pawn still shrinking is deactivated.
	/// </summary>
	void OnNewPawnPlaced()
	{
		if(TurtlesLairManager.instance.currentDisplayedPawn.GetComponent<TweenScale>() != null)
		{
			TurtlesLairManager.instance.currentDisplayedPawn.GetComponent<TweenScale>().enabled = false;
		}
		
		foreach(GameObject pawn in pawns)
		{
			if(!pawn.transform.localScale.Equals(Vector3.one))
			{
				NGUITools.SetActive(pawn, false);
			}
		}
		
		TurtlesLairManager.instance.OnCharacterChosen(pawnsNames[currentPawnIndex]);
	}
	
	void OnCurrentBgPawnSwapped()
	{
		bigCollider.enabled = false;
	}
	
	/// <summary>
	/// Leaves the background row for destScreen. If the selected slot differs from the manager's
	/// current character, the old displayed pawn goes back into the pawn group as
	/// formerBgCurrentPlayingPawn, the manager's displayed pawn is cleared and its current
	/// character set to the new name. Without immediate, the new pawn is reparented under the
	/// playing pawn, removed from pawns and tweened to the origin. The fade-out of this panel then
	/// calls OnBgPawnsDisappeared.
	/// </summary>
	public void QuitBgPawns(bool immediate, TurtlesLairManager.ETurtlesLairState destScreen)
	{
		isOpen = false;

		gameObject.GetComponent<BoxCollider>().enabled = true;

		GameObject currentCharacterToUse = null;
		String newChar = pawnsNames[currentPawnIndex];

		if(!newChar.Equals(TurtlesLairManager.instance.currentCharacter))
		{
			GameObject bgCurrentCharacter = TurtlesLairManager.instance.currentDisplayedPawn;
			GameObject bgNewCharacter = null;
			
			foreach(GameObject pawn in pawns)
			{
				if(bgNewCharacter == null && pawn.GetComponent<PawnPlayer>().pawnName.Equals(newChar))
				{
					bgNewCharacter = pawn;
				}
			}
			
			formerBgCurrentPlayingPawn = bgCurrentCharacter;
			formerBgCurrentPlayingPawn.transform.parent = characterSelectionPawns.transform;
			TurtlesLairManager.instance.currentDisplayedPawn = null;

			if(!immediate)
			{
				UITweener tweenerDim = TweenScale.Begin(bgCurrentCharacter, openingDuration/0.9f, Vector3.one * 0.00001f);
				tweenerDim.method = UITweener.Method.EaseOut;
				bgNewCharacter.transform.parent = TurtlesLairManager.instance.playingPawn.transform;
				currentCharacterToUse = bgNewCharacter;
				TweenPosition.Begin(bgNewCharacter, openingDuration/0.9f, Vector3.zero);
				pawns.Remove(bgNewCharacter);
				newBgCurrentPlayingPawn = bgNewCharacter;
			}

			TurtlesLairManager.instance.currentCharacter = newChar;
			// The displayed name is emptied, so no pawnsNames entry matches it until the manager
			// sets it again.
			TurtlesLairManager.instance.currentDisplayedPawnName = String.Empty;
		}
		else
		{
			// For the same character, the displayed pawn just returns to the center.
			currentCharacterToUse = TurtlesLairManager.instance.currentDisplayedPawn;
		}

		// With immediate, nothing is tweened and currentCharacterToUse may stay null; it is read
		// only inside this branch.
		if(!immediate)
		{
			foreach(GameObject pawn in pawns)
			{
				if(!pawn.GetComponent<PawnPlayer>().pawnName.Equals(newChar))
				{
					UITweener tweenerDim = TweenScale.Begin(pawn, openingDuration/0.9f, Vector3.one * 0.00001f);
					tweenerDim.method = UITweener.Method.EaseOut;
				}
			}

			TweenPosition.Begin(currentCharacterToUse, openingDuration/0.9f, Vector3.zero);
			float finalScale = 1f;
			// The scale comes from destScreen's MenuScene rather than the current state's, and
			// falls back to 1.
			if(TurtlesLairManager.instance.GetScreenObject(destScreen) != null)
			{
				MenuScene charaMenuScene = TurtlesLairManager.instance.GetScreenObject(destScreen).GetComponent<MenuScene>();
				if(charaMenuScene != null)
				{
					finalScale = charaMenuScene.GetFinalPawnScale();
				}
			}
			TweenScale.Begin(currentCharacterToUse, openingDuration/0.9f, Vector3.one * finalScale);
			TweenRotation.Begin(currentCharacterToUse, openingDuration/0.9f, Quaternion.Euler(new Vector3(pawnXRotation, 0, 0)));
		}
		
		UITweener tween = TweenAlpha.Begin(gameObject, openingDuration, 0f);
		EventDelegate.Add(tween.onFinished, OnBgPawnsDisappeared, true);
		
		TweenAlpha.Begin(topPanel, openingDuration, 0f);
	}

	/// <summary>
	/// Runs after the fade. It destroys the former displayed pawn if there is one, restores the
	/// dark sprite, back button and select buttons that background mode hid or disabled, hides the
	/// panels and rebuilds pawns for the new current character.
	/// </summary>
	void OnBgPawnsDisappeared()
	{
		if(formerBgCurrentPlayingPawn != null)
		{
			NGUITools.Destroy(formerBgCurrentPlayingPawn);
			MenuManager.getInstance().ResetMeshAnimEvent();
		}
		NGUITools.SetActive(darkSprite.gameObject, true);
		NGUITools.SetActive(backButton, true);
		for(int i = 0; i < selectButtons.Length; ++i)
		{
			selectButtons[i].isEnabled = true;
		}
		NGUITools.SetActive(characterSelectionPawns, false);
		NGUITools.SetActive(gameObject, false);
		NGUITools.SetActive(topPanel, false);
		UpdatePawns(false);
	}
	
	/// <summary>
	/// Runs as a coroutine and waits one frame at yield return null. With needsPawnUpdate it then
	/// rebuilds the pawns and tells the manager that loading ended. Without it, DoNotLoad is called
	/// before the wait and everything is hidden after it.
	/// </summary>
	public IEnumerator UpdateAndCloseCharacterSelection(bool needsPawnUpdate)
	{
		if(!needsPawnUpdate)
		{
			TurtlesLairManager.instance.DoNotLoad();
		}
		
		yield return null;
		
		if(needsPawnUpdate)
		{
			UpdatePawns(false);
			TurtlesLairManager.instance.OnLoadingEnded();
		}
		else
		{
			bigCollider.enabled = false;
			NGUITools.SetActive(gameObject, false);
			NGUITools.SetActive(topPanel, false);
			NGUITools.SetActive(characterSelectionPawns, false);
		}
	}
	
	/// <summary>
	/// Cleanup after loading. It hides the pawn group unless the picker is open, destroys the
	/// placeholder and reactivates the playing pawn, and destroys newBgCurrentPlayingPawn when the
	/// picker is closed.
	/// </summary>
	public void LoadingDidEnd()
	{
		if(characterSelectionPawns.activeSelf)
		{
			if(!isOpen)
			{
				NGUITools.SetActive(characterSelectionPawns, false);
			}
		}
		
		if(placeholderUltraBasicPawn != null)
		{
			NGUITools.Destroy(placeholderUltraBasicPawn);
			placeholderUltraBasicPawn = null;
			NGUITools.SetActive(TurtlesLairManager.instance.playingPawn, true);
		}
		
		if(newBgCurrentPlayingPawn != null)
		{
			if(!isOpen)
			{
				NGUITools.Destroy(newBgCurrentPlayingPawn);
			}
		}
	}
	
	/// <summary>
	/// The icon must carry a UITweener. Enabling sets that tweener to ping-pong with BounceIn,
	/// while disabling only deactivates the icon.
	/// </summary>
	private void ActivateNewIcon(GameObject newIcon, bool activate)
	{
		if(activate)
		{
			NGUITools.SetActive(newIcon, true);
			
			UITweener t = newIcon.GetComponent<UITweener>();
			t.style = UITweener.Style.PingPong;
			t.method = UITweener.Method.BounceIn;
		}
		else
		{
			NGUITools.SetActive(newIcon, false);
		}
	}
	
	/// <summary>
	/// Hides the buttons without deactivating them: every child widget's alpha and all four
	/// UIButton state colors become transparent white, so hover or press tinting cannot bring them
	/// back. The loop runs to pawnsNames.Count, so selectButtons needs at least that many entries.
	/// </summary>
	private void DisplaySelectButtons(bool display)
	{
		for(int i = 0; i < pawnsNames.Count; ++i)
		{
			foreach(UIWidget w in selectButtons[i].GetComponentsInChildren<UIWidget>())
			{
				w.alpha = (display ? 1 : 0);
			}
			
			Color whiteTransparent = Color.white;
			whiteTransparent.a = 0;
			
			UIButton b = selectButtons[i].GetComponent<UIButton>();
			b.defaultColor = (display ? Color.white : whiteTransparent);
			b.pressed = (display ? Color.white : whiteTransparent);
			b.hover = (display ? Color.white : whiteTransparent);
			b.disabledColor = (display ? Color.white : whiteTransparent);
		}
	}

	/// <summary>
	/// Sends each pawn a skin change for its character's current skin, with the group and that pawn
	/// active during the call. Afterwards both are set back to their earlier active states.
	/// </summary>
	public void ResetWeapons()
	{
		bool oldActiveState = characterSelectionPawns.activeSelf;
		NGUITools.SetActive(characterSelectionPawns, true);
		
		for(int i = 0; i < pawns.Count; ++i)
		{
			bool pawnOldActiveState = pawns[i].activeSelf;
			NGUITools.SetActive(pawns[i], true);
			GameEventManager.SkinChangeRequest(pawns[i], PlayerParameters.getInstance().GetCurrentSkinForCharacter(pawns[i].GetComponent<Pawn>().pawnName));
			NGUITools.SetActive(pawns[i], pawnOldActiveState);
		}
		
		NGUITools.SetActive(characterSelectionPawns, oldActiveState);
	}
}
