using UnityEngine;

/// <summary>
/// Hit flash; the front instance handles every hit and places itself or the back instance.
/// </summary>
public class HitAnimatedSprite : SfxAnimatedSprite {
    
    // Determines whether the attached sprite is the one in front of the pawn
    private bool isFront
    {
        get;
        set;
    }
    // If this component is the one in front, get a reference to the back sprite
    private HitAnimatedSprite backHitSprite
    {
        get;
        set;
    }

    public override void Start()
	{
		base.Start();

        if (pawn.hitInstanceFront == gameObject)
        {
            isFront = true;
            // Only the front instance needs the back reference; hitInstanceBack must carry this
            // component.
            backHitSprite = pawn.hitInstanceBack.GetComponent<HitAnimatedSprite>();
        }
        else
        {
            isFront = false;
        }

        StopAnim();

        GameEventManager.OnTargetHit += OnTargetHit;
    }

    private void OnDestroy()
    {
        GameEventManager.OnTargetHit -= OnTargetHit;
    }

    public void OnTargetHit(Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical)
    {
        // Only the front instance reacts, so each hit plays a single flash.
        if (isFront && instigator.gameObject == pawn.gameObject && animationEventInfo != null)
        {
            bool isUsingFrontSprite = true;
            string locator = animationEventInfo.locatorName;

            // When neither locator is set, the else branch uses the empty back name.
            bool hasFront = !string.IsNullOrEmpty(animationEventInfo.locatorName);
            bool hasBack = !string.IsNullOrEmpty(animationEventInfo.locatorNameBack);

            // If both locators are set, one for front sprite and one for back sprite,
            // check if the player is facing the target. If the player's position is in front
            // of the target, use the front sprite or vice-versa.
            if (hasFront && hasBack)
            {
                PawnController instigatorController = pawn.GetComponent<PawnController>();
                bool isPlayerFacingEnemy = instigatorController.IsFacingPoint(target.transform.position);
                if (isPlayerFacingEnemy)
                {
                    locator = animationEventInfo.locatorName;
                    isUsingFrontSprite = true;
                }
                else
                {
                    locator = animationEventInfo.locatorNameBack;
                    isUsingFrontSprite = false;
                }
            }
            // If only one locator is set, whether it is a front or back locator,
            // always use it.
            else if (hasFront)
            {
                locator = animationEventInfo.locatorName;
                isUsingFrontSprite = true;
            }
            else
            {
                locator = animationEventInfo.locatorNameBack;
                isUsingFrontSprite = false;
            }

            Vector3 worldPosition = Helper.FindPawnSfxPosition(pawn, locator);
            
            bool mirrorOrientation = false;
            // When pawn mesh has been flipped x -1, sprite must be mirrored to stay facing forwards
            // unlike when meshRenderer.SetFacingDirection is used to flip it around.
            if (pawn.shouldFlipFacingDirection == isUsingFrontSprite)
            {
                mirrorOrientation = true;
            }

            if (isUsingFrontSprite)
            {
                PlayHit(worldPosition, mirrorOrientation);
            }
            else
            {
                backHitSprite.PlayHit(worldPosition, mirrorOrientation);
            }
        }
    }

    // Position sprite and play Hit animation
    public void PlayHit(Vector3 position, bool mirrorOrientation_)
    {
        transform.position = position;

        // Assigns the inherited field; the local of the same name in OnTargetHit is only passed
        // in.
        mirrorOrientation = mirrorOrientation_;

        string animName = "hit";
        PlayAnim(animName);
    }
}
