using UnityEngine;

/// <summary>
/// Plays the clips of an AudioClipContainer in order, one per launched dialog.
/// </summary>
public class MissionDialogController : MonoBehaviour {
	int nextIndex{ get; set; }
	AudioClipContainer acp{ get; set; }

	// Use this for initialization
	void Awake () {
		nextIndex = 0;
		acp = GetComponent<AudioClipContainer>();
		GameEventManager.OnLaunchDialog += OnLaunchDialog;
		GameEventManager.OnStoryDialogScreenEnd += OnStoryDialogScreenEnd;

	}

	void OnDestroy(){
		GameEventManager.OnLaunchDialog -= OnLaunchDialog;
		GameEventManager.OnStoryDialogScreenEnd -= OnStoryDialogScreenEnd;

	}

	void OnLaunchDialog(){

		audio.Stop();

		// Once every clip has played, further dialogs stay silent; nextIndex is never reset.
		if(acp && nextIndex<acp.audioClips.Length){
			audio.clip = acp.audioClips[nextIndex];
			audio.Play();
			nextIndex++;
		}
	}

	void OnStoryDialogScreenEnd(){
		audio.Stop();
	}

}
