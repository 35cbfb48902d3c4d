using UnityEngine;


[System.Serializable]
[AddComponentMenu("Arena/Audio/Threshold Event")]
public class AudioThresholdEvent : MonoBehaviour {
	public int[] thresholdLevels;
	public AudioClip[] audioClips;
	public bool UseLastClipForHigherValues = false;

	// Use this for initialization
	void Start () {

		if(thresholdLevels.Length!=audioClips.Length){
			Debug.LogWarning("There should be the same number of thresholdLevels and audioClips!!!");
		}

	}


	/// <summary>
	/// Plays the clip whose threshold equals eventValue exactly; a value between thresholds plays
	/// nothing. With UseLastClipForHigherValues, a value above the last threshold replays the last
	/// clip, e.g. levels {5,10} and 12 play clip 1.
	/// </summary>
	public void EventForValue(int eventValue){

		// Trigger the sound immediately for the new value
		for(int i=0;i<thresholdLevels.Length;i++){
			// If we found a threshold that matches the value we set
			if( eventValue == thresholdLevels[i]  ){
				// And if we have a corresponding audio clip
				if(i<audioClips.Length){
					// Play it
					audio.PlayOneShot(audioClips[i]);
				}
				// Done looking for the threshold that matches
				break;
			}
			else if(UseLastClipForHigherValues && i==thresholdLevels.Length-1 && eventValue > thresholdLevels[i])
			{
				// Guards against fewer clips than thresholds, which Start only warns about.
				if(i<audioClips.Length){
					audio.PlayOneShot(audioClips[i]);
				}
			}
		}
	}
}
