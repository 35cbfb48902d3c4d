using UnityEngine;

/// <summary>
/// Shows boxy stars on a bystander pawn when its HP reaches zero, and stops them when the pawn
/// dies.
/// </summary>
public class BoxyStarsAnimatedSprite : SfxAnimatedSprite {

	public enum AnimType
    {
        BoxyStars = 0,
        None
    }

    private static string[] animNames = new string[] {
        "boxystars",
        "",
    };

    public AnimType currentAnim
    {
        get;
        set;
    }

    // If is bystander and has this component, then always show boxy stars
    public bool isBoxy
    {
        get;
        set;
    }

    public override void Start()
	{
		base.Start();

        // Only a parent with a PawnAI marked as bystander gets isBoxy. Without one, the event
        // handlers below never play anything.
        PawnAI pawnAI = transform.parent.GetComponent<PawnAI>();
        if (pawnAI && pawnAI.isBystander)
        {
            isBoxy = true;
        }
        else
        {
            isBoxy = false;
        }

        transform.localPosition = Vector3.zero;

        StopAnim();

        GameEventManager.OnHpZero += OnHpZero;
        GameEventManager.OnPawnDead += OnPawnDead;
    }

    private void OnDestroy()
    {
        GameEventManager.OnHpZero -= OnHpZero;
        GameEventManager.OnPawnDead -= OnPawnDead;
    }

    public void PlayAnim(AnimType animType)
    {
        // Re-placed at the mesh's camera-facing position on each play, because the pawn may have
        // moved since Start.
        transform.position = Helper.FindMeshOffsetToCameraPosition(pawn, Vector3.zero);
        PlayAnim(animNames[(int)animType]);
        currentAnim = animType;
    }

    public override void StopAnim()
    {
        base.StopAnim();

        currentAnim = AnimType.None;
    }

    public void OnHpZero(GameObject go)
    {
        if (isBoxy && go == this.transform.parent.gameObject)
        {
            PlayAnim(AnimType.BoxyStars);
        }
    }

    public void OnPawnDead(Pawn pawn)
    {
        // The event's pawn is matched through its GameObject against the parent.
        if (isBoxy && pawn.gameObject == this.transform.parent.gameObject)
        {
            StopAnim();
        }
    }
}
