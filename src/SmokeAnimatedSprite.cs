using UnityEngine;

/// <summary>
/// Smoke puff played at the event's locator when the pawn's animation raises the "Smoke" SFX
/// event.
/// </summary>
public class SmokeAnimatedSprite : SfxAnimatedSprite
{
	public static string sfxTriggerName = "Smoke";

	public override void Start()
	{
		base.Start();

		transform.localPosition = Vector3.zero;

		StopAnim();

		GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
	}

	void OnDestroy()
	{
		GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
	}

	void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
	{
		if (gameObject == transform.parent.gameObject && aei.triggerName.Equals(sfxTriggerName))
		{
			transform.position = Helper.FindPawnSfxPosition(pawn, aei.locatorName);
			mirrorOrientation = pawn.shouldFlipFacingDirection;
			PlayAnim("smoke");
		}
	}
}
