// Stand-in for the widget kit's input pieces (button, slider, button sound, camera touch state, sprite
// animation): they keep what the game sets; touches are not routed to them. A click (the OnClick message
// the kit's camera sends to the touched object) calls the button's onClick delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIWidgetContainer
{
	/// <summary>The button whose click is being handled.</summary>
	public static UIButton current;

	public bool isEnabled = true;
	public GameObject tweenTarget;
	public Color defaultColor = Color.white;
	public Color hover = new Color(0.88f, 0.88f, 0.88f);
	public Color pressed = new Color(0.72f, 0.72f, 0.72f);
	public Color disabledColor = Color.grey;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void Awake()
	{
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
	}

	void OnClick()
	{
		if (isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}

/// <summary>Setting another value calls the onChange delegates.</summary>
public class UISlider : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v != mValue)
			{
				mValue = v;
				EventDelegate.Execute(onChange);
			}
		}
	}
}

public class UIPlaySound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
	}

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;
}

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject pressed;
		public GameObject dragged;
	}

	/// <summary>The touch being handled; null outside touch events.</summary>
	public static MouseOrTouch currentTouch;
}

public class UISpriteAnimation : MonoBehaviour
{
	public bool isPlaying
	{
		get { return enabled; }
	}

	/// <summary>Starts the animation again from its first frame (no frames without art).</summary>
	public void Reset()
	{
	}
}
