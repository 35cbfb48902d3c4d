/*
 * Scrolls two sprites sideways in an endless loop by moving each along a track two sprite widths
 * long and wrapping it back to the start. Start checks that both sprites are set, then puts them
 * one sprite width apart, with the track starting one width behind this object. Update moves both
 * offsets by the same amount each frame, and ProcessUpdateSprite wraps each offset and places its
 * sprite. The sign of speed decides whether offsets count to the right or to the left of the start
 * point.
 */
using UnityEngine;

public class ScrollingSprites : MonoBehaviour {
	
	public tk2dSprite spriteLeft;
	public tk2dSprite spriteRight;

	public float speed = 1.0f;
	
	private Vector3 referencePosition {get;set;}
	private Vector3 referenceStart {get;set;}
	private float offsetMax {get;set;}
	private float currentOffsetSpriteLeft {get;set;}
	private float currentOffsetSpriteRight {get;set;}
	
	void Start () {
		if(spriteLeft == null){
			Debug.LogError(this + " Missing prefab reference spriteLeft");
			Destroy(this.gameObject);
		}else if(spriteRight == null){
			Debug.LogError(this + " Missing prefab reference spriteRight");
			Destroy(this.gameObject);
		}else{
			referencePosition = this.transform.position;
			Bounds bounds = spriteLeft.GetUntrimmedBounds();
			// Extents are half the width, so the track is two widths long. For a sprite 10 units
			// wide: extents 5, offsetMax 20, left sprite at offset 10, right sprite at 0.
			offsetMax = 4f*bounds.extents.x;
			currentOffsetSpriteLeft = 2f*bounds.extents.x;
			currentOffsetSpriteRight = 0f;
			if(speed > 0f){
				referenceStart = referencePosition - new Vector3(currentOffsetSpriteLeft,0f,0f);
				spriteLeft.transform.position = referenceStart + new Vector3(currentOffsetSpriteLeft,0f,0f);
				spriteRight.transform.position = referenceStart + new Vector3(currentOffsetSpriteRight,0f,0f);
			}else{
				referenceStart = referencePosition + new Vector3(currentOffsetSpriteLeft,0f,0f);
				spriteLeft.transform.position = referenceStart - new Vector3(currentOffsetSpriteLeft,0f,0f);
				spriteRight.transform.position = referenceStart - new Vector3(currentOffsetSpriteRight,0f,0f);
			}
		}
	}

	float ProcessUpdateSprite(tk2dSprite sprite, float currentOffset, float deltaOffset){
		currentOffset += deltaOffset;
		// Subtracting keeps the extra distance, so an offset of 20.3 wraps to 0.3.
		if(currentOffset > offsetMax){
			currentOffset -= offsetMax;
		}
		if(speed > 0f){
			sprite.transform.position = referenceStart + new Vector3(currentOffset,0f,0f);
		}else{
			sprite.transform.position = referenceStart - new Vector3(currentOffset,0f,0f);
		}
		return currentOffset;
	}

	void Update () {
		// The direction comes from the sign of speed in ProcessUpdateSprite, so only the distance
		// is needed here.
		float delta = Time.deltaTime*Mathf.Abs(speed);
		currentOffsetSpriteLeft = ProcessUpdateSprite(spriteLeft,currentOffsetSpriteLeft,delta);
		currentOffsetSpriteRight = ProcessUpdateSprite(spriteRight,currentOffsetSpriteRight,delta);
	}
}
