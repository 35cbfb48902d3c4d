/*
 * Plays a ground-impact effect when the parent's animation raises the "ImpactGround" sfx trigger.
 * Instances with isGroundGround set are rotated to lie flat, use the second animation and are
 * placed at a locator found directly in the pawn hierarchy; others are placed through the helper's
 * sfx position lookup. Start resets the local position, hides the sprite and subscribes, and
 * OnDestroy unsubscribes.
 */
using UnityEngine;
using System;

public class ImpactGroundAnimatedSprite : SfxAnimatedSprite
{
    public static string sfxTriggerName = "ImpactGround";
    public bool isGroundGround = false;

    public enum AnimType
    {
        ImpactGround,
        ImpactGroundGround,
        None
    }

    /// <summary>
    /// Order must match AnimType; None maps to an empty name.
    /// </summary>
    private static string[] animNames = new string[] { "impactground", "impactgroundground", string.Empty };

    public AnimType currentAnim { get; set; }

    public override void Start()
    {
        base.Start();
        transform.localPosition = new Vector3(0, 0, 0);

        if (isGroundGround)
        {
            // A 90-degree turn about the x axis lays the sprite flat on the ground plane.
            transform.rotation = Quaternion.AngleAxis(90.0f, Vector3.right);
        }

        StopAnim();

        GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
    }

    void OnDestroy()
    {
        GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
    }

    void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
    {
        // Events from other objects or with other trigger names are ignored.
        if (gameObject == transform.parent.gameObject && aei.triggerName.Equals(sfxTriggerName))
        {
            if (isGroundGround)
            {
                Transform childLocator = Helper.FindTransform(pawn.transform, aei.locatorName);
                if (childLocator)
                {
                    transform.position = childLocator.position;
                } else
                {
                    // A missing locator puts the effect at the world origin.
                    transform.position = new Vector3(0, 0, 0);
                }                
                PlayAnim(AnimType.ImpactGroundGround);
            }
            else
            {
                transform.position = Helper.FindPawnSfxPosition(pawn, aei.locatorName);
                PlayAnim(AnimType.ImpactGround);
            }            
        }
    }
    

    public void PlayAnim(AnimType animType)
    {
        PlayAnim(animNames[(int)animType]);
        currentAnim = animType;
    }

    public override void StopAnim()
    {
        base.StopAnim();
        currentAnim = AnimType.None;
    }
}
