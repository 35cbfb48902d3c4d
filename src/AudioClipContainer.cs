using UnityEngine;

public class AudioClipContainer : MonoBehaviour {
	public AudioClip[] audioClips;

	// Use this for initialization
	void Start () {
	}

	// GetAudioClip- gets a random clip from the list.
	public AudioClip GetAudioClip() {
		AudioClip audioClip = null;
		if(audioClips.Length > 0) {
			int randomAudioClipIndex = Random.Range(0, audioClips.Length);

			audioClip = audioClips[randomAudioClipIndex];
		}
		return audioClip;
	}
}
