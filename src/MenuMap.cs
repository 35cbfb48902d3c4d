/*
 * Drives the story map screen. It builds an ordered list of level markers and the roads between
 * them, places the van on a level, and scrolls the draggable map with a spring that stays inside
 * the map bounds. Update polls flags that other methods set, so initialization, pawn loading and
 * pawn setup run on a later frame. Tapping a level or a scroll menu button changes the static
 * currentlyShownLevel, shouldOpenSurvival or shouldOpenTutos. UpdatePopUps turns those into one
 * visible popup and a scrollState, and the scrollState decides which scroll menu is built. Pending
 * unlock and win animations are replayed one at a time by CheckLevelsAnims, which waits for
 * OnVanTravelFinished or OnLevelAnimEnded before asking for the next one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Static state such as currentlyShownLevel, scrollState and inventory is shared by every instance.
/// It is reset explicitly by Update, OnBack and OnFight, not per instance.
/// </summary>
public class MenuMap : MenuScene
{
    // Inspector
    public enum EMapScrollState
    {
        /// <summary>
        /// Selects which set of scroll menu items is shown. UpdatePopUps derives it from the shown
        /// level and the survival and tuto flags, while ShowBoosts sets BoosterSelection directly.
        /// </summary>
        Default = 0,
        Level = 1,
        LevelLocked = 2,
        BoosterSelection = 3,
        Survival = 4,
        Tuto = 5
    }

    /// <summary>
    /// OnScrollMenuItemTapped casts the tapped object to this type in every state except Default
    /// and BoosterSelection. PreviousLevel and NextLevel cycle through levels or tutorial rounds.
    /// </summary>
    public enum EMapScrollViewButtonType
    {
        PreviousLevel = 0,
        ChangeTurtle = 1,
        Fight = 2,
        Rankings = 3,
        NextLevel = 4
    }

    public delegate void MenuMapEvent();
    /// <summary>
    /// Raised at the end of UpdatePopUps, and only when scrollState actually changed.
    /// </summary>
    public static event MenuMapEvent OnMapScrollMenuChanged;

    /// <summary>
    /// Moved by SpringPanel in FocusOnLevel. Its clip region is sized in Start.
    /// </summary>
    public GameObject draggableMap;
    /// <summary>
    /// Searched for MapLevelItem children in Initialize.
    /// </summary>
    public GameObject levelsPanel;
    /// <summary>
    /// Holds the existing MapRoadItem children. Extra roads created from roadItemPrefab are added
    /// here.
    /// </summary>
    public GameObject roadsPanel;
    public LevelInfoPopUp infoPopUp;
    public ThresholdExplanationPopUp thresholdExplanationPopUp;
    public LockedLevelExplanationPopUp lockedPopUp;
    /// <summary>
    /// Its widget bounds set the spring limits in Start. ShowMapSprites fades its UISprite children
    /// in and out.
    /// </summary>
    public GameObject mapSpritesObject;
    public VanSprite turtleVan;
    public GameObject roadItemPrefab;

    // Outside
    public static int currentlyShownLevel = -1;
    /// <summary>
    /// Tutorial round shown in the Tuto state. The Next and Previous handling keeps it between 1
    /// and the highest unlocked round.
    /// </summary>
    public static int currentlyShownTutoLevel = 1;
    /// <summary>
    /// When set, UpdatePopUps opens the survival info ahead of tutorials or any level.
    /// </summary>
    public static bool shouldOpenSurvival = false;
    /// <summary>
    /// When set and survival is not, UpdatePopUps opens the tutorial info ahead of any level.
    /// </summary>
    public static bool shouldOpenTutos = false;
    /// <summary>
    /// Set when a Won animation plays for level 6 or for the last round. It is consumed once all
    /// pending map animations are done.
    /// </summary>
    private bool shouldProposeFacebook = false;

    // Variables
    private List<MapLevelItem> levels;
    /// <summary>
    /// roads[i] joins levels[i] to levels[i+1].
    /// </summary>
    private List<MapRoadItem> roads;
    /// <summary>
    /// Index into levels of the van's pending destination. It is -1 when no move is pending or the
    /// move was immediate. OnVanTravelFinished reads it.
    /// </summary>
    private int goingToItem = -1;
    /// <summary>
    /// Set by OnEnable so that Initialize runs on the next Update.
    /// </summary>
    private bool shouldInitialize = false;
    /// <summary>
    /// Frame countdown. A positive value is decremented each Update, 0 plays a random unlocked
    /// attack, and -1 means nothing is pending. A value of 2 plays the attack on the third Update:
    /// 2 becomes 1, then 0, then the attack plays.
    /// </summary>
    private int shouldLaunchAnim = -1;
    /// <summary>
    /// Seconds left before IsIdle returns true. Every UpdatePopUps call sets it to
    /// transitionDuration, and Update counts it down. Its start value of -1 means the screen is
    /// idle until the first popup update.
    /// </summary>
    private float busyTimer = -1;
    private float transitionDuration = 0.4f;
    /// <summary>
    /// Set at the end of Initialize. Update starts CheckLevelsAnims once the lair manager reports
    /// idle.
    /// </summary>
    private bool shouldCheckLevelsAnim = false;
    /// <summary>
    /// True while pending map animations are being replayed. While it is true, van arrivals
    /// continue the replay instead of opening a popup.
    /// </summary>
    private bool checkingLevelsAnim = false;
    /// <summary>
    /// Whether the pawn camera has been slid on screen.
    /// </summary>
    private bool isPlayingPawnVisible = false;
    /// <summary>
    /// Half the map size minus half the clipped view: the largest distance the map may move from
    /// its center on each axis.
    /// </summary>
    private float maxXSpring = 0;
    private float maxYSpring = 0;
    /// <summary>
    /// Null until FinishPlayingPawnInitialization or HidePlayingCharacter fetch it from the
    /// displayed pawn.
    /// </summary>
    private PawnMenuController pawnController;
    /// <summary>
    /// Pawn loading runs in steps. OnEnable or OnNewCharacterChosen decide whether a new prefab is
    /// needed, and LoadContent or OnNewCharacterChosen set shouldLoadPlayingPawn. Update then
    /// instantiates the pawn and sets shouldFinishPlayingPawnInitialization.
    /// FinishPlayingPawnInitialization places and skins the pawn once the manager is idle.
    /// </summary>
    private bool didLoadPlayingPawn;
    private bool shouldLoadPlayingPawn;
    private bool shouldFinishPlayingPawnInitialization;
    /// <summary>
    /// Set when the popups close to Default while the van is still moving. This stops the van's
    /// arrival from reopening the popup of that level.
    /// </summary>
    private bool skipLevelInput = false;

	/// <summary>
	/// Camera position before its x is scaled by the UI ratio.
	/// </summary>
	private Vector3 _referencePlayingPawnCameraPosition = new Vector3(1.99f, 3.24f, -0.7f);
	private Vector3 _playingPawnCameraPosition = new Vector3(0f,0f,0f);
	private Vector3 playingPawnCameraPosition
	{
		get
		{
			// A zero x marks the cached value as not yet computed. The first read copies the
			// reference and scales only x, so a ratio of 1.5 gives x = 1.99 × 1.5 = 2.985.
			if (_playingPawnCameraPosition.x == 0f)
			{
				_playingPawnCameraPosition = _referencePlayingPawnCameraPosition;
				_playingPawnCameraPosition.x *= AdaptableUIElement.ratio;
			}
			return _playingPawnCameraPosition;
		}
	}

    /// <summary>
    /// Shared with every instance. OnEnable resets it to Default.
    /// </summary>
    public static EMapScrollState scrollState = EMapScrollState.Default;
    /// <summary>
    /// Names of the boosters chosen for the next game. Start, OnBack, OnFight and a confirmed
    /// survival deletion replace it with an empty list. ConfirmBoosts fills it from the scroll
    /// menu's checked items.
    /// </summary>
    public static List<string> inventory = null;

	public override Vector3 GetFinalPawnCameraPosition()
	{
		return playingPawnCameraPosition;
	}

    public override float GetFinalPawnScale()
    {
		// The same scale is applied when Update instantiates the pawn and again in
		// FinishPlayingPawnInitialization.
		return 1.2f;
    }

	// Init
	void Start()
	{
        float width = TurtlesLairManager.instance.scrollMenu.screenWidth;
        float height = 1536f;
        // The clip region is the scroll menu width plus 200, by a fixed 1536 height. For example,
        // a width of 2048 gives a 2248 × 1536 region.
        draggableMap.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, width+200, height);

        Vector3 objectSize = NGUIMath.CalculateRelativeWidgetBounds(mapSpritesObject.transform).size;
        // Example: a map 4000 wide with a width of 2048 gives maxXSpring = 2000 − 1124 = 876, so
        // the map center can move at most 876 units either way. The y limit also adds 200 to the
        // height.
        maxXSpring = objectSize.x/2-(width+200)/2;
        maxYSpring = objectSize.y/2-(height+200)/2;

        inventory = new List<string>();
	}

	// Update
    void Update()
    {
        // Deferred until the lair manager reports idle. The flag is cleared only after the check
        // has started.
        if (shouldCheckLevelsAnim && TurtlesLairManager.instance.IsIdle())
        {
            CheckLevelsAnims();
            shouldCheckLevelsAnim = false;
        }

        if (shouldInitialize)
        {
            // Clears the shared selection before Initialize, so the map opens with no popup. The
            // tutorial round falls back to 1 when GetTutoRoundToPlay returns 0 or less.
            currentlyShownLevel = -1;
            int tutoLevel = PlayerParameters.getInstance().GetTutoRoundToPlay();
            currentlyShownTutoLevel = tutoLevel > 0 ? tutoLevel : 1;
            shouldOpenSurvival = false;
            shouldOpenTutos = false;
            Initialize();
            shouldInitialize = false;
        }

        // Retried every frame until the manager is idle. FinishPlayingPawnInitialization then
        // clears the flag.
        if (shouldFinishPlayingPawnInitialization && TurtlesLairManager.instance.IsIdle())
        {
            FinishPlayingPawnInitialization();
        }

		if (shouldLoadPlayingPawn)
		{
			string characterToLoad = TurtlesLairManager.instance.currentCharacter;
			TurtlesLairManager.instance.currentDisplayedPawnName = characterToLoad;
			// Capitalizes the first letter and appends "_Basic". For example, "pawn" loads
			// Resources "Pawns/players/Pawn_Basic". An empty name throws at Substring.
			string pawnName = characterToLoad.Substring(0,1).ToUpper() + characterToLoad.Substring(1, characterToLoad.Length-1) + "_Basic";
			UnityEngine.Object prefab = Resources.Load("Pawns/players/" + pawnName);
			GameObject pawn = (GameObject)Instantiate(prefab);
			pawn.transform.parent = TurtlesLairManager.instance.playingPawn.transform;
			TurtlesLairManager.instance.currentDisplayedPawn = pawn;
			pawn.transform.localScale = Vector3.one * GetFinalPawnScale();

			// Frees assets that are no longer referenced, such as those of a pawn destroyed in
			// OnEnable or OnNewCharacterChosen.
			Resources.UnloadUnusedAssets();

			shouldLoadPlayingPawn = false;
			shouldFinishPlayingPawnInitialization = true;

			// Keeps the camera off until FinishPlayingPawnInitialization has placed the pawn and
			// turns the camera back on.
			if (!isPlayingPawnVisible)
				NGUITools.SetActive(TurtlesLairManager.instance.playingPawnCamera, false);

			// Ends the loading step that LoadContent started by setting shouldLoadPlayingPawn.
			TurtlesLairManager.instance.OnLoadingEnded();
		}

        if (busyTimer >= 0)
        {
            busyTimer -= Time.deltaTime;
        }

        if (shouldLaunchAnim > 0)
        {
            shouldLaunchAnim--;
        }
        else if (shouldLaunchAnim == 0)
        {
            // launch a random attack
            PlayerAttack attack = null;
            string charName = TurtlesLairManager.instance.currentCharacter;
            PlayerCharacter playingChar = PlayerParameters.getInstance().getCharacter(charName);
            // Draws random indices until it finds an unlocked attack. The loop only ends if the
            // character has at least one unlocked attack.
            while (attack == null)
            {
                int j = UnityEngine.Random.Range(0, playingChar.attackList.Count);
                if(playingChar.attackList[j].statusLocked == PlayerParameters.EStatusLocked.Unlocked)
                    attack = playingChar.attackList[j];
            }
            if (pawnController != null)
            {
                PawnMenuAnimController pawnAnimController = pawnController.GetComponent<PawnMenuAnimController>();
                pawnAnimController.useIdleMenu = false; // because we need for the moment to wait till the attack ends, so the don't use idle
                pawnController.PlayAnim(attack.animId);
            }
            shouldLaunchAnim = -1;
        }
    }

    /// <summary>
    /// Each activation resets to Default and schedules Initialize. If the pawn already displayed
    /// matches the current character, it is reused and only finished. Otherwise the old pawn is
    /// destroyed, and LoadContent requests a new load.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        scrollState = EMapScrollState.Default;
        shouldInitialize = true;

		string characterToLoad = TurtlesLairManager.instance.currentCharacter;
		if (string.IsNullOrEmpty(characterToLoad))
        {
			// An empty selection falls back to the default character, which is also stored on the
			// manager.
			TurtlesLairManager.instance.currentCharacter = Tweakables.defaultSelectedCharacter;
			characterToLoad = Tweakables.defaultSelectedCharacter;
		}

		didLoadPlayingPawn = false;
		shouldLoadPlayingPawn = false;
		shouldFinishPlayingPawnInitialization = false;

		if (characterToLoad.CompareTo(TurtlesLairManager.instance.currentDisplayedPawnName) == 0)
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

	/// <summary>
	/// When the pawn is reused, it tells the manager there is nothing to load. Otherwise it yields
	/// one frame and sets shouldLoadPlayingPawn, and Update later reports OnLoadingEnded after
	/// instantiating.
	/// </summary>
	public override IEnumerator LoadContent()
	{
		// On charge le joueur en jeu (avec son héro)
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

    /// <summary>
    /// One-time setup gathers and sorts the level markers and roads. Every call then works out
    /// which levels are accessible, lays or hides roads, and snaps the van to a level.
    /// </summary>
    private void Initialize()
    {
        if (!initialized)
        {
            levels = new List<MapLevelItem>(levelsPanel.GetComponentsInChildren<MapLevelItem>());

            // Sort the levels by level
            for (int i = 1; i < levels.Count; i++)
            {
                for (int j = 0; j < i; j++)
                {
                    if (levels[j].level > levels[i].level)
                    {
                        MapLevelItem mli = levels[j];
                        levels[j] = levels[i];
                        levels[i] = mli;
                    }
                }
            }

            // itemNumber equals the index in levels. OnLevelTapped and FocusOnLevel receive that
            // index.
            int itemNumber = 0;
            foreach (MapLevelItem mli in levels)
            {
                mli.itemNumber = itemNumber;
                mli.SetManager(this);
                itemNumber++;
            }

            infoPopUp.SetManager(this);
            // Every popup starts hidden. UpdatePopUps later shows at most one of them.
            NGUITools.SetActive(infoPopUp.gameObject, false);

			NGUITools.SetActive(thresholdExplanationPopUp.gameObject, false);

			NGUITools.SetActive(lockedPopUp.gameObject, false);

            roads = new List<MapRoadItem>(roadsPanel.GetComponentsInChildren<MapRoadItem>());

            turtleVan.SetManager(this);

            initialized = true;
        }

        // Saved story level, 1-based. It decides where the van starts unless it is clamped or
        // overridden below.
        int level = PlayerParameters.getInstance().GetCurrentStoryLevel();

        // Init player items
        bool allTutoWon = true, allTutoLockWon = true;
        int unlockedLevel = 0;
        int levelIndex = 0;

        if (roads == null)
            roads = new List<MapRoadItem>();
        // Count of existing roads before any are added. Later indices need new roads from the
        // prefab.
        int maxRoad = roads.Count;

        // Levels whose animations are still pending. Entries are compared as boxed long, so the
        // level is widened first; a boxed int would never equal them.
        List<object> unlockedLevels = PlayerParameters.getInstance().GetNewUnlockedLevels();
        List<object> wonLevels = PlayerParameters.getInstance().GetNewWonLevels();
        List<object> perfectLevels = PlayerParameters.getInstance().GetNewPerfectLevels();
        
        int firstSpecialLevel = -1;
        bool allLevelsUnlocked = PlayerParameters.getInstance().AreAllLevelsUnlocked();
        foreach (MapLevelItem mli in levels)
        {
            // roundLists is indexed by level − 1, so level 1 reads roundLists[0].
            allTutoWon = allLevelsUnlocked || (allTutoWon && PlayerParameters.getInstance().HasTutoRoundBeenPlayed(GameParameters.GetInstance().roundLists[mli.level-1].thresholdStoryOrTuto));
            // Value before Init changes it. It decides whether the road leading into this level is
            // drawn as open.
            bool oldAllTutoWon = allTutoWon;

            MapLevelItem.ESpecialLevelItemState specialLevelItemState = MapLevelItem.ESpecialLevelItemState.None;
            long levelAsLong = mli.level;
            // The first matching list wins. A level that is both newly unlocked and newly won gets
            // Locked while it is not yet unlocked.
            if (unlockedLevels.Contains(levelAsLong) && !mli.isUnlocked)
            {
                specialLevelItemState = MapLevelItem.ESpecialLevelItemState.Locked;
            }
            else if (wonLevels.Contains(levelAsLong))
            {
                specialLevelItemState = MapLevelItem.ESpecialLevelItemState.Unlocked;
            }
            else if (perfectLevels.Contains(levelAsLong))
            {
                specialLevelItemState = MapLevelItem.ESpecialLevelItemState.Won;
            }
            // Levels are in ascending order, so this keeps the lowest level that has a pending
            // animation. The van starts there.
            if (firstSpecialLevel < 0 && specialLevelItemState != MapLevelItem.ESpecialLevelItemState.None)
                firstSpecialLevel = mli.level;

            if (allTutoWon || mli.isUnlocked)
            {
                unlockedLevel++;
            }

            allTutoWon = mli.Init(allTutoWon, allTutoLockWon, specialLevelItemState);
            
            // Level 0 has no incoming road. Road i−1 joins the previous marker to this one. With 3
            // existing roads, levelIndex 3 reuses roads[2], and levelIndex 4 creates a new road.
            if (levelIndex > 0)
            {
                // Init road
                if (allTutoWon || mli.isUnlocked)
                {
                    MapRoadItem road = null;
                    if (levelIndex <= maxRoad)
                    {
                        road = roads[levelIndex - 1];
                    }
                    else
                    {
                        GameObject roadObject = NGUITools.AddChild(roadsPanel, roadItemPrefab);
                        road = roadObject.GetComponent<MapRoadItem>();
                        roads.Add(road);
                    }

                    road.InitRoad(levels[levelIndex - 1].transform.localPosition, mli.transform.localPosition, oldAllTutoWon || mli.isUnlocked);
                }
                else
                {
                    // Only existing roads can be hidden. A road with no existing object is simply
                    // not created.
                    if (levelIndex <= maxRoad)
                        NGUITools.SetActive(roads[levelIndex - 1].gameObject, false);
                }
            }
            levelIndex++;
            // allTutoLockWon turns false only when the level is still closed after Init and was
            // already uncovered before it.
            if (!(allTutoWon || mli.isUnlocked))
            {
                if (!oldAllTutoWon)
                    allTutoLockWon = false;
            }
        }

        // On met la vanne au bon endroit
        if (level > unlockedLevel)
        {
            // Example: a saved level of 7 with 4 accessible levels moves the van to level 4. With
            // none accessible it uses level 1.
            level = Mathf.Max(1, unlockedLevel);
        }

        // A pending animation overrides the saved level, so the replay starts with the van already
        // in place.
        if (firstSpecialLevel >= 0)
        {
            level = firstSpecialLevel;
        }
        
        turtleVan.Reset();
        // Converts the level number to an index, relying on levels numbered consecutively from 1.
        // The move is immediate, so goingToItem stays −1 and no popup opens on arrival.
        FocusOnLevel(level-1, true);
        goingToItem = -1;
        isPlayingPawnVisible = false;
        // The replay of pending animations starts from Update once the manager is idle.
        shouldCheckLevelsAnim = true;
    }

    public override void QuitScreen(TurtlesLairManager.ETurtlesLairState destScreen)
    {
        goingToItem = -1;
        if (destScreen == TurtlesLairManager.ETurtlesLairState.Main)
        {
            // Only when leaving for Main, it squashes x to 0.001 over 0.9 × 0.4 = 0.36 s.
            // ArriveOnScreen restores the scale when coming back from Main.
            UITweener uit = TweenScale.Begin(gameObject, transitionDuration * 0.9f, new Vector3(0.001f, 1f, 1f));
            uit.method = UITweener.Method.EaseIn;
        }
    }

    public override void ArriveOnScreen(TurtlesLairManager.ETurtlesLairState formerScreen)
    {
        if (formerScreen == TurtlesLairManager.ETurtlesLairState.Main)
        {
            UITweener uit = TweenScale.Begin(gameObject, transitionDuration * 0.9f, new Vector3(1f, 1f, 1f));
            uit.method = UITweener.Method.EaseOut;
        }
    }

    public override bool DeactivateWhenGoingOnNewScreen(TurtlesLairManager.ETurtlesLairState newState) { return true; }

    public void OnBack()
    {
        // Back first closes any popup or special state by clearing the selection. Only on the
        // plain map does it leave the screen.
        if (currentlyShownLevel >= 0 || scrollState != EMapScrollState.Default)
        {
            currentlyShownLevel = -1;
            currentlyShownTutoLevel = 1;
            shouldOpenSurvival = false;
            shouldOpenTutos = false;
            inventory = new List<string>();
            UpdatePopUps();
        }
        else
        {
            TurtlesLairManager.instance.OnBackFromMap();
        }
    }

    /// <summary>
    /// Handles one pending map animation per call. GetMapAnimToPlay returns a 1-based level number
    /// and fills animState, or returns a negative number when nothing remains. If the van is
    /// already at that level, the animation is marked as seen and played. Otherwise the van is sent
    /// there first, and OnVanTravelFinished calls back here. OnLevelAnimEnded calls again after
    /// each animation, so the chain runs until the queue is empty.
    /// </summary>
    private void CheckLevelsAnims()
    {
        // Input is locked once at the start of a chain, not on each repeated call.
        if (!checkingLevelsAnim)
        {
            TurtlesLairManager.instance.LockScreenInteractions();
        }
        checkingLevelsAnim = true;

        MapLevelItem.ESpecialLevelItemState animState = MapLevelItem.ESpecialLevelItemState.None;
        int levelItemNumber = PlayerParameters.getInstance().GetMapAnimToPlay(ref animState);

        if (levelItemNumber >= 0)
        {
            // A number beyond the markers is marked as seen without any animation, and the chain
            // continues at once.
            if (levelItemNumber <= levels.Count)
            {
                // We need to check if we still need to moved the van...
                if (turtleVan.IsAlreadyHere(levelItemNumber-1))
                {
                    switch (animState)
                    {
                        case MapLevelItem.ESpecialLevelItemState.Unlocked:
                            PlayerParameters.getInstance().SawNewUnlockedLevel(levelItemNumber);
                            break;
                        case MapLevelItem.ESpecialLevelItemState.Won:
                            PlayerParameters.getInstance().SawNewWonLevel(levelItemNumber);
                            break;
                        case MapLevelItem.ESpecialLevelItemState.Perfect:
                            PlayerParameters.getInstance().SawNewPerfectLevel(levelItemNumber);
                            break;
                    }

                    if (animState == MapLevelItem.ESpecialLevelItemState.Won)
                    {
                        // A Won animation on level 6 or on the last round schedules the proposal
                        // for when the chain ends.
                        if (levelItemNumber == 6 || levelItemNumber == GameParameters.GetInstance().roundLists.Count)
                        {
                            shouldProposeFacebook = true;
                        }
                    }

                    // Converts the 1-based level number to a marker index.
                    levels[levelItemNumber - 1].PlayAnim(animState);
                }
                else
                {
                    // checkingLevelsAnim stays true, so the van's arrival comes back to this
                    // method instead of opening a popup.
                    FocusOnLevel(levelItemNumber-1);
                }
            }
            else
            {
                switch (animState)
                {
                    case MapLevelItem.ESpecialLevelItemState.Unlocked:
                        PlayerParameters.getInstance().SawNewUnlockedLevel(levelItemNumber);
                        break;
                    case MapLevelItem.ESpecialLevelItemState.Won:
                        PlayerParameters.getInstance().SawNewWonLevel(levelItemNumber);
                        break;
                    case MapLevelItem.ESpecialLevelItemState.Perfect:
                        PlayerParameters.getInstance().SawNewPerfectLevel(levelItemNumber);
                        break;
                }

                // Level completed but survival
                OnLevelAnimEnded();
            }
        }
        else
        {
            // The queue is empty. Input is unlocked, progress is saved and the end of the
            // animations is announced.
            TurtlesLairManager.instance.UnlockScreenInteractions();
            checkingLevelsAnim = false;
            PlayerParameters.getInstance().Save();

            GameEventManager.MapLevelsAnimsEnded();

            // Step events are sent only after tutorial round 1 was played. The level-1 step also
            // needs that round's reward.
            if (PlayerParameters.getInstance().HasTutoRoundBeenPlayed(1))
            {
                GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.MapMenuAfterTutorial1);
                if (PlayerParameters.getInstance().DidPlayerGetRoundReward(1))
                {
                    GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.MapMenuAfterLevel1);
                }
            }

            if (shouldProposeFacebook)
            {
                PlayerParameters.getInstance().FacebookOpportunity();
                shouldProposeFacebook = false;
            }
        }
    }

    public void OnLevelAnimEnded()
    {
        // Clearing the flag first makes the next CheckLevelsAnims call lock input again, or end
        // the chain if nothing is left.
        TurtlesLairManager.instance.UnlockScreenInteractions();
        checkingLevelsAnim = false;
        CheckLevelsAnims();
    }

    // Lancement du combat
    public void OnFight()
    {
        // Starts the game matching scrollState, then clears the shared selection.
        TurtlesLairManager.instance.LockScreenInteractions();

        if (scrollState == EMapScrollState.Level)
        {
            if (currentlyShownLevel == 1)
            {
                GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Level1Fight);
            }

            Dictionary<string, object> inventaire = new Dictionary<string, object>();
            foreach (string input in inventory)
            {
                inventaire.Add(input, 1);
            }
            MenuGamesManager.getInstance().LaunchNewGameStory(currentlyShownLevel, TurtlesLairManager.instance.currentCharacter, null);
        }
        else if (scrollState == EMapScrollState.Survival)
        {
            // continue last play
            string surv = PlayerParameters.getInstance().GetCurrentSurvivalGame();
            // A saved run resumes as it is. Its boosters were already taken from stock when
            // ConfirmBoosts stored them.
            if (!string.IsNullOrEmpty(surv))
            {
                MenuGame game = MenuGame.menuGameFromJson(surv);
                MenuGamesManager.getInstance().LaunchGame(game);
            }
            else
            {
                // In a new run each chosen booster counts 1 and is taken from stock. A duplicate
                // name in inventory makes Dictionary.Add throw.
                Dictionary<string, object> inventaire = new Dictionary<string, object>();
                foreach (string input in inventory)
                {
                    inventaire.Add(input, 1);
                    PlayerParameters.getInstance().AddItemAmount(input, -1);
                }
                MenuGamesManager.getInstance().LaunchNewGameSurvival(TurtlesLairManager.instance.currentCharacter, inventaire);
            }
        }
        else if (scrollState == EMapScrollState.Tuto)
        {
            // The step event follows the round to play, not the round shown. Rounds outside 1–4
            // send nothing.
            int ftueStep = PlayerParameters.getInstance().GetTutoRoundToPlay();
            switch (ftueStep)
            {
                case 1:
                    GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial1Fight);
                    break;
                case 2:
                    GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial2Fight);
                    break;
                case 3:
                    GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial3Fight);
                    break;
                case 4:
                    GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial4Fight);
                    break;
            }
			// Any shown round of 1 or below launches round 1.
			if (currentlyShownTutoLevel <= 1)
			{
				MenuGamesManager.getInstance().LaunchNewGameTuto(TurtlesLairManager.instance.currentCharacter, 1);
			}
			else
			{
				MenuGamesManager.getInstance().LaunchNewGameTuto(TurtlesLairManager.instance.currentCharacter, currentlyShownTutoLevel);
			}
        }

        // Clears the selection so the map opens plainly next time.
        currentlyShownTutoLevel = 1;
        currentlyShownLevel = -1;
        shouldOpenSurvival = false;
        shouldOpenTutos = false;
        inventory = new List<string>();
    }

    #region Player Character Activation

    /// <summary>
    /// Turns the pawn on and schedules FinishPlayingPawnInitialization, which queues the attack
    /// animation. The camera starts one transition width to the right of its rest position and
    /// tweens back in 0.2 s.
    /// </summary>
    public void ShowPlayingCharacter()
    {
        if (!isPlayingPawnVisible)
        {
            NGUITools.SetActive(TurtlesLairManager.instance.playingPawn, true);
            shouldFinishPlayingPawnInitialization = true;
            
            TurtlesLairManager.instance.playingPawnCamera.transform.localPosition = new Vector3(TurtlesLairManager.playingPawnCameraTransitionScale * AdaptableUIElement.screenWidth, 0f, 0f) + playingPawnCameraPosition;
            TweenPosition.Begin(TurtlesLairManager.instance.playingPawnCamera, 0.2f, playingPawnCameraPosition);
            isPlayingPawnVisible = true;

            if (!shouldFinishPlayingPawnInitialization)
                shouldLaunchAnim = 2;
        }
    }

    /// <summary>
    /// immediate turns the pawn object off at once. When the pawn is visible, the pawn also returns
    /// to idle and the camera slides off to the left. A displayed pawn must exist whenever it is
    /// marked visible.
    /// </summary>
    public void HidePlayingCharacter(bool immediate = false)
    {
        if (immediate)
            NGUITools.SetActive(TurtlesLairManager.instance.playingPawn, false);

        if (isPlayingPawnVisible)
        {
            pawnController = TurtlesLairManager.instance.currentDisplayedPawn.GetComponent<PawnMenuController>();
            PawnMenuAnimController pawnAnimController = pawnController.GetComponent<PawnMenuAnimController>();
            pawnAnimController.PlayIdleAnim();
            
            Vector3 dest = new Vector3(-TurtlesLairManager.playingPawnCameraTransitionScale * AdaptableUIElement.screenWidth, 0f, 0f) + playingPawnCameraPosition;
            TweenPosition.Begin(TurtlesLairManager.instance.playingPawnCamera, 0.2f, dest);
            isPlayingPawnVisible = false;
        }
    }

    /// <summary>
    /// Resets the pawn's position, applies the character-selection X tilt and the map scale,
    /// requests the saved skin, and marks loading as done. If the pawn is not meant to show, the
    /// pawn is turned off and the camera re-enabled, ready for ShowPlayingCharacter. Otherwise an
    /// attack plays after the two-frame delay.
    /// </summary>
    private void FinishPlayingPawnInitialization()
    {
        pawnController = TurtlesLairManager.instance.currentDisplayedPawn.GetComponent<PawnMenuController>();
        PawnMenuAnimController pawnAnimController = pawnController.GetComponent<PawnMenuAnimController>();
        pawnAnimController.menuScene = this;
        pawnAnimController.useIdleMenu = true;

        string characterToLoad = TurtlesLairManager.instance.currentCharacter;

        TurtlesLairManager.instance.playingPawn.transform.localPosition = new Vector3(0f, 0f, 0f);
        TurtlesLairManager.instance.currentDisplayedPawn.transform.localPosition = new Vector3(0f, 0f, 0f);
        TurtlesLairManager.instance.currentDisplayedPawn.transform.localRotation = Quaternion.Euler(new Vector3(CharacterSelection3D.pawnXRotation, 0, 0));
        TurtlesLairManager.instance.currentDisplayedPawn.transform.localScale = Vector3.one * GetFinalPawnScale();

        GameEventManager.SkinChangeRequest(pawnController.gameObject, PlayerParameters.getInstance().GetCurrentSkinForCharacter(characterToLoad));

        shouldFinishPlayingPawnInitialization = false;
        didLoadPlayingPawn = true;

        if (!isPlayingPawnVisible)
        {
            NGUITools.SetActive(TurtlesLairManager.instance.playingPawn, false);
            NGUITools.SetActive(TurtlesLairManager.instance.playingPawnCamera, true);
        }
        else
        {
            shouldLaunchAnim = 2;
        }
    }

	public override void OnCancelledCharacterSelection()
	{
		// The pawn replays an attack two frames after returning from character selection.
		shouldLaunchAnim = 2;
	}

	/// <summary>
	/// The same slide-in as ShowPlayingCharacter, but it neither activates the pawn nor schedules
	/// its setup.
	/// </summary>
	public void PlacePawnCamera()
	{
		TurtlesLairManager.instance.playingPawnCamera.transform.localPosition = new Vector3(TurtlesLairManager.playingPawnCameraTransitionScale * AdaptableUIElement.screenWidth, 0f, 0f) + playingPawnCameraPosition;
		TweenPosition.Begin(TurtlesLairManager.instance.playingPawnCamera, 0.2f, playingPawnCameraPosition);
		isPlayingPawnVisible = true;
	}

	/// <summary>
	/// Waits one frame, then schedules a fresh load in Update and destroys the old pawn. The info
	/// popup is told that the character changed.
	/// </summary>
	public override IEnumerator OnNewCharacterChosen()
	{
		yield return null;

		shouldLoadPlayingPawn = true;
		didLoadPlayingPawn = false;
		shouldFinishPlayingPawnInitialization = false;

		if (TurtlesLairManager.instance.currentDisplayedPawn != null)
		{
			NGUITools.Destroy(TurtlesLairManager.instance.currentDisplayedPawn);
			MenuManager.getInstance().ResetMeshAnimEvent();
		}

        infoPopUp.OnCharacterChanged();
	}
	#endregion

    // On clique sur le point d'un niveau
    public void OnLevelTapped(int itemNumber)
    {
        // Tapping the level already shown does nothing. Otherwise the van moves, and its arrival
        // opens the popup through OnVanTravelFinished.
        if (currentlyShownLevel != levels[itemNumber].level)
        {
            currentlyShownLevel = levels[itemNumber].level;
            FocusOnLevel(itemNumber);
        }
    }

    #region Buttons
    
    public override void OnScrollMenuItemTapped(object tappedObject)
    {
        // The type of tappedObject depends on scrollState. It is an EMapScrollViewButtonType in
        // these four states and a lair state in Default. Taps in BoosterSelection are ignored.
        if (scrollState == EMapScrollState.Level || scrollState == EMapScrollState.LevelLocked || scrollState == EMapScrollState.Survival || scrollState == EMapScrollState.Tuto)
        {
            EMapScrollViewButtonType elt = (EMapScrollViewButtonType)tappedObject;
            if (elt == EMapScrollViewButtonType.Fight)
            {
                OnFight();
            }
            else if (elt == EMapScrollViewButtonType.ChangeTurtle)
            {
                TurtlesLairManager.instance.OpenCharacterSelection();
            }
            else if (elt == EMapScrollViewButtonType.Rankings)
            {
                infoPopUp.ToggleInfoRankings();
                TurtlesLairManager.instance.scrollMenu.UpdateInfoRankingButton(LevelInfoPopUp.onRankings);
            }
            else if (scrollState == EMapScrollState.Survival)
            {
                // The remaining survival buttons, PreviousLevel and NextLevel, ask for deletion
                // confirmation. The handler removes itself when the popup closes, so it runs once.
                PopUpMainPanel.OnPopUpClosed += HandleDeleteSurvivalPopUpChoice;
                MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.DeleteSurvivalConfirmation);
            }
            else if (scrollState == EMapScrollState.Tuto)
            {
                if (elt == EMapScrollViewButtonType.NextLevel)
                {
                    currentlyShownTutoLevel++;
					// Wraps past the last unlocked round. With a maximum of 3, round 3 becomes 4 %
					// 4 = 0 and then 1, so Next cycles 1, 2, 3, 1.
					currentlyShownTutoLevel %= PlayerParameters.getInstance().GetMaxUnlockedTutoRound()+1;
					if (currentlyShownTutoLevel == 0)
						currentlyShownTutoLevel++;
                }
                else
                {
                    // Previous from round 1 wraps to the highest unlocked round.
                    currentlyShownTutoLevel--;
                    if (currentlyShownTutoLevel < 1)
                        currentlyShownTutoLevel = PlayerParameters.getInstance().GetMaxUnlockedTutoRound();
                }
                TurtlesLairManager.instance.scrollMenu.UpdateCurrentItem();
                UpdatePopUps();
            }
            else
            {
                // Index of the shown level, or −1 if no marker has it. Next then goes to 0, and
                // Previous searches from the end.
                int itemNumber = -1;
                for (int i = 0; i < levels.Count; i++)
                {
                    if(levels[i].level == currentlyShownLevel)
                    {
                        itemNumber = i;
                        break;
                    }
                }

                if (elt == EMapScrollViewButtonType.NextLevel)
                {
                    // Next wraps to index 0 at the end or at the first locked marker.
                    itemNumber++;
                    if(itemNumber >= levels.Count || !levels[itemNumber].isUnlocked)
                        itemNumber = 0;
                }
                else
                {
                    // Previous from index 0 jumps to the last unlocked marker. The search stops at
                    // 1, so if only index 0 is unlocked it lands on 0.
                    itemNumber--;
                    if (itemNumber < 0)
                    {
                        int i;
                        for (i = levels.Count-1; i > 0; i--)
                        {
                            if (levels[i].isUnlocked)
                                break;
                        }
                        itemNumber = i;
                    }
                }

                if (itemNumber >= 0)
                {
                    currentlyShownLevel = levels[itemNumber].level;
                    UpdatePopUps();
                    FocusOnLevel(itemNumber);
                    TurtlesLairManager.instance.scrollMenu.UpdateCurrentItem();
                }
            }
        }
        else if (scrollState == EMapScrollState.Default)
        {
            // In Default the tapped object is a lair state. Survival and tutorials open here, and
            // any other state is navigated to.
            TurtlesLairManager.ETurtlesLairState elt = (TurtlesLairManager.ETurtlesLairState)tappedObject;

            if (elt == TurtlesLairManager.ETurtlesLairState.Survival)
            {
                OnSurvival();
            }
            else if (elt == TurtlesLairManager.ETurtlesLairState.Tutorials)
            {
                int tutoLevel = PlayerParameters.getInstance().GetTutoRoundToPlay();
                // When no round is left to play, the round shown before is kept.
                currentlyShownTutoLevel = tutoLevel > 0 ? tutoLevel : currentlyShownTutoLevel;
                shouldOpenTutos = true;
                if (tutoLevel == 1)
                {
                    GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.FrontendTuto1TapSplinter);
                }
                else if (tutoLevel == 2)
                {
                    GameEventManager.FTUECompleteStep(KontagentManager.FTUESteps.Tutorial2Opening);
                }
                UpdatePopUps();
            }
            else
            {
                TurtlesLairManager.instance.GoTo(elt);
            }
        }
    }

    private void HandleDeleteSurvivalPopUpChoice(PopUpMainPanel.EPopUpButtonType button)
    {
        // Clears the stored run and the chosen boosters. shouldOpenSurvival stays set, so
        // UpdatePopUps reopens a fresh survival info.
        PopUpMainPanel.OnPopUpClosed -= HandleDeleteSurvivalPopUpChoice;
        if (button == PopUpMainPanel.EPopUpButtonType.Yes)
        {
            PlayerParameters.getInstance().DeleteCurrentSurvivalGame();
            PlayerParameters.getInstance().Save();
            inventory = new List<string>();
            TurtlesLairManager.instance.scrollMenu.UpdateCurrentItem();
            isPlayingPawnVisible = false;
            UpdatePopUps();
        }
    }

    public void OnSurvival()
    {
        // If survival is locked, only an information popup keyed "survival" opens. Otherwise
        // survival info opens and the boosters of a saved run are loaded into inventory.
        if (PlayerParameters.getInstance().ShouldSurvivalBeUnlocked())
        {
            shouldOpenSurvival = true;
            string surv = PlayerParameters.getInstance().GetCurrentSurvivalGame();
            if (!string.IsNullOrEmpty(surv))
            {
                MenuGame game = MenuGame.menuGameFromJson(surv);
                if (game.inventory != null)
                {
                    foreach (KeyValuePair<string, object> kvp in game.inventory)
                    {
                        // Counts may arrive boxed as int or long, so both are checked. Only
                        // positive counts are kept, and any other type is skipped.
                        if ((kvp.Value.GetType() == typeof(int) && (int)kvp.Value > 0) || (kvp.Value.GetType() == typeof(long) && (int)(long)kvp.Value > 0))
                        {
                            inventory.Add(kvp.Key);
                        }
                    }
                }
            }
            UpdatePopUps();
        }
        else
        {
            PopUpMainPanel.informationKey = "survival";
            MenuManager.getInstance().OpenPopUp(PopUpMainPanel.EPopUpType.Information);
        }
    }

    private void UpdatePopUps()
    {
        // Maps the selection to one popup and a scrollState. The priority is survival, then
        // tutorials, then the shown level, and otherwise the plain map.
        EMapScrollState previousState = scrollState;
        if (shouldOpenSurvival)
        {
            NGUITools.SetActive(infoPopUp.gameObject, true);
            thresholdExplanationPopUp.Close();
            lockedPopUp.Close();
            infoPopUp.LaunchSurvivalInfo();
            scrollState = EMapScrollState.Survival;
        }
        else if (shouldOpenTutos)
        {
            NGUITools.SetActive(infoPopUp.gameObject, true);
            thresholdExplanationPopUp.Close();
            lockedPopUp.Close();
            infoPopUp.LaunchTutoInfo();
            scrollState = EMapScrollState.Tuto;
        }
        else if (currentlyShownLevel >= 0)
        {
            // A level is reachable when its marker is unlocked, when it is 1 or below, or when the
            // previous level's best score reaches that round's bronze score.
            bool isLevelReachable = false;

            foreach (MapLevelItem mli in levels)
            {
                if (mli.level == currentlyShownLevel)
                {
                    if (mli.isUnlocked)
                    {
                        isLevelReachable = true;
                    }
                    break;
                }
            }

            if (currentlyShownLevel <= 1)
            {
                isLevelReachable = true;
            }
            else if (PlayerParameters.getInstance().getBestScoreStoryForFloor(currentlyShownLevel - 1) >= GameParameters.GetInstance().roundLists[currentlyShownLevel - 2].bronzeScore)
            {
                isLevelReachable = true;
            }

			bool allLevelsUnlocked = PlayerParameters.getInstance().AreAllLevelsUnlocked();

            // A reachable level still needs its threshold tutorial played and enough thumbs. When
            // all levels are unlocked, both checks are skipped.
            if (isLevelReachable || allLevelsUnlocked)
            {
                RoundInfo ri = GameParameters.GetInstance().roundLists[currentlyShownLevel - 1];
                int expectedThreshold = ri.thresholdThumbs;
                // The thumbs count is the x component of GetThumbsAmount.
                int currentThumbs = (int)PlayerParameters.getInstance().GetThumbsAmount().x;

				if (!PlayerParameters.getInstance().HasTutoRoundBeenPlayed(ri.thresholdStoryOrTuto) && !allLevelsUnlocked)
				{
                    HidePlayingCharacter();
					infoPopUp.Close(false);
					NGUITools.SetActive(thresholdExplanationPopUp.gameObject, true);
					lockedPopUp.Close();
					thresholdExplanationPopUp.UpdateTutoThresholdLabel(ri.thresholdStoryOrTuto, currentlyShownLevel);
					scrollState = EMapScrollState.LevelLocked;
				}
				else if(currentThumbs >= expectedThreshold || allLevelsUnlocked)
                {
                    NGUITools.SetActive(infoPopUp.gameObject, true);
					thresholdExplanationPopUp.Close();
                    lockedPopUp.Close();
                    infoPopUp.LaunchLevelInfo(currentlyShownLevel);
                    scrollState = EMapScrollState.Level;
                }
				else
				{
                    HidePlayingCharacter();
                    infoPopUp.Close(false);
                    NGUITools.SetActive(thresholdExplanationPopUp.gameObject, true);
					lockedPopUp.Close();
					thresholdExplanationPopUp.UpdateThumbsCountLabel(currentThumbs, expectedThreshold, currentlyShownLevel);
					scrollState = EMapScrollState.LevelLocked;
				}
            }
            else
            {
                // The level is unreachable, so the locked popup names it.
                HidePlayingCharacter();
                infoPopUp.Close(false);
				thresholdExplanationPopUp.Close();
                NGUITools.SetActive(lockedPopUp.gameObject, true);
                lockedPopUp.UpdateLevel(currentlyShownLevel);
                scrollState = EMapScrollState.LevelLocked;
            }
        }
        else
        {
            HidePlayingCharacter();
            infoPopUp.Close(false);
			thresholdExplanationPopUp.Close();
            lockedPopUp.Close();
            scrollState = EMapScrollState.Default;
        }

        if (scrollState != previousState)
        {
            // Switching between Level and LevelLocked only refreshes the current scroll item. Any
            // other transition rebuilds the scroll menu.
            if(!( (scrollState == EMapScrollState.Level || scrollState == EMapScrollState.LevelLocked) && (previousState == EMapScrollState.Level || previousState == EMapScrollState.LevelLocked)))
            {
                TurtlesLairManager.instance.UpdateScrollMenu();
            }
            else
            {
                TurtlesLairManager.instance.scrollMenu.UpdateCurrentItem();
            }

            if (scrollState == EMapScrollState.Default)
            {
                ShowMapSprites(true);

                // Closing the level popup while the van is still moving marks the coming arrival
                // to be ignored.
                if (previousState == EMapScrollState.Level && turtleVan.IsMoving())
                {
                    skipLevelInput = true;
                }
            }
            else if (previousState == EMapScrollState.Default)
            {
                ShowMapSprites(false);
            }

            if (OnMapScrollMenuChanged != null)
                OnMapScrollMenuChanged();
        }

        // The money shortcut is offered only on the plain map.
        GameEventManager.TurtlesLairMoneyShortcutNewAvailableStatus(scrollState == EMapScrollState.Default);

        // Reports busy for one transition after every popup change.
        busyTimer = transitionDuration;
    }

    private void ShowMapSprites(bool show)
    {
        foreach (UISprite us in mapSpritesObject.GetComponentsInChildren<UISprite>())
        {
            // Every sprite fades to opaque or transparent over 0.2 s. The sprites stay active.
            TweenAlpha.Begin(us.gameObject, 0.2f, show ? 1 : 0);
        }
    }

    public void ShowBoosts()
    {
        // Rebuilds the scroll menu only on entering booster selection.
        if (scrollState != EMapScrollState.BoosterSelection)
        {
            scrollState = EMapScrollState.BoosterSelection;
            TurtlesLairManager.instance.UpdateScrollMenu();
        }
    }

    public void ConfirmBoosts()
    {
        // For a saved survival run, the boosters already committed to it go back to stock, then
        // the newly checked ones are taken and stored in the saved game. Example: a run holding A,
        // now choosing B, gives A +1 and B −1. In other states the choice waits in inventory until
        // OnFight.
        inventory = TurtlesLairManager.instance.scrollMenu.GetCheckedItemsNames();
        if (shouldOpenSurvival && !string.IsNullOrEmpty(PlayerParameters.getInstance().GetCurrentSurvivalGame()))
        {
            MenuGame game = MenuGame.menuGameFromJson(PlayerParameters.getInstance().GetCurrentSurvivalGame());
            if (game.inventory != null)
            {
                foreach (KeyValuePair<string, object> kvp in game.inventory)
                {
                    PlayerParameters.getInstance().AddItemAmount(kvp.Key, 1);
                }
            }
            Dictionary<string, object> inventaire = new Dictionary<string, object>();
            foreach (string input in inventory)
            {
                inventaire.Add(input, 1);
                PlayerParameters.getInstance().AddItemAmount(input, -1);
            }
            game.inventory = inventaire;
            PlayerParameters.getInstance().SaveCurrentSurvivalGame(game);
            PlayerParameters.getInstance().Save();
        }
        UpdatePopUps();
    }

    #endregion

    #region Focus And Movement

    /// <summary>
    /// If the van accepts the move, the map springs to center the target marker within the spring
    /// limits. An immediate move uses a very high strength so it snaps. If the van is already
    /// there, the arrival handler runs at once.
    /// </summary>
    private void FocusOnLevel(int itemNumber = -1, bool immediate = false)
    {
        if (turtleVan.GoTo(itemNumber, immediate))
        {
            goingToItem = immediate ? -1 : itemNumber;
            // Negating the marker position centers it. Example: a marker at x 900 with maxXSpring
            // 876 gives max(−876, min(876, −900)) = −876.
            Vector3 target = -levels[itemNumber].transform.localPosition;
            target.z = 5;
            target.x = Mathf.Max(-maxXSpring, Mathf.Min(maxXSpring, target.x));
            target.y = Mathf.Max(-maxYSpring, Mathf.Min(maxYSpring, target.y));
            int strength = immediate ? 1000000 : 15;
            SpringPanel.Begin(draggableMap, target, strength);
        }
        else if (turtleVan.IsAlreadyHere(itemNumber))
        {
            goingToItem = immediate ? -1 : itemNumber;
            OnVanTravelFinished();
        }
    }

    public void OnVanTravelFinished()
    {
        // Read before goingToItem is cleared, so the replay can save the level it arrived at.
        int actualLevel = (goingToItem >= 0 ? levels[goingToItem].level : -1);

        if (goingToItem >= 0)
        {
            // Arrival opens the level popup only outside the animation replay and when no skip was
            // requested.
            if (!checkingLevelsAnim && !skipLevelInput)
            {
                currentlyShownLevel = levels[goingToItem].level;
                UpdatePopUps();
            }
        }

        goingToItem = -1;
        skipLevelInput = false;

        // During the replay, the arrived level becomes the saved story level and the chain
        // resumes.
        if (checkingLevelsAnim)
        {
            if (actualLevel > 0)
            {
                PlayerParameters.getInstance().SetCurrentStoryLevel(actualLevel);
                PlayerParameters.getInstance().Save();
            }
            CheckLevelsAnims();
        }
    }

    public Vector3 GetItemPosition(int itemNumber)
    {
        Vector3 res = levels[itemNumber].transform.localPosition;
        // z is flattened to 0 so callers get a position in the map plane.
        res.z = 0;
        return res;
    }

    public GameObject GetFirstLevelItem()
    {
        // Null when Initialize has not run yet or there are no markers.
        if (levels != null && levels.Count > 0)
            return levels[0].gameObject;
        
        return null;
    }

    #endregion
    
    public override bool IsIdle()
    {
        // Idle once busyTimer has dropped below zero after the last popup change.
        return busyTimer < 0;
    }

    public void OnNothing()
    {
        // Replaces three static colors on SOLRALIOButtonLabelColor with magenta, yellow and cyan.
        SOLRALIOButtonLabelColor.gradientTopColor = new Color(1f, 0, 1f);
        SOLRALIOButtonLabelColor.gradientBottomColor = new Color(1f, 1f, 0);
        SOLRALIOButtonLabelColor.lightGreenColor = Color.cyan;
    }

    /// <summary>
    /// Returning to idle after an attack needs no action on the map.
    /// </summary>
    public override void OnIdleAfterAttackEnd(PawnMenuAnimController mac, Pawn.PawnState currentState)
    {
        // Nothing to do
    }
}
