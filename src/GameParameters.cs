using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;
using System.Xml.Serialization;

public class GameParameters : MonoBehaviour
{
	static GameParameters instance;

	public const string GP_ID_KEY = "id";
	public const string GP_HEALTH_KEY = "hp";
	public const string GP_HEALTH_CAP_KEY = "hp_cap";
	public const string GP_TURTLE_POWER_SPEED_KEY = "turtle_power_speed";
	public const string GP_STATUS_LOCKED_KEY = "status_locked";
	public const string GP_BUYING_COST_KEY = "cost";
	public const string GP_DEFAULT_SKIN_KEY = "default_skin";
	public const string GP_HIDDEN_KEY = "hidden";
	public const string GP_COSTS_HARD_MONEY_KEY = "fists";
	public const string GP_REAL_MONEY_KEY = "real_money";
	public const string GP_UNIQUE_ITEM_KEY = "unique";
	public const string GP_COIN_REWARD_KEY = "coins_reward";
	public const string GP_HARD_REWARD_KEY = "hard_reward";

	public const string GP_INDEX_KEY = "index";

	public const string GP_ATTACK_INITIAL_SETTING_KEY = "initial_setting";
	public const string GP_ATTACK_ANIM_ID_KEY = "anim_id";
	public const string GP_CHARGE_TIME = "charge_time";
	public const string GP_VOICE_TYPE = "voice_type";
	public const string GP_COLLIDER_RADIUS = "collider_radius";

	public const string GP_CHAPTER_NAME = "name";
	public const string GP_CHAPTER_BEGINNING = "chBeginning";
	public const string GP_CHAPTER_END = "chEnd";

	public const string GP_ATTACKS_ATLAS = "attacks_atlas";
	public const string GP_MESSAGES_ATLAS = "message_atlas";

	public const string GP_REWARD_TYPE = "reward_type";
	public const string GP_REWARD_PARAM = "reward_param";

	public const string GP_HP_BONUS = "hp_bonus";
	public const string GP_BASIC_DAMAGES_BONUS = "basic_damages_bonus";
	public const string GP_TURTLE_METER_SPEED_BONUS = "turtle_meter_speed_bonus";
	public const string GP_SLOTS_BONUS = "slots_bonus";
	public const string GP_EARNED_COINS_BONUS = "earned_coins_bonus";
	public const string GP_SUPER_MOVE_SCORE_MULTIPLIER_BONUS = "super_move_score_multiplier";
	public const string GP_SPECIAL_BONUS = "special";
	public const string GP_CHARGED_ATTACK_BONUS = "charged_attack";

	private const string GP_APPLE_ID = "apple_id";
	private const string GP_ANDROID_ID = "android_id";
	private const string GP_AMAZON_ID = "amazon_id";
	private const string GP_APPLE_ID_MIDELIO = "apple_id_midelio";
	private const string GP_ANDROID_ID_MIDELIO = "android_id_midelio";
	private const string GP_AMAZON_ID_MIDELIO = "amazon_id_midelio";

	public const string BANK_ITEM_MAD_SKILLZ = "mad_skillz";
	public const string BANK_ITEM_ON_BROADWAY = "on_broadway";
	public const string BANK_ITEM_MASTER_BLASTER = "master_blaster";
	public const string BANK_ITEM_SHELL_GAME = "shell_game";
	public const string BANK_ITEM_COMPLETE_TRAINING = "complete_training";
	
	public const string GP_MOVE_SPEED_KEY = "move_speed";
	public const string GP_MOVE_SPEED_ATTACK_KEY = "move_speed_attack";
	public const string GP_CAN_GUARD_KEY = "can_guard";
	public const string GP_GUARD_RATIO_KEY = "guard_ratio";
	public const string GP_GUARD_TIME_KEY = "guard_time";
	public const string GP_HAS_REPULSIVE_COUNTER_GUARD_KEY = "repulsive_counter_guard";
	public const string GP_IS_BYSTANDER_KEY = "is_bystander";
	public const string GP_BYSTAND_TIME_KEY = "bystand_time";
	public const string GP_ESCAPES_WHEN_DEAD = "escapes_when_dead";
	public const string GP_MORPH_WHEN_DEAD = "morph_when_dead";
	public const string GP_IS_BOSS = "is_boss";
	public const string GP_TRANSFORM_WHEN_DEAD = "transforms_when_dead";

	public const string GP_CAN_COUNTER_GUARD_KEY = "counter_guard";
	public const string GP_COUNTER_GUARD_RATIO_KEY = "counter_guard_ratio";

	public const string GP_CAN_COUNTER_ATTACK_KEY = "counter_attack";
	public const string GP_COUNTER_ATTACK_RATIO_KEY = "counter_attack_ratio";

	public const string GP_ENDLESS_SPAWN_MAX_PER_WAVE_KEY = "endless_spawn_max_per_wave";
	public const string GP_ENDLESS_FLOOR_MIN_KEY = "endless_floor_min";
	public const string GP_ENDLESS_WEIGHT_KEY = "endless_weight";
     
    public const string GP_SPRITE_NAME = "sprite_name";
    public const string GP_ATLAS_NAME = "atlas";

	public const string GP_DIALOG_IS_LEFT = "left";
	public const string GP_DIALOG_KEY = "key";
	public const string GP_MUSIC_KEY = "music";
	public const string GP_DIALOG_AUDIO_KEY = "dialog_audio";

	public const string GP_SFX_TIME = "sfx_time";
	public const string GP_MUSIC_START_TIME = "music_start_time";
	public const string GP_MUSIC_PREFAB_NAME = "music_prefab_name";

	static int qteMaxLevel = 20;
	public static bool checkCachedGameParametersOnStart = false;

	public Dictionary<string, object> characters;
	public Dictionary<string, object> enemies;
	public Dictionary<string, Dictionary<string, AttackInfo>> attackAnimSettingsDictionary;
	public Dictionary<string, Dictionary<string, AnimSequence>> animSettingsDictionary;	
	public Dictionary<string, TriggerInfo> triggerDictionaries;
	public Dictionary<string, object> attackList;
	public List<RoundInfo> roundLists;
	public List<RoundInfo> roundListsSurvival;
	public List<RoundInfo> tutoRoundLists;

	public Dictionary<string, RewardInfo> survivalRewards;

	public List<RewardInfo> breakableRewardList;
	int breakableRewardweightTotal{ get; set; }
	public List<RewardInfo> bonusRewardList;
	int bonusRewardweightTotal{ get; set; }

	public List<object> chaptersSettings;
	public Dictionary<string,object> cutscenes;
	public Dictionary<string, object> animationsTexts;
	public Dictionary<string, PawnSwapTextureInfo> swapTextureDictionary;
	public Dictionary<string, List<int>> scoreDicitonary;
	public Dictionary<string, object> shopSettings;
	public Dictionary<string, object> trophiesSettings;
	public Dictionary<string, object> challengesSettings;
	public Dictionary<string, object> tutosSettings;
	public Dictionary<string, List<AnimationEventInfo>> animationEventDictionary;
	public Dictionary<string, List<SkinInfo>> skinSettingsDictionary;

	public Dictionary<string, object> storyDialogs;

	public Dictionary<string, object> leaderboardAchievementIds;

	public Dictionary<string, CutsceneSfxInfo> cutsceneSfxInfoDictionary;

	public QTESettings qteSettings { get; set; }
	public bool qteSettingsLoaded { get; set; }

	public bool shouldUpdateGameParameters  { get; set; }
	public AssetBundle assetBundle { get; set; }

    private bool waitingForGameInit { get; set; }

    private static string[] backgroundNames = new string[] {"BackgroundRooftop", "BackgroundStreet", "BackgroundStreet02",
															"BackgroundSewer01", "BackgroundSewer02",  "BackgroundPizzeria",
															"BackgroundDock", "BackgroundSubway"};
    
    private static string[] musicNames = new string[] { "AudioSourceMusicGameplay01", "AudioSourceMusicGameplay02" };

	public static GameParameters GetInstance()
	{
		if ( instance == null )
		{
			instance = FindObjectOfType(typeof( GameParameters ) ) as GameParameters;
			if (instance == null)
			{
				GameObject container = new GameObject("GameParameters");
				DontDestroyOnLoad (container);
				instance = container.AddComponent<GameParameters>();
			}
		}

		return instance;
	}

	void Awake () 
	{	
		if ((instance != null) && (instance != this)) {
			Destroy (gameObject);
		} else {
			instance = this;
			DontDestroyOnLoad (gameObject);
			Init();
		}
	}
	
