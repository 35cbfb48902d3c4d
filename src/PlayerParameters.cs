/*
 * Keeps the player's saved profile as one JSON object, held in memory as nested string-keyed
 * dictionaries and written as a single PlayerPrefs string by Save. A few values are kept as
 * separate PlayerPrefs entries instead: volumes, age, language, version markers, news and unique
 * ids. A lazily created singleton loads the JSON in Init, rebuilds PlayerCharacter and
 * PlayerAttack objects by merging GameParameters definitions with saved progress, and subscribes
 * to GameEventManager so gameplay events update achievement counters. Profile accessors all go
 * through the private SetValue and GetValue pair, which address a top-level key or a key inside a
 * named sub-dictionary and store ints as longs so the (int)(long) unboxing in getters holds before
 * and after a JSON round trip. SetValue only changes memory, so a value persists once Save runs,
 * which many setters leave to their callers; Reset wipes PlayerPrefs, keeps a few settings and
 * runs Init again.
 */
using System.Collections.Generic;
using System.Linq;
using Ionic.Zlib;
using UnityEngine;
using MiniJSON;
using System;



/// <summary>
/// The object containing all the game parameters that can be customised by the player
/// </summary>
public class PlayerParameters
{
#region Static variables
    /// <summary>
    /// PlayerPrefs key under which Save writes the whole profile JSON and Init reads it back. Every
    /// key string below is a persisted name: changing one makes data saved under the old name
    /// unreachable.
    /// </summary>
    public const string PP_PLAYER_PROFILE_KEY = "PLAYERPARAMETERS";

    /// <summary>
    /// These keys are used as separate PlayerPrefs entries rather than inside the JSON profile; the
    /// two warning prefixes are joined with a version value so each version gets its own flag.
    /// </summary>
    public const string PP_DEVICE_UNIQUE_ID_KEY = "deviceUniqueId";
    public const string PP_HAS_WARNED_FOR_STORE_VERSION_PREFIX = "hasWarnedForStoreVersion";
    public const string PP_HAS_WARNED_FOR_NEWER_REMOTE_VERSION_PREFIX = "hasWarnedForNewerRemoteVersion";
    public const string PP_LAST_NEWS_VERSION = "lastNewsVersion";
    public const string PP_NEWS_KEY = "news";
    public const string PP_GAME_COUNT_KEY = "gameCount";
    public const string IS_FIRST_LAUNCH = "isFirstLaunch";
    public const string PP_CONTROL_MODE_USE_THUMBS = "useThumbs";

    /// <summary>
    /// Current story level, both volumes and the language are also plain PlayerPrefs entries; Reset
    /// keeps language, volumes and age across its PlayerPrefs.DeleteAll, but not the current story
    /// level.
    /// </summary>
    public const string PP_CURRENT_STORY_LEVEL_KEY = "curLevel";
    public const string PP_VOLUME_SOUND = "volumeSound";
    public const string PP_VOLUME_MUSIC = "volumeMusic";
    public const string PP_USED_LANGUAGE = "Language";

    //COPPA
    public const string PP_AGE = "age";

    /// <summary>
    /// Flags stored inside the JSON profile through SetValue; like every profile value they persist
    /// only after Save.
    /// </summary>
    public const string PP_POSTED_ON_FACEBOOK = "postedOnFacebook";
    public const string PP_BOUGHT_A_POWER_MOVE = "boughtPM";
    public const string PP_ALL_LEVELS_UNLOCKED = "allLevelsUnlocked";

    /// <summary>
    /// Version markers kept as PlayerPrefs integers: ppVersion is compared with
    /// Tweakables.playerProfileVersion by UpdatePPVersion, and the two game-parameters versions are
    /// carried across Reset.
    /// </summary>
    public const string PP_CURRENT_VERSION = "ppVersion";
    public const string PP_GAME_PARAMETERS_BUNDLE_ASSET_VERSION_KEY = "gameParametersBundleAssetVersion";
    public const string PP_GAME_PARAMETERS_BUILD_VERSION_KEY = "gameParametersBuildVersion";

    public const string PP_SEE_THE_MOVIE_LINK = "stmlink";

    public const string PP_SURVIVAL_FAIL_COUNT_KEY = "survivalFailCount";

    /// <summary>
    /// Balances and their lifetime totals live in the JSON profile as longs; setMoneyCoin and
    /// setMoneyFist grow a total only by a positive difference, so totals never go down.
    /// </summary>
    public const string PP_MONEY_COIN_KEY = "moneyCoin";
    public const string PP_MONEY_COIN_TOTAL_EARNED_KEY = "moneyCoinTotalEarned";
    public const string PP_MONEY_FIST_KEY = "moneyFist";
    public const string PP_MONEY_FIST_TOTAL_EARNED_KEY = "moneyFistTotalEarned";
    public const string PP_SELECTED_CHARACTER = "selectedCharacter";

    public const string PP_APPIRATER_DONE = "hasConfirmedOrDeclinedAppirater";
    public const string PP_APPIRATER_SHOULD_BE_SHOWN = "appiraterShouldBeShown";

    /// <summary>
    /// Survival bests are top-level profile values; PP_SURVIVAL_COMPLETED_CHARACTER holds a list of
    /// character names without repeats.
    /// </summary>
    public const string PP_BEST_SCORE_SURVIVAL_KEY = "SCORE_SURVIVAL";
	public const string PP_BEST_SCORE_SURVIVAL_CHARACTER_KEY = "SCORE_SURVIVAL_CHARACTER";
    public const string PP_BEST_SURVIVAL_FLOOR_KEY = "BEST_FLOOR";
    public const string PP_SURVIVAL_COMPLETED_CHARACTER = "survivalCompletedCharacter";

    public const string PP_HAS_SEEN_STORY_EXPLANATION_KEY = "storyExp";
    public const string PP_HAS_SEEN_SURVIVAL_EXPLANATION_KEY = "survivalExp";
    public const string PP_HAS_LAUNCHED_A_SURVIVAL_GAME_KEY = "launchedSurvival";
    public const string PP_HAS_SEEN_TWO_HELP_TUTO_KEY = "helpTuto";
    public const string PP_HAS_HAD_A_BOOSTER_KEY = "hadBooster";
    public const string PP_JUST_UNLOCKED_CHAPTER = "justUnlockedChapter";

    public const string PP_HIGHEST_STORY_FLOOR_PLAYED = "highestStoryFloorPlayed";

    /// <summary>
    /// List-valued profile entries. PP_LAST_CHARACTERS is most recent first; the new-attack,
    /// new-gear, new-level and trophy lists queue items still to be shown, filled by the
    /// DidUnlock/DidWin/DidPerfect methods and drained by the matching DidSee/Saw methods. Level
    /// entries are stored as longs.
    /// </summary>
    public const string PP_LAST_CHARACTERS = "lastChars";
	public const string PP_NEW_ATTACKS = "nattacks";
    public const string PP_NEW_GEARS = "ngears";
	public const string PP_CURRENT_SURVIVAL_GAME = "cSurvival";
	public const string PP_CURRENT_TUTO_LEVEL = "cTuto";
    public const string PP_NEW_UNLOCKED_LEVELS = "newUnlockedLevels";
    public const string PP_NEW_WON_LEVELS = "newWonLevels";
    public const string PP_NEW_PERFECT_LEVELS = "newPerfectLevels";
    public const string PP_TROPHIES_TO_UNLOCK = "newUnlockedTrophies";
    
    /// <summary>
    /// Achievement counters, each raised by an add*Total method that saves the profile and
    /// broadcasts the increment and new total.
    /// </summary>
    public const string PP_BOOSTERS_USED_TOTAL = "boostersUsedTotal";
    public const string PP_BREAKABLES_DESTRUCT_TOTAL = "breakablesDestructTotal";
    public const string PP_TURTLE_POWER_ACTIVATED_TOTAL = "turtlePowerActivatedTotal";
    public const string PP_CHARGE_ATTACK_TOTAL = "chargeAttackTotal";
    public const string PP_AIR_ATTACK_TOTAL = "airAttackTotal";
    public const string PP_VO_LANGUAGE = "VO_Language";
    public const string PP_BATTLE_COUNT = "battleCount";
    public const string PP_LAST_LOGIN_DAY = "lastLoginDay";
    public const string PP_LAST_COMPLETED_FTUE_STEP = "lastCompletedFTUEStep";

    public const string PP_BEAT_LEVEL_WITH_SPECIFIC_ENEMY = "beatLevelWithSpecificEnemy";

    /// <summary>
    /// Names of sub-dictionaries inside the profile: SetValue creates one on first write and
    /// GetValue returns the default while it is absent. Keys inside are item names, or numbers
    /// converted with ToString, so round 3 is stored under "3".
    /// </summary>
    public const string PP_CHARACTERS_DICT = "characters";
    public const string PP_ATTACKS_DICT = "attacks";
	public const string PP_TUTOS_DICT = "tutos";
    public const string PP_WRAP_UP_HINTS_DICT = "wrapUpHints";
    public const string PP_CHALLENGES_DICT = "challenges";
	public const string PP_GAMES_DICT = "games";
	public const string PP_SCORES_STORY_DICT = "scoresStory";
    public const string PP_SCORES_STORY_CHARACTER_DICT = "scoresStoryChar";
    /// <summary>
    /// Also sub-dictionary names, as is PP_PERFECT_TEAM_COMBO_STORY_MODE, keyed by level or round
    /// number as text.
    /// </summary>
    public const string PP_STORY_LEVELS_WON_CHARACTERS = "storyWonCharacters";
    public const string PP_TUTO_ROUNDS_PLAYED_STATUS_DICT = "playedTutoRounds";
    public const string PP_CONSUMABLES_DICT = "consumables";
    public const string PP_CROSS_PROMO_DICT = "crossPromo";
    public const string PP_HIDDEN_REWARDS_DICT = "hiddenRewards";
    public const string PP_ROUND_REWARDS_DICT = "roundRewards";
    public const string PP_SURVIVAL_END_REWARDS_DICT = "survivalEndRewards";
    public const string PP_PERFECT_FLOW_DICT = "perfectFlow";
    public const string PP_SKINS_DICT = "skins";
    public const string PP_STAT_FILE_VERSIONS_DICT = "statFileVersions";
    public const string PP_PERFECT_TEAM_COMBO_STORY_MODE = "perfectTeamComboStoryMode";

#endregion

#region Instance

    /// <summary>
    /// Single shared instance, created and initialised by getInstance on first use; the private
    /// constructor leaves getInstance as the only way to obtain it.
    /// </summary>
    private static PlayerParameters instance = null;

    /// <summary>
    /// Raised after the matching value changes so listeners can refresh; Reset also raises the two
    /// money events and ThumbsAmountChanged. Each raise checks for null first, so having no
    /// subscribers is fine.
    /// </summary>
    public event PlayerParametersEvent MoneyCoinChanged;
    public event PlayerParametersEvent MoneyFistChanged;
    public event PlayerParametersEvent NewsChanged;
    public event PlayerParametersEvent ThumbsAmountChanged;
    public event PlayerParametersEvent SurvivalFailCountChanged;

    public delegate void PlayerParametersEvent();

    /// <summary>
    /// Lock state of characters, attacks and skins. Game data gives it as a number and skins are
    /// saved as a number, so these explicit values are part of the stored format and must not be
    /// renumbered.
    /// </summary>
    public enum EStatusLocked
    {
        Unlocked = 0,
        Locked = 1,
        Secret = 2,
        Invisible = 3,
        Special = 4
    }

    /// <summary>
    /// Process-wide flags: processPlayerProfileVersion makes UpdatePPVersion compare versions once
    /// per launch, and newPlayerProfileVersion records whether that comparison found a change.
    /// Being static, they survive Reset, so a Reset does not repeat the check.
    /// </summary>
    private static bool processPlayerProfileVersion = false;
    private static bool newPlayerProfileVersion = false;

    private PlayerParameters()
    {
    }

    /// <summary>
    /// Static, so it can be asked before the singleton exists; the first call runs the version
    /// comparison and later calls just return the recorded result.
    /// </summary>
    public static bool IsNewPlayerProfileVersion()
    {
        if (!processPlayerProfileVersion)
        {
            UpdatePPVersion();
        }

        return newPlayerProfileVersion;
    }


    /// <summary>
    /// The first caller pays for Init, which reads PlayerPrefs, loads characters from
    /// GameParameters and subscribes to game events, so GameParameters must already be loaded by
    /// then.
    /// </summary>
    public static PlayerParameters getInstance() {
        if (instance == null) {
            instance = new PlayerParameters();
            instance.Init();
        }
        return instance;
    }

    /// <summary>
    /// Live profile: top-level values are strings, bools, longs, lists or nested dictionaries, as
    /// produced by the JSON parser or written by SetValue. Only Save persists it.
    /// </summary>
    private Dictionary<string, object> playerParametersDict;
    /// <summary>
    /// Counter behind getGameUniqueId, mirrored in PlayerPrefs under PP_GAME_COUNT_KEY and reloaded
    /// by Init.
    /// </summary>
    private static int gameCount;
    /// <summary>
    /// Built by loadCharacters with one entry per character defined in GameParameters; several
    /// getters index it directly, and the indexer throws KeyNotFoundException for an unknown name.
    /// </summary>
    public Dictionary<string, PlayerCharacter> charactersDict;
    public Dictionary<string, object> cbdDict;
    

