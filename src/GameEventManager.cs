/*
 * Acts as a global publish and subscribe hub: gameplay, menu, audio, store and platform code
 * announce moments through static call methods, and any number of listeners attach handlers to the
 * matching static events without holding references to one another. The delegate types fix each
 * event's argument list, the events hold the subscriber lists, and each call method checks its
 * event for subscribers before invoking it, so raising with no listeners does nothing. Everything
 * is static, so the subscriber lists are shared by all scenes and change only when handlers add or
 * remove themselves. Handlers run synchronously on the raising thread, in the order they
 * subscribed, before the call method returns.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// As a static class it cannot be instantiated or placed on a GameObject, so it needs no scene
/// setup. Outside code can only add handlers with += or remove them with -=, because C# lets only
/// the declaring class invoke an event. Any code that wants to raise a notification must therefore
/// go through one of the call methods below.
/// </summary>
public static class GameEventManager
{
    #region Delegates
    /// <summary>
    /// This parameterless signature is shared by most of the events. Listeners learn only that the
    /// moment happened and must read any state they need from elsewhere.
    /// </summary>
    public delegate void GameEvent();
    public delegate void ChallengeEvent(Challenge challenge);
    /// <summary>
    /// The step value is forwarded unchanged by FTUECompleteStep. The set of possible steps comes
    /// from the enum this delegate refers to.
    /// </summary>
    public delegate void FTUEStepEvent(KontagentManager.FTUESteps FTUEStep);
    public delegate void PawnEvent(Pawn pawn);
    /// <summary>
    /// Carries a Hitable rather than a Pawn, so handlers receive whatever hit target raised the
    /// event and must cast it themselves if they need pawn members.
    /// </summary>
    public delegate void HitableEvent(Hitable hitable);
    public delegate void GUIEvent(GUIManager.MenuState state);
    public delegate void AttackTypeEvent(Pawn.AttackType attackType);
    /// <summary>
    /// Passes a ScoreElements object as the single argument. LastScoreChanged forwards its argument
    /// as is.
    /// </summary>
    public delegate void ScoreElementsEvent(ScoreElements scoreElements);
    public delegate void GameObjectEvent(GameObject gameObject);
    /// <summary>
    /// The float is the horizontal limit given by GoOutScreen and GoInScreen; it is forwarded
    /// without any change or range check.
    /// </summary>
    public delegate void GameObjectFloatEvent(GameObject gameObject, float floatValue);
    public delegate void GameObjectPairEvent(GameObject gameObject1, GameObject gameObject2);
    /// <summary>
    /// Argument order is instigator first, then target. Every pair event below passes them in that
    /// order.
    /// </summary>
    public delegate void HitablePairEvent(Hitable instigator, Hitable target);
    public delegate void HitablePawnEvent(Hitable hitable, Pawn pawn);
    /// <summary>
    /// Carries seven arguments in this order: the attacker, the one hit, whether this is the last
    /// trigger of its sequence, whether the attack was charged, the animation event data, the
    /// damage and whether the hit was critical. A handler must match this parameter list exactly,
    /// or it will not compile as a subscriber.
    /// </summary>
    public delegate void HitableHitableIntBoolIntEvent(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical);
    public delegate void IntEvent(int intValue);
    public delegate void IntIntEvent(int intValue1, int intValue2);
    /// <summary>
    /// Uses long so that score values can exceed the int maximum of 2,147,483,647 without wrapping
    /// around.
    /// </summary>
    public delegate void Int64Event(long intValue);
    /// <summary>
    /// Pairs a long score with an int. The floor setters below pass the score first and the floor
    /// second.
    /// </summary>
    public delegate void Int64IntEvent(long intValue1, int intValue2);
    public delegate void AttackInputBoolIntEvent(Pawn.AttackInput attackInput, bool isCharged, int damage);
    public delegate void PawnAnimationEventInfoEvent(Pawn pawn, AnimationEventInfo animationEventInfo);
    /// <summary>
    /// PawnIntEvent and PawnIntIntEvent carry a pawn and one or two plain ints. Their meaning is
    /// set only by the caller, since the reward methods forward them untouched.
    /// </summary>
    public delegate void PawnIntEvent(Pawn pawn, int value1);
    public delegate void PawnIntIntEvent(Pawn pawn, int value1, int value2);
    /// <summary>
    /// Sends both the previous and the new state, so a handler can react to a specific transition
    /// without storing the old state itself.
    /// </summary>
    public delegate void PawnPawnStatePawnStateEvent(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState);
    public delegate void SuperMoveStateEvent(FightManager.SuperMoveState newSuperMoveState);
    public delegate void StringEvent(string parameter);
    public delegate void GameObjectStringEvent(GameObject go, string string2);
    public delegate void PawnMenuAnimControllerEvent(PawnMenuAnimController controller);
    public delegate void GameObjectAnimationEventInfoEvent(GameObject gameObject, AnimationEventInfo aei);
    /// <summary>
    /// Pairs an audio category with a float ratio. AudioVolumeChange forwards the ratio without
    /// clamping it.
    /// </summary>
    public delegate void AudioVolumeChangeEvent(VolumeSetter.AudioType audioType, float volumeRatio);
    public delegate void BoosterTypeEvent(BoostersManager.BoosterType boosterType);
    public delegate void ShopTypeStringEvent(MenuManager.EShopType shopType, string item);
    /// <summary>
    /// The list is handed over by reference, so every handler of the event sees the same list
    /// instance.
    /// </summary>
    public delegate void IntListStringEvent(int intValue, List<string> listStringValue);
    public delegate void MusicEvent(SoundManager.MusicType musicType, string prefabName);
    /// <summary>
    /// Vector3 is a struct, so each handler gets its own copy of the point and cannot change the
    /// caller's value.
    /// </summary>
    public delegate void IntVectorEvent(int index, Vector3 point);
    public delegate void FloatEvent(float floatArg);
    public delegate void BoolEvent(bool boolParam);
    public delegate void HitableTouchEvent(Hitable hitable, TouchInput touchInput);
    /// <summary>
    /// Delivers a whole list in one call, so a listener receives all loaded achievements together
    /// rather than one call per item.
    /// </summary>
    public delegate void ListGPGSAchievement(List<GPGSAchievement> achievementGPList);
    public delegate void ListLeaderboardScore(List<LeaderboardScore> leaderboardScores);
    public delegate void QTEGameEvent(QTEEvent.EQTEEventType eventType);
    public delegate void TurtlesLairStateEvent(TurtlesLairManager.ETurtlesLairState lairState);
    public delegate void TurtleNameEvent(PawnPlayer.TurtleName turtleName);
    /// <summary>
    /// Carries the request kind, a success flag and the bundle together, so one handler can tell
    /// which request finished and whether it worked.
    /// </summary>
    public delegate void AssetBundleEvent(AssetBundleManager.RequestAssetBundleType requestType, bool success, AssetBundle assetBundle);
    public delegate void MenuGameEvent(MenuGame game);
    /// <summary>
    /// Passes a name together with its new lock status. SkinStatucChanged forwards both unchanged.
    /// </summary>
    public delegate void StringStatusLocked(string name, PlayerParameters.EStatusLocked newStatus);
    public delegate void TutoAudioEvent(TutoAudioController.TutoAudioEvent tutoAudioEvent);
    /// <summary>
    /// Passes one pawn and two separate lists. HitFrontAndBack forwards the caller's instances
    /// without copying them.
    /// </summary>
    public delegate void PawnListPawnListPawnEvent(Pawn pawn, List<Pawn> list1, List<Pawn> list2);
    /// <summary>
    /// The second parameter is a Pawn.AttackInput. PawnTagActionChange passes it through unchanged.
    /// </summary>
    public delegate void HitableIntEvent(Hitable hitable, Pawn.AttackInput attackInput);
    public delegate void PlayerCharacterEvent(PlayerCharacter playerCharacter);
    /// <summary>
    /// The two strings and the int are forwarded by VirtualGoodSale in the order item name, item
    /// category, cost.
    /// </summary>
    public delegate void StringStringIntEvent(string s1, string s2, int i);
    #endregion

    #region Events
    /// <summary>
    /// Each event starts with no subscribers, so its field is null until the first += and becomes
    /// null again once the last handler is removed. The call methods test for this null because
    /// invoking a null delegate throws NullReferenceException.
    /// </summary>
    public static event GameEvent OnGameStart;
    public static event GameEvent OnGameLose;
    public static event GameEvent OnGameWin;
    public static event GameEvent OnGameEnd;
    public static event GameEvent OnGameRestart;
    public static event GameEvent OnGameQuit;
    public static event GameEvent OnGameParametersReady;
    public static event GameEvent OnGameAudioReady;
    public static event GameEvent OnMenuTutoAudioReady;
    public static event GameEvent OnPawnsInstantiated;
    /// <summary>
    /// Fires before a scene load begins. Since it takes no arguments, listeners are not told which
    /// scene is coming.
    /// </summary>
    public static event GameEvent OnChangeScene;
    public static event GameEvent OnSuperAvailable;
    public static event GameEvent OnSuperNotAvailable;
    public static event GameEvent OnPowerMoveBought;
    public static event GameEvent OnAssignedMovesPanelOpened;
    public static event GameEvent OnPowerMoveEquipped;
    public static event GameEvent OnMoneyLabelReadyForUpdate;
    public static event GameEvent OnBoostPlayhavenRewardGiven;
    public static event GameEvent OnEnemyTouchedDuringSuperInput;
    public static event GameEvent OnBombCountered;
    public static event GameEvent OnPreventJumpByLaunch;
    public static event GameEvent OnShowAchievements;
    public static event GameEvent OnShowLeaderboards;
    public static event GameEvent OnResetAchievements;
    public static event GameEvent OnSaveAttack;
    public static event GameEvent OnSaveCharacter;
    public static event GameEvent OnTrophyUnlocked;
    public static event GameEvent OnInteractiveWelcomeElementEarned;
    public static event GameEvent OnVariableMotionStart;
    public static event GameEvent OnVariableMotionEnd;
    public static event GameEvent OnBossEscape;
    public static event GameEvent OnGameReadyToStart;
    public static event GameEvent OnGameOverSceneReady;
    public static event GameEvent OnTutoFreezeGame;
    public static event GameEvent OnTutoUnfreezeGame;
    public static event GameEvent OnTriggerHasPropulseEffect;
    public static event GameEvent OnFrontendScreenIsReady;
    public static event GameEvent OnArrivedInNewTurtlesLairState;
    public static event GameEvent OnQTESucess;
    public static event GameEvent OnAchievementTest;
    public static event GameEvent OnLeaderboardTest;
    public static event GameEvent OnAuthenticateAndroidGameService;
    public static event GameEvent OnSignOutGPGS;
    public static event GameEvent OnTeamComboBegin;
    public static event GameEvent OnTeamComboReadyToLaunchAnim;
    public static event GameEvent OnTeamComboEndAnimEnded;
    public static event GameEvent OnCutSceneStarted;
    public static event GameEvent OnQTEInteraction;
    public static event GameEvent OnPlayerDidInteract;
    public static event GameEvent OnMoreNickClick;
    public static event GameEvent OnMovie;
    public static event GameEvent OnMenuStart;
    public static event GameEvent OnPlayHavenRewardTest;
    public static event GameEvent OnPlayHavenVirtualGoodPromotionTest;
    public static event GameEvent OnLandsOnTitleScreenAfterLaunch;
    public static event GameEvent OnTurtlePowerSplashStart;
    public static event GameEvent OnMapLevelsAnimsEnded;
    public static event GameEvent OnThumbWon;
    public static event GameEvent OnStoryChallengeWon;
    public static event GameEvent OnStoryLevelWon;
    public static event GameEvent OnPerfectFlowLost;
    public static event GameEvent OnAudioAssetBundleUnloadRequest;
    public static event GameEvent OnStartGamePlayMusic;
    public static event GameEvent OnLaunchDialog;
    public static event GameEvent OnStoryDialogScreenEnd;
    public static event GameEvent OnStoryDialogReady;
    public static event GameEvent OnAutoWin;
    public static event GameEvent OnHUDButtonPress;
    public static event GameEvent OnHUDButtonRelease;
    public static event GameEvent OnGUIStartScreenLaunched;
    public static event GameEvent OnNewPlayerProfileVersion;
    public static event GameEvent OnPlayerBaseDamagesMultiplierChange;
    /// <summary>
    /// This is the only event that carries a menu state. GUIStateChanged forwards the state it is
    /// given.
    /// </summary>
    public static event GUIEvent OnGUIStateChanged;
    public static event PawnEvent OnPawnSpawned;
    public static event PawnEvent OnPawnDestroyed;
    public static event PawnEvent OnAttackStateStart;
    public static event PawnEvent OnAttackStateEnd;
    public static event PawnEvent OnPawnDead;
    public static event PawnEvent OnSpawnEnemy;
    public static event PawnEvent OnPawnTagSet;
    public static event PawnEvent OnPawnTagUnset;
    public static event PawnEvent OnAttackAnimEnd;
    public static event PawnEvent OnPawnDizzyStart;
    public static event PawnEvent OnPawnDizzyEnd;
    public static event PawnEvent OnAttackChargeEnd;
    public static event PawnEvent OnAttackChargeReleased;
    public static event PawnEvent OnAnimHitTrigger;
    public static event PawnEvent OnThrowGround;
    public static event PawnEvent OnDodgeByAirAttack;
    public static event PawnEvent OnDodgeByGroundAttack;
    /// <summary>
    /// The first argument is the attacking pawn, and the two lists are the pawns handed over by
    /// HitFrontAndBack.
    /// </summary>
    public static event PawnListPawnListPawnEvent OnHitFrontAndBack;
    public static event PawnAnimationEventInfoEvent OnAttackChargeStart;
    public static event PawnAnimationEventInfoEvent OnTeamComboSlowMotion;
    public static event PawnAnimationEventInfoEvent OnTeamComboBackground;
    public static event PawnAnimationEventInfoEvent OnTeamComboSceneCut;
    public static event PawnAnimationEventInfoEvent OnTeamComboEnd;
    public static event PawnAnimationEventInfoEvent OnTeamComboMusicEnd;
    public static event HitableEvent OnHitableActivate;
    public static event HitableEvent OnHitableDeactivate;
    public static event HitableEvent OnCounterableSet;
    public static event HitableEvent OnCounterableUnset;
    public static event HitableEvent OnHitableSwiped;
    public static event HitableEvent OnAddForSuperMove;
    public static event HitablePawnEvent OnCurrentEnemySet;
    public static event HitablePawnEvent OnCurrentEnemyUnset;
    /// <summary>
    /// Raised by PawnTagActionChange with the hitable and an attack input, not an integer.
    /// </summary>
    public static event HitableIntEvent OnPawnTagActionChange;
    public static event GameObjectEvent OnHpZero;
    public static event GameObjectEvent OnBombExplode;
    public static event GameObjectEvent OnBombExplodeSfxEnd;
    public static event GameObjectEvent OnPawnMeshAttached;
    public static event GameObjectEvent OnBreakableBreak;
    public static event GameObjectFloatEvent OnGoOutScreen;
    public static event GameObjectFloatEvent OnGoInScreen;
    public static event GameObjectPairEvent OnFaceSetup;
    public static event HitablePairEvent OnTargetCounterHit;
    public static event HitablePairEvent OnNonPawnHit;
    public static event HitablePairEvent OnEnemyCounterAttack;
    public static event HitablePairEvent OnEnemyCounterAttackEnd;
    public static event HitablePairEvent OnHitGuardedFromBack;
    public static event HitablePairEvent OnDualRushFail;
    /// <summary>
    /// Raised once per TargetHit call with the full hit description. A handler that cares only
    /// about the final blow of a sequence can filter on lastTriggerInSequence.
    /// </summary>
    public static event HitableHitableIntBoolIntEvent OnTargetHit;
    public static event IntEvent OnComboStreakChanged;
    public static event IntEvent OnKillsChanged;
    public static event IntEvent OnTouchReleased;
    public static event IntEvent OnCameraShake;
    public static event IntEvent OnAttackMovesUsedChanged;
    public static event IntEvent OnPerfectFlow;
    /// <summary>
    /// Raised by SetBestFloorSurvival, so search for that method name when tracing who triggers it.
    /// </summary>
    public static event IntEvent OnSetBestFloorMulti;
    public static event IntEvent OnFirstOnFloor;
    public static event IntEvent OnSetRescueSuccessCount;
    public static event IntEvent OnSetAskRescueCount;
    public static event IntEvent OnReceiveLeaderboardRanking;
    public static event IntEvent OnStoryRoundFailed;
    public static event IntEvent OnTutoRoundFailed;
    public static event IntEvent OnTutoRoundWin;
    public static event IntEvent OnSetUserAge;
    public static event IntEvent OnPerfectTeamComboStoryMode;
    public static event IntListStringEvent OnAirAttackHit;
    /// <summary>
    /// Carries the score as a long, to match the long parameter of ScoreChanged.
    /// </summary>
    public static event Int64Event OnScoreChanged;
    public static event Int64Event OnSetBestScoreForSurvival;
    public static event IntIntEvent OnNewEnnemyWave;
    public static event IntIntEvent OnSuperMoveMultiplierChanged;
    /// <summary>
    /// Each total event in this group receives the increment first and the new running total
    /// second.
    /// </summary>
    public static event IntIntEvent OnMoneyCoinEarned;
    public static event IntIntEvent OnMoneyFistEarned;
    public static event IntIntEvent OnBoosterUsedTotalChanged;
    public static event IntIntEvent OnBreakablesDestructTotalChanged;
    public static event IntIntEvent OnTurtlePowerActivatedTotalChanged;
    public static event IntIntEvent OnChargeAttackTotalChanged;
    public static event IntIntEvent OnAirAttackTotalChanged;
    public static event Int64IntEvent OnSetBestScoreForFloor;
    public static event Int64IntEvent OnSetScoreVictorySolo;
    public static event Int64IntEvent OnSetScoreVictorySurvival;
    public static event ScoreElementsEvent OnLastScoreChanged;
    public static event AttackTypeEvent OnNewAttackTypeExecuted;
    public static event AttackInputBoolIntEvent OnPlayerTargetHitSuccess;
    public static event PawnIntEvent OnCoinsReward;
    public static event PawnIntEvent OnPaddosReward;
    public static event PawnIntIntEvent OnBoosterReward;
    public static event PawnPawnStatePawnStateEvent OnPawnStateChange;
    public static event SuperMoveStateEvent OnSuperMoveStateChange;
    /// <summary>
    /// Unlike the other events, these two have no On prefix. ChallengeDeadEnemy is invoked only
    /// from EnemyZeroHp and only for pawns flagged as enemies, with the pawn's type as the string.
    /// </summary>
    public static event StringEvent ChallengeDeadEnemy;
    public static event StringEvent ChallengeBoosterUse;
    /// <summary>
    /// This is a different event from ChallengeBoosterUse even though both carry a booster name. A
    /// listener on one does not hear the other.
    /// </summary>
    public static event StringEvent OnBoosterConsume;
    public static event PawnMenuAnimControllerEvent OnAnimationEnded;
    public static event GameObjectAnimationEventInfoEvent OnAnimSfxEvent;
    public static event GameObjectAnimationEventInfoEvent OnSlowMotionEvent;
    public static event AudioVolumeChangeEvent OnAudioVolumeChange;
    public static event BoosterTypeEvent OnUseBooster;
    public static event ShopTypeStringEvent OnItemPurchased;
    public static event ShopTypeStringEvent OnItemObtained;
    /// <summary>
    /// The prefab name may be null, because PlayMusic gives that parameter a null default.
    /// </summary>
    public static event MusicEvent OnPlayMusic;
    public static event IntVectorEvent OnSuperMoveTouchPoint;
    public static event FloatEvent OnSuperMoveRatioDecreased;
    public static event FloatEvent OnTeamComboVariableMotionChange;
    public static event FloatEvent OnFadeOut;
    public static event FloatEvent OnFadeIn;
    public static event BoolEvent OnChargeAnimTrigger;
    public static event BoolEvent OnDisplayHud;
    public static event BoolEvent OnTeamComboReadyToLaunchEndAnim;
    public static event BoolEvent OnTurtlesLairMoneyShortcutAvailable;
    public static event BoolEvent OnDownloadAllAssetBundleDone;
    public static event BoolEvent OnStuffEnabledStatusChanged;
    public static event GameObjectStringEvent OnSkinChangeRequest;
    public static event PlayerCharacterEvent OnEquipSkin;
    public static event HitableTouchEvent OnSuperMoveTagged;
    public static event ListGPGSAchievement OnAchievementsGPLoaded;
    public static event ListLeaderboardScore OnLeaderboardScoreLoaded;
    public static event QTEGameEvent OnNewQTEStart;
    public static event TurtlesLairStateEvent OnGoToLairState;
    public static event TurtleNameEvent OnSurvivalModeCompleted;
    /// <summary>
    /// Invoked only by AssetBundleCacheOrDownloadDone. The bundle argument is passed whether or not
    /// the success flag is set.
    /// </summary>
    public static event AssetBundleEvent OnAssetBundleCacheOrDownloadDone;
    public static event FTUEStepEvent OnFTUECompleteStep;
    public static event MenuGameEvent OnPlayerLaunchedASurvivalGame;
    public static event MenuGameEvent OnSurvivalRoundFailed;
    public static event ChallengeEvent OnChallengeUnlocked;
    public static event StringStatusLocked OnSkinStatucChanged;
    /// <summary>
    /// Never invoked for TutoAudioEvent.None, because PlayTutoAudioEvent filters that value out
    /// before raising.
    /// </summary>
    public static event TutoAudioEvent OnPlayTutoAudioEvent;
    public static event StringStringIntEvent OnVirtualGoodSale;
    #endregion

    #region Event Call Methods
    /// <summary>
    /// Every call method follows this shape: test for subscribers, then invoke. With none attached
    /// the call does nothing. An exception thrown by one handler stops the remaining handlers and
    /// propagates to whoever raised the event.
    /// </summary>
    public static void GameStart()
    {
        if (OnGameStart != null)
        {
            // Handlers run synchronously, so by the time GameStart returns every listener has
            // finished its start logic.
            OnGameStart();
        }
    }

    public static void GameRestart()
    {
        if (OnGameRestart != null)
        {
            OnGameRestart();
        }
    }

    public static void GameQuit()
    {
        if (OnGameQuit != null)
        {
            OnGameQuit();
        }
    }

    /// <summary>
    /// Nothing here enforces an order among start, win, lose, end, restart and quit. The sequence
    /// is decided entirely by the callers.
    /// </summary>
    public static void GameLose()
    {
        if (OnGameLose != null)
        {
            OnGameLose();
        }
    }

    /// <summary>
    /// Raising GameWin does not also raise OnGameEnd, and the same holds for GameLose. Code that
    /// must run on any finish listens to GameEnd, which callers raise separately.
    /// </summary>
    public static void GameWin()
    {
        if (OnGameWin != null)
        {
            OnGameWin();
        }
    }
    
    public static void GameEnd()
    {
        if (OnGameEnd != null)
        {
            OnGameEnd();
        }
    }
 
    /// <summary>
    /// Ready notifications are not remembered. A listener that subscribes after this call misses it
    /// and must check the state some other way.
    /// </summary>
    public static void GameParametersReady()
    {
        if (OnGameParametersReady != null)
        {
            OnGameParametersReady();
        }
    }
    
    public static void GameAudioReady()
    {
        if (OnGameAudioReady != null)
        {
            OnGameAudioReady();
        }
    }
    
    public static void MenuTutoAudioReady()
    {
        if (OnMenuTutoAudioReady != null)
        {
            OnMenuTutoAudioReady();
        }
    }
    
    /// <summary>
    /// Only a request: the method returns nothing, so the caller cannot tell whether any listener
    /// actually unloaded anything.
    /// </summary>
    public static void AudioAssetBundleUnloadRequest()
    {
        if (OnAudioAssetBundleUnloadRequest != null)
        {
            OnAudioAssetBundleUnloadRequest();
        }
    }

    public static void StartGamePlayMusic()
    {
        if (OnStartGamePlayMusic != null)
        {
            OnStartGamePlayMusic();
        }
    }
    
    public static void LaunchDialog()
    {
        if (OnLaunchDialog != null)
        {
            OnLaunchDialog();
        }
    }
    
    public static void StoryDialogScreenEnd()
    {
        if (OnStoryDialogScreenEnd != null)
        {
            OnStoryDialogScreenEnd();
        }
    }
    
    public static void StoryDialogReady()
    {
        if (OnStoryDialogReady != null)
        {
            OnStoryDialogReady();
        }
    }
    
    /// <summary>
    /// The method name differs from the event it raises, which is OnAutoWin.
    /// </summary>
    public static void AutoWinTriggered()
    {
        if (OnAutoWin != null)
        {
            OnAutoWin();
        }
    }

    /// <summary>
    /// Press and release are separate events with no pairing kept here. A listener tracking a held
    /// button has to store the pressed state itself.
    /// </summary>
    public static void HUDButtonPress()
    {
        if (OnHUDButtonPress != null)
        {
            OnHUDButtonPress();
        }
    }

    public static void HUDButtonRelease()
    {
        if (OnHUDButtonRelease != null)
        {
            OnHUDButtonRelease();
        }
    }

    public static void GUIStartScreenLaunched()
    {
        if (OnGUIStartScreenLaunched != null)
        {
            OnGUIStartScreenLaunched();
        }
    }
    
    public static void NewPlayerProfileVersion()
    {
        if (OnNewPlayerProfileVersion != null)
        {
            OnNewPlayerProfileVersion();
        }
    }

    public static void PlayerBaseDamagesMultiplierChange()
    {
        if (OnPlayerBaseDamagesMultiplierChange != null)
        {
            OnPlayerBaseDamagesMultiplierChange();
        }
    }

    /// <summary>
    /// Forwards the MenuGame as given. This method does not check it for null.
    /// </summary>
    public static void PlayerLaunchedASurvivalGame(MenuGame game)
    {
        if (OnPlayerLaunchedASurvivalGame != null)
        {
            OnPlayerLaunchedASurvivalGame(game);
        }
    }

    public static void PawnsInstantiated()
    {
        if (OnPawnsInstantiated != null)
        {
            OnPawnsInstantiated();
        }
    }

    /// <summary>
    /// Notifies listeners first and only then starts the load, so handlers run while the current
    /// scene's objects still exist and can save state or unsubscribe.
    /// </summary>
    public static void ChangeScene(string sceneName)
    {
        if (OnChangeScene != null)
        {
            OnChangeScene();
        }
        // Sits outside the subscriber check, so the load is requested even when no one listens to
        // OnChangeScene.
        Application.LoadLevel(sceneName);
    }

    /// <summary>
    /// From here many methods qualify the event with GameEventManager., which names the same static
    /// field as the unqualified form used elsewhere.
    /// </summary>
    public static void SuperAvailable()
    {
        if (GameEventManager.OnSuperAvailable != null)
        {
            GameEventManager.OnSuperAvailable();
        }
    }

    public static void SuperNotAvailable()
    {
        if (GameEventManager.OnSuperNotAvailable != null)
        {
            GameEventManager.OnSuperNotAvailable();
        }
    }

    public static void BoughtPowerMove()
    {
        if(GameEventManager.OnPowerMoveBought != null)
        {
            GameEventManager.OnPowerMoveBought();
        }
    }

    public static void OpenedAssignedMovesPanel()
    {
        if (GameEventManager.OnAssignedMovesPanelOpened != null)
        {
            // The log is inside the subscriber check, so it is printed only when at least one
            // listener will be notified.
            Debug.Log("OpenedAssignedMovesPanel.");
            GameEventManager.OnAssignedMovesPanelOpened();
        }
    }

    public static void EquippedPowerMove()
    {
        if (GameEventManager.OnPowerMoveEquipped != null)
        {
            GameEventManager.OnPowerMoveEquipped();
        }
    }
    
    public static void MoneyLabelReadyForUpdate()
    {
        if (GameEventManager.OnMoneyLabelReadyForUpdate != null)
        {
            GameEventManager.OnMoneyLabelReadyForUpdate();
        }
    }
    
    public static void BoostPlayhavenRewardGiven()
    {
        if (GameEventManager.OnBoostPlayhavenRewardGiven != null)
        {
            GameEventManager.OnBoostPlayhavenRewardGiven();
        }
    }
    
    public static void EnemyTouchedDuringSuperInput()
    {
        if (GameEventManager.OnEnemyTouchedDuringSuperInput != null)
        {
            GameEventManager.OnEnemyTouchedDuringSuperInput();
        }
    }

    public static void GUIStateChanged(GUIManager.MenuState state)
    {
        if (GameEventManager.OnGUIStateChanged != null)
        {
            GameEventManager.OnGUIStateChanged(state);
        }
    }
    
    public static void PawnSpawned(Pawn pawn)
    {
        if (GameEventManager.OnPawnSpawned != null)
        {
            GameEventManager.OnPawnSpawned(pawn);
        }
    }
    
    public static void PawnDestroyed(Pawn pawn)
    {
        if (GameEventManager.OnPawnDestroyed != null)
        {
            GameEventManager.OnPawnDestroyed(pawn);
        }
    }
    
    /// <summary>
    /// The target comes first and the instigating pawn second, matching HitablePawnEvent.
    /// CurrentEnemyUnset uses the same order.
    /// </summary>
    public static void CurrentEnemySet(Hitable hitableTarget, Pawn instigatorPawn)
    {
        if (GameEventManager.OnCurrentEnemySet != null)
        {
            GameEventManager.OnCurrentEnemySet(hitableTarget, instigatorPawn);
        }
    }

    public static void CurrentEnemyUnset(Hitable hitableTarget, Pawn instigatorPawn)
    {
        if (GameEventManager.OnCurrentEnemyUnset != null)
        {
            GameEventManager.OnCurrentEnemyUnset(hitableTarget, instigatorPawn);
        }
    }

    public static void AttackStateStart(Pawn pawn)
    {
        if (GameEventManager.OnAttackStateStart != null)
        {
            GameEventManager.OnAttackStateStart(pawn);
        }
    }
    
    public static void AttackStateEnd(Pawn pawn)
    {
        if (GameEventManager.OnAttackStateEnd != null)
        {
            GameEventManager.OnAttackStateEnd(pawn);
        }
    }

    public static void PawnDead(Pawn pawn)
    {
        if (GameEventManager.OnPawnDead != null)
        {
            GameEventManager.OnPawnDead(pawn);
        }
    }

    public static void SpawnEnemy(Pawn pawn)
    {
        if (GameEventManager.OnSpawnEnemy != null)
        {
            GameEventManager.OnSpawnEnemy(pawn);
        }
    }

    /// <summary> Sent by the pawn when hp gets to zero. Sent only for enemies. </summary>
    public static void EnemyZeroHp(Pawn pawn)
    {
        // The pawn is read only when a listener exists, so a null pawn throws
        // NullReferenceException only if someone is subscribed. A pawn whose isEnemy is false
        // raises nothing. Listeners receive pawn.pawnType rather than the pawn itself.
        if (ChallengeDeadEnemy != null && pawn.isEnemy) ChallengeDeadEnemy(pawn.pawnType);
    }

    public static void BoosterUse(string boosterName)
    {
        // Raises ChallengeBoosterUse, while BoosterConsume below raises OnBoosterConsume. A caller
        // that wants both must call both methods.
        if (ChallengeBoosterUse != null) ChallengeBoosterUse(boosterName);
    }

    public static void BoosterConsume(string boosterName)
    {
        if (OnBoosterConsume != null) OnBoosterConsume(boosterName);
    }

    /// <summary>
    /// All seven arguments are forwarded unchanged and in the same order, so the caller alone
    /// decides the damage, critical flag and sequence position.
    /// </summary>
    public static void TargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical)
    {
        if (GameEventManager.OnTargetHit != null)
        {
            GameEventManager.OnTargetHit(instigator, target, lastTriggerInSequence, isCharged, animationEventInfo, damage, isCritical);
        }
    }
    
    public static void TargetCounterHit(Hitable instigator, Hitable target)
    {
        if (GameEventManager.OnTargetCounterHit != null)
        {
            GameEventManager.OnTargetCounterHit(instigator, target);
        }
    }
    
    public static void NonPawnHit(Hitable instigator, Hitable target)
    {
        if (GameEventManager.OnNonPawnHit != null)
        {
            GameEventManager.OnNonPawnHit(instigator, target);
        }
    }
    
    /// <summary>
    /// Receives the new streak value, not a change. A reset to zero is reported like any other
    /// value.
    /// </summary>
    public static void ComboStreakChanged(int intValue)
    {
        if (GameEventManager.OnComboStreakChanged != null)
        {
            GameEventManager.OnComboStreakChanged(intValue);
        }
    }
    
    public static void PawnTagSet(Pawn pawn)
    {
        if (GameEventManager.OnPawnTagSet != null)
        {
            GameEventManager.OnPawnTagSet(pawn);
        }
    }
    
    public static void PawnTagUnset(Pawn pawn)
    {
        if (GameEventManager.OnPawnTagUnset != null)
        {
            GameEventManager.OnPawnTagUnset(pawn);
        }
    }
        
    /// <summary>
    /// Pairs the hitable with the attack input. Neither argument is checked here.
    /// </summary>
    public static void PawnTagActionChange(Hitable hitable, Pawn.AttackInput attackInput)
    {
        if (GameEventManager.OnPawnTagActionChange != null)
        {
            GameEventManager.OnPawnTagActionChange(hitable, attackInput);
        }
    }

    /// <summary>
    /// value1 is passed straight through, so its meaning as an amount depends only on the caller.
    /// CoinsReward and PaddosReward differ only in which event they raise.
    /// </summary>
    public static void CoinsReward(Pawn pawn, int value1)
    {
        if (GameEventManager.OnCoinsReward != null)
        {
            GameEventManager.OnCoinsReward(pawn, value1);
        }
    }
    
    public static void PaddosReward(Pawn pawn, int value1)
    {
        if (GameEventManager.OnPaddosReward != null)
        {
            GameEventManager.OnPaddosReward(pawn, value1);
        }
    }
    
    /// <summary>
    /// Both ints are forwarded in order, with no check or interpretation here.
    /// </summary>
    public static void BoosterReward(Pawn pawn, int value1, int value2)
    {
        if (GameEventManager.OnBoosterReward != null)
        {
            GameEventManager.OnBoosterReward(pawn, value1, value2);
        }
    }

    public static void AttackAnimEnd(Pawn pawn)
    {
        if (GameEventManager.OnAttackAnimEnd != null)
        {
            GameEventManager.OnAttackAnimEnd(pawn);
        }
    }

    /// <summary> Sent by the pawn target system when the player has hit an enemy target. </summary>
    public static void PlayerTargetHitSuccess(Pawn.AttackInput attackInput, bool isCharged, int damage)
    {
        // This is a separate event from OnTargetHit. It carries only the input, charge flag and
        // damage, with no hitables.
        if (GameEventManager.OnPlayerTargetHitSuccess != null)
        {
            GameEventManager.OnPlayerTargetHitSuccess(attackInput, isCharged, damage);
        }
    }
    
    /// <summary> Sent by the ScoreTracker when the score has changed. </summary>
    public static void ScoreChanged(long score)
    {
        if (GameEventManager.OnScoreChanged != null)
        {
            GameEventManager.OnScoreChanged(score);
        }
    }

    /// <summary> Sent by the ScoreTracker when the kills counter has changed. </summary>
    public static void KillsChanged(int kills)
    {
        // Receives the new kill count. No delta or previous value is included.
        if (GameEventManager.OnKillsChanged != null)
        {
            GameEventManager.OnKillsChanged(kills);
        }
    }

    /// <summary> Sent by <c>PawnHitable.TargetHit()</c> via the <c>ScoreTracker</c> when a new attack type has been successfully executed. </summary>
    public static void NewAttackTypeExecuted(Pawn.AttackType attackType)
    {
        if (GameEventManager.OnNewAttackTypeExecuted != null)
        {
            GameEventManager.OnNewAttackTypeExecuted(attackType);
        }
    }

    public static void LastScoreChanged(ScoreElements scoreElements)
    {
        if (GameEventManager.OnLastScoreChanged != null)
        {
            GameEventManager.OnLastScoreChanged(scoreElements);
        }
    }

    /// <summary>
    /// The touch id is forwarded so a listener can match the release to the touch it was tracking.
    /// </summary>
    public static void TouchReleased(int touchId)
    {
        if (GameEventManager.OnTouchReleased != null)
        {
            GameEventManager.OnTouchReleased(touchId);
        }
    }

    public static void PawnDizzyStart(Pawn pawn)
    {
        if (GameEventManager.OnPawnDizzyStart != null)
        {
            GameEventManager.OnPawnDizzyStart(pawn);
        }
    }

    public static void PawnDizzyEnd(Pawn pawn)
    {
        if (GameEventManager.OnPawnDizzyEnd != null)
        {
            GameEventManager.OnPawnDizzyEnd(pawn);
        }
    }

    /// <summary>
    /// Unlike AttackChargeEnd and AttackChargeReleased, the charge start also carries the animation
    /// event data that triggered it.
    /// </summary>
    public static void AttackChargeStart(Pawn pawn, AnimationEventInfo animationEventInfo)
    {
        if (GameEventManager.OnAttackChargeStart != null)
        {
            GameEventManager.OnAttackChargeStart(pawn, animationEventInfo);
        }
    }
    
    /// <summary>
    /// The five team combo animation methods share one signature but raise separate events, so
    /// subscribing to one does not catch the others.
    /// </summary>
    public static void TeamComboSlowMotion(Pawn pawn, AnimationEventInfo animationEventInfo)
    {
        if (GameEventManager.OnTeamComboSlowMotion != null)
        {
            GameEventManager.OnTeamComboSlowMotion(pawn, animationEventInfo);
        }
    }

    public static void TeamComboBackground(Pawn pawn, AnimationEventInfo animationEventInfo)
    {
        if (GameEventManager.OnTeamComboBackground != null)
        {
            GameEventManager.OnTeamComboBackground(pawn, animationEventInfo);
        }
    }

    public static void TeamComboSceneCut(Pawn pawn, AnimationEventInfo animationEventInfo)
    {
        if (GameEventManager.OnTeamComboSceneCut != null)
        {
            GameEventManager.OnTeamComboSceneCut(pawn, animationEventInfo);
        }
    }

    public static void TeamComboEnd(Pawn pawn, AnimationEventInfo animationEventInfo)
    {
        if (GameEventManager.OnTeamComboEnd != null)
        {
            GameEventManager.OnTeamComboEnd(pawn, animationEventInfo);
        }
    }

    public static void TeamComboMusicEnd(Pawn pawn, AnimationEventInfo animationEventInfo)
    {
        if (GameEventManager.OnTeamComboMusicEnd != null)
        {
            GameEventManager.OnTeamComboMusicEnd(pawn, animationEventInfo);
        }
    }

    public static void AttackChargeEnd(Pawn pawn)
    {
        if (GameEventManager.OnAttackChargeEnd != null)
        {
            GameEventManager.OnAttackChargeEnd(pawn);
        }
    }

    public static void AttackChargeReleased(Pawn pawn)
    {
        if (GameEventManager.OnAttackChargeReleased != null)
        {
            GameEventManager.OnAttackChargeReleased(pawn);
        }
    }

    /// <summary>
    /// Sends both states without comparing them. If a caller passes equal old and new states, the
    /// event still fires.
    /// </summary>
    public static void PawnStateChange(Pawn pawn, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if (GameEventManager.OnPawnStateChange != null)
        {
            GameEventManager.OnPawnStateChange(pawn, oldState, newState);
        }
    }
    
    /// <summary>
    /// The index is forwarded unchecked. What each index value selects is up to the listeners.
    /// </summary>
    public static void CameraShake(int cameraShakeIndex)
    {
        if (GameEventManager.OnCameraShake != null)
        {
            GameEventManager.OnCameraShake(cameraShakeIndex);
        }
    }
    
    public static void AttackMovesUsedChanged(int newValue)
    {
        if (GameEventManager.OnAttackMovesUsedChanged != null)
        {
            GameEventManager.OnAttackMovesUsedChanged(newValue);
        }
    }
    
    /// <summary>
    /// Sends the new multiplier together with the variety attack count, in that order.
    /// </summary>
    public static void SuperMoveMultiplierChanged(int newValue, int varietyAttackCount)
    {
        if (GameEventManager.OnSuperMoveMultiplierChanged != null)
        {
            GameEventManager.OnSuperMoveMultiplierChanged(newValue, varietyAttackCount);
        }
    }
    
    /// <summary>
    /// Sends the increment and the new total, in that order. A caller that adds 5 coins to a
    /// balance of 20 passes (5, 25), so listeners need not keep their own sum.
    /// </summary>
    public static void MoneyCoinEarned(int increment, int newTotal)
    {
        if (GameEventManager.OnMoneyCoinEarned != null)
        {
            GameEventManager.OnMoneyCoinEarned(increment, newTotal);
        }
    }
    
    public static void MoneyFistEarned(int increment, int newTotal)
    {
        if (GameEventManager.OnMoneyFistEarned != null)
        {
            GameEventManager.OnMoneyFistEarned(increment, newTotal);
        }
    }

    /// <summary>
    /// Uses the same increment-then-new-total convention as the money methods. The same holds for
    /// the other total changes down to AirAttackTotalChanged.
    /// </summary>
    public static void BoosterUsedTotalChanged(int increment, int newTotal)
    {
        if (GameEventManager.OnBoosterUsedTotalChanged != null)
        {
            GameEventManager.OnBoosterUsedTotalChanged(increment, newTotal);
        }
    }

    public static void BreakablesDestructTotalChanged(int increment, int newTotal)
    {
        if (GameEventManager.OnBreakablesDestructTotalChanged != null)
        {
            GameEventManager.OnBreakablesDestructTotalChanged(increment, newTotal);
        }
    }

    public static void TurtlePowerActivatedTotalChanged(int increment, int newTotal)
    {
        if (GameEventManager.OnTurtlePowerActivatedTotalChanged != null)
        {
            GameEventManager.OnTurtlePowerActivatedTotalChanged(increment, newTotal);
        }
    }

    public static void ChargeAttackTotalChanged(int increment, int newTotal)
    {
        if (GameEventManager.OnChargeAttackTotalChanged != null)
        {
            GameEventManager.OnChargeAttackTotalChanged(increment, newTotal);
        }
    }

    public static void AirAttackTotalChanged(int increment, int newTotal)
    {
        if (GameEventManager.OnAirAttackTotalChanged != null)
        {
            GameEventManager.OnAirAttackTotalChanged(increment, newTotal);
        }
    }
    
    /// <summary>
    /// Set and unset are separate events. Nothing here pairs them, so a listener counting
    /// counterable hitables must handle both.
    /// </summary>
    public static void CounterableSet(Hitable hitable)
    {
        if (GameEventManager.OnCounterableSet != null)
        {
            GameEventManager.OnCounterableSet(hitable);
        }
    }

    public static void CounterableUnset(Hitable hitable)
    {
        if (GameEventManager.OnCounterableUnset != null)
        {
            GameEventManager.OnCounterableUnset(hitable);
        }
    }

    /// <summary>
    /// Activate and deactivate pass the same Hitable type. A listener keeping a list of active
    /// hitables adds on one and removes on the other.
    /// </summary>
    public static void HitableActivate(Hitable hitable)
    {
        if (GameEventManager.OnHitableActivate != null)
        {
            GameEventManager.OnHitableActivate(hitable);
        }
    }

    public static void HitableDeactivate(Hitable hitable)
    {
        if (GameEventManager.OnHitableDeactivate != null)
        {
            GameEventManager.OnHitableDeactivate(hitable);
        }
    }
    
    public static void HitableSwiped(Hitable hitable)
    {
        if (GameEventManager.OnHitableSwiped != null)
        {
            GameEventManager.OnHitableSwiped(hitable);
        }
    }
    
    public static void AddForSuperMove(Hitable hitable)
    {
        if (GameEventManager.OnAddForSuperMove != null)
        {
            GameEventManager.OnAddForSuperMove(hitable);
        }
    }

    /// <summary>
    /// Carries a GameObject and applies no enemy filter, unlike EnemyZeroHp, which takes a Pawn and
    /// checks isEnemy.
    /// </summary>
    public static void HpZero(GameObject gameObject)
    {
        if (GameEventManager.OnHpZero != null)
        {
            GameEventManager.OnHpZero(gameObject);
        }
    }
    
    public static void SuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
    {
        if (GameEventManager.OnSuperMoveStateChange != null)
        {
            GameEventManager.OnSuperMoveStateChange(newSuperMoveState);
        }
    }

    public static void AnimationEnded(PawnMenuAnimController controller)
    {
        if (GameEventManager.OnAnimationEnded != null)
        {
            GameEventManager.OnAnimationEnded(controller);
        }
    }

    /// <summary> Sent by GoOutScreen. </summary>
    public static void GoOutScreen(GameObject gameObject, float limitX)
    {
        // The object and its limit are forwarded together. No comparison against the limit happens
        // here.
        if (GameEventManager.OnGoOutScreen != null)
        {
            GameEventManager.OnGoOutScreen(gameObject, limitX);
        }
    }

    /// <summary> Sent by GoInScreen. </summary>
    public static void GoInScreen(GameObject gameObject, float limitX)
    {
        if (GameEventManager.OnGoInScreen != null)
        {
            GameEventManager.OnGoInScreen(gameObject, limitX);
        }
    }

    /// <summary> Sent by FaceCreator when face is placed on a mesh. </summary>
    public static void FaceSetup(GameObject meshObject, GameObject faceObject)
    {
        // The mesh object comes first and the face object second.
        if (GameEventManager.OnFaceSetup != null)
        {
            GameEventManager.OnFaceSetup(meshObject, faceObject);
        }
    }

    /// <summary> Sent by AnimationEventController when animation sfx event is triggered. </summary>
    public static void AnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
    {
        if (GameEventManager.OnAnimSfxEvent != null)
        {
            GameEventManager.OnAnimSfxEvent(gameObject, aei);
        }
    }
    
    /// <summary> Sent by AnimationEventController when animation slow motion event is triggered. </summary>
    public static void SlowMotionEvent(GameObject gameObject, AnimationEventInfo aei)
    {
        if (GameEventManager.OnSlowMotionEvent != null)
        {
            GameEventManager.OnSlowMotionEvent(gameObject, aei);
        }
    }

    public static void AnimHitTrigger(Pawn pawn)
    {
        if (GameEventManager.OnAnimHitTrigger != null)
        {
            GameEventManager.OnAnimHitTrigger(pawn);
        }
    }

    public static void ThrowGround(Pawn pawn)
    {
        if (GameEventManager.OnThrowGround != null)
        {
            GameEventManager.OnThrowGround(pawn);
        }
    }
    
    /// <summary>
    /// The explosion and the end of its sound effect are separate events, raised by separate calls.
    /// </summary>
    public static void BombExplode(GameObject gameObject)
    {
        if (GameEventManager.OnBombExplode != null)
        {
            GameEventManager.OnBombExplode(gameObject);
        }
    }

    public static void BombExplodeSfxEnd(GameObject gameObject)
    {
        if (OnBombExplodeSfxEnd != null)
        {
            OnBombExplodeSfxEnd(gameObject);
        }
    }

    /// <summary>
    /// The ratio is forwarded as given, without clamping. Any range rule has to live in the caller
    /// or the listeners.
    /// </summary>
    public static void AudioVolumeChange(VolumeSetter.AudioType audioType, float volumeRatio)
    {
        if (GameEventManager.OnAudioVolumeChange != null)
        {
            GameEventManager.OnAudioVolumeChange(audioType, volumeRatio);
        }
    }
    
    public static void UseBooster(BoostersManager.BoosterType boosterType)
    {
        if (GameEventManager.OnUseBooster != null)
        {
            GameEventManager.OnUseBooster(boosterType);
        }
    }
    
    /// <summary>
    /// Purchased and obtained are distinct events with the same arguments. A listener that wants
    /// both kinds of acquisition subscribes to both.
    /// </summary>
    public static void ItemPurchased(MenuManager.EShopType shopType, string itemName)
    {
        if (OnItemPurchased != null)
        {
            OnItemPurchased(shopType, itemName);
        }
    }
    
    public static void ItemObtained(MenuManager.EShopType shopType, string itemName)
    {
        if (OnItemObtained != null)
        {
            OnItemObtained(shopType, itemName);
        }
    }
    
    /// <summary>
    /// When the caller omits prefabName, listeners receive null for it and must handle that case.
    /// </summary>
    public static void PlayMusic(SoundManager.MusicType musicType, string prefabName = null)
    {
        if (GameEventManager.OnPlayMusic != null)
        {
            GameEventManager.OnPlayMusic(musicType, prefabName);
        }
    }
    
    /// <summary> Sent by MeshAttacher when the mesh is attached. </summary>
    public static void PawnMeshAttached(GameObject gameObject)
    {
        if (OnPawnMeshAttached != null)
        {
            OnPawnMeshAttached(gameObject);
        }
    }
    
     /// <summary> Sent by PawnAir when the breakable build is broken by a TriggerAxe trigger. </summary>
    public static void BreakableBreak(GameObject breakable)
    {
        if (OnBreakableBreak != null)
        {
            OnBreakableBreak(breakable);
        }
    }
    
    /// <summary>
    /// The wave number and wave total are forwarded as is. Nothing checks that the number stays
    /// within the total.
    /// </summary>
    public static void NewEnnemyWave(int waveNumber, int waveTotal)
    {
        if (GameEventManager.OnNewEnnemyWave != null)
        {
            GameEventManager.OnNewEnnemyWave(waveNumber, waveTotal);
        }
    }
    
    public static void BombCountered()
    {
        if (GameEventManager.OnBombCountered != null)
        {
            GameEventManager.OnBombCountered();
        }
    }
    
    public static void DodgeByAirAttack(Pawn attacker)
    {
        if (GameEventManager.OnDodgeByAirAttack != null)
        {
            GameEventManager.OnDodgeByAirAttack(attacker);
        }
    }

    public static void DodgeByGroundAttack(Pawn attacker)
    {
        if (GameEventManager.OnDodgeByGroundAttack != null)
        {
            GameEventManager.OnDodgeByGroundAttack(attacker);
        }
    }
    
    public static void EnemyCounterAttack(Hitable instigator, Hitable target)
    {
        if (GameEventManager.OnEnemyCounterAttack != null)
        {
            GameEventManager.OnEnemyCounterAttack(instigator, target);
        }
    }
    
    public static void EnemyCounterAttackEnd(Hitable instigator, Hitable target)
    {
        if (GameEventManager.OnEnemyCounterAttackEnd != null)
        {
            GameEventManager.OnEnemyCounterAttackEnd(instigator, target);
        }
    }
    
    public static void HitGuardedFromBack(Hitable instigator, Hitable target)
    {
        if (GameEventManager.OnHitGuardedFromBack != null)
        {
            GameEventManager.OnHitGuardedFromBack(instigator, target);
        }
    }
    
    public static void DualRushFail(Hitable instigator, Hitable target)
    {
        if (GameEventManager.OnDualRushFail != null)
        {
            GameEventManager.OnDualRushFail(instigator, target);
        }
    }
    
    /// <summary>
    /// Both lists are passed by reference, so every handler sees the same instances. A change made
    /// by one handler is visible to later handlers and to the caller.
    /// </summary>
    public static void HitFrontAndBack(Pawn instigator, List<Pawn> list1, List<Pawn> list2)
    {
        if (GameEventManager.OnHitFrontAndBack != null)
        {
            GameEventManager.OnHitFrontAndBack(instigator, list1, list2);
        }
    }
    
    public static void PreventJumpByLaunch()
    {
        if (GameEventManager.OnPreventJumpByLaunch != null)
        {
            GameEventManager.OnPreventJumpByLaunch();
        }
    }
    
    /// <summary>
    /// Show achievements, show leaderboards and reset achievements are plain requests with no
    /// result returned to the caller.
    /// </summary>
    public static void ShowAchievements()
    {
        if (GameEventManager.OnShowAchievements != null)
        {
            GameEventManager.OnShowAchievements();
        }
    }
    
    public static void ShowLeaderboards()
    {
        if (GameEventManager.OnShowLeaderboards != null)
        {
            GameEventManager.OnShowLeaderboards();
        }
    }
    
    public static void ResetAchievements()
    {
        if (GameEventManager.OnResetAchievements != null)
        {
            GameEventManager.OnResetAchievements();
        }
    }

    /// <summary>
    /// Passes the score as a long and the floor as an int, in that order. The two victory score
    /// methods below use the same order.
    /// </summary>
    public static void SetBestScoreForFloor(long bestScore, int floor)
    {
        if (OnSetBestScoreForFloor != null)
        {
            OnSetBestScoreForFloor(bestScore, floor);
        }
    }

    public static void SetScoreVictorySolo(long score, int floor)
    {
        if (OnSetScoreVictorySolo != null)
        {
            OnSetScoreVictorySolo(score, floor);
        }
    }

    public static void SetScoreVictorySurvival(long score, int floor)
	{
		if (OnSetScoreVictorySurvival != null)
		{
			OnSetScoreVictorySurvival(score, floor);
		}
	}

	public static void PerfectFlow(int level)
	{
		if (OnPerfectFlow != null)
		{
			OnPerfectFlow(level);
		}
	}

	public static void SetBestScoreForSurvival(long score)
	{
		if (OnSetBestScoreForSurvival != null)
		{
			OnSetBestScoreForSurvival(score);
		}
	}

	/// <summary>
	/// Raises OnSetBestFloorMulti, so its listeners are registered under that event's name.
	/// </summary>
	public static void SetBestFloorSurvival(int floor)
	{
		if (OnSetBestFloorMulti != null)
		{
			OnSetBestFloorMulti(floor);
		}
	}
	
	/// <summary> Sent by GoodItemPurchaseState when attack is saved. </summary>
	public static void SaveAttack()
	{
		if (OnSaveAttack != null)
		{
			OnSaveAttack();
		}
	}
	
	/// <summary> Sent by GoodItemPurchaseState when character is saved. </summary>
	public static void SaveCharacter()
	{
		if (OnSaveCharacter != null)
		{
			OnSaveCharacter();
		}
	}
	
	public static void TrophyUnlocked()
	{
		if (OnTrophyUnlocked != null)
		{
			OnTrophyUnlocked();
		}
	}
	
	/// <summary>
	/// The floor is forwarded unchanged.
	/// </summary>
	public static void FirstOnFloor(int floor)
	{
		if (OnFirstOnFloor != null)
		{
			OnFirstOnFloor(floor);
		}
	}
	
	public static void SetRescueSuccessCount(int count)
	{
		if(OnSetRescueSuccessCount != null)
		{
			OnSetRescueSuccessCount(count);
		}
	}
	
	public static void SetAskRescueCount(int count)
	{
		if(OnSetAskRescueCount != null)
		{
			OnSetAskRescueCount(count);
		}	
	}
	
	/// <summary>
	/// The list of enemy types is passed by reference alongside the count. Nothing here checks that
	/// the count matches the list length.
	/// </summary>
	public static void AirAttackHit(int count, List<string> enemiesTypes)
	{
		if (OnAirAttackHit != null)
		{
			OnAirAttackHit(count, enemiesTypes);
		}
	}
	
	public static void ReceiveLeaderboardRanking(int ranking)
	{
		if (OnReceiveLeaderboardRanking != null)
		{
			OnReceiveLeaderboardRanking(ranking);
		}
	}
		
	/// <summary>
	/// Story and tutorial failures pass a round number, while SurvivalRoundFailed passes a MenuGame
	/// instead.
	/// </summary>
	public static void StoryRoundFailed(int round)
	{
		if (OnStoryRoundFailed != null)
		{
			OnStoryRoundFailed(round);
		}
	}

	public static void SurvivalRoundFailed(MenuGame game)
	{
		if (OnSurvivalRoundFailed != null)
		{
			OnSurvivalRoundFailed(game);
		}
	}
	
	public static void TutoRoundFailed(int round)
	{
		if (OnTutoRoundFailed != null)
		{
			OnTutoRoundFailed(round);
		}
	}
	
	public static void TutoRoundWin(int round)
	{
		if (OnTutoRoundWin!= null)
		{
			OnTutoRoundWin(round);
		}
	}
	
	/// <summary>
	/// The age is forwarded without any range check.
	/// </summary>
	public static void SetUserAge(int age)
	{
		if (OnSetUserAge != null)
		{
			OnSetUserAge(age);
		}
	}
	
	public static void PerfectTeamComboStoryMode(int round)
	{
		if (OnPerfectTeamComboStoryMode != null)
		{
			OnPerfectTeamComboStoryMode(round);
		}
	}
	
	public static void InteractiveWelcomeElementEarned()
	{
		if (OnInteractiveWelcomeElementEarned != null)
		{
			OnInteractiveWelcomeElementEarned();
		}
	}
	
	/// <summary>
	/// The index and point go out as separate arguments, and the point is copied for each handler
	/// because Vector3 is a struct.
	/// </summary>
	public static void SuperMoveTouchPoint(int index, Vector3 point)
	{
		if (OnSuperMoveTouchPoint != null)
		{
			OnSuperMoveTouchPoint(index, point);
		}
	}

	/// <summary>
	/// Start and end are separate events with no nesting count. Two starts followed by one end
	/// produce exactly those three notifications.
	/// </summary>
	public static void VariableMotionStart()
	{
		if (OnVariableMotionStart != null)
		{
			OnVariableMotionStart();
		}
	}

	public static void VariableMotionEnd()
	{
		if (OnVariableMotionEnd != null)
		{
			OnVariableMotionEnd();
		}
	}

	public static void GameReadyToStart()
	{
		if (OnGameReadyToStart != null)
		{
			OnGameReadyToStart();
		}
	}

	public static void GameOverSceneReady()
	{
		if (OnGameOverSceneReady != null)
		{
			OnGameOverSceneReady();
		}
	}
	
	/// <summary>
	/// Freeze and unfreeze are not counted or paired here. Each call raises its own event once.
	/// </summary>
	public static void TutoFreezeGame()
	{
		if (OnTutoFreezeGame != null)
		{
			OnTutoFreezeGame();
		}
	}

	public static void TutoUnfreezeGame()
	{
		if (OnTutoUnfreezeGame != null)
		{
			OnTutoUnfreezeGame();
		}
	}

	public static void BossEscape()
	{
		if (OnBossEscape != null)
		{
			OnBossEscape();
		}
	}
	
	/// <summary>
	/// Only the new ratio is sent, not the amount it fell by.
	/// </summary>
	public static void SuperMoveRatioDecreased(float newValue)
	{
		if (OnSuperMoveRatioDecreased != null)
		{
			OnSuperMoveRatioDecreased(newValue);
		}
	}

	/// <summary>
	/// The speed ratio is forwarded unchanged to every listener.
	/// </summary>
	public static void TeamComboVariableMotionChange(float speedRatio)
	{
		if (OnTeamComboVariableMotionChange != null)
		{
			OnTeamComboVariableMotionChange(speedRatio);
		}
	}

	/// <summary>
	/// Fade out and fade in each take a speed, which is forwarded without interpretation.
	/// </summary>
	public static void FadeOut(float speed)
	{
		if (OnFadeOut != null)
		{
			OnFadeOut(speed);
		}
	}
	
	public static void FadeIn(float speed)
	{
		if (OnFadeIn != null)
		{
			OnFadeIn(speed);
		}
	}
	
	public static void ChargeAnimTrigger(bool playerCharging)
	{
		// The single-line form behaves the same as the braced form: invoke only when someone has
		// subscribed.
		if(OnChargeAnimTrigger != null) OnChargeAnimTrigger(playerCharging);
	}
	
	public static void DisplayHud(bool showHud)
	{
		if(OnDisplayHud != null) OnDisplayHud(showHud);
	}

	/// <summary>
	/// Passes the target object together with the skin name. Choosing which object gets which skin
	/// is left to the listeners.
	/// </summary>
	public static void SkinChangeRequest(GameObject go, string skinName)
	{
		if (OnSkinChangeRequest != null) OnSkinChangeRequest(go, skinName);
	}

	public static void EquipSkin(PlayerCharacter playerCharacter)
	{
		if (OnEquipSkin != null) OnEquipSkin(playerCharacter);
	}

	public static void SuperMoveTagged(Hitable hitable, TouchInput touchInput)
	{
		// Forwards the hitable and the touch that tagged it, so a listener can tie the tag back to
		// a specific touch.
		if (OnSuperMoveTagged != null) OnSuperMoveTagged(hitable, touchInput);
	}
	
	/// <summary>
	/// The loaded list is handed over by reference, so listeners share the caller's instance.
	/// </summary>
	public static void AchievementsGPLoaded(List<GPGSAchievement> achievementGPList)
	{
		if (OnAchievementsGPLoaded != null) OnAchievementsGPLoaded(achievementGPList);
	}

	public static void LeaderboardScoreLoaded(List<LeaderboardScore> leaderboardScores)
	{
		if (OnLeaderboardScoreLoaded != null) OnLeaderboardScoreLoaded(leaderboardScores);
	}

	/// <summary>
	/// Reports only that a trigger has the propulse effect, with no trigger or target attached.
	/// </summary>
	public static void TriggerHasPropulseEffect()
	{
		if (OnTriggerHasPropulseEffect != null) OnTriggerHasPropulseEffect();
	}

	public static void FrontendScreenIsReady()
	{
		if (OnFrontendScreenIsReady != null) OnFrontendScreenIsReady();
	}

	/// <summary>
	/// Arrival carries no state, unlike GoToLairState. A listener that needs the new state has to
	/// read it elsewhere.
	/// </summary>
	public static void ArrivedInNewTurtlesLairState()
	{
		if (OnArrivedInNewTurtlesLairState != null) OnArrivedInNewTurtlesLairState();
	}

	/// <summary>
	/// The method name differs from the event it raises, which is
	/// OnTurtlesLairMoneyShortcutAvailable. It forwards the flag both when it turns on and when it
	/// turns off.
	/// </summary>
	public static void TurtlesLairMoneyShortcutNewAvailableStatus(bool available)
	{
		if (OnTurtlesLairMoneyShortcutAvailable != null) OnTurtlesLairMoneyShortcutAvailable(available);
	}

	/// <summary>
	/// Forwards a single success flag. Which bundles failed is not reported through this event.
	/// </summary>
	public static void DownloadAllAssetBundleDone(bool success)
	{
		if (OnDownloadAllAssetBundleDone != null) OnDownloadAllAssetBundleDone(success);
	}

	public static void StuffEnabledStatusChanged(bool enabled)
	{
		// The flag is forwarded unchanged.
		if (OnStuffEnabledStatusChanged != null) OnStuffEnabledStatusChanged(enabled);
	}

	public static void CutSceneStarted()
	{
		if (OnCutSceneStarted != null)
		{
			OnCutSceneStarted();
		}
	}

	public static void QTESucess()
	{
		if (OnQTESucess != null)
		{
			OnQTESucess();
		}
	}
	
	/// <summary>
	/// These test methods raise their own events, separate from the real achievement and
	/// leaderboard ones.
	/// </summary>
	public static void AchievementTest()
	{
		if (OnAchievementTest != null)
		{
			OnAchievementTest();
		}
	}

	public static void LeaderboardTest()
	{
		if (OnLeaderboardTest != null)
		{
			OnLeaderboardTest();
		}
	}

	/// <summary>
	/// Authentication and sign-out are separate requests. Neither returns a result to the caller.
	/// </summary>
	public static void AuthenticateAndroidGameService()
	{
		if (OnAuthenticateAndroidGameService != null)
		{
			OnAuthenticateAndroidGameService();
		}
	}

	public static void SignOutGPGS()
	{
		if (OnSignOutGPGS != null)
		{
			OnSignOutGPGS();
		}
	}

	/// <summary>
	/// The four team combo UI methods raise, in turn, OnTeamComboBegin,
	/// OnTeamComboReadyToLaunchAnim, OnTeamComboReadyToLaunchEndAnim and OnTeamComboEndAnimEnded.
	/// Nothing here enforces that order.
	/// </summary>
	public static void LaunchTeamComboUIBeginningAnim()
	{
		if (OnTeamComboBegin != null)
		{
			OnTeamComboBegin();
		}
	}
	/// <summary>
	/// Raises OnTeamComboReadyToLaunchAnim, the step after the intro animation has ended.
	/// </summary>
	public static void TeamComboUIIntroAnimationEnded()
	{
		if (OnTeamComboReadyToLaunchAnim != null)
		{
			OnTeamComboReadyToLaunchAnim();
		}
	}
	/// <summary>
	/// The success flag is forwarded so the end animation can differ between success and failure.
	/// </summary>
	public static void LaunchTeamComboUIEndAnim(bool success)
	{
		if (OnTeamComboReadyToLaunchEndAnim != null)
		{
			OnTeamComboReadyToLaunchEndAnim(success);
		}
	}
	/// <summary>
	/// Raises OnTeamComboEndAnimEnded, the last step of the team combo UI sequence.
	/// </summary>
	public static void TeamComboUIEndAnimationEnded()
	{
		if (OnTeamComboEndAnimEnded != null)
		{
			OnTeamComboEndAnimEnded();
		}
	}

	public static void QTEInteraction()
	{
		if (OnQTEInteraction != null)
		{
			OnQTEInteraction();
		}
	}
	
	/// <summary>
	/// The method name differs from the event it raises, which is OnPlayerDidInteract.
	/// </summary>
	public static void PlayerInteracted()
	{
		if (OnPlayerDidInteract != null)
		{
			OnPlayerDidInteract();
		}
	}

	/// <summary>
	/// Raises OnNewQTEStart with the event type, unlike QTEInteraction and QTESucess, which carry
	/// no arguments.
	/// </summary>
	public static void QTEStart(QTEEvent.EQTEEventType eventType)
	{
		if (OnNewQTEStart != null)
		{
			OnNewQTEStart(eventType);
		}
	}
	
	public static void MoreNickClick()
	{
		if (OnMoreNickClick != null)
		{
			OnMoreNickClick();
		}
	}
	
	public static void Movie()
	{
		if (OnMovie != null)
		{
			OnMovie();
		}
	}

	public static void MenuStart()
	{
		if (OnMenuStart != null)
		{
			OnMenuStart();
		}
	}

	/// <summary>
	/// These two test methods raise their own events and carry no reward or promotion data.
	/// </summary>
	public static void PlayHavenRewardTest()
	{
		if (OnPlayHavenRewardTest != null)
		{
			OnPlayHavenRewardTest();
		}
	}
	
	public static void PlayHavenVirtualGoodPromotionTest()
	{
		if (OnPlayHavenVirtualGoodPromotionTest != null)
		{
			OnPlayHavenVirtualGoodPromotionTest();
		}
	}

	public static void LandsOnTitleScreenAfterLaunch()
	{
		if (OnLandsOnTitleScreenAfterLaunch != null)
		{
			OnLandsOnTitleScreenAfterLaunch();
		}
	}
	
	public static void TurtlePowerSplashStart()
	{
		if (OnTurtlePowerSplashStart != null)
		{
			OnTurtlePowerSplashStart();
		}
	}

	public static void MapLevelsAnimsEnded()
	{
		if (OnMapLevelsAnimsEnded != null)
		{
			OnMapLevelsAnimsEnded();
		}
	}

	/// <summary>
	/// Thumb, story challenge and story level wins are separate events. Raising one does not raise
	/// the others or OnGameWin.
	/// </summary>
	public static void ThumbWon()
	{
		if (OnThumbWon != null)
		{
			OnThumbWon();
		}
	}

	public static void StoryChallengeWon()
	{
		if (OnStoryChallengeWon != null)
		{
			OnStoryChallengeWon();
		}
	}

	public static void StoryLevelWon()
	{
		if (OnStoryLevelWon != null)
		{
			OnStoryLevelWon();
		}
	}

	public static void PerfectFlowLost()
	{
		if (OnPerfectFlowLost != null)
		{
			OnPerfectFlowLost();
		}
	}

	/// <summary>
	/// Carries the target lair state. Arrival is announced separately by
	/// ArrivedInNewTurtlesLairState.
	/// </summary>
	public static void GoToLairState(TurtlesLairManager.ETurtlesLairState lairState)
	{
		if (OnGoToLairState != null)
		{
			OnGoToLairState(lairState);
		}
	}

	/// <summary>
	/// Forwards which turtle completed the mode.
	/// </summary>
	public static void SurvivalModeCompleted(PawnPlayer.TurtleName turtleName)
	{
		if (OnSurvivalModeCompleted != null)
		{
			OnSurvivalModeCompleted(turtleName);
		}
	}

	/// <summary> Sent by AssetBundleManager when a RequestAssetBundle process has cached or downloaded the asset bundle. </summary>
	public static void AssetBundleCacheOrDownloadDone(AssetBundleManager.RequestAssetBundleType requestType, bool success, AssetBundle assetBundle)
	{
		// The success flag and the bundle are forwarded together without this method inspecting
		// either.
		if (OnAssetBundleCacheOrDownloadDone != null)
        {
            OnAssetBundleCacheOrDownloadDone(requestType, success, assetBundle);
        }
	}
	
	/// <summary>
	/// Forwards the completed step unchanged.
	/// </summary>
	public static void FTUECompleteStep(KontagentManager.FTUESteps FTUEStep)
	{
		if (OnFTUECompleteStep != null)
		{
			OnFTUECompleteStep(FTUEStep);
		}
	}

	public static void ChallengeUnlocked(Challenge challenge)
	{
		// The challenge object is forwarded as given.
		if (OnChallengeUnlocked != null) OnChallengeUnlocked(challenge);
	}

	public static void SkinStatucChanged(string name, PlayerParameters.EStatusLocked newStatus)
	{
		// Passes the name with its new lock status. The previous status is not included.
		if (OnSkinStatucChanged != null) OnSkinStatucChanged(name, newStatus);
	}

	/// <summary> Sent when a (audio-triggering) gameplay event occurs. </summary>
	public static void PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent tutoAudioEvent)
	{
		// Skips the call when the value is TutoAudioEvent.None, even if listeners exist, so
		// handlers never need to ignore None themselves.
		if (OnPlayTutoAudioEvent != null && tutoAudioEvent != TutoAudioController.TutoAudioEvent.None)
		{
			OnPlayTutoAudioEvent(tutoAudioEvent);
		}
	}
	
	public static void VirtualGoodSale(string itemName, string itemCategory, int cost)
	{
		// The arguments go out in the order item name, item category, cost. This method does no
		// validation of the cost.
		if (OnVirtualGoodSale != null) OnVirtualGoodSale(itemName, itemCategory, cost);
	}
    #endregion
}
