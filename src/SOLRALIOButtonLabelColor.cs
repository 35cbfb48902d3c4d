/*
 * Colours a button's label from the button's press, hover and enabled state. Start sets the
 * gradient, a black shadow and the first enabled state. Update polls UIButton.isEnabled each
 * frame, and the NGUI input callbacks set isHover and isPressed. UpdateColors turns these into a
 * white gradient when normal, flat red when pressed or, when disabled, whichever look
 * disabledBehaviour selects.
 */
using UnityEngine;

public class SOLRALIOButtonLabelColor : UIWidgetContainer
{
	public			enum EDisabledBehaviour
	{
		Disabled,
		Pressed,
		Active,
	};

	public			UIButton		buttonScript;
	public			UILabel			target;
	public			EDisabledBehaviour disabledBehaviour = EDisabledBehaviour.Disabled;

	/// <summary>
	/// Starts true so a press with no earlier hover event still shows the pressed colour.
	/// </summary>
	private			bool			isHover = true;
	private			bool			isCurrentlyEnabled = false;
	private			bool			isPressed = false;

	private Color	normalColor = Color.white;
	private Color	pressedColor = new Color(0.847F, 0.098F, 0.169F);
	private Color	disabledColor = Color.grey;

	/// <summary>
	/// Shared static colours; lightGreenColor is also the normal text colour of the Turtles Lair
	/// pop-up.
	/// </summary>
	public static Color gradientTopColor = new Color(0.580F, 0.761F, 0.204F, 1F);
	public static Color gradientBottomColor = new Color(0.365F, 0.424F, 0.102F, 1F);
	public static Color lightGreenColor = new Color(0.658823529F, 1F, 0F, 1F);

	// Use this for initialization
	void Start ()
	{
		target.applyGradient = true;
		target.gradientTop = gradientTopColor;
		target.gradientBottom = gradientBottomColor;
		target.effectStyle = UILabel.Effect.Shadow;
		target.effectColor = Color.black;
		target.effectDistance = Vector2.one * 2.0F;
		isCurrentlyEnabled = buttonScript.isEnabled;
		UpdateColors();
	}

	void Update()
	{
		if (enabled)
		{
			if (isCurrentlyEnabled != buttonScript.isEnabled)
			{
				isCurrentlyEnabled = buttonScript.isEnabled;
				UpdateColors();
			}
		}
	}

	protected virtual void OnPress(bool _isPressed)
	{
		if (enabled)
		{
			// A press forces hover on, while a release leaves hover as it was.
			isHover = (_isPressed ? true : isHover);
			isPressed = _isPressed;
			UpdateColors();
		}
	}

	protected virtual void OnHover (bool isOver)
	{
		if (enabled)
		{
			isHover = isOver;
			UpdateColors();
		}
	}

	protected virtual void OnDragOver()
	{
		if (enabled)
		{
			isHover = true;
			UpdateColors();
		}
	}

	protected virtual void OnDragOut()
	{
		if (enabled)
		{
			isHover = false;
			UpdateColors();
		}
	}

	void UpdateColors()
	{
		if(isCurrentlyEnabled)
		{
			// The pressed look needs both pressed and hovering, so dragging off a held button
			// brings back the normal look.
			if(isPressed && isHover)
			{
				target.applyGradient = false;
				target.color = pressedColor;
			}
			else
			{
				target.applyGradient = true;
				target.color = normalColor;
			}
		}
		else
		{
			// A disabled button uses the look set by disabledBehaviour; Active makes it look like
			// an enabled one.
			switch(disabledBehaviour)
			{
			case EDisabledBehaviour.Disabled:
				target.applyGradient = false;
				target.color = disabledColor;
				break;
			case EDisabledBehaviour.Active:
				target.applyGradient = true;
				target.color = normalColor;
				break;
			case EDisabledBehaviour.Pressed:
				target.applyGradient = false;
				target.color = pressedColor;
				break;
			};
		}
		// Marks the label as changed so the new colour is redrawn.
		target.MarkAsChanged();
	}
}
