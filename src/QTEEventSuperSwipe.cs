/*
 * A quick-time target that must be swiped through a set number of times. SetParams places the
 * circle and its counter relative to the UI camera. ProcessSwipe feeds recent touch points to
 * ProcessTap, and each entry into the circle lowers the count shown by Number2DSprite. At zero,
 * OnComplete swaps the target sprite for a success animation that hides itself when it ends.
 * Releasing the scoring touch clears the touched flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class QTEEventSuperSwipe : QTEEvent
{
	public tk2dSprite targetSprite;
	public tk2dSpriteAnimator successAnimator;
	
	public float numberYOffetMeter = 1.0f;
	public float punchEffectTime = 0.1f;
	public float scaleTo = 1.5f;
	public float detectionRadiusMeter = 0.5f;
	public float spriteDetectionRadiusPixel = 70.0f;
	
	Vector3 position									{ get; set; }
	float radius										{ get; set; }
	
	int swipeNeeded_ = 0;
	/// <summary>
	/// The setter forwards to the on-screen number only when the value changes, so assigning the
	/// same count again does not redraw it.
	/// </summary>
	int swipeNeeded {
		get {
			return swipeNeeded_;
		}
		set {
			if (swipeNeeded_ != value)
			{
				swipeNeeded_ = value;
				SetNumber (swipeNeeded_);
			}
		}
	}
	
	bool originHit										{ get; set; }
	bool destinationHit									{ get; set; }
	float bufferDistance								{ get; set; }
	
	Number2DSprite numberComponent						{ get; set; }
	
	bool touched 										{ get; set; }
	int touchId											{ get; set; }
	
	public override void Awake()
	{
		base.Awake();
		
		// Parented to the UI camera with a zeroed local transform; SetParams later sets the world
		// position.
		transform.parent = cameraUI.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		
		numberComponent = GetComponentInChildren<Number2DSprite>();
	}
	
	public override void Reset()
	{
		base.Reset();
		
		originHit = false;
		destinationHit = false;
		
		touched = false;
		touchId = -1;
	}
	
	void Start () {
		GameEventManager.OnTouchReleased += OnTouchReleased;
	}
	
	void OnDestroy () {
		GameEventManager.OnTouchReleased -= OnTouchReleased;
	}
	
	public void SetParams(Vector3 position_, int swipeCount) 
	{
		position = position_;
		// The radius is kept in pixels to match the screen-space points that ProcessTap compares
		// against position.
		radius = CoordinateManager.ConvertMeterToPixel(detectionRadiusMeter);
		swipeNeeded = swipeCount;
		transform.position = ConvertUiToWorldPosition(position);
		// The counter sits numberYOffetMeter above the target, converted to pixels in screen space
		// before moving into world space.
		numberComponent.transform.position = ConvertUiToWorldPosition(new Vector3(position.x, position.y + CoordinateManager.ConvertMeterToPixel(numberYOffetMeter), position.z));
		
		// The target and the success sprite get the same scale, so both match the detection
		// circle's size.
		float finalSpriteScale = CoordinateManager.GetScaleForAsset(detectionRadiusMeter, spriteDetectionRadiusPixel);
		targetSprite.scale = new Vector3(finalSpriteScale, finalSpriteScale, finalSpriteScale);
		successAnimator.Sprite.scale = new Vector3(finalSpriteScale, finalSpriteScale, finalSpriteScale);
	}
	
	public override bool ProcessSwipe(bool touchEnded, TouchInput arTouch)
	{
		// result is never changed, so ProcessSwipe always reports false and QTESequence goes on
		// to offer the same swipe to later events.
		bool result = false;
		List<Vector3> touchLocations;
		if(GameController.GetLastInputPoints(arTouch, Tweakables.superMoveMaxDistanceTouchCheckThreshold, out touchLocations)) {
			foreach(Vector3 touchLocation in touchLocations) {
				if (ProcessTap(touchLocation)) {
					// Remembers the touch that last scored, so OnTouchReleased re-arms only for
					// that finger.
					touchId = arTouch.id;
				}
			}
		}
		return result;
	}
	
	public override bool ProcessTap (Vector3 tapLocation)
	{
		bool tapHit;
		tapHit = CheckPoint(tapLocation, position, radius);
		
		// A swipe counts only on entering the circle: while still inside nothing happens, and
		// leaving or lifting the finger re-arms it, so one long drag that passes back and forth
		// scores on each pass.
		if (this.touched) {
			if (!tapHit) {
				this.touched = false;
			}
		} else if (tapHit){
			this.touched = true;
			swipeNeeded = swipeNeeded - 1;
			OnSwipeSuccess();
			
			// Only the step that reaches exactly zero completes the event. After that, QTESequence
			// skips it because it is completed.
			if (swipeNeeded == 0) {
				OnComplete ();
			}
		}
		
		return this.touched;
	}
	
	private void OnSwipeSuccess () {
		targetSprite.transform.localScale = Vector3.one;
		
		PunchScale(targetSprite.gameObject, scaleTo, punchEffectTime);

		SoundManager.TriggerSound(SoundManager.SoundEvent.QTESuccessSuperSwipe);

	}
	
	public override void OnComplete ()
	{
		base.OnComplete();
		
		targetSprite.renderer.enabled = false;
		
		successAnimator.renderer.enabled = true;
		successAnimator.Play();
		// Hooks OnEnd to the end of the success animation so the sprite is hidden once it
		// finishes.
		successAnimator.AnimationCompleted = AnimCompleteDelegate;
		numberComponent.Hide();
	}
	
	void AnimCompleteDelegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		OnEnd();
	}
	
	private void OnEnd ()
	{
		successAnimator.renderer.enabled = false;
	}
	
	/// <summary>
	/// touchId is -1 after Reset, so no release matches until a swipe has scored.
	/// </summary>
	void OnTouchReleased(int id) {
		if (touchId == id) {
			touched = false;
		}
	}
	
	private void SetNumber (int number) {
		numberComponent.SetNumber(number);
	}
}
