/*
 * Runs the shop screen, which displays the chosen character's pawn in the lair. Loading is split
 * across frames with three flags. OnEnable reuses a pawn already shown with the same name, or
 * destroys a different one. LoadContent or OnNewCharacterChosen then ask for a load, which Update
 * carries out by instantiating the prefab and ending the manager's loading. On the next frame it
 * wires the pawn's anim controller to this screen and plays idle. Arriving and leaving show or
 * dismiss the background pawns depending on whether the other screen has a playing pawn.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MenuShop : MenuScene
{
    PawnMenuController pawnController;
    bool didLoadPlayingPawn = false;
    bool shouldLoadPlayingPawn = false;
    bool shouldFinishPlayingPawnInitialization = false;

    /// <summary>
    /// Camera position returned for this screen's pawn in place of the base default.
    /// </summary>
    Vector3 playingPawnCameraPosition = new Vector3(2.21f, 2.488f, -0.9868786f);

    public override bool HasPlayingPawn()
    {
        return true;
    }

    public override Vector3 GetFinalPawnCameraPosition()
    {
        return playingPawnCameraPosition;
    }

	public override float GetFinalPawnScale ()
	{
		return 0.8f;
	}

    public override void ArriveOnScreen(TurtlesLairManager.ETurtlesLairState formerScreen)
    {
        // The first argument is false only when the former screen exists and has its own playing
        // pawn; otherwise it is true, including when there is no screen object.
        if (TurtlesLairManager.instance.GetScreenObject(formerScreen) != null && TurtlesLairManager.instance.GetScreenObject(formerScreen).GetComponent<MenuScene>().HasPlayingPawn())
            TurtlesLairManager.instance.characterSelection.ShowAllPawnsInBg(false, true);
        else
            TurtlesLairManager.instance.characterSelection.ShowAllPawnsInBg(true, true);
    }

    public override void QuitScreen(TurtlesLairManager.ETurtlesLairState destScreen)
    {
        // Mirrors ArriveOnScreen: false only when the destination screen exists and has a playing
        // pawn.
        if (TurtlesLairManager.instance.GetScreenObject(destScreen) != null && TurtlesLairManager.instance.GetScreenObject(destScreen).GetComponent<MenuScene>().HasPlayingPawn())
            TurtlesLairManager.instance.characterSelection.QuitBgPawns(false, destScreen);
        else
		    TurtlesLairManager.instance.characterSelection.QuitBgPawns(true, destScreen);
    }

    protected override void OnEnable()
    {
        didLoadPlayingPawn = false;
        shouldLoadPlayingPawn = false;
        shouldFinishPlayingPawnInitialization = false;
        string newPlayerConfiguration = TurtlesLairManager.instance.currentCharacter;

        // A pawn already shown under the current character's name is kept, and only the finishing
        // step runs.
        if (newPlayerConfiguration.CompareTo(TurtlesLairManager.instance.currentDisplayedPawnName) == 0)
        {
            didLoadPlayingPawn = true;
            shouldFinishPlayingPawnInitialization = true;
        }
        else if (TurtlesLairManager.instance.currentDisplayedPawn != null)
        {
            NGUITools.Destroy(TurtlesLairManager.instance.currentDisplayedPawn);
            MenuManager.getInstance().ResetMeshAnimEvent();
        }
    }

    public override IEnumerator LoadContent()
    {
        // With the pawn already kept, it tells the manager there is nothing to load. Otherwise it
        // yields a frame and lets Update load the pawn.
        if (didLoadPlayingPawn)
        {
            TurtlesLairManager.instance.DoNotLoad();
            yield return null;
        }
        else
        {
            yield return null;
            shouldLoadPlayingPawn = true;
        }
    }


    public override IEnumerator OnNewCharacterChosen()
    {
        // After one frame it resets the flags so Update loads the new character, then destroys the
        // old pawn.
        yield return null;

        shouldLoadPlayingPawn = true;
        didLoadPlayingPawn = false;
        shouldFinishPlayingPawnInitialization = false;
        if (TurtlesLairManager.instance.currentDisplayedPawn != null)
        {
            NGUITools.Destroy(TurtlesLairManager.instance.currentDisplayedPawn);
            MenuManager.getInstance().ResetMeshAnimEvent();
        }
    }

	void FinishPlayingPawnInitialization()
	{
        // Needs currentDisplayedPawn to carry both controllers. Setting menuScene lets animation
        // callbacks such as OnIdleAfterAttackEnd reach this screen.
        pawnController = TurtlesLairManager.instance.currentDisplayedPawn.GetComponent<PawnMenuController>();
        pawnController.GetComponent<PawnMenuAnimController>().menuScene = this;
        pawnController.PlayIdle();
		shouldFinishPlayingPawnInitialization = false;
        didLoadPlayingPawn = true;
	}

	void Update()
	{

        // This check runs before the load, so a pawn created in this frame is finished on the next
        // one.
        if (shouldFinishPlayingPawnInitialization)
        {			
			FinishPlayingPawnInitialization();
        }
        if (shouldLoadPlayingPawn)
        {
            string newPlayerConfiguration = TurtlesLairManager.instance.currentCharacter;
            TurtlesLairManager.instance.currentDisplayedPawnName = newPlayerConfiguration;

            // Capitalises the first character and appends "_Basic", so "abc" becomes "Abc_Basic".
            // An empty name makes Substring throw.
            String newPawnName = newPlayerConfiguration.Substring(0, 1).ToUpper() + newPlayerConfiguration.Substring(1, newPlayerConfiguration.Length - 1) + "_Basic";
            UnityEngine.Object unityObject = Resources.Load("Pawns/players/" + newPawnName);

            GameObject pawnGameObject = (GameObject)UnityEngine.Object.Instantiate(unityObject);
            pawnGameObject.transform.parent = TurtlesLairManager.instance.playingPawn.transform;
            TurtlesLairManager.instance.currentDisplayedPawn = pawnGameObject;
            pawnGameObject.transform.localPosition = new Vector3(0, 0, 0);

            // Frees assets that are no longer referenced, such as those of a pawn destroyed before
            // this load.
            Resources.UnloadUnusedAssets();
            shouldLoadPlayingPawn = false;
            shouldFinishPlayingPawnInitialization = true;
            TurtlesLairManager.instance.characterSelection.UpdateBgPawnsCurrentPawnPositionAndScale();
            TurtlesLairManager.instance.OnLoadingEnded();
        }
    }

    public override bool ShouldSelectingACharacterCloseCharacterSelection()
    {
        // Picking a character here keeps character selection open.
        return false;
    }
}
