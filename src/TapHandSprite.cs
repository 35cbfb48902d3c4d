/*
 * Shows a tapping-hand hint. Begin schedules it to appear after three seconds, then Update swaps
 * between the raised and tapping sprites every 0.3 seconds until Stop hides it. Timing uses real
 * time since startup, so it is not affected by time scale.
 */
using UnityEngine;

public class TapHandSprite : MonoBehaviour 
{
	public GameObject spriteObject;

	private float waitDuration = 3.0f;
	private float imageDuration = 0.3f;

	/// <summary>
	/// -1 means no appearance is pending; otherwise it holds the real time at which the hand
	/// appears.
	/// </summary>
	private float waitCounter = -1.0f;
	private float animCounter;

	private bool showingAnim = false;
	private bool isFingerUp = true;

	void Start()
	{
		NGUITools.SetActive(spriteObject, false);
	}

	public void Begin()
	{
		waitCounter = Time.realtimeSinceStartup + waitDuration;
		NGUITools.SetActive(spriteObject, false);
	}

	public void Stop()
	{
		waitCounter = -1.0f;
		showingAnim = false;
		NGUITools.SetActive(spriteObject, false);
	}
	
	void Update()
	{
		if (waitCounter >= 0.0f && Time.realtimeSinceStartup >= waitCounter)
		{
			showingAnim = true;
			NGUITools.SetActive(spriteObject, true);
			isFingerUp = true;
			spriteObject.GetComponent<UISprite>().spriteName = "handOneFinger";

			animCounter = Time.realtimeSinceStartup + imageDuration;
			waitCounter = -1.0f;
		}

		if (showingAnim && Time.realtimeSinceStartup >= animCounter)
		{
			isFingerUp = !isFingerUp;

			if (isFingerUp)
			{
				spriteObject.GetComponent<UISprite>().spriteName = "handOneFinger";
			}
			else
			{
				spriteObject.GetComponent<UISprite>().spriteName = "handTap";
			}

			animCounter = Time.realtimeSinceStartup + imageDuration;
		}
	}
}
