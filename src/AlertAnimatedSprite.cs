/*
 * Shows an alert sprite over the Hitable on the parent object while that Hitable is counterable.
 * GameEventManager's counterable set and unset events start and stop it, and projectiles start it
 * as soon as Start finishes. Start places the sprite in one of three ways: a plain local offset
 * for projectiles, the head locator for enemies that have one, or an offset rotated by the camera
 * angle for everything else. When the sprite follows a head, Update keeps it on the head while the
 * alert plays. With changeColor on, tag-action and pawn-state events tint the sprite, and every
 * PlayAnim resets the tint to colorDefault.
 */
using UnityEngine;

public class AlertAnimatedSprite : SfxAnimatedSprite {

	public enum AnimType
    {
        Alert = 0,

        None
    }

    /// <summary>
    /// Start and OnDestroy both read this flag. The handlers removed match the ones added only if
    /// the flag is not changed after Start.
    /// </summary>
    public bool changeColor = true;
    public Color colorDefault = Color.white;
    public Color colorCounterTagged = Color.yellow;
    public Color colorCounterExecute = Color.green;

    /// <summary>
    /// Indexed by (int)AnimType, so the entries must stay in enum order. None maps to the empty
    /// name.
    /// </summary>
    private static string[] animNames = new string[] {
        "alert",
        "",
    };
    /// <summary>
    /// Taken from the parent object in Start and used there with no null check, so the parent must
    /// carry a Hitable.
    /// </summary>
    private Hitable hitable
    {
        get;
        set;
    }

    /// <summary>
    /// Set only for enemies whose head locator was found. Update uses it being non-null as the
    /// signal to keep following the head.
    /// </summary>
    private Transform headBoneTransform
    {
        get;
        set;
    }

    private static string headLocName = "locFX_Head";

    public AnimType currentAnim
    {
        get;
        set;
    }

    public override void Start()
	{
		base.Start();

        hitable = gameObject.transform.parent.gameObject.GetComponent<Hitable>();

        // Leaves currentAnim at None, so nothing shows until a counterable event arrives or the
        // projectile branch below starts the alert.
        StopAnim();

        headBoneTransform = null;
        float offsetY = hitable.counterAlertHeightOffset;
        if (hitable.type == Hitable.Type.Projectile)
        {
            // Projectiles take the raw height offset, with no camera-angle rotation as
            // UpdateFromOffset applies.
            transform.localPosition = new Vector3(0.0f, offsetY, 0.0f);
        }
        else
        {
            bool isSet = false;
            if (hitable.type == Hitable.Type.Enemy)
            {
                Transform headBone = Helper.FindTransform(hitable.transform, headLocName);
                if (headBone)
                {
                    headBoneTransform = headBone;
                    UpdateOffsetFromBone(headBoneTransform);
                    isSet = true;
                }
                else
                {
                    Debug.LogWarning("Can't find bone " + headLocName + " to offset alert sprite. Using Hitable.counterAlertHeightOffset value " + hitable.counterAlertHeightOffset);
                }
            }

            if (!isSet)
            {
                // Reached by any type that is neither enemy nor projectile, and by enemies whose
                // head locator is missing.
                UpdateFromOffset(offsetY);
            }
        }

        GameEventManager.OnCounterableSet += OnCounterableSet;
        GameEventManager.OnCounterableUnset += OnCounterableUnset;
        if (changeColor)
        {
            GameEventManager.OnPawnTagActionChange += OnPawnTagActionChange;
            GameEventManager.OnPawnStateChange += OnPawnStateChange;
        }

        // A projectile is counterable from the moment it spawns, so it shows the alert without
        // waiting for OnCounterableSet.
        if (hitable.type == Hitable.Type.Projectile)
        {
            PlayAnim(AnimType.Alert);
        }
    }

    void OnDestroy()
    {
        GameEventManager.OnCounterableSet -= OnCounterableSet;
        GameEventManager.OnCounterableUnset -= OnCounterableUnset;
        if (changeColor)
        {
            GameEventManager.OnPawnTagActionChange -= OnPawnTagActionChange;
            GameEventManager.OnPawnStateChange -= OnPawnStateChange;
        }
    }

    public void OnCounterableUnset(Hitable hitable_)
    {
        if (hitable_ == hitable)
        {
            StopAnim();
        }
    }

    public void OnCounterableSet(Hitable hitable_)
    {
        if (hitable_ == hitable)
        {
            PlayAnim(AnimType.Alert);
        }
    }

    public void PlayAnim(AnimType animType)
    {
        // Clears any tagged or execute tint left over from the previous alert.
        animSprite.Sprite.color = colorDefault;
        animSprite.StopAndResetFrame();
        PlayAnim(animNames[(int)animType]);
        currentAnim = animType;
    }

    public override void StopAnim()
    {
        base.StopAnim();

        currentAnim = AnimType.None;
    }

    /// <summary>
    /// Any pawn's tag change recolors a showing alert. Counter applies the tagged tint, any other
    /// non-None input restores the default, and None leaves the current tint as it is.
    /// </summary>
    private void OnPawnTagActionChange(Hitable hitable_, Pawn.AttackInput attackInput)
    {
        if (currentAnim == AnimType.Alert)
        {
            if (attackInput == Pawn.AttackInput.Counter)
            {
                animSprite.Sprite.color = colorCounterTagged;
            }
            else if (attackInput != Pawn.AttackInput.None)
            {
                animSprite.Sprite.color = colorDefault;
            }
        }
    }

    /// <summary>
    /// Only a non-enemy pawn entering CounterGuard switches a showing alert to the execute tint.
    /// </summary>
    private void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if (currentAnim == AnimType.Alert && !pawn_.isEnemy && newState == Pawn.PawnState.CounterGuard)
        {
            animSprite.Sprite.color = colorCounterExecute;
        }
    }

    private void UpdateFromOffset(float offsetY)
    {
        Vector3 offset = new Vector3(0.0f, offsetY, 0.0f);
        // Rotates the upward offset about the X axis by the camera angle. For example, an offset
        // of 1 at 90 degrees gives (0, 0, 1).
        Vector3 offsetCameraAngle = Quaternion.AngleAxis(Tweakables.cameraAngle, Vector3.right) * offset;
        transform.localPosition = offsetCameraAngle;
    }

    private void UpdateOffsetFromBone(Transform t)
    {
        // The position comes from the base pawn's head locator, raised by the Hitable's head
        // offset.
        transform.position = Helper.FindPawnSfxPosition(pawn, headLocName, 
            new Vector3(0, hitable.pawnAlertHeightOffsetFromHead, 0));
    }

    public override void Update()
    {
        // Re-placed every frame while the alert plays so the sprite follows the animated head.
        // base.Update runs afterwards.
        if (headBoneTransform != null && currentAnim == AnimType.Alert)
        {
            UpdateOffsetFromBone(headBoneTransform);
        }
        base.Update();
    }

}