    /// <summary>
    /// Initializes an instance of P.Parameters.
    /// </summary>
    public void Init()
    {
        Logger.Log(Logger.Mask_Startup, "Creating instance of Player Parameters.");
        // When localization is disabled the language is forced to English; otherwise the saved
        // choice is used, defaulting to the device's system language name.
        string language = Tweakables.allowLocalization ? PlayerPrefs.GetString(PlayerParameters.PP_USED_LANGUAGE, Application.systemLanguage.ToString()): "English";
        
        // fallback english:
        if (Helper.GetSystemLanguage(language) == SystemLanguage.English)
        {
            // Any language that Helper maps to English is rewritten as the literal name and saved,
            // so later reads see one consistent value.
            language = "English";
            PlayerPrefs.SetString(PlayerParameters.PP_USED_LANGUAGE, "English");
        }
        
        Localization.language = language;
        ForeignFontManager.instance.Init();

        string jsonPlayerParameters = PlayerPrefs.GetString(PlayerParameters.PP_PLAYER_PROFILE_KEY, string.Empty);

        // An empty stored string means no profile was ever saved, or PlayerPrefs was wiped by
        // Reset, so an empty dictionary is started. Otherwise the parsed JSON replaces whatever
        // the instance held in memory, and unsaved changes are lost.
        if (jsonPlayerParameters.CompareTo(string.Empty) == 0) {
            Logger.Log(Logger.Mask_Startup, "New player parameters!");
            this.playerParametersDict = new Dictionary<string, object>();
        }
        else {
            Logger.Log(Logger.Mask_Startup, "Got existing parameters");
            this.playerParametersDict = (Dictionary<string, object>)Json.Deserialize(jsonPlayerParameters);
        }
	
		// Loads the static counter used by getGameUniqueId; after Reset's wipe it restarts at 0.
		gameCount = PlayerPrefs.GetInt(PlayerParameters.PP_GAME_COUNT_KEY, 0);
        
        // Needs the profile dictionary set above, because character and attack state is merged
        // from it; characters and attacks seen for the first time are written into the profile
        // here but not saved.
        loadCharacters();

        // A saved control mode wins over the Tweakables default, which is used only when nothing
        // is stored.
        Tweakables.useThumbControls = PlayerPrefsX.GetBool(PlayerParameters.PP_CONTROL_MODE_USE_THUMBS, Tweakables.useThumbControls);
        
            
        // Does nothing after the first run in this process, because the static flag is already
        // set.
        UpdatePPVersion();

        // Audio
        float volumeRatio = GetVolumeSound();
        // Pushes the stored volumes to audio listeners before this object subscribes to
        // OnAudioVolumeChange, so these broadcasts are not written back to PlayerPrefs.
        GameEventManager.AudioVolumeChange(VolumeSetter.AudioType.Sound, volumeRatio);
        
        volumeRatio = GetVolumeMusic();
        GameEventManager.AudioVolumeChange(VolumeSetter.AudioType.Music, volumeRatio);
        
        // A reset runs Init again on this instance: its earlier subscriptions go first.
        UnsubscribeFromGameEvents();
        // Subscribing right after the unsubscribe keeps exactly one subscription per handler,
        // however many times Init runs.
        GameEventManager.OnAudioVolumeChange += OnAudioVolumeChange;
        
        GameEventManager.OnBreakableBreak += OnBreakableBreak;
        GameEventManager.OnTeamComboReadyToLaunchAnim += OnTeamComboReadyToLaunchAnim;
        GameEventManager.OnSurvivalRoundFailed += OnSurvivalRoundFailed;
        GameEventManager.OnPlayerTargetHitSuccess += OnPlayerTargetHitSuccess;
        GameEventManager.OnTargetHit += OnTargetHit;
        GameEventManager.OnGameReadyToStart += OnGameReadyToStart;
		GameEventManager.OnPlayerLaunchedASurvivalGame += OnPlayerLaunchedASurvivalGame;
    }

    /// <summary>
    /// Called when a character parameter has been changed.
    /// Saves the file.
    /// </summary>
    public void saveCharacter(PlayerCharacter character) {
        // Stores the character's JSON text under its name in the characters sub-dictionary and
        // signals the save; this method itself does not call Save.
        SetValue(character.name, character.getJsonPlayer(), PP_CHARACTERS_DICT);
        GameEventManager.SaveCharacter();
    }
    /// <summary>
    /// Same storage and event, for callers that already hold the character JSON.
    /// </summary>
    public void saveCharacter(string characterName, string characterJson) {
        SetValue(characterName, characterJson, PP_CHARACTERS_DICT);
        GameEventManager.SaveCharacter();
    }

    /// <summary>
    /// Cleans the PlayerPrefs and set them to default.
    /// </summary>
    public void Reset()
    {
        Logger.Log(Logger.Mask_All, "Reset player parameters.");
        // Values read before PlayerPrefs.DeleteAll so they can be written back. Everything else is
        // erased, including the device unique id, the game counter, the profile JSON and the
        // first-launch flag.
        string languageTemp = PlayerPrefs.GetString(PlayerParameters.PP_USED_LANGUAGE);
        float volumeRatioMusicTemp = GetVolumeMusic();
        float volumeRatioSoundTemp = GetVolumeSound();
        int ageTemp = GetUserAge();
        int oldGameParametersBuildVersion = PlayerParameters.getGameParametersBuildVersion();
        int oldGameParametersBundleVersion = PlayerParameters.getGameParametersBundleAssetVersion();        
        PlayerPrefs.DeleteAll();
        // Achievements are reset with the wipe, before Init rebuilds the profile.
        GameEventManager.ResetAchievements();
        PlayerPrefs.SetString(PlayerParameters.PP_USED_LANGUAGE, languageTemp);
        setGameParametersVersion(oldGameParametersBuildVersion, oldGameParametersBundleVersion);
        // Init now finds no profile JSON, starts an empty dictionary, rebuilds characters in their
        // default state and subscribes again; the static version check does not rerun.
        Init();
        // These broadcasts come after Init has subscribed OnAudioVolumeChange, so they also write
        // the kept volumes back through SetVolumeMusic and SetVolumeSound, which each save the
        // profile.
        GameEventManager.AudioVolumeChange(VolumeSetter.AudioType.Music, volumeRatioMusicTemp);
        GameEventManager.AudioVolumeChange(VolumeSetter.AudioType.Sound, volumeRatioSoundTemp);
        // Restores the kept age, which also raises the age event; an age never set comes back as
        // -1.
        SetUserAge(ageTemp);
        ChallengesManager.instance.Initialize();
        OnlineScoreManager.instance.Reset();
        ( ( SOLRALIOFrontendTutosManager ) GameObject.FindObjectOfType( typeof( SOLRALIOFrontendTutosManager ) ) ).Reset();
        
        // boost update:
        if (MoneyFistChanged != null)
        {
            // Listeners of these events now read zero balances and zero thumbs from the fresh
            // profile.
            MoneyFistChanged.Invoke();
        }

        if (MoneyCoinChanged != null)
        {
            MoneyCoinChanged.Invoke();
        }
        if (ThumbsAmountChanged != null)
        {
            ThumbsAmountChanged.Invoke();
        }

        // In the Turtles Lair menu, the displayed pawn is switched to its now-default skin. The
        // pawn object is activated for the skin change and then returned to its earlier active
        // state.
        if (MenuManager.getInstance().menuState == MenuManager.EMenuState.TurtlesLair)
        {
            TurtlesLairManager tlManager = TurtlesLairManager.instance;

            if (tlManager.currentDisplayedPawn != null)
            {
                bool isActive = tlManager.playingPawn.activeSelf;       //Deletion fix
                NGUITools.SetActive(tlManager.playingPawn, true);
                GameEventManager.SkinChangeRequest(tlManager.currentDisplayedPawn, GetCurrentSkinForCharacter(tlManager.currentDisplayedPawnName));
                NGUITools.SetActive(tlManager.playingPawn, isActive);
            }

            tlManager.characterSelection.ResetWeapons();
        }
    }

     /// <summary>
     /// Stores the broadcast ratio for the matching audio type; any other audio type is ignored.
     /// </summary>
     void OnAudioVolumeChange(VolumeSetter.AudioType type, float volumeRatio)
    {
        if (type == VolumeSetter.AudioType.Sound)
        {
            SetVolumeSound(volumeRatio);
        }
        else if (type == VolumeSetter.AudioType.Music)
        {
            SetVolumeMusic(volumeRatio);
        }
    }

    ~PlayerParameters()
    {
        UnsubscribeFromGameEvents();
    }

    /// <summary>
    /// In C#, removing a handler that is not subscribed has no effect, so this also works before
    /// the first subscription.
    /// </summary>
    private void UnsubscribeFromGameEvents()
    {
        // OnAudioVolumeChanged
        GameEventManager.OnAudioVolumeChange -= OnAudioVolumeChange;

        GameEventManager.OnBreakableBreak -= OnBreakableBreak;
        GameEventManager.OnTeamComboReadyToLaunchAnim -= OnTeamComboReadyToLaunchAnim;
        GameEventManager.OnSurvivalRoundFailed -= OnSurvivalRoundFailed;
        GameEventManager.OnPlayerTargetHitSuccess -= OnPlayerTargetHitSuccess;
        GameEventManager.OnTargetHit -= OnTargetHit;
        GameEventManager.OnGameReadyToStart -= OnGameReadyToStart;
		GameEventManager.OnPlayerLaunchedASurvivalGame -= OnPlayerLaunchedASurvivalGame;
    }

    /// <summary>
    /// Converts the current player parameter dictionnary to save it.
    /// </summary>
    public string GetPlayerParametersString() {
        // Same JSON that Save writes, returned without touching PlayerPrefs.
        return Json.Serialize(this.playerParametersDict);
    }

    /// <summary>
    /// Sets the given value for the given key.
    /// </summary>
    private void SetValue(string aKey, object aValue, string subdictKey = "") {
        // if it's an int type, store it as long (Mini Json issue, i think):
        if (aValue.GetType() == typeof(int))
        {
            // Boxed ints become boxed longs so getters can unbox with (long), whether the value
            // came from here or from the JSON parser: SetValue(key, 5) stores 5L.
            long temp = (int)aValue;
            aValue = temp;
        }

        // An empty subdictKey writes at the top level; any other value names a sub-dictionary,
        // which is created on first use. An existing key is overwritten, never duplicated.
        if (subdictKey.CompareTo(string.Empty) == 0)
        {
            if (this.playerParametersDict.ContainsKey(aKey))
            {
                this.playerParametersDict[aKey] = aValue;
            }
            else
            {
                this.playerParametersDict.Add(aKey, aValue);
            }
        }
        else
        {
            if (!this.playerParametersDict.ContainsKey(subdictKey))
            {
                this.playerParametersDict.Add(subdictKey, new Dictionary<string, object>());
            }

            Dictionary<string, object> subDict = this.playerParametersDict[subdictKey] as Dictionary<string, object>;

            if (subDict.ContainsKey(aKey))
            {
                subDict[aKey] = aValue;
            }
            else
            {
                subDict.Add(aKey, aValue);
            }
        }
    }

    /// <summary>
    /// Gets the selected value for the given key. Returns the default value if the key does not exist.
    /// </summary>
    private object GetValue(string aKey, object defaultValue, string subdictKey = "") {
        // Lookup mirrors SetValue: top level for an empty subdictKey, otherwise inside the named
        // sub-dictionary. Each not-found path widens an int default to long, so a missing key with
        // default 0 returns 0L and the callers' (long) unboxing still works.
        if (subdictKey.CompareTo(string.Empty) == 0)
        {
            if (this.playerParametersDict.ContainsKey(aKey))
            {
                return this.playerParametersDict[aKey];
            }
            else
            {
                if (defaultValue != null && defaultValue.GetType() == typeof(int))
                {
                    long temp = (int)defaultValue;
                    return temp;
                }

                // A reference-type default comes back as the same object and is not stored;
                // callers such as DidUnlockNewAttack pass the list back to SetValue to keep their
                // changes.
                return defaultValue;
            }

        }

        // A missing sub-dictionary yields the default without being created; only SetValue creates
        // sub-dictionaries.
        if (!this.playerParametersDict.ContainsKey(subdictKey))
        {
            if (defaultValue != null && defaultValue.GetType() == typeof(int))
            {
                long temp = (int)defaultValue;
                return temp;
            }
            return defaultValue;
        }

        Dictionary<string, object> subDict = this.playerParametersDict[subdictKey] as Dictionary<string, object>;

        // A value under subdictKey that is not a dictionary gives null from the as-cast and is
        // treated like a missing key.
        if (subDict == null || !subDict.ContainsKey(aKey))
        {
            if (defaultValue != null && defaultValue.GetType() == typeof(int))
            {
                long temp = (int)defaultValue;
                return temp;
            }
            return defaultValue;
        }

        // Returns the stored object itself, so a returned list or dictionary is live profile data:
        // changing it changes the profile even without SetValue.
        return subDict[aKey];
    }

    /// <summary>
    /// Computes the current player parameters dictionary and store it in PlayerPrefs.
    /// </summary>
    public void Save()
    {
        Logger.Log(Logger.Mask_PlayerParameters, "Save PP");
        // Serializes the whole profile into one string under PP_PLAYER_PROFILE_KEY. Unity keeps
        // PlayerPrefs in memory until PlayerPrefs.Save or a normal quit writes them to disk.
        string jsonSerialized = Json.Serialize(this.playerParametersDict);

        PlayerPrefs.SetString(PlayerParameters.PP_PLAYER_PROFILE_KEY, jsonSerialized);
    }

	//Unique id generation
	//note: keeping the methods here for retro-compatibility with old save system
	//**********************************************************************************
	public string getGameUniqueId() {
		// Returns the count before incrementing it, and the new count goes straight to
		// PlayerPrefs, outside the JSON profile. Example: count 4 returns "<device id>_4" and
		// stores 5.
		int gameId = gameCount;
		gameCount++;
		PlayerPrefs.SetInt(PlayerParameters.PP_GAME_COUNT_KEY, gameCount);
		return getDeviceUniqueId() + "_" + gameId.ToString();
	}
	
	public string getDeviceUniqueId() {
		// Generated once and cached in PlayerPrefs; Reset's DeleteAll removes it, so the next call
		// after a Reset creates a new id.
		string uniqueId = PlayerPrefs.GetString(PlayerParameters.PP_DEVICE_UNIQUE_ID_KEY, string.Empty);
		if(string.IsNullOrEmpty(uniqueId)) {
			uniqueId = newUniqueId();
			PlayerPrefs.SetString(PlayerParameters.PP_DEVICE_UNIQUE_ID_KEY, uniqueId);
		}
		return uniqueId;
	}


    private string newUniqueId() {
        // Create a new random seed to generate a new unique id during a new save.
        System.Random random = new System.Random();
        // The id has four hyphen-separated parts: the system language name, the whole seconds
        // since this fixed origin in hexadecimal, a hexadecimal value derived from Time.time, and
        // a hexadecimal random number below 10000000.
        System.DateTime origin = new System.DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
        double currentUnixTime = (System.DateTime.UtcNow - origin).TotalSeconds;
		string temp = Application.systemLanguage +"-"+ string.Format("{0:X}", (int)currentUnixTime) + "-" + string.Format("{0:X}", (int)Time.time * 1000000) + "-" + string.Format("{0:X}", random.Next(10000000));
        Debug.Log("Generated Unique ID: " + temp);
        return temp;
    }
    //**********************************************************************************


    /// <summary>
    /// Sets the player profile version of the last play session in PlayerPrefs
    /// and compares it with the one of the current build.
    /// </summary>
    private static void UpdatePPVersion()
    {
        // A stored -1 means no version was recorded yet, on a first run or after Reset's wipe: the
        // current version is stored and nothing is flagged. A different stored value sets the
        // flag, raises the event and stores the current version; an equal value changes nothing.
        // Example: stored 3 with build 4 flags, while stored -1 does not.
        if (!processPlayerProfileVersion) {
            Debug.LogWarning("UpdatePPVersion");
            int lastUsedPPVersion = GetPlayerProfileVersion();
            
            if (lastUsedPPVersion == -1) {
                SetPlayerProfileVersion(Tweakables.playerProfileVersion);
            }
            else if (lastUsedPPVersion != Tweakables.playerProfileVersion) {
                newPlayerProfileVersion = true;
                GameEventManager.NewPlayerProfileVersion();
                SetPlayerProfileVersion(Tweakables.playerProfileVersion);
            }
            processPlayerProfileVersion = true;
            
            Debug.LogWarning("newPlayerProfileVersion: " + PlayerParameters.newPlayerProfileVersion); 
        }
    }

    private static int GetPlayerProfileVersion()
    {
        return PlayerPrefs.GetInt(PlayerParameters.PP_CURRENT_VERSION, -1);
    }
    private static void SetPlayerProfileVersion(int ppVersion)
    {
        PlayerPrefs.SetInt(PlayerParameters.PP_CURRENT_VERSION, ppVersion);
    }
   