	void Init()
	{
		Logger.Log(Logger.Mask_Startup, "Creating instance of Game Parameters.");
		qteSettingsLoaded = false;
		shouldUpdateGameParameters = false;
        assetBundle = null;
        waitingForGameInit = false;

        if (!checkCachedGameParametersOnStart || CheckGameParametersCached())
        {
            Logger.Log(Logger.Mask_Startup, "GameParameters.Init() loads stats now");
            LoadStats();
            GameEventManager.GameParametersReady();
        }
        else
        {
            Logger.Log(Logger.Mask_Startup, "GameParameters.Init() waiting for cached game parameters loading");
            waitingForGameInit = true;
        }

		//Awake seems to be executed before Start, meaning it's fine to add the event when we create the instance, rather than the Start method.
		GameEventManager.OnChangeScene += OnChangeScene;
	}

	private Dictionary<string, object> LoadDictionaryFromFile(string fileName)
	{
		string parameterFile = null;
		if (null != assetBundle && assetBundle.Contains (fileName)) {
			TextAsset text = assetBundle.Load(fileName) as TextAsset;
			if (text) {
				parameterFile = text.text;
			}
		}
		
		if (string.IsNullOrEmpty(parameterFile)) {
			// Load level from local file
			TextAsset ta = (TextAsset)Resources.Load(fileName);
			parameterFile = ta.text;
		} else {
			Logger.Log (Logger.Mask_GameParameters, "Using downloaded stats file: " + fileName);
		}
        // parse the file
        parameterFile = Helper.CleanContentForJson(parameterFile);
		Dictionary<string, object> dict = Json.Deserialize(parameterFile) as Dictionary<string, object>;
		
		if (dict == null)
		{
			Logger.Log (Logger.Mask_GameParameters, "Error loading " + fileName + ", dict not created!!");
		}
		
		return dict;
	}

	void OnChangeScene()
	{
        if (shouldUpdateGameParameters)
        {
            Logger.Log(Logger.Mask_GameParameters, "shouldUpdateGameParameters: " + shouldUpdateGameParameters);
            ReloadStats();
        }
	}

	public void ReloadStats()
	{
		Logger.Log(Logger.Mask_GameParameters, "ReloadStats");
		shouldUpdateGameParameters = false;
		qteSettingsLoaded = false;
		LoadStats ();
		UnloadAssetBundle ();
        GameEventManager.GameParametersReady();
	}

	private void UnloadAssetBundle()
	{
		if (null != assetBundle) {
			assetBundle.Unload (true);
			assetBundle = null;
		}
	}

    public bool CheckGameParametersCached()
    {
        bool result = true;

        // For first run of version X, we must download parameters from the server, in case the cached version is from a previous release 
        if (PlayerParameters.getGameParametersBuildVersion() != BuildVersion.GetInstance().appVersionBuild)
        {
            Logger.Log(Logger.Mask_GameParameters, "CheckGameParametersCached() ignore cached version because invalide build version");
        }
#if !UNITY_WP8
        else
        {
            int statsBundleVersion = PlayerParameters.getGameParametersBundleAssetVersion();
            Logger.Log(Logger.Mask_GameParameters, "CheckGameParametersCached() statsBundleVersion " + statsBundleVersion);

            if (statsBundleVersion > 0)
            {
                string bundle = Tweakables.GetBundleRemotePath(Tweakables.gameParametersBundleName);

                if (Caching.IsVersionCached(bundle, statsBundleVersion))
                {
                    Logger.Log(Logger.Mask_GameParameters, "CheckGameParametersCached() statsBundleVersion is cached");
                    StartCoroutine(LoadGameParametersFromCache());
                    result = false;
                }
                else
                {
                    Logger.Log(Logger.Mask_GameParameters, "CheckGameParametersCached() statsBundleVersion is NOT cached");
                    // force loading from remote
                    PlayerParameters.setGameParametersVersion(0, 0);
                }
            }
        }
#endif
        return result;

    }

#if !UNITY_WP8
    private IEnumerator LoadGameParametersFromCache()
    {
        UnloadAssetBundle ();
        Logger.Log(Logger.Mask_GameParameters, "LoadGameParametersFromCache() time: " + Time.realtimeSinceStartup + " frame: " + Time.renderedFrameCount);
		int statsBundleVersion = PlayerParameters.getGameParametersBundleAssetVersion();
		string bundle = Tweakables.GetBundleRemotePath(Tweakables.gameParametersBundleName);
		using(var www = WWW.LoadFromCacheOrDownload(bundle, statsBundleVersion)) {
			
			yield return www;
			
			if(www.error != null) {
				Logger.Log(Logger.Mask_GameParameters, "LoadGameParametersFromCache() error getting game parameters from cache: " + www.error);
			}
            else
            {
			    Logger.Log(Logger.Mask_GameParameters,"LoadGameParametersFromCache() pre get www.assetBundle time: " + Time.realtimeSinceStartup + " frame: " + Time.renderedFrameCount);
			    assetBundle = www.assetBundle;

                // Do not call Reload() here, as the game will be loading the GameParameter at the same time, which could break the downloaded assets for
                // a moment. Insteat, the next time the GameParameters will be loaded, we will call ReloadStats() from OnChangeScene()
                shouldUpdateGameParameters = true;      
                Logger.Log(Logger.Mask_GameParameters, "LoadGameParametersFromCache() post get www.assetBundle ");
			}
            OnDoneLoadingFromCache();
		}
    }
#endif
    private void OnDoneLoadingFromCache()
    {
        if (waitingForGameInit)
        {
            ReloadStats();
        }
    }
    
    private void LoadStats()
    {
        characters = LoadDictionaryFromFile("charactersStats");
        enemies = LoadDictionaryFromFile("enemiesStats");

        Dictionary<string, object> dict = LoadDictionaryFromFile("attackAnimSettings");
        LoadAttackAnimSettings(dict);

        dict = LoadDictionaryFromFile("animSettings");
        LoadAnimSettings(dict);

        dict = LoadDictionaryFromFile("triggerSettings");
        LoadTriggerDictionaries(dict);

        attackList = LoadDictionaryFromFile("attackList");

        dict = LoadDictionaryFromFile("roundSettings");
        LoadRoundSettings(dict, ref roundLists);

        dict = LoadDictionaryFromFile("roundSettingsSurvival");
        LoadRoundSettings(dict, ref roundListsSurvival);

        dict = LoadDictionaryFromFile("solralioTutosSettings");
		LoadTutosRoundSettings(dict);

        dict = LoadDictionaryFromFile("survivalRewards");
        LoadSurvivalRewards(dict);

		dict = LoadDictionaryFromFile("cutsceneSFX");
		LoadCutsceneSfxInfo(dict);

        dict = LoadDictionaryFromFile("breakableRewards");
        int weightTotal = 0;
        LoadBreakableRewardSettings(dict, ref weightTotal, ref breakableRewardList);
        breakableRewardweightTotal = weightTotal;

        dict = LoadDictionaryFromFile("bonusRewards");
        weightTotal = 0;
        LoadBreakableRewardSettings(dict, ref weightTotal, ref bonusRewardList);
        bonusRewardweightTotal = weightTotal;

        dict = LoadDictionaryFromFile("chaptersSettings");
        LoadChaptersSettings(dict);

        dict = LoadDictionaryFromFile("swapTextureSettings");
        LoadSwapTextureSettings(dict);

        dict = LoadDictionaryFromFile("scoreSettings");
        LoadScoreSettings(dict);

        shopSettings = LoadDictionaryFromFile("shopSettings");
        trophiesSettings = LoadDictionaryFromFile("trophiesSettings");
        challengesSettings = LoadDictionaryFromFile("challengesSettings");
        tutosSettings = LoadDictionaryFromFile("tutosSettings");
		cutscenes = LoadDictionaryFromFile("Cutscenes");
		animationsTexts = LoadDictionaryFromFile("animationsTexts");

        dict = LoadDictionaryFromFile("animationEventSettings");
        LoadAnimationEventSettings(dict);

        dict = LoadDictionaryFromFile("skins");
        LoadSkinSettings(dict);

        dict = LoadDictionaryFromFile("storyDialogs");
        storyDialogs = dict["story"] as Dictionary<string, object>;

        string gameLeaderboardAchievement = null;
        if (BuildVersion.GetInstance().forNick)
        {
            gameLeaderboardAchievement = "gameServiceNick";
        }
        else
        {
            gameLeaderboardAchievement = "gameService";
        }

        leaderboardAchievementIds = LoadDictionaryFromFile(gameLeaderboardAchievement);
    }

