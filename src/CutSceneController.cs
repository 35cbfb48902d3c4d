/*
 * Searches the scene at start for a GAF movie clip, an object named AudioSourceVoiceOver and a
 * CutSceneManager, and stops the clip and the audio it finds. When the cut-scene-started event
 * fires, it plays the clip and starts the voice-over after voiceOverDelay seconds.
 */
using UnityEngine;
using System.Collections;

public class CutSceneController : MonoBehaviour {
    public float voiceOverDelay = 0;

    public GAFMovieClip gafMovieClip { get; set; }

    public GameObject audioSourceVoiceOverDefault { get; set; }

    private CutSceneManager cutsceneManager { get; set; }
	
	private void Awake(){
		
	}
	
	private void Start(){
		FindCutsceneComponents();

		GameEventManager.OnCutSceneStarted += OnCutSceneStarted;

        // start with delay if we are in a test mode
	    if (cutsceneManager == null)
	    {
	        StartCoroutine(CutSceneStartDelay(1));
	    }
	}

    public IEnumerator CutSceneStartDelay(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        GameEventManager.CutSceneStarted();
    }

    private void OnDestroy(){
        // Removes the handler from the static event so that a destroyed controller is no longer
        // called.
        GameEventManager.OnCutSceneStarted -= OnCutSceneStarted;
    }

	private void OnCutSceneStarted(){
		gafMovieClip.play();
        if (audioSourceVoiceOverDefault)
        {
			audioSourceVoiceOverDefault.audio.PlayDelayed(voiceOverDelay);
        }
	}

	private void FindCutsceneComponents()
    {
		// finding the GAF component reference
	    GameObject[] gameObjectList = FindObjectsOfType(typeof(GameObject)) as GameObject[];

		// for each GameObject on scene, find & set GAF & AudioSourceVoiceOver
		foreach (GameObject gameObject in gameObjectList)
		{
			GAFMovieClip newGafMovieClip = gameObject.GetComponent<GAFMovieClip>();

			if (newGafMovieClip)
            {
				gafMovieClip = newGafMovieClip;
				gafMovieClip.stop();                
			}
        
			if (gameObject.name.Equals("AudioSourceVoiceOver")) {
                audioSourceVoiceOverDefault = gameObject;
                audioSourceVoiceOverDefault.audio.Stop();
			}

            CutSceneManager cutSceneManager = gameObject.GetComponent<CutSceneManager>();
            if (cutSceneManager)
            {
                cutsceneManager = cutSceneManager;
            }
		}
	}
}
