/*
 * Drives a character picker that slides between hidden, closed and open layouts. Init builds one
 * entry per player character, derives all offsets from the panel clip width and screen width, then
 * snaps everything to the closed layout centred on the current character. Show, OnCharacterTapped
 * and CancelCharacterSelection change the state field; Update then counts a timer down over
 * transitionDuration, feeds eased progress into UpdateElementsPosition, and at the end calls
 * DidOpen or DidClose. The open collider is switched on when the picker settles in Closed and off
 * when it opens or hides.
 */
using UnityEngine;

/// <summary>
/// TurtlesLairScrollMenuCharacterSelection.cs
/// </summary>
public class TurtlesLairScrollMenuCharacterSelection : MonoBehaviour 
{
	public GameObject popUpObject;
	public GameObject draggablePanel;
	public GameObject charactersList;
	public GameObject screenCollider;
	
	public GameObject openSelectionCollider;
	public GameObject characterPrefab;
	
	
	/// <summary>
	/// Hidden and Closed are resting states; Opening and Closing are timed by transitionTimer in
	/// Update.
	/// </summary>
	private ECharacterSelectionState state = ECharacterSelectionState.Hidden;
	
	/// <summary>
	/// Set by OnCharacterTapped and reported in DidClose only when hasSelectedANewCharacter is
	/// true; OnOpen clears that flag, so a cancelled pick is not reported.
	/// </summary>
	private string newSelectedCharacter = string.Empty;
	private float transitionTimer = 0;
	private bool hasSelectedANewCharacter = false;
	
	//Constants
	#region
	
	//Offsets
	private float closeXLeftOffset = 200;
	private float hiddenXLeftOffset = -30f;
	private float draggablePanelZPosition = -1;
	private float charactersOffset = 620f;
	
	//Timing
	private float transitionDuration = 0.5f;
	#endregion
	
	//Constants dependant variables
	private float charactersListXGoal;
	/// <summary>
	/// Panel x captured in Close after the user has scrolled; UpdateElementsPosition scales it by
	/// progress, so the panel eases from there back to the closed layout.
	/// </summary>
	private float draggablePanelXOpenPosition;
	
	private float openDraggablePanelXClipRange;
	private float closedDraggablePanelXClipRange;
	private float closedDraggablePanelXPosition;
	private float closedPopUpXPosition;
	private float hiddenPopUpXPosition;
	
	
	void Start()
	{
	}
	
	public void Init()
	{
		// Existing entries are destroyed first so that calling Init again does not duplicate the
		// list.
		TurtlesLairScrollMenuCharacter[] currentCharacters = charactersList.GetComponentsInChildren<TurtlesLairScrollMenuCharacter>();
		foreach(TurtlesLairScrollMenuCharacter character in currentCharacters)
		{
			NGUITools.Destroy(character.gameObject);
		}
		
		
		//Initiate characters list
		int charactersCount = (PlayerParameters.getInstance().charactersDict.Count);
		// Centres the row on zero: with 3 characters the start is -((3-1)/2)*620 = -620, giving x
		// = -620, 0 and 620.
		float characterStartXOffset = -((charactersCount-1f)/2f) * charactersOffset;
		foreach(var characterKeyValue in PlayerParameters.getInstance().charactersDict)
		{
			GameObject characterGameObject = NGUITools.AddChild(charactersList, characterPrefab);
			TurtlesLairScrollMenuCharacter turtlesLairScrollMenuCharacter = characterGameObject.GetComponent<TurtlesLairScrollMenuCharacter>();
			turtlesLairScrollMenuCharacter.Init(characterKeyValue.Key, this);
			characterGameObject.transform.localPosition =  new Vector3(characterStartXOffset, 0,0);
			characterStartXOffset += charactersOffset;
		}
		
		
		openDraggablePanelXClipRange = draggablePanel.GetComponent<UIPanel>().baseClipRegion.z;
		
		// Substituting GetClosedXPosition, this reduces to closeXLeftOffset. With screen width
		// 1024 and open clip width 1000, the closed x is -512-500+200 = -812, and the range is
		// 500-812+512 = 200.
		closedDraggablePanelXClipRange = 
			(openDraggablePanelXClipRange/2f) + GetClosedXPosition() + GetScreenWidth()/2f 
			;
		
		// Shifts the panel so its narrowed clip keeps the open clip's left edge; with the numbers
		// above this is 500-100 = 400.
		closedDraggablePanelXPosition = (openDraggablePanelXClipRange/2f) - (closedDraggablePanelXClipRange/2f);
		
		closedPopUpXPosition = GetClosedXPosition();
		// Puts the popup fully past the left edge; with the same numbers this is -512-500-30 =
		// -1042.
		hiddenPopUpXPosition = -GetScreenWidth()/2f - openDraggablePanelXClipRange/2f + hiddenXLeftOffset;
		
		InitClosedPosition();
	}
	