    public void LoadQTESettings()
    {
        if (!qteSettingsLoaded)
        {
            qteSettingsLoaded = true;

            qteSettings = new QTESettings();

            Dictionary<string, object> dict = LoadDictionaryFromFile("qteTapSettings");
            LoadQteTapSettings(dict);

            dict = LoadDictionaryFromFile("qteSwipeSettings");
            LoadQteSwipeSettings(dict);

            dict = LoadDictionaryFromFile("qteDragSettings");
            LoadQteDragSettings(dict);

            dict = LoadDictionaryFromFile("qteSuperSwipeSettings");
            LoadQteSuperSwipeSettings(dict);
        }
    }

    public int getMaxHealthForCharacter(string characterName, bool isEnemy = false)
	{
		Dictionary<string, object> dict;
		if (isEnemy)
		{
			dict = enemies[characterName] as Dictionary<string, object>;
		}
		else
		{
			dict = characters[characterName] as Dictionary<string, object>;
		}
		
		if (dict == null)
		{
			Debug.Log ("Error: trying to get dictionary for character " + characterName + ", which is not in the game parameters.");
		}
		return (int)(Int64) dict [GP_HEALTH_KEY];
	}
	
	public int getMaxHealthCapForCharacter(string characterName, bool isEnemy = false)
	{
		Dictionary<string, object> dict;
		if (isEnemy)
		{
			dict = enemies[characterName] as Dictionary<string, object>;
		}
		else
		{
			dict = characters[characterName] as Dictionary<string, object>;
		}

		if (dict == null)
		{
			Debug.Log ("Error: trying to get dictionary for character " + characterName + ", which is not in the game parameters.");
		}
		return (int)(Int64) dict [GP_HEALTH_CAP_KEY];
	}

	public float getTurtlePowerSpeedForCharacter(string characterName)
	{
		Dictionary<string, object> dict = characters[characterName] as Dictionary<string, object>;
		if (dict == null)
		{
			Debug.Log ("Error: trying to get dictionary for character " + characterName + ", which is not in the game parameters.");
		}
		return (float)(double)dict[GP_TURTLE_POWER_SPEED_KEY];
	}

	public int getBuyingCostForCharacter(string characterName)
	{
		Dictionary<string, object> dict = characters[characterName] as Dictionary<string, object>;
		if (dict == null)
		{
			Debug.Log ("Error: trying to get dictionary for character " + characterName + ", which is not in the game parameters.");
		}
		return (int)(Int64) dict[GP_BUYING_COST_KEY];
	}

	public float getChargeTimeForCharacter(string characterName)
	{
		float time = 1f;
		object characterEntry;
		if(characters.TryGetValue(characterName, out characterEntry))
		{
			Dictionary<string, object> dict = characterEntry as Dictionary<string, object>;
			time = (float)(double)dict[GP_CHARGE_TIME];			
		}
		else
		{
			Debug.LogWarning("Error: trying to get dictionary for character " + characterName + ", which is not in the game parameters.");
		}
		return time;
	}

    public float getColliderRadius(string characterName, bool isEnemy)
    {
        float radius = 0.45f;
        Dictionary<string, object> dict = null;
        if (isEnemy)
        {
            dict = enemies;
        }
        else
        {
            dict = characters;
        }

        object sub = null;
        if (dict.TryGetValue(characterName, out sub))
        {
            Dictionary<string, object> dict2 = sub as Dictionary<string, object>;
            if (dict2.TryGetValue(GP_COLLIDER_RADIUS, out sub))
            {
                radius = (float)(double)sub;
            }
        }
        return radius;
    }

	public object GetObjectForCharacter(string characterName, bool isEnemy, string key)
 	{
		Dictionary<string, object> dict = null;
		object obj = null;
		if (isEnemy)
		{
			if (enemies.TryGetValue(characterName, out obj))
			{
				dict = obj as Dictionary<string, object>;
			}
		}
		else
		{
			if (characters.TryGetValue(characterName, out obj))
			{
				dict = obj as Dictionary<string, object>;
			}
		}
	
		object result = null;
		if (dict == null)
		{
			Debug.LogError ("Error: trying to get dictionary for character " + characterName + ", which is not in the game parameters.");
		}
		else
		{
			result = dict[key];
		}
		return result;
	}

	public string GetAnimId (string pawnName, Pawn.PawnState pawnState)
	{
		string animId = null;
		if (pawnState != Pawn.PawnState.Attack) {
			animId = Pawn.GetPawnStateString(pawnState);
		} else {
			Debug.Log ("Requesting animId for " + pawnName + " pawnState " + pawnState.ToString());
		}

		return animId;
	}

	public void LoadAttackAnimSettings(Dictionary<string, object> attackAnimSettings_)
	{
		attackAnimSettingsDictionary = new Dictionary<string, Dictionary<string, AttackInfo>>();

		foreach(var pair in attackAnimSettings_) {
			Dictionary<string, AttackInfo> attackAnimSubDictionary = new Dictionary<string, AttackInfo>();
		
	        Dictionary<string, object> attackListDictionary = pair.Value as Dictionary<string, object>;
            foreach (var attack in attackListDictionary)
            {
               	Dictionary<string, object> attackDictionary = attack.Value as Dictionary<string, object>;
				
				Pawn.AttackInput attackInput = Pawn.GetAttackInputFromString(attack.Key);
				string animId = (string)attackDictionary[GP_ATTACK_ANIM_ID_KEY];
				Pawn.AttackInput attackInputShort = Pawn.GetAttackInputFromString((string)attackDictionary["attack_input_short"]);
               	int animIdRandomRange = (int)(long)attackDictionary["anim_id_random_range"];
	            Pawn.AttackType attackType = Pawn.GetAttackTypeFromString((string)attackDictionary["attack_type"]);
               	float counterDistance = (float)(double)attackDictionary["counter_distance"];
               	float timeToPosition = (float)(double)attackDictionary["time_to_position"];
				
				AttackInfo aFAI = new AttackInfo(attackInput, animId, attackInputShort, animIdRandomRange, attackType, counterDistance, timeToPosition);
    	        attackAnimSubDictionary[attack.Key] = aFAI;
            }
	
    	    attackAnimSettingsDictionary[pair.Key] = attackAnimSubDictionary;
		}
	}

	public AttackInfo GetAttackInfoForInput(string pawnName, Pawn.AttackInput attackInput)
	{
		if (attackInput == Pawn.AttackInput.None) {
			return null;
		}

		AttackInfo attackInfo = null;
		Dictionary<string, AttackInfo> attackAnimSubDictionary;
        if (attackAnimSettingsDictionary.TryGetValue(pawnName, out attackAnimSubDictionary))
        {            
			if (!attackAnimSubDictionary.TryGetValue(Pawn.GetAttackInputString(attackInput), out attackInfo)) {
            	Debug.LogWarning("Can't find attackInfoDict in attackAnimSettings for " + Pawn.GetAttackInputString(attackInput) + " in " + pawnName);
            }
        }else {
            Debug.Log ("Can't find entry for " + pawnName + " in attackAnimSettings");
        }

		return attackInfo;
	}

	public void GetAttackInputList(string pawnName, Pawn.AttackType attackType, out List<Pawn.AttackInput> attackInputList)
	{
        attackInputList = new List<Pawn.AttackInput>();

        Dictionary<string, AttackInfo> attackAnimSubDictionary;
        if (attackAnimSettingsDictionary.TryGetValue(pawnName, out attackAnimSubDictionary))
        {
            foreach (var p in attackAnimSubDictionary)
            {
                if ((p.Value.attackType == attackType) && ValidateAttackInfoForPawn(pawnName, p.Value))
                {
                    attackInputList.Add(p.Value.attackInput);
                }
            }
		}
	}

    private bool ValidateAttackInfoForPawn(string pawnName, AttackInfo attackInfo)
    {
        bool result = true;

        List<string> animIdList;
        attackInfo.GetAnimIdList(out animIdList);

        // If we can't find an entry in the animInfo dictionary for all available animations
        // for this attack, we'll skip this attack and not include it in the list
        foreach (string animId in animIdList)
        {
            Dictionary<string, AnimSequence> animSubDictionary = animSettingsDictionary[pawnName];
            AnimSequence animSequence;
            if (!animSubDictionary.TryGetValue(animId, out animSequence))
            {
                result = false;
                break;
            }
        }
        return result;
    }

