/*
 * Lays out two horizontal background strips end to end, each made of a left cap, a stretchable
 * line and a right cap, by walking a running x position from left to right and using each piece's
 * x scale as its width.
 */
using UnityEngine;

public class HUDHpAndSuperBg : MonoBehaviour
{
	public GameObject mainLeft;
	public GameObject mainLine;
	public GameObject mainRight;
	
	public GameObject tipLeft;
	public GameObject tipLine;
	public GameObject tipRight;
	
	// Use this for initialization
	private void Start () 
	{
	}
	
	/// <summary>
	/// Each line's width is 3 plus its offset, so an offset of 0 gives width 3. mainLeft is not
	/// moved; x starts at 0 and skips its width. The tip strip then begins exactly where the main
	/// right cap ends.
	/// </summary>
	public void AdaptToDimensions(float superOffset, float hpOffset)
	{
		float curXPos = 0.0f;
		
		// Update the main Bg
		curXPos += mainLeft.transform.localScale.x;
		mainLine.transform.localScale = new Vector3(3+superOffset, mainLine.transform.localScale.y, 1);
		mainLine.transform.localPosition = new Vector3(curXPos, 0, 0);
		curXPos += 3+superOffset;
		mainRight.transform.localPosition = new Vector3(curXPos, 0, 0);
		
		// Update the tip Bg
		curXPos += mainRight.transform.localScale.x;
		tipLeft.transform.localPosition = new Vector3(curXPos, 0, 0);
		curXPos += tipLeft.transform.localScale.x;
		tipLine.transform.localScale = new Vector3(3+hpOffset, tipLine.transform.localScale.y, 1);
		tipLine.transform.localPosition = new Vector3(curXPos, 0, 0);
		curXPos += 3+hpOffset;
		tipRight.transform.localPosition = new Vector3(curXPos, 0, 0);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
