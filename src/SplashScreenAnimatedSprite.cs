/*
 * On start, iTween moves the object to moveToPosition over time seconds.
 */
using UnityEngine;

public class SplashScreenAnimatedSprite : MonoBehaviour {

	// Use this for initialization
	void Start () {
		iTween.MoveTo(gameObject, moveToPosition, time);
	}
	
	public Vector3 moveToPosition = Vector3.zero;
	public float time = 1.0f;
}
