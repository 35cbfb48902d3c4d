/*
 * Scales every animation state's speed on this object by the ratio from team combo motion events.
 * Original speeds go into animSpeedBackup, and each new ratio first restores them, so ratios never
 * compound.
 */
using UnityEngine;
using System.Collections.Generic;

public class VariableAnimationSpeed : MonoBehaviour 
{

	public Dictionary<AnimationState, float> animSpeedBackup {get; set;}
	public Animation animationComponent {get; set;}
	void Start()
	{
		animationComponent = (Animation)gameObject.GetComponent( "Animation");
		animSpeedBackup = new Dictionary<AnimationState, float>();

		GameEventManager.OnTeamComboVariableMotionChange += OnTeamComboVariableMotionChange;
	}
	
	void OnDestroy()
	{
		GameEventManager.OnTeamComboVariableMotionChange -= OnTeamComboVariableMotionChange;
	}

    private void OnTeamComboVariableMotionChange(float speedRatio)
    {
        SetAnimationSpeed(speedRatio);
    }

	public void SetAnimationSpeed(float multiplier)
	{
        // Restoring clears the backup, so Add below meets no existing keys and the new ratio
        // applies to the original speeds. Example: speed 1 with ratio 0.5, then ratio 2, gives 2,
        // not 1.
        if(animSpeedBackup.Count > 0)
        {
            ResetAnimationToDefaultSpeed();
        }
        
        foreach (AnimationState animState in animationComponent.animation)
		{
            animSpeedBackup.Add(animState, animState.speed);
			animState.speed = animState.speed * multiplier;
		}
	}

    public void ResetAnimationToDefaultSpeed()
    {
        foreach (AnimationState animState in animSpeedBackup.Keys)
        {
			float defaultSpeed;
            if (animSpeedBackup.TryGetValue(animState, out defaultSpeed))
            {
				animState.speed = defaultSpeed;
			}
        }
        // An empty backup means no scaling is in effect.
        animSpeedBackup.Clear();
    }
}
