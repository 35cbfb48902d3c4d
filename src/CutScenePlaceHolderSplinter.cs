using UnityEngine;

/// <summary>
/// Logique utilisé dans les toutes premières cinématiques pour animer le spliter.
/// </summary>
public class CutScenePlaceHolderSplinter : MonoBehaviour {

	private bool isPlayingAnimation = false;
	private bool isUp = false;
	private float counter = 0.3f;

	// Use this for initialization
    void Start() {
        GameEventManager.OnCutSceneStarted += HandleOnCutSceneLoaded;
		// Restores normal time so the deltaTime countdown runs even if an earlier scene paused it.
		Time.timeScale = 1;
    }

     void OnDestroy(){
         GameEventManager.OnCutSceneStarted -= HandleOnCutSceneLoaded;
     }

     void HandleOnCutSceneLoaded ()
     {
		 isPlayingAnimation = true;
     }

	// Update is called once per frame
	void Update () {
		if(isPlayingAnimation){
			if(counter <= 0){
				if(isUp){
					// The rest pause is 0.8 s when the roll is 0 or 1 (one in three), otherwise
					// 0.2 s.
					counter = ((Random.Range(0,6) <= 1) ? 0.8f : 0.2f);
					transform.localPosition = Vector3.zero;
					transform.localRotation = Quaternion.Euler(Vector3.zero);
				}else{
					counter = 0.2f;
					// Integer Range: the lift is 20–79 and the tilt is -10 to 9 degrees.
					transform.localPosition = new Vector3(0, Random.Range(20,80), 0);
					transform.localRotation = Quaternion.Euler(new Vector3(0,0,Random.Range(-10,10)));
				}
				isUp = !isUp;
			}else{
				counter = counter - Time.deltaTime;
			}
		}
	}
}