	public void LoadAnimSettings(Dictionary<string, object> animSettings_)
    {
        animSettingsDictionary = new Dictionary<string, Dictionary<string, AnimSequence>>();

		foreach(var pair in animSettings_) {
	        Dictionary<string, AnimSequence> dict = new Dictionary<string, AnimSequence>();

			Dictionary<string, object> dict2 = pair.Value as Dictionary<string, object>;
            foreach (var animGroup in dict2)
            {
                List<AnimInfo> aSPList = new List<AnimInfo>();
                List<object> l = (List<object>)animGroup.Value;
                foreach (Dictionary<string, object> aF in l)
                {
					string animName = (string) aF ["anim_clip_name"];
                    float animSpeed = (float)(double)aF["speed"];
					float animDamageMultiplier = (float)(double)aF["damage_multiplier"];

					aSPList.Add(new AnimInfo(animName, animSpeed, animDamageMultiplier));
                }
                AnimSequence aS = new AnimSequence(aSPList);
                dict[animGroup.Key] = aS;
            }
            animSettingsDictionary[pair.Key] = dict;
		}
	}

	public void GetAnimNameList (string pawnName, string animId, out List<AnimInfo> animList)
	{
		Dictionary<string, AnimSequence> animSubDictionary = animSettingsDictionary [pawnName];
		AnimSequence animSequence;
		if (animSubDictionary.TryGetValue (animId, out animSequence)) {
			animList = animSequence.animPairList;
		} else {
			animList = null;
		}
	}

	public void GetAnimNameList (string pawnName, Pawn.PawnState pawnState, out List<AnimInfo> animList)
	{
		string animId = GetAnimId(pawnName, pawnState);
		if (animId == null) {
			animList = null;
		} else {
			GetAnimNameList (pawnName, animId, out animList);
		}
	}

	public void LoadTriggerDictionaries(Dictionary<string, object> triggerSettings_)
	{
		triggerDictionaries = new Dictionary<string, TriggerInfo>();

		foreach(var pair in triggerSettings_) {
			TriggerInfo trigD = null;
			
			Dictionary<string, object> dict = pair.Value as Dictionary<string, object>;
			
			float impulseInstigatorX = (float)(double)dict["impulse_instigator_x"];
			float impulseInstigatorY = (float)(double)dict["impulse_instigator_y"];
			float impulseTargetX = (float)(double)dict["impulse_target_x"];
			float impulseTargetY = (float)(double)dict["impulse_target_y"];
			float rangeX = (float)(double)dict["range_x"];
			float rangeZ = (float)(double)dict["range_z"];
			bool affectsFront = (bool)dict["affects_front"];
			bool affectsBack = (bool)dict["affects_back"];
			bool affectsStanding = (bool)dict["affects_standing"];
			bool affectsGround = (bool)dict["affects_ground"];
			bool guardBreaker = (bool)dict["guard_breaker"];
			bool causeDizzy = (bool)dict["cause_dizzy"];
			bool forcesKnockdown = (bool) dict["knockdown"];
			bool isAir = (bool) dict["is_air"];
			bool isRush = (bool) dict["is_rush"];
			bool isRepulsiveCounterGuard = (bool)dict["is_repulsive_counter_guard"];
			
			trigD = new TriggerInfo (pair.Key, impulseInstigatorX, impulseInstigatorY, impulseTargetX, impulseTargetY, 
			                              rangeX, rangeZ, affectsFront, affectsBack, affectsStanding, affectsGround, 
			                              guardBreaker, causeDizzy, forcesKnockdown, isAir, isRush, isRepulsiveCounterGuard);
			triggerDictionaries[pair.Key] = trigD;
		}
	}

	public TriggerInfo GetTriggerInfo(string triggerName)
	{
		TriggerInfo triggerInfo = null;
		if (!string.IsNullOrEmpty (triggerName)) {
			if (!triggerDictionaries.TryGetValue (triggerName, out triggerInfo)) {
				Debug.LogWarning ("TRIGGER ERROR, CAN'T FIND TRIGGER " + triggerName);
			}
		}
		return triggerInfo;
	}
	
	public void LoadRoundSettings(Dictionary<string, object> roundSettings_, ref List<RoundInfo> roundInfoList)
    {
        roundInfoList = new List<RoundInfo>();

		foreach(var pair in roundSettings_) {
			// we have one pair for each round
			RoundInfo roundInfo = new RoundInfo();

			Dictionary<string, object> roundDictionary = pair.Value as Dictionary<string, object>;
			// here we get all the waves inside this round, we add them to the waveInfoList
			Dictionary<string, object> waveDictionary = roundDictionary["waves"] as Dictionary<string, object>;
            foreach (var pair2 in waveDictionary)
            {
                WaveInfo waveInfo = new WaveInfo();
                List<object> waveList = (List<object>)pair2.Value;
                foreach (var waveParams in waveList)
                {
                    Dictionary<string, object> paramsDictionary = waveParams as Dictionary<string, object>;
                    int count = (int)(long) paramsDictionary["count"];
                    string enemyType = (string)paramsDictionary["enemy_type"];
					int enemyLevel = (int)(long) paramsDictionary["enemy_level"];

                    WaveEnemyInfo waveEnemyInfo = new WaveEnemyInfo(count, enemyType, enemyLevel);
                    waveInfo.enemyInfoList.Add(waveEnemyInfo);
                }
				roundInfo.waveInfoList.Add (waveInfo);
            }
			roundInfo.bronzeScore = (int)(long)roundDictionary["bronze_score"];
			roundInfo.silverScore = (int)(long)roundDictionary["silver_score"];
			roundInfo.goldScore = (int)(long)roundDictionary["gold_score"];
			roundInfo.thresholdThumbs = (int)(long)roundDictionary["thumbs_threshold"];
			roundInfo.thresholdStoryOrTuto = (int)(long)roundDictionary["tuto_threshold"];
			roundInfo.beginningCutscene = (string) roundDictionary["beginning_cutscene"];
			roundInfo.endCutscene = (string) roundDictionary["end_cutscene"];
			roundInfo.backgroundPrefabName = (string) roundDictionary["background"];
			roundInfo.musicPrefabName = (string)roundDictionary[GP_MUSIC_KEY];			
			roundInfo.dialog = (string) roundDictionary["dialog"];
			roundInfo.qteDifficultyLevel = (int)(long)roundDictionary["qte_difficulty"];
			string reward_type = (string) roundDictionary[GP_REWARD_TYPE];
			string reward_param = (string) roundDictionary[GP_REWARD_PARAM];
			if (!string.IsNullOrEmpty(reward_type)) {
				roundInfo.rewardInfo = new RewardInfo(reward_type, reward_param);
			}
			
			roundInfoList.Add (roundInfo);
		}
	}
	
	public void LoadTutosRoundSettings(Dictionary<string, object> tutoRoundSettings_)
	{
		tutoRoundLists = new List<RoundInfo>();

		foreach(var pair in tutoRoundSettings_) {
			// we have one pair for each round
			RoundInfo roundInfo = new RoundInfo();

			Dictionary<string, object> roundDictionary = pair.Value as Dictionary<string, object>;
			// here we get all the waves inside this round, we add them to the waveInfoList
			
			Dictionary<string, object> waveDictionary = roundDictionary["waves"] as Dictionary<string, object>;
            foreach (var pair2 in waveDictionary)
            {
                WaveInfo waveInfo = new WaveInfo();
                Dictionary<string, object> waveDic2 = pair2.Value as Dictionary<string, object>;
				string tutoClassName = (string) waveDic2["tuto"];
				waveInfo.tutoClassName = tutoClassName;
                List<object> waveList = (List<object>) waveDic2["enemies"];
                foreach (var waveParams in waveList)
                {
                    Dictionary<string, object> paramsDictionary = waveParams as Dictionary<string, object>;
                    int count = (int)(long) paramsDictionary["count"];
                    string enemyType = (string)paramsDictionary["enemy_type"];
					int enemyLevel = (int)(long) paramsDictionary["enemy_level"];
					
                    WaveEnemyInfo waveEnemyInfo = new WaveEnemyInfo(count, enemyType, enemyLevel);
                    waveInfo.enemyInfoList.Add(waveEnemyInfo);
                }
				roundInfo.waveInfoList.Add (waveInfo);
            }
			roundInfo.SetTutoSettings((string) roundDictionary["settings"]);
			roundInfo.bronzeScore = (int)(long)roundDictionary["bronze_score"];
			roundInfo.silverScore = (int)(long)roundDictionary["silver_score"];
			roundInfo.goldScore = (int)(long)roundDictionary["gold_score"];

			roundInfo.thresholdThumbs = (int)(long)roundDictionary["thumbs_threshold"];
			roundInfo.thresholdStoryOrTuto = (int)(long)roundDictionary["story_threshold"];
			roundInfo.backgroundPrefabName = (string) roundDictionary["background"];
            roundInfo.musicPrefabName = (string)roundDictionary[GP_MUSIC_KEY];
			roundInfo.dialog = (string) roundDictionary["dialog"];
			roundInfo.qteDifficultyLevel = (int)(long)roundDictionary["qte_difficulty"];
			roundInfo.tutoAudioPrefab = (string) roundDictionary["tuto_audio_prefab"];

			tutoRoundLists.Add (roundInfo);
		}
	}

