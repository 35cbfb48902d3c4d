/*
 * Plays a rod-charge sprite that follows a bone on the parent pawn after its animation fires the
 * "RodCharge" trigger. The handler moves attachedObject under the bone named by the event's
 * locator. Update then places the sprite at that object plus a camera offset computed once in
 * Start.
 */
using UnityEngine;

public class RodChargeAnimatedSprite : SfxAnimatedSprite {

    public enum AnimType
    {
        RodCharge = 0,        

        None
    }

    /// <summary>
    /// Reparented to the event's bone on each trigger. The sprite reads its position from this
    /// object every frame.
    /// </summary>
    public GameObject attachedObject;
    /// <summary>
    /// Local position given to attachedObject under the bone.
    /// </summary>
    public Vector3 boneOffset;

	static private string[] animNames = new string[] {
        "rodcharge",
        "", 
    };

    public AnimType currentAnim
    {
        get;
        set;
    }
    
    public Vector3 offset
    {
        get;
        set;
    }

    public override void Start()
	{
		base.Start();
        
        transform.localPosition = Vector3.zero;

        // Computed once, so it assumes the pawn's camera offset stays fixed after Start.
        offset = Helper.FindOffsetToCameraPosition(pawn);

        StopAnim();

        GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
    }

    private void OnDestroy()
    {
        GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
    }

    private void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
    {
        if (gameObject == this.transform.parent.gameObject)
        {
            if (aei.triggerName.Equals("RodCharge"))
            {
                // The bone is looked up by the event's locator name below the pawn.
                Transform boneTransform = Helper.FindTransform(pawn.transform, aei.locatorName);
                attachedObject.transform.parent = boneTransform;
                attachedObject.transform.localPosition = boneOffset;
                mirrorOrientation = pawn.shouldFlipFacingDirection;
                PlayAnim(AnimType.RodCharge);
            }
        }
    }

    public override void Update()
    {
        // Tracks attachedObject only while the sprite is visible.
        if (renderer.enabled)
        {            
            // HACK: Have to offset because the whole pawn object has been moved to line up with top of head, not arm
            transform.position = attachedObject.transform.position + offset;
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