	/// <summary>
	/// Snaps to the closed layout without tweens and disables scrolling so the list cannot be
	/// dragged there. The popup is parked at the hidden x for Show to tween in.
	/// </summary>
	private void InitClosedPosition()
	{
		UIScrollView scroll = draggablePanel.GetComponent<UIScrollView>();
		scroll.enabled = false;
		
		draggablePanel.transform.localPosition = new Vector3(closedDraggablePanelXPosition, 0, draggablePanelZPosition);
		draggablePanel.GetComponent<UIPanel>().baseClipRegion = 
			new Vector4(0, 0, closedDraggablePanelXClipRange, draggablePanel.GetComponent<UIPanel>().baseClipRegion.w);
		
		openSelectionCollider.transform.localPosition = new Vector3(closedDraggablePanelXPosition, 0, 0);
		BoxCollider openCollider = openSelectionCollider.GetComponent<BoxCollider>();
		openCollider.size = new Vector3(closedDraggablePanelXClipRange, openCollider.size.y,0);
		
		//Init characters list position
		string characterName = TurtlesLairManager.instance.currentCharacter;
		TurtlesLairScrollMenuCharacter currentTurtle = null;
		TurtlesLairScrollMenuCharacter[] currentCharacters = charactersList.GetComponentsInChildren<TurtlesLairScrollMenuCharacter>();
		foreach(TurtlesLairScrollMenuCharacter character in currentCharacters)
		{
			if(character.characterName.Equals(characterName))
			{
				currentTurtle = character;
				break;
			}	
		}
		if(currentTurtle != null)
		{
			// Negating the entry's x brings the current character to the list origin. If no entry
			// matches, the list keeps its previous position and goal.
			charactersList.transform.localPosition = new Vector3(-currentTurtle.transform.localPosition.x,0,0);
			charactersListXGoal = -currentTurtle.transform.localPosition.x;
		}
		
		//Init popup position
		popUpObject.transform.localPosition = new Vector3(hiddenPopUpXPosition, popUpObject.transform.localPosition.y, 0);
		
		NGUITools.SetActive(screenCollider, false);
	}
	
