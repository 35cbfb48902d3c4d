/*
 * Plays a one-shot aura on the parent pawn when that pawn's animation fires the "AuraBossStart"
 * sfx trigger. Start hides the sprite and subscribes, and the event handler positions, orients and
 * plays it.
 */
using UnityEngine;

public class AuraBossStartAnimatedSprite : SfxAnimatedSprite {

    public enum AnimType
    {
        Aura = 0,
        None
    }

    private static string[] animNames = new string[] {
        "aura",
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

        transform.localPosition = Vector3.zero;

        StopAnim();

        GameEventManager.OnAnimSfxEvent += OnAnimSfxEvent;
    }

    private void OnDestroy()
    {
        GameEventManager.OnAnimSfxEvent -= OnAnimSfxEvent;
    }

    private void OnAnimSfxEvent(GameObject gameObject, AnimationEventInfo aei)
    {
        // The event is broadcast for every object, so only triggers from this sprite's parent are
        // handled.
        if (gameObject == this.transform.parent.gameObject)
        {
            if (aei.triggerName.Equals("AuraBossStart"))
            {
                // Placed at the pawn mesh's camera-facing offset and mirrored to match the pawn's
                // facing at the moment of the trigger.
                transform.position = Helper.FindMeshOffsetToCameraPosition(pawn, Vector3.zero);
                mirrorOrientation = pawn.shouldFlipFacingDirection;
                PlayAnim(AnimType.Aura);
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
