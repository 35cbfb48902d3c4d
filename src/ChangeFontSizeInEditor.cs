/*
 * Runs in the editor as well as in play, and Update only sets a one-time flag on its first call.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChangeFontSizeInEditor : MonoBehaviour
{
	bool done = false;
	
	void Update () 
	{
		if (!done)
		{
			done = true;
		}
	}
}