    public void LoadSurvivalRewards(Dictionary<string, object> survivalRewards_)
    {
        survivalRewards = new Dictionary<string, RewardInfo>();
        foreach (KeyValuePair<string, object> aKVP2 in survivalRewards_)
        {
			Dictionary<string, object> aFD = (Dictionary<string, object>)aKVP2.Value;
			string reward_type = (string) aFD[GP_REWARD_TYPE];
			string reward_param = (string) aFD[GP_REWARD_PARAM];
			if (!string.IsNullOrEmpty(reward_type)) {
				survivalRewards[aKVP2.Key] = new RewardInfo(reward_type, reward_param);
			}
        }
    }

	private void LoadCutsceneSfxInfo(Dictionary<string, object> cutsceneSfxSettings_)
	{
		cutsceneSfxInfoDictionary = new Dictionary<string, CutsceneSfxInfo>();
		foreach (KeyValuePair<string, object> aKVP2 in cutsceneSfxSettings_)
		{
			Dictionary<string, object> aFD = (Dictionary<string, object>)aKVP2.Value;
			CutsceneSfxInfo cutsceneSfxInfo = new CutsceneSfxInfo();

			List<object> sfxList = (List<object>) aFD["sfx"];
			foreach (var item in sfxList) {
				Dictionary<string, object> dict = (Dictionary<string, object>) item;				
				cutsceneSfxInfo.triggerTimes.Add ((float)(double)dict[GP_SFX_TIME]);
			}

			List<object> musicList = (List<object>) aFD[GP_MUSIC_KEY];
			foreach (var item in musicList) {
				Dictionary<string, object> dict = (Dictionary<string, object>) item;
				CutsceneMusicInfo info = new CutsceneMusicInfo();
				info.time = (float)(double)dict[GP_MUSIC_START_TIME];
				info.musicPrefab = (string)dict[GP_MUSIC_PREFAB_NAME];
				cutsceneSfxInfo.musicInfoList.Add (info);
			}

			cutsceneSfxInfoDictionary[aKVP2.Key] = cutsceneSfxInfo;
		}
	}

	public CutsceneSfxInfo GetCutsceneSfxInfo(string sceneName)
	{
		CutsceneSfxInfo cutsceneSfxInfo = null;
		if (!cutsceneSfxInfoDictionary.TryGetValue (sceneName, out cutsceneSfxInfo)) {
			Debug.LogWarning("can't find cutscene sfx info for " + sceneName);
		}
		return cutsceneSfxInfo;
	}

    public void LoadBreakableRewardSettings(Dictionary<string, object> breakableRewardSettings_, ref int breakableRewardweightTotal_, ref List<RewardInfo> rewardList)
    {
        breakableRewardweightTotal_ = 0;
        rewardList = new List<RewardInfo>();

		Dictionary<string, object> dict = breakableRewardSettings_["root"] as Dictionary<string, object>;
		
		List<object> list = dict ["rewards"] as List<object>;
		foreach(var item in list) {
			Dictionary<string, object> itemDict = item as Dictionary<string, object>;
			string reward_type = (string) itemDict [GP_REWARD_TYPE];
			string reward_param = (string) itemDict [GP_REWARD_PARAM];	
			int weight = (int)(long) itemDict["weight"];
			
			RewardInfo rewardInfo = new RewardInfo(reward_type, reward_param, weight);
			rewardList.Add (rewardInfo);
			
			breakableRewardweightTotal_ += weight;
		}
    }

    public void LoadQteTapSettings(Dictionary<string, object> qteTapSettings_)
    {
        // we will iterate until there's no mre parameters, meaning no only maxlevel parameter 
        for (int i = 1; i <= qteMaxLevel; i++)
        {
            object o = null;
            if (qteTapSettings_.TryGetValue(i.ToString(), out o))
            {

                Dictionary<string, object> levelDictionary = o as Dictionary<string, object>;
                QTETapSettings qteTapSettings = new QTETapSettings();
                qteTapSettings.rowCount = (int)(long)levelDictionary["row_count"];
                qteTapSettings.columnCount = (int)(long)levelDictionary["column_count"];
                qteTapSettings.pointRadius = (float)(double)levelDictionary["point_radius"];
                qteTapSettings.tapCountMin = (int)(long)levelDictionary["tap_count_min"];
                qteTapSettings.tapCountMax = (int)(long)levelDictionary["tap_count_max"];
                qteTapSettings.PostInit();

                qteSettings.qteTapSettingsList.Add(qteTapSettings);
            }
            else
            {
                break;
            }
        }
    }

    public void LoadQteDragSettings(Dictionary<string, object> qteDragSettings_)
    {
        // we will iterate until there's no mre parameters, meaning no only maxlevel parameter 
        for (int i = 1; i <= qteMaxLevel; i++)
        {
            object o = null;
            if (qteDragSettings_.TryGetValue(i.ToString(), out o))
            {

                Dictionary<string, object> levelDictionary = o as Dictionary<string, object>;
                QTEDragSettings qteDragSettings = new QTEDragSettings();
                qteDragSettings.rowCount = (int)(long)levelDictionary["row_count"];
				qteDragSettings.columnCount = (int)(long)levelDictionary["column_count"];
                qteDragSettings.pointRadius = (float)(double)levelDictionary["point_radius"];
				qteDragSettings.ignoreRadius = (float)(double)levelDictionary["ignore_radius"];
				qteDragSettings.dragCountMin = (int)(long)levelDictionary["drag_count_min"];
				qteDragSettings.dragCountMax = (int)(long)levelDictionary["drag_count_max"];
                qteDragSettings.PostInit();

                qteSettings.qteDragSettingsList.Add(qteDragSettings);
            }
            else
            {
                break;
            }
        }
    }

	public void LoadQteSuperSwipeSettings(Dictionary<string, object> qteSuperSwipeSettings_)
	{
		// we will iterate until there's no mre parameters, meaning no only maxlevel parameter 
		for (int i = 1; i <= qteMaxLevel; i++)
		{
			object o = null;
			if (qteSuperSwipeSettings_.TryGetValue(i.ToString(), out o))
			{
				
				Dictionary<string, object> levelDictionary = o as Dictionary<string, object>;
				QTESuperSwipeSettings qteSuperSwipeSettings = new QTESuperSwipeSettings();
				qteSuperSwipeSettings.swipeCountMin = (int)(long)levelDictionary["swipe_count_min"];
				qteSuperSwipeSettings.swipeCountMax = (int)(long)levelDictionary["swipe_count_max"];
				qteSuperSwipeSettings.PostInit();
				
				qteSettings.qteSuperSwipeSettingsList.Add(qteSuperSwipeSettings);
			}
			else
			{
				break;
			}
		}
	}

    public void LoadQteSwipeSettings(Dictionary<string, object> qteSwipeSettings_)
    {
        // we will iterate until there's no mre parameters, meaning no only maxlevel parameter 
        for (int i = 1; i <= qteMaxLevel; i++)
        {
            object o = null;
            if (qteSwipeSettings_.TryGetValue(i.ToString(), out o))
            {
                Dictionary<string, object> levelDictionary = o as Dictionary<string, object>;
                QTESwipeSettings qteSwipeSettings = new QTESwipeSettings();
                qteSwipeSettings.rowCount = (int)(long)levelDictionary["row_count"];
                qteSwipeSettings.columnCount = (int)(long)levelDictionary["column_count"];
                qteSwipeSettings.pointRadius = (float)(double)levelDictionary["point_radius"];
                List<object> patternList = levelDictionary["pattern_list"] as List<object>;

                foreach (var pattern_ in patternList)
                {
                    QTESwipePattern qteSwipePattern = new QTESwipePattern();
                    Dictionary<string, object> patternDictionary = pattern_ as Dictionary<string, object>;

                    List<object> pattern = patternDictionary["pattern"] as List<object>;
                    foreach (var swipe_ in pattern)
                    {
                        Dictionary<string, object> swipeDictionary = swipe_ as Dictionary<string, object>;
                        QTESwipeArrow arrow = new QTESwipeArrow();
                        arrow.start = (int)(long)swipeDictionary["start"];
                        arrow.end = (int)(long)swipeDictionary["end"];
                        qteSwipePattern.arrowList.Add(arrow);
                    }
                    qteSwipeSettings.patternsList.Add(qteSwipePattern);
                }

                qteSwipeSettings.PostInit();

                qteSettings.qteSwipeSettingsList.Add(qteSwipeSettings);
            }
            else
            {
                break;
            }
        }
    }

