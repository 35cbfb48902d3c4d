/*
 * Instantiates the PlayHaven manager prefab unless Tweakables disables it.
 */
using UnityEngine;

public class PlayhavenSpawner : MonoBehaviour
{

	// Use this for initialization
	void Awake ()
	{
		if (!Tweakables.disablePlayhaven)
		{
			Instantiate(Resources.Load("Managers/PlayHavenManager"));
		}
	}
	
}
