/*
 * Plays the clips of the AudioClipContainer on this GameObject in order, one clip per dialog
 * launch event, and stops playback when the story dialog screen ends.
 */
using UnityEngine;

public class MissionDialogController : MonoBehaviour {
	int nextIndex{ get; set; }
	AudioClipContainer clipContainer{ get; set; }

	// Use this for initialization
	void Awake () {
		nextIndex = 0;
		clipContainer = GetComponent<AudioClipContainer>();
		GameEventManager.OnLaunchDialog += OnLaunchDialog;
		GameEventManager.OnStoryDialogScreenEnd += OnStoryDialogScreenEnd;

	}

	void OnDestroy(){
		GameEventManager.OnLaunchDialog -= OnLaunchDialog;
		GameEventManager.OnStoryDialogScreenEnd -= OnStoryDialogScreenEnd;

	}

	void OnLaunchDialog(){

		audio.Stop();

		// Once nextIndex passes the last clip, further launches only stop the current sound.
		if(clipContainer && nextIndex<clipContainer.audioClips.Length){
			audio.clip = clipContainer.audioClips[nextIndex];
			audio.Play();
			nextIndex++;
		}
	}

	void OnStoryDialogScreenEnd(){
		audio.Stop();
	}

}
