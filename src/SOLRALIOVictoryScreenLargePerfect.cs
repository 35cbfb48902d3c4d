/*
 * Stays shrunk to near zero until Show pops it up with the perfect icon already at its resting
 * look; Hide shrinks it back, each in 0.1 seconds.
 */
using UnityEngine;

public class SOLRALIOVictoryScreenLargePerfect : MonoBehaviour 
{
	public SOLRALIOVictoryScreenPerfectIcon perfectIcon;
	
	void Start()
	{
		transform.localScale = Vector3.one * 0.00001f;
	}

	public void Show()
	{
		perfectIcon.Init(true, null);
		perfectIcon.SkipToEnd();
		TweenScale tween = TweenScale.Begin(gameObject, 0.1f, Vector3.one);
		tween.method = UITweener.Method.ElasticIn;
	}

	public void Hide()
	{
		TweenScale.Begin(gameObject, 0.1f, Vector3.one * 0.00001f);
	}
}
