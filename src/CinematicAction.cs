/*
 * Calls ExecuteAction once, timeStart seconds after Start, through a coroutine that subclasses
 * customize by overriding.
 */
using UnityEngine;
using System.Collections;

public class CinematicAction : MonoBehaviour {
	
	public float timeStart;
	public float duration; //not in use
	
	// Use this for initialization
	protected virtual void Start () {
		StartCoroutine( ActionDelayed(timeStart) );
	}
	
	protected virtual void ExecuteAction(){ }
	
	private IEnumerator ActionDelayed(float delayTime){
		// WaitForSeconds uses scaled time, so Time.timeScale stretches or pauses the delay.
		yield return new WaitForSeconds(delayTime);
		ExecuteAction();
	}
}
