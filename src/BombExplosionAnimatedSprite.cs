/*
 * Plays an explosion sprite when the parent bomb explodes, then hides it again and reports through
 * BombExplodeSfxEnd that the effect has finished.
 */
using UnityEngine;

public class BombExplosionAnimatedSprite : MonoBehaviour {

    public tk2dAnimatedSprite animSprite
    {
        get;
        set;
    }

	public void Start()
	{
        animSprite = GetComponent<tk2dAnimatedSprite>();
        // Hidden until the parent's explosion event.
        renderer.enabled = false;
        GameEventManager.OnBombExplode += OnBombExplode;
	}

	private void OnDestroy()
	{
        GameEventManager.OnBombExplode -= OnBombExplode;
	}

	private void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
	{
	    // nop
	}

    private void OnBombExplode(GameObject go)
    {
        if (go == this.transform.parent.gameObject)
        {            
            renderer.enabled = true;
            animSprite.Play();
            // Registered on every explosion, so the completion callback is in place for this play.
            animSprite.animationCompleteDelegate = AnimCompleteDelegate;
        }
    }

    public void AnimCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        // Hides the sprite and tells listeners the explosion effect for the parent bomb is over.
        renderer.enabled = false;
        GameEventManager.BombExplodeSfxEnd(this.transform.parent.gameObject);
    }
}
