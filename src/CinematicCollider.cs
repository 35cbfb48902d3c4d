/*
 * Counts time once Init runs and reports completion to the CutSceneManager once only, when the
 * duration passes, Escape is released, or OnCollider is called.
 */
using UnityEngine;

public class CinematicCollider : MonoBehaviour {

	/// <summary>
	/// A negative value means not started, so Update ignores the timer until Init sets it to zero.
	/// </summary>
	private float timer = -1.0f;
	private float totalDuration = 73.0f;
	private CutSceneManager manager;
	private bool onDoneCalled = false;

	void Start () {
		
	}

	public void Init(float duration, CutSceneManager _manager) {
		manager = _manager;
		totalDuration = duration;
		timer = 0.0f;
	}

     void OnDestroy() {
		
     }

	void Update () {
		if (timer >= 0.0f) {
		  timer += Time.deltaTime;

		  if (timer > totalDuration) {
			 Quit();
		  }

		  if (Input.GetKeyUp(KeyCode.Escape)) {
			  Quit();
			}
		 }
	}

	public void OnCollider() {
		Quit();
	}

	void Quit() {
		if (!onDoneCalled && manager) {
			 manager.OnDone();
			 onDoneCalled = true;
		 }
	}
}
