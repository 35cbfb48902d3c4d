/*
 * Moves the renderer's texture sideways at a speed-scaled rate over time.
 */
using UnityEngine;

public class ScrollingTexture : MonoBehaviour {

	public float speed = 1.0f;
	
	void Update () {
		float offset = Time.time * speed;
		renderer.material.mainTextureOffset = new Vector2(offset,0f);
	}
}
