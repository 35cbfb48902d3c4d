/*
 * Holds the game's tuning values as static fields on one static class. Readonly fields are fixed
 * when the type initializes. The non-readonly ones are switches that other code rewrites at run
 * time, notably TweakablesManager.Awake per build type and SetTestSuperMove for the super-move
 * test. A few static methods build asset bundle file names and remote paths from a bare name plus
 * the platform and file extensions, pick the in-app purchase bundle id format from
 * useAmazonIAPInsteadOfGooglePlay, and toggle the super-move test. Static initializers run in
 * textual order, so derived fields such as pawnAngle must stay below the fields they read.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Tweakables
{
    public static readonly int playerProfileVersion = 1;

    public static readonly string versionsFileName = "solralioFileVersions";

    /// <summary>
    /// The three app links hold one identical value, so retargeting a store means editing each of
    /// them separately.
    /// </summary>
    public static readonly string appRateLink = "https://play.google.com/store/apps/details?id=com.example.combocrew"; 
    public static readonly string appDownloadLink = "https://play.google.com/store/apps/details?id=com.example.combocrew"; 
    public static readonly string appDownloadLinkAmazon = "https://play.google.com/store/apps/details?id=com.example.combocrew"; 
    
    public static readonly string crossPromoFileLink = "http://www.studio.example/files/arena/crosspromoandroid.txt";
    public static readonly string newsFileLink = "http://www.studio.example/files/arena/newsandroidloc.txt";

    /// <summary>
    /// These start empty or off and are not readonly because TweakablesManager.Awake assigns
    /// flurryId, CrittercismAppID and the kontagent fields per build type; code that reads them
    /// before that Awake runs sees these starting values.
    /// </summary>
    public static string flurryId = string.Empty;
    public static string CrittercismAppID = string.Empty;
    public static string kontagentApiKey = string.Empty;
    public static bool kontagentTestMode = false;
    public static bool kontagentEnableDebugging = false;

	/// <summary>
	/// disablePlayhaven starts false; TweakablesManager.Awake keeps it false for DEV_STABLE and
	/// PROD_STABLE and sets it true for the device, hybrid and Amazon build types.
	/// </summary>
	public static bool disablePlayhaven = false;
	public static bool enablePlayhavenPlacementCalls = true;
    public static readonly string fbInvitePictureUrl = "http://studio.example/files/arena/CC_LogoFacebook.png";

    public static readonly string optionsPrivacyPolicyLink = "http://www.publisher.example/info/privacy-policy.html";
    public static readonly string mainMenuPrivacyPolicyLink = "http://www.publisher.example/publisher-assets/copy/legal.html";
    public static readonly string seeTheMovieLink = "http://bit.ly/1kMdhXR";
    public static readonly string seeTheMoviePictureLink = "http://www.movie.example/mobilegame/geo.html";
    public static readonly string eulaLink = "http://www.publisher.example/info/eula.html";
    
    /// <summary>
    /// Ends with a slash, so GetBundleRemotePath can append the bundle file name straight after it
    /// without adding a separator.
    /// </summary>
    public static readonly string remotePath = "http://mobilefiles.publisher.example/tmntmoviegame/";
    /// <summary>
    /// Bundle file names are built as name + bundlePlatformExtension + bundleExtension, so
    /// GameParameters becomes GameParameters.android.unity3d.
    /// </summary>
    public static readonly string bundlePlatformExtension = ".android";
    public static readonly string bundleExtension = ".unity3d";

    public static readonly string gameParametersBundleName = "GameParameters";
    public static readonly string inGameAudioBundleName = "InGameAudio";
    public static readonly string voiceOverAudioBundleName = "bebop_dead";
    
    public static readonly string newsSeparator = "   ||   ";
    public static readonly int tipsAmount = 14;
    public static readonly Color newsHighlightColor = Color.yellow;

    public static readonly string betaTestFormLink = "https://docs.google.com/spreadsheet/viewform?formkey=YOUR_FORM_KEY";

    /// <summary>
    /// readonly fixes only the list reference; the contents, levels 21 and 31, can still be changed
    /// through Add or Remove.
    /// </summary>
    public static readonly List<int> appiraterGoldMedalTriggerLevels = new List<int>{21, 31};
    
    public static readonly int challengesFontSize = 65;
    
    /// <summary>
    /// These flags are not readonly, so run-time code can flip them; TweakablesManager.Awake, for
    /// one, sets useExternalLinks false for the two Amazon stable build types and leaves it true
    /// otherwise.
    /// </summary>
    public static bool showIntroOnlyOnFirstLaunch = false;
    public static bool useExternalLinks = true;
	public static bool useExternalStatFiles = false;
    public static bool testCrashOnPurpose = false;
    public static bool allowLocalization = true;
	
    public static bool allowDownloadOfVO = false;
    
    public static bool enableMoreNickMainScreenButton = true;
    public static bool enableWatchMovieMainScreenButton = true;

    /// <summary>
    /// Read by GetIapBundleId. TweakablesManager.Awake sets it true only for DEV_AMAZON_STABLE and
    /// PROD_AMAZON_STABLE and false for the device and hybrid types, while DEV_STABLE and
    /// PROD_STABLE keep this starting false.
    /// </summary>
    public static bool useAmazonIAPInsteadOfGooglePlay = false;
    public static bool shortcutIapForDevice = false;

    public static readonly bool forceTutorialsWhenNew = true;

    // CHEAT //
    public static bool activeCheatCodes = false;
    /// <summary>
    /// Overwritten in TweakablesManager.Awake: true for the DEV stable and device types, Amazon or
    /// not, and false for the PROD and hybrid types, so this initializer only holds when the build
    /// type reaches the default branch.
    /// </summary>
    public static bool activeGodModeCheatCode = true;
    public static readonly bool unlockAllTrophies = false;
    public static readonly bool disableSurvival = false;

    public static readonly bool disableEnemiesAttacking = false;
    public static bool oneHitDeath = false;

    /// <summary>
    /// SetTestSuperMove(false) clears godModeEnemy, so turning the super-move test off also turns
    /// this off even if it was set on its own.
    /// </summary>
    public static bool godMode = false;
    public static bool godModeEnemy = false;
    public static readonly bool loadAllPowerMoveAnims = false;
    public static bool useThumbControls = false;
    public static bool useSingleSwipeForPowerMoves = true;

    public static readonly bool disableMusic = false;
    public static readonly bool disableSounds = false;

    public static readonly bool disableHudFps = true;

    public static readonly bool enableCounterAnytime = true;
    public static readonly bool showCounterAlert = true;
	
	/// <summary>
	/// Two parallel windows: the plain set covers levels 5 to 18 with a 6.5 s timer, the CC set
	/// levels 1 to 8 with an 8 s timer; each start stays below its end.
	/// </summary>
	public static readonly bool enemyAttackOnlyDuringPowerMoves = true;
	public static readonly int enemyAttackOnlyDuringPowerMovesLevelStart = 5;
	public static readonly int enemyAttackOnlyDuringPowerMovesLevelEnd = 18;
	public static readonly float enemyAttackOnlyDuringPowerMovesTimer = 6.5f; //seconds
	public static readonly bool enemyAttackOnlyDuringPowerMovesCC = true;
	public static readonly int enemyAttackOnlyDuringPowerMovesLevelStartCC = 1;
	public static readonly int enemyAttackOnlyDuringPowerMovesLevelEndCC = 8;
	public static readonly float enemyAttackOnlyDuringPowerMovesTimerCC = 8f; //seconds
	
    // BASIC GAME PARAMS //
    public static readonly float bystandSwitchLocationTime = 2f; //seconds
    public static readonly float minDistanceForDistanceAttack = 2.5f;
    public static readonly float rushExtendedDistanceFromTarget = 2.5f;
    public static readonly float minAttackDistance = 2.5f; //meters
	public static readonly float airAttackVerticalRange = 1.5f;
    public static readonly float ouchSoundRatio = 0.3f;
    public static readonly float lastWaveMusicPitch = 1f;    
    public static readonly float deathBlinkInterval = 0.1f;
    
    public static readonly float guardShakeIntensity = 0.2f;
    public static readonly float guardShakeDuration = 0.1f;

    /// <summary>
    /// Written as 1f / n so the division happens in float, about 0.0667, 0.1 and 0.2; the integer
    /// form 1 / 15 would be 0.
    /// </summary>
    public static readonly float facialTimingShort = 1f / 15;
    public static readonly float facialTimingMedium = 1f / 10;
    public static readonly float facialTimingLong = 1f / 5;

    public static readonly int chargeCameraShakeIndex = 0;
    public static readonly float cameraLerpSmoothness = 2;
    public static readonly float superMoveSpeedModifier = 3.0f;
    
    public static readonly float distanceForShortVersion = 2.0f;

    /// <summary>
    /// A Unity layer index, not a mask; where a LayerMask bit is needed it is 1 &lt;&lt; 8 = 256.
    /// </summary>
    public static readonly int layerPawn = 8;
    
    public static readonly float impulsePropulseValue = 15f;
    public static readonly float minImpulseTargetYToJuggle = 15f;
    public static readonly float minLongRange = 10f;
    
    // SPATIAL TWEAKS //
    public static readonly float cameraAngle = 60f;
    public static readonly float pawnAngleOffset = -15f;
    public static readonly float pawnMenuAngleOffset = 0f;
    /// <summary>
    /// Derived in declaration order: pawnAngle = 60 + (-15) = 45 and pawnMenuAngle = 60 + 0 = 60.
    /// Moving cameraAngle below these lines would make them read its default 0, giving -15 and 0.
    /// </summary>
    public static readonly float pawnAngle = cameraAngle + pawnAngleOffset;
    public static readonly float pawnMenuAngle = cameraAngle + pawnMenuAngleOffset;
    /// <summary>
    /// The complement of cameraAngle in radians: (90 - 60) × Deg2Rad, that is 30° ≈ 0.5236 rad.
    /// </summary>
    public static readonly float cameraComplementAngleRad = (90f - cameraAngle) * Mathf.Deg2Rad;
    
    public static readonly float pawnHalfHeight = 0.75f;
    public static readonly float pawnShadowScaleToRadiusRatio = 1f;

    public static readonly float hitRangeY = 1.3f; //range before colliding in y
    public static readonly float pawnSfxOffsetToCamera = 0.85f; //proportion of the distance from the camera to the pawn, between 0 (free from the pawn) and 1 (stick on the pawn)

    // MOTION TWEAKS
    public static readonly bool enableVariableSpeedMotion = true;
    public static readonly float speedMotionSlow = 0.2f;
    public static readonly float speedMotionFast = 0.8f;
    public static readonly float speedMotionSoundPitch = 0.5f;

    // START SCREEN //
    public static readonly float groundIdleTime = 1f;
    public static readonly float groundIdleTimeDead = 2f;
    public static readonly float groundIdleTimeDeadPlayer = 0.5f;

    // HUD
    public static readonly float comboTimer = 5f;
    public static readonly float comboTimerNewWaveBonus = 2f;
    /// <summary>
    /// Not readonly because SetTestSuperMove overwrites it with 1 or 0.125; once the test is turned
    /// off, the 0.24 starting value is not restored.
    /// </summary>
    public static float superMeterIncrementPerNewMove = 0.24f;
    /// <summary>
    /// Float divisions giving 0.005 per old move and 0.01 for the max, twice the single step.
    /// </summary>
    public static readonly float superMeterIncrementPerOldMove = 1f / 200;
    public static readonly float superMeterIncrementPerOldMoveMax = 1f / 100;
    public static readonly float perfectFlowBonusPercentage = 0.2f;

    public static readonly bool debugLogScore = false;
    
    // PAWN //
    public static readonly float dizzyTime = 4; //seconds
    public static readonly float dizzySfxHeadOffsetY = 0.3f;
    public static readonly float gameLoseTimer = 0.5f; //seconds

    // GAMEMANAGER //
    public static readonly float hpModifierPower = 2.1f;
    public static readonly float damageModifierSlope = 0.3f;
	public static readonly int levelIncrementPerPlaythrough = 15;

    //ATTACK ORIGINALS //
    public static readonly float chargeDamageModifier = 2;

    public static readonly int pawnPropulsedPawnDamage = 1;

    //ENEMY SPAWN //
    public static readonly float projectileAirTime = 1; //secs
    public static readonly float projectileAirTimeOnCounter = 2; //secs
    public static readonly bool useDistanceForCounterable = false;

    // ENEMY CIRCLE SPAWNER //
    public static readonly float enemyRingDistanceFromPlayer = 3;
    public static readonly float enemyRingDistanceInterval = 1;
    public static readonly int enemyRingCount = 3;
    public static readonly int enemyPointPerRing = 12;
    public static readonly float enemyRingDegreesOffsetPerLayer = 10;
    public static readonly float enemyMoveAttackMaxTime = 2; //sec
    public static readonly float enemyOutOfScreenMoveSpeedModifier = 2f;
    public static readonly float enemyRushSpeed = 6.5f;
    public static readonly float dualRushAnticipationStartTime = 2;

    // ENEMY AI //
    public static readonly float enemyAttackInterval = 2;

    public static readonly int maxSuccessiveCounterForNormalTiming = 2;
    public static readonly float attackTimeBuffer = 0;
    public static readonly float attackTimeMinIncrementIfPlayerCharing = 0;
    /// <summary>
    /// Computed at type initialization: 1.5 × 1.5 × 0.01 = 0.0225. DISTANCE_BUFFER_NO_MOVE works
    /// out to 2.4 × 2.4 × 0.01 = 0.0576, while DISTANCE_BUFFER_MOVE_SLOW is a plain literal with no
    /// such scaling.
    /// </summary>
    public static readonly float DISTANCE_BUFFER = 1.5f * 1.5f * 0.01f;
    public static readonly float NOISE_DISTANCE = 0.24f;
    public static readonly float PAWN_MOVE_TO_PLACEMENT_POINT_SPEED_SLOW_MODIFIER = 0.1f;
    public static readonly float DISTANCE_BUFFER_MOVE_SLOW = 2.4025f;
    public static readonly float DISTANCE_BUFFER_NO_MOVE = 2.4f * 2.4f * 0.01f;
    public static readonly float pawnAttackPositionOffset = 0.9f;
    public static readonly float enemySpawnPositionFromMiddle = 2.43f;
    public static readonly float enemySpawnPositionNoise = 2.43f;
    public static readonly float enemySpawnHeight = 10;

    // HUD //
    public static readonly int maxMultiplierValue = 9999;
    public static readonly int frenzyHitLimit = 4;

    // COOLDOWN BAR
    public static readonly float cooldownTime = 1;

    // ALLY //
    public static readonly int allyPawns = 3;

    // COUNTER RATIOS
    public static readonly float successiveCounterRatio1 = 0.35f;
    public static readonly float successiveCounterRatio2 = 0.45f;
    public static readonly float successiveCounterRatio3 = 0.55f;
    public static readonly int enableEnemyGuardOnFirstHitStartLevel = 11;
        
    // SUPER MOVE TEST
    public static bool testSuperMove = false;
    public static bool superMoveSuperSwipePhase = false;
    
    public static readonly float QTETimeScale = 0.0666f;
    public static readonly float QTEDuration = 3;
    public static string teamComboNPCQTEBone = "bn_VertabraeMiddle";
    public static string alternateNPCQTEBone = "bn_VertabraeBottom";
    /// <summary>
    /// Four separate mutable damage values, all 10, so each can be tuned on its own at run time.
    /// </summary>
    public static int QTEdamage_01 = 10;
    public static int QTEdamage_02 = 10;
    public static int QTEdamage_03 = 10;
    public static int QTEdamage_04 = 10;
    
    public static readonly float swipeMashTime = 3;
    public static readonly int swipeMashRepetition = 5;

    //input tweaks
    public static readonly float SingleTouchDelay = .1f;

    public static readonly float TOUCH_DISTANCE_THRESHOLD_SWIPE = 1.2f;
    public static readonly float TOUCH_DISTANCE_THRESHOLP_TAP = 1.6f;

    public static readonly float superMoveMaxDistanceTouchCheckThreshold = 0.2f;

    public static readonly float TAP_TIME_THRESHOLD = 0.2f; //interval of time under which we consider the touch a tap 
    public static readonly float TAP_DISTANCE_THRESHOLD = 0.7f; //mm on screen : distnce we considered the touch moved during the tap

    public static readonly float swipeDistance = 0.6f;
    public static readonly float swipeMinDistanceBeforeHitDetection = 1.25f; // minimum distance the tip of the trail needs to cover to start hit detection (allows a trail to be drawn behind the character before the swipe hit effect and sound are played)
    public static readonly float swipeTrailMaxHitFollowThroughDistance = 3f;
    public static readonly float swipeTrailMaxTimeFollowThroughDistance = 0.2f;
    
    //game constants
    public static readonly float pawnDefaultPositionZ = -1f;
    public static readonly float slowmoDefault = 1f;
    public static readonly float slowmoCoefficient = 0.02f;
    public static readonly float slowmoCoefficientDizzy = 0.5f;

    //SELECTED CHARACTERS
    public static readonly string defaultSelectedCharacter = "mick";

    public static readonly int defaultHpBarLenght = 50;

    public static readonly int baseAvailableSlotAmount = 4;
    public static readonly int baseAvailablePowermoveSetupSlotAmount = 4;

    public static readonly int availableChallengesAmount = 3;

    /// <summary>
    /// 5.0E-05 is 0.00005, half of coinsScoreRatio, which is 0.0001.
    /// </summary>
    public static readonly float healingRatio = 5.0E-05f;
    public static readonly float coinsScoreRatio = 0.0001f;
    public static readonly float coinsEnemyLevelMultiplier = 0.5f;

    /// <summary>
    /// The selected, locked and shop-selected colours share one value (1, 0.8, 0, 1); normal items
    /// use opaque white.
    /// </summary>
    public static readonly Color trainNormalItemTextColor = new Color(1f,1f,1f,1f);
    public static readonly Color trainSelectedItemTextColor = new Color(1f,0.8f,0f, 1f);
    public static readonly Color trainLockedItemTextColor = new Color(1f,0.8f,0f, 1f);

    public static readonly Color shopSelectedItemTextColor = new Color(1f,0.8f,0f, 1f);
    
    public static readonly float rewardPanelStillDuration = 3f;
    
    public static readonly float mainMenuNewsCelerity = 8f;

    public static readonly float tempBeforeTutoDuration = 1f;
    public static readonly float tempBeforeTutoDurationAfterPause = 0.1f;

    /// <summary>
    /// Endless mode ranges as min and max pairs: 3 to 6 waves and 2 to 7 enemies per wave, with a
    /// boss interval of 10.
    /// </summary>
    public static readonly float levelSlope = 0.2f;
    public static readonly int endlessWaveMin = 3;
    public static readonly int endlessWaveMax = 6;
    public static readonly int endlessEnemyPerWaveMin = 2;
    public static readonly int endlessEnemyPerWaveMax = 7;
    public static readonly int endlessBossInterval = 10;
    public static readonly string endlessBossType = "Rocksteady";

    public static readonly bool useEndlessFloorSetup = false;
    public static readonly int endlessFloorNumber = 15;

	 // BONUS REWARD
    public static readonly int rewardChancesCoins = 60;
    public static readonly int rewardChancesPaddos = 10;
    public static readonly int rewardChancesBooster = 30;
    public static readonly int rewardCoinsAmount = 500;
    public static readonly int rewardCoinsAmountSmall = 3;
    public static readonly int rewardCoinsAmountMedium = 9;
    public static readonly int rewardCoinsAmountBig = 25;
    public static readonly int rewardCoinsThresholdMedium = 30;
    public static readonly int rewardCoinsThresholdBig = 300;
    public static readonly int rescueBonusCoins = 50;
    public static readonly float rewardCoinsRangeX = 1f;
    public static readonly float rewardCoinsRangeZ = 0.5f;
    public static readonly float rewardCoinsRangeY = 1.5f;
    public static readonly float rewardCoinsImpulseY = 11f;
    
    //GAME CENTER CONFIG
    public static readonly bool enableGameCenter = true;
    public static readonly bool testGameCenter = false;
    public static readonly bool testFacebook = false;
    public static readonly bool testAssetBundles = false;
    public static readonly string testVOLanguage = "Russian";
    
    //ACHIEVEMENTS MIN VALUES
    public static readonly int alphaDogMinFriendsCount = 5;
    public static readonly int saintBernardMinRescueSuccessCount = 100;
    public static readonly int dramaQueenMinAskRescueCount = 100;
    public static readonly int crewLeaderMinFriendsCount = 5;
    public static readonly int bigPackMinFriendsCount = 20;    
    
    //SWIPE TRAILS
    public static readonly string swipeTrailPrefabPath = "SFX Prefabs/Trails/SwipeTrailObject";

    /// <summary>
    /// Index-aligned with the two message arrays below: all three hold 10 entries, so message i
    /// belongs to language code i, and a new language needs one entry at the same index in each
    /// array. Every message carries a {0} slot for a composite-format argument.
    /// </summary>
    public static readonly string[] cbNotificationLanguages = new string[]{"en", "fr", "it", "de", "es", "pt", "ja", "ko", "ru", "nl"};
    public static readonly string[] cbRelaySentNotification = new string[]{"{0} needs your help!", "{0} a besoin de toi !", "{0} ha bisogno del tuo aiuto!", "{0} braucht deine Hilfe!", "{0} necesita ayuda!", "{0} precisa de sua ajuda!", "{0}が助けを必要としている！", "{0}님이 지원을 요청합니다!", "{0} нужна ваша помощь!", "{0} heeft je hulp nodig!"};
    public static readonly string[] cbRelayCompletedNotification = new string[]{"{0} rescued you!", "{0} t'a secouru !", "{0} ti ha salvato!", "{0} hat dich gerettet!", "{0} te ha rescatado!", "{0} resgatou você!", "{0}が助けてくれた！", "{0}님이 지원을 제공했습니다!", "{0} спас(ла) вас!", "{0} heeft je gered!"};

    /// <summary>
    /// Passes through the BuildVersion singleton's full bundle version string.
    /// </summary>
    public static string GetBundleVersionToDisplay()
    {
        return BuildVersion.GetInstance().GetBundleVersionFull();
    }
    
    /// <summary>
    /// The Amazon path returns the bundle id unchanged; the other path lowercases it, so an id such
    /// as ABC.Game comes back as abc.game.
    /// </summary>
    public static string GetIapBundleId()
    {
        if (useAmazonIAPInsteadOfGooglePlay)
        {
            return BuildVersion.GetInstance().GetBundleId();
        }
        else
        {
            return BuildVersion.GetInstance().GetBundleId().ToLower();
        }
    }
    
    /// <summary>
    /// Concatenates with no separator, so bundleName must be the bare name.
    /// GetBundleRemotePath("InGameAudio") gives remotePath followed by InGameAudio.android.unity3d;
    /// a name that already has the extensions would get them twice.
    /// </summary>
    public static string GetBundleRemotePath(string bundleName)
    {
        return remotePath + bundleName + bundlePlatformExtension + bundleExtension;
    }
    
    /// <summary>
    /// The same file name without remotePath, e.g. voiceOverAudioBundleName becomes
    /// bebop_dead.android.unity3d.
    /// </summary>
    public static string GetBundleName(string bundleName)
    {
        return bundleName + bundlePlatformExtension + bundleExtension;
    }
    
    /// <summary>
    /// Flips the flag first, then applies the new value. Two calls in a row therefore leave
    /// superMeterIncrementPerNewMove at 0.125, not its 0.24 start.
    /// </summary>
    public static void SwitchTestSuperMove()
    {
        testSuperMove = !testSuperMove;
        SetTestSuperMove(testSuperMove);
    }
    
    /// <summary>
    /// true makes each new move add 1 to the super meter; false also clears godModeEnemy and sets
    /// the increment to 1f / 8 = 0.125.
    /// </summary>
    public static void SetTestSuperMove(bool test)
    {
        if (test)
        {
            superMeterIncrementPerNewMove = 1f;
        }
        else
        {
            godModeEnemy = false;
            superMeterIncrementPerNewMove = 1f / 8;
        }
    }
}