	private void OnOpen()
	{
		transitionTimer = transitionDuration;
		state = ECharacterSelectionState.Opening;
		hasSelectedANewCharacter = false;
		
		BoxCollider openCollider = openSelectionCollider.GetComponent<BoxCollider>();
		openCollider.enabled = false;
		
		NGUITools.SetActive(screenCollider, true);
	}
	/// <summary>
	/// Reached from Update when the opening timer runs out; only from this point can the list
	/// scroll and the entries take taps.
	/// </summary>
	private void DidOpen()
	{
		state = ECharacterSelectionState.Open;
		
		NGUITools.SetActive(screenCollider, true);
		UIScrollView scroll = draggablePanel.GetComponent<UIScrollView>();
		scroll.enabled = true;
		
		TurtlesLairScrollMenuCharacter[] currentCharacters = charactersList.GetComponentsInChildren<TurtlesLairScrollMenuCharacter>();
		foreach(TurtlesLairScrollMenuCharacter character in currentCharacters)
		{
			character.EnableCollider();
		}
	}
	
	
	private void Close()
	{
		string characterName = TurtlesLairManager.instance.currentCharacter;
		if(hasSelectedANewCharacter)
		{
			characterName = newSelectedCharacter;
		}
		
		TurtlesLairScrollMenuCharacter currentTurtle = null;
		
		TurtlesLairScrollMenuCharacter[] currentCharacters = charactersList.GetComponentsInChildren<TurtlesLairScrollMenuCharacter>();
		// There is no break here, unlike in InitClosedPosition, because every entry must have its
		// collider disabled.
		foreach(TurtlesLairScrollMenuCharacter character in currentCharacters)
		{
			character.DisableCollider();
			if(character.characterName.Equals(characterName)) 
			{
				currentTurtle = character;
			}	
		}
		if(currentTurtle != null) charactersListXGoal = -currentTurtle.transform.localPosition.x;
		
		draggablePanelXOpenPosition = draggablePanel.transform.localPosition.x;
		
		transitionTimer = transitionDuration;
		state = ECharacterSelectionState.Closing;
		
		UIScrollView scroll = draggablePanel.GetComponent<UIScrollView>();
		scroll.enabled = false;
		
		NGUITools.SetActive(screenCollider, true);
		
	}
	private void DidClose()
	{
		// Whether the picker rests as a closed tab or goes hidden depends on the manager's menu
		// state at the end of the transition.
		if(TurtlesLairManager.DoesThisMenuRecquireCharacterSelection(TurtlesLairManager.instance.currentState))
		{
			state = ECharacterSelectionState.Closed;
			
			BoxCollider openCollider = openSelectionCollider.GetComponent<BoxCollider>();
			openCollider.enabled = true;
		}
		else
		{
			state = ECharacterSelectionState.Hidden;

			BoxCollider openCollider = openSelectionCollider.GetComponent<BoxCollider>();
			openCollider.enabled = false;
		}
		
		NGUITools.SetActive(screenCollider, false);

		
		if(hasSelectedANewCharacter)
		{
			// The choice is reported only after the closing animation has finished and the layout
			// has settled.
			TurtlesLairManager.instance.OnCharacterChosen(newSelectedCharacter);
		}
		
	}
	
	
	//PUBLIC
	#region
	
	public void Show()
	{
		if(state == ECharacterSelectionState.Hidden)
		{
			InitClosedPosition();

			// Menus that need a character show the closed tab; for other menus the picker opens
			// straight away.
			if(TurtlesLairManager.DoesThisMenuRecquireCharacterSelection(TurtlesLairManager.instance.currentState))
			{
				UITweener tweenX = TweenPosition.Begin(popUpObject, transitionDuration, new Vector3(closedPopUpXPosition, popUpObject.transform.localPosition.y, 0));
				tweenX.method = UITweener.Method.EaseInOut;


				
				state = ECharacterSelectionState.Closed;


				BoxCollider openCollider = openSelectionCollider.GetComponent<BoxCollider>();
				openCollider.enabled = true;
			}
			else
			{
				OnOpen();
			}
		}
	}
	
	public void Hide()
	{
		if(state != ECharacterSelectionState.Hidden)
		{
			// State becomes Hidden at once rather than after the tween, so any Opening or Closing
			// in progress is no longer advanced by Update.
			UITweener tweenX = TweenPosition.Begin(popUpObject, transitionDuration,  new Vector3(hiddenPopUpXPosition, popUpObject.transform.localPosition.y, 0));
			tweenX.method = UITweener.Method.EaseInOut;
			
			state = ECharacterSelectionState.Hidden;
			
			BoxCollider openCollider = openSelectionCollider.GetComponent<BoxCollider>();
			openCollider.enabled = false;
		}
	}
	
	
	public  void OnCharacterTapped(TurtlesLairScrollMenuCharacter character)
	{
		if(state == ECharacterSelectionState.Open)
		{
			hasSelectedANewCharacter = true;
			newSelectedCharacter = character.characterName;
		
			Close();
		}
	}
	
	#endregion
	
	
	
