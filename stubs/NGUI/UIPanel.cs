// Stand-in for the widget kit's panel, scroll view, spring mover and anchor: they keep what the game sets;
// SpringPanel really moves its panel to the target in the frame loop.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public float alpha = 1f;
	public Vector4 baseClipRegion;
	public Vector2 clipSoftness;
	public Vector2 clipOffset;

	/// <summary>The clip rectangle (centre x, y, width, height) moved by the clip offset.</summary>
	public Vector4 finalClipRegion
	{
		get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
	}

	public void SetDirty()
	{
	}
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragFinished();

	public OnDragFinished onDragStarted;
	public OnDragFinished onDragFinished;
	public OnDragFinished onDragProgress;
	public bool restrictWithinPanel = true;
	public float momentumAmount = 35f;
	public bool isDragging;
	Vector3 mMomentum;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public void ResetMomentum()
	{
		mMomentum = Vector3.zero;
	}

	public float GetMomentumMagnitude()
	{
		return mMomentum.magnitude;
	}

	public bool IsBeingDragged()
	{
		return isDragging;
	}
}

/// <summary>Moves a panel's local position to a target, faster with a higher strength; the clip offset follows so the content stays put on screen.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target;
	public float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * NGUITools.deltaTime));
		bool arrived = (after - target).sqrMagnitude < 0.0001f;
		if (arrived)
		{
			after = target;
		}
		transform.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
		}
		if (arrived)
		{
			enabled = false;
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}
}

public class UIAnchor : MonoBehaviour
{
}
