/*
 * Shows a dizzy sprite above its pawn's head between the dizzy start and dizzy end events for that
 * pawn. Start fixes the height once, from the head locator's height relative to the animated mesh,
 * and rotates it for the camera angle.
 */
using UnityEngine;

public class DizzyAnimatedSprite : SfxAnimatedSprite {

	public enum AnimType
    {
        Dizzy = 0,
        None
    }

    private static string[] animNames = new string[] {
        "dizzy",
        "",
    };

    public AnimType currentAnim
    {
        get;
        set;
    }

    public override void Start()
	{
		base.Start();

        // Leaves currentAnim at None and the sprite stopped until a dizzy start event arrives.
        StopAnim();

        // find head locator
	    const string HEAD_LOCATOR = "locFX_Head";
		
		// Used when the head locator or the Animation component is missing.
		float offsetY = 2;
		
		Transform headTransform = Helper.FindTransform(pawn.transform, HEAD_LOCATOR);
		if (headTransform)
		{
		    Vector3 headPosition = headTransform.position;
		    Animation animation = transform.parent.GetComponentInChildren<Animation>();
		    if (animation)
		    {
		        // The head's height in the animated mesh's local space, taken at Start. For
		        // example, a head at y 1.6 with a tweak of 0.3 gives 1.9.
		        Vector3 headPositionRelativeToMesh = animation.transform.InverseTransformPoint(headPosition);
                offsetY = headPositionRelativeToMesh.y + Tweakables.dizzySfxHeadOffsetY;
		    }
		}
		
		Vector3 offset = new Vector3(0.0f, offsetY, 0.0f);
		// Rotated about X by the camera angle in the same way as the alert sprite's offset.
		Vector3 offsetCameraAngle = Quaternion.AngleAxis(Tweakables.cameraAngle, Vector3.right) * offset;
		transform.localPosition = offsetCameraAngle;
		
		
        GameEventManager.OnPawnDizzyStart += OnPawnDizzyStart;
        GameEventManager.OnPawnDizzyEnd += OnPawnDizzyEnd;
    }

    private void OnDestroy()
    {
        GameEventManager.OnPawnDizzyStart -= OnPawnDizzyStart;
        GameEventManager.OnPawnDizzyEnd -= OnPawnDizzyEnd;
    }

    public void OnPawnDizzyStart(Pawn pawn_)
    {
        if (pawn_ == pawn)
        {
            PlayAnim(AnimType.Dizzy);
        }
    }

    public void OnPawnDizzyEnd(Pawn pawn_)
    {
        if (pawn_ == pawn)
        {
            StopAnim();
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
