/*
 * Rescales the orthographic size at start so the visible width matches a 1024:576 layout; on a 4:3
 * screen, size 5 becomes 5 × 1.778 / 1.333 ≈ 6.67.
 */
using UnityEngine;

public class CinematicCamera : MonoBehaviour {
	// Use this for initialization
	void Start () {
		Camera cameraComponent = GetComponent<Camera>();
		float screenAspectRatio = (float)Screen.width / (float)Screen.height;
		float spaceDivMaximumScreenAspectRatio = 1024.0f / 576.0f;
		float resultOrthographicSize = (cameraComponent.orthographicSize * spaceDivMaximumScreenAspectRatio) / screenAspectRatio;
		cameraComponent.orthographicSize = resultOrthographicSize;	
	}	
}
