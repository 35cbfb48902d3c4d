/*
 * A quick-time arrow that must be swiped from origin to destination in one touch. SetParams
 * places, rotates and stretches the arrow sprite between the two screen points. ProcessSwipe
 * checks recent touch points against circles at both ends. Completion swaps the arrow sprite,
 * punches its scale and plays a sound. The touch that first hits the origin owns the event until
 * released, and its release clears both hits. On the QTE success event, the arrow is hidden after
 * punchEffectTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QTEEventSwipe : QTEEvent
{
	public float punchEffectTime = 0.2f;
	public float scaleTo = 1.5f;
	public float detectionRadiusMeter = 0.5f;
	public float arrowSpriteWidthPixel = 800.0f;
	
	public Vector3 origin								{ get; set; }
	public Vector3 destination							{ get; set; }
	float radius										{ get; set; }
	bool originHit										{ get; set; }
	bool destinationHit									{ get; set; }
	float bufferDistance								{ get; set; }
	int currentTouchId									{ get; set; }
	
	tk2dSprite arrowSprite								{ get; set; }
	
	public override void Awake()
	{
		base.Awake();
		
		transform.parent = cameraUI.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		
		arrowSprite = GetComponent<tk2dSprite>();
	}
	
	public override void Reset()
	{
		base.Reset();
		
		originHit = false;
		destinationHit = false;
		currentTouchId = -1;
	}
	
	void Start () {
		
		GameEventManager.OnTouchReleased += OnTouchReleased;
		GameEventManager.OnQTESucess += OnQTESucess;
	}

	void OnDestroy () {
		GameEventManager.OnTouchReleased -= OnTouchReleased;
		GameEventManager.OnQTESucess -= OnQTESucess;
	}
	
	public void SetParams(Vector3 origin_, Vector3 destination_) 
	{
		origin = origin_;
		destination = destination_;
		
		// Both endpoints use this one pixel radius.
		bufferDistance = CoordinateManager.ConvertMeterToPixel (detectionRadiusMeter);
		
		transform.position = cameraUI.ScreenToWorldPoint(
			new Vector3 (origin.x, origin.y, cameraUI.nearClipPlane + 1.0f)
			);
		
		Vector3 dirVec = destination - origin;
		
		// Vector3.Angle returns an unsigned 0 to 180 degrees, so the sign comes from dirVec.y. For
		// example, (1, -1) gives 45, which becomes -45.
		float rotationAngle = Vector3.Angle(Vector3.right, dirVec);
		
		if (dirVec.y < 0) {
			rotationAngle *= -1.0f;
		}
		
		transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, rotationAngle));
		
		float arrowLength = dirVec.magnitude;
		// Pixel length divided by the pixels in one meter gives meters. That is then turned into
		// an x scale for the sprite, keeping y and z.
		float arrowLengthMeter = arrowLength / CoordinateManager.ConvertMeterToPixel(1);
		
		
		
		float swipeArrowScale = CoordinateManager.GetScaleForAsset(arrowLengthMeter, arrowSpriteWidthPixel);
		arrowSprite.scale = new Vector3(swipeArrowScale, arrowSprite.scale.y, arrowSprite.scale.z);
		
	}
	
	public override bool ProcessSwipe(bool touchEnded, TouchInput arTouch)
	{
		bool hit = false;
		// An id of -1 means no finger has claimed the origin yet, so any touch may try.
		if(currentTouchId < 0 ||currentTouchId == arTouch.id) {
			List<Vector3> touchLocations;
			if(GameController.GetLastInputPoints(arTouch, Tweakables.superMoveMaxDistanceTouchCheckThreshold, out touchLocations)) {
				foreach(Vector3 touchLocation in touchLocations) {
					if (!originHit)
					{
						originHit = CheckPoint (touchLocation, origin, bufferDistance);
						if (originHit) {
							currentTouchId = arTouch.id;
						}
					}
					// Tested on the same point that just hit the origin as well, so a single call
					// can reach both ends if the origin point comes first.
					if (originHit && !destinationHit) {
						destinationHit = CheckPoint (touchLocation, destination, bufferDistance);
					}
					
					if (originHit && destinationHit) {
						OnComplete ();
						break;
					}
				}
			}
		}
		
		hit = originHit && destinationHit;
		return hit;
	}
	
	void OnTouchReleased(int id) {
		if (currentTouchId == id) {
			currentTouchId = -1;
			// Lifting the owning finger before reaching the destination throws away progress, so
			// the swipe must be one stroke.
			originHit = false;
			destinationHit = false;
		}
	}
	
	public override void OnComplete ()
	{
		base.OnComplete();
		string spriteName = "QTE02_Leo_arrow_02";
		int spriteId = arrowSprite.Collection.GetSpriteIdByName(spriteName);
		arrowSprite.spriteId = spriteId;
		
		PunchScale(gameObject, scaleTo, punchEffectTime);

		SoundManager.TriggerSound(SoundManager.SoundEvent.QTESuccessSwipe);
	}
	
	private void OnEnd ()
	{
		this.renderer.enabled = false;
	}
	
	void OnQTESucess () {
		// Runs on every QTE success event, not only on this event's own completion.
		StartCoroutine ("DelayEnd", punchEffectTime);
	}
	
	IEnumerator DelayEnd (float delayTime) {
		yield return new WaitForSeconds(delayTime);
		OnEnd ();
	}
}
