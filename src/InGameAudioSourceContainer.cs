/*
 * Holds the in-game sound assets assigned in the Inspector and hands this component to
 * SoundManager.Instance.LoadAllInGameAudioSources in Start. The assets are AudioClip fields and
 * GameObject fields. Registration happens in Start, not Awake, so SoundManager.Instance must
 * already exist by then. Any Awake that plays these sounds runs before they are registered.
 */
using UnityEngine;

public class InGameAudioSourceContainer : MonoBehaviour {

	/// <summary>
	/// These fields are serialized Inspector assignments; renaming one drops the asset already
	/// assigned to it in scenes and prefabs.
	/// </summary>
	public AudioClip audioClipVictorySprite;
	public AudioClip audioClipScoreIncrement;
	public AudioClip audioClipScoreTotalIncrement;
	public AudioClip audioClipMedalAppearBronze;
	public AudioClip audioClipMedalAppearSilver;
	public AudioClip audioClipMedalAppearGold;
	public AudioClip audioClipTrophyUnlock;
	public AudioClip audioClipChallengePanelAppear;
	public AudioClip audioClipDialogNext;
	public AudioClip audioClipFightReady;
	public AudioClip audioClipFightStart;
	public AudioClip audioClipVictory;

	public AudioClip audioClipDefeat;

	public AudioClip audioClipPause;
	public AudioClip audioClipSuperMove;

	public AudioClip audioClipRefillRise;

	public AudioClip audioClipTurtlePowerSuccess;
	public AudioClip audioClipTurtlePowerFailure;
	public AudioClip audioClipTurtlePowerPostEffect1;
	public AudioClip audioClipTurtlePowerPostEffect2;
	public AudioClip audioClipTurtlePowerPostEffect3;

	public AudioClip audioClipGuardBreaker;
	public AudioClip audioClipUseBooster;

	public AudioClip audioClipCrateReward;

	public AudioClip audioClipTurtlePowerBarFill;
	public AudioClip audioClipTurtlePowerButtonPop;
	public AudioClip audioClipTurtlePowerTriggered;

	/// <summary>
	/// These entries take GameObject references rather than clips, so a scene object or prefab is
	/// assigned in the Inspector, not a bare audio asset.
	/// </summary>
	public GameObject audioSourceImpactLight;
	public GameObject audioSourceImpactStrong;
	public GameObject audioSourceImpactCritical;
	public GameObject audioSourceImpactBladeLight;
	public GameObject audioSourceImpactBladeStrong;
	public GameObject audioSourceImpactBladeCritical;
	public GameObject audioSourceImpactBlocked;
	public GameObject audioSourceImpactLaunched;
	public GameObject audioSourceImpactWall;
	public GameObject audioSourceImpactCounter;
	public GameObject audioSourceMove;
	public GameObject audioSourceChargeStart;
	public GameObject audioSourceChargeIdle;
	public GameObject audioSourceChargeRelease;
	public GameObject audioSourceWoosh;
	public GameObject audioSourceJump;
	public GameObject audioSourceBombShoot;
	public GameObject audioSourceBombExplode;
	public GameObject audioSourceCoinsAppear;
	public GameObject audioSourceComboStreak;
	public GameObject audioSourceSuperMeter;
	public GameObject audioSourceComboStreakBreak;
	public GameObject audioSourceRefillLittleOne;
	public GameObject audioSourceMorphTransform;
	public GameObject audioSourceQTESuccessTap;
	public GameObject audioSourceQTESuccessSwipe;
	public GameObject audioSourceQTESuccessDrag;
	public GameObject audioSourceQTESuccessSuperSwipe;
	/// <summary>
	/// The field name must stay spelled as it is for the same serialization reason as the fields
	/// above.
	/// </summary>
	public GameObject audioSourceBreakableExplostion;
	public GameObject audioSourceBigSlapAttack;
	public GameObject audioSourceDualRushAttack;

	/// <summary>
	/// The per-character Ko, Ouch and Victory fields are not read by
	/// LoadAllInGameAudioSources, because those voices load by path instead.
	/// </summary>
	public GameObject audioSourceKoMutant;
	public GameObject audioSourceKoNinja;
	public GameObject audioSourceKoStreet;
	public GameObject audioSourceKoBebop;
	public GameObject audioSourceKoRocksteady;
	public GameObject audioSourceKoLeatherhead;
	public GameObject audioSourceKoDon;
	public GameObject audioSourceKoLeo;
	public GameObject audioSourceKoRaph;
	public GameObject audioSourceKoMick;
	
	public GameObject audioSourceOuchMutant;
	public GameObject audioSourceOuchNinja;
	public GameObject audioSourceOuchStreet;
	public GameObject audioSourceOuchBebop;
	public GameObject audioSourceOuchRocksteady;
	public GameObject audioSourceOuchLeatherhead;
	public GameObject audioSourceOuchDon;
	public GameObject audioSourceOuchLeo;
	public GameObject audioSourceOuchRaph;
	public GameObject audioSourceOuchMick;

	public GameObject audioSourceOuchBigMutant;
	public GameObject audioSourceOuchBigNinja;
	public GameObject audioSourceOuchBigStreet;
	public GameObject audioSourceOuchBigBebop;
	public GameObject audioSourceOuchBigRocksteady;
	public GameObject audioSourceOuchBigLeatherhead;
	public GameObject audioSourceOuchBigDon;
	public GameObject audioSourceOuchBigLeo;
	public GameObject audioSourceOuchBigRaph;
	public GameObject audioSourceOuchBigMick;
	
	public GameObject audioSourceVictoryDon;
	public GameObject audioSourceVictoryLeo;
	public GameObject audioSourceVictoryRaph;
	public GameObject audioSourceVictoryMick;
	
	public GameObject audioSourceVictoryPerfectDon;
	public GameObject audioSourceVictoryPerfectLeo;
	public GameObject audioSourceVictoryPerfectRaph;
	public GameObject audioSourceVictoryPerfectMick;

	/// <summary>
	/// Runs after every Awake, so the SoundManager singleton set up in an Awake is available here.
	/// </summary>
	void Start(){
		SoundManager.Instance.LoadAllInGameAudioSources(this);
	}
}
