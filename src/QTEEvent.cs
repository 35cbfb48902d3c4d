using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the team combo QTE events: one touch challenge shown on the team combo UI camera. It is
/// completed once, by input or forced by the sequence; positions are screen pixels.
/// </summary>
public class QTEEvent : MonoBehaviour
{
	public enum EQTEEventType
	{
		None,
		Tap,
		Swipe,
		Drag,
		SuperSwipe
	}

	public bool completed								{ get; set; }
	
	protected Camera cameraUI							{ get; set; }
	
	public virtual void Awake()
	{
		cameraUI = TeamComboManager.GetInstance().cameraUI;
		Reset();
	}
	
	public virtual void Reset()
	{
		completed = false;
	}
	
	public bool IsCompleted()
	{
		return completed;
	}
	
	/// <summary>
	/// Completes the event as if the player had done it, with its success feedback.
	/// </summary>
	public void ForceCompleteSucess()
	{
		OnComplete();
	}
	
	public virtual void OnComplete()
	{
		completed = true;
	}
	
	/// <summary>
	/// Returns true when this event takes the swipe, so the sequence offers it to no other event.
	/// </summary>
	public virtual bool ProcessSwipe(bool touchEnded, TouchInput arTouch)
	{
		return false;
	}
	
	public virtual bool ProcessTap(Vector3 tapLocation)
	{
		return false;
	}
	
	/// <summary>
	/// A point on the circle's edge counts as inside.
	/// </summary>
	protected bool CheckPoint(Vector3 point, Vector3 center, float radius)
	{
		return (point - center).magnitude <= radius;
	}
	
	protected Vector3 ConvertUiToWorldPosition(Vector3 uiPosition)
	{
		// Unprojected 1 unit beyond the near clip plane, so it lies in front of the UI camera.
		return cameraUI.ScreenToWorldPoint(new Vector3(uiPosition.x, uiPosition.y, cameraUI.nearClipPlane + 1.0f));
	}
	
	/// <summary>
	/// Grows the object's scale to scaleTo times at half the time, then back to where it was.
	/// </summary>
	protected void PunchScale(GameObject target, float scaleTo, float time)
	{
		StartCoroutine(Punch(target.transform, scaleTo, time));
	}
	
	IEnumerator Punch(Transform target, float scaleTo, float time)
	{
		Vector3 baseScale = target.localScale;
		float elapsed = 0f;
		while (elapsed < time)
		{
			float ratio = 1f - Mathf.Abs(2f * elapsed / time - 1f);
			target.localScale = baseScale * (1f + (scaleTo - 1f) * ratio);
			yield return null;
			elapsed += Time.deltaTime;
		}
		target.localScale = baseScale;
	}
}
