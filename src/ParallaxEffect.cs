/*
 * Each frame sets the object's x to the main camera's x times parallaxRatio; a ratio of 0 leaves
 * the object in place.
 */
using UnityEngine;

#pragma warning disable 618

public class ParallaxEffect : MonoBehaviour 
{

	public float parallaxRatio;
	
	void Update () 
	{
		if ( parallaxRatio != 0 )
		{
			var parallaxX = Camera.main.transform.position.x * parallaxRatio;
			transform.position = new Vector3(parallaxX, transform.position.y, transform.position.z);
		}
	}

}
