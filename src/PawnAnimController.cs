/*
 * Drives a pawn's legacy-Animation playback on top of PawnAnimControllerBase, reacting to fight
 * events with the right hit, idle, dizzy or ground animation. When the pawn's own mesh is
 * attached, it precomputes per-attack-input timing tables (time to first hit, time to last hit,
 * team-combo slow-motion time and factor) and the team combo input intervals; the public getters
 * later read those tables by a 1-based variant index. Game-event handlers are registered in Start
 * and removed in OnDestroy. Each frame, outside team combos, it mirrors or rotates the mesh to
 * face the opponent before the base update runs.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds a folder name and a clip name together; nothing in this class reads it.
/// </summary>
public class LoadedAnimInfo
{
    public string folderName;
    public string clipName;
    public LoadedAnimInfo ( string folderName_, string clipName_ )
    {
        folderName = folderName_;
        clipName = clipName_;
    }
}
public class PawnAnimController : PawnAnimControllerBase
{
    public PawnAnimController() : base()
    {

    }
    /// <summary>
    /// Built by ConstructTeamComboInfo only for non-enemy pawns that have a TeamCombo attack entry,
    /// with one element per non-empty anim id; otherwise it keeps its default of null.
    /// </summary>
    public List<TeamComboAttackMoveInfo> teamComboAttackMoveInfoList
    {
        get;
        set;
    }
    /// <summary>
    /// Each subscription here has a matching removal in OnDestroy, so that the static
    /// GameEventManager events stop calling this component once it is destroyed; keep the two lists
    /// in step when adding handlers.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        GameEventManager.OnTargetHit += OnTargetHit;
        GameEventManager.OnPawnDizzyEnd += OnPawnDizzyEnd;
        GameEventManager.OnCurrentEnemyUnset += OnCurrentEnemyUnset;
        GameEventManager.OnGameRestart += OnGameRestart;
        GameEventManager.OnTeamComboVariableMotionChange += OnTeamComboVariableMotionChange;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GameEventManager.OnTargetHit -= OnTargetHit;
        GameEventManager.OnPawnDizzyEnd -= OnPawnDizzyEnd;
        GameEventManager.OnCurrentEnemyUnset -= OnCurrentEnemyUnset;
        GameEventManager.OnGameRestart -= OnGameRestart;
        GameEventManager.OnTeamComboVariableMotionChange -= OnTeamComboVariableMotionChange;
    }
    /// <summary>
    /// Timing data is built only when the attached object is this component's own GameObject and a
    /// SkinnedMeshRenderer exists among its children; attachments of other pawns' meshes pass
    /// through to the base only.
    /// </summary>
    protected override void OnPawnMeshAttached ( GameObject pawnGameObject )
    {
        base.OnPawnMeshAttached ( pawnGameObject );
        if ( gameObject == pawnGameObject )
        {
            SkinnedMeshRenderer meshRenderer = GetComponentInChildren<SkinnedMeshRenderer> ();
            if ( meshRenderer != null )
            {
                CalculateAnimationHitTime ();
                ConstructTeamComboInfo ();
            }
        }
    }
    public virtual void OnGameRestart ( )
    {
        ResetVariables ();
    }
    /// <summary>
    /// Adds nothing to the base reset; OnGameRestart reaches the base reset through this override.
    /// </summary>
    public override void ResetVariables ( )
    {
        base.ResetVariables ();
    }
    //---------------------------
    protected override List<string> meshAnimEvents ( )
    {
        return PawnManager.GetInstance ().meshAnimEvents;
    }
    /// <summary>
    /// Enemies load every character anim without power moves (argument false). For player pawns,
    /// the tweakable flag loads every anim including power moves. A non-main character loads only
    /// Idle, and the main character, or a pawn with no PawnPlayerController, loads all anims plus
    /// its assigned power moves. Every player branch then adds the team combo anims.
    /// </summary>
    protected override void LoadAnimations ( )
    {
        if ( pawnModel.isEnemy )
        {
            AddAllCharacterAnims ( false );
        }
        else
        {
            PawnPlayerController playerPawnController = GetComponent<PawnPlayerController> ();

            if ( Tweakables.loadAllPowerMoveAnims )
            {
                //if loadAllPowerMoveAnims is true, then we load all 
                AddAllCharacterAnims ( true );
            }
            else if ( playerPawnController != null && ! playerPawnController.isMainCharacter )
            {
                AddAnimForState ( Pawn.PawnState.Idle );
            }
            else
            {
                AddAllCharacterAnims ( false );
                AddAssignedPowerMoveAnims ( );
            }
            AddTeamComboAnims ( );
        }
    }

    /// <summary>
    /// For each team combo anim id, walks its clips and turns every "Hit" event whose trigger is a
    /// hit trigger into an input window that runs from the previous hit to this one. One closing
    /// window is added per clip, running to the end of the clip. Example: speed 2, hits at 0.4 s
    /// and 1.0 s and clip length 1.6 s give windows [0,0.2], [0.2,0.5] and [0.5,0.8] with hitIndex
    /// 0, 1 and 2.
    /// </summary>
    private void ConstructTeamComboInfo ( )
    {
        if ( ! pawnModel.isEnemy )
        {
            AttackInfo attackInfoTeamCombo = GameParameters.GetInstance ().GetAttackInfoForInput ( pawnModel.pawnName, Pawn.AttackInput.TeamCombo );
            if ( attackInfoTeamCombo != null )
            {
                teamComboAttackMoveInfoList = new List<TeamComboAttackMoveInfo> ();

                List<string> animIdList;
                attackInfoTeamCombo.GetAnimIdList ( out animIdList );
                foreach ( string animId in animIdList )
                {
                    if ( ! string.IsNullOrEmpty ( animId ) )
                    {
                        List<AnimInfo> animInfoList;
                        GameParameters.GetInstance().GetAnimNameList ( pawnModel.pawnName, animId, out animInfoList );

                        if ( animInfoList != null )
                        {
                            TeamComboAttackMoveInfo teamComboAttackMove = new TeamComboAttackMoveInfo ();
                            teamComboAttackMoveInfoList.Add ( teamComboAttackMove );
                            // These are declared once per anim id, so hit indices keep counting
                            // across all clips listed for that id.
                            int hitCount = 0;
                            float timeStartInterval = 0;
                            // Every window of every team combo move gets this same slow-motion
                            // factor.
                            float inputIntervalSlowMotionFactor = 0.2f;
                            foreach ( AnimInfo animInfo in animInfoList )
                            {
                                float animSpeed = animInfo.speed;
                                // The indexer yields null for a clip the Animation component does
                                // not hold, and the Unity object bool conversion sends that case
                                // to the warning branch.
                                AnimationState animState = animationComponent [ animInfo.animClipName ];
                                if ( animState )
                                {
                                    List<AnimationEventInfo> animationEventList = null;
                                    GetAnimationInfoList ( pawnModel.pawnType, animInfo.animClipName, out animationEventList );
                                    if ( animationEventList != null )
                                    {
                                        foreach ( AnimationEventInfo animationEventInfo in animationEventList )
                                        {
                                            if ( string.Equals ( animationEventInfo.eventName, "Hit" ) )
                                            {
                                                TriggerInfo triggerInfo = GameParameters.GetInstance ().GetTriggerInfo ( animationEventInfo.triggerName );
                                                if ( triggerInfo.IsHitTrigger () )
                                                {
                                                    TeamComboInputInterval teamComboInputInterval = new TeamComboInputInterval ();
                                                    teamComboAttackMove.inputIntervalList.Add ( teamComboInputInterval );
                                                    teamComboInputInterval.hitIndex = hitCount ++;
                                                    teamComboInputInterval.slowMotionFactor = inputIntervalSlowMotionFactor;
                                                    teamComboInputInterval.timeStart = timeStartInterval;
                                                    // Dividing event time by playback speed converts
                                                    // clip time into real playback seconds.
                                                    teamComboInputInterval.timeEnd = animationEventInfo.time / animInfo.speed;
                                                    timeStartInterval = teamComboInputInterval.timeEnd;
                                                }
                                            }
                                        }
                                        TeamComboInputInterval teamComboInputInterval2 = new TeamComboInputInterval ();
                                        teamComboAttackMove.inputIntervalList.Add ( teamComboInputInterval2 );
                                        teamComboInputInterval2.hitIndex = hitCount ++;
                                        teamComboInputInterval2.slowMotionFactor = inputIntervalSlowMotionFactor;
                                        teamComboInputInterval2.timeStart = timeStartInterval;
                                        teamComboInputInterval2.timeEnd = animState.length / animSpeed;
                                    }
                                }
                                else
                                {
                                    Debug.LogWarning ( "Animation " + animInfo.animClipName + " doesn't exist. Used for animId " + animId );
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills four dictionaries keyed by attack input, each value a list with one float per random
    /// anim variant. It runs only when attack settings exist for this pawn's name; otherwise the
    /// dictionaries keep whatever they held before.
    /// </summary>
    private void CalculateAnimationHitTime ( )
    {
        Dictionary<string, AttackInfo> attackSettingsDictionary;
        bool result = GameParameters.GetInstance ().attackAnimSettingsDictionary.TryGetValue ( pawnModel.pawnName, out attackSettingsDictionary );
        if ( result )
        {
            timeToHitDictionary = new Dictionary<Pawn.AttackInput, List<float>> ();
            timeLastHitDictionary = new Dictionary<Pawn.AttackInput, List<float>> ();
            timeToTeamComboSlowMotionDictionary = new Dictionary<Pawn.AttackInput, List<float>> ();
            teamComboSlowMotionDictionary = new Dictionary<Pawn.AttackInput, List<float>> ();

            bool isSecondaryPlayer = false;
            PawnPlayerController playerPawnController = GetComponent<PawnPlayerController> ();
            // A pawn counts as secondary only when it has a PawnPlayerController that is not the
            // main character.
            if ( playerPawnController != null && ! playerPawnController.isMainCharacter )
            {
                isSecondaryPlayer = true;
            }

            foreach ( var kvp in attackSettingsDictionary )
            {
                string name = kvp.Key;
                AttackInfo attackInfo = kvp.Value;
                string animId;
                float timeValue;
                float slowMotionValue;

                List<float> timeToHitList = new List<float> ();
                List<float> timeToLastHitList = new List<float> ();
                List<float> timeToSlowMotionList = new List<float> ();
                List<float> teamComboSlowMotionList = new List<float> ();

                //this is a pawn character, we don't need to consider some inputs
                if ( ! isSecondaryPlayer || attackInfo.attackInput == Pawn.AttackInput.TeamCombo )
                {
                    // Distance attacks store only the anim sequence duration as the time to hit,
                    // leaving the other three lists empty.
                    if ( ! Pawn.IsAttackInputDistanceAttack ( attackInfo.attackInput ) )
                    {
                        if ( attackInfo.animIdRandomRange > 0 )
                        {
                            // Variant ids are 1-based with a two-digit suffix: animId "kick" with
                            // range 3 yields "kick_01", "kick_02" and "kick_03", giving three
                            // entries in each list.
                            for ( int i=1; i <= attackInfo.animIdRandomRange; ++ i )
                            {
                                animId = attackInfo.animId + "_" + string.Format ( "{0:00}", i );
                                timeValue = GetTimeToHitForAnimId ( animId );
                                timeToHitList.Add ( timeValue );
                                timeValue = GetTimeToLastHitForAnimId ( animId );
                                timeToLastHitList.Add ( timeValue );
                                timeValue = GetTimeToTeamComboSlowMotionForAnimId ( animId, out slowMotionValue );
                                timeToSlowMotionList.Add ( timeValue );
                                teamComboSlowMotionList.Add ( slowMotionValue );
                            }
                        }
                        else
                        {
                            animId = null;
                            // A team combo resolves its anim id through the current global team
                            // combo index rather than attackInfo.animId. If no id is found, animId
                            // stays null after the error and the lookups below still run with
                            // null.
                            if ( attackInfo.attackInput == Pawn.AttackInput.TeamCombo )
                            {
                                //animIdList should returns one item only since  index is defined
                                List<string> animIdList = null;
                                attackInfo.GetAnimIdListForTeamComboIndex ( out animIdList, PawnManager.GetInstance().teamComboIndex );
                                if ( animIdList != null && animIdList.Count > 0 )
                                {
                                    animId = animIdList [0];
                                }
                                else
                                {
                                    Debug.LogError ( pawnModel.pawnName + " non anim id for team combo index " + PawnManager.GetInstance().teamComboIndex );
                                }
                            }
                            else
                            {
                                animId = attackInfo.animId;
                            }

                            timeValue = GetTimeToHitForAnimId ( animId );
                            timeToHitList.Add ( timeValue );
                            timeValue = GetTimeToLastHitForAnimId ( animId );
                            timeToLastHitList.Add ( timeValue );
                            timeValue = GetTimeToTeamComboSlowMotionForAnimId ( animId, out slowMotionValue );
                            timeToSlowMotionList.Add ( timeValue );
                            teamComboSlowMotionList.Add ( slowMotionValue );
                        }
                    }
                    else
                    {
                        animId = GameParameters.GetInstance ().GetAnimId ( pawnModel.pawnName, Pawn.GetPawnStateForDistanceAttackInput ( attackInfo.attackInput ) );
                        timeValue = GetAnimationSequenceDuration ( animId );
                        timeToHitList.Add ( timeValue );
                    }
                }

                // Keys come from parsing the settings name, not from attackInfo.attackInput. The
                // indexer assignment overwrites, so two names mapping to one input keep the later
                // entry.
                timeToHitDictionary [ Pawn.GetAttackInputFromString(name) ] = timeToHitList;
                timeLastHitDictionary [ Pawn.GetAttackInputFromString(name) ] = timeToLastHitList;
                timeToTeamComboSlowMotionDictionary [ Pawn.GetAttackInputFromString(name) ] = timeToSlowMotionList;
                teamComboSlowMotionDictionary [ Pawn.GetAttackInputFromString(name) ] = teamComboSlowMotionList;
            }
        }
    }
    /// <summary>
    /// The attack-end event is raised while pawnState still reads Attack, before the base switches
    /// state. It fires even when the new state is Attack again, as in PlayAttackEnemyAnim.
    /// </summary>
    public override void PlayAnim ( Pawn.PawnState pawnState )
    {
        if ( pawnModel.pawnState == Pawn.PawnState.Attack )
        {
            GameEventManager.AttackAnimEnd ( pawnModel );
        }
        base.PlayAnim ( pawnState );
    }
    public virtual void PlayAttackEnemyAnim ( )
    {
        PlayAnim ( Pawn.PawnState.Attack );
    }
    public override void OnAnimEventHit ( AnimationEventInfo animationEventInfo )
    {
        TriggerInfo triggerInfo = null;
        AnimInfo animInfo = null;
        // Only a validated event carrying a trigger reaches the PawnController;
        // playAnimForSuperAttack is always passed as true.
        if ( ValidateAnimEvent(animationEventInfo, out triggerInfo, out animInfo) && triggerInfo != null )
        {
            bool playAnimForSuperAttack = true;
            PawnController pawnController = GetComponent<PawnController> ();
            pawnController.OnAnimTrigger ( triggerInfo, animInfo, playAnimForSuperAttack, animationEventInfo );
        }
    }
    /// <summary>
    /// Pausing for a charge happens only while the event's clip is playing and is either the newest
    /// entry in playingAnimList or the list is empty. An event coming from an older clip that is
    /// still blending out is ignored.
    /// </summary>
    public override void OnAnimEventCharging ( AnimationEventInfo animationEventInfo )
    {
        string animName = animationEventInfo.clipName;
        if ( animationComponent.IsPlaying ( animName ) )
        {
            bool shouldPause = true;

            if ( playingAnimList.Count > 0 && animName != playingAnimList [ playingAnimList.Count - 1 ].animClipName )
            {
                shouldPause = false;
            }

            if ( shouldPause == true )
            {
                OnAnimNotifChargePause ( animationEventInfo );
            }
        }
    }
    public override void OnAnimEnd ( )
    {
        PawnController pawnController = GetComponent<PawnController>();
        // The flag is cleared before PawnController.OnAnimEnd runs, so the controller sees a
        // finished ground state.
        if ( pawnController.airAttack  )
        {
            // Case where player attacks in mid-air and then lands
            pawnController.airAttack = false;
        }

        pawnController.OnAnimEnd ();

        base.OnAnimEnd ();
    }
    /// <summary>
    /// Dead, dying or failed dual-rush pawns go to IdleGround instead of chaining to the base's
    /// next anim. The hp check is skipped for locked pawns and during a team combo, so they keep
    /// chaining while at zero hp.
    /// </summary>
    public override void OnAnimEndNextAnim ( )
    {
        //The enemy stop an action for attacking
        if ( pawnModel.pawnState == Pawn.PawnState.ReceiveHitDead
            || ( (pawnModel.hp <= 0 && ! pawnModel.isLocked && FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo ) )
            || pawnModel.pawnState == Pawn.PawnState.DualRushFail )
        {
            PlayAnim ( Pawn.PawnState.IdleGround );
        }
        else
        {
            base.OnAnimEndNextAnim();
        }
    }
    public void OnCurrentEnemyUnset ( Hitable hitableTarget, Pawn instigatorPawn )
    {
        // Reacts only when this pawn is the unset enemy and has no hp left; pawns mid-action in
        // other states are left alone.
        if ( hitableTarget.gameObject == base.gameObject && hitableTarget.hp <= 0 )
        {
            if ( pawnModel.pawnState == Pawn.PawnState.Idle
                 || pawnModel.pawnState == Pawn.PawnState.Dizzy )
            {
                PlayAnim ( Pawn.PawnState.IdleGround );
            }
        }
    }
    public override void PlayIdleAnim ( )
    {
        // A dizzy pawn idles with the Dizzy anim, which is why OnPawnDizzyEnd calls back into this
        // method once the dizzy flag is off.
        if ( pawnModel.isDizzy )
        {
            PlayAnim ( Pawn.PawnState.Dizzy );
        }
        else
        {
            base.PlayIdleAnim ( );
        }
    }
    public void OnPawnDizzyEnd ( Pawn pawn )
    {
        // The state check keeps a pawn that already left Dizzy, for example by being hit, from
        // being forced back to idle.
        if ( pawn == pawnModel && pawnModel.pawnState == Pawn.PawnState.Dizzy )
        {
            PlayIdleAnim ();
        }
    }
    /// <summary>
    /// Branches are checked in priority order: propulsion, knockdown, already grounded, locked,
    /// alive or in a team combo, then dead. The first two also raise ThrowGround for the pawn, and
    /// a locked pawn plays ReceiveHit even at zero hp.
    /// </summary>
    public void PlayReceiveHitAnim ( )
    {
        if ( pawnModel.willBePropulsed )
        {
            PlayAnim ( Pawn.PawnState.ReceiveHitPropulsed );
            GameEventManager.ThrowGround ( pawnModel );
        }
        else if ( pawnModel.willBeKnockedDown )
        {
            PlayAnim ( Pawn.PawnState.ReceiveHitDead );
            GameEventManager.ThrowGround ( pawnModel );
        }
        else if ( pawnModel.pawnState == Pawn.PawnState.IdleGround )
        {
            PlayAnim ( Pawn.PawnState.IdleGround );
        }
        else if ( pawnModel.isLocked )
        {
            PlayAnim ( Pawn.PawnState.ReceiveHit );
        }
        else if ( pawnModel.hp > 0 || FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo )
        {
            PlayAnim ( Pawn.PawnState.ReceiveHit );
        }
        else
        {
            PlayAnim ( Pawn.PawnState.ReceiveHitDead );
        }
    }
    //---------------------------
    protected override void Update ( )
    {
        //if we are in a team combo, tomove the pawn is managed by the camera
        if ( FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo && FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamComboTransitionOut )
        {
            // When flipped, the mesh either mirrors its local z scale or, with the mirror effect
            // disabled, takes a world rotation of yaw -90 and roll -pawnAngle, versus yaw 90 and
            // roll +pawnAngle when not flipped. This runs before base.Update each frame.
            if ( pawnModel.shouldFlipFacingDirection)
            {
                if ( PawnManager.GetInstance ().disableMirrorEffect)
                {
                    animationComponent.transform.rotation = Quaternion.Euler(
                        new Vector3 (
                            0, -90, -pawnModel.pawnAngle
                       )
                    );
                }
                else
                {
                    animationComponent.transform.localScale = new Vector3 ( 1, 1, -1 );
                }
            }
            else
            {
                if ( PawnManager.GetInstance ().disableMirrorEffect)
                {
                    animationComponent.transform.rotation = Quaternion.Euler(
                        new Vector3 (
                            0, 90, pawnModel.pawnAngle
                       )
                   );
                }
                else
                {
                    animationComponent.transform.localScale = new Vector3 ( 1, 1, 1 );
                }
            }
        }
        base.Update ();
    }

    protected override void UpdateProcessOnAnimEnd ( )
    {
        PawnController pawnController = GetComponent<PawnController>();
        // An air attack ends early once the pawn is falling (negative vertical velocity) below
        // world height 1. Example: y = 0.8 while falling calls OnAnimEnd and skips the base
        // processing for this frame, while y = 1.2 defers to the base.
        if ( pawnController.airAttack )
        {
            if ( rigidbody.velocity.y < 0 )
            {
                // End attack
                if ( transform.position.y < 1f )
                {
                    OnAnimEnd ();
                    return;
                }
            }
        }

        base.UpdateProcessOnAnimEnd ();
    }
    public void OnTargetHit ( Hitable instigator, Hitable target, bool lastTriggerInSequence, bool isCharged, AnimationEventInfo animationEventInfo, int damage, bool isCritical )
    {
        // Only hits on this pawn's own GameObject trigger a reaction; the other arguments are not
        // used.
        if ( target.gameObject == pawnModel.gameObject )
        {
            PlayReceiveHitAnim ();
        }
    }
    /// <summary>
    /// Empty hook that subclasses override to act when a charge event pauses the animation.
    /// </summary>
    public virtual void OnAnimNotifChargePause ( AnimationEventInfo animationEventInfo )
    {

    }
    private void OnTeamComboVariableMotionChange ( float speedRatio )
    {
        SetAnimationSpeed ( speedRatio );
    }
    //---------------------------
    public float GetTimeToHit ( Pawn.AttackInput attackInput, int randomIndex )
    {
        return GetValueFor ( attackInput, randomIndex, this.timeToHitDictionary );
    }
    public float GetTimeToLastHit ( Pawn.AttackInput attackInput, int randomIndex )
    {
        return GetValueFor ( attackInput, randomIndex, this.timeLastHitDictionary );
    }
    public float GetTimeToTeamComboSlowMotion ( Pawn.AttackInput attackInput, int randomIndex )
    {
        return GetValueFor ( attackInput, randomIndex, this.timeToTeamComboSlowMotionDictionary );
    }
    public float GetTeamComboSlowMotion ( Pawn.AttackInput attackInput, int randomIndex )
    {
        return GetValueFor ( attackInput, randomIndex, this.teamComboSlowMotionDictionary );
    }
    /// <summary>
    /// randomIndex is 1-based, and 0 or below reads the first entry; an input missing from the
    /// dictionary returns 0. The stored list must hold at least that many entries, as the List
    /// indexer throws on an empty or short list.
    /// </summary>
    public float GetValueFor ( Pawn.AttackInput attackInput, int randomIndex, Dictionary<Pawn.AttackInput, List<float>> dict )
    {
        float result = 0;
        List<float> tempList;
        if ( dict.TryGetValue ( attackInput, out tempList ) )
        {
            if ( randomIndex > 0 )
            {
                result = tempList [ randomIndex - 1 ];
            }
            else
            {
                result = tempList [ 0 ];
            }
        }
        return result;
    }

    /// <summary>
    /// Returns 0 outside the TeamCombo super-move state; otherwise it uses the current time of the
    /// first Attack clip at a fixed 30 frames per second, truncated toward zero. Example: 1.25 s
    /// gives 37.5, returned as 37.
    /// </summary>
    public int GetCurrentTeamComboFrame ( )
    {
        const int FRAME_RATE = 30;
        int frame = 0;
        if ( FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo )
        {
            List<AnimInfo> animInfoList;
            GetAnimListForState ( Pawn.PawnState.Attack, out animInfoList );
            if ( animInfoList == null )
            {
                Debug.LogError ( pawnModel.ToString () + " no anims found for pawnState " + Pawn.GetPawnStateString ( Pawn.PawnState.Attack ) );
            }
            else
            {
                AnimInfo animInfo = animInfoList[ 0 ];
                frame = (int)( animationComponent [ animInfo.animClipName ].time * FRAME_RATE );
            }
        }
        return frame;
    }
}
