/*
 * Applies one of a fixed set of looks to the UILabel on the same object, covering gradient,
 * effect, color and alpha. The chosen format is serialized but hidden in the inspector, so it is
 * set through SetFormat, which reapplies it at once. Start also reapplies it, and with
 * ExecuteInEditMode that happens in the editor too.
 */
using UnityEngine;
 
/// <summary>
/// Custom formats to generically apply similar effects and colors to a label
/// </summary>
[ExecuteInEditMode]
public class SOLRALIOLabelFormat : MonoBehaviour
{
	public enum SpecialSOLRALIOFormat
	{
		None,
		GradientWithShadow,
		GradientWithOutline,
		ClearGreenWithShadow,
		StandardBlack,
		EvanscentBlack,
	}

	/// <summary>
	/// None leaves the label untouched, because the switch has no case for it.
	/// </summary>
	[SerializeField, HideInInspector]
	private SpecialSOLRALIOFormat myFormat = SpecialSOLRALIOFormat.None;
	
	void Start()
	{
		UpdateFormat();
	}

	public void SetFormat(SpecialSOLRALIOFormat format)
	{
		myFormat = format;
		UpdateFormat();
	}
	
	public void UpdateFormat()
	{
		UILabel label = this.gameObject.GetComponent<UILabel>();
	
		// Without a UILabel on the object the call does nothing.
		if(label != null)
		{
			// Formatting Options
			switch(myFormat)
			{
			case SpecialSOLRALIOFormat.GradientWithShadow:
				{
					// Gradient
					float cachedAlpha = label.alpha;
					// Assigning color also replaces alpha, so the earlier alpha is cached and put
					// back and only the RGB becomes white.
					label.color = Color.white;
					label.alpha = cachedAlpha;
					label.applyGradient = true;
	
					label.gradientTop = SOLRALIOButtonLabelColor.gradientTopColor;
					label.gradientBottom = SOLRALIOButtonLabelColor.gradientBottomColor;	
	
					// Shadow
					label.effectStyle = UILabel.Effect.Shadow;
					label.effectColor = Color.black;
					label.effectDistance = Vector2.one*2f;
				}
				break;
			case SpecialSOLRALIOFormat.GradientWithOutline:
				{
					// Gradient
					float cachedAlpha = label.alpha;
					label.color = Color.white;
					label.alpha = cachedAlpha;
					label.applyGradient = true;
	
					label.gradientTop = SOLRALIOButtonLabelColor.gradientTopColor;
					label.gradientBottom = SOLRALIOButtonLabelColor.gradientBottomColor;	
	
					// Outline
					label.effectStyle = UILabel.Effect.Outline;
					label.effectColor = Color.black;
					label.effectDistance = Vector2.one*2f;
				}
				break;
			case SpecialSOLRALIOFormat.ClearGreenWithShadow:
				{
					// No gradient
					label.applyGradient = false;

					// Color
					float cachedAlpha = label.alpha;
					// Same alpha preservation as above. StandardBlack and EvanscentBlack differ:
					// they force alpha to 1 and 0.7.
					label.color = SOLRALIOButtonLabelColor.lightGreenColor;
					label.alpha = cachedAlpha;

					
					// Shadow
					label.effectStyle = UILabel.Effect.Shadow;
					label.effectColor = Color.black;
					label.effectDistance = Vector2.one*2f;
				}
				break;
			case SpecialSOLRALIOFormat.StandardBlack:
				{
					// No gradient
					label.applyGradient = false;

					// Color
					label.color = Color.black;
					// Alpha is set outright here, so any earlier fade on the label is overwritten.
					label.alpha = 1f;
					
					// No effect
					label.effectStyle = UILabel.Effect.None;
				}
				break;
			case SpecialSOLRALIOFormat.EvanscentBlack:
				{
					// No gradient
					label.applyGradient = false;

					// Color
					label.color = Color.black;
					label.alpha = 0.7f;
					
					// No effect
					label.effectStyle = UILabel.Effect.None;
				}
				break;
			}
		}
	}
}
