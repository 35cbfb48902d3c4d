using UnityEngine;

#pragma warning disable 618

public class Spinner : MonoBehaviour 
{
	// Update is called once per frame
	void Update () 
	{
		// 60 degrees per second around y, whatever the frame rate.
		transform.Rotate( new Vector3(0, Time.deltaTime*60, 0));
	}
}
