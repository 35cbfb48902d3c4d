/*
 * Stores one tutorial clip per TutoAudioEvent value, indexed by that value, with its type and
 * clips serialized but hidden from the default Inspector. Init grows the array to the event count;
 * GetClip and RemoveClip use the index directly.
 */
using UnityEngine;
using System;

public class TutosAudioClipContainer : MonoBehaviour {
	
	public enum ETutosAudioClipsContainerType{
		Frontend,
		Level1,
		Level2,
		Level3,
		Level4
	};

	[HideInInspector]
	[SerializeField]
	private ETutosAudioClipsContainerType type;
	[SerializeField]
	[HideInInspector]
	private AudioClip[] audioClips;

	/// <summary>
	/// Never shrinks the array. A shorter array is copied into a new one of Count slots, so
	/// existing clips keep their indices.
	/// </summary>
	public void Init(){
		if(audioClips == null) {
			Debug.Log("Audioclips are null.");
			audioClips = new AudioClip[(int)TutoAudioController.TutoAudioEvent.Count];
		}
		else if(audioClips.Length < (int)TutoAudioController.TutoAudioEvent.Count) {
			Debug.Log("Audioclips is not long enough.");
			AudioClip[] tmp = audioClips;
			audioClips = new AudioClip[(int)TutoAudioController.TutoAudioEvent.Count];
			for(int i = 0; i < tmp.Length; i++) {
				audioClips[i] = tmp[i];
			}
		}
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public ETutosAudioClipsContainerType GetContainerType(){
		return type;
	}

	public AudioClip GetClip(int index){
		return audioClips[index];
	}

	public void RemoveClip(int index){
		// Sets the slot to null without shortening the array, so later indices keep their clips.
		Array.Clear(audioClips, index, 1);
	}
}