    /// <summary>
    /// Instance counterpart of IsNewPlayerProfileVersion; it reads the flag without triggering the
    /// comparison, which Init has already run by the time an instance exists.
    /// </summary>
    public bool HasNewPlayerProfileVersion()
    {
        return PlayerParameters.newPlayerProfileVersion;
    }



#endregion
		
			///////// O=° CHARACTER-RELATED METHODS °=O ///////////

		/*
     * Characters related functions
     * Special getters functions.
     * 
     */


    /// <summary>
    /// Gets the list of the characters from the parameters and creates an instance of it.
    /// </summary>
    public void loadCharacters()
    {
        Logger.Log(Logger.Mask_Startup, "Loading characters");
        // Rebuilt from scratch on each call, in the order GameParameters lists characters; a
        // character present only in the saved profile is not loaded.
        this.charactersDict = new Dictionary<string, PlayerCharacter>();

        foreach (KeyValuePair<string, object> gameCharacter in  GameParameters.GetInstance().characters)
        {
            string characterName = gameCharacter.Key;
            PlayerCharacter characterObject = null;
            Dictionary<string, object> gameCharacterList = (Dictionary<string, object>)gameCharacter.Value;
            // Saved character JSON, or an empty string when this character was never stored, which
            // is what marks a new character.
            string charJson = (string)GetValue(characterName, string.Empty, PlayerParameters.PP_CHARACTERS_DICT);

            if (charJson.CompareTo(string.Empty) == 0) {
                // If it is a new character, create it in player parameters.
                Debug.Log(characterName + " could not be found in PlayerParameters; creating it.");
                // Parsed game data holds the lock status as a long, hence the double cast into the
                // enum.
                PlayerParameters.EStatusLocked newStatusLocked = (PlayerParameters.EStatusLocked)(int)(long)gameCharacterList["status_locked"];
                characterObject = new PlayerCharacter(characterName, newStatusLocked);

                if (GameParameters.GetInstance().attackList.ContainsKey(characterName)) {
                    // A null assigned-attacks dictionary tells loadAttacksForCharacter that this
                    // character is new: attacks take their initial slot assignment, and locked
                    // ones count as already seen.
                    loadAttacksForCharacter(characterObject, null);
                }
                else {
                    Debug.LogWarning("Game parameters do not contain attack list for " + characterName);
                }
                
                // Writes the new character into the profile so later loads take the saved path;
                // Save is not called here.
                SetValue(characterName, characterObject.getJsonPlayer(), PlayerParameters.PP_CHARACTERS_DICT);

            }
            else {
                //Else, get it from the player parameters.
                characterObject = PlayerCharacter.PlayerCharacterFromJson(charJson);

                // The same JSON is parsed again to reach the "aa" entry, the character's slot
                // assignments keyed by attack name; it is read unconditionally for every saved
                // character.
                Dictionary<string, object> savedCharacterDict = (Dictionary<string, object>)Json.Deserialize(charJson);
                Dictionary<string, object> characterAssignedAttacks = (Dictionary<string, object>)savedCharacterDict["aa"];

                if (GameParameters.GetInstance().attackList.ContainsKey(characterName)) {
                    loadAttacksForCharacter(characterObject, characterAssignedAttacks);
                }
                else {
                    Debug.LogWarning("Game parameters do not contain attack list for " + characterName);
                }

            }
         
            // These fields are taken from game parameters on every load, whatever was saved. Each
            // purchase id is the bundle id, a dot and the per-store id, so bundle "b" with id "x"
            // gives "b.x".
            characterObject.costsRealMoney = (bool)gameCharacterList["real_money"];


            characterObject.appleId =  Tweakables.GetIapBundleId() + "." + (string)gameCharacterList[GameParameters.GetIapAppleIdKey()];
            characterObject.androidId =  Tweakables.GetIapBundleId() + "." + (string)gameCharacterList[GameParameters.GetIapGoogleIdKey()];
            characterObject.amazonId =  Tweakables.GetIapBundleId() + "." + (string)gameCharacterList[GameParameters.GetIapAmazonIdKey()];
            
            characterObject.attacksAtlas = (string)gameCharacterList["attacks_atlas"];
            characterObject.messageAtlas = (string)gameCharacterList["message_atlas"];
            // Add would throw on a duplicate name, which cannot happen here because the names are
            // the keys of a dictionary.
            this.charactersDict.Add(characterName, characterObject);
        }
    }

