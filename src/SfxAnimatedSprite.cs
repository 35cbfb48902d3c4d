using UnityEngine;

/// <summary>
/// Base of the effect sprites loaded under a pawn (or a projectile): an animated 2D sprite that
/// stays hidden until PlayAnim shows it with a clip, and hides again when a clip ends.
/// </summary>
public class SfxAnimatedSprite : MonoBehaviour
{
	// The pawn this effect is loaded under; null when the parent is not a pawn (a projectile).
	public Pawn pawn { get; set; }
	public tk2dSpriteAnimator animSprite { get; set; }
	// Read by PlayAnim: the sprite is flipped on x to face the other way.
	public bool mirrorOrientation { get; set; }
	// While shown, a static sprite is held at worldPosition instead of following its parent.
	public bool staticPosition { get; set; }
	public Vector3 worldPosition { get; set; }

	public virtual void Start()
	{
		if (transform.parent)
		{
			pawn = transform.parent.GetComponent<Pawn>();
		}
		animSprite = GetComponent<tk2dSpriteAnimator>();
		if (animSprite)
		{
			animSprite.AnimationCompleted = AnimCompleteDelegate;
		}
	}

	public virtual void Update()
	{
		if (staticPosition && renderer.enabled)
		{
			transform.position = worldPosition;
		}
	}

	public virtual void PlayAnim(string animName)
	{
		Vector3 scale = transform.localScale;
		scale.x = mirrorOrientation ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		transform.localScale = scale;

		renderer.enabled = true;
		animSprite.Play(animName);
	}

	public virtual void StopAnim()
	{
		animSprite.Stop();
		renderer.enabled = false;
	}

	/// <summary>
	/// The effects play once: the sprite hides when its clip is over.
	/// </summary>
	public virtual void AnimCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
	{
		StopAnim();
	}
}
