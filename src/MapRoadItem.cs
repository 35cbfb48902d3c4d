/*
 * Stretches and rotates one road sprite to join two map points, yellow and taller when unlocked.
 */
using UnityEngine;

public class MapRoadItem : MonoBehaviour
{
	public UISprite	roadSprite;
	
	private string unlockedSpriteName = "LIne_yellow";
	private string lockedSpriteName = "Line_black";
	
	private int unlockedHeight = 20;
	private int lockedHeight = 18;
		
	public void InitRoad(Vector3 startPosition, Vector3 endPosition, bool unlocked)
	{
		NGUITools.SetActive(this.gameObject, true);
		// Only the start's z is zeroed; the distance below uses the raw end point.
		startPosition.z = 0.0f;
		
		transform.localPosition = startPosition;
		
		roadSprite.spriteName = unlocked ? unlockedSpriteName : lockedSpriteName;
		roadSprite.height = unlocked ? unlockedHeight : lockedHeight;
		roadSprite.width = (int)Vector3.Distance(startPosition, endPosition);
		
		Vector3 directionVector =  endPosition - startPosition;
		// Atan gives an angle in degrees between -90 and 90. For a leftward road the x scale is
		// mirrored, e.g. end (-100, 100) from the origin gives -45°, and after the flip the sprite
		// points up-left.
		float rotationAngle = Mathf.Atan(directionVector.y / directionVector.x)  * 360 / (2 * Mathf.PI);		
		
		if(endPosition.x < startPosition.x)
		{
			transform.localScale = new Vector3(-1,1,1);
		}
		
		transform.localRotation = Quaternion.Euler(new Vector3(0,0,rotationAngle));
	}
	
	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
