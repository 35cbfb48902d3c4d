using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One numbered drag of a drag QTE: the same touch must reach the start circle, where the event
/// shows its number, and then the target circle that all the drags of the sequence share.
/// </summary>
public class QTEEventDrag : QTEEvent
{
	public float punchEffectTime = 0.2f;
	public float scaleTo = 1.5f;
	public float detectionRadiusMeter = 0.5f;
	
	public Vector3 origin								{ get; set; }
	public Vector3 destination							{ get; set; }
	float radius										{ get; set; }
	bool originHit										{ get; set; }
	int currentTouchId									{ get; set; }
	
	Number2DSprite numberComponent						{ get; set; }
	
	public override void Awake()
	{
		base.Awake();
		
		transform.parent = cameraUI.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		
		numberComponent = GetComponentInChildren<Number2DSprite>();
	}
	
	public override void Reset()
	{
		base.Reset();
		
		originHit = false;
		currentTouchId = -1;
	}
	
	void Start()
	{
		GameEventManager.OnTouchReleased += OnTouchReleased;
	}
	
	void OnDestroy()
	{
		GameEventManager.OnTouchReleased -= OnTouchReleased;
	}
	
	public void SetParams(Vector3 origin_, Vector3 destination_, int ordinalOrder)
	{
		origin = origin_;
		destination = destination_;
		
		radius = CoordinateManager.ConvertMeterToPixel(detectionRadiusMeter);
		transform.position = ConvertUiToWorldPosition(origin);
		
		if (numberComponent)
		{
			numberComponent.SetNumber(ordinalOrder);
		}
	}
	
	public override bool ProcessSwipe(bool touchEnded, TouchInput arTouch)
	{
		// Once the start circle is reached the drag is locked to that touch id.
		if (currentTouchId < 0 || currentTouchId == arTouch.id)
		{
			List<Vector3> touchLocations;
			if (GameController.GetLastInputPoints(arTouch, Tweakables.superMoveMaxDistanceTouchCheckThreshold, out touchLocations))
			{
				foreach (Vector3 touchLocation in touchLocations)
				{
					if (!originHit)
					{
						originHit = CheckPoint(touchLocation, origin, radius);
						if (originHit)
						{
							currentTouchId = arTouch.id;
						}
					}
					else if (CheckPoint(touchLocation, destination, radius))
					{
						OnComplete();
						break;
					}
				}
			}
		}
		return completed;
	}
	
	/// <summary>
	/// Lifting the locked finger before the target drops the drag, which must start again.
	/// </summary>
	void OnTouchReleased(int id)
	{
		if (currentTouchId == id && !completed)
		{
			currentTouchId = -1;
			originHit = false;
		}
	}
	
	public override void OnComplete()
	{
		base.OnComplete();
		
		if (numberComponent)
		{
			numberComponent.Hide();
		}
		PunchScale(gameObject, scaleTo, punchEffectTime);
		StartCoroutine(DelayEnd(punchEffectTime));
		
		SoundManager.TriggerSound(SoundManager.SoundEvent.QTESuccessDrag);
	}
	
	IEnumerator DelayEnd(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		renderer.enabled = false;
	}
}
