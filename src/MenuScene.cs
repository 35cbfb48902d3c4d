/*
 * Serves as the base class for menu screens. It offers virtual hooks for arriving on and leaving a
 * screen, transitions, scroll menu input, character selection, purchases and pawn animation. By
 * default these do nothing, return fixed values or log a warning. The default LoadContent and
 * OnNewCharacterChosen tell TurtlesLairManager not to load and then yield one frame. It also
 * slides elementsToMoveForCharacterSelection off screen when character selection opens and tweens
 * them back to their saved positions when it closes.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MenuScene : MonoBehaviour
{
    public enum ETransitionDirection
    {
        Up,
        Down,
        Right,
        Left,
        Stay
    }

    public GameObject[] elementsToMoveForCharacterSelection;
    public GameObject[] connectedGameObjects;
    protected bool initialized;
    List<Vector3> elementsToMoveForCharacterSelectionOriginalPositions;

	protected float pawnXAdaptableRatio = .2f;
	/// <summary>
	/// Pawn scale that GetFinalPawnScale returns unless a subclass overrides it.
	/// </summary>
	protected float bigPawnScale = 1.25f;
	
	public virtual GameObject[] getConnectedGameObjects () {
		return connectedGameObjects;
	}
	
	public virtual float getTransitionScaleForConnectedObject (GameObject connectedObject) {
		return 1f;
	}

    public virtual bool HasPlayingPawn()
    {
        return false;
    }

    /// <summary>
    /// Both overloads default to a downward transition whatever the destination.
    /// </summary>
    public virtual ETransitionDirection GetTransitionDirection(MenuManager.EMenuState destScreen)
    {
        return ETransitionDirection.Down;
    }

    public virtual ETransitionDirection GetTransitionDirection(TurtlesLairManager.ETurtlesLairState destScreen)
    {
        return ETransitionDirection.Down;
    }
    
	public virtual void QuitScreen(TurtlesLairManager.ETurtlesLairState destScreen)
    {
    }

    public virtual void ArriveOnScreen(TurtlesLairManager.ETurtlesLairState formerScreen)
    {
    }

    public virtual void ActivatingScreen(bool active)
    {
    }

    public virtual IEnumerator OnNewCharacterChosen()
    {
        // Tells the lair manager there is nothing to load, then yields once.
        TurtlesLairManager.instance.DoNotLoad();
        yield return null;
    }
    
    public virtual void OnCancelledCharacterSelection()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    public virtual bool IsIdle()
    {
        return true;
    }

    public virtual void promptHit(AnimationEventInfo aei)
    {
    }

    public virtual void OnIdleAfterAttackEnd(PawnMenuAnimController mac, Pawn.PawnState currentState)
    {
        // By default replays the animation of the pawn's current state.
        mac.PlayAnim(currentState);
    }
    public virtual void OnRealMoneyPurchaseSucceeded()
    {
        // Screens that sell items should override this, because the default logs a warning and
        // switches to the information popup.
        Logger.LogWarning(Logger.Mask_Menus, "RealMoneyPurchaseEnded but menu scene script does not override callback!");
        MenuManager.getInstance().ChangePopUp(PopUpMainPanel.EPopUpType.Information);
    }

    public virtual IEnumerator LoadContent()
    {
        TurtlesLairManager.instance.DoNotLoad();
        yield return null;
    }

    public virtual void OnScrollMenuItemTapped(object tappedObject)
    {
        Logger.LogWarning(Logger.Mask_Menus, "Warning: OnSpecialScrollMenuItemTapped not implemented in current screen.");
    }

    public virtual void OnScrollMenuItemDropped(object droppedObject, Vector3 droppedPosition)
    {
        Logger.LogWarning(Logger.Mask_Menus, "Warning: OnScrollMenuItemDropped not implemented in current screen.");
    }

    public virtual void OnScrollMenuItemDragBegan(object draggedObject)
    {
        Logger.LogWarning(Logger.Mask_Menus, "Warning: OnScrollMenuItemDragBegan not implemented in current screen.");
    }

    /// <summary>
    /// By default a screen is deactivated when another lair state becomes active.
    /// </summary>
    public virtual bool DeactivateWhenGoingOnNewScreen(TurtlesLairManager.ETurtlesLairState newState)
    {
        return true;
    }


    /// <summary>
    /// Saves each element's local position before tweening it to x equal to the screen width. The
    /// list is rebuilt on every opening, so a close restores the positions from the latest opening
    /// and needs an opening to come first.
    /// </summary>
    public virtual void OnCharacterSelectionOpening()
    {
        if (elementsToMoveForCharacterSelection != null)
        {
            elementsToMoveForCharacterSelectionOriginalPositions = new List<Vector3>();
            foreach (GameObject go in elementsToMoveForCharacterSelection)
            {
                elementsToMoveForCharacterSelectionOriginalPositions.Add(go.transform.localPosition);
                TweenPosition.Begin(go, CharacterSelection3D.openingDuration, new Vector3((float)AdaptableUIElement.screenWidth, 0f, 0f));
            }
        }
    }

    /// <summary>
    /// Restores positions by index, so the element array must keep the same order and length
    /// between opening and closing.
    /// </summary>
    public void OnCharacterSelectionClosing()
    {
        if (elementsToMoveForCharacterSelection != null)
        {
            int i = 0;
            foreach (GameObject go in elementsToMoveForCharacterSelection)
            {
                TweenPosition.Begin(go, CharacterSelection3D.openingDuration, elementsToMoveForCharacterSelectionOriginalPositions[i]);
                i++;
            }
        }
    }

    public virtual void FlyingItemArrived(string itemName)
    {
        Logger.LogWarning(Logger.Mask_Menus, "Warning: FlyingItemArrived called in menu that does not support it.");
    }

    public virtual bool ShouldSelectingACharacterCloseCharacterSelection()
    {
        return true;
    }

    public virtual Vector3 GetFinalPawnCameraPosition()
    {
        // Default camera position for the displayed pawn.
        return new Vector3(1.52f, 2.488f, -.19f);
    }

    public virtual float GetFinalPawnScale()
    {
        return bigPawnScale;
    }
}
