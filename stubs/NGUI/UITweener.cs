// Stand-in for the widget kit's tweens: each moves one value of its object (position, scale, rotation,
// alpha, colour) from `from` to `to` over `duration` in the frame loop, then calls its onFinished delegates.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut,
		ElasticIn,
	}

	public enum Style
	{
		Once,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor;
	float mDirection = 1f;

	/// <summary>Gets or adds the tween on the object and starts it from the beginning, playing once.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
		{
			tween = go.AddComponent<T>();
		}
		tween.duration = duration;
		tween.style = Style.Once;
		tween.mFactor = 0f;
		tween.mDirection = 1f;
		tween.enabled = true;
		return tween;
	}

	/// <summary>A tween of no duration sets its end value at once (it still finishes on the next frame).</summary>
	protected void SampleIfInstant()
	{
		// NGUI's own Begin samples a zero-length tween at its end and disables it at once, instead
		// of leaving it to finish in Update.
		if (duration <= 0f)
		{
			OnUpdate(1f);
		}
	}

	protected void Update()
	{
		mFactor += (duration > 0f) ? mDirection * NGUITools.deltaTime / duration : 1f;
		if (style == Style.PingPong && mFactor > 1f)
		{
			mFactor = 2f - mFactor;
			mDirection = -1f;
		}
		else if (style == Style.PingPong && mFactor < 0f)
		{
			mFactor = -mFactor;
			mDirection = 1f;
		}

		if (style == Style.Once && mFactor >= 1f)
		{
			mFactor = 1f;
			OnUpdate(1f);
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
		else
		{
			OnUpdate(Ease(Mathf.Clamp01(mFactor)));
		}
	}

	float Ease(float t)
	{
		// EaseIn, EaseOut and EaseInOut are quadratic curves here, while NGUI's use sine curves,
		// such as 1 - sin(π/2 · (1 - t)) for EaseIn.
		switch (method)
		{
		case Method.EaseIn:
			return t * t;
		case Method.EaseOut:
			return 1f - (1f - t) * (1f - t);
		case Method.EaseInOut:
			return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		case Method.BounceIn:
			return 1f - Bounce(1f - t);
		case Method.BounceOut:
			return Bounce(t);
		case Method.ElasticIn:
			return (t <= 0f || t >= 1f) ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
		}
		return t;
	}

	/// <summary>Rises from 0 to 1 with three shrinking rebounds.</summary>
	static float Bounce(float t)
	{
		if (t < 1f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}

	/// <summary>Sets the value of the object at the given point (0 = from, 1 = to) of the tween.</summary>
	protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tween = UITweener.Begin<TweenPosition>(go, duration);
		tween.from = go.transform.localPosition;
		tween.to = pos;
		tween.SampleIfInstant();
		return tween;
	}

	protected override void OnUpdate(float factor)
	{
		transform.localPosition = from + (to - from) * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = UITweener.Begin<TweenScale>(go, duration);
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.SampleIfInstant();
		return tween;
	}

	protected override void OnUpdate(float factor)
	{
		transform.localScale = from + (to - from) * factor;
	}
}

/// <summary>Turns through the Euler angles from `from` to `to`.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation tween = UITweener.Begin<TweenRotation>(go, duration);
		tween.from = go.transform.localRotation.eulerAngles;
		tween.to = rot.eulerAngles;
		tween.SampleIfInstant();
		return tween;
	}

	protected override void OnUpdate(float factor)
	{
		transform.localRotation = Quaternion.Euler(from + (to - from) * factor);
	}
}

/// <summary>Fades the widget of the object, or its panel.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
			{
				return widget.alpha;
			}
			UIPanel panel = GetComponent<UIPanel>();
			return panel != null ? panel.alpha : 1f;
		}
		set
		{
			UIWidget widget = GetComponent<UIWidget>();
			UIPanel panel = GetComponent<UIPanel>();
			if (widget != null)
			{
				widget.alpha = value;
			}
			else if (panel != null)
			{
				panel.alpha = value;
			}
		}
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha tween = UITweener.Begin<TweenAlpha>(go, duration);
		tween.from = tween.value;
		tween.to = alpha;
		tween.SampleIfInstant();
		return tween;
	}

	protected override void OnUpdate(float factor)
	{
		value = from + (to - from) * factor;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor tween = UITweener.Begin<TweenColor>(go, duration);
		UIWidget widget = go.GetComponent<UIWidget>();
		tween.from = widget != null ? widget.color : Color.white;
		tween.to = color;
		tween.SampleIfInstant();
		return tween;
	}

	protected override void OnUpdate(float factor)
	{
		// Only a widget takes the colour here, while NGUI's TweenColor also tints a renderer's
		// material or a light.
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.color = from + (to - from) * factor;
		}
	}
}
