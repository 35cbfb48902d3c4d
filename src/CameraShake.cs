/*
 * Shakes the main camera with iTween using one of the shakeSettings presets, picked by the index
 * in a GameEventManager request. No shake starts while FightManager is in the TeamCombo super move
 * state. A running shake is stopped when the game pauses, a tutorial is shown or the tutorial
 * freeze event fires. The subscriptions made in Start are removed in OnDestroy.
 */
using UnityEngine;

[System.Serializable]
public class ShakeInfo {
	public float duration;
	public float intensity;
}

public class CameraShake : MonoBehaviour
{
	
	public ShakeInfo[] shakeSettings;


	public Vector3 referencePosition{ get; set; }
	
	void Start()
	{
		referencePosition = transform.position;
		GameEventManager.OnCameraShake += OnCameraShake;
		GameEventManager.OnGUIStateChanged += OnGUIStateChanged;
  		GameEventManager.OnTutoFreezeGame += OnStopCameraShake;
	}
  
	void OnDestroy(){
		GameEventManager.OnCameraShake -= OnCameraShake;
		GameEventManager.OnGUIStateChanged -= OnGUIStateChanged;
		GameEventManager.OnTutoFreezeGame -= OnStopCameraShake;
	}
	
  void Update () 
  {
   
  }
  
  
  public void OnCameraShake(int shakeIndex)
  {
		// Indices outside the array, including negative ones, are ignored.
		if(shakeIndex >=0 && shakeIndex < shakeSettings.Length){

			if(FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo)
			{
			  	// The preset intensity is used on all three axes.
			  	iTween.ShakePosition(Camera.main.gameObject, new Vector3(shakeSettings[shakeIndex].intensity, shakeSettings[shakeIndex].intensity, shakeSettings[shakeIndex].intensity), shakeSettings[shakeIndex].duration);
			}
		}
  }
  	
  	
  	void OnGUIStateChanged(GUIManager.MenuState menuState){
  		if(menuState== GUIManager.MenuState.GamePaused || menuState== GUIManager.MenuState.TutoShown){
  			iTween.Stop(Camera.main.gameObject, "shake");	
  		}
  	}

  	void OnStopCameraShake(){
  		iTween.Stop(Camera.main.gameObject, "shake");	
  	}

  	/// <summary>
  	/// Takes the last preset as the strongest, so presets must be listed in rising intensity; with
  	/// no presets it returns 0.
  	/// </summary>
  	public float GetMaxShakeIntensity(){
  		
  		float tmpIntensity = 0;

  		if(shakeSettings.Length>0){
  			tmpIntensity = shakeSettings[shakeSettings.Length-1].intensity;
  		}

  		return tmpIntensity;
  	}
}
