/*
 * Animates a six-slice loading pizza by hiding one slice every 0.4 seconds, then showing all six
 * again and starting over. It is timed with real time since startup, so it keeps running when the
 * game's time scale is changed.
 */
using UnityEngine;

public class LoadingPizzaSpinner : MonoBehaviour
{
	public GameObject[] slices;

	private int currentSlice = 0;
	private float timer = -1.0f;
	private float delayBetweenTwoSlices = 0.4f;

	void Start()
	{
		// With any other slice count the timer stays at -1, and Update never animates.
		if(slices.Length == 6)
		{
			timer = Time.realtimeSinceStartup + delayBetweenTwoSlices;
		}
		else
		{
			Logger.LogWarning(Logger.Mask_Menus, "Warning: pizza spinner does not have its 6 slices.");
		}
	}

	void Update()
	{
		if(timer > 0.0f && timer < Time.realtimeSinceStartup)
		{
			// currentSlice reaches 6 once all slices are hidden, and this tick restores them
			// instead of hiding one.
			if(currentSlice == 6)
			{
				for(int i=0; i<6; ++i)
				{
					NGUITools.SetActive(slices[i], true);
				}
				currentSlice = 0;
			}
			else
			{
				NGUITools.SetActive(slices[currentSlice], false);
				currentSlice++;
			}
			timer = Time.realtimeSinceStartup + delayBetweenTwoSlices;
		}
	}
}
