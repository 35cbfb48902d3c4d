using UnityEngine;

#pragma warning disable 618

public class ShakeComponent : MonoBehaviour
{
	public ShakeComponent() {}

	// This is the Start function that is called by Unity as soon as possible
	void	Start() 
    {	
		GameEventManager.OnCameraShake += OnCameraShake;
    }
	
	void	OnDestroy() 
    {
    	GameEventManager.OnCameraShake -= OnCameraShake;
    }

	// This is the Update callback from Unity that is called once per frame
	void	Update()
    {
    }
    
    /// <summary>
    /// Any index of zero or more gives the same one-second roll punch of 20 degrees; negative
    /// indices do nothing.
    /// </summary>
    public void	OnCameraShake( int shakeIndex)
	{
		if( shakeIndex >= 0)
		{
		    float shakeTime	= 1;
		    iTween.PunchRotation( gameObject, new Vector3(0,0,20), shakeTime);
		}
	}
}
