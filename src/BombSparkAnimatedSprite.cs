/*
 * Stops and hides the bomb's spark sprite when its parent bomb explodes.
 */
using UnityEngine;

public class BombSparkAnimatedSprite : MonoBehaviour {

    public tk2dAnimatedSprite animSprite
    {
        get;
        set;
    }

	public void Start()
	{
        animSprite = GetComponent<tk2dAnimatedSprite>();
        GameEventManager.OnBombExplode += OnBombExplode;
	}

	void OnDestroy()
	{
        GameEventManager.OnBombExplode -= OnBombExplode;
	}

    void OnBombExplode(GameObject go)
    {
        if (go == this.transform.parent.gameObject)
        {
            animSprite.Stop();
            renderer.enabled = false;
        }
    }
}
