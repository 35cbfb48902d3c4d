/*
 * Provides a debug panel that steps through a list of cheats and applies the selected one. The
 * list is one of two static arrays, chosen by isIngame, and an NGUI label shows the text for the
 * current cheat. Next and Previous move a static index with wrap-around. ApplyCheat dispatches on
 * the selected value to helpers that change the saved player profile, the Tweakables flags, the
 * player's power move assignments or the running round. Toggling cheats refresh the label
 * afterwards because their text depends on the state they change. The panel destroys itself when
 * cheats are turned off, and it hides itself whenever it is active but not marked visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheatCodesManager : MonoBehaviour 
{
    /// <summary>
    /// Each value needs a case in ApplyCheat and in GetTextForCurrentCheat. A value only becomes
    /// selectable once it is listed in ingameCheats or menuCheats.
    /// </summary>
    public enum ECheatCodeType
    {
        CoinsUp,
        FistosUp,
        UnlockAllRounds,
        UnlockAllTutos,
        UnlockAllPerks,
        UnlockAllWeapons,
        UnlockAllCharsAndMoves,
        UltimateCheat,
        PowerChange,
        ToggleHud,
        OneHitDeath,
        ValidateChallenges,
        ResetProfile,
        SuperMoveTest,
        Autowin,
        GodMode
    }

    public UILabel cheatLabel;
    /// <summary>
    /// Set only by Show and cleared in OnDisable, so the panel has to be opened through Show each
    /// time.
    /// </summary>
    [HideInInspector]
    public bool visible = false;
    
    /// <summary>
    /// Selects which cheat array is used. The in-game array has 16 entries and the menu array has
    /// 10.
    /// </summary>
    public bool isIngame = true;

    void Start()
    {
        // currentCheat is static and outlives this instance. An index left over from the longer
        // in-game list can be past the end of the menu list, so it is reset to the first cheat.
        // For example, index 12 with a menu list of 10 becomes 0.
        if(currentCheat >= maxCheats)
        {
            currentCheat = 0;
        }

        UpdateText();

        // Destroying here still lets UpdateText run first. When cheats are disabled, the panel
        // removes itself on its first Start.
        if (!Tweakables.activeCheatCodes)
        {
            NGUITools.Destroy(gameObject);
        }
    }
    
    void Update()
    {
        // Any activation that did not go through Show is undone on the next frame.
        if (!visible)
        {
            NGUITools.SetActive(gameObject, false);
        }
    }

    void OnDisable()
    {
        visible = false;
    }

    public void Show()
    {
        visible = true;
        NGUITools.SetActive(gameObject, true);
    }
    
    public void ApplyCheat()
    {
        // PowerChange, ToggleHud, OneHitDeath, SuperMoveTest and GodMode call UpdateText after
        // acting, because their label shows the state they just changed. The other cheats have
        // fixed text.
        switch(cheatCodes[currentCheat])
        {
            case ECheatCodeType.CoinsUp:
                CoinsUp();
                break;
            case ECheatCodeType.FistosUp:
                FistosUp();
                break;
            case ECheatCodeType.UnlockAllRounds:
                UnlockAllRounds();
                break;
            case ECheatCodeType.UnlockAllTutos:
                UnlockAllTutos();
                break;
            case ECheatCodeType.UnlockAllPerks:
                UnlockedAllPerks();
                break;
            case ECheatCodeType.UnlockAllWeapons:
                UnlockAllWeapons();
                break;
            case ECheatCodeType.UnlockAllCharsAndMoves:
                UnlockAllCharsAndMoves();
                break;
            case ECheatCodeType.UltimateCheat:
                UltimateCheat();
                break;
            case ECheatCodeType.PowerChange:
                PowerChange();
                UpdateText();
                break;
            case ECheatCodeType.ToggleHud:
                ToggleHud();
                UpdateText();
                break;
            case ECheatCodeType.OneHitDeath:
                Tweakables.oneHitDeath = !Tweakables.oneHitDeath;
                UpdateText();
                break;
            case ECheatCodeType.ValidateChallenges:
                ValidateChallenges();
                break;
            case ECheatCodeType.ResetProfile:
                ResetProfile();
                break;
            case ECheatCodeType.SuperMoveTest:
                SuperMoveTest();
                UpdateText();
                break;
            case ECheatCodeType.Autowin:
                Autowin();
                break;
            case ECheatCodeType.GodMode:
                GodMode();
                UpdateText();
                break;
        }
    }

    private string GetTextForCurrentCheat()
    {
        switch(cheatCodes[currentCheat])
        {
            case ECheatCodeType.CoinsUp:
                return "Coins up!";
            case ECheatCodeType.FistosUp:
                return "Fistos up!";
            case ECheatCodeType.UnlockAllRounds:
                return "Unlock all story levels!";
            case ECheatCodeType.UnlockAllTutos:
                return "Unlock all tutos rounds!";
            case ECheatCodeType.UnlockAllPerks:
                return "Unlock all perks!";
            case ECheatCodeType.UnlockAllWeapons:
                return "Unlock all weapons!";
            case ECheatCodeType.UnlockAllCharsAndMoves:
                return "Unlock all chars and Power Moves!";
            case ECheatCodeType.UltimateCheat:
                return "Ultimate cheat!";
            case ECheatCodeType.PowerChange:
                // Looks up the player pawn and its character on every call, so this text can only
                // be built while a player pawn exists.
                return "Ch. move (current: " + GetCurrentPowerMoveName() + ")";
            case ECheatCodeType.ToggleHud:
                // Reads the same persisted flag that ToggleHud flips, so the label offers the
                // opposite of the current HUD state.
                return PlayerPrefsX.GetBool("noHud") ? "Display hud" : "Hide hud";
            case ECheatCodeType.OneHitDeath:
                return Tweakables.oneHitDeath == true ? "One Hit Death ON" : "One Hit Death OFF";
            case ECheatCodeType.ValidateChallenges:
                return "Validate challenges.";
            case ECheatCodeType.ResetProfile:
                return "Reset profile.";
            case ECheatCodeType.SuperMoveTest:
                bool bIsSuperMoveTestOn = Tweakables.testSuperMove;
                return bIsSuperMoveTestOn == true ? "Test Super Move! (Tap to turn OFF)" : "Test Super Move! (Tap to turn ON)";
            case ECheatCodeType.Autowin:
                return "Auto win (story & survival)";
            case ECheatCodeType.GodMode:
                bool isGodModeOn = Tweakables.godMode;
                return isGodModeOn == true ? "God mode! (Tap to turn OFF)" : "God mode! (Tap to turn ON)";
            default:
                return "WTF";
        }
    }

    private void UpdateText()
    {
        cheatLabel.text = GetTextForCurrentCheat();
    }

    public void OnNext()
    {
        // Wraps forward: the last index goes back to 0.
        currentCheat ++;
        currentCheat %= maxCheats;
        UpdateText();
    }

    public void OnPrevious()
    {
        // Adding maxCheats - 1 and taking the remainder steps back one place without going
        // negative. With 16 cheats, index 0 becomes (0 + 15) % 16 = 15.
        currentCheat += (maxCheats - 1);
        currentCheat %= maxCheats;
        UpdateText();
    }

    private void CoinsUp()
    {
        // Each helper saves the profile immediately, then raises the event that lets money labels
        // refresh with the new totals.
        PlayerParameters.getInstance().addMoneyCoin(500000);
        PlayerParameters.getInstance().Save();
        GameEventManager.MoneyLabelReadyForUpdate();
    }

    private void FistosUp()
    {
        PlayerParameters.getInstance().addMoneyFist(500);
        PlayerParameters.getInstance().Save();
        GameEventManager.MoneyLabelReadyForUpdate();
    }

    private void UnlockAllRounds()
    {
        PlayerParameters.getInstance().UnlockAllLevels();
        PlayerParameters.getInstance().Save();
    }

    private void UnlockAllTutos()
    {
        // Tutorial rounds are numbered from 1 to the list count, not from 0, so the loop bounds
        // are inclusive of Count.
        for(int i=1; i<=GameParameters.GetInstance().tutoRoundLists.Count; i++)
        {
            PlayerParameters.getInstance().TutoRoundHasBeenPlayed(i);
        }
    }

    private void UnlockedAllPerks()
    {
        // Perks to unlock come from each character's training dictionary, keyed by the character
        // id. Only characters already in the player's character dictionary are handled.
        foreach( KeyValuePair<string, PlayerCharacter> pairCharacterId in PlayerParameters.getInstance().charactersDict)
        {
            Dictionary<string, object> trainingDict = GameParameters.GetInstance().GetTrainingDictionary(pairCharacterId.Key);
            
            foreach( KeyValuePair<string, object> pairPerkId in trainingDict)
            {
                pairCharacterId.Value.UnlockPerk(pairPerkId.Key);
            }
        }
        
        PlayerParameters.getInstance().Save();
    }

    private void UnlockAllWeapons()
    {
        // Every skin of every character in the skin settings is marked unlocked by name. The
        // profile is saved once, after all skins are done.
        foreach (KeyValuePair<string, List<SkinInfo>> charactersSkinDict in GameParameters.GetInstance().skinSettingsDictionary)
        {
            foreach(SkinInfo skin in charactersSkinDict.Value)
            {
                PlayerParameters.getInstance().SetStatusLockedForSkin(skin.name, PlayerParameters.EStatusLocked.Unlocked);
            }
        }
        
        PlayerParameters.getInstance().Save();
    }

    private void UnlockAllCharsAndMoves()
    {
        foreach (KeyValuePair<string, PlayerCharacter> pairCharacterId in PlayerParameters.getInstance().charactersDict)
        {
            PlayerCharacter character = pairCharacterId.Value;
            
            // Characters marked Secret keep that status. All other locked characters become
            // Unlocked.
            if(character.statusLocked != PlayerParameters.EStatusLocked.Unlocked
                && character.statusLocked != PlayerParameters.EStatusLocked.Secret)
            {
                character.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
            }

            // All of the character's moves are unlocked, whatever the character's own status.
            foreach(PlayerAttack move in character.attackList)
            {
                if(move.statusLocked != PlayerParameters.EStatusLocked.Unlocked)
                {
                    move.statusLocked = PlayerParameters.EStatusLocked.Unlocked;
                }
            }
        }
        
        PlayerParameters.getInstance().Save();
    }

    private void UltimateCheat()
    {
        // Runs five of the unlock helpers in turn, so the profile is saved several times. Tutorial
        // rounds and weapons are not included in this set.
        CoinsUp();
        FistosUp();
        UnlockAllRounds();
        UnlockedAllPerks();
        UnlockAllCharsAndMoves();
    }

    private void GodMode()
    {
        Tweakables.godMode = !Tweakables.godMode;
    }

    private void SuperMoveTest()
    {
        // The toggle happens inside Tweakables. The label reads Tweakables.testSuperMove
        // afterwards.
        Tweakables.SwitchTestSuperMove();
    }

    private void PowerChange()
    {
        PawnPlayer pawn = PawnManager.GetInstance().GetPlayerPawn();
        PlayerCharacter chara = PlayerParameters.getInstance().getCharacter(pawn.pawnName);
        
        PlayerAttack super = null;
        // The current power move is taken from the first touch type found, checked in the order
        // UpUp, DownDown, LeftRight, RightLeft. GetCurrentPowerMoveName uses the same order, so
        // the label names the move being replaced here.
        if(chara.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.UpUp))
        {
            super = chara.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.UpUp];
        }
        else if(chara.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.DownDown))
        {
            super = chara.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.DownDown];
        }
        else if(chara.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.LeftRight))
        {
            super = chara.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.LeftRight];
        }
        else if(chara.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.RightLeft))
        {
            super = chara.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.RightLeft];
        }

        int indexToCheck = 0;
        if(super != null)
        {
            // Moves to the next attack index and wraps at the list size. With 3 attacks and the
            // current index 2, indexToCheck becomes 3, then wraps to 0. When no move is assigned,
            // the search starts at index 0.
            indexToCheck = super.index + 1;
        }
        if(indexToCheck >= chara.attackList.Count)
        {
            indexToCheck = 0;
        }
        
        PlayerAttack nextSuper = null;
        // Attacks are matched by their index field, not their list position. When no attack has
        // that index, nextSuper stays null and nothing is changed.
        foreach(PlayerAttack atk in chara.attackList)
        {
            if(atk.index == indexToCheck)
            {
                nextSuper = atk;
                break;
            }
        }

        List<PlayerAttack.EPowerMoveTouchType> looping = new List<PlayerAttack.EPowerMoveTouchType>();
        looping.Add(PlayerAttack.EPowerMoveTouchType.DownDown);
        looping.Add(PlayerAttack.EPowerMoveTouchType.LeftRight);
        looping.Add(PlayerAttack.EPowerMoveTouchType.RightLeft);
        looping.Add(PlayerAttack.EPowerMoveTouchType.UpUp);

        if(nextSuper != null)
        {
            Dictionary<PlayerAttack.EPowerMoveTouchType, PlayerAttack> dictAssigned = chara.assignedAttackDict;
            // All four touch types get the same attack. Any attack they held before is marked
            // unassigned.
            foreach(PlayerAttack.EPowerMoveTouchType sens in looping)
            {
                if(dictAssigned.ContainsKey(sens))
                {
                    PlayerAttack oldAssigned = dictAssigned[sens];
                    oldAssigned.isAssigned = false;
                    dictAssigned[sens] = nextSuper;
                }
                else
                {
                    dictAssigned.Add(sens, nextSuper);
                }
            }
            
            // Set after the loop, because the loop may have just marked this same attack
            // unassigned when it was already assigned, for example when a character has only one
            // attack.
            nextSuper.isAssigned = true;

            PlayerParameters.getInstance().saveCharacter(chara);

            PawnPlayerController pawnPlayerCtr = pawn.gameObject.GetComponent<PawnPlayerController>();
            if(pawnPlayerCtr!=null)
            {
                // Rebinds the pawn's four power move inputs from the updated dictionary and
                // recalculates their damage, so the change applies in the current fight without
                // reloading.
                pawnPlayerCtr.SetupPowerMove(pawn, Pawn.AttackInput.PowerMoveA1, PlayerAttack.EPowerMoveTouchType.DownDown);
                pawnPlayerCtr.SetupPowerMove(pawn, Pawn.AttackInput.PowerMoveA2, PlayerAttack.EPowerMoveTouchType.UpUp);
                pawnPlayerCtr.SetupPowerMove(pawn, Pawn.AttackInput.PowerMoveB1, PlayerAttack.EPowerMoveTouchType.LeftRight);
                pawnPlayerCtr.SetupPowerMove(pawn, Pawn.AttackInput.PowerMoveB2, PlayerAttack.EPowerMoveTouchType.RightLeft);

                pawnPlayerCtr.CalculatePowerMoveDamages();
            }
        }
    }

    private string GetCurrentPowerMoveName()
    {
        PawnPlayer pawn = PawnManager.GetInstance().GetPlayerPawn();
        PlayerCharacter chara = PlayerParameters.getInstance().getCharacter(pawn.pawnName);

        PlayerAttack super = null;
        if(chara.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.UpUp))
        {
            super = chara.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.UpUp];
        }
        else if(chara.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.DownDown))
        {
            super = chara.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.DownDown];
        }
        else if(chara.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.LeftRight))
        {
            super = chara.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.LeftRight];
        }
        else if(chara.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.RightLeft))
        {
            super = chara.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.RightLeft];
        }

        if(super != null)
        {
            return super.attackName;
        }
        
        // An empty name is returned when no touch type has an assigned attack.
        return string.Empty;
    }

    private void Autowin()
    {
        MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
        if(currentMenuGame != null)
        {
            if (currentMenuGame.mode == MenuGame.EMenuGameMode.Story)
            {
                // Rounds are numbered from 1, while the round lists are indexed from 0.
                RoundInfo round = GameParameters.GetInstance().roundLists[currentMenuGame.round - 1];
                
                // The score is raised to at least the round's gold score but is never lowered.
                // Survival uses a fixed floor of 10000 instead.
                ScoreManager.GetInstance().score = (long)Mathf.Max(ScoreManager.GetInstance().score, round.goldScore);
                
                // Setting the wave counter to the number of waves and zeroing the hp of every
                // enemy ends the round once play resumes. Enemies are put into an idle ground
                // animation instead of a death animation.
                FightManager.GetInstance().currentWave = round.waveInfoList.Count;
                // Play must be resumed from the pause screen, where the cheat panel is opened.
                // This cast expects exactly such a screen to exist in the scene.
                SOLRALIOPauseScreen pauseScreen = (SOLRALIOPauseScreen)FindObjectOfType(typeof(SOLRALIOPauseScreen));
                pauseScreen.OnContinue();
                foreach (Pawn pawn in PawnManager.GetInstance().enemyPawns)
                {
                    pawn.hitable.hp = 0;
                    pawn.gameObject.GetComponent<PawnAnimController>().PlayAnim(Pawn.PawnState.IdleGround);
                }
            }
            else if (currentMenuGame.mode == MenuGame.EMenuGameMode.Survival)
            {
                RoundInfo round = GameParameters.GetInstance().roundListsSurvival[currentMenuGame.round - 1];
                
                ScoreManager.GetInstance().score = (long)Mathf.Max(ScoreManager.GetInstance().score, 10000);
                
                FightManager.GetInstance().currentWave = round.waveInfoList.Count;
                SOLRALIOPauseScreen pauseScreen = (SOLRALIOPauseScreen)FindObjectOfType(typeof(SOLRALIOPauseScreen));
                pauseScreen.OnContinue();
                foreach (Pawn pawn in PawnManager.GetInstance().enemyPawns)
                {
                    pawn.hitable.hp = 0;
                    pawn.gameObject.GetComponent<PawnAnimController>().PlayAnim(Pawn.PawnState.IdleGround);
                }
            }
        }

        // Raised in every case, even when no game menu is active and nothing above ran.
        GameEventManager.AutoWinTriggered();
    }

    void ToggleHud()
    {
        // The flag is stored in player prefs, so the HUD choice survives restarts. The event
        // carries the inverse of the new flag.
        PlayerPrefsX.SetBool("noHud", !PlayerPrefsX.GetBool("noHud"));
        if (PlayerPrefsX.GetBool("noHud"))
        {
            GameEventManager.DisplayHud(false);
        }
        else
        {
            GameEventManager.DisplayHud(true);
        }
    }
    /// <summary>
    /// Walks every descendant of t depth-first, children before their parents, and enables or
    /// disables each UISprite and UILabel it finds. The components on t itself are left alone.
    /// </summary>
    void DisableSpriteInChildren(Transform t, bool enable)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            DisableSpriteInChildren(child, enable);
            UISprite spr = child.gameObject.GetComponent<UISprite>();
            if (spr != null)
            {
                spr.enabled = enable;
            }
            UILabel lbl = child.gameObject.GetComponent<UILabel>();
            if (lbl != null)
            {
                lbl.enabled = enable;
            }
        }
    }

    private void ValidateChallenges()
    {
        if (ChallengesManager.instance.currentChallenges != null)
        {
            foreach (Challenge challenge in ChallengesManager.instance.currentChallenges)
            {
                // Each challenge is flagged before the loop so it accepts occurrences even when it
                // is not actually active.
                challenge.fakeActiveForCheatCode = true;
                // Keeps calling OnValidOccurence until the played and current occurrences reach
                // the total. With a total of 5, 1 played and 2 current, three more occurrences are
                // recorded. The loop ends only if each call raises one of those counts.
                while (challenge.totalOccurences > challenge.playedOccurences + challenge.currentOccurences)
                {
                    challenge.OnValidOccurence();
                }
            }
        }
    }

    private void ResetProfile()
    {
        PlayerParameters.getInstance().Reset();
    }

    /// <summary>
    /// GodMode is the last entry in both arrays, so dropping one from the count makes it
    /// unreachable when its flag is off. For example, the in-game list then shows 15 of its 16
    /// cheats.
    /// </summary>
    private int maxCheats
    {
        get
        {
            int nb = cheatCodes.Length;
            if(!Tweakables.activeGodModeCheatCode)
            {
                nb -= 1;
            }

            return nb;
        }
    }
    
    private static ECheatCodeType[] ingameCheats = new ECheatCodeType[]
	{
        ECheatCodeType.Autowin,
        ECheatCodeType.CoinsUp,
		ECheatCodeType.FistosUp,
		ECheatCodeType.UnlockAllRounds,
		ECheatCodeType.UnlockAllTutos,
		ECheatCodeType.UnlockAllPerks,
		ECheatCodeType.UnlockAllWeapons,
		ECheatCodeType.UnlockAllCharsAndMoves,
		ECheatCodeType.UltimateCheat,
		ECheatCodeType.PowerChange,
		ECheatCodeType.ToggleHud,
        ECheatCodeType.OneHitDeath,
        ECheatCodeType.ValidateChallenges,
        ECheatCodeType.ResetProfile,
        ECheatCodeType.SuperMoveTest,
        ECheatCodeType.GodMode,
	};
    
    private static ECheatCodeType[] menuCheats = new ECheatCodeType[]
    {
        ECheatCodeType.CoinsUp,
		ECheatCodeType.FistosUp,
		ECheatCodeType.UnlockAllRounds,
		ECheatCodeType.UnlockAllTutos,
		ECheatCodeType.UnlockAllPerks,
		ECheatCodeType.UnlockAllWeapons,
		ECheatCodeType.UnlockAllCharsAndMoves,
		ECheatCodeType.UltimateCheat,
        ECheatCodeType.ResetProfile,
        ECheatCodeType.GodMode,
    };

    private ECheatCodeType[] cheatCodes
    {
        get
        {
            return isIngame ? ingameCheats : menuCheats;
        }
    }

    /// <summary>
    /// Static, so the selected cheat is shared by every panel and kept across scene changes. Start
    /// corrects it when it falls outside the current list.
    /// </summary>
    private static int currentCheat = 0;
}
