/*
 * Drives the character picker. Init rebuilds one item per entry in the player's character
 * dictionary inside a horizontal scroll panel, and a small state machine runs the open and close
 * animations. Tapping the open collider scales the container up and dims the background. Tapping a
 * character while Open springs the panel to it, records the choice and closes; the choice reaches
 * TurtlesLairManager only when the close tween ends. Every close resets to the closed layout
 * centered on the current character. Show acts only from Hidden, and Hide only from other states.
 */
using UnityEngine;

public class TurtlesLairCharacterSelection : MonoBehaviour 
{
	public GameObject openCollider;
	public GameObject closeCollider;
	public GameObject selectionObject;
	public GameObject scrollableContainer;
	public GameObject scrollPanel;
	public GameObject leftHelper;
	public GameObject rightHelper;
	public GameObject darkBg;
	public GameObject characterItemPrefab;
	
	private ECharacterSelectionState state = ECharacterSelectionState.Default;
	private bool hasSelectedANewCharacter = false;
	private string newSelectedCharacter = string.Empty;
	private float charactersOffset = 300f;
	private float transitionDuration = 0.3f;
	
	private enum ECharacterSelectionState
	{
		Default,
		Closed,
		Opening,
		Open,
		Closing,
		Hiding,
		Hidden,
		Showing
	}
	
	public void Init()
	{
		// Erase current character prefabs
		foreach(TurtlesLairCharacterSelectionItem item in scrollPanel.GetComponentsInChildren<TurtlesLairCharacterSelectionItem>())
		{
			NGUITools.Destroy(item.gameObject);
		}

		// Positioned helpers
		float rightEmptyAreaWidth = scrollPanel.GetComponent<UIPanel>().baseClipRegion.z/2f - scrollPanel.GetComponent<UIPanel>().clipSoftness.x;
		leftHelper.transform.localPosition = new Vector3(-rightEmptyAreaWidth,0f,0f);
		
		// Create new character prefabs
		float currentXOffset = 0f;
		foreach(System.Collections.Generic.KeyValuePair<string,PlayerCharacter> pair in PlayerParameters.getInstance().charactersDict)
		{
			// Create item
			GameObject tempObject = NGUITools.AddChild(scrollPanel,characterItemPrefab);
			TurtlesLairCharacterSelectionItem item = tempObject.GetComponent<TurtlesLairCharacterSelectionItem>();
			item.Init(pair.Key,this);
			
			// Position
			tempObject.transform.localPosition = new Vector3(currentXOffset,0f,0f);
			
			currentXOffset+=charactersOffset;
		}
		
		// Positioned helpers
		rightHelper.transform.localPosition = new Vector3(currentXOffset+rightEmptyAreaWidth-charactersOffset,0f,0f);
		
		// Close the selector
		InitClosedPosition();
	}
	
	private void InitClosedPosition()
	{
		// Set position
		string currentCharacterName = TurtlesLairManager.instance.currentCharacter;
		TurtlesLairCharacterSelectionItem currentCharacterItem = null;
		foreach(TurtlesLairCharacterSelectionItem item in scrollPanel.GetComponentsInChildren<TurtlesLairCharacterSelectionItem>())
		{
			if(item.characterName.Equals(currentCharacterName))
			{
				currentCharacterItem = item;
				break;
			}
		}
		if(currentCharacterItem!=null)
		{
			// The huge strength makes the spring jump to the current character almost at once. If
			// no item matches, the panel keeps its position.
			SpringPanel.Begin(scrollPanel, new Vector3(-currentCharacterItem.transform.localPosition.x,0f,0f), 1000000f);
		}
		
		// Activate/Deactivate
		scrollableContainer.transform.localScale = Vector3.one*0.0001f;
		
		NGUITools.SetActive(scrollableContainer, false);
		NGUITools.SetActive(closeCollider, false);
		NGUITools.SetActive(openCollider, true);
		darkBg.GetComponent<UISprite>().alpha = 0f;
	}
	
	private void OnOpenColliderTap() 
	{
		state = ECharacterSelectionState.Opening;
		// Clears any earlier choice, so a close without a character tap reports nothing.
		hasSelectedANewCharacter = false;
		NGUITools.SetActive(closeCollider, true);
		NGUITools.SetActive(openCollider, false);
		NGUITools.SetActive(scrollableContainer, true);
		UITweener tween = TweenScale.Begin(scrollableContainer, transitionDuration, Vector3.one);
		tween.method = UITweener.Method.ElasticIn;
		EventDelegate.Add(tween.onFinished, DidOpen, true);
		TweenAlpha.Begin(darkBg, transitionDuration, 0.5f);
	}

	private void DidOpen()
	{
		state = ECharacterSelectionState.Open;
	}
	
	private void OnCloseColliderTap() 
	{
		Close();
	}
	
	private void Close()
	{
		if(state == ECharacterSelectionState.Opening)
		{
			// If closing cuts off the opening tween, its DidOpen callback is removed so the state
			// is not set back to Open after Closing.
			EventDelegate.Remove(scrollableContainer.GetComponent<TweenScale>().onFinished, DidOpen);
		}
		UITweener tween = TweenScale.Begin(scrollableContainer, transitionDuration, Vector3.one*0.0001f);
		tween.method = UITweener.Method.BounceOut;
		EventDelegate.Add(tween.onFinished, DidClose, true);
		state = ECharacterSelectionState.Closing;
		NGUITools.SetActive(closeCollider, false);
		TweenAlpha.Begin(darkBg, transitionDuration, 0f);
	}
	
	private void DidClose()
	{
		state = ECharacterSelectionState.Closed;
		
		if(hasSelectedANewCharacter)
		{
			TurtlesLairManager.instance.OnCharacterChosen(newSelectedCharacter);
		}
		
		InitClosedPosition();
	}
	
	public void Show()
	{
		if(state==ECharacterSelectionState.Hidden)
		{
			NGUITools.SetActive(this.gameObject, true);
			InitClosedPosition();
			state = ECharacterSelectionState.Closed;
			
			// Selection position
			Vector3 selectionPosition = TurtlesLairManager.instance.GetCharacterSelectionPosition();
			selectionObject.transform.localPosition = selectionPosition;
		}
	}
	
	public void Hide()
	{
		if(state!=ECharacterSelectionState.Hidden)
		{
			NGUITools.SetActive(this.gameObject, false);
			state = ECharacterSelectionState.Hidden;
		}
	}
	
	public void OnCharacterTapped(TurtlesLairCharacterSelectionItem character)
	{
		if(state == ECharacterSelectionState.Open)
		{
			// Uses the same centering rule as InitClosedPosition, the negated item position, but
			// with a gentle strength of 100 so the move animates.
			SpringPanel.Begin(scrollPanel, -character.transform.localPosition, 100f);
			hasSelectedANewCharacter = true;
			newSelectedCharacter = character.characterName;
			Close();
		}
	}
}