    /// <summary>
    /// Gets the list of attacks from 
    /// Game Parameters and Player Parameters
    /// and creates the objects for a given character.
    /// </summary>
    public void loadAttacksForCharacter(PlayerCharacter characterObject, Dictionary<string, object> assignedAttacksDict)
    {

        string characterName = characterObject.name;
        
     
        // The attack list and animation settings are indexed by character name without checks;
        // both callers test attackList.ContainsKey first.
        Dictionary<string, object> gameCharacterAttackDict =  (Dictionary<string, object>)GameParameters.GetInstance().attackList[characterName];

        foreach (KeyValuePair<string, object> attackDict in  gameCharacterAttackDict)
        {
            string attackName = attackDict.Key;
            Dictionary<string, object> gameCharacterAttackDetailsDict = (Dictionary<string, object>)attackDict.Value;
            // Static attack data (animation, cost, currency type, lock status) is rebuilt from
            // game parameters on each load. hasBeenSeen starts false and may be replaced from
            // saved data below.
            PlayerAttack attackObject = new PlayerAttack(attackName);
            attackObject.characterName = characterName;
            attackObject.animSequence = GameParameters.GetInstance().animSettingsDictionary[characterName][(string)gameCharacterAttackDetailsDict["anim_id"]];
            attackObject.animId = (string)gameCharacterAttackDetailsDict["anim_id"];
            attackObject.cost = (int)(long)gameCharacterAttackDetailsDict["cost"];
            attackObject.costsFistos = (bool)gameCharacterAttackDetailsDict["fists"];
            attackObject.SetStatusLockedWithoutSaving((PlayerParameters.EStatusLocked)(int)(long)gameCharacterAttackDetailsDict["status_locked"]);
            attackObject.hasBeenSeen = false;
            
            //Tries to get the dictionnary corresponding to the attack in the player parameters.
            //If it does not exist, creates it.
            Dictionary<string, object> emptyAttackDict = new Dictionary<string, object>();

            // Saved attack state from the attacks sub-dictionary; the fresh empty dictionary is
            // only a default and is not stored.
            Dictionary<string, object> attackFromPlayerParameters = (Dictionary<string, object>)GetValue(attackName, emptyAttackDict, PlayerParameters.PP_ATTACKS_DICT);



            //Checks that the attack dictionary in player parameters is not empty.


            if (attackFromPlayerParameters.ContainsKey("sl"))
            {
                // The presence of "sl" marks a saved attack, whose saved values then overwrite the
                // defaults set above.
                attackObject.FillWithAttackDict(attackFromPlayerParameters);
            }
            else {
                // Attack not saved yet. For a brand-new character a locked attack is marked seen,
                // so a new profile reports no unseen attacks; for an existing character a newly
                // added locked attack stays unseen. Either way it is written into the profile now.
                if (assignedAttacksDict == null && attackObject.statusLocked == EStatusLocked.Locked) {
                    attackObject.hasBeenSeen = true;
                }
                saveAttack(attackObject);
            }

            // The order index is set after FillWithAttackDict, so the game data value is always
            // the one kept.
            attackObject.index = (int)(long)gameCharacterAttackDetailsDict["index"];
            
            string touchType = null;

            // Slot code source: the game default for a new character, the saved assignment for an
            // existing one, and empty (unassigned) when the saved assignments do not mention this
            // attack.
            if (assignedAttacksDict == null) {
                touchType = (string)gameCharacterAttackDetailsDict["initial_setting"];
            }
            else if (assignedAttacksDict.ContainsKey(attackName))
            {
                touchType = (string)assignedAttacksDict[attackName];
            }
            else {
                touchType = string.Empty;
            }

            // Codes "lr", "rl", "uu" and "dd" bind the attack to that slot, replacing any attack
            // an earlier iteration put there; any other non-empty code marks it assigned without
            // giving it a slot.
            if (touchType.CompareTo(string.Empty) != 0)
            {
                attackObject.isAssigned = true;

                if (touchType.CompareTo("lr") == 0)
                {
                    attackObject.touchType = PlayerAttack.EPowerMoveTouchType.LeftRight;

                    if (characterObject.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.LeftRight))
                    {
                        characterObject.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.LeftRight] = attackObject;
                    }
                    else {
                        characterObject.assignedAttackDict.Add(PlayerAttack.EPowerMoveTouchType.LeftRight, attackObject);
                    }
                    
                }
                else if (touchType.CompareTo("rl") == 0)
                {
                    attackObject.touchType = PlayerAttack.EPowerMoveTouchType.RightLeft;

                    if (characterObject.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.RightLeft))
                    {
                        characterObject.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.RightLeft] = attackObject;
                    }
                    else {
                        characterObject.assignedAttackDict.Add(PlayerAttack.EPowerMoveTouchType.RightLeft, attackObject);
                    }
                }
                else if (touchType.CompareTo("uu") == 0)
                {
                    attackObject.touchType = PlayerAttack.EPowerMoveTouchType.UpUp;
                    if (characterObject.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.UpUp))
                    {
                        characterObject.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.UpUp] = attackObject;
                    }
                    else {
                        characterObject.assignedAttackDict.Add(PlayerAttack.EPowerMoveTouchType.UpUp, attackObject);
                    }
                }
                else if (touchType.CompareTo("dd") == 0)
                {
                    attackObject.touchType = PlayerAttack.EPowerMoveTouchType.DownDown;
                    if (characterObject.assignedAttackDict.ContainsKey(PlayerAttack.EPowerMoveTouchType.DownDown))
                    {
                        characterObject.assignedAttackDict[PlayerAttack.EPowerMoveTouchType.DownDown] = attackObject;
                    }
                    else {
                        characterObject.assignedAttackDict.Add(PlayerAttack.EPowerMoveTouchType.DownDown, attackObject);
                    }
                }

            }
            attackObject.ParsePropertiesAndDamages();

            characterObject.attackList.Add(attackObject);
        }

        // The final order comes from PlayerAttack.compare, not from the order of the game data.
        characterObject.attackList.Sort(PlayerAttack.compare);
    }

    /// <summary>
    /// Saves the given attack in PlayerParameters.
    /// Should be called every time any of its values changes.
    /// </summary>
    public void saveAttack(PlayerAttack attack) {
        // Overwrites the attack's entry in the attacks sub-dictionary; it persists only after a
        // later Save.
        SetValue(attack.attackName, attack.GetAttackDict(), PlayerParameters.PP_ATTACKS_DICT);
        GameEventManager.SaveAttack();
    }

    public bool IsThereAnUnseenAttack()
    {
        bool returnValue = false;

        // True as soon as one unlocked character has a locked attack not yet seen; locked
        // characters are skipped.
        foreach (KeyValuePair<string, PlayerCharacter> playerCharacterPair in charactersDict)
        {
            if (playerCharacterPair.Value.statusLocked == EStatusLocked.Unlocked)
            {
                if (IsThereAnUnseenAttack(playerCharacterPair.Key))
                {
                    returnValue = true;
                    break;
                }
            }
        }

        return returnValue;

    }

    public bool IsThereAnUnseenAttack(string character)
    {
        bool returnValue = false;
        // The indexer throws KeyNotFoundException for a name not in charactersDict. An attack
        // counts as unseen only while it is Locked and hasBeenSeen is false.
        PlayerCharacter playerCharacter = charactersDict[character];

        foreach (PlayerAttack attack in playerCharacter.attackList)
        {
            if (attack.statusLocked == EStatusLocked.Locked && !attack.hasBeenSeen) {
                returnValue = true;
                break;
            }
        }

        return returnValue;

    }

    /// <summary>
    /// Returns the attack object whose name is passes as parameter.
    /// </summary>
    public PlayerAttack GetAttack(string attackName)
    {
        // Linear search over every character's attacks that returns the first match, so a name
        // shared by two characters resolves to the first in dictionary order. Null when nothing
        // matches.
        foreach (KeyValuePair<string, PlayerCharacter> player in getInstance().charactersDict) {
            foreach (PlayerAttack attack in player.Value.attackList) {
                if (attack.attackName.Equals(attackName)) {
                    return attack;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the amount of unlocked and total attack
    /// 
    /// If a character is specified, gets the information of this character and ignores the other ones.
    /// An empty string as specific character gets all the attacks for all the characters.
    /// </summary>
    public void GetAttackUnlockedAndTotal(out int attacksUnlocked, out int attacksTotal, string specificCharacter = "")
    {
        attacksUnlocked = 0;
        attacksTotal = 0;

        // A null or empty name counts every character. A given name stops the loop after its
        // match, and an unknown name leaves both counts at zero. Example: attacks Unlocked, Locked
        // and Secret give 1 unlocked of 3.
        bool isEmptyString = string.IsNullOrEmpty(specificCharacter);

        foreach (KeyValuePair<string, PlayerCharacter> player in charactersDict)
        {
            if (isEmptyString || string.Equals(player.Key, specificCharacter))
            {
                
                List<PlayerAttack> attacks = PlayerParameters.getInstance().getCharacter(player.Key).attackList;
                attacksTotal += attacks.Count;

                foreach (PlayerAttack attack in attacks)
                {
                    if (attack.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
                    {
                        attacksUnlocked++;
                    }
                }

                if (!isEmptyString)
                {
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Sets the selected character for the next playing session.
    /// </summary>
    public void SetSelectedCharacter(string selectedCharacter) {
        // Stored in the profile only; callers must Save to keep it.
        SetValue(PlayerParameters.PP_SELECTED_CHARACTER, selectedCharacter);
    }
	
    /// <summary>
    /// Gets the selected character for the next playing session.
    /// </summary>
    public string GetSelectedCharacter() {
        // Falls back to Tweakables.defaultSelectedCharacter when nothing is stored; the name is
        // not checked against charactersDict.
        return (string)GetValue(PlayerParameters.PP_SELECTED_CHARACTER, Tweakables.defaultSelectedCharacter);
    }

    /// <summary>
    /// Checks whether character is available in player character instances.
    /// </summary>
    public bool IsCharacterAvailable(string characterName)
    {
        if (string.IsNullOrEmpty(characterName))
        {
            return false;
        }

        if (charactersDict.ContainsKey(characterName))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the last turtle displayed in PlayerParameters
    /// </summary>
    public void SetLastCharacterChosen(string character)
    {
        // Keeps a most-recent-first list without repeats: with [b, a] stored, choosing a gives [a,
        // b] and choosing c gives [c, b, a]. The list is never trimmed.
        List<object> characters = new List<object>();
        List<object> values = (List<object>)GetValue(PP_LAST_CHARACTERS, characters);

        if (values.Contains(character))
        {
            values.Remove(character);
        }

        values.Insert(0, character);

        SetValue(PP_LAST_CHARACTERS, values);
    }

    /// <summary>
    /// Returns a previously loaded parameter of the characters that were displayed in turtles lair.
    /// </summary>
    public List<object> GetLastCharactersChosen()
    {
        List<object> lastCharacters = new List<object>();
        lastCharacters.Add(Tweakables.defaultSelectedCharacter);
        List<object> characters = (List<object>)GetValue(PP_LAST_CHARACTERS, lastCharacters);

        // An empty first entry is repaired by putting the default character in front, in both the
        // returned list and the stored one. An empty list gets the default added, so callers
        // always receive at least one name.
        if (characters.Count > 0 && string.IsNullOrEmpty((string)characters[0]))
        {
            characters.Insert(0, Tweakables.defaultSelectedCharacter);
            SetLastCharacterChosen(Tweakables.defaultSelectedCharacter);
        }

        if (characters.Count <= 0)
        {
            characters.Add(Tweakables.defaultSelectedCharacter);
        }

        return characters;
    }
#region PlayerProfile gamer attribute setters and getters

    /// <summary>
    /// Bundle's version getter.
    /// </summary>
    public static int getGameParametersBundleAssetVersion()
    {
        // Defaults to 0 when never stored; Reset reads both versions first and writes them back
        // after the wipe.
        return PlayerPrefs.GetInt(PlayerParameters.PP_GAME_PARAMETERS_BUNDLE_ASSET_VERSION_KEY, 0);
    }

    /// <summary>
    /// Bundle's version setter.
    /// </summary>
    private static void setGameParametersBundleAssetVersion(int newValue)
    {
        PlayerPrefs.SetInt(PlayerParameters.PP_GAME_PARAMETERS_BUNDLE_ASSET_VERSION_KEY, newValue);
    }

    /// <summary>
    /// Build's version getter.
    /// </summary>
    public static int getGameParametersBuildVersion()
    {
        return PlayerPrefs.GetInt(PlayerParameters.PP_GAME_PARAMETERS_BUILD_VERSION_KEY, 0);
    }

    /// <summary>
    /// Build's version setter.
    /// </summary>
    private static void setGameParametersBuildVersion(int newValue)
    {
        PlayerPrefs.SetInt(PlayerParameters.PP_GAME_PARAMETERS_BUILD_VERSION_KEY, newValue);
    }

    /// <summary>
    /// A method to set both version info
    /// </summary>
    /// <param name="buildVersion">version to save.</param>
    /// <param name="assetBundleVersion">version to save.</param>
    public static void setGameParametersVersion(int buildVersion, int assetBundleVersion)
    {
        // Writes both values and forces PlayerPrefs to disk at once, unlike most setters here.
        setGameParametersBuildVersion(buildVersion);
        setGameParametersBundleAssetVersion(assetBundleVersion);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Sets a new link for the See The Movie button.
    /// </summary>
    public void SetSeeTheMovieLink(string newLink)
    {
        // A null or empty link is ignored and the previous link stays; a non-empty one is saved at
        // once.
        if (!string.IsNullOrEmpty(newLink))
        {
            SetValue(PlayerParameters.PP_SEE_THE_MOVIE_LINK, newLink);
            Save();
        }
    }

    /// <summary>
    /// Returns the link for the See The Movie button stored in PlayerParameters,
    /// or the default one from Tweakables.
    /// </summary>
    public string GetSeeTheMovieLink()
    {
        return (string)GetValue(PlayerParameters.PP_SEE_THE_MOVIE_LINK, Tweakables.seeTheMovieLink);
    }

    /// <summary>
    /// Should only be triggered by the SEE_THE_MOVIE_LINK developers' control; sets back the movie link to default value from Tweakables;
    /// </summary>
    public void ResetSeeTheMovieLink()
    {
        SetValue(PP_SEE_THE_MOVIE_LINK, Tweakables.seeTheMovieLink);
        Save();
    }

    /// <summary>
    /// Getter on the survival fail counter since the player played.
    /// </summary>
    public int getSurvivalFailCount()
    {
        return (int)(long)GetValue(PlayerParameters.PP_SURVIVAL_FAIL_COUNT_KEY, 0);
    }

    /// <summary>
    /// Callback called when the player fails in Survival mode.
    /// Increments the counter.
    /// </summary>
    /// <param name="game">which game was failed.</param>
    public void OnSurvivalRoundFailed(MenuGame game)
    {
        // Subscribed in Init: adds one failure, saves the profile, then notifies listeners. The
        // game argument is not used.
        int failCount = getSurvivalFailCount();
        failCount++; 
        SetValue(PlayerParameters.PP_SURVIVAL_FAIL_COUNT_KEY, failCount);
        Save();
        if (SurvivalFailCountChanged != null)
        {
            SurvivalFailCountChanged.Invoke();
        }
    }

    /// <summary>
    /// Returns the current amount of Money Coin.
    /// </summary>
    public int getMoneyCoin()
    {
        return (int)(long)GetValue(PlayerParameters.PP_MONEY_COIN_KEY, 0);
    }

    /// <summary>
    /// Sets a new value for Money Coin and sends a message for every object who needs to catch it.
    /// </summary>
    public void setMoneyCoin(int newValue, bool fromSynch = false)
    {
        // Only an increase feeds the lifetime total: going from 100 to 150 adds 50 to the total
        // earned, which saves and broadcasts. A decrease leaves the total unchanged, and the new
        // balance is then stored without Save.
        int diff = newValue - getMoneyCoin();

        if (diff > 0)
        {
            addMoneyCoinTotalEarned(diff);
        }

        SetValue(PlayerParameters.PP_MONEY_COIN_KEY, newValue);

        if (MoneyCoinChanged != null)
        {
            MoneyCoinChanged.Invoke();
        }
    }

    /// <summary>
    /// Adds value to the existing amount of Money Coin.
    /// </summary>
    public void addMoneyCoin(int amount)
    {
        // A negative result is clamped to zero: a balance of 30 with amount -50 is set to 0.
        int newValue = amount + getMoneyCoin();

        if (newValue < 0)
        {
            Debug.Log("Warning! Attempting to set a negative amount of money coin.");
            newValue = 0;
        }

        setMoneyCoin(newValue);
    }

    /// <summary>
    /// A getter for the total amount of money coins earned (non-decreasing value).
    /// </summary>
    public int getMoneyCoinTotalEarned()
    {
        return (int)(long)GetValue(PlayerParameters.PP_MONEY_COIN_TOTAL_EARNED_KEY, 0);
    }

    /// <summary>
    /// Increments the non-decreasing MONEY COIN counter.
    /// </summary>
    /// <param name="incrementValue">The amount to increment total earned coins by.</param>
    public void addMoneyCoinTotalEarned(int incrementValue)
    {
        // Adds the increment, stores the result as a long, saves the whole profile and broadcasts
        // both the increment and the new total.
        int currentValue = getMoneyCoinTotalEarned();
        long newValue = currentValue + incrementValue;

        SetValue(PlayerParameters.PP_MONEY_COIN_TOTAL_EARNED_KEY, newValue);

        Save();
        GameEventManager.MoneyCoinEarned(incrementValue, (int)newValue);
    }

    /// <summary>
    /// Returns the current amount of Money Fist.
    /// </summary>
    public int getMoneyFist()
    {
        return (int)(long)GetValue(PlayerParameters.PP_MONEY_FIST_KEY, 0);
    }

    /// <summary>
    /// Sets a new value for Money Fist and sends a message for every object who needs to catch it.
    /// </summary>
    public void setMoneyFist(int newValue, bool fromSynch = false)
    {
        // Same rule as setMoneyCoin: only a positive difference, such as 10 to 25, adds to the
        // lifetime fist total, here 15.
        int diff = newValue - getMoneyFist();

        if (diff > 0)
        {
            addMoneyFistTotalEarned(diff);
        }

        SetValue(PlayerParameters.PP_MONEY_FIST_KEY, newValue);

        if (MoneyFistChanged != null)
        {
            MoneyFistChanged.Invoke();
        }
    }

    /// <summary>
    /// Adds value to the existing amount of Money Fist.
    /// </summary>
    public void addMoneyFist(int amount)
    {
        // Clamped at zero, like addMoneyCoin.
        int newValue = amount + getMoneyFist();

        if (newValue < 0)
        {
            Debug.Log("Warning: attempted to set a negative amount of money fist.");
            newValue = 0;
        }

        setMoneyFist(newValue);
    }

    /// <summary>
    /// A getter for the total amount of money fists earned (non-decreasing value).
    /// </summary>
    public int getMoneyFistTotalEarned()
    {
        return (int)(long)GetValue(PlayerParameters.PP_MONEY_FIST_TOTAL_EARNED_KEY, 0);
    }

    /// <summary>
    /// Increments the non-decreasing money FIST counter.
    /// </summary>
    /// <param name="incrementValue">The amount to increment total earned fists by.</param>
    public void addMoneyFistTotalEarned(int incrementValue)
    {
        // Same pattern as addMoneyCoinTotalEarned: store, save, then broadcast the increment and
        // the new total.
        int currentValue = getMoneyFistTotalEarned();
        long newValue = currentValue + incrementValue;

        SetValue(PlayerParameters.PP_MONEY_FIST_TOTAL_EARNED_KEY, newValue);

        Save();
        GameEventManager.MoneyFistEarned(incrementValue, (int)newValue);
    }

#endregion

#region ACHIEVEMENTS RELATED

    /// <summary>
    /// Returns the total number of boosters used for achievements.
    /// </summary>
    public int getBoosterUsedTotal()
    {
        return (int)(long)GetValue(PP_BOOSTERS_USED_TOTAL, 0);
    }

    public void addBoosterUsedTotal(int incrementValue)
    {
        // Every achievement counter below follows this pattern: read, add, store as long, save the
        // profile, then broadcast the increment and the new total.
        int currentValue = getBoosterUsedTotal();
        long newValue = currentValue + incrementValue;

        SetValue(PP_BOOSTERS_USED_TOTAL, newValue);

        Save();
        GameEventManager.BoosterUsedTotalChanged(incrementValue, (int)newValue);
    }

    /// <summary>
    /// Returns the total number of breakables destroyed, for achievements.
    /// </summary>
    public int getBreakablesDestructTotal()
    {
        return (int)(long)GetValue(PP_BREAKABLES_DESTRUCT_TOTAL, 0);
    }

    public void addBreakablesDestructTotal(int incrementValue)
    {
        int currentValue = getBreakablesDestructTotal();
        long newValue = currentValue + incrementValue;

        SetValue(PP_BREAKABLES_DESTRUCT_TOTAL, newValue);

        Save();
        GameEventManager.BreakablesDestructTotalChanged(incrementValue, (int)newValue);
    }

    /// <summary>
    /// Each breakable destroyed in play adds one, so the profile is saved once per break.
    /// </summary>
    void OnBreakableBreak(GameObject go)
    {
        addBreakablesDestructTotal(1);
    }

    /// <summary>
    /// Returns the total number of turtle power activations, for achievements.
    /// </summary>
    public int getTurtlePowerActivatedTotal()
    {
        return (int)(long)GetValue(PP_TURTLE_POWER_ACTIVATED_TOTAL, 0);
    }

    public void addTurtlePowerActivatedTotal(int incrementValue)
    {
        int currentValue = getTurtlePowerActivatedTotal();
        long newValue = currentValue + incrementValue;

        SetValue(PP_TURTLE_POWER_ACTIVATED_TOTAL, newValue);

        Save();
        GameEventManager.TurtlePowerActivatedTotalChanged(incrementValue, (int)newValue);
    }

    /// <summary>
    /// Each team combo animation launch counts as one turtle power activation.
    /// </summary>
    void OnTeamComboReadyToLaunchAnim()
    {
        addTurtlePowerActivatedTotal(1);
    }

    public int getChargeAttackTotal()
    {
        return (int)(long)GetValue(PP_CHARGE_ATTACK_TOTAL, 0);
    }

    public void addChargeAttackTotal(int incrementValue)
    {
        int currentValue = getChargeAttackTotal();
        long newValue = currentValue + incrementValue;

        SetValue(PP_CHARGE_ATTACK_TOTAL, newValue);

        Save();
        GameEventManager.ChargeAttackTotalChanged(incrementValue, (int)newValue);
    }

    public int getAirAttackTotal()
    {
        return (int)(long)GetValue(PP_AIR_ATTACK_TOTAL, 0);
    }

    public void addAirAttackTotal(int incrementValue)
    {
        int currentValue = getAirAttackTotal();
        long newValue = currentValue + incrementValue;

        SetValue(PP_AIR_ATTACK_TOTAL, newValue);

        Save();
        GameEventManager.AirAttackTotalChanged(incrementValue, (int)newValue);
    }

    /// <summary>
    /// Only air attacks that hit are counted here; charged attacks are counted in OnTargetHit.
    /// </summary>
    void OnPlayerTargetHitSuccess(Pawn.AttackInput attackInput, bool isCharged, int damage)
    {
        if (attackInput == Pawn.AttackInput.Air)
        {
            addAirAttackTotal(1);
        }
    }

    void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical)
    {
        // Counts only when both objects carry a Pawn (Unity's implicit bool is false for a missing
        // component), the hit is charged and the attacker is not an enemy; any other hit is
        // ignored.
        Pawn instigatorPawn = instigator.GetComponent<Pawn>();
        Pawn pawn = target.GetComponent<Pawn>();

        if (instigatorPawn && pawn && isCharged && !instigatorPawn.isEnemy)
        {
            addChargeAttackTotal(1);
        }
    }

    public string GetVOLanguage()
    {
        // Returns the UI localization language chosen in Init; PP_VO_LANGUAGE is not read here.
        return Localization.language;
    }

    public int GetBattleCount()
    {
        return (int)(long)GetValue(PP_BATTLE_COUNT, 0);
    }

    public void IncrementBattleCount()
    {
        // The int sum is widened to long by SetValue; the profile is not saved here.
        SetValue(PP_BATTLE_COUNT, GetBattleCount() + 1);
    }
    
    /// <summary>
    /// Subscribed in Init, so every game start adds one battle.
    /// </summary>
    void OnGameReadyToStart()
    {
        IncrementBattleCount();
    }

    public int GetLastLoginDay()
    {
        return (int)(long)GetValue(PP_LAST_LOGIN_DAY, 0);
    }

    public void SetLastLoginDay(int day)
    {
        SetValue(PP_LAST_LOGIN_DAY, day);
    }

    public int GetLastCompletedFTUEStep()
    {
        // -1 means no FTUE step has been completed yet.
        return (int)(long)GetValue(PP_LAST_COMPLETED_FTUE_STEP, -1);
    }

    public void SetLastCompletedFTUEStep(int step)
    {
        SetValue(PP_LAST_COMPLETED_FTUE_STEP, step);
    }
#endregion

    /// <summary>
    /// Returns the player character corresponding to the given name.
    /// </summary>
    public PlayerCharacter getCharacter(string characterName) {
        // Logs and returns null for an unknown name instead of throwing, unlike the three getters
        // below, which index charactersDict directly.
        if (charactersDict.ContainsKey(characterName))
        {
            return charactersDict[characterName]; 
        }

        Debug.Log(characterName + " could not be found in player parameters.");
        return null;
	}

    /// <summary>
    /// Returns the HP upgraded amount for the character.
    /// </summary>
    public int getMaxHealthForCharacter(string characterName)
    {
        // Throws KeyNotFoundException for a name that is not loaded, as do
        // getChargeTimeForCharacter and GetCurrentSkinForCharacter.
        PlayerCharacter character = charactersDict[characterName];
        return character.getMaxHealth();
    }

    /// <summary>
    /// Returns the charge time (attack) upgraded amount for the character.
    /// </summary>
    public float getChargeTimeForCharacter(string characterName)
    {
        PlayerCharacter character = charactersDict[characterName];
        return character.getChargeTime();
    }

    /// <summary>
    /// Returns the current skin for the given character.
    /// </summary>
    public string GetCurrentSkinForCharacter(string characterName)
    {
        PlayerCharacter character = charactersDict[characterName];
        return character.currentSkin;
    }

#region Challenges methods
    /// <summary>
    /// Returns the json corresponding to the given challenge.
    /// </summary>
    public string GetJsonChallenge(string challengeId) {
        // Challenge state is kept as its JSON text in the challenges sub-dictionary; an empty
        // string means the challenge was never saved.
        return (string)GetValue(challengeId, string.Empty, PlayerParameters.PP_CHALLENGES_DICT);
    }

    /// <summary>
    /// Saves the given challenge.
    /// </summary>
    public void SaveChallenge(Challenge challenge) {
        SetValue(challenge.challengeName, challenge.GetJson(), PlayerParameters.PP_CHALLENGES_DICT);
    }
    public void SaveChallenge(string challengeName, string challengeJson) {
        SetValue(challengeName, challengeJson, PlayerParameters.PP_CHALLENGES_DICT);
    }
#endregion

#region Tutorial
    /// <summary>
    /// Returning true if this tuto has been completed.
    /// </summary>
    public bool hasTutoBeenCompleted(string tutoName)
    {
        // False for any tutorial never marked; once marked it stays completed until Reset.
        return (bool)GetValue(tutoName, false, PlayerParameters.PP_TUTOS_DICT);
    }

    /// <summary>
    /// Sets a tuto to completed.
    /// </summary>
    public void tutoHasBeenCompleted(string tutoName)
    {
		SetValue(tutoName, true, PlayerParameters.PP_TUTOS_DICT);
    }
#endregion

    public bool isFirstLaunch()
    {
        // Kept directly in PlayerPrefs, outside the JSON profile; true until hasLaunched runs, and
        // true again after Reset's wipe.
        return PlayerPrefsX.GetBool(IS_FIRST_LAUNCH, true);
    }
    public void hasLaunched()
    {
        PlayerPrefsX.SetBool(IS_FIRST_LAUNCH, false);
    }

    public bool IsUserDoneWithAppirater() {
        // The rating prompt flags live in the JSON profile and none of these methods saves.
        // ShouldAppiraterBeShown is true between a call to AppiraterShouldBeShown and the next
        // call to AppiraterWasShown.
        return (bool)GetValue(PP_APPIRATER_DONE, false);
    }

    public void UserDeclinedOrAcceptedAppirater() {
        SetValue(PP_APPIRATER_DONE, true);
    }

    public void AppiraterShouldBeShown() {
        SetValue(PP_APPIRATER_SHOULD_BE_SHOWN, true);
    }

    public bool ShouldAppiraterBeShown() {
        return (bool)GetValue(PP_APPIRATER_SHOULD_BE_SHOWN, false);
    }

    public void AppiraterWasShown() {
        SetValue(PP_APPIRATER_SHOULD_BE_SHOWN, false);
    }

    /// <summary>
    /// Checks if the player was already warned about the given store version.
    /// </summary>
    public bool HasAppWarnedUserForVersion(string version)
    {
        // One PlayerPrefs flag per version, keyed by the prefix plus the version text; a version
        // never marked reads false.
        return PlayerPrefsX.GetBool(PP_HAS_WARNED_FOR_STORE_VERSION_PREFIX + version, false);
    }

    /// <summary>
    /// Notes that the player was warned about the given store version.
    /// </summary>
    public void UserWasWarnedForVersion(string version)
    {
        PlayerPrefsX.SetBool(PP_HAS_WARNED_FOR_STORE_VERSION_PREFIX + version, true);
    }

    /// <summary>
    /// Checks if the player was already warned about the given newer remote version.
    /// </summary>
    public bool HasAppWarnedUserForNewerRemoteVersion(int version)
    {
        // Same scheme, with the integer version appended as text.
        return PlayerPrefsX.GetBool(PP_HAS_WARNED_FOR_NEWER_REMOTE_VERSION_PREFIX + version, false);
    }

    /// <summary>
    /// Notes that the player was warned about the given newer remote version.
    /// </summary>
    public void UserWasWarnedForNewerRemoteVersion(int version)
    {
        PlayerPrefsX.SetBool(PP_HAS_WARNED_FOR_NEWER_REMOTE_VERSION_PREFIX + version, true);
    }

    /// <summary>
    /// Gets UI control mode: false for buttons displayed, true for thumbs displayed for touch zones.
    /// </summary>
    /// <returns>a boolean.</returns>
    public bool GetControlMode()
    {
        return PlayerPrefsX.GetBool(PP_CONTROL_MODE_USE_THUMBS, true);
    }
	
    /// <summary>
    /// Switch UI control mode: buttons or thumbs displayed for touch zones.
    /// </summary>
    public void SwitchControlMode()
    {
        // Toggles the stored mode, starting from the Tweakables value when none is stored, and
        // keeps Tweakables.useThumbControls in step with the saved value.
        bool currentUseThumbs = PlayerPrefsX.GetBool(PP_CONTROL_MODE_USE_THUMBS, Tweakables.useThumbControls);
        PlayerPrefsX.SetBool(PP_CONTROL_MODE_USE_THUMBS, !currentUseThumbs);
        Tweakables.useThumbControls = !currentUseThumbs;
    }

    public int GetCurrentStoryLevel()
    {
        // Defaults to 1 and lives in PlayerPrefs, so Reset's wipe brings it back to 1.
        return PlayerPrefs.GetInt(PP_CURRENT_STORY_LEVEL_KEY, 1);
    }
	
    public void SetCurrentStoryLevel(int level)
    {
        PlayerPrefs.SetInt(PP_CURRENT_STORY_LEVEL_KEY, level);
    }

    public float GetVolumeSound()
    {
        return PlayerPrefs.GetFloat(PP_VOLUME_SOUND, 1f);
    }
    public void SetVolumeSound(float volume)
    {
        // Writes the volume to PlayerPrefs, then also saves the JSON profile.
        PlayerPrefs.SetFloat(PP_VOLUME_SOUND, volume);
        Save();
    }
    public float GetVolumeMusic()
    {
        return PlayerPrefs.GetFloat(PP_VOLUME_MUSIC, 1f);
    }
    public void SetVolumeMusic(float volume)
    {
        PlayerPrefs.SetFloat(PP_VOLUME_MUSIC, volume);
        Save();
    }


    /// <summary>
    /// Sets the user's age for the COPPA compliance version.
    /// </summary>
    public void SetUserAge(int age)
    {
        PlayerPrefs.SetInt(PP_AGE, age);
        // Stores the age and broadcasts it; -1 is what GetUserAge reads when no age was ever set.
        GameEventManager.SetUserAge(age);
    }


    /// <summary>
    /// Gets the user's age for the COPPA compliance version.
    /// </summary>
    public int GetUserAge()
    {
        return PlayerPrefs.GetInt(PP_AGE, -1);
    }


    /// <summary>
    /// Returns true if the player has never used the app;
    /// returns true if the user's age is strictly lower than 13;
    /// returns false otherwise.
    /// </summary> 
    public bool IsUserRegulatedByCoppa()
    {
        // Limited unless a stored age is at least 13: an unset age (-1) gives true, 12 gives true,
        // 13 gives false.
        bool isLimited = true;
        
        int age = GetUserAge();

        if (age >= 13)
        {
            isLimited = false;
        }

        return isLimited;
    }
    
    /// <summary>
    /// Sets the last story chapter that was unlocked.
    /// </summary>
    public void PlayerJustUnlockedChapter(int chapter)
    {
        PlayerPrefs.SetInt(PP_JUST_UNLOCKED_CHAPTER, chapter);
    }
    /// <summary>
    /// Gets all the last chapters unlocked, if the menu is reopened before clicking "ok" in the window.
    /// </summary>
    public int GetJustUnlockedChapter()
    {
        // -1 means no chapter is waiting to be acknowledged; PlayerJustSawUnlockedChapter writes
        // -1 back.
        return PlayerPrefs.GetInt(PP_JUST_UNLOCKED_CHAPTER, -1);
    }
      
    public void PlayerJustSawUnlockedChapter()
    {
        PlayerPrefs.SetInt(PP_JUST_UNLOCKED_CHAPTER, -1);
    }

    /// <summary>
    /// Checks if a cross promo version was already shown.
    /// </summary>
    /// <returns>false if the cross promo version was never shown, true if it was already shown.</returns>
    public bool HasAppShowCrossPromo(int version)
    {
        // Keyed by the version number as text in the cross-promo sub-dictionary; the setter below
        // does not save.
        return (bool)GetValue(version.ToString(), false, PlayerParameters.PP_CROSS_PROMO_DICT);
    }


    /// <summary>
    /// Notes that a cross promo version was shown;
    /// </summary>
    public void UserWasShowCrossPromo(int version)
    {
        SetValue(version.ToString(), true, PlayerParameters.PP_CROSS_PROMO_DICT);
    }

    /// <summary>
    /// Gets the version of the last news shown.
    /// </summary> 
    public int LastNewsVersion()
    {
        return PlayerPrefs.GetInt(PP_LAST_NEWS_VERSION, 0);
    }

    public void SetLastNewsVersion(int version)
    {
        // Plain PlayerPrefs integer, so Reset's wipe brings it back to 0.
        PlayerPrefs.SetInt(PP_LAST_NEWS_VERSION, version);
    }

    /// <summary>
    /// Gets the news that are used in main menu.
    /// </summary> 
    public string GetNews()
    {
        // News is stored as JSON text; with nothing stored, the localized default news text is
        // used. When parsing gives null, the raw text becomes the single news item.
        string jsonNews = PlayerPrefs.GetString(PP_NEWS_KEY, Localization.Get("main_menu_default_news"));
        List<object> newsList = (List<object>)Json.Deserialize(jsonNews);

        if (newsList == null)
        {
            newsList = new List<object>();
            newsList.Add(jsonNews);
        }

        // newslist should be a list of localized messages OR the default news string
        
        int currentTipNumber = PlayerPrefs.GetInt("mainTip", 1);
        string returnValue = string.Empty;

        if (newsList.Count > 0)
        {
            // Each item is followed by the separator and one tip, and separators go between items.
            // The tip number cycles from 1 to Tweakables.tipsAmount and is saved under "mainTip".
            // Example: tipsAmount 3, stored tip 3 and two items give item1, tip 03, item2, tip 01,
            // and 2 is saved.
            for (int i = 0; i < newsList.Count; i++)
            {
                if (i != 0)
                {
                    returnValue += Tweakables.newsSeparator;
                }

                object currentElt = newsList[i];

                // A plain string is used as it is. A dictionary item is a localized message chosen
                // by the device's ISO language, then "en"; if neither exists it adds no text, but
                // the separator and tip are still appended.
                if (currentElt.GetType() == typeof(string))
                {
                    returnValue += (string)currentElt;
                }
                else
                {
                    // Localized
                    Dictionary<string, object> localizedMessage = (Dictionary<string, object>)currentElt;
                    string isoLanguage = Helper.GetISOLanguage();
                    
                    if (localizedMessage.ContainsKey(isoLanguage))
                    {
                        returnValue += (string)localizedMessage[isoLanguage];
                    }
                    else if (localizedMessage.ContainsKey("en"))
                    {
                        // fallback : english
                        returnValue += (string)localizedMessage["en"];
                    }
                    else
                    {
                        // forfeit
                    }
                }

                returnValue += Tweakables.newsSeparator;

                returnValue += Localization.Get("main_menu_tip_" + string.Format("{0:00}", currentTipNumber));
                currentTipNumber++;
                if (currentTipNumber > Tweakables.tipsAmount)
                {
                    currentTipNumber = 1;
                }
            }
        }

        // Saved even when there were no items, in which case the tip number is unchanged.
        PlayerPrefs.SetInt("mainTip", currentTipNumber);

        return returnValue;
    }

    /// <summary>
    /// Sets the news coming from Parse.
    /// Also sets the current news in Player Parameters.
    /// </summary>
    public void SetNews(List<object> news)
    {
        // Stored in PlayerPrefs as JSON text, which GetNews parses back; listeners are told
        // afterwards.
        string jsonNews = Json.Serialize(news);
        PlayerPrefs.SetString(PP_NEWS_KEY, jsonNews);

        if (NewsChanged != null)
        {
            NewsChanged.Invoke();
        }
    }

    public void PlayerSawStoryExplanation()
    {
        // Set-once flag: only the first call writes and saves, and later calls do nothing; the two
        // explanation and help flags below work the same way.
        if (!DidPlayerSeeStoryExplanation())
        {
            SetValue(PlayerParameters.PP_HAS_SEEN_STORY_EXPLANATION_KEY, true);
            Save();
        }
    }

    public bool DidPlayerSeeStoryExplanation()
    {
        return (bool)GetValue(PlayerParameters.PP_HAS_SEEN_STORY_EXPLANATION_KEY, false);
    }

    public void PlayerSawSurvivalExplanation()
    {
        if (!DidPlayerSeeSurvivalExplanation())
        {
            SetValue(PlayerParameters.PP_HAS_SEEN_SURVIVAL_EXPLANATION_KEY, true);
            Save();
        }
    }

    public bool DidPlayerSeeSurvivalExplanation()
    {
        return (bool)GetValue(PlayerParameters.PP_HAS_SEEN_SURVIVAL_EXPLANATION_KEY, false);
    }

    public void OnPlayerLaunchedASurvivalGame(MenuGame game)
    {
        // Marks the first survival launch, then always stores the started game's JSON as the
        // current survival game and saves, so GetCurrentSurvivalGame returns it afterwards.
        if (!DidPlayerLaunchASurvivalGame())
        {
            SetValue(PlayerParameters.PP_HAS_LAUNCHED_A_SURVIVAL_GAME_KEY, true);
        }

        SaveCurrentSurvivalGame(game);
        Save();
    }

    public bool DidPlayerLaunchASurvivalGame()
    {
        return (bool)GetValue(PlayerParameters.PP_HAS_LAUNCHED_A_SURVIVAL_GAME_KEY, false);
    }

    public void PlayerSawTwoHelpTuto()
    {
        if (!DidPlayerSeeTwoHelpTuto())
        {
            SetValue(PlayerParameters.PP_HAS_SEEN_TWO_HELP_TUTO_KEY, true);
            Save();
        }
    }

    public bool DidPlayerSeeTwoHelpTuto()
    {
        return (bool)GetValue(PlayerParameters.PP_HAS_SEEN_TWO_HELP_TUTO_KEY, false);
    }

    public void PlayerBoughtAnIap()
    {
        // The purchase flag uses a literal top-level key rather than one of the constants; it is
        // set once and saved.
        if (!DidPlayerBuyAnIap())

        {
            SetValue("boughtIAP", true);
            Save();
        }
    }

    public bool DidPlayerBuyAnIap()
    {
        return (bool)GetValue("boughtIAP", false);
    }

    public void EarnedHiddenReward(string id)
    {
        // Hidden rewards are flags keyed by reward id; the setter does not save.
        SetValue(id, true, PP_HIDDEN_REWARDS_DICT);
    }

    public bool DidPlayerEarnHiddenReward(string id)
    {
        return (bool)GetValue(id, false, PP_HIDDEN_REWARDS_DICT);
    }

    public int GetEarnedHiddenRewardWelcomeElementCount()
    {
        int returnValue = 0;

        // Counts earned hidden-reward ids whose text contains "we" anywhere; 0 when no hidden
        // reward was ever earned.
        if (playerParametersDict.ContainsKey(PP_HIDDEN_REWARDS_DICT))
        {
            Dictionary<string, object> subDict = playerParametersDict[PP_HIDDEN_REWARDS_DICT] as Dictionary<string, object>;

            foreach (KeyValuePair<string, object> kvp in subDict)
            {
                string key = kvp.Key;

                if (key.Contains("we"))
                {
                    returnValue++;
                }
            }
        }

        return returnValue;
    }

    public bool DidPlayerGetRoundReward(int round)
    {
        return (bool)GetValue(round.ToString(), false, PP_ROUND_REWARDS_DICT);
    }

    public void ProvideRoundReward(int round, RoundInfo roundInfo)
    {
        // Marks the round before handing out the reward; nothing here saves the profile, and the
        // round reward and survival end reward setters work the same way.
        SetValue(round.ToString(), true, PP_ROUND_REWARDS_DICT);
        roundInfo.rewardInfo.Provide();
    }

    public bool DidPlayerGetSurvivalEndReward(string characterName)
    {
        return (bool)GetValue(characterName, false, PP_SURVIVAL_END_REWARDS_DICT);
    }

    public void ProvideSurvivalEndReward(string characterName, RewardInfo rewardInfo)
    {
        SetValue(characterName, true, PP_SURVIVAL_END_REWARDS_DICT);
        rewardInfo.Provide();
    }

    /// <summary>
    /// Adds information in PlayerParameters about an attack factory reward that should be displayed to the player.
    /// </summary>
    public void DidUnlockNewAttack(string attackName)
    {
        // Appends without checking for repeats, so an attack added twice needs two DidSeeNewAttack
        // calls to clear; the list is saved at once, as in DidUnlockNewGear.
        List<object> newAttacksList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_ATTACKS, newAttacksList);
        currentList.Add(attackName);
        SetValue(PP_NEW_ATTACKS, currentList);

        Save();
    }

    public void DidUnlockNewGear(string gearName)
    {
        List<object> newGearsList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_GEARS, newGearsList);
        currentList.Add(gearName);
        SetValue(PP_NEW_GEARS, currentList);

        Save();
    }

    /// <summary>
    /// Notes that an attack factory reward was seen by the player.
    /// </summary>
    public void DidSeeNewAttack(string attackName)
    {
        List<object> newAttacksList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_ATTACKS, newAttacksList);

        if (currentList.Contains(attackName))
        {
            // List.Remove takes out one occurrence only; when the name is absent nothing changes
            // and nothing is saved.
            currentList.Remove(attackName);
            SetValue(PP_NEW_ATTACKS, currentList);

            Save();
        }
    }

    public void DidSeeNewGear(string gearName)
    {
        List<object> newGearsList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_GEARS, newGearsList);

        if (currentList.Contains(gearName))
        {
            currentList.Remove(gearName);
            SetValue(PP_NEW_GEARS, currentList);

            Save();
        }
    }

    /// <summary>
    /// Returns true if there is at least one element to notify in the currently selected category
    /// </summary>
    public bool HasNewItemsInCategory(TurtlesLairManager.ETurtlesLairState state, string characterName = "")
    {
        // Shop is true when Gear or Ninjas has anything new for any character. For Gear and
        // Ninjas, an empty name checks the whole list, otherwise only that character's items.
        // Survival is new while it is unlocked and never launched; other states give false.
        if (state == TurtlesLairManager.ETurtlesLairState.Shop)
        {
            return HasNewItemsInCategory(TurtlesLairManager.ETurtlesLairState.Gear) || HasNewItemsInCategory(TurtlesLairManager.ETurtlesLairState.Ninjas);
        }
        else if (state == TurtlesLairManager.ETurtlesLairState.Gear)
        {
            if (string.IsNullOrEmpty(characterName))
            {
                List<object> newGearsList = new List<object>();
                List<object> currentList = (List<object>)GetValue(PP_NEW_GEARS, newGearsList);
                return currentList.Count > 0;
            }
            else
            {
                return GetCharactersWithNewGears().Contains(characterName);
            }
        }
        else if (state == TurtlesLairManager.ETurtlesLairState.Ninjas)
        {
            if (string.IsNullOrEmpty(characterName))
            {
                List<object> newAttacksList = new List<object>();
                List<object> currentList = (List<object>)GetValue(PP_NEW_ATTACKS, newAttacksList);
                return currentList.Count > 0;
            }
            else
            {
                return GetCharactersWithNewAttacks().Contains(characterName);
            }
        }
        else if (state == TurtlesLairManager.ETurtlesLairState.Trophies)
        {
            return getInstance().GetNewUnlockedTrophies().Count > 0;
        }
        else if (state == TurtlesLairManager.ETurtlesLairState.Survival)
        {
            return ShouldSurvivalBeUnlocked() && !DidPlayerLaunchASurvivalGame();
        }

        return false;
    }

    public bool IsAttackNew(string attackName)
    {
        List<object> newAttacksList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_ATTACKS, newAttacksList);
        return currentList.Contains(attackName);
    }

    public bool IsGearNew(string gearName)
    {
        List<object> newGearsList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_GEARS, newGearsList);
        return currentList.Contains(gearName);
    }

    public List<string> GetCharactersWithNewAttacks()
    {
        List<object> newAttacksList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_ATTACKS, newAttacksList);
        List<string> charactersWithNew = new List<string>();

        foreach (object val in currentList)
        {
            // Maps each queued attack name to every character that owns it, listing each character
            // at most once; names matching no attack are skipped.
            string attackName = (string)val;
            
            foreach (KeyValuePair<string, PlayerCharacter> character in getInstance().charactersDict)
            {
                if (charactersWithNew.Contains(character.Key))
                {
                    continue;
                }

                foreach (PlayerAttack attack in character.Value.attackList)
                {
                    if (attack.attackName.Equals(attackName))
                    {
                        charactersWithNew.Add(character.Key);
                    }
                }
            }
        }

        return charactersWithNew;
    }

    public List<string> GetCharactersWithNewGears()
    {
        List<object> newGearsList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_GEARS, newGearsList);
        List<string> charactersWithNew = new List<string>();

        foreach (object val in currentList)
        {
            string gearName = (string)val;
            // Each gear is mapped to the first character whose skins include it, and each
            // character is listed once.
            string skinCharacter = GetSkinCharacter(gearName);

            if (charactersWithNew.Contains(skinCharacter))
            {
                continue;
            }

            charactersWithNew.Add(skinCharacter);
        }

        return charactersWithNew;
    }

    public void DidUnlockNewLevel(int level)
    {
        List<object> newLevelList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_UNLOCKED_LEVELS, newLevelList);
        // Level numbers are stored as longs, matching parsed JSON, so Contains and Remove with
        // (long)level still find them after a reload.
        currentList.Add((long)level);
        SetValue(PP_NEW_UNLOCKED_LEVELS, currentList);

        Save();
    }

    public void DidWinNewLevel(int level)
    {
        List<object> newLevelList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_WON_LEVELS, newLevelList);
        currentList.Add((long)level);
        SetValue(PP_NEW_WON_LEVELS, currentList);

        Save();
    }

    public void DidPerfectNewLevel(int level)
    {
        List<object> newLevelList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_PERFECT_LEVELS, newLevelList);
        currentList.Add((long)level);
        SetValue(PP_NEW_PERFECT_LEVELS, currentList);

        Save();
    }

    /// <summary>
    /// Returns the list of PP_NEW_UNLOCKED_LEVELS 
    /// </summary>
    public List<object> GetNewUnlockedLevels()
    {
        List<object> newLevelList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_UNLOCKED_LEVELS, newLevelList);
        return currentList;
    }

    public List<object> GetNewWonLevels()
    {
        List<object> newLevelList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_WON_LEVELS, newLevelList);
        return currentList;
    }

    public List<object> GetNewPerfectLevels()
    {
        List<object> newLevelList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_PERFECT_LEVELS, newLevelList);
        return currentList;
    }

    /// <summary>
    /// Returns the number of floor to animate, and the state that is new. 
    /// </summary>
    public int GetMapAnimToPlay(ref MapLevelItem.ESpecialLevelItemState stateToPlay)
    {
        // Picks the lowest floor across the three lists; on a tie the earlier list wins, because
        // only a strictly lower floor replaces the current one. Example: unlocked [5], won [3, 7],
        // perfect [3] give floor 3 with Won. With all lists empty it returns -1 and None.
        List<object> newUnlockedLevels = GetNewUnlockedLevels();
        List<object> newWonLevels = GetNewWonLevels();
        List<object> newPerfectLevels = GetNewPerfectLevels();

        int floor = -1;

        stateToPlay = MapLevelItem.ESpecialLevelItemState.None;

        foreach (object val in newUnlockedLevels)
        {
            if (floor < 0 || floor > (int)(long)val)
            {
                floor = (int)(long)val;
                stateToPlay = MapLevelItem.ESpecialLevelItemState.Unlocked;
            }
        }

        foreach (object val in newWonLevels)
        {
            if (floor < 0 || floor > (int)(long)val)
            {
                floor = (int)(long)val;
                stateToPlay = MapLevelItem.ESpecialLevelItemState.Won;
            }
        }

        foreach (object val in newPerfectLevels)
        {
            if (floor < 0 || floor > (int)(long)val)
            {
                floor = (int)(long)val;
                stateToPlay = MapLevelItem.ESpecialLevelItemState.Perfect;
            }
        }

        return floor;
    }

    public void SawNewUnlockedLevel(int level)
    {
        List<object> newLevelList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_UNLOCKED_LEVELS, newLevelList);

        // Removes and saves only when the level is queued; the won and perfect variants behave the
        // same.
        if (currentList.Contains((long)level))
        {
            currentList.Remove((long)level);
            SetValue(PP_NEW_UNLOCKED_LEVELS, currentList);

            Save();
        }
    }

    public void SawNewWonLevel(int level)
    {
        List<object> newLevelList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_WON_LEVELS, newLevelList);

        if (currentList.Contains((long)level))
        {
            currentList.Remove((long)level);
            SetValue(PP_NEW_WON_LEVELS, currentList);

            Save();
        }
    }

    public void SawNewPerfectLevel(int level)
    {
        List<object> newLevelList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_NEW_PERFECT_LEVELS, newLevelList);

        if (currentList.Contains((long)level))
        {
            currentList.Remove((long)level);
            SetValue(PP_NEW_PERFECT_LEVELS, currentList);

            Save();
        }
    }

    public void PerfectFlow(int level)
    {
        // Records a perfect flow for the level and broadcasts the level number; the profile is not
        // saved here.
        SetValue(level.ToString(), true, PP_PERFECT_FLOW_DICT);
        GameEventManager.PerfectFlow(level);
    }

    public void PerfectFlow(string level)
    {
        SetValue(level, true, PP_PERFECT_FLOW_DICT);
        int tempParsedLevel;

        // The flag is stored under the given text in every case, but the event fires only when
        // that text parses as an integer.
        if (Int32.TryParse(level, out tempParsedLevel))
        {
            GameEventManager.PerfectFlow(tempParsedLevel);
        }
    }

    public bool DidPlayerMakePerfectFlow(int level)
    {
        return (bool)GetValue(level.ToString(), false, PP_PERFECT_FLOW_DICT);
    }

    public bool DidPlayerMakePerfectFlow(string level)
    {
        return (bool)GetValue(level, false, PP_PERFECT_FLOW_DICT);
    }

    public void DidUnlockNewTrophie(string frontendTrophyId)
    {
        List<object> newTropies = new List<object>();
        // Trophy ids are queued for display; nothing checks for a repeat before adding.
        List<object> currentList = (List<object>)GetValue(PP_TROPHIES_TO_UNLOCK, newTropies);
        currentList.Add(frontendTrophyId);
        SetValue(PP_TROPHIES_TO_UNLOCK, currentList);

        Save();
    }

    /// <summary>
    /// Returns the list of PP_TROPHIES_TO_UNLOCK 
    /// </summary>
    public List<object> GetNewUnlockedTrophies()
    {
        List<object> newTropies = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_TROPHIES_TO_UNLOCK, newTropies);
        return currentList;
    }

    public void SawNewUnlockedTrophy(string frontendTrophyId)
    {
        List<object> newTropies = new List<object>();
        List<object> currentList = (List<object>)GetValue(PP_TROPHIES_TO_UNLOCK, newTropies);

        // The removal is not saved here; it persists only when something later calls Save.
        if (currentList.Contains(frontendTrophyId))
        {
            currentList.Remove(frontendTrophyId);
            SetValue(PP_TROPHIES_TO_UNLOCK, currentList);
        }
    }
	
	public string GetCurrentSurvivalGame() {
		// An empty string means no survival game is in progress.
		return (string)GetValue(PlayerParameters.PP_CURRENT_SURVIVAL_GAME, string.Empty);
	}

    public void SaveCurrentSurvivalGame(MenuGame game)
    {
        SetValue(PlayerParameters.PP_CURRENT_SURVIVAL_GAME, game.getGameJson()); 
    }
	
	public void DeleteCurrentSurvivalGame() {
		// A stored game is first rebuilt from its JSON so its unused items can be given back; the
		// slot is then set to the empty string rather than removed.
		string gameJson = GetCurrentSurvivalGame();
        if (!string.IsNullOrEmpty(gameJson))
        {
            MenuGame game = MenuGame.menuGameFromJson(gameJson);
			game.RestoreUnusedItems();
		}
        SetValue(PlayerParameters.PP_CURRENT_SURVIVAL_GAME, string.Empty);
	}
	
	public void DeleteCurrentTutoLevel() {
        // -1 is stored as a long and marks that no tutorial level is in progress.
        SetValue(PlayerParameters.PP_CURRENT_TUTO_LEVEL, -1);
	}

    /// <summary>
    /// Returns the all games dictionnary, containing all the saved games.
    /// </summary>
    public Dictionary<string, object> getGamesDict()
    {
        Dictionary<string, object> emptyDict = new Dictionary<string, object>();
        // Returns the live games sub-dictionary when present, or a new empty one that is not
        // stored.
        return (Dictionary<string, object>)GetValue(PP_GAMES_DICT, emptyDict);
    }
	
	public string getGame(string gameId) {
		// With a null default, an absent game gives null rather than an empty string.
		return (string)GetValue(gameId, null, PlayerParameters.PP_GAMES_DICT);
	}
	
	/// <summary>
    /// Called before a new game starts.
    /// </summary>
	public void saveGame(MenuGame game) {
		// Saving again under the same game id overwrites the earlier JSON.
		SetValue(game.id, game.getGameJson(), PlayerParameters.PP_GAMES_DICT);
    }

    /// <summary>
    /// Called before a new game starts.
    /// </summary>
    public void addNewGame(MenuGame game)
    {
        saveGame(game);
    }

	public void endGame(string gameId) {
        // Removes the game straight from the live sub-dictionary; unknown ids and a missing games
        // dictionary are ignored. Not saved here.
        if (playerParametersDict.ContainsKey(PlayerParameters.PP_GAMES_DICT))
        {
            Dictionary<string, object> gamesDict = (Dictionary<string, object>)playerParametersDict[PlayerParameters.PP_GAMES_DICT];
            if (gamesDict.ContainsKey(gameId))
            {
                gamesDict.Remove(gameId);
            }
        }
	}

    //***********************************************************************************
    /// <summary>
    /// Returns the saved best score for the given floor
    /// </summary>
    public long getBestScoreStoryForFloor(int floor)
    {
        // GetValue widens the int default to 0L, so a floor never played reads as 0.
        return (long)GetValue(floor.ToString(), 0, PlayerParameters.PP_SCORES_STORY_DICT);
    }
    
    public long getBestScoreStoryForFloor(string floor)
    {
        return (long)GetValue(floor, 0, PlayerParameters.PP_SCORES_STORY_DICT); 
    }

    /// <summary>
    /// Returns the character of the saved best score for the given floor
    /// </summary>
    public string getBestScoreStoryCharacterForFloor(int floor)
    {
        return (string)GetValue(floor.ToString(), string.Empty, PlayerParameters.PP_SCORES_STORY_CHARACTER_DICT);
    }

    public string getBestScoreStoryCharacterForFloor(string floor)
    {
        return (string)GetValue(floor, string.Empty, PlayerParameters.PP_SCORES_STORY_CHARACTER_DICT);
    }

    /// <summary>
    /// Store information about the characters that did win a story level.
    /// </summary>
    /// <param name="level">The level.</param>
    /// <param name="character">The character that did win.</param>
    public void CharacterDidWinStoryLevel(int level, string character)
    {
        List<object> wonCharactersList = new List<object>();
        // Per-level list of winning characters, keyed by level number as text; a character is
        // added only once.
        List<object> currentList = (List<object>)GetValue(level.ToString(), wonCharactersList, PlayerParameters.PP_STORY_LEVELS_WON_CHARACTERS);

        if (!currentList.Contains(character))
        {
            currentList.Add(character);
            SetValue(level.ToString(), currentList, PlayerParameters.PP_STORY_LEVELS_WON_CHARACTERS);
        }
    }

    public List<object> GetWonCharactersForStoryLevel(int level)
    {
        List<object> wonCharactersList = new List<object>();
        return (List<object>)GetValue(level.ToString(), wonCharactersList, PlayerParameters.PP_STORY_LEVELS_WON_CHARACTERS);
    }

    public void CharacterDidWinSurvival(string character)
    {
        List<object> wonCharactersList = new List<object>();
        List<object> currentList = (List<object>)GetValue(PlayerParameters.PP_SURVIVAL_COMPLETED_CHARACTER, wonCharactersList);

        if (!currentList.Contains(character))
        {
            currentList.Add(character);
            SetValue(PlayerParameters.PP_SURVIVAL_COMPLETED_CHARACTER, currentList);
        }
    }

    public List<object> GetSurvivalWonCharacters()
    {
        List<object> wonCharactersList = new List<object>();
        return (List<object>)GetValue(PlayerParameters.PP_SURVIVAL_COMPLETED_CHARACTER, wonCharactersList);
    }

    public bool DidCharacterWinSurvival(string character)
    {
        bool returnValue = false;
        List<object> survivalWonChars = GetSurvivalWonCharacters();

        if (survivalWonChars.Contains(character))
        {
            returnValue = true;
        }

        return returnValue;
    }

    /// <summary>
    /// Store information about the first time the player beat a story floor with a specific enemy. 
    /// </summary>
    public void BeatLevelWithSpecificEnemy(string enemy)
    {
        List<object> beatenEnemiesList = new List<object>();
        // Each enemy name is recorded once.
        List<object> currentList = (List<object>)GetValue(PP_BEAT_LEVEL_WITH_SPECIFIC_ENEMY, beatenEnemiesList);

        if (!currentList.Contains(enemy))
        {
            currentList.Add(enemy);
            SetValue(PP_BEAT_LEVEL_WITH_SPECIFIC_ENEMY, currentList);
        }
    }
    
    public List<object> GetBeatLevelWithSpecificEnemies()
    {
        List<object> beatenEnemiesList = new List<object>();
        return (List<object>)GetValue(PP_BEAT_LEVEL_WITH_SPECIFIC_ENEMY, beatenEnemiesList);
    }

    public bool DidBeatLevelWithSpecificEnemy(string enemy)
    {
        bool returnValue = false;
        List<object> beatenEnemiesList = GetBeatLevelWithSpecificEnemies();

        if (beatenEnemiesList.Contains(enemy))
        {
            returnValue = true;
        }

        return returnValue;
    }

    public Vector2 GetThumbsAmount(int chapter = -1)
    {
        // thumbs <=> 3 / round
        int won = 0;
        // Counts up to three thumbs per round, one each for reaching the bronze, silver and gold
        // scores; silver is checked only once bronze is reached, and gold only once silver is.
        // Example: best 2500 with thresholds 1000, 2000 and 3000 gives 2 of 3. Chapter -1 covers
        // rounds 1 to the round count; otherwise chBeginning and chEnd give an inclusive, 1-based
        // range.
        int total = 0;

        int min = 1;
        int max = GameParameters.GetInstance().roundLists.Count;

        if (chapter >= 0)
        {
            Dictionary<string, object> chapterSettings = (Dictionary<string, object>)GameParameters.GetInstance().chaptersSettings[chapter];

            min = (int)(long)chapterSettings["chBeginning"];
            max = (int)(long)chapterSettings["chEnd"];
        }

        for (int i = min; i <= max; i++)
        {
            total += 3;
            RoundInfo roundInfo = GameParameters.GetInstance().roundLists[i - 1];
            long roundScore = getBestScoreStoryForFloor(i);

            if (roundScore >= roundInfo.bronzeScore)
            {
                won++;

                if (roundScore >= roundInfo.silverScore)
                {
                    won++;

                    if (roundScore >= roundInfo.goldScore)
                    {
                        won++;
                    }
                }
            }
        }

        return new Vector2(won, total);
    }

    /// <summary>
    /// Sets the best score for a given round.
    /// </summary>
    /// <param name="bestScore">The score to register</param>
    public void setBestScoreForFloor(long bestScore, int floor, string character, bool local = true) {
        // Writes the score and its character unconditionally, so callers decide whether the score
        // is a new best; the profile is not saved here.
        SetValue(floor.ToString(), bestScore, PlayerParameters.PP_SCORES_STORY_DICT);
        SetValue(floor.ToString(), character, PlayerParameters.PP_SCORES_STORY_CHARACTER_DICT); //Saves the character for the score
        GameEventManager.SetBestScoreForFloor(bestScore, floor);
	}
	
	/// <summary>
	/// Gets the best score for survival mode.
	/// </summary>
	public long getBestScoreForSurvival() {
		return (long)GetValue(PlayerParameters.PP_BEST_SCORE_SURVIVAL_KEY, 0);
	}

	/// <summary>
	/// Gets the best character score for survival mode.
	/// </summary>
	public string getBestScoreCharacterForSurvival() {
		return (string)GetValue(PlayerParameters.PP_BEST_SCORE_SURVIVAL_CHARACTER_KEY, string.Empty);
	}

    /// <summary>
    /// Sets the best score survival.
    /// </summary>
    /// <param name="bestScore">The score to register</param>
    public void setBestScoreForSurvival(long bestScore, string character) {
        // Also unconditional: callers compare with getBestScoreForSurvival before calling.
        SetValue(PP_BEST_SCORE_SURVIVAL_KEY, bestScore);
        SetValue(PP_BEST_SCORE_SURVIVAL_CHARACTER_KEY, character);
        GameEventManager.SetBestScoreForSurvival(bestScore);
	}

    public int GetBestFloorSurvival()
    {
        return (int)(long)GetValue(PlayerParameters.PP_BEST_SURVIVAL_FLOOR_KEY, 0);
    }

    public void SetBestFloorSurvival(int floor)
    {
        // Only a higher floor is stored and broadcast; an equal or lower floor is ignored.
        if (floor > GetBestFloorSurvival())
        {
            SetValue(PlayerParameters.PP_BEST_SURVIVAL_FLOOR_KEY, floor);
            GameEventManager.SetBestFloorSurvival(floor);
        }
    }
    
    /// <summary>
    /// Accessor to the highest level played. Id not reset.
    /// </summary>
    public int GetHighestStoryFloorPlayed()
    {
        return (int)(long)GetValue(PlayerParameters.PP_HIGHEST_STORY_FLOOR_PLAYED, 0);
    }

    /// <summary>
    /// A simple setter only triggered by the regular load function.
    /// </summary>
    /// <param name="floorNumber">The floor inside the data, top level.</param>
    public void SetHighestStoryLevelPlayed(int floorNumber)
    {
        SetValue(PlayerParameters.PP_HIGHEST_STORY_FLOOR_PLAYED, floorNumber);
    }

    public bool ShouldFloorBeVisibleInMap(int floorNumber)
    {
        // Floor 1 is always visible, and floors past the round list never are. Otherwise the
        // previous floor's best must reach the previous floor's bronze score: for floor 3 that is
        // roundLists[1], the info for floor 2, against floor 2's best. The all-levels flag
        // overrides the score test.
        if (floorNumber <= 1)
        {
            return true;
        }
        else if (floorNumber > GameParameters.GetInstance().roundLists.Count)
        {
            return false;
        }

        int thresholdScore = GameParameters.GetInstance().roundLists[floorNumber - 2].bronzeScore;

        if (AreAllLevelsUnlocked() || getBestScoreStoryForFloor(floorNumber - 1) >= thresholdScore)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Accessor on the tuto round unlock status.
    /// </summary>
    public bool IsTutoRoundUnlocked(int round)
    {
        // A round beyond the tutorial list is locked, and the all-levels flag unlocks every listed
        // round. Otherwise a round stays locked while any requirement is missing: total thumbs
        // below its threshold, a required story floor with no positive best score, or, after round
        // 1, the previous round not yet played.
        if (GameParameters.GetInstance().tutoRoundLists.Count < round)
        {
            return false;
        }
        if (AreAllLevelsUnlocked())
        {
            return true;
        }
        int thumbs = (int)GetThumbsAmount().x;

        RoundInfo roundInfo = GameParameters.GetInstance().tutoRoundLists[round - 1];

        // Bad shortcut EVIL
        if ((roundInfo.thresholdThumbs > 0 && roundInfo.thresholdThumbs > thumbs)
                    || (roundInfo.thresholdStoryOrTuto > 0 && getBestScoreStoryForFloor(roundInfo.thresholdStoryOrTuto) <= 0) ||
                    (round > 1 && !HasTutoRoundBeenPlayed(round - 1)))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the highest tuto round among all unlocked rounds; returns 1 at minimum.
    /// </summary>
    public int GetMaxUnlockedTutoRound()
    {
         // Scans down from the last round, so the highest unlocked round is found first; 1 is
         // returned even when none is unlocked.
         for (int i = GameParameters.GetInstance().tutoRoundLists.Count; i > 0; i--)
         {
             if (IsTutoRoundUnlocked(i))
             {
                 return i;
             }
         }

         return 1; 
    }

    /// <summary>
    /// Accessor to the best tuto round that should be clicked next, for tuto auto load.
    /// </summary>
    public int GetTutoRoundToPlay()
    {
        // Scans down from the last round and stops at the first played one, so only an unlocked
        // round above every played round is offered. Example with 5 rounds, 1 and 2 played and 3
        // unlocked: 5 and 4 are locked, so 3 is returned. If round 5 was played, -1 comes back at
        // once.
        for (int i = GameParameters.GetInstance().tutoRoundLists.Count; i > 0; i--)
        {
            if (HasTutoRoundBeenPlayed(i))
            {
                return -1;
            }

            if (IsTutoRoundUnlocked(i))
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Notes that a tutorial has been played.
    /// </summary>
    public void TutoRoundHasBeenPlayed(int round)
    {
        // Played flags are keyed by round number as text; not saved here.
        SetValue(round.ToString(), true, PlayerParameters.PP_TUTO_ROUNDS_PLAYED_STATUS_DICT);
    }

    /// <summary>
    /// Accessor on the has been played status for a given tuto round. Always true for tuto rounds lower than 1.
    /// </summary>
    public bool HasTutoRoundBeenPlayed(int round)
    {
        // Rounds at or below 0 count as played, so with an empty tutorial list
        // ShouldSurvivalBeUnlocked returns true.
        return round <= 0 || (bool)GetValue(round.ToString(), false, PlayerParameters.PP_TUTO_ROUNDS_PLAYED_STATUS_DICT);
    }

    /// <summary>
    /// Accessor for the current survival mode unlock status. Shortcut: the player can only access survival mode if he has played the last tuto round.
    /// </summary>
    public bool ShouldSurvivalBeUnlocked()
    {
        // Survival unlocks once the last tutorial round is marked played, which the on_broadway
        // cheat pack also does.
        int tutoRoundCount = GameParameters.GetInstance().tutoRoundLists.Count;

        return HasTutoRoundBeenPlayed(tutoRoundCount);
    }

    /// <summary>
    /// Increments a completed wrap up hint that has been played.
    /// </summary>
    public void WrapUpHintHasBeenPlayed(string hintId)
    {
        // The 0 default becomes 0L, so the unboxing works on the first play; the count is stored
        // as a long plus one.
        long numberOfTimesPlayed = (long)GetValue(hintId, 0, PlayerParameters.PP_WRAP_UP_HINTS_DICT);
        SetValue(hintId, numberOfTimesPlayed + 1, PlayerParameters.PP_WRAP_UP_HINTS_DICT);
    }

    /// <summary>
    /// Queries the number of times a wrap up hint has been played.
    /// </summary>
    public int GetWrapUpHintPlayedOccurences(string hintId)
    {
        return (int)(long)GetValue(hintId, 0L, PlayerParameters.PP_WRAP_UP_HINTS_DICT);
    }
    /// <summary>
    /// The player should be asked one time to post on Facebook.
    /// </summary>
    public void FacebookOpportunity()
    {
    }

    /// <summary>
    /// Notes that we can post on facebook.
    /// </summary>
    public void DidAcceptToPostOnFacebook()
    {
        // Set and saved at once.
        SetValue(PP_POSTED_ON_FACEBOOK, true);
        Save();
    }

    public void PlayerBoughtAPM()
    {
        if (!DidPlayerBuyAPM())
        {
            SetValue(PlayerParameters.PP_BOUGHT_A_POWER_MOVE, true);
        }
    }

    public bool DidPlayerBuyAPM()
    {
        return (bool)GetValue(PlayerParameters.PP_BOUGHT_A_POWER_MOVE, false);
    }

    /// <summary>
    /// Unlock all the levels in the UI
    /// </summary>
    public void UnlockAllLevels()
    {
        // Overrides the lock checks in ShouldFloorBeVisibleInMap and IsTutoRoundUnlocked; not
        // saved here.
        SetValue(PP_ALL_LEVELS_UNLOCKED, true);
    }

    /// <summary>
    /// Questions the unlock status of all the levels in the UI.
    /// </summary>
    public bool AreAllLevelsUnlocked()
    {
        return (bool)GetValue(PP_ALL_LEVELS_UNLOCKED, false);
    }

    /// <summary>
    /// Returns true if the player has already bought or found a booster.
    /// </summary>
    public bool ShouldPromptInventory()
    {
        // True once ObtainsABooster has run; that flag is also not saved by its setter.
        return (bool)GetValue(PlayerParameters.PP_HAS_HAD_A_BOOSTER_KEY, false);
    }

    /// <summary>
    /// The player has bought or found a bosser.
    /// </summary>
    public void ObtainsABooster()
    {
        if (!ShouldPromptInventory())
        {
            SetValue(PlayerParameters.PP_HAS_HAD_A_BOOSTER_KEY, true);
        }
    }

    /// <summary>
    /// Accessor to an item amount.
    /// </summary>
    public int GetItemAmount(string itemName)
    {
        // Consumable counts are longs keyed by item name, 0 when absent.
        return (int)(long)GetValue(itemName, 0, PlayerParameters.PP_CONSUMABLES_DICT);
    }

    /// <summary>
    /// Adds an amount for the item name given as parameter; creates a new element if not set already, or updates if exists.
    /// </summary>
    public void AddItemAmount(string itemName, int quantity)
    {
        // No clamping: a negative quantity lowers the count and, through SetItemAmount, counts as
        // boosters used.
        int currentQuantity = quantity + GetItemAmount(itemName);
        SetItemAmount(itemName, currentQuantity);
    }

    /// <summary>
    /// Sets the new amount for the itemName.
    /// Used for synchronization with backend.
    /// </summary>
    public void SetItemAmount(string itemName, int quantity, bool fromSynch = false)
    {
        // Any decrease counts as booster use: going from 5 to 3 adds 2 to the boosters-used total,
        // which saves. Increases are not counted, and the new amount itself is not saved here.
        int currentQuantity = GetItemAmount(itemName);
        int delta = quantity - currentQuantity;

        if (delta < 0)
        {
            addBoosterUsedTotal(Mathf.Abs(delta));
        }

        SetValue(itemName, quantity, PP_CONSUMABLES_DICT);
    }

    /// <summary>
    /// Parses the total modification amount for the given reward type.
    /// addition means additive modification.
    /// </summary>
    public int GetModValueForReward(string rewardType, string characterName, bool addition = true)
    {
        // Additive mode starts at 0 and sums the reward value of each unlocked perk that has one;
        // multiplicative mode starts at 1 and multiplies positive values only. Example: unlocked
        // perks with 2 and 3 give 5 additive or 6 multiplicative; no matching perk gives 0 or 1.
        int modifyingValue = 0;

        if (!addition)
        {
            modifyingValue = 1;
        }

        PlayerCharacter player = getCharacter(characterName);
        Dictionary<string, object> perksDict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks);

        foreach (KeyValuePair<string, object> perkKvp in perksDict)
        {
            Dictionary<string, object> perk = (Dictionary<string, object>)perkKvp.Value;

            if (perk.ContainsKey(rewardType) && player.IsPerkUnlocked(perkKvp.Key))
            {
                int value = (int)(long)perk[rewardType];

                if (addition)
                {
                    modifyingValue += value;
                }
                else
                {
                    if (value > 0)
                    {
                        modifyingValue *= value;
                    }
                }
            }
        }

        return modifyingValue;
    }

    public int GetInventorySlotAmount(string characterName)
    {
        // Base slot count plus the sum of unlocked slot bonuses.
        return Tweakables.baseAvailableSlotAmount + GetModValueForReward("slots_bonus", characterName);
    }

    public int GetMaxHpMod(string characterName)
    {
        // Perk bonus plus the bonus of the character's current skin; GetDamagesMod works the same
        // way.
        return GetModValueForReward("hp_bonus", characterName) + GameParameters.GetInstance().GetSkinInfo(characterName, GetCurrentSkinForCharacter(characterName)).hpBonus;    
    }

    public int GetDamagesMod(string characterName)
    {
        return GetModValueForReward("basic_damages_bonus", characterName) + GameParameters.GetInstance().GetSkinInfo(characterName, GetCurrentSkinForCharacter(characterName)).basicDamagesBonus;
    }

    public float GetTurtleMeterSpeedMod(string characterName)
    {
        // Turns a percentage bonus into a factor: a perk bonus of 10 and a skin bonus of 15 give
        // (100 + 10 + 15) / 100 = 1.25, and no bonus gives 1.
        return (100 + GetModValueForReward("turtle_meter_speed_bonus", characterName) + GameParameters.GetInstance().GetSkinInfo(characterName, GetCurrentSkinForCharacter(characterName)).turtleMeterSpeedBonus) / 100f;
    }

    public float GetTurtleMeterSpeedMod(string characterName, string specialSkinName)
    {
        // Same calculation with a named skin instead of the current one.
        return (100 + GetModValueForReward("turtle_meter_speed_bonus", characterName) + GameParameters.GetInstance().GetSkinInfo(characterName, specialSkinName).turtleMeterSpeedBonus) / 100f;
    }

    public int GetEarnedCoinsMod(string characterName)
    {
        // Multiplicative, so with no matching perk this is 1, not 0.
        return GetModValueForReward("earned_coins_bonus", characterName, false);
    }

    public float GetSuperMoveScoreMultiplier(string characterName)
    {
        // Sum of percentages as a fraction, with no base of 100: 50 gives 0.5, and no perk gives
        // 0.
        return GetModValueForReward("super_move_score_multiplier", characterName) / 100f;
    }

    public bool IsChargedAttackUnlocked(string characterName)
    {
        PlayerCharacter player = getCharacter(characterName);
        Dictionary<string, object> perksDict = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Perks);

        foreach (KeyValuePair<string, object> perkKvp in perksDict)
        {
            Dictionary<string, object> perk = (Dictionary<string, object>)perkKvp.Value;

            // A perk grants the charged attack when its "special" value equals "charged_attack"
            // and the character has unlocked it.
            if (perk.ContainsKey("special") && perk["special"].Equals("charged_attack") && player.IsPerkUnlocked(perkKvp.Key))
            {
                return true;
            }
        }

        return false;
    }

    public EStatusLocked GetStatusLockedForSkin(string skinName, EStatusLocked defaultStatusLocked)
    {
        // The default is passed as an int, so GetValue widens it to long and the double unboxing
        // succeeds for both stored and default values.
        return (EStatusLocked)(int)(long)GetValue(skinName, (int)defaultStatusLocked, PlayerParameters.PP_SKINS_DICT);
    }

    public void SetStatusLockedForSkin(string skinName, EStatusLocked newStatusLocked)
    {
        // Stored as a number, which is why the enum values are fixed; the change is broadcast but
        // not saved here.
        SetValue(skinName, (int)newStatusLocked, PlayerParameters.PP_SKINS_DICT);
        GameEventManager.SkinStatucChanged(skinName, newStatusLocked);
    }

    public string GetSkinCharacter(string skinName)
	{
		// First character in dictionary order whose skins include the name; null when none does.
		foreach (KeyValuePair<string, PlayerCharacter> player in charactersDict) {
			if (GameParameters.GetInstance().DoesSkinExistForCharacter(player.Key, skinName)) {
				return player.Key;
			}
		}

		return null;
	}

    public void GetSkinUnlockedAndTotal(out int skinsUnlocked, out int skinsTotal, string specificCharacter = "")
    {
        skinsUnlocked = 0;
        skinsTotal = 0;

        bool isEmptyString = string.IsNullOrEmpty(specificCharacter);

        foreach (KeyValuePair<string, PlayerCharacter> player in charactersDict)
        {
            if (isEmptyString || string.Equals(player.Key, specificCharacter))
            {

				// Skin counts come from game data, and each skin's status is the stored one or its
				// initial status. The selection rules match GetAttackUnlockedAndTotal.
				List<SkinInfo> skins = GameParameters.GetInstance().skinSettingsDictionary[player.Key];
                skinsTotal += skins.Count;

				foreach (SkinInfo skin in skins) {
					PlayerParameters.EStatusLocked statusLocked = PlayerParameters.EStatusLocked.Locked;
                    
					statusLocked = GetStatusLockedForSkin(skin.name, skin.initialStatusLocked);

					if (statusLocked == PlayerParameters.EStatusLocked.Unlocked)
					{
						skinsUnlocked++;
					}
				}

                if (!isEmptyString)
                {
                    break;
                }
            }
        }
    }

    public bool GetDidPerfectTeamComboOnStoryRound(int round)
    {
        return (bool)GetValue(round.ToString(), false, PP_PERFECT_TEAM_COMBO_STORY_MODE);
    }

    public void SetDidPerfectTeamComboOnStoryRound(int round)
    {
        // Flag per round as text, then broadcast; not saved here.
        SetValue(round.ToString(), true, PP_PERFECT_TEAM_COMBO_STORY_MODE);
        GameEventManager.PerfectTeamComboStoryMode(round);
    }

    /// <summary>
    /// Provides every cheat pack owned by the player.
    /// </summary>
    public void CheckCheatPacks()
    {
        // Every pack the player owns at least one of is applied again on each call, and each
        // ProvideCheatPack ends with a Save.
        Dictionary<string, object> cheatPacks = GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.CheatPacks);
 
        foreach (KeyValuePair<string, object> cheatPackKvp in cheatPacks)
        {
            string currentPackName = cheatPackKvp.Key;

            if (GetItemAmount(currentPackName) >= 1)
            {
                ProvideCheatPack(currentPackName);
            }
        }
    }

    public void ProvideCheatPack(string cheatPackName)
    {
        // An unrecognised pack name changes nothing but still saves the profile.
        if (cheatPackName.Equals("mad_skillz"))
        {
            foreach (KeyValuePair<string, PlayerCharacter> player in charactersDict)
            {
				PlayerCharacter character = player.Value;

                foreach (PlayerAttack attack in character.attackList)
                {
                    // Only attacks not yet unlocked are changed, and BoughtPowerMove fires once
                    // for each of them.
                    if (attack.statusLocked != EStatusLocked.Unlocked)
                    {
                        attack.statusLocked = EStatusLocked.Unlocked;
                        GameEventManager.BoughtPowerMove();
                    }
                }
            }
        }
        else if (cheatPackName.Equals("on_broadway"))
        {
            UnlockAllLevels();

            // Marks every tutorial round played, which also unlocks survival through
            // ShouldSurvivalBeUnlocked.
            for (int i = 1; i <= GameParameters.GetInstance().tutoRoundLists.Count; i++ )
            {
                TutoRoundHasBeenPlayed(i);
            }
        }
        else if (cheatPackName.Equals("master_blaster"))
        {
            foreach (KeyValuePair<string, List<SkinInfo>> skinList in GameParameters.GetInstance().skinSettingsDictionary)
            {
                foreach (SkinInfo skinInfo in skinList.Value)
                {
                    // Each skin is set to Unlocked and broadcast individually.
                    SetStatusLockedForSkin(skinInfo.name, EStatusLocked.Unlocked);
                }
            }
        }
        else if (cheatPackName.Equals("complete_crew"))
        {
            foreach (KeyValuePair<string, PlayerCharacter> player in charactersDict)
            {
                if (player.Value.statusLocked != EStatusLocked.Unlocked)
                {
                    player.Value.statusLocked = EStatusLocked.Unlocked;
                }
            }
        }
        else if (cheatPackName.Equals("complete_training"))
        {
            foreach (KeyValuePair<string, PlayerCharacter> player in charactersDict)
            {
                // Unlocks every training perk listed for each character.
                Dictionary<string, object> trainingDict = GameParameters.GetInstance().GetTrainingDictionary(player.Key);

                foreach (KeyValuePair<string, object> trainingPerk in trainingDict)
                {
                    player.Value.UnlockPerk(trainingPerk.Key);
                }
            }
        }
        else if (cheatPackName.Equals("shell_game"))
        {
            // Skipped when the achievement manager or its list is missing.
            if (GCManager.instance != null && GCManager.instance.achievementList != null)
            {
                foreach (Achievement achievement in GCManager.instance.achievementList)
                {
                    achievement.AutoWin();
                }
            }
        }

        // End
        Save();
    }

    public bool HasUnlockedAllAchievements()
    {
        // Owning the shell_game pack stands for having every achievement.
        return GetItemAmount("shell_game") > 0;
    }

    public void SetStatFileVersion(string fileName, int version)
    {
        // Stored as a long per file name and saved at once; GetStatFileVersion reads 0 when never
        // set.
        SetValue(fileName, version, PP_STAT_FILE_VERSIONS_DICT);
        Save();
    }

    public int GetStatFileVersion(string fileName)
    {
        return (int)(long)GetValue(fileName, 0, PlayerParameters.PP_STAT_FILE_VERSIONS_DICT);
    }

    public void AddRandomBigKeyForDebug()
    {
        Debug.Log("WARNING: adding big key for debug, remove this in live version!!!!");
        // Adds a top-level key with a random numeric suffix and a long generated text value, then
        // saves, which grows the stored profile.
        string key = "bigValueKey" + UnityEngine.Random.Range(0, 10000).ToString();
        
        string value = "Value";

        for (int i = 0; i < UnityEngine.Random.Range(20, 40); i++)
        {
            value += i.ToString();
        }
        Debug.Log("Adding " + value + " to key " + key);
        SetValue(key, value);
        Save();
    }

    public void GetPerkBoughtAndTotal(out int perksBought, out int perksTotal, string specificCharacter = "")
    {
        perksBought = 0;
        perksTotal = 0;

        bool isEmptyString = string.IsNullOrEmpty(specificCharacter);

        foreach (KeyValuePair<string, PlayerCharacter> player in charactersDict)
        {
            if (isEmptyString || string.Equals(player.Key, specificCharacter))
            {
                // The total is the size of the character's training list from game data, and
                // bought is its unlocked perk count; selection rules match
                // GetAttackUnlockedAndTotal.
                perksTotal += GameParameters.GetInstance().GetTrainingDictionary(player.Key).Count;
                perksBought += player.Value.unlockedPerks.Count;

                if (!isEmptyString)
                {
                    break;
                }
            }
        }
    }

    public bool ShouldRewardBeGiven(RewardInfo reward)
    {
        PlayerParameters.EStatusLocked statusLocked;
        // Attack and skin rewards are given only while their status is neither Unlocked nor
        // Locked, that is Secret, Invisible or Special. A skin with no stored status counts as
        // Secret and is given. Every other reward type is always given.
        switch (reward.type)
        {
            case RewardInfo.Type.Attack:
                // The reward's name must match a loaded attack, because GetAttack returns null
                // otherwise.
                PlayerAttack attack = GetAttack(reward.stringParam);
                statusLocked = attack.statusLocked;
                return (statusLocked != PlayerParameters.EStatusLocked.Unlocked
                    && statusLocked != PlayerParameters.EStatusLocked.Locked);
            case RewardInfo.Type.Skin:
                statusLocked = GetStatusLockedForSkin(reward.stringParam, EStatusLocked.Secret);
                return (statusLocked != PlayerParameters.EStatusLocked.Unlocked
                    && statusLocked != PlayerParameters.EStatusLocked.Locked);
        }
        return true;
    }
}
