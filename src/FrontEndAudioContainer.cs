/*
 * Holds the front-end clips assigned in the Inspector and hands this component to SoundManager in
 * Awake, which runs before any Start in the scene.
 */
using UnityEngine;

public class FrontEndAudioContainer : MonoBehaviour {

	public AudioClip audioClipScrollMenuUnfold;
	public AudioClip audioClipUnlockCharacter;
	public AudioClip audioClipShopMenuItemUnfold;
	public AudioClip audioClipCharacterSelection;

	public AudioClip audioClipLostCrown;

	public AudioClip audioClipLevelUnlocked;
	public AudioClip audioClipLevelPlayed;
	public AudioClip audioClipLevelPerfect;
	public AudioClip audioClipVanMove;

	void Awake(){
		SoundManager.Instance.LoadAllFrontEndAudioSources(this);
	}
}
