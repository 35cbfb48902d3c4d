/*
 * A quick-time tap target. SetParams places an animated sprite at a screen point and scales it to
 * a detection circle. ProcessTap completes the event when a tap lands within that radius, after
 * which the "active" animation plays and the sprite is hidden when the animation ends.
 */
using UnityEngine;

public class QTEEventTap : QTEEvent
{
	public float detectionRadiusMeter = 0.25f;
	public float spriteDetectionRadiusPixel = 130.0f;
	
	Vector3 position									{ get; set; }
	float radius										{ get; set; }
	
	public tk2dSpriteAnimator spriteAnimator			{ get; set; }
	
	/// <summary>
	/// Static, so the clip speed change below happens once, for the first tap target set up, not
	/// once per instance.
	/// </summary>
	static bool fpsChanged = false;
	
	public override void Awake()
	{
		base.Awake();
		
		transform.parent = cameraUI.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}
	
	public override void Reset()
	{
		base.Reset();
	}
	
	public void SetParams(Vector3 position_) 
	{
		position = position_;
		radius = CoordinateManager.ConvertMeterToPixel(detectionRadiusMeter);
		
		transform.position = cameraUI.ScreenToWorldPoint(
			new Vector3 (position.x, position.y, cameraUI.nearClipPlane + 1.0f)
			);
		
		spriteAnimator = GetComponent<tk2dSpriteAnimator>();
		
		float finalSpriteScale = CoordinateManager.GetScaleForAsset(detectionRadiusMeter, spriteDetectionRadiusPixel);
		
		spriteAnimator.Sprite.scale = new Vector3(finalSpriteScale, finalSpriteScale, finalSpriteScale);
		
		if (!fpsChanged)
		{
			fpsChanged = true;
			tk2dSpriteAnimation anim = spriteAnimator.Library;
			tk2dSpriteAnimationClip clip = anim.clips[0];
			// This edits the library's first clip itself. Example: with a timeScale of 0.5, a 30
			// fps clip becomes 60 fps.
			clip.fps = clip.fps / Time.timeScale;
		}
	}
	
	public override bool ProcessTap(Vector3 tapLocation)
	{
		bool hit = false;
		// The distance test is in screen pixels and includes the edge of the circle.
		if ((tapLocation - position).magnitude <= radius) {
			hit = true;
			OnComplete();
		}
		return hit;
	}
	
	public override void OnComplete ()
	{	
		base.OnComplete();
		spriteAnimator.Play("active");
		spriteAnimator.AnimationCompleted = AnimCompleteDelegate;

		SoundManager.TriggerSound(SoundManager.SoundEvent.QTESuccessTap);
	}
	
	void AnimCompleteDelegate (tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		OnEnd();
	}
	
	private void OnEnd ()
	{
		this.renderer.enabled = false;
	}
}
