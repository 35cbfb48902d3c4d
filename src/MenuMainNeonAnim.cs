/*
 * Flickers the attached sprite by choosing a frame 15 times a second; a random 3 or 5 (2 chances
 * in 23) is kept and any other draw shows frame 00.
 */
using UnityEngine;

public class MenuMainNeonAnim : MonoBehaviour {

	private float timer = 0;
	private UISprite target;
	private string prefix = "Neon_parking";
	private int fps = 15;

	// Use this for initialization
	void Start () {
		target = this.gameObject.GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		timer -= Time.deltaTime;
		if (target != null && timer<0)
		{
			int index = Random.Range(0,23);
			if (index!=3 && index != 5) {
				index=0; 
			}

			// "{0:00}" pads to two digits, so 3 gives the suffix "03".
			target.spriteName = prefix + string.Format("{0:00}",index);
			timer = 1/(float)fps;
		}
	}
}
