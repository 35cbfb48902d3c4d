/*
 * Logs ENABLE or DISABLE each time this component toggles.
 */
using UnityEngine;

public class DebugActiveScript : MonoBehaviour {
	void OnEnable() {
		Debug.Log("ENABLE");
	}
	
	void OnDisable() {
		Debug.Log("DISABLE");
	}
}