	void Update ()
	{
		switch(state)
		{
		case ECharacterSelectionState.Opening:
			transitionTimer -= Time.deltaTime;
			
			if(transitionTimer <= 0)
			{
				UpdateElementsPosition(1);
				
				DidOpen();
			}
			else
			{
				// Progress rises from 0 to 1 while opening. The Closing branch mirrors it to fall
				// from 1 to 0, and the final frame forces the exact end value before DidOpen or
				// DidClose.
				float progress = (transitionDuration-transitionTimer)/transitionDuration;
				progress = GetEaseInOutProgress(progress);
				UpdateElementsPosition(progress);
			}

			break;
		case ECharacterSelectionState.Closing:
			transitionTimer -= Time.deltaTime;
			if(transitionTimer <= 0)
			{
				UpdateElementsPosition(0);
				

				
				
				DidClose();
			}
			else
			{
				float progress = 1-(transitionDuration-transitionTimer)/transitionDuration;
				progress = GetEaseInOutProgress(progress);
				UpdateElementsPosition(progress);
			}
			
			break;
			
		default:
			break;
		}
	}
	
	private void UpdateElementsPosition(float progress)
	{
		// Both the popup and the list use goal*(1-progress), so they sit at their goals at
		// progress 0 and at x = 0 at progress 1. The popup's goal is the closed tab or the hidden
		// x, depending on whether the current menu needs a character.
		float popUpXGoal = 0;
		if(TurtlesLairManager.DoesThisMenuRecquireCharacterSelection(TurtlesLairManager.instance.currentState))
		{
			popUpXGoal = closedPopUpXPosition;
		}
		else
		{
			popUpXGoal = hiddenPopUpXPosition;
		}
		
		// update popup
		popUpObject.transform.localPosition = new Vector3(popUpXGoal - (progress * popUpXGoal), popUpObject.transform.localPosition.y, 0);
		
		// update character list offset
		charactersList.transform.localPosition = new Vector3(charactersListXGoal - (progress * charactersListXGoal),0,0);
		
		//update draggable panel offset
		float draggeableXClipRange = 0;
		// The clip stays full width while the popup's offset from the screen's left edge is at
		// least half the open width. Otherwise the clip narrows with the popup: a popup at -812 on
		// a 1024 screen with clip width 1000 gives 500-812+512 = 200.
		if(popUpObject.transform.localPosition.x + GetScreenWidth()/2f >= openDraggablePanelXClipRange/2f)
		{
			draggeableXClipRange = openDraggablePanelXClipRange;
		}
		else
		{
			draggeableXClipRange = openDraggablePanelXClipRange/2f + popUpObject.transform.localPosition.x + GetScreenWidth()/2f;
			if(draggeableXClipRange <= 0)
			{
				// Non-positive widths, such as -30 at the hidden x (500-530), are raised to 0.001.
				draggeableXClipRange = 0.001f;
			}
		}
		// The term subtracted from the clip centre here is added to the panel position below, so
		// the two offsets cancel for the clipped window.
		draggablePanel.GetComponent<UIPanel>().baseClipRegion =
			new Vector4(-progress * draggablePanelXOpenPosition ,
				0,
				draggeableXClipRange+2,
				draggablePanel.GetComponent<UIPanel>().baseClipRegion.w);
		
		// This uses the same formula as closedDraggablePanelXPosition, so at progress 0, with the
		// popup at the closed x, the panel matches InitClosedPosition.
		float draggableXGoal = openDraggablePanelXClipRange/2f - draggeableXClipRange/2f;
		draggablePanel.transform.localPosition = new Vector3(draggableXGoal + (progress * draggablePanelXOpenPosition), 0, draggablePanelZPosition);
	}
	
	private float GetEaseInOutProgress(float progress)
	{
		// Maps 0 to 0, 0.25 to about 0.09, 0.5 to 0.5 and 1 to 1, so motion is slow at both ends
		// and fastest in the middle.
		return progress - Mathf.Sin(progress * 2*Mathf.PI)/(2*Mathf.PI);
	}
	
	public void CancelCharacterSelection()
	{
		// Closes without setting the selection flag, so DidClose reports no new character.
		if(state == ECharacterSelectionState.Open)
		{
			Close();
		}
	}
	
	private float GetClosedXPosition()
	{
		return (-GetScreenWidth()/2f - openDraggablePanelXClipRange/2f + closeXLeftOffset);
	}
	
	
	private float GetScreenWidth()
	{
		return TurtlesLairManager.instance.scrollMenu.screenWidth;
	}
	
	
	private enum ECharacterSelectionState
	{
		Closed,
		Opening,
		Open,
		Closing,
		Hiding,
		Hidden,
		Showing
		
	}
}
