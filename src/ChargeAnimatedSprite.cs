/*
 * Shows the player's attack-charge effect at a wrist or event locator and pairs it with charge
 * sounds. The "start" clip plays at a rate that makes it last exactly fullChargeTime. Its
 * completion switches to the looping "idle" clip and its sound. Charge-end and charge-release
 * events stop whichever clip is playing and its sound, and release adds a release sound only when
 * the charge was full.
 */
using UnityEngine;

public class ChargeAnimatedSprite : SfxAnimatedSprite {

    public enum AnimType
    {
        Start = 0,

        Idle,

        None
    }

    /// <summary>
    /// Indexed by (int)AnimType in enum order. The last entry is the empty name for None.
    /// </summary>
    private static string[] animNames = new string[] {
        "start", 
        "idle", 
        ""
    };

    public PawnPlayer pawnPlayer
    {
        get;
        set;
    }

    public AnimType currentAnim
    {
        get;
        set;
    }

    public override void Start()
	{
		base.Start();

        pawnPlayer = gameObject.transform.parent.gameObject.GetComponent<PawnPlayer>();

        currentAnim = AnimType.None;

        // Rescales the start clip's fps so that it finishes when the charge is full. For example,
        // 12 frames with fullChargeTime 0.5 gives 24 fps.
        string startAnimName = animNames[0];
        if (!string.IsNullOrEmpty(startAnimName))
        {
            int startId = animSprite.GetClipIdByName(startAnimName);
            tk2dSpriteAnimation lib = animSprite.Library;
            tk2dSpriteAnimationClip clip = lib.clips[startId];
            clip.fps = clip.frames.Length / pawnPlayer.fullChargeTime;
        }

        StopAnim();

        GameEventManager.OnAttackChargeStart += OnAttackChargeStart;
        GameEventManager.OnAttackChargeEnd += OnAttackChargeEnd;
        GameEventManager.OnAttackChargeReleased += OnAttackChargeReleased;
    }

    private void OnDestroy()
    {        
        GameEventManager.OnAttackChargeStart -= OnAttackChargeStart;
        GameEventManager.OnAttackChargeEnd -= OnAttackChargeEnd;
        GameEventManager.OnAttackChargeReleased -= OnAttackChargeReleased;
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

    /// <summary>
    /// Only the start clip's completion moves on to idle, swapping the charge-start sound for the
    /// idle sound.
    /// </summary>
    public override void AnimCompleteDelegate(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip)
    {
        if (currentAnim == AnimType.Start)
        {
            PlayAnim(AnimType.Idle);

            SoundManager.StopSound(SoundManager.SoundEvent.ChargeStart);
            SoundManager.TriggerSound(SoundManager.SoundEvent.ChargeIdle);
        }
    }

    public void OnAttackChargeStart(Pawn pawn, AnimationEventInfo animationEventInfo)
    {
        // Only charge events for this player that carry no trigger name are handled.
        if (pawn == pawnPlayer && string.IsNullOrEmpty(animationEventInfo.triggerName))
        {
			// default to right wrist if none set
			string locator = null;
			if (string.IsNullOrEmpty(animationEventInfo.locatorName))
			{
				locator = "bn_r_Wrist";
			}
			else
			{
				locator = animationEventInfo.locatorName;
			}

            transform.position = Helper.FindPawnSfxPosition(pawn, locator);

            PlayAnim(AnimType.Start);

            SoundManager.TriggerSound(SoundManager.SoundEvent.ChargeStart);
        }
    }

    public void OnAttackChargeEnd(Pawn pawn)
    {
        // A visible renderer stands for an active charge, so end events with nothing showing are
        // ignored.
        if (pawn == pawnPlayer && renderer.enabled)
        {
            if (currentAnim == AnimType.Idle)
            {
                SoundManager.StopSound(SoundManager.SoundEvent.ChargeIdle);
            }
            else if (currentAnim == AnimType.Start)
            {
                SoundManager.StopSound(SoundManager.SoundEvent.ChargeStart);
            }

            StopAnim();
        }

    }

    public void OnAttackChargeReleased(Pawn pawn)
    {
        if (pawn == pawnPlayer && renderer.enabled)
        {
            // The release sound plays only if the idle clip was reached, meaning the charge was
            // full. An early release just stops the start sound.
            if (currentAnim == AnimType.Idle)
            {
                SoundManager.StopSound(SoundManager.SoundEvent.ChargeIdle);
                SoundManager.TriggerSound(SoundManager.SoundEvent.ChargeRelease);
            }
            else if (currentAnim == AnimType.Start)
            {
                SoundManager.StopSound(SoundManager.SoundEvent.ChargeStart);
            }

            StopAnim();
        }
    }
}
