/*
 * Draws a full-screen texture in OnGUI whose alpha ramps down or up after GameEventManager fade
 * events. It uses real time, so Time.timeScale does not slow the fade, and a game restart turns
 * the overlay off.
 */
using UnityEngine; 


public class CameraFade : MonoBehaviour
{
  public Texture2D texture;
  float lastCallDate =0f;
  
	bool bOn = false;
	float fadeSpeed = 0.2F;
	float alpha = 1f;
	float fadeDir = -1f;
	
	
	
	
  // Use this for initialization
	void Start () 
	{
		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnFadeOut += OnFadeOut;
		GameEventManager.OnFadeIn += OnFadeIn;		
	}
  
	void OnDestroy(){
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnFadeOut -= OnFadeOut;
		GameEventManager.OnFadeIn -= OnFadeIn;		
	}

	void OnGameRestart(){
		ResetVariables();
	}

	// Put to initial values
	void ResetVariables(){
		bOn = false;
	}

	void OnFadeOut(float speed)
	{
		fadeDir = -1f;
		fadeSpeed = speed;
		alpha = 1; 
		bOn = true;

		lastCallDate = Time.realtimeSinceStartup;
	}

	void OnFadeIn(float speed)
	{
		fadeDir = 1f;
		fadeSpeed = speed;
		alpha = 0; 
		bOn = true;

		lastCallDate = Time.realtimeSinceStartup;
	}

 
  void OnGUI()
  {
	if(bOn)
	{
		// Alpha moves by fadeDir times speed times 4 per real second. At speed 0.2 a fade out from
		// 1 drops 0.8 per second and reaches 0 after 1.25 seconds.
		alpha += fadeDir * fadeSpeed * 4f * (Time.realtimeSinceStartup - lastCallDate);
		
		lastCallDate = Time.realtimeSinceStartup;
	  
		// Only a fade out ends by itself; after a fade in the texture keeps drawing until a
		// restart or a fade out.
		if(alpha <= 0)
		{
			bOn = false;
		}
		
		Color tmpColor = GUI.color;
		tmpColor.a = alpha;
		GUI.color = tmpColor;
		
		GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), texture);
	}
			  
  }
      
}