    public RewardInfo GetRandomBreakableRewardInfo()
    {
        return GetRandomRewardInfo(breakableRewardweightTotal, breakableRewardList);
    }

    public RewardInfo GetRandomBonusRewardInfo()
    {
        return GetRandomRewardInfo(bonusRewardweightTotal, bonusRewardList);
    }

    public RewardInfo GetRandomRewardInfo(int totalWeight, List<RewardInfo> rewardInfoList)
    {
        RewardInfo rewardInfo = null;
        int randomWeight = UnityEngine.Random.Range(0, totalWeight);
        int cummulativeWeight = 0;

        foreach (RewardInfo ri in rewardInfoList)
        {
            cummulativeWeight += ri.weight;
            if (randomWeight < cummulativeWeight)
            {
                rewardInfo = ri;
                break;
            }
        }

        return rewardInfo;
    }

    public void LoadChaptersSettings(Dictionary<string, object> chaptersSettings_)
    {
        chaptersSettings = new List<object>();
        foreach (KeyValuePair<string, object> aKVP in chaptersSettings_)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add(GP_CHAPTER_NAME, aKVP.Key);
            dict.Add(GP_CHAPTER_BEGINNING, ((Dictionary<string, object>)aKVP.Value)["beginning_round"]);
            dict.Add(GP_CHAPTER_END, ((Dictionary<string, object>)aKVP.Value)["end_round"]);
            chaptersSettings.Add(dict);
        }
    }

	public void LoadSwapTextureSettings(Dictionary<string, object> swapTextureSettings_)
	{
		swapTextureDictionary = new Dictionary<string, PawnSwapTextureInfo>();
		
		foreach(var pair in swapTextureSettings_) {
			PawnSwapTextureInfo pawnSwapInfo = new PawnSwapTextureInfo();
			swapTextureDictionary[pair.Key] = pawnSwapInfo;
			
			Dictionary<string, object> dict = pair.Value as Dictionary<string, object>;
			List<object> swapList = dict["swapTexture"] as List<object>;
			foreach(var item in swapList) {
				Dictionary<string, object> itemDict = item as Dictionary<string, object>;
				string searchAtlas = (string)itemDict["search_atlas"];
				string searchTexture = (string)itemDict["search_texture"];
				string replaceAtlas = (string)itemDict["replace_atlas"];
				string replaceTexture = (string)itemDict["replace_texture"];
				SwapTextureInfo swapTexInfo = new SwapTextureInfo(searchAtlas, searchTexture, replaceAtlas, replaceTexture);
				pawnSwapInfo.swapTextureList.Add(swapTexInfo);
			}
		}
	}

	public void LoadAnimationEventSettings(Dictionary<string, object> animationEventSettings_)
	{		
		animationEventDictionary = new Dictionary<string, List<AnimationEventInfo> > ();

		foreach(var pair in animationEventSettings_) {
			
			List<AnimationEventInfo> animEventInfoList = new List<AnimationEventInfo> ();
			animationEventDictionary [pair.Key] = animEventInfoList;		
				
			Dictionary<string, SlashHelper> slashHelperDictionary = new Dictionary<string, SlashHelper>();

			Dictionary<string, object> dict = pair.Value as Dictionary<string, object>;			
			List<object> list = (List<object>) dict["animationEvents"];
			foreach(var list_item in list) {			
				Dictionary<string, object> entry = (Dictionary<string, object>)list_item;
				
				string clipName = (string)entry ["animation_clip"];
				string eventName = (string)entry ["event_name"];
				float time = (float)(double)entry ["time"];
				string locatorName = (string)entry ["locator_name"];
				string locatorNameBack = (string)entry ["locator_name_back"];
				string triggerName = (string)entry ["trigger_name"];
				int damage = (int)(long)entry ["damage"];
				string sound = (string) entry ["sound"];
				float soundWoosh = (float)(double)entry ["sound_woosh"];
				int cameraShakeIndex = (int)(long)entry ["camera_shake_index"];

				AnimationEventInfo animationEventInfo = ScriptableObject.CreateInstance<AnimationEventInfo>();
				animationEventInfo.clipName = clipName;
				animationEventInfo.eventName = eventName;
				animationEventInfo.time = time;
				animationEventInfo.locatorName = locatorName;
				animationEventInfo.locatorNameBack = locatorNameBack;
				animationEventInfo.triggerName = triggerName;
				animationEventInfo.damage = damage;
				animationEventInfo.sound = SoundManager.GetSoundEventFrontString (sound);
				animationEventInfo.soundWoosh = soundWoosh;
				animationEventInfo.cameraShakeIndex = cameraShakeIndex;
				
				animEventInfoList.Add(animationEventInfo); 
				
				// add slash start and stop only to pawns, so we won't affect enemies that share attacks with players ( e.g. Chunin and Pup Pizza)					
				object tmp = null;
				if (characters.TryGetValue(pair.Key, out tmp)) {
					SlashHelper slashHelper;
					if (!slashHelperDictionary.TryGetValue(clipName, out slashHelper)) {
						slashHelper = new SlashHelper();
						slashHelper.clipName = animationEventInfo.clipName;
						slashHelperDictionary.Add(clipName, slashHelper);
						slashHelper.OnAnimationEventInfo(animationEventInfo);
					}
					else {
						slashHelper.OnAnimationEventInfo(animationEventInfo);
					}
				}

				AnimationEventInfo soundSwosh = CheckForSoundSwoosh(animationEventInfo);
				if (soundSwosh) {
					animEventInfoList.Add(soundSwosh);
				}

				AnimationEventInfo tcmusicend = CheckForTeamComboMusicEnd(animationEventInfo);
				if (tcmusicend) {
					animEventInfoList.Add(tcmusicend);
				}
			}
			
			foreach (var slashHelperPair in slashHelperDictionary) {
				SlashHelper helper = slashHelperPair.Value;

				if (!helper.hasSlashStart && !helper.hasSlashStop) {
					// some animations have different names for slashstart and slashstop, this causes all sorts of problems, letting player run in a slash attack, while effect is still there
					// example Raph "Attack_1" and "Attack1", in this situation we will only add slashStart and slashStop to the first of them, and the other will not be added here
					
					if (helper.needsSlashStart) {
						AnimationEventInfo slashStartInfo = null;
						slashStartInfo	= ScriptableObject.CreateInstance<AnimationEventInfo>();	
						slashStartInfo.clipName = slashHelperPair.Key;
						slashStartInfo.eventName = "SFX";
						slashStartInfo.triggerName = "SlashStart";
						slashStartInfo.time = 0f;
						slashStartInfo.locatorName = helper.locatorName;
						slashStartInfo.locatorNameBack = helper.locatorNameBack;
						animEventInfoList.Add(slashStartInfo);
					}
					if (helper.needsSlashStop) {
						AnimationEventInfo slashStopInfo = null;
						slashStopInfo	= ScriptableObject.CreateInstance<AnimationEventInfo>();	
						slashStopInfo.clipName = slashHelperPair.Key;
						slashStopInfo.eventName = "SFX";
						slashStopInfo.triggerName = "SlashStop";
						slashStopInfo.time = helper.time;
						slashStopInfo.locatorName = helper.locatorName;
						slashStopInfo.locatorNameBack = helper.locatorNameBack;
						animEventInfoList.Add(slashStopInfo);
					}
				}
			}
		}
	}

	private AnimationEventInfo CheckForSoundSwoosh(AnimationEventInfo aei) 
	{
		AnimationEventInfo info = null;

		if (string.Equals(aei.eventName, "Hit")) {
			if (aei.soundWoosh >= 0) {
				info = ScriptableObject.CreateInstance<AnimationEventInfo>();
				info.Copy(aei);
				info.time = aei.soundWoosh;
				info.eventName = "SoundWoosh";
				info.sound = SoundManager.SoundEvent.Woosh;
			}			
		}

		return info;
	}

	private AnimationEventInfo CheckForTeamComboMusicEnd(AnimationEventInfo aei) 
	{
		AnimationEventInfo info = null;
		
		if (string.Equals(aei.eventName, "TeamComboEnd")) {
			info = ScriptableObject.CreateInstance<AnimationEventInfo>();
			info.Copy(aei);
			info.time = aei.time - 3f;
			info.eventName = "TeamComboMusicEnd";
		}
		
		return info;
	}

    public void GetTriggerList(string pawnName, string animClipName, out List<TriggerInfo> triggerList)
    {
        triggerList = new List<TriggerInfo>();
        List<AnimationEventInfo> animationEventInfoList;
        if (animationEventDictionary.TryGetValue(pawnName, out animationEventInfoList))
        {
            foreach (AnimationEventInfo animationEventInfo in animationEventInfoList)
            {
                if (animationEventInfo.clipName == animClipName)
                {
                    if ((animationEventInfo.eventName == "Hit") ||
                        (animationEventInfo.eventName == "Throw"))
                    {                        
						string triggerName = animationEventInfo.triggerName; 
	
						TriggerInfo triggerInfo = GameParameters.GetInstance().GetTriggerInfo(triggerName);
                        if (triggerInfo != null)
                        {
                            triggerList.Add(triggerInfo);
                        }
                    }
                }
            }
        }
    }

    public void LoadScoreSettings(Dictionary<string, object> scoreSettings_)
    {
        scoreDicitonary = new Dictionary<string, List<int>>();

		
		foreach(var pair in scoreSettings_) {
			List<int> scoreList = new List<int>();
			scoreDicitonary[pair.Key] = scoreList;
			
			Dictionary<string, object> dict = pair.Value as Dictionary<string, object>;
			List<object> scoreArray = dict["array"] as List<object>;
			
			foreach(var item in scoreArray) {
				Dictionary<string, object> scoreDict = item as Dictionary<string, object>;
				int score = (int)(long) scoreDict["score"];
				scoreList.Add (score);
			}
		}
    }

    public Dictionary<string, object> GetShopDictionary(MenuManager.EShopType shopType)
    {
        switch (shopType)
        {
            case MenuManager.EShopType.Boosters:
                return shopSettings["items"] as Dictionary<string, object>;
            case MenuManager.EShopType.Perks:
                return shopSettings["perks"] as Dictionary<string, object>;
            case MenuManager.EShopType.Comfort:
                return shopSettings["comfort"] as Dictionary<string, object>;
            case MenuManager.EShopType.Skins:
                return shopSettings["skins"] as Dictionary<string, object>;
            case MenuManager.EShopType.CheatPacks:
                return shopSettings["cheat_packs"] as Dictionary<string, object>;
        }

        return null;
    }

	public Dictionary<string, object> GetTrainingDictionary(string characterName)
	{
		Dictionary<string, object> trainDictionary = new Dictionary<string, object> ();
		Dictionary<string, object> perks = GetInstance().GetShopDictionary(MenuManager.EShopType.Perks);
		foreach(var pair in perks) {
			string perkCharacter = (string)((Dictionary<string, object>)pair.Value) ["perk_character"];
			if (string.IsNullOrEmpty(perkCharacter) || perkCharacter.Equals(characterName)) {
				trainDictionary.Add(pair.Key, pair.Value);
			}
		}

		return trainDictionary;
	}

    public RoundInfo GetRoundInfoForEndlessMode(int floorNumber)
    {
        RoundInfo roundInfo = new RoundInfo();
		roundInfo.bronzeScore = 1111;
		roundInfo.silverScore = 5555;
		roundInfo.goldScore = 15555;

        // Get random background name for the round
        roundInfo.backgroundPrefabName = backgroundNames[UnityEngine.Random.Range(0, backgroundNames.Length)];

        // Get random music name for the round
        roundInfo.musicPrefabName = musicNames[UnityEngine.Random.Range(0, musicNames.Length)];
        //Base enemy difficulty level is floornumber*levelslope.        
	    int cachedEnemyLevel = (int)(floorNumber * Tweakables.levelSlope) + 1;
        roundInfo.enemyLevelEndless = cachedEnemyLevel;
        // Enemies levels increment according to floor number
        // A list of enemies for the round ( Boss will be added separately at the end )
        List<Dictionary<string, object>> enemiesForMission = new List<Dictionary<string, object>>();
        int totalRarity = 0;
        foreach (var pair in enemies)
        {
            Dictionary<string, object> enemyStatsDict = pair.Value as Dictionary<string, object>;
			int maxPerWave = (int)(long)enemyStatsDict[GP_ENDLESS_SPAWN_MAX_PER_WAVE_KEY];
            int floorMin = (int)(long) enemyStatsDict[GP_ENDLESS_FLOOR_MIN_KEY];
            int weight = (int)(long)  enemyStatsDict[GP_ENDLESS_WEIGHT_KEY];

            if ((maxPerWave > 0) && (floorMin > 0) && (floorMin <= floorNumber) && (weight > 0))
            {
                enemiesForMission.Add(enemyStatsDict);
                totalRarity += weight;
            }
        }

		bool bossAdded = false;
        // Wave generation for round
        int wavecount = UnityEngine.Random.Range(Tweakables.endlessWaveMin, Tweakables.endlessWaveMax + 1);

        for (int waveIndex = 0; waveIndex < wavecount; waveIndex++)
        {
            // We generate each wave
            WaveInfo currentWave = new WaveInfo();
            // Waves can have different count of enemies, this is set in the tweakables
            int enemyPerWaveCount = UnityEngine.Random.Range(Tweakables.endlessEnemyPerWaveMin,
                Tweakables.endlessEnemyPerWaveMax + 1);
            // We have a list of enemies with their configurable spawn raritys        
			for (int findingcount = 0; findingcount < enemyPerWaveCount; findingcount++)
			{
                if ((!bossAdded) && (floorNumber % Tweakables.endlessBossInterval == 0) && (waveIndex + 1 == wavecount))
                {
                    // We need to add a boss
                    currentWave.AddEnemy(Tweakables.endlessBossType, cachedEnemyLevel);
                    bossAdded = true;
                }
                else
                {
                    if (!enemiesForMission.Any(e => currentWave.GetCountForType((string)e[GP_ID_KEY]) < (int)(long)e[GP_ENDLESS_SPAWN_MAX_PER_WAVE_KEY]))
                    {
                        break;
                    }
                    bool enemyAddedCorrectly = false;
                    while (!enemyAddedCorrectly)
                    {
                        //we randomly select an item
                        string enemyTypeVar = null;
                        int randomVariable = UnityEngine.Random.Range(1, totalRarity + 1);
                        int calculationVariable = 0;
                        for (int i = 0; i < enemiesForMission.Count; i++)
                        {
                            calculationVariable += (int)(long)enemiesForMission[i][GP_ENDLESS_WEIGHT_KEY];
                            if (randomVariable <= calculationVariable)
                            {
                                enemyTypeVar = (string)enemiesForMission[i][GP_ID_KEY];

								int maxPerWave = (int)(long)enemiesForMission[i][GP_ENDLESS_SPAWN_MAX_PER_WAVE_KEY];
								int curCount = currentWave.GetCountForType(enemyTypeVar);
								if (curCount < maxPerWave) {
									enemyAddedCorrectly = true;
								}
                                break;
                            }
                        }
                        if (enemyAddedCorrectly)
                        {
                            // And when it has been selected and the max spawn count for the enemy type is not exceeded we can add it to the wave
                            currentWave.AddEnemy(enemyTypeVar, cachedEnemyLevel);
                        }
                    }
                }
            }
            // the current wave is filled, we add it to the round
            roundInfo.waveInfoList.Add(currentWave);
        }
	    return roundInfo;
    }

	public void LoadSkinSettings(Dictionary<string, object> skinSettings_)	
	{
        skinSettingsDictionary = new Dictionary<string, List<SkinInfo>>();

        foreach (KeyValuePair<string, object> aKVP in skinSettings_)
        {
            List<SkinInfo> skinInfoList = new List<SkinInfo>();
			Dictionary<string, object> aFD = (Dictionary<string, object>)aKVP.Value;

			Dictionary<string, object> setDict = aFD["sets"] as Dictionary<string, object>;
			foreach(var paramPair in setDict) {				
                Dictionary<string, object> paramDict = (Dictionary<string, object>)paramPair.Value;

                List<string> textureNameList = new List<string>();
				List<object> textureList = (List<object>)paramDict["texture_list"];
				
                foreach (var item in textureList)
                {
                    Dictionary<string, object> texDict = (Dictionary<string, object>)item;
                    string texName = (string) texDict["texture_name"];					
                    textureNameList.Add(texName);
                }
	
                SkinInfo skinInfo = new SkinInfo(paramPair.Key, textureNameList);

    		    int statusLocked = (int)(long)paramDict[GP_STATUS_LOCKED_KEY];
				skinInfo.weaponName = (string)paramDict["weapon"];
				skinInfo.isBladeWeapon = (bool)paramDict["is_blade_weapon"];
                skinInfo.initialStatusLocked = (PlayerParameters.EStatusLocked)statusLocked;
                skinInfo.cost = (int)(long)paramDict[GP_BUYING_COST_KEY];
                skinInfo.costsFists = (bool)paramDict[GP_COSTS_HARD_MONEY_KEY];
                skinInfo.costsRealMoney = (bool)paramDict[GP_REAL_MONEY_KEY];
                skinInfo.spriteName = (string)paramDict[GP_SPRITE_NAME];
                skinInfo.atlasName = (string)paramDict[GP_ATLAS_NAME];
				skinInfo.hpBonus = (int)(long)paramDict[GP_HP_BONUS];
				skinInfo.basicDamagesBonus = (int)(long)paramDict[GP_BASIC_DAMAGES_BONUS];
				skinInfo.turtleMeterSpeedBonus = (int)(long)paramDict[GP_TURTLE_METER_SPEED_BONUS];

				// get the total appleId and androidId
				skinInfo.appleId = Tweakables.GetIapBundleId() + "." + (string)paramDict[GetIapAppleIdKey()];
				skinInfo.androidId = Tweakables.GetIapBundleId() + "." + (string)paramDict[GetIapGoogleIdKey()];
				skinInfo.amazonId = Tweakables.GetIapBundleId() + "." + (string)paramDict[GetIapAmazonIdKey()];					
                skinInfoList.Add(skinInfo);
            }

			skinSettingsDictionary[aKVP.Key] = skinInfoList;
        }
	}

	public bool DoesSkinExistForCharacter(string character, string skinName)
	{
		if (skinSettingsDictionary.ContainsKey (character)) {
			List<SkinInfo> skinList = skinSettingsDictionary[character];
			
			foreach(SkinInfo skinInfo in skinList) {
				if (skinInfo.name.Equals(skinName)) {
					return true;
				}
			}
		}
		
		return false;
	}

	public SkinInfo GetSkinInfo(string pawnName, string skinName)
	{
		SkinInfo result = null;
		if (null != skinSettingsDictionary) {
			List<SkinInfo> skinList;
			if (skinSettingsDictionary.TryGetValue (pawnName, out skinList)) {
				foreach (SkinInfo skinInfo in skinList) {
					if (string.Equals (skinInfo.name, skinName)) {
						result = skinInfo;
						break;
					}
				}
			}
		}
		return result;
	}

	public SkinInfo GetSkinInfoForNPC(string pawnName)
	{
		SkinInfo result = null;
		if (null != skinSettingsDictionary) {
			List<SkinInfo> skinList;
			if (skinSettingsDictionary.TryGetValue (pawnName, out skinList)) {
				if (null != skinList && skinList.Count > 0) {
					result = skinList[0];
				}
			}
		}
		return result;
	}

	public string GetAchievementLeaderboardId(string name)
	{
		string result = string.Empty;
		
		object obj;
		if (leaderboardAchievementIds.TryGetValue(name, out obj)) {
			Dictionary<string, object> leaderboardOrArchievementDictionary = obj as Dictionary<string, object>;
			object obj2;
			string key = "gc_id";
			if (!Tweakables.useAmazonIAPInsteadOfGooglePlay) {
				key = "gpgs_id";
			}
			if (leaderboardOrArchievementDictionary.TryGetValue(key, out obj2)) {
				result = (string)obj2;
			}
			else {
				Logger.LogError(Logger.Mask_Startup, "Can't find key " + key + " for achievement or leaderboard " + name);				
			}
		}
		else {
			Logger.LogError(Logger.Mask_Startup, "Achievement or Leaderboard id for " + name + " not found");
		}
		
		return result;
	}

	public string GetAchievementId(string achievementName)
	{
		return GetAchievementLeaderboardId(achievementName);
	}

	public string GetLeaderboardId(string leaderboardName)
	{
		return GetAchievementLeaderboardId(leaderboardName);
	}

	public string GetLeaderboardIdSurvival()
	{
		string name = "LeaderboardSurvival";
		return GetAchievementLeaderboardId(name);
	}

	public string GetLeaderboardIdStory(int round)
	{
		string name = "leaderboard_story_round_" + round.ToString("00", CultureInfo.InvariantCulture);
		return GetAchievementLeaderboardId(name);
	}

	public string GetAchievementFrontendId(string name)
	{
		string result = string.Empty;
		
		object obj;
		if (leaderboardAchievementIds.TryGetValue(name, out obj)) {
			Dictionary<string, object> leaderboardOrArchievementDictionary = obj as Dictionary<string, object>;
			object obj2;
			string key = "frontend_id";
			if (leaderboardOrArchievementDictionary.TryGetValue(key, out obj2)) {
				result = (string)obj2;
			}
			else {
				Logger.LogError(Logger.Mask_Startup, "Can't find key " + key + " for achievement " + name);				
			}
		}
		else {
			Logger.LogError(Logger.Mask_Startup, "Achievement or Leaderboard id for " + name + " not found");
		}
		
		return result;
	}

	public string GetAchievementAtlasName(string name)
	{
		string result = string.Empty;
		
		object obj;
		if (leaderboardAchievementIds.TryGetValue(name, out obj)) {
			Dictionary<string, object> leaderboardOrArchievementDictionary = obj as Dictionary<string, object>;
			object obj2;
			string key = GP_ATLAS_NAME;
			if (leaderboardOrArchievementDictionary.TryGetValue(key, out obj2)) {
				result = (string)obj2;
			}
			else {
				Logger.LogError(Logger.Mask_Startup, "Can't find key " + key + " for achievement " + name);				
			}
		}
		else {
			Logger.LogError(Logger.Mask_Startup, "Achievement or Leaderboard id for " + name + " not found");
		}
		
		return result;
	}

	public RewardInfo GetAchievementReward(string name)
	{
		object obj;
		if (leaderboardAchievementIds.TryGetValue(name, out obj)) {
			Dictionary<string, object> leaderboardOrArchievementDictionary = obj as Dictionary<string, object>;
			object obj2;
			object obj3;
			string reward_type = string.Empty;
			string reward_param = string.Empty;
			if (leaderboardOrArchievementDictionary.TryGetValue(GP_REWARD_TYPE, out obj2)) {
				reward_type = (string)obj2;
			}
			else {
				Logger.LogError(Logger.Mask_Startup, "Can't find key reward_type for achievement " + name);				
			}
			if (leaderboardOrArchievementDictionary.TryGetValue(GP_REWARD_PARAM, out obj3)) {
				reward_param = (string)obj3;
			}
			else {
				Logger.LogError(Logger.Mask_Startup, "Can't find key reward_param for achievement " + name);								
			}
			if (!string.IsNullOrEmpty(reward_type) && !string.IsNullOrEmpty(reward_param)) {
				RewardInfo rewardInfo = new RewardInfo(reward_type, reward_param);
				return rewardInfo;
			}

		}
		else {
			Logger.LogError(Logger.Mask_Startup, "Achievement or Leaderboard id for " + name + " not found");
		}

		return null;
	}

	public static string GetIapAppleIdKey() {
		if (BuildVersion.GetInstance().forNick) {
			return GP_APPLE_ID_MIDELIO;
		}

		return GP_APPLE_ID;
	}

	public static string GetIapGoogleIdKey() {
		if (BuildVersion.GetInstance().forNick) {
			return GP_ANDROID_ID_MIDELIO;
		}
		
		return GP_ANDROID_ID;
	}

	public static string GetIapAmazonIdKey() {
		if (BuildVersion.GetInstance().forNick) {
			return GP_AMAZON_ID_MIDELIO;
		}
		
		return GP_AMAZON_ID;
	}
}
