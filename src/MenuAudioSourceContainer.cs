using UnityEngine;

/// <summary>
/// Holds menu clip references set in the inspector. Nothing in SoundManager reads this type.
/// </summary>
public class MenuAudioSourceContainer : MonoBehaviour {

	public AudioClip audioClipScrollMenuUnfold;

	public AudioClip audioClipShopMenuItemUnfold;

	//There should be only one of this at a time
	//A conditional message might be in order when trying to play tbis (It would really be in the Menu's code but for ease purpose it's here)
	public AudioClip audioClipCharacterSelection;

	public AudioClip audioClipSplashScreen;
	public AudioClip audioClipLostCrown;

	public AudioClip audioClipLevelUnlocked;
	public AudioClip audioClipLevelPlayed;
	public AudioClip audioClipLevelPerfect;
	public AudioClip audioClipUnlockCharacter;

	public AudioClip audioClipVanMove;

}
