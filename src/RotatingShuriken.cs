/*
 * Pops a shuriken from its parent's origin out to its placed position, then spins it from then on.
 * Init must come before Launch: it records the placed position and scale as tween targets, sets a
 * random starting angle, and collapses the object to the origin at near-zero scale.
 */
using UnityEngine;

public class RotatingShuriken : MonoBehaviour
{
	private bool clockwise;
	private bool isTurning = false;
	private Vector3 destination;
	private Vector3 scale;

	private float popDuration = 0.15f;
	private float rotationDuration = 1.5f;

	public void Init(bool _clockwise)
	{
		clockwise = _clockwise;
		destination = transform.localPosition;
		scale = transform.localScale;
		transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, Random.Range(0,360)));
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one * 0.0001f;
	}

	public void Launch()
	{
		isTurning = true;
		UITweener tweener = TweenPosition.Begin(gameObject, popDuration, destination);
		tweener.method = UITweener.Method.EaseOut;
		TweenScale.Begin(gameObject, popDuration, scale);
	}

	void Update()
	{
		if(isTurning)
		{
			float zRot = transform.localRotation.eulerAngles.z;
			
			// One full turn per rotationDuration: at 60 frames per second each frame adds 360 ×
			// (1/60) / 1.5 = 4 degrees.
			float degreeAmount = 360.0f * Time.deltaTime / rotationDuration;
			// Subtracting turns clockwise, because a positive z angle rotates counterclockwise on
			// screen in Unity.
			zRot = clockwise ? zRot - degreeAmount : zRot + degreeAmount;
			
			transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, zRot));
		}
	}
}
