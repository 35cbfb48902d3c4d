/*
 * Plays the story score title intro. Init stores the panel to notify, records the title's placed
 * position, hides both kunai, moves the title to the origin and prepares the child shurikens with
 * alternating spin directions. Begin launches them and starts a one-second timer; when it runs
 * out, Update calls OnEnd, which notifies the panel and tweens the title back to its placed
 * position over 0.5 seconds.
 */
using UnityEngine;

public class StoryScoreTitle : MonoBehaviour
{
	public UISprite rightKunai;
	public UISprite leftKunai;
	public GameObject shurikens;

	private SOLRALIOVictoryScreenScorePanel manager;
	private EStoryScoreTitleState currentState = EStoryScoreTitleState.none;
	private Vector3 titleDestination;

	private Vector3 titleStart = new Vector3(0.0f, 0.0f, 0.0f);
	private float turningShurikensDuration = 1.0f;
	private float phasesTimer = -1.0f;

	private enum EStoryScoreTitleState
	{
		none,
		shurikens,
		ended
	}

	public void Init(SOLRALIOVictoryScreenScorePanel _manager)
	{
		manager = _manager;
		titleDestination = transform.localPosition;
		NGUITools.SetActive(rightKunai.gameObject, false);
		NGUITools.SetActive(leftKunai.gameObject, false);
		transform.localPosition = titleStart;

		bool isClockwise = true;
		RotatingShuriken[] rotatingShurikens = shurikens.GetComponentsInChildren<RotatingShuriken>();
		foreach(RotatingShuriken rotatingShuriken in rotatingShurikens)
		{
			rotatingShuriken.Init(isClockwise);
			// Directions alternate in the order GetComponentsInChildren returns the shurikens, so
			// neighbouring ones in that order spin opposite ways.
			isClockwise = !isClockwise;
		}
	}

	public void Begin()
	{
		LaunchShurikens();
	}

	private void LaunchShurikens()
	{
		phasesTimer = turningShurikensDuration;
		currentState = EStoryScoreTitleState.shurikens;
		RotatingShuriken[] rotatingShurikens = shurikens.GetComponentsInChildren<RotatingShuriken>();
		foreach(RotatingShuriken rotatingShuriken in rotatingShurikens)
		{
			rotatingShuriken.Launch();
		}
	}

	private void OnEnd()
	{
		// The panel is told as the title starts moving, not when it arrives.
		manager.OnTitleReadyToGo();
		UITweener tweener = TweenPosition.Begin(gameObject, 0.5f, titleDestination);
		tweener.method = UITweener.Method.EaseIn;
	}

	void Update()
	{
		// A negative timer means no phase is pending; when it expires, the switch picks the next
		// step for the current phase, and only the shurikens phase has one.
		if(phasesTimer >= 0.0f)
		{
			phasesTimer -= Time.deltaTime;
			if(phasesTimer <= 0.0f)
			{
				phasesTimer = -1.0f;
				switch(currentState)
				{
				case EStoryScoreTitleState.shurikens:
					OnEnd();
					break;
				}
			}
		}
	}
}
