/*
 * Holds scene-assigned woosh source objects and the button, popup, challenge, coin, reward and
 * shop audio clips, and hands itself to SoundManager so those references become available for
 * playback.
 */
using UnityEngine;

public class AlwaysLoadedAudioContainer : MonoBehaviour {
	public GameObject audioSourceWoosh;
	public GameObject audioSourceWooshBlade;
	public AudioClip audioClipButtonPressed;
	public AudioClip audioClipButtonReleasedVerySmall;
	public AudioClip audioClipButtonReleasedSmall;
	public AudioClip audioClipButtonReleasedBig;
	public AudioClip audioClipButtonBack;
	public AudioClip audioClipPopupAlert;
	public AudioClip audioClipChallengeChecked;
	public AudioClip audioClipTutoChecked;
	public AudioClip audioClipCoinsIncrement;
	public AudioClip audioClipWinPaddos;
	public AudioClip audioClipBuyOk;
	public AudioClip audioClipBuyNotOk;
	public AudioClip audioClipUnlockPowerMove;

	void Awake() {
        // Awake runs before any Start on objects loaded with this one, so the clips are registered
        // before those Start methods run.
        SoundManager.Instance.LoadAllAlwaysLoadedAudioSources(this);
	}
}
