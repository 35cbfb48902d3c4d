/*
 * Keeps one audio manager alive across scenes; it maps sound events and menu events to loaded
 * AudioSources and AudioClips, and it starts, swaps and fades the music. Awake sizes the slot
 * lists from the enum MaxCount values, loads the always-loaded container and subscribes to game
 * events. Later calls fill the slots from container components, from Resources paths or from a
 * cached asset bundle. Per-character in-game sources load only for voice types flagged in
 * voiceTypeUsed, and InGameAudioLoad fills those flags before it instantiates the in-game
 * container. On every scene change the manager drops everything except sources tagged as always
 * loaded and clips loaded as always loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Only the first instance survives Awake. The static helpers go through that instance.
/// </summary>
public class SoundManager : MonoBehaviour 
{
	/// <summary>
	/// Chooses the GameObject tag given to loaded sources. Max has no tag of its own and falls into
	/// the AlwaysLoaded branch of GetTagForLoadingType.
	/// </summary>
	public enum LoadingType
	{
		AlwaysLoaded,
		FrontEnd,
		InGame,
		Max
	}
	
	/// <summary>
	/// Order matters. Each value's index is the offset into the ten-entry Ko, Ouch and OuchBig
	/// blocks of SoundEvent, and it is also the index into voiceTypeUsed. Don through Mick must
	/// stay last and contiguous so they line up with the four-entry Victory blocks. Max is the
	/// count, 10.
	/// </summary>
	public enum CharacterVoiceType
	{
		Mutant,
		Ninja,
		Street,
		Bebop,
		Rocksteady,
		Leatherhead,
		Don,
		Leo,
		Raph,
		Mick,
		Max
	}

	/// <summary>
	/// Only AlwaysLoadedAudioTag is read back. UnloadInGameAudioSources spares sources carrying it
	/// and destroys sources carrying either of the other two.
	/// </summary>
	private static string InGameAudioTag = "InGameAudioTag";
	private static string FrontEndAudioTag = "FrontEndAudioTag";
	private static string AlwaysLoadedAudioTag = "AlwaysLoadedAudioTag";

	/// <summary>
	/// Per-character sources are loaded from this root plus a folder, a prefix and the voice type
	/// name; see LoadInGameAudioSource.
	/// </summary>
	private static string inGameAudioSourcePath = "Sounds/AudioSources/InGame/";

	/// <summary>
	/// Menu tutorial audio is looked up under this name, both as an asset bundle and, under
	/// tutoPrefabPath, in Resources.
	/// </summary>
	private static string menuTutoAudioPrefab = "TutoAudioMenu";
	private static string tutoPrefabPath = "Sounds/Tutos/";

	/// <summary>
	/// FrontEnd and InGame get their own tags. AlwaysLoaded and any other value, such as Max, get
	/// AlwaysLoadedAudioTag, which keeps the source alive through scene changes.
	/// </summary>
	private string GetTagForLoadingType(LoadingType loadingType)
	{
		string tag;
		
		if (LoadingType.FrontEnd == loadingType)
		{
			tag = SoundManager.FrontEndAudioTag;
		}
		else if (LoadingType.InGame == loadingType)
		{
			tag = SoundManager.InGameAudioTag;
		}
		else
		{
			tag = SoundManager.AlwaysLoadedAudioTag;
		}

		return tag;
	}

	/// <summary>
	/// Set in Awake by the first SoundManager. The static Trigger and Stop helpers test it with
	/// Unity's object truth check, so they do nothing when no manager exists.
	/// </summary>
	private static SoundManager instance = null;
	public static SoundManager Instance
	{
		get
		{
			return instance;
		}
	}
	
	/// <summary>
	/// Music prefabs for the fixed music types; PlayMusic instantiates a fresh copy on each call.
	/// Gameplay, Dialog and Cutscene music is loaded by name from Resources instead.
	/// </summary>
	public GameObject audioSourceMusicMenu;
	public GameObject audioSourceMusicBoss;
	public GameObject audioSourceMusicCredits;
	public GameObject audioSourceMusicCinematic;
	public GameObject audioSourceMusicTurtlePower;
	public GameObject audioSourceMusicTurtlePowerEnd;
	public GameObject audioSourceMusicLastWave;

	/// <summary>
	/// Indexed by SoundEvent and filled with MaxCount null entries in Awake. A null slot makes
	/// triggering that event silent.
	/// </summary>
	private List<AudioSource> audioSourceList = null;
	/// <summary>
	/// Indexed by MenuSoundEvent. audioClipLoadingTypeList runs parallel to it and marks the slots
	/// loaded as AlwaysLoaded, which UnloadInGameAudioSources leaves in place.
	/// </summary>
	private List<AudioClip> audioClipList = null;
	private List<bool> audioClipLoadingTypeList = null;

	/// <summary>
	/// One-shot flag. OnChangeScene skips its music fade when the flag is set and then clears it,
	/// so it must be set again before each scene change that should keep the music.
	/// </summary>
	public bool doNotStopMusicOnSceneChange = false;

	/// <summary>
	/// One flag per CharacterVoiceType, indexed by the enum value. Per-character in-game sources
	/// are loaded only for flagged entries.
	/// </summary>
	public List<bool> voiceTypeUsed{get;set;}
	/// <summary>
	/// Leaves exactly Max false entries, whatever the list held before, so indexing by any voice
	/// type is valid afterwards.
	/// </summary>
	private void ResetVoiceTypeUsed()
	{
		voiceTypeUsed.Clear();
		for (int i = 0; i < (int)SoundManager.CharacterVoiceType.Max; i++)
		{
			voiceTypeUsed.Add(false);
		}
	}

	private void DebugLogVoiceTypeUsed()
	{
		for (int i = 0; i < (int)SoundManager.CharacterVoiceType.Max; i++)
		{
			if (true == this.voiceTypeUsed[i])
			{
				SoundManager.CharacterVoiceType cvt = (SoundManager.CharacterVoiceType)(i);
				Logger.LogWarning( Logger.Mask_Sound, cvt.ToString() + " used", gameObject ); 
			}
		}
	}

	/// <summary>
	/// Matches enum names case-insensitively, so "LEO" and "leo" both give Leo. Null or empty input
	/// returns Mutant without a log. A non-empty name that matches nothing also returns Mutant,
	/// after a warning, so callers in this class flag Mutant for unknown names.
	/// </summary>
	public static SoundManager.CharacterVoiceType GetVoiceTypeFromString(string voiceType)
	{
		SoundManager.CharacterVoiceType cvt = SoundManager.CharacterVoiceType.Mutant;

		if (!string.IsNullOrEmpty(voiceType))
		{
			bool found = false;
			for (int i = 0; i < (int)SoundManager.CharacterVoiceType.Max; i++)
			{
				SoundManager.CharacterVoiceType currentCVT = (SoundManager.CharacterVoiceType)(i);
				
				if (string.Equals(currentCVT.ToString().ToLower(), voiceType.ToLower()))
				{
					cvt = currentCVT;
					found = true;
					break;
				}
			}			
			
			if (!found)
			{
				Logger.LogWarning( Logger.Mask_Sound, "Can't find voice type enum for " + voiceType );
			}
		}

		return cvt;
	}

	/// <summary>
	/// Stays Max until InGameAudioLoad sets it from the main character's name.
	/// </summary>
	private SoundManager.CharacterVoiceType currentInGameMCVoiceType{get;set;}

	/// <summary>
	/// Instances created by LoadAudioInstance. All of them are destroyed and the list is cleared on
	/// every scene change.
	/// </summary>
	public List<GameObject> inGameAudioInstance{get;set;}
	/// <summary>
	/// The one music object currently owned. PlayMusic replaces it, and the volume and fade code
	/// write to its AudioSource.
	/// </summary>
	public GameObject musicIntance{get;set;}
	public SoundManager.MusicType currentMusicType{get;set;}
	public float volumeSound{get;set;}
	public float volumeMusic{get;set;}

	/// <summary>
	/// Holds the container while its asset bundle request is in flight.
	/// OnAssetBundleCacheOrDownloadDone reads it and then clears it.
	/// </summary>
	private InGameAudioSourceContainer inGameAudioSourceContainer{get;set;}
	/// <summary>
	/// The bundle consulted during one in-game load pass. Loads check it only while it is non-null,
	/// and LoadAudioFromBundleAsset unloads it and clears it.
	/// </summary>
	private AssetBundle audioAssetBundle{get;set;}
	
	/// <summary>
	/// Assets found in the bundle during a load pass. Each one is loaded from the bundle at the end
	/// of the pass, and then the list is cleared.
	/// </summary>
	private List<SoundToLoadInfo> audioToLoadFromAssetBundle {get;set;}
	/// <summary>
	/// Name of the current round's in-game tutorial audio. Null or empty means the in-game load
	/// finishes without tutorial audio.
	/// </summary>
	private string ingameTutoPrefab { get; set; }

	/// <summary>
	/// A second SoundManager destroys its own GameObject and changes nothing else. The first one
	/// becomes the instance and is kept across scene loads.
	/// </summary>
	private void Awake()
	{
		if ((null != instance) && (instance != this))
		{
			Destroy (gameObject);
		}
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);

			this.currentInGameMCVoiceType = SoundManager.CharacterVoiceType.Max;
			this.voiceTypeUsed = new List<bool>();
			this.ResetVoiceTypeUsed();

			// The slot lists must exist at full length before anything loads, because every load
			// writes by enum index rather than appending.
			audioSourceList = new List<AudioSource>();
			for (int i=0 ; i<(int)SoundManager.SoundEvent.MaxCount ; i++)
			{
				audioSourceList.Add(null);
			}
			
			audioClipList = new List<AudioClip>();
			audioClipLoadingTypeList = new List<bool>();
			for (int i=0 ; i<(int)SoundManager.MenuSoundEvent.MaxCount ; i++)
			{
				audioClipList.Add(null);
				audioClipLoadingTypeList.Add(false);
			}

			inGameAudioInstance = new List<GameObject>();
			
			AlwaysLoadedAudioLoad();

			// With this tweakable set, music volume starts at 0 and OnAudioVolumeChange later
			// ignores music changes, so music stays silent.
			if (Tweakables.disableMusic)
			{
				volumeMusic = 0.0f;
			}
			else
			{
				volumeMusic = 1.0f;
			}

			if (Tweakables.disableSounds)
			{
				volumeSound = 0.0f;
			}
			else
			{
				volumeSound = 1.0f;
			}

			// The manager's own AudioSource plays every menu clip, so its volume is the sound
			// volume.
			audio.volume = this.volumeSound;

			// None means no music instance has been started yet.
			currentMusicType = MusicType.None;

			audioToLoadFromAssetBundle = new List<SoundToLoadInfo>();

			//EVENTS REGISTER
			GameEventManager.OnAudioVolumeChange += OnAudioVolumeChange;
			GameEventManager.OnPlayMusic += OnPlayMusic;
			GameEventManager.OnChangeScene += OnChangeScene;
			GameEventManager.OnNewEnnemyWave += OnNewEnnemyWave;
			GameEventManager.OnGameRestart += OnGameRestart;
			GameEventManager.OnVariableMotionStart += OnVariableMotionStart;
			GameEventManager.OnStartGamePlayMusic += OnStartGamePlayMusic;
			GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
			GameEventManager.OnTurtlePowerSplashStart += OnTurtlePowerSplashStart;
			GameEventManager.OnTeamComboReadyToLaunchEndAnim += OnTeamComboReadyToLaunchEndAnim;
			GameEventManager.OnTeamComboBegin += OnTeamComboBegin;
			GameEventManager.OnTeamComboMusicEnd += OnTeamComboMusicEnd;
			GameEventManager.OnAssetBundleCacheOrDownloadDone += OnAssetBundleCacheOrDownloadDone;

			// Announces the stored player volumes through the event system after the handlers
			// above are registered, so this manager is among the subscribers that receive them.
			float volume = PlayerParameters.getInstance().GetVolumeMusic();
			GameEventManager.AudioVolumeChange(VolumeSetter.AudioType.Music, volume );
			volume = PlayerParameters.getInstance().GetVolumeSound();
			GameEventManager.AudioVolumeChange(VolumeSetter.AudioType.Sound, volume );
		}
	}
	
	
	/// <summary>
	/// Unregisters every handler added in Awake. For a duplicate that never registered, removing
	/// its delegates changes nothing.
	/// </summary>
	private void OnDestroy()
	{
		GameEventManager.OnAudioVolumeChange -= OnAudioVolumeChange;
		GameEventManager.OnPlayMusic -= OnPlayMusic;
		GameEventManager.OnChangeScene -= OnChangeScene;
		GameEventManager.OnNewEnnemyWave -= OnNewEnnemyWave;
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnVariableMotionStart -= OnVariableMotionStart;
		GameEventManager.OnStartGamePlayMusic -= OnStartGamePlayMusic;
		GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
		GameEventManager.OnTurtlePowerSplashStart -= OnTurtlePowerSplashStart;
		GameEventManager.OnTeamComboReadyToLaunchEndAnim -= OnTeamComboReadyToLaunchEndAnim;
		GameEventManager.OnTeamComboBegin -= OnTeamComboBegin;
		GameEventManager.OnTeamComboMusicEnd -= OnTeamComboMusicEnd;
		GameEventManager.OnAssetBundleCacheOrDownloadDone -= OnAssetBundleCacheOrDownloadDone;
	}

	/// <summary>
	/// Instantiates the container prefab from Resources; the manager reads nothing back from it
	/// here.
	/// </summary>
	public void AlwaysLoadedAudioLoad()
	{
		GameObject.Instantiate(Resources.Load("Sounds/Containers/AlwaysLoadedAudioContainer"));
	}

	public void FrontEndAudioLoad()
	{
		//Front end audio
		GameObject.Instantiate(Resources.Load("Sounds/Containers/FrontEndAudioContainer"));
	}

	/// <summary>
	/// Order matters: the flags are reset, then filled from every enemy in the round, and then the
	/// main character's voice is added, all before the in-game container is instantiated. An
	/// unknown character name resolves to Mutant and flags it.
	/// </summary>
	public void InGameAudioLoad(string inGameCharacterName, RoundInfo currentRoundInfo)
	{
		this.ResetVoiceTypeUsed();
		this.FillVoiceTypeUsed(currentRoundInfo);

		this.currentInGameMCVoiceType = SoundManager.GetVoiceTypeFromString(inGameCharacterName);
		this.voiceTypeUsed[(int)this.currentInGameMCVoiceType] = true;

		//ingame audio
		GameObject.Instantiate(Resources.Load("Sounds/Containers/InGameAudioSourceContainer"));
	}

	/// <summary>
	/// Only records the prefab name. The tutorial audio itself is processed at the end of the
	/// in-game load pass.
	/// </summary>
	public void InGameTutoAudioLoad(RoundInfo currentRoundInfo)
	{
		this.ingameTutoPrefab = currentRoundInfo.tutoAudioPrefab;
	}

	/// <summary>
	/// Starts menu tutorial loading right away. MenuTutoAudioReady is raised before returning when
	/// the audio comes from Resources, or later, after the bundle request completes.
	/// </summary>
	public void MenuTutoAudioLoad()
	{
		this.ProcessMenuTutoAudio();
	}

	/// <summary>
	/// Everything here is AlwaysLoaded: the two sources get the tag that survives scene changes,
	/// and the clips are flagged so they are not cleared.
	/// </summary>
	public void LoadAllAlwaysLoadedAudioSources(AlwaysLoadedAudioContainer container)
	{
		LoadAudioSource(SoundManager.SoundEvent.Woosh, container.audioSourceWoosh, LoadingType.AlwaysLoaded);
		LoadAudioSource(SoundManager.SoundEvent.WooshBlade, container.audioSourceWooshBlade, LoadingType.AlwaysLoaded);

		LoadAudioClip(SoundManager.MenuSoundEvent.ButtonPressed, container.audioClipButtonPressed, LoadingType.AlwaysLoaded);
		LoadAudioClip(SoundManager.MenuSoundEvent.ButtonReleasedVerySmall, container.audioClipButtonReleasedVerySmall, LoadingType.AlwaysLoaded);
		LoadAudioClip(SoundManager.MenuSoundEvent.ButtonReleasedSmall, container.audioClipButtonReleasedSmall, LoadingType.AlwaysLoaded);
		LoadAudioClip(SoundManager.MenuSoundEvent.ButtonReleasedBig, container.audioClipButtonReleasedBig, LoadingType.AlwaysLoaded);
		LoadAudioClip(SoundManager.MenuSoundEvent.ButtonBack, container.audioClipButtonBack, LoadingType.AlwaysLoaded);
		LoadAudioClip(SoundManager.MenuSoundEvent.PopupAlert, container.audioClipPopupAlert, LoadingType.AlwaysLoaded);
		LoadAudioClip(SoundManager.MenuSoundEvent.ChallengeChecked, container.audioClipChallengeChecked, LoadingType.AlwaysLoaded);
		LoadAudioClip(SoundManager.MenuSoundEvent.TutoChecked, container.audioClipTutoChecked, LoadingType.AlwaysLoaded);
		LoadAudioClip(SoundManager.MenuSoundEvent.CoinsIncrement, container.audioClipCoinsIncrement, LoadingType.AlwaysLoaded);
		LoadAudioClip(SoundManager.MenuSoundEvent.WinPaddos, container.audioClipWinPaddos, LoadingType.AlwaysLoaded);

		LoadAudioClip(SoundManager.MenuSoundEvent.BuyOk, container.audioClipBuyOk, LoadingType.AlwaysLoaded);
		LoadAudioClip(SoundManager.MenuSoundEvent.BuyNotOk, container.audioClipBuyNotOk, LoadingType.AlwaysLoaded);

		LoadAudioClip(SoundManager.MenuSoundEvent.UnlockPowerMove, container.audioClipUnlockPowerMove, LoadingType.AlwaysLoaded);
	}

	/// <summary>
	/// Loads one source per flagged voice type for a block of per-character events. Example: folder
	/// "KO", prefix "AudioSourceKo" and Raph flagged at index 8 give the path
	/// Sounds/AudioSources/InGame/KO/AudioSourceKoRaph and the event KoMutant + 8 = KoRaph.
	/// </summary>
	private void LoadInGameAudioSource(SoundEvent soundEventReference, string folder, string audioSourcePrefix, bool mainCharacterOnly = false, bool checkBundleAsset = false)
	{
		int startCharType = 0;
		int eventSoundOffset = 0;

		// The Victory blocks hold only four entries, starting at the Don voice. Starting the loop
		// at Don with an offset of minus Don maps Leo, index 7, to VictoryDon + 7 - 6 =
		// VictoryLeo.
		if (mainCharacterOnly)
		{
			startCharType = (int)CharacterVoiceType.Don;
			eventSoundOffset = -(int)CharacterVoiceType.Don;
		}
		
		for (int i = startCharType; i < (int)SoundManager.CharacterVoiceType.Max; i++)
		{
			bool charPresentInRound = this.voiceTypeUsed[i];

			if (charPresentInRound)
			{
				SoundManager.CharacterVoiceType cvt = (SoundManager.CharacterVoiceType)(i);
				string path = inGameAudioSourcePath + folder + "/" + audioSourcePrefix + cvt.ToString();
				SoundManager.SoundEvent charSpecificSoundEvent = (SoundManager.SoundEvent)((int)soundEventReference + i + eventSoundOffset);
				LoadAudioSource(charSpecificSoundEvent, path, LoadingType.InGame, checkBundleAsset);
			}
		}
	}

	/// <summary>
	/// Loads a single source for one voice type, only if that type is flagged, from a folder named
	/// after the voice type.
	/// </summary>
	private void LoadInGameAudioSourceSpecific(SoundManager.SoundEvent soundEvent, SoundManager.CharacterVoiceType voiceType,string audioSourceName, bool checkBundleAsset = false)
	{
		bool charPresentInRound = this.voiceTypeUsed[(int)voiceType];
		
		if (charPresentInRound)
		{
			string path = inGameAudioSourcePath + voiceType.ToString() + "/" + audioSourceName;
			LoadAudioSource(soundEvent, path, LoadingType.InGame, checkBundleAsset);
		}
	}

	/// <summary>
	/// When the in-game bundle is cached, loading becomes asynchronous: the container is parked and
	/// the two-argument overload runs later from OnAssetBundleCacheOrDownloadDone. Otherwise the
	/// overload runs now without bundle checks.
	/// </summary>
	public void LoadAllInGameAudioSources(InGameAudioSourceContainer container)
	{
		if (AssetBundleManager.instance.IsAssetBundleCached(AssetBundleManager.AssetBundleName.InGameAudio))
		{
			Logger.Log(Logger.Mask_Sound, "LoadAllInGameAudioSources() " + Tweakables.inGameAudioBundleName + " is cached" );

			this.LoadAudioBundle(AssetBundleManager.AssetBundleName.InGameAudio.ToString(), container);
		}
		else
		{
			this.LoadAllInGameAudioSources(container, false);
		}
	}

	/// <summary>
	/// Each load either takes effect now or, when checkBundleAsset is set and the bundle holds an
	/// asset of the same name, is queued to be taken from the bundle. The per-character calls need
	/// voiceTypeUsed filled already.
	/// </summary>
	public void LoadAllInGameAudioSources(InGameAudioSourceContainer container, bool checkBundleAsset)
	{
		Logger.Log(Logger.Mask_Sound, "LoadAllInGameAudioSources() checkBundleAsset: " + checkBundleAsset);

		LoadAudioSource(SoundManager.SoundEvent.ImpactLight, container.audioSourceImpactLight, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.ImpactStrong, container.audioSourceImpactStrong, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.ImpactCritical, container.audioSourceImpactCritical, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.ImpactBladeLight, container.audioSourceImpactBladeLight, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.ImpactBladeStrong, container.audioSourceImpactBladeStrong, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.ImpactBladeCritical, container.audioSourceImpactBladeCritical, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.ImpactBlocked, container.audioSourceImpactBlocked, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.ImpactLaunched, container.audioSourceImpactLaunched, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.ImpactWall, container.audioSourceImpactWall, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.ImpactCounter, container.audioSourceImpactCounter, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.Move, container.audioSourceMove, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.ChargeStart, container.audioSourceChargeStart, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.ChargeIdle, container.audioSourceChargeIdle, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.ChargeRelease, container.audioSourceChargeRelease, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.Jump, container.audioSourceJump, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.BombShoot, container.audioSourceBombShoot, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.BombExplode, container.audioSourceBombExplode, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.CoinsAppear, container.audioSourceCoinsAppear, LoadingType.InGame, checkBundleAsset);

		// Ko, Ouch and OuchBig cover all ten voice types; Victory and VictoryPerfect cover only
		// the four from Don on.
		LoadInGameAudioSource(SoundManager.SoundEvent.KoMutant, "KO", "AudioSourceKo", false, checkBundleAsset);
		LoadInGameAudioSource(SoundManager.SoundEvent.OuchMutant, "Ouch", "AudioSourceOuch", false, checkBundleAsset);
		LoadInGameAudioSource(SoundManager.SoundEvent.OuchBigMutant, "OuchBig", "AudioSourceOuchBigOuch", false, checkBundleAsset);

		LoadInGameAudioSource(SoundManager.SoundEvent.VictoryDon, "Victory", "AudioSourceVictory", true, checkBundleAsset);
		LoadInGameAudioSource(SoundManager.SoundEvent.VictoryPerfectDon, "Victory", "AudioSourceVictoryPerfect", true, checkBundleAsset);

		LoadAudioSource(SoundManager.SoundEvent.RefillLittleOne, container.audioSourceRefillLittleOne, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.MorphTransform, container.audioSourceMorphTransform, LoadingType.InGame, checkBundleAsset);
		
		LoadAudioSource(SoundManager.SoundEvent.QTESuccessTap, container.audioSourceQTESuccessTap, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.QTESuccessSwipe, container.audioSourceQTESuccessSwipe, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.QTESuccessDrag, container.audioSourceQTESuccessDrag, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.QTESuccessSuperSwipe, container.audioSourceQTESuccessSuperSwipe, LoadingType.InGame, checkBundleAsset);

		LoadAudioSource(SoundManager.SoundEvent.BreakableExplostion, container.audioSourceBreakableExplostion, LoadingType.InGame, checkBundleAsset);

		LoadAudioSource(SoundManager.SoundEvent.BigSlapAttack, container.audioSourceBigSlapAttack, LoadingType.InGame, checkBundleAsset);
		LoadAudioSource(SoundManager.SoundEvent.DualRushAttack, container.audioSourceDualRushAttack, LoadingType.InGame, checkBundleAsset);

		// These go into inGameAudioInstance rather than an event slot, so TriggerSound cannot
		// reach them.
		this.LoadAudioInstance(container.audioSourceComboStreak, checkBundleAsset);
		this.LoadAudioInstance(container.audioSourceSuperMeter, checkBundleAsset);
		this.LoadAudioInstance(container.audioSourceComboStreakBreak, checkBundleAsset);

		LoadAudioClip(SoundManager.MenuSoundEvent.VictorySprite, container.audioClipVictorySprite, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.ScoreIncrement, container.audioClipScoreIncrement, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.ScoreTotalIncrement, container.audioClipScoreTotalIncrement, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.MedalAppearBronze, container.audioClipMedalAppearBronze, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.MedalAppearSilver, container.audioClipMedalAppearSilver, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.MedalAppearGold, container.audioClipMedalAppearGold, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.TrophyUnlock, container.audioClipTrophyUnlock, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.ChallengePanelAppear, container.audioClipChallengePanelAppear, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.DialogNext, container.audioClipDialogNext, LoadingType.InGame, checkBundleAsset);

		LoadAudioClip(SoundManager.MenuSoundEvent.FightReady, container.audioClipFightReady, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.FightStart, container.audioClipFightStart, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.Victory, container.audioClipVictory, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.Defeat, container.audioClipDefeat, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.Pause, container.audioClipPause, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.SuperMove, container.audioClipSuperMove, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.RefillRise, container.audioClipRefillRise, LoadingType.InGame, checkBundleAsset);

		LoadAudioClip(SoundManager.MenuSoundEvent.RefillRise, container.audioClipRefillRise, LoadingType.InGame, checkBundleAsset);

		LoadAudioClip(SoundManager.MenuSoundEvent.TurtlePowerSuccess, container.audioClipTurtlePowerSuccess, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.TurtlePowerFailure, container.audioClipTurtlePowerFailure, LoadingType.InGame, checkBundleAsset);

		LoadAudioClip(SoundManager.MenuSoundEvent.TurtlePowerPostEffect1, container.audioClipTurtlePowerPostEffect1, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.TurtlePowerPostEffect2, container.audioClipTurtlePowerPostEffect2, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.TurtlePowerPostEffect3, container.audioClipTurtlePowerPostEffect3, LoadingType.InGame, checkBundleAsset);

		LoadAudioClip(SoundManager.MenuSoundEvent.GuardBreaker, container.audioClipGuardBreaker, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.UseBooster, container.audioClipUseBooster, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.CrateReward, container.audioClipCrateReward, LoadingType.InGame, checkBundleAsset);

		LoadAudioClip(SoundManager.MenuSoundEvent.TurtlePowerBarFill, container.audioClipTurtlePowerBarFill, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.TurtlePowerButtonPop, container.audioClipTurtlePowerButtonPop, LoadingType.InGame, checkBundleAsset);
		LoadAudioClip(SoundManager.MenuSoundEvent.TurtlePowerTriggered, container.audioClipTurtlePowerTriggered, LoadingType.InGame, checkBundleAsset);

		// Must stay last. It loads everything queued above from the bundle, releases the bundle,
		// and then leads to GameAudioReady.
		LoadAudioFromBundleAsset();
	}

	/// <summary>
	/// FrontEnd clips are not flagged as always loaded, so the next scene change clears them.
	/// </summary>
	public void LoadAllFrontEndAudioSources(FrontEndAudioContainer container)
	{
		LoadAudioClip(SoundManager.MenuSoundEvent.ScrollMenuUnfold, container.audioClipScrollMenuUnfold, LoadingType.FrontEnd);
		LoadAudioClip(SoundManager.MenuSoundEvent.UnlockCharacter, container.audioClipUnlockCharacter, LoadingType.FrontEnd);

		LoadAudioClip(SoundManager.MenuSoundEvent.ShopMenuItemUnfold, container.audioClipShopMenuItemUnfold, LoadingType.FrontEnd);
		LoadAudioClip(SoundManager.MenuSoundEvent.CharacterSelection, container.audioClipCharacterSelection, LoadingType.FrontEnd);

		LoadAudioClip(SoundManager.MenuSoundEvent.LostCrown, container.audioClipLostCrown, LoadingType.FrontEnd);

		LoadAudioClip(SoundManager.MenuSoundEvent.LevelUnlock, container.audioClipLevelUnlocked, LoadingType.FrontEnd);
		LoadAudioClip(SoundManager.MenuSoundEvent.LevelPlayed, container.audioClipLevelPlayed, LoadingType.FrontEnd);
		LoadAudioClip(SoundManager.MenuSoundEvent.LevelPerfect, container.audioClipLevelPerfect, LoadingType.FrontEnd);

		LoadAudioClip(SoundManager.MenuSoundEvent.VanMove, container.audioClipVanMove, LoadingType.FrontEnd);
	}

	/// <summary>
	/// Checks the bundle by the prefab's object name; on a match only a queue entry is added and
	/// nothing is instantiated. Otherwise the prefab is cloned, tagged by loading type so unloading
	/// can tell it apart, and its AudioSource replaces the slot's reference.
	/// </summary>
	public void LoadAudioSource(SoundManager.SoundEvent soundEvent, GameObject audioSourceObject, LoadingType loadingType, bool checkBundleAsset = false)
	{
		bool process = true;

		if (checkBundleAsset)
		{
			if ((null != this.audioAssetBundle)&&(audioSourceObject)&&(this.audioAssetBundle.Contains(audioSourceObject.name)))
			{
				Logger.Log(Logger.Mask_Sound, "AudioSource in bundle asset: "+audioSourceObject.name, gameObject );

				SoundToLoadInfo soundToLoad = new SoundToLoadInfo(SoundToLoadInfo.Type.LoadAudioSource, audioSourceObject.name, loadingType, soundEvent);
				this.audioToLoadFromAssetBundle.Add(soundToLoad);
				process = false;
			}
		}

		if((audioSourceObject)&&(process))
		{
			GameObject currentObj = (GameObject)Instantiate(audioSourceObject);
			// Parenting under the manager keeps the clone alive across scene loads along with the
			// manager.
			currentObj.transform.parent = this.gameObject.transform;
			currentObj.tag = GetTagForLoadingType(loadingType);
			// Takes the clone's AudioSource component. A prefab without one leaves the slot null,
			// and the event stays silent.
			this.audioSourceList[(int)soundEvent] = currentObj.audio;
		}
	}
	//MUST WORK WITHOUT AUDIO BUNDLE FOR FRONT END CASE
	private void LoadAudioSource(SoundManager.SoundEvent soundEvent, string audioSourcePrefabPath, LoadingType loadingType, bool checkBundleAsset = false)
	{
		// A null or empty path loads nothing. The bundle lookup uses the part after the last
		// slash: Sounds/AudioSources/InGame/KO/AudioSourceKoRaph is looked up as
		// AudioSourceKoRaph. A path with no slash is used whole, because LastIndexOf returns -1.
		if (false == string.IsNullOrEmpty(audioSourcePrefabPath))
		{
			bool process = true;

			if (checkBundleAsset)
			{
				if (null != this.audioAssetBundle)
				{
					int endIndex = audioSourcePrefabPath.LastIndexOf("/");
					string bundleAssetName = audioSourcePrefabPath.Substring(endIndex+1);
					if (this.audioAssetBundle.Contains(bundleAssetName))
					{
						SoundToLoadInfo soundToLoad = new SoundToLoadInfo(SoundToLoadInfo.Type.LoadAudioSource, bundleAssetName, loadingType, soundEvent);
						this.audioToLoadFromAssetBundle.Add(soundToLoad);
						process = false;
					}
				}
			}

			// Falls back to Resources. A missing prefab leaves the slot as it was and logs
			// nothing. The inner call uses the default checkBundleAsset of false, so the bundle is
			// not checked twice.
			if (process)
			{
				GameObject audioSourcePrefab = (GameObject)Resources.Load(audioSourcePrefabPath,typeof(GameObject));
				if (audioSourcePrefab) 
				{
					LoadAudioSource(soundEvent, audioSourcePrefab, loadingType);
				}
			}
		}
	}

	/// <summary>
	/// A null clip is ignored. Only AlwaysLoaded sets the keep flag; other loading types leave it
	/// as it was, and the unload pass clears every slot whose flag is false.
	/// </summary>
	public void LoadAudioClip(SoundManager.MenuSoundEvent soundEvent, AudioClip audioClip, LoadingType loadingType, bool checkBundleAsset = false)
	{
		if(audioClip != null)
		{
			bool process = true;

			if (checkBundleAsset)
			{
				if ((null != this.audioAssetBundle)&&(this.audioAssetBundle.Contains(audioClip.name)))
				{
					Logger.Log(Logger.Mask_Sound, "audioClip in bundle asset: "+audioClip.name, gameObject );

					SoundToLoadInfo soundToLoad = new SoundToLoadInfo(SoundToLoadInfo.Type.LoadAudioClip, audioClip.name, loadingType, soundEvent);
					this.audioToLoadFromAssetBundle.Add(soundToLoad);
					process = false;
				}
			}

			if (process)
			{
				this.audioClipList[(int)soundEvent] = audioClip;
				if (loadingType == LoadingType.AlwaysLoaded)
				{
					this.audioClipLoadingTypeList[(int)soundEvent] = true;
				}
			}
		}
	}

	/// <summary>
	/// A bundle match queues an AssignInstance entry by prefab name, with no event slot. Otherwise
	/// the clone is parented under the manager and tracked for destruction on the next scene
	/// change.
	/// </summary>
	public void LoadAudioInstance(GameObject prefab, bool checkBundleAsset)
	{
		if (prefab)
		{
			bool process = true;
			
			if (checkBundleAsset)
			{
				if ((null != this.audioAssetBundle)&&(this.audioAssetBundle.Contains(prefab.name)))
				{
					Logger.Log(Logger.Mask_Sound, "asset bundle contains "+prefab.name, gameObject );

					SoundToLoadInfo soundToLoad = new SoundToLoadInfo(SoundToLoadInfo.Type.AssignInstance, prefab.name);
					this.audioToLoadFromAssetBundle.Add(soundToLoad);
					process = false;
				}
			}

			if (process)
			{
				GameObject currentObj = (GameObject)Instantiate(prefab);
				if (currentObj)
				{
					currentObj.transform.parent = this.gameObject.transform;

					this.inGameAudioInstance.Add(currentObj);
				}			
			}
		}
	}
	
	/// <summary>
	/// Plays the source in an event slot; does nothing for an empty slot.
	/// </summary>
	private void OnSoundEvent(SoundManager.SoundEvent soundEvent)
	{
		AudioSource source = audioSourceList[(int)soundEvent];
		if (source)
		{
			PlaySoundOnAudioSource(source);
		}
	}
	
	/// <summary>
	/// Static entry point; does nothing when no manager instance exists.
	/// </summary>
	public static void TriggerSound(SoundManager.SoundEvent soundEvent)
	{
		if (instance)
		{
			instance.OnTriggerSound(soundEvent);
		}
	}

	/// <summary>
	/// MaxCount is filtered out first, because it lies past the end of audioSourceList and is what
	/// GetSoundEventFrontString returns for unknown names. An empty slot, such as a voice type not
	/// used in the round, stays silent.
	/// </summary>
	public void OnTriggerSound(SoundManager.SoundEvent soundEvent)
	{	
		if (soundEvent != SoundEvent.MaxCount)
		{
			AudioSource source = audioSourceList[(int)soundEvent];

			if (source)
			{
				PlaySoundOnAudioSource(source);
			}
		}

	}
	
	/// <summary>
	/// A source carrying an AudioClipContainer plays the clip it hands back as a one-shot, which
	/// can overlap earlier plays on the same source. With no container, or no clip from it, Play
	/// restarts the source's own clip.
	/// </summary>
	public static void PlaySoundOnAudioSource(AudioSource audioSource)
	{
		AudioClip audioClip = null;

		AudioClipContainer clipContainer = audioSource.GetComponent<AudioClipContainer>();
		if (clipContainer)
		{
			audioClip = clipContainer.GetAudioClip();
		}
		
		if (audioClip)
		{
			audioSource.PlayOneShot(audioClip);
		}
		else
		{
			audioSource.Play();
		}
	}

	/// <summary>
	/// Static entry point; does nothing when no manager instance exists.
	/// </summary>
	public static void StopSound(SoundManager.SoundEvent soundEvent)
	{
		if (instance)
		{
			instance.OnStopSound(soundEvent);
		}
	}
	
	public void OnStopSound(SoundManager.SoundEvent soundEvent)
	{	
		AudioSource source = audioSourceList[(int)soundEvent];
		
		if (source)
		{
			source.Stop();
		}
	}

	public static void TriggerMenuSound(SoundManager.MenuSoundEvent soundEvent)
	{
		if (instance)
		{
			instance.OnTriggerMenuSound(soundEvent);
		}
		
	}
	
	/// <summary>
	/// Menu clips all play as one-shots on the manager's own AudioSource, so they overlap instead
	/// of cutting each other off, and they share the sound volume.
	/// </summary>
	public void OnTriggerMenuSound(SoundManager.MenuSoundEvent soundEvent)
	{	
		AudioClip clip = audioClipList[(int)soundEvent];
		
		if (clip)
		{
			audio.PlayOneShot(clip);
		}
	}

	/// <summary>
	/// Matching is exact and case-sensitive: "hit_small" or "1" gives ImpactLight, "hit_big" or "2"
	/// gives ImpactStrong, and "victory" gives VictoryDon. Anything else, null and empty included,
	/// gives MaxCount, which OnTriggerSound ignores.
	/// </summary>
	public static SoundManager.SoundEvent GetSoundEventFrontString(string soundName)
	{
		SoundManager.SoundEvent soundEvent = SoundManager.SoundEvent.MaxCount;
		
		if (false == string.IsNullOrEmpty(soundName))
		{
			//hit_small/hit_big
			//1/2
			if ((string.Equals(soundName,"hit_small"))||(string.Equals(soundName,"1")))
			{
				soundEvent = SoundManager.SoundEvent.ImpactLight;
			}
			else if ((string.Equals(soundName,"hit_big"))||(string.Equals(soundName,"2")))
			{
				soundEvent = SoundManager.SoundEvent.ImpactStrong;
			}
			else if (string.Equals(soundName, "victory"))
			{
				soundEvent = SoundManager.SoundEvent.VictoryDon;
			}
		}
		
		return soundEvent;
	}

	public static SoundManager.SoundEvent GetKoSoundEvent(SoundManager.CharacterVoiceType voiceType)
	{
		return (SoundManager.GetBarkSoundEvent ( voiceType, SoundManager.SoundEvent.KoMutant));
	}

	public static SoundManager.SoundEvent GetOuchSoundEvent(SoundManager.CharacterVoiceType voiceType)
	{
		return (SoundManager.GetBarkSoundEvent ( voiceType, SoundManager.SoundEvent.OuchMutant));
	}

	/// <summary>
	/// Relies on each bark block listing voice types in CharacterVoiceType order. Example: Raph is
	/// 8, so KoMutant + 8 is KoRaph and OuchMutant + 8 is OuchRaph.
	/// </summary>
	public static SoundManager.SoundEvent GetBarkSoundEvent(SoundManager.CharacterVoiceType voiceType, SoundEvent baseBark)
	{
		int indexCharType = (int)voiceType;

		return (SoundManager.SoundEvent)((int)baseBark + indexCharType);
	}

	public static SoundManager.SoundEvent GetOuchBigSoundEvent(SoundManager.CharacterVoiceType voiceType)
	{
		return (SoundManager.GetBarkSoundEvent ( voiceType, SoundManager.SoundEvent.OuchBigMutant));
	}

	/// <summary>
	/// Don, Leo and Raph get their own clips; every other voice type, enemy voices included, falls
	/// back to Mick's.
	/// </summary>
	public static SoundManager.SoundEvent GetVictorySoundEvent(SoundManager.CharacterVoiceType voiceType, bool forPerfect)
	{
		SoundManager.SoundEvent charSpecificVictory = SoundManager.SoundEvent.VictoryMick;
		
		switch (voiceType)
		{
			case SoundManager.CharacterVoiceType.Don:
			{
				charSpecificVictory = (forPerfect)?SoundManager.SoundEvent.VictoryPerfectDon:SoundManager.SoundEvent.VictoryDon;
			}
			break;
			
			case SoundManager.CharacterVoiceType.Leo:
			{
				charSpecificVictory = (forPerfect)?SoundManager.SoundEvent.VictoryPerfectLeo:SoundManager.SoundEvent.VictoryLeo;
			}
			break;
			
			case SoundManager.CharacterVoiceType.Raph:
			{
				charSpecificVictory = (forPerfect)?SoundManager.SoundEvent.VictoryPerfectRaph:SoundManager.SoundEvent.VictoryRaph;
			}
			break;
			
			default:
			{
				charSpecificVictory = (forPerfect)?SoundManager.SoundEvent.VictoryPerfectMick:SoundManager.SoundEvent.VictoryMick;
			}
			break;
		}

		return charSpecificVictory;
	}

	/// <summary>
	/// Values index audioSourceList, and MaxCount sets its length. The Ko, Ouch and OuchBig blocks
	/// hold ten entries in CharacterVoiceType order, and the two Victory blocks hold four from Don
	/// on. Inserting or reordering inside a block breaks the offset arithmetic in GetBarkSoundEvent
	/// and LoadInGameAudioSource.
	/// </summary>
	public enum SoundEvent
	{
		ImpactLight,
		ImpactStrong,
		ImpactCritical,
		ImpactBladeLight,
		ImpactBladeStrong,
		ImpactBladeCritical,
		ImpactBlocked,
		ImpactLaunched,
		ImpactWall,
		ImpactCounter,


		Move,

		ChargeStart,
		ChargeIdle,
		ChargeRelease,

		Woosh,
		WooshBlade,

		Jump,

		BombShoot,
		BombExplode,

		CoinsAppear,

		KoMutant,
		KoNinja,
		KoStreet,
		KoBebop,
		KoRocksteady,
		KoLeatherhead,
		KoDon,
		KoLeo,
		KoRaph,
		KoMick,

		OuchMutant,
		OuchNinja,
		OuchStreet,
		OuchBebop,
		OuchRocksteady,
		OuchLeatherhead,
		OuchDon,
		OuchLeo,
		OuchRaph,
		OuchMick,

		OuchBigMutant,
		OuchBigNinja,
		OuchBigStreet,
		OuchBigBebop,
		OuchBigRocksteady,
		OuchBigLeatherhead,
		OuchBigDon,
		OuchBigLeo,
		OuchBigRaph,
		OuchBigMick,

		VictoryDon,
		VictoryLeo,
		VictoryRaph,
		VictoryMick,

		VictoryPerfectDon,
		VictoryPerfectLeo,
		VictoryPerfectRaph,
		VictoryPerfectMick,

		RefillLittleOne,
		MorphTransform,

		QTESuccessTap,
		QTESuccessSwipe,
		QTESuccessDrag,
		QTESuccessSuperSwipe,

		BreakableExplostion,

		BigSlapAttack,
		DualRushAttack,

		MaxCount
	}
	
	
	/// <summary>
	/// Values index audioClipList and audioClipLoadingTypeList, and MaxCount sets their length, so
	/// new entries go before it.
	/// </summary>
	public enum MenuSoundEvent
	{
		ScrollMenuUnfold,
		UnlockCharacter,
		UnlockPowerMove,

		VictorySprite,

		ScoreIncrement,
		ScoreTotalIncrement,

		CoinsIncrement,
		WinPaddos,

		MedalAppearBronze,
		MedalAppearSilver,
		MedalAppearGold,

		TrophyUnlock,
		ChallengePanelAppear,

		ShopMenuItemUnfold,

		CharacterSelection,

		PopupAlert,
		ChallengeChecked,
		TutoChecked,

		DialogNext,

		FightReady,
		FightStart,

		Victory,
		Defeat,
		Pause,

		SuperMove,

		BuyOk,
		BuyNotOk,

		RefillRise,

		LostCrown,

		ButtonPressed,

		ButtonReleasedSmall,
		ButtonReleasedBig,

		ButtonBack,

		ButtonReleasedVerySmall,

		LevelUnlock,
		LevelPlayed,
		LevelPerfect,

		VanMove,

		TurtlePowerSuccess,
		TurtlePowerFailure,

		TurtlePowerPostEffect1,
		TurtlePowerPostEffect2,
		TurtlePowerPostEffect3,

		GuardBreaker,
		UseBooster,
		CrateReward,

		TurtlePowerBarFill,
		TurtlePowerButtonPop,
		TurtlePowerTriggered,

		MaxCount
	}

	/// <summary>
	/// StopMusic and the fade entry point set None, so it also shows up while a fade is still
	/// running.
	/// </summary>
	public enum MusicType
	{	
		Menu,
		Gameplay,
		Boss,
		Credits,
		Cinematic,
		TurtlePower,
		TurtlePowerEnd,
		LastWave,
		Dialog,
		Cutscene,
		None
	}

	/// <summary>
	/// Returns null before Awake has built the list, or when nothing is loaded for the event.
	/// </summary>
	public AudioClip GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent menuEvent)
	{
		AudioClip audioClip = null;

		if (this.audioClipList != null)
		{
			audioClip = this.audioClipList[(int)menuEvent];
		}

		return audioClip;
	}

	/// <summary>
	/// Mutes the global listener while the application is out of focus and restores full volume
	/// when focus returns. This is separate from the sound and music volumes.
	/// </summary>
	private void OnApplicationFocus(bool focusStatus)
	{
		AudioListener.volume = focusStatus ? 1.0f : 0.0f;
	}

	/// <summary>
	/// Looks up each enemy's voice_type parameter and flags the matching voice. An enemy with no
	/// value is logged as an error and flags nothing; repeated enemy types just set the same flag
	/// again.
	/// </summary>
	private void FillVoiceTypeUsed(RoundInfo currentRoundInfo)
	{
		for (int i = 0; i < currentRoundInfo.waveInfoList.Count; i++)
		{
			WaveInfo wi = currentRoundInfo.waveInfoList[i];
			for (int j = 0; j < wi.enemyInfoList.Count; j++)
			{
				WaveEnemyInfo enemy = wi.enemyInfoList[j];
				string voiceType = (string)GameParameters.GetInstance().GetObjectForCharacter(enemy.type,true, "voice_type");
				if (string.IsNullOrEmpty(voiceType))
				{
					Logger.LogError( Logger.Mask_Sound, "cant get GP_VOICE_TYPE for character type "+enemy.type, gameObject ); 
				}
				else
				{
					SoundManager.CharacterVoiceType cvt = SoundManager.GetVoiceTypeFromString(voiceType);
					this.voiceTypeUsed[(int)cvt] = true;
				}
			}
		}
	}

	//IN_GAME_LOAD_ASSET_BUNDLE
	private void LoadAudioFromBundleAsset()
	{
		// Runs only when a bundle was supplied. Each queued entry loads its asset from the bundle;
		// then the queue is cleared and the bundle is unloaded with false, which keeps the assets
		// already loaded from it.
		if (null != audioAssetBundle)
		{
			for (int i = 0; i < this.audioToLoadFromAssetBundle.Count; i++)
			{
				this.audioToLoadFromAssetBundle[i].Load(audioAssetBundle);
			}

			this.audioToLoadFromAssetBundle.Clear();
			this.audioAssetBundle.Unload(false);
			this.audioAssetBundle = null;
		}

		// Either branch ends in GameAudioReady: here directly, or through the tutorial callback
		// once the tutorial audio has loaded.
		if (!(string.IsNullOrEmpty(this.ingameTutoPrefab)))
		{
			this.ProcessInGameTutoAudio();
		}
		else
		{
			GameEventManager.GameAudioReady();
		}
	}	

	private void ProcessInGameTutoAudio()
	{
		ProcessTutoAudio(AssetBundleManager.RequestAssetBundleType.TutoInGame, this.ingameTutoPrefab);
	}

	private void ProcessMenuTutoAudio()
	{
		ProcessTutoAudio(AssetBundleManager.RequestAssetBundleType.TutoMenu, SoundManager.menuTutoAudioPrefab);
	}

	/// <summary>
	/// A cached bundle is requested asynchronously, and readiness is signalled from
	/// OnAssetBundleCacheOrDownloadDone. Otherwise the prefab is instantiated from Sounds/Tutos/
	/// and readiness is signalled before returning.
	/// </summary>
	private void ProcessTutoAudio(AssetBundleManager.RequestAssetBundleType requestType, string prefabName)
	{
		if (AssetBundleManager.instance.IsAssetBundleCached(prefabName))
		{
			Logger.Log(Logger.Mask_AssetBundle|Logger.Mask_Sound, "ProcessTutoAudio() " + prefabName + " is cached" );

			AssetBundleManager.instance.CacheOrDownloadAssetBundle(prefabName,requestType);
		}
		else
		{
			this.LoadDialogAudioFromResources(prefabName);
			this.SendTutoAudioReadyCallback(requestType);
		}
	}

	/// <summary>
	/// Request types other than the two tutorial ones raise nothing.
	/// </summary>
	private void SendTutoAudioReadyCallback(AssetBundleManager.RequestAssetBundleType requestType)
	{
		if (AssetBundleManager.RequestAssetBundleType.TutoInGame == requestType)
		{
			GameEventManager.GameAudioReady();
		}
		else if (AssetBundleManager.RequestAssetBundleType.TutoMenu == requestType)
		{
			GameEventManager.MenuTutoAudioReady();
		}
	}

	private void LoadDialogAudioFromResources(string prefab)
	{
		string path = tutoPrefabPath + prefab;
		GameObject.Instantiate(Resources.Load(path));
	}

	// LoadAssetBundle
	public void LoadAudioBundle(string bundleName, InGameAudioSourceContainer container)
	{
		// The container must be stored before the request so OnAssetBundleCacheOrDownloadDone can
		// pass it to the second load pass.
		this.inGameAudioSourceContainer = container;
		AssetBundleManager.instance.CacheOrDownloadAssetBundle(bundleName, AssetBundleManager.RequestAssetBundleType.InGame);
	}


	/// <summary>
	/// The assetBundle argument, not success, chooses the branch. For an in-game request, a bundle
	/// makes the pass check it for each asset, and a missing bundle still loads everything from the
	/// container and Resources. Other request types are ignored.
	/// </summary>
	private void OnAssetBundleCacheOrDownloadDone(AssetBundleManager.RequestAssetBundleType requestType, bool success, AssetBundle assetBundle)
	{
		if(AssetBundleManager.RequestAssetBundleType.InGame == requestType)
		{
			if (null != assetBundle)
			{
				this.audioAssetBundle = assetBundle;
				this.LoadAllInGameAudioSources(this.inGameAudioSourceContainer, true);
			}
			else
			{
				this.LoadAllInGameAudioSources(this.inGameAudioSourceContainer, false);
			}
			this.inGameAudioSourceContainer = null;
		}
		else if ((AssetBundleManager.RequestAssetBundleType.TutoInGame == requestType)||(AssetBundleManager.RequestAssetBundleType.TutoMenu == requestType))
		{
			// The tutorial bundle's main asset is instantiated, then the bundle is unloaded with
			// false so the new object keeps its assets. Without a bundle, the same prefab name is
			// loaded from Resources. Either way the ready event follows.
			if (null != assetBundle)
			{
				GameObject.Instantiate(assetBundle.mainAsset);

				assetBundle.Unload(false);
				assetBundle = null;
			}
			else
			{
				if (AssetBundleManager.RequestAssetBundleType.TutoInGame == requestType)
				{
					this.LoadDialogAudioFromResources(this.ingameTutoPrefab);
				}
				else
				{
					this.LoadDialogAudioFromResources(menuTutoAudioPrefab);
				}
			}

			this.SendTutoAudioReadyCallback(requestType);
		}
	}	

	/// <summary>
	/// A sound change updates the stored value, the manager's source used for menu clips, and
	/// NGUI's sound volume. A music change updates the stored value and the current music instance.
	/// Each is ignored while its tweakable disables it.
	/// </summary>
	private void OnAudioVolumeChange(VolumeSetter.AudioType type, float volumeRatio)
	{
		if (VolumeSetter.AudioType.Sound == type)
		{
			if (!Tweakables.disableSounds)
			{
				this.volumeSound = volumeRatio;
				audio.volume = volumeRatio;
				NGUITools.soundVolume = volumeRatio;
			}
		}
		else if ((VolumeSetter.AudioType.Music == type)&&(!Tweakables.disableMusic))
		{
			this.volumeMusic = volumeRatio;
			if (musicIntance)
			{
				musicIntance.audio.volume = volumeRatio;
			}
		}
	}

	//MUSIC
	private void OnStartGamePlayMusic()
	{
		StartGamePlayMusic();
	}

	/// <summary>
	/// Picks one track by priority: the last-wave alert first, then a boss round, then the round's
	/// own music prefab. Nothing plays when there is no PawnManager.
	/// </summary>
	private void StartGamePlayMusic()
	{
		PawnManager pawnManager = PawnManager.GetInstance();
		
		if (pawnManager)
		{
			if (FightManager.GetInstance().ShouldAlertLastWave())
			{
				PlayMusic(MusicType.LastWave, null );
			}
			else if (pawnManager.roundHasBoss )
			{
				PlayMusic(MusicType.Boss,null);
			}
			else
			{
				PlayMusic(MusicType.Gameplay, pawnManager.currentRoundInfo.musicPrefabName);
			}
		}
	}

	/// <summary>
	/// Entering the team combo transition fades the music out over one second. Returning to Off
	/// picks gameplay music again through StartGamePlayMusic.
	/// </summary>
	private void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
	{
		//TEAM_COMBO
		if (FightManager.SuperMoveState.TeamComboTransitionIn == newSuperMoveState)
		{
			this.StopMusic(1.0f);
		}
		else if (FightManager.SuperMoveState.Off == newSuperMoveState)
		{
			this.StartGamePlayMusic();
		}
	}

	private void OnTurtlePowerSplashStart()
	{
		this.OnTurtlePowerBegin();
	}

	private void OnTurtlePowerBegin()
	{
		this.PlayMusic(MusicType.TurtlePower, null);
	}

	/// <summary>
	/// Starts the end music, then schedules it again after delayOffset. delayOffset is the
	/// remainder of the music instance's play position modulo a 0.447 s bar; at 10.0 s, 10.0 %
	/// 0.447 leaves about 0.166 s. The instance measured is the one PlayMusic just started.
	/// </summary>
	private void OnTeamComboMusicEnd(Pawn pawn, AnimationEventInfo animationEventInfo)
	{
		this.PlayMusic(MusicType.TurtlePowerEnd, null);
		float delayOffset = 0.0f;
		if ((this.musicIntance)&&((musicIntance.audio.time)>0.0f))
		{
			float currentMusicTime = this.musicIntance.audio.time;
			//90BPM || 135BPM* ||180BPM
			//0.666666 || 0.444444*  || 0.333333
			float barDuration = 0.447f;
			delayOffset =  (currentMusicTime%(barDuration));			
		}
		StartCoroutine(DelayPlayTeamComboMusicEnd (delayOffset));
	}

	/// <summary>
	/// Waits in scaled time, then replaces the music with a new TurtlePowerEnd instance. PlayMusic
	/// stops all coroutines on this component when a music instance exists, so this pending wait is
	/// dropped if other music starts first.
	/// </summary>
	private IEnumerator DelayPlayTeamComboMusicEnd(float delay)
	{
		yield return new WaitForSeconds(delay);

		this.PlayMusic(MusicType.TurtlePowerEnd, null);
	}

	private void OnTeamComboReadyToLaunchEndAnim(bool success)
	{
		this.StopMusic(1.0f);
	}

	private void OnTeamComboBegin()
	{
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.TurtlePowerTriggered);
	}

	/// <summary>
	/// StopMusic runs first, which also cancels every running coroutine, including a fade or a
	/// delayed team combo restart. The previous instance is detached and no longer referenced, but
	/// it is not destroyed here. currentMusicType changes only when a new instance is created.
	/// </summary>
	private void PlayMusic(MusicType musicType, string prefabName)
	{
		StopMusic();

		if (musicIntance)
		{
			musicIntance.transform.parent = null;
			musicIntance = null;
		}
			
		if (MusicType.Menu == musicType)
		{
			musicIntance = (GameObject)Instantiate(audioSourceMusicMenu);
		}
		else if (MusicType.Credits == musicType)
		{
			musicIntance = (GameObject)Instantiate(audioSourceMusicCredits);
		}
		else if (MusicType.Cinematic == musicType)
		{
			musicIntance = (GameObject)Instantiate(audioSourceMusicCinematic);
		}
		else if (MusicType.Boss == musicType)
		{
			musicIntance = (GameObject)Instantiate(audioSourceMusicBoss);
		}
		else if (MusicType.TurtlePower == musicType)
		{
			musicIntance = (GameObject)Instantiate(audioSourceMusicTurtlePower);
		}
		else if (MusicType.TurtlePowerEnd == musicType)
		{
			musicIntance = (GameObject)Instantiate(audioSourceMusicTurtlePowerEnd);
		}
		else if (MusicType.LastWave == musicType)
		{
			musicIntance = (GameObject)Instantiate(audioSourceMusicLastWave);
		}
		else if ((MusicType.Gameplay == musicType)||(MusicType.Dialog == musicType)||(MusicType.Cutscene == musicType))
		{
			if (false == string.IsNullOrEmpty(prefabName))
			{
				// Looked up in Resources under Sounds/AudioSources/Music/. An empty name creates
				// nothing, and the fixed music types ignore prefabName.
				string prefabPath = "Sounds/AudioSources/Music/" + prefabName;
				musicIntance = (GameObject)Instantiate(Resources.Load(prefabPath));
			}
		}

		if (musicIntance)
		{
			musicIntance.transform.parent = this.gameObject.transform;
			musicIntance.audio.Play();
			this.currentMusicType = musicType;
		}
	}

	/// <summary>
	/// Stops at once and does nothing without an instance. StopAllCoroutines cancels any fade or
	/// delayed restart running on this component.
	/// </summary>
	private void StopMusic()
	{
		if (musicIntance)
		{
			currentMusicType = MusicType.None;
			StopAllCoroutines();
			musicIntance.audio.Stop();
		}
	}
	
	private void OnPlayMusic(MusicType musicType, string prefabName)
	{
		PlayMusic (musicType, prefabName);
	}
	
	/// <summary>
	/// Clears the music type at once but leaves the source playing while its volume falls to 0.
	/// fadeOutTime is passed on as FadeOutMusic's timer, so 1.0 gives one second.
	/// </summary>
	public void StopMusic(float fadeOutTime)
	{
		this.currentMusicType = MusicType.None;
		StartCoroutine(FadeOutMusic(fadeOutTime));
	}
	
	/// <summary>
	/// The fade runs on real time, so a paused timescale does not stall it. It lasts 1/timer
	/// seconds, not timer seconds: timer 1 gives 1 s, timer 2 gives 0.5 s. A timer of 0 makes
	/// fadeDuration infinite and the fade never ends.
	/// </summary>
	private IEnumerator FadeOutMusic(float timer)
	{
		// Without an instance the coroutine ends at once. Example: starting from volume 0.8 with
		// timer 1, the volume is 0.4 half a second in. After the loop it is set to exactly 0,
		// because the last loop step can stop short of it.
		if (null!=musicIntance)
		{
			float start = musicIntance.audio.volume;
			float end = 0f;
			
			float fadeStartTime = Time.realtimeSinceStartup;
			float fadeDuration = 1f/(timer);
			
			while (Time.realtimeSinceStartup - fadeStartTime <= fadeDuration)
			{
				musicIntance.audio.volume = Mathf.Lerp(start, end, (Time.realtimeSinceStartup - fadeStartTime)/fadeDuration );
				yield return null;
			}
			
			musicIntance.audio.volume = 0f;
			
			yield break;
		}
	}
	
	/// <summary>
	/// The fade is skipped only when doNotStopMusicOnSceneChange was set, and the flag is cleared
	/// either way. Unloading always follows and drops front-end audio as well as in-game audio.
	/// </summary>
	private void OnChangeScene()
	{
		if ((musicIntance)&&(false == this.doNotStopMusicOnSceneChange))
		{
			StopMusic(1.0f);
		}
		this.doNotStopMusicOnSceneChange = false;
		
		UnloadInGameAudioSources();
	}
	
	/// <summary>
	/// Switches to last-wave music only while some music is already playing and FightManager asks
	/// for the last-wave alert.
	/// </summary>
	private void OnNewEnnemyWave(int waveNumber, int waveTotal)
	{
		if (musicIntance)
		{
			if (FightManager.GetInstance().ShouldAlertLastWave())
			{
				PlayMusic(MusicType.LastWave, null);
			}
		}
	}
	
	/// <summary>
	/// Music other than gameplay music is stopped at once; gameplay music keeps playing. In both
	/// cases the instance's VolumeSetter resets its volume, and a missing component is logged.
	/// </summary>
	private void OnGameRestart()
	{
		if (musicIntance)
		{
			if (currentMusicType != MusicType.Gameplay)
			{
				StopMusic();
			}

			VolumeSetter volumeSetter = musicIntance.GetComponent<VolumeSetter>();
			if (volumeSetter)
			{
				volumeSetter.ResetVolume();
			}
			else
			{
				Logger.LogWarning( Logger.Mask_All, "Missing VolumeSetter component on " + musicIntance.ToString(), gameObject ); 
			}
		}
	}
	
	/// <summary>
	/// Silences the music by volume without stopping it, then plays the FightStart menu clip.
	/// </summary>
	private void OnVariableMotionStart()
	{
		if (musicIntance)
		{
			musicIntance.audio.volume = 0f;
		}
		
		TriggerMenuSound(MenuSoundEvent.FightStart);
	}
	
	/// <summary>
	/// Destroys every slotted source not tagged as always loaded and empties its slot. Then it
	/// destroys all tracked instances and nulls each clip slot not flagged as always loaded.
	/// </summary>
	private void UnloadInGameAudioSources()
	{
		if (this.audioSourceList != null)
		{
			for (int i=0 ; i< (int)SoundManager.SoundEvent.MaxCount ; i++)
			{
				AudioSource source = audioSourceList[i];
				if ((source)&&(!(source.gameObject.tag.Equals(SoundManager.AlwaysLoadedAudioTag))))
				{
					Destroy (source.gameObject);
					audioSourceList[i] = null;
				}
			}
		}

		for(int i=0; i<this.inGameAudioInstance.Count; i++)
		{
			Destroy(this.inGameAudioInstance[i]);
		}
		this.inGameAudioInstance.Clear();

		for (int i=0 ; i< (int)SoundManager.MenuSoundEvent.MaxCount ; i++)
		{
			if (false == this.audioClipLoadingTypeList[i])//only the one not always loaded
			{
				audioClipList[i] = null;
			}
		}
	}
}
