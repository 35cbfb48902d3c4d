/*
 * Instantiates one prefab loaded from Resources by a fixed path and logs how many real-time
 * seconds the load and instantiation took.
 */
using UnityEngine;

public class AnimTestLoader : MonoBehaviour {
	public GameObject animTestPrefab;
	// Use this for initialization
	void Start() {
		float startTime = Time.realtimeSinceStartup;
		Instantiate(Resources.Load("Pawns/players/ParkerAnimTest"));
		startTime = Time.realtimeSinceStartup - startTime;
		Debug.Log("END loading " + animTestPrefab + " timeElapsed " + startTime);
	}
}
