// ---
// Team Combo Manager
//
// Handle the logic of the team combo
// ---
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

/// <summary>
/// Drives the team combo as a chain of steps deferred to the next frame. Event handlers and public
/// calls only raise the should... flags, and Update turns each flag into one step on the main loop.
/// A normal run goes TriggerTeamCombo, TeamComboTransitionIn, OnTeamComboReadyToLaunchAnim,
/// TeamComboStart, one QTE per OnTeamComboSlowMotion, TeamComboTransitionOut,
/// OnTeamComboEndAnimEnded and TeamComboEnd. It then finishes either in End or in a post phase that
/// also ends in End.
/// </summary>
public class TeamComboManager : MonoBehaviour
{
    /// <summary>
    /// Off means no combo is running and Playing covers the combo animation between QTEs. QTE is
    /// set only by OnTeamComboSlowMotion and is left through OnQTESuccess or OnQTETimeOut.
    /// </summary>
    public enum State
    {
        Off,
        Playing,
        QTE
    }
    /// <summary>
    /// When set, the debug point grids of the QTE settings are created in Start, shown as each QTE
    /// is built and destroyed in OnDestroy.
    /// </summary>
    public bool showPointGrid;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so GetInstance returns null before the component
    /// wakes and after it is destroyed; if several exist, the last one to wake wins.
    /// </summary>
    private static TeamComboManager instance;

    State currentState_;
	
	// list of attack names of all the pawns in Turtle Power (cache)
	private string[] _turtlePowerPawnNames;

    private Pawn instigator_;
    public Pawn instigator {
        get {
            return instigator_;
        }
        // Assigning null stores null but leaves instigatorPpc at its previous value, since the
        // controller is only fetched for a non-null pawn.
        set {
            instigator_ = value;
            if(instigator_)
                instigatorPpc = instigator_.GetComponent<PawnPlayerController>();
        }
    }
    public Pawn target {get;set;}
    public PawnPlayerController instigatorPpc {get;set;}
    /// <summary>
    /// When true, OnSpawnEnemy starts the combo directly on the spawned enemy, skipping
    /// TriggerTeamCombo and the transition in. TeamComboStart then takes the turtle count from
    /// teamComboTurtleCount instead of the score multiplier.
    /// </summary>
    public bool triggerTeamComboOnStart {get;set;}
    public int teamComboTurtleCount {get;set;}

    //shouldTeamComboTransitionIn: launch coroutine for the transition in
    public bool shouldTeamComboTransitionIn {get;set;}
    //shouldTeamComboTransitionOut: launch coroutine for the transition out
    public bool shouldTeamComboTransitionOut {get;set;}
    public bool shouldTeamComboPostPhaseStart {get;set;}
    public bool shouldTeamComboPostPhaseEnd {get;set;}
    //shouldStartTeamCombo: start the team combo once AnimationController has gone to animation state startPlaying
    public bool shouldStartTeamCombo {get;set;}
    //shouldStopTeamCombo: stop the team combo once AnimationController has gone to animation state endPlaying
    public bool shouldStopTeamCombo {get;set;}
    public Camera cameraDefault {get;set;}
    public Camera cameraTeamCombo {get;set;}
    //cameraUI: camera that displays UI in front of the team combo camera
    public Camera cameraUI {get;set;}
    GrayscaleEffect grayscale {get;set;}
    public GameObject animatedPawnLocatorGo {get;set;}
    public GameObject animatedCameraGo {get;set;}
    public List<string> cameraAnimNames {get;set;}
    public List<string> pawnLocatorAnimNames {get;set;}

    public GameObject animatedBackgroundGo {get;set;}
    public tk2dSpriteAnimator animatedBackground {get;set;}
    public GameObject animatedBackgroundGo2 {get;set;}
    public tk2dSpriteAnimator animatedBackground2 {get;set;}
    //the number of turtles involved in the combo (excluding NPC) [2-4]
    public int turtleCount {get;set;}
    //how many scene cuts have occured?
    public int sceneCutCount {get;set;}
    //difficulty setting of the QTE
    public int qteDifficultyLevel {get;set;}
    //is the QTE successfully completed
    public bool success {get;set;}
    /// <summary>
    /// Filled in Start from four tweakables and read by GetCurrentQTEDamage, one entry per QTE of a
    /// combo.
    /// </summary>
    public int[] QTEDamage {get;set;}
        
    // should not involve player in teamCombo when he's already in Turtle Power
    public bool excludePlayerInTurtlePower {get;set;}
    public State currentState
    {
        get
        {
            return currentState_;
        }
        set
        {
            currentState_ = value;
        }
    }
    public QTESequence qteSequence {get;set;}
    /// <summary>
    /// Counts the QTEs started during the current combo. OnTeamComboSlowMotion increments it and
    /// ResetVariables clears it to 0, so it is 1-based while a QTE is running.
    /// </summary>
    public int qteNumber {get;set;}
	
	// list of attack names of all the pawns in Turtle Power (accounting for all orders)
	public string[] turtlePowerPawnNames
	{
		get
		{
			// Built on first read once the player pawn exists and then kept, so a later change of
			// player turtle does not reorder it. While PawnManager or the player pawn is missing
			// the getter returns null and tries again on the next read. The player's own turtle is
			// always first, e.g. playing Don gives don, mick, raph, leo.
			if(_turtlePowerPawnNames == null && PawnManager.GetInstance() != null && PawnManager.GetInstance().GetPlayerPawn() != null)
			{
				_turtlePowerPawnNames = new string[4];
				PawnPlayer.TurtleName turtle = PawnManager.GetInstance().GetPlayerPawn().turtleName;
				if(turtle == PawnPlayer.TurtleName.Leo)
				{
					_turtlePowerPawnNames[0] = "leo"; _turtlePowerPawnNames[1] = "raph"; _turtlePowerPawnNames[2] = "don"; _turtlePowerPawnNames[3] = "mick";
				}
				else if(turtle == PawnPlayer.TurtleName.Raph)
				{
					_turtlePowerPawnNames[0] = "raph"; _turtlePowerPawnNames[1] = "leo"; _turtlePowerPawnNames[2] = "mick"; _turtlePowerPawnNames[3] = "don";
				}
				else if(turtle == PawnPlayer.TurtleName.Don)
				{
					_turtlePowerPawnNames[0] = "don"; _turtlePowerPawnNames[1] = "mick"; _turtlePowerPawnNames[2] = "raph"; _turtlePowerPawnNames[3] = "leo";
				}
				else
				{
					_turtlePowerPawnNames[0] = "mick"; _turtlePowerPawnNames[1] = "leo"; _turtlePowerPawnNames[2] = "don"; _turtlePowerPawnNames[3] = "raph";
				}				
			}
			
			return _turtlePowerPawnNames;
		}
	}

    public void Awake()
    {
        instance = this;
    }

    public static TeamComboManager GetInstance() // one liner getter to access dynamically in SpawnItem
    {
        return instance;
    }

	// Use this for initialization
	void Start ()
    {
        // Camera.main is captured once here, and it is the camera ToggleCamera flips on and off.
        cameraDefault = Camera.main;

        GameObject cameraGo = GameObject.Find("CameraTeamCombo");
        if(cameraGo)
        {
            cameraTeamCombo = cameraGo.GetComponent<Camera>();
            if(cameraTeamCombo != null)
            {
                grayscale = cameraTeamCombo.GetComponent<GrayscaleEffect>();
            }
        }
        cameraGo = GameObject.Find("CameraTeamComboUI");
        if(cameraGo)
        {
            cameraUI = cameraGo.GetComponent<Camera>();
        }
        animatedPawnLocatorGo = GameObject.Find("AnimatedPawnLocator");
        animatedCameraGo = GameObject.Find("AnimatedCamera");

        
        // The clip names are stored in the order the Animation component enumerates them, and
        // PlayAnim picks them by teamComboIndex minus one, so the first listed clip plays for
        // index 1. Unlike the cameras and backgrounds, both animated objects are used here without
        // a presence check, so they must exist in the scene.
        cameraAnimNames = new List<string>();
        foreach(AnimationState anim in animatedCameraGo.animation)
        {
            cameraAnimNames.Add(anim.name);
        }
        pawnLocatorAnimNames = new List<string>();
        foreach(AnimationState anim in animatedPawnLocatorGo.animation)
        {
            pawnLocatorAnimNames.Add(anim.name);
        }

        animatedBackgroundGo = GameObject.Find("Background1");
        if(animatedBackgroundGo)
        {
            animatedBackground = animatedBackgroundGo.GetComponent<tk2dSpriteAnimator>();
        }

        animatedBackgroundGo2 = GameObject.Find("Background2");
        if(animatedBackgroundGo2)
        {
            animatedBackground2 = animatedBackgroundGo2.GetComponent<tk2dSpriteAnimator>();
        }
        GameParameters.GetInstance().LoadQTESettings();
        if(showPointGrid)
        {
            GameParameters.GetInstance().qteSettings.qteTapSettingsList[qteDifficultyLevel].InitDebugGridPoint();
        }
        // Must be created before ResetVariables below, which calls qteSequence.Reset().
        qteSequence = new QTESequence();
        // The round stores a 1-based difficulty while the settings lists are indexed from 0, so a
        // round difficulty of 1 reads entry 0 of every QTE settings list.
        qteDifficultyLevel = PawnManager.GetInstance().currentRoundInfo.qteDifficultyLevel - 1;

        
        // Index i holds the damage for QTE number i + 1 of a combo; GetCurrentQTEDamage reads it
        // with qteNumber - 1.
        QTEDamage = new int[4];
        QTEDamage[0] = Tweakables.QTEdamage_01;
        QTEDamage[1] = Tweakables.QTEdamage_02;
        QTEDamage[2] = Tweakables.QTEdamage_03;
        QTEDamage[3] = Tweakables.QTEdamage_04;

        ResetVariables();



        
        // Listen to events
        GameEventManager.OnGameRestart +=OnGameRestart;
        // Every handler subscribed here is removed again in OnDestroy, since the static events
        // would otherwise keep delegates into a destroyed component.
        GameEventManager.OnSpawnEnemy += OnSpawnEnemy;
        GameEventManager.OnPawnStateChange += OnPawnStateChange;
        GameEventManager.OnTeamComboSlowMotion += OnTeamComboSlowMotion;
        GameEventManager.OnTeamComboBackground += OnTeamComboBackground;
        GameEventManager.OnTeamComboSceneCut += OnTeamComboSceneCut;
        GameEventManager.OnTeamComboEnd += OnTeamComboEnd;
        GameEventManager.OnTeamComboReadyToLaunchAnim += OnTeamComboReadyToLaunchAnim;
        GameEventManager.OnTeamComboEndAnimEnded += OnTeamComboEndAnimEnded;
        GameEventManager.OnAnimHitTrigger += OnAnimHitTrigger;
    }

    void OnDestroy()
    {
        if(showPointGrid)
        {
            GameParameters.GetInstance().qteSettings.qteTapSettingsList[qteDifficultyLevel].DestroyDebugGridPoint();
        }
        GameEventManager.OnGameRestart -=OnGameRestart;
        GameEventManager.OnSpawnEnemy -= OnSpawnEnemy;
        GameEventManager.OnPawnStateChange -= OnPawnStateChange;   
        GameEventManager.OnTeamComboSlowMotion -= OnTeamComboSlowMotion;
        GameEventManager.OnTeamComboBackground -= OnTeamComboBackground;
        GameEventManager.OnTeamComboSceneCut -= OnTeamComboSceneCut;
        GameEventManager.OnTeamComboEnd -= OnTeamComboEnd;  
        GameEventManager.OnTeamComboReadyToLaunchAnim -= OnTeamComboReadyToLaunchAnim;
        GameEventManager.OnTeamComboEndAnimEnded -= OnTeamComboEndAnimEnded;
        GameEventManager.OnAnimHitTrigger -= OnAnimHitTrigger;
        instance = null;
    }

    void OnGameRestart()
    {
        ResetVariables();
    }

    /// <summary>
    /// Returns to the idle state between combos. It drops all pending step flags, clears the QTE
    /// sequence and counter, resets turtleCount to its minimum of 2 and sceneCutCount to 1. It also
    /// sets success to true, so a new combo counts as successful until a QTE times out.
    /// </summary>
    void ResetVariables()
    {
        currentState = State.Off;
        shouldTeamComboTransitionIn = false;
        shouldTeamComboTransitionOut = false;
        shouldTeamComboPostPhaseStart = false;
        shouldTeamComboPostPhaseEnd = false;
        shouldStartTeamCombo = false;
        shouldStopTeamCombo = false;
        qteSequence.Reset();
        qteNumber = 0;
        turtleCount = 2;
        sceneCutCount = 1;
        success = true;
    }

    /// <summary>
    /// QTE completion is polled first, then the flags are consumed in a fixed order, each cleared
    /// before its step runs. A flag raised by a step runs in the same frame only if its check comes
    /// further down; e.g. TeamComboEnd raises shouldTeamComboPostPhaseStart, which runs on the next
    /// frame. Stop is handled before start, so if both are pending the old combo is torn down
    /// before the new one begins.
    /// </summary>
    void Update()
    {
        // OnQTESuccess moves the state back to Playing, so a completed sequence is acted on once
        // per QTE.
        if(currentState == State.QTE)
        {
            if(qteSequence.IsCompleted()) // QTE success !
            {
                OnQTESuccess();
            }
        }
        if(shouldTeamComboTransitionIn)
        {
            shouldTeamComboTransitionIn = false;
            TeamComboTransitionIn();
        }
        if(shouldTeamComboTransitionOut)
        {
            shouldTeamComboTransitionOut = false;
            TeamComboTransitionOut();
        }
        if(shouldTeamComboPostPhaseStart)
        {
            shouldTeamComboPostPhaseStart = false;
            TeamComboPostPhaseStart();
        }
        if(shouldTeamComboPostPhaseEnd)
        {
            shouldTeamComboPostPhaseEnd = false;
            TeamComboPostPhaseEnd();
        }
        if(shouldStopTeamCombo)
        {
            shouldStopTeamCombo = false;
            TeamComboEnd();
        }
        if(shouldStartTeamCombo)
        {
            shouldStartTeamCombo = false;
            TeamComboStart();
        }
    }
    
    /// <summary>
    /// Only records the target and asks for the transition in; a null hitable is ignored. The combo
    /// itself begins once OnTeamComboReadyToLaunchAnim fires.
    /// </summary>
    public void TriggerTeamCombo(Hitable targetHitable)
    {
        if(targetHitable)
        {
            target = targetHitable.GetComponent<Pawn>();
            shouldTeamComboTransitionIn = true;
        }
    }

    void TeamComboTransitionIn()
    {
        FightManager.GetInstance().superMoveState = FightManager.SuperMoveState.TeamComboTransitionIn;
        GameEventManager.LaunchTeamComboUIBeginningAnim();
    }

    void TeamComboTransitionOut()
    {
        FightManager.GetInstance().superMoveState = FightManager.SuperMoveState.TeamComboTransitionOut;
        // Passes a motion factor of 0 for the outro; TeamComboEnd passes 1.0 again.
        GameEventManager.TeamComboVariableMotionChange(0.0f);

        GameEventManager.LaunchTeamComboUIEndAnim(success); // launch coroutine in UI that will end with "TeamComboEnd" to continue the process of ending the Team Combo
        // A failed combo turns on the grayscale effect of the team combo camera; TeamComboStart
        // turns it off again for the next combo.
        if(!success && grayscale != null)
        {
            grayscale.enabled = true;
        }
    }

    /// <summary>
    /// TeamComboEnd requests this step only when success is true. The instigator is the player pawn
    /// set in TeamComboStart. The follow-up attack scales with turtleCount: 2 plays
    /// PostTurtlePowerAttack2 with effect 1, 3 plays attack 3 with effect 2, and any other count
    /// plays attack 4 with effect 3.
    /// </summary>
    void TeamComboPostPhaseStart()
    {
        FightManager.GetInstance().superMoveState = FightManager.SuperMoveState.PostTeamCombo;
        PawnAnimController instigatorPawnAnimController = instigatorPpc.GetComponent<PawnAnimController>();
        if(turtleCount == 2)
        {
            SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.TurtlePowerPostEffect1);
            instigatorPawnAnimController.PlayAnim(Pawn.PawnState.PostTurtlePowerAttack2);
        }
        else if(turtleCount == 3)
        {
            SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.TurtlePowerPostEffect2);
            instigatorPawnAnimController.PlayAnim(Pawn.PawnState.PostTurtlePowerAttack3);
        }
        else
        {
            SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.TurtlePowerPostEffect3);
            instigatorPawnAnimController.PlayAnim(Pawn.PawnState.PostTurtlePowerAttack4);
        }
    }

    /// <summary>
    /// Any pawn's hit trigger during the post combo phase starts a 0.2 fade out.
    /// </summary>
    void OnAnimHitTrigger(Pawn pawn)
    {
        if(FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.PostTeamCombo)
        {
            GameEventManager.FadeOut(0.2f);
        }
    }

    /// <summary>
    /// Only a four-turtle combo is recorded, with the round passed as currentRound + 1, e.g. round
    /// index 2 is stored as 3.
    /// </summary>
    void TeamComboPostPhaseEnd()
    {
        if(turtleCount == 4)
        {
            PlayerParameters.getInstance().SetDidPerfectTeamComboOnStoryRound(PawnManager.GetInstance().currentRound + 1);
        }
        End();
    }



    /// <summary>
    /// The start is only flagged here, so it waits until the next Update.
    /// </summary>
    void OnTeamComboReadyToLaunchAnim()
    {
        shouldStartTeamCombo = true;
    }

    /// <summary>
    /// turtleCount comes from teamComboTurtleCount when the combo was triggered on start, otherwise
    /// from the score multiplier plus one. It is then raised to at least 2: a multiplier of 2 gives
    /// 3 turtles, while a multiplier of 0 gives 1, clamped to 2. One ally fewer than turtleCount is
    /// spawned, since the player is one of the turtles.
    /// </summary>
    void TeamComboStart()
    {
        if(triggerTeamComboOnStart)
        {
            turtleCount = teamComboTurtleCount;
        }
        else
        {
            turtleCount = ScoreManager.GetInstance().superMoveMultiplier+1;

        }
        if(turtleCount < 2)
        {
            turtleCount = 2;
        }
        currentState = State.Playing;
        
        PawnPlayer playerPawn = PawnManager.GetInstance().GetPlayerPawn();
        instigator = playerPawn;

        //spawn all Pawns for the team combo
        PawnManager.GetInstance().SpawnPlayerAllies(turtleCount-1);

        // target must be set by now, by TriggerTeamCombo or OnSpawnEnemy, because it is
        // dereferenced here and in every setup step below.
        FightManager.GetInstance().teamComboTarget = target.GetComponent<Hitable>();
        FightManager.GetInstance().superMoveState = FightManager.SuperMoveState.TeamCombo;

        // These setup steps are undone in reverse order by TeamComboEnd.
        ChangePhysics(true);
        ChangePawnOrientation(true);
        ChangePosition(true);
        ToggleCamera();
        if(grayscale != null)
        {
            grayscale.enabled = false;
        }
        PlayAnim();
    }

    /// <summary>
    /// Only sets a flag, so TeamComboEnd runs in the next Update.
    /// </summary>
    void OnTeamComboEndAnimEnded()
    {
        shouldStopTeamCombo = true;
    }

    /// <summary>
    /// Undoes TeamComboStart in reverse: motion factor back to 1, state Off, animations stopped and
    /// the camera toggled back. Pawns are then returned to the default position, orientation and
    /// gravity. A target left with hp at or below zero is put in IdleGround.
    /// </summary>
    void TeamComboEnd()
    {
        GameEventManager.TeamComboVariableMotionChange(1.0f);

        currentState = State.Off;
        StopAnim();
        ToggleCamera();
        ChangePosition(false);     
        ChangePawnOrientation(false);
        ChangePhysics(false);

        if(target.hp <= 0)
        {
            PawnAnimController targetPawnAnimController = target.GetComponent<PawnAnimController>();           
            targetPawnAnimController.PlayAnim(Pawn.PawnState.IdleGround);
        }
		
		// The count passed is turtleCount when the player was excluded and turtleCount - 1
		// otherwise, e.g. 3 turtles unspawn 3 or 2 allies.
		if(excludePlayerInTurtlePower)
			PawnManager.GetInstance().UnspawnPlayerAllies(turtleCount);
		else
        	PawnManager.GetInstance().UnspawnPlayerAllies(turtleCount-1);

        // turtleCount is at least 2 after TeamComboStart, so success decides between the post
        // phase and an immediate End.
        if(turtleCount >= 2 && success)
        {
            shouldTeamComboPostPhaseStart = true;
        }
        else
        {
            End();
        }
    }

    /// <summary>
    /// Shared by the failure path of TeamComboEnd and by TeamComboPostPhaseEnd; clears
    /// superMoveState and all combo variables.
    /// </summary>
    void End()
    {
        FightManager.GetInstance().superMoveState = FightManager.SuperMoveState.Off;
        ResetVariables();
    }

    /// <summary>
    /// Each call flips the default camera and sets the combo and UI cameras to the opposite. The
    /// two calls, in TeamComboStart and TeamComboEnd, therefore restore the starting setup.
    /// Background1 is shown and played only while the combo camera is on.
    /// </summary>
    void ToggleCamera()
    {
        cameraDefault.enabled = !cameraDefault.enabled;
        cameraTeamCombo.enabled = !cameraDefault.enabled;
        cameraUI.enabled = !cameraDefault.enabled;

        // Let's mess with the backgrounds as well
        if(animatedBackground)
        {
            if(cameraTeamCombo.enabled)
            {
                // Rotated so it is always on top of the camera
                animatedBackground.transform.localEulerAngles = new Vector3(0, 0, 0);
                animatedBackground.renderer.enabled = true;

                animatedBackground.Play();
            }
            else
            {
                animatedBackground.renderer.enabled = false;
                animatedBackground.Stop();
            }
        }
    }
        
    /// <summary>
    /// An animation event chooses the background: damage 1 selects Background1 and any other value
    /// Background2. soundWoosh becomes the selected one's z rotation, and the other is hidden and
    /// stopped. Both backgrounds are used without a presence check, so both must exist for this
    /// handler.
    /// </summary>
    void OnTeamComboBackground(Pawn pawn, AnimationEventInfo aei)
    {
        tk2dSpriteAnimator selectedAnimator = null;
        tk2dSpriteAnimator unselectedAnimator = null;
        
        if(aei.damage == 1)
        {
            selectedAnimator = animatedBackground;
            unselectedAnimator = animatedBackground2;
        }
        else
        {
            selectedAnimator = animatedBackground2;
            unselectedAnimator = animatedBackground;
        }

        // Rotated so it is always on top of the camera
        selectedAnimator.transform.localEulerAngles = new Vector3(0, 0, aei.soundWoosh);
        selectedAnimator.renderer.enabled = true;

        selectedAnimator.Play();

        unselectedAnimator.renderer.enabled = false;
        unselectedAnimator.Stop();
    }
        
    /// <summary>
    /// Skips TriggerTeamCombo and the UI transition in; the combo starts on the next Update with
    /// the new enemy as target.
    /// </summary>
    void OnSpawnEnemy(Pawn enemy)
    {
        if(triggerTeamComboOnStart)
        {
            target = enemy;
            shouldStartTeamCombo = true;
        }
    }

    /// <summary>
    /// Applied to every ally and to the target; unlike ChangePosition and PlayAnim, no pawn is
    /// skipped here.
    /// </summary>
    void ChangePawnOrientation(bool straight)
    {
        foreach(Pawn allyPawn in PawnManager.GetInstance().allyPawns)
        {
            ChangePawnOrientation(straight, allyPawn);
        }
        ChangePawnOrientation(straight, target);
    }

    /// <summary>
    /// Straightening touches only the child holding the Animation component. Restoring also resets
    /// the root rotation and turns that child to (0, 90, pawnAngle). Pawns without an Animation
    /// child are left as they are.
    /// </summary>
    void ChangePawnOrientation(bool straight, Pawn pawn)
    {
        Animation anim = pawn.GetComponentInChildren<Animation>();

        if(anim)
        {
            GameObject animGo = anim.gameObject;

            if(straight)
                animGo.transform.rotation = Quaternion.identity;
            else
            {
                pawn.transform.rotation = Quaternion.identity;
                animGo.transform.rotation = Quaternion.Euler(0,90,pawn.pawnAngle);
            }
        }
    }

    /// <summary>
    /// During the combo every ally is placed on this manager's position, except the player when
    /// excludePlayerInTurtlePower is set. Afterwards all allies, the player included, go to (0, 0,
    /// pawnDefaultPositionZ). The target is parented to the bn_NPC bone of the animated locator so
    /// it follows the locator animation, and is unparented when the combo ends.
    /// </summary>
    void ChangePosition(bool teamCombo)
    {
        Vector3 pawnPosition = new Vector3(0, 0, Tweakables.pawnDefaultPositionZ);
        if(teamCombo)
        {
            pawnPosition = gameObject.transform.position;
        }

        foreach(Pawn allyPawn in PawnManager.GetInstance().allyPawns)
        {
            if(teamCombo && excludePlayerInTurtlePower && allyPawn == PawnManager.GetInstance().GetPlayerPawn())
            {
                // Don't touch the player's position, it will lurk in the background
            }
            else
            {
                allyPawn.transform.position = pawnPosition;
            }
        }
        target.transform.position = pawnPosition;
        if(teamCombo)
        {
            Transform boneTransform = Helper.FindTransform(animatedPawnLocatorGo.transform, "bn_NPC");
            if(boneTransform)
            {
                // If the bone is missing, the target stays unparented at the manager position.
                target.transform.parent = boneTransform;
                target.transform.localPosition = Vector3.zero;
                target.transform.localRotation = Quaternion.identity;
            }
        }
        else
        {
            target.transform.parent = null;
        }
    }

    /// <summary>
    /// Gravity is off for the combo and on again afterwards; velocities are zeroed both ways, so no
    /// pawn carries motion into or out of the combo.
    /// </summary>
    void ChangePhysics(bool teamCombo)
    {
        bool useGravity = true;
        if(teamCombo)
        {
            useGravity = false;
        }
        foreach(Pawn allyPawn in PawnManager.GetInstance().allyPawns)
        {
            allyPawn.rigidbody.useGravity = useGravity;
            allyPawn.rigidbody.velocity = Vector3.zero;
        }

        target.rigidbody.useGravity = useGravity;
        target.rigidbody.velocity = Vector3.zero;
    }

    /// <summary>
    /// teamComboIndex is 1-based and picks the same clip index for the camera and the pawn locator,
    /// e.g. index 2 plays the second clip of each. Each ally's TeamCombo attack info gets this
    /// number before ProcessAnimIdUsed, and the target only idles.
    /// </summary>
    void PlayAnim()
    {
        PawnAnimController pawnAnimController = null;
        int animId = PawnManager.GetInstance().teamComboIndex;

        animatedCameraGo.animation.Play(cameraAnimNames[animId-1]);
        animatedPawnLocatorGo.animation.Play(pawnLocatorAnimNames[animId-1]);

        for(int i = 0; i < PawnManager.GetInstance().allyPawns.Count; i++)
        {
            Pawn allyPawn = PawnManager.GetInstance().allyPawns[i];
            if(excludePlayerInTurtlePower && allyPawn == PawnManager.GetInstance().GetPlayerPawn())
            {
                continue; // skip him, he doesn't need to play any animation (since he should already be in Turtle Power and doing an attack instead)
            }
            AttackInfo attackInfo = GameParameters.GetInstance().GetAttackInfoForInput(allyPawn.pawnName, Pawn.AttackInput.TeamCombo);
            attackInfo.animIdNumberUsed = animId;
            attackInfo.ProcessAnimIdUsed();
            allyPawn.attackInfo = attackInfo;

            pawnAnimController = allyPawn.GetComponent<PawnAnimController>();
            pawnAnimController.PlayAnim(Pawn.PawnState.Attack);
        }

        pawnAnimController = target.GetComponent<PawnAnimController>();
        pawnAnimController.PlayAnim(Pawn.PawnState.Idle);
    }


    /// <summary>
    /// Stops the camera and locator animations and puts all allies, the excluded player included,
    /// back to Idle.
    /// </summary>
    void StopAnim()
    {
        animatedCameraGo.animation.Stop();
        animatedPawnLocatorGo.animation.Stop();

        foreach(Pawn allyPawn in PawnManager.GetInstance().allyPawns)
        {
            PawnAnimController pawnAnimController = allyPawn.GetComponent<PawnAnimController>();

            pawnAnimController.PlayAnim(Pawn.PawnState.Idle);
        }
    }

    /// <summary>
    /// Asks for the transition out, the same request made by the last scene cut or a QTE timeout.
    /// </summary>
    void OnTeamComboEnd(Pawn pawn, AnimationEventInfo animationEventInfo)
    {
        shouldTeamComboTransitionOut = true;
    }

    void OnPawnStateChange(Pawn pawn_, Pawn.PawnState oldState, Pawn.PawnState newState)
    {
        if(currentState != State.Off)
        {
            if(pawn_ == instigator && Pawn.IsAttackState(oldState) && newState == Pawn.PawnState.Idle)
            {
            }
        }
        else
        {

            // With no combo running, a non-enemy pawn going from a post turtle power attack to
            // Idle ends the post phase through shouldTeamComboPostPhaseEnd.
            if(FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.PostTeamCombo)
            {
                if(!pawn_.isEnemy && Pawn.IsPostTurtlePowerAttackState(oldState) && newState == Pawn.PawnState.Idle)
                {
                    shouldTeamComboPostPhaseEnd = true;
                }
            }
        }
    }

    /// <summary>
    /// Starts a QTE only from Playing, so a repeated event during a QTE is ignored.
    /// </summary>
    void OnTeamComboSlowMotion(Pawn pawn, AnimationEventInfo aei)
    {
        if(currentState == State.Playing)
        {
            currentState = State.QTE;
            qteNumber++;

            // The tutorial modifier both slows motion and lengthens the window: with QTETimeScale
            // 0.2 and a modifier of 2 the factor becomes 0.1, and a QTEDuration of 3 becomes 6
            // seconds.
            float qteTimerModifierConst = SOLRALIOTutosManager.instance.GetQTETimerModifier();

            float timeScale = Tweakables.QTETimeScale / qteTimerModifierConst;
            GameEventManager.TeamComboVariableMotionChange(timeScale);
            float qteDuration = Tweakables.QTEDuration * qteTimerModifierConst;
            // Started by name so that OnQTESuccess can cancel the timeout with StopCoroutine using
            // the same string.
            StartCoroutine("SetQTEDuration", qteDuration);

            Vector3 targetScreenPosition = Vector3.zero;
            // The QTE is placed over the target by trying the main bone, then the alternate one,
            // and falling back to the screen centre if neither exists. The z is then dropped so
            // only screen x and y remain.
            Transform boneTransform = Helper.FindTransform(target.transform, Tweakables.teamComboNPCQTEBone);
            if(boneTransform == null)
            {
                // try the alternate bone as well
                boneTransform = Helper.FindTransform(target.transform, Tweakables.alternateNPCQTEBone);

                if(boneTransform == null)
                {
                    Logger.LogWarning(Logger.Mask_TeamCombo, target.gameObject + " doesn't have bone " + Tweakables.alternateNPCQTEBone + " or " + Tweakables.teamComboNPCQTEBone + " for QTE. Will use screen center");
                    targetScreenPosition = new Vector3(Screen.width / 2.0f, Screen.height / 2.0f, 0.0f);
                }
                else
                {
                    Logger.LogWarning(Logger.Mask_TeamCombo, target.gameObject + " using bone " + Tweakables.alternateNPCQTEBone + " for QTE");
                }
            }

            if(boneTransform)
            {
                targetScreenPosition = cameraTeamCombo.WorldToScreenPoint(boneTransform.transform.position);
            }
            targetScreenPosition = new Vector3(targetScreenPosition.x, targetScreenPosition.y, 0.0f);

            // The pawn raising the event must be a PawnPlayer, and its turtle picks the QTE: Raph
            // taps, Leo swipes, Don drags and any other turtle gets a super swipe. qteSequence is
            // emptied first so it holds only this QTE's steps.
            PawnPlayer pawnPlayer = (PawnPlayer)pawn;
            qteSequence.Reset();
            QTEEvent.EQTEEventType qteType;

            if(pawnPlayer.turtleName == PawnPlayer.TurtleName.Raph)
            {
                qteType = QTEEvent.EQTEEventType.Tap;
                AddTapQTE(targetScreenPosition);
            }
            else
            if(pawnPlayer.turtleName == PawnPlayer.TurtleName.Leo)
            {
                qteType = QTEEvent.EQTEEventType.Swipe;
                AddSwipeQTE(targetScreenPosition);
            }
            else
            if(pawnPlayer.turtleName == PawnPlayer.TurtleName.Don)
            {
                qteType = QTEEvent.EQTEEventType.Drag;
                AddDragQTE(targetScreenPosition);
            }
            else
            {
                qteType = QTEEvent.EQTEEventType.SuperSwipe;
                AddSuperSwipeQTE(targetScreenPosition);
            }
            GameEventManager.QTEStart(qteType);
        }
    }

    /// <summary>
    /// Shared by both the success and the timeout paths.
    /// </summary>
    void OnQTEEnd()
    {
        GameParameters.GetInstance().qteSettings.qteTapSettingsList[qteDifficultyLevel].HideDebugGrid();
    }


    /// <summary>
    /// Runs when the delay ends before success. It marks the combo failed, hides the UI camera and
    /// requests the transition out, which later makes TeamComboEnd skip the post phase.
    /// </summary>
    void OnQTETimeOut()
    {
        success = false;
        currentState = State.Playing;
        cameraUI.enabled = false;
        OnQTEEnd();
        shouldTeamComboTransitionOut = true;
    }
    
    /// <summary>
    /// Restores the motion factor to 1 and cancels the pending timeout. The combo then plays on
    /// until the next slow motion event, the last scene cut or OnTeamComboEnd.
    /// </summary>
    void OnQTESuccess()
    {
        GameEventManager.TeamComboVariableMotionChange(1.0f);
        GameEventManager.QTESucess();

        StopCoroutine("SetQTEDuration");
        currentState = State.Playing;
        OnQTEEnd();
    }
    
    IEnumerator SetQTEDuration(float delayTime)
    {
        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(delayTime);

        OnQTETimeOut();
    }

    // InGamePopUp callbaks
    public void OnTap()
    {
        // Completing the sequence here lets the next completion check in Update run OnQTESuccess.
        if(currentState == State.QTE)
        {
            qteSequence.ForceCompleteSucess();
        }
    }

    /// <summary>
    /// QTEInteraction is raised on every call. Outside a QTE the result is false, and the touch's
    /// last processed index is moved to its final point, marking every point recorded so far as
    /// processed.
    /// </summary>
    public bool ProcessSwipe(bool touchEnded, TouchInput arTouch)
    {
        GameEventManager.QTEInteraction();

        bool retVal = false;
        if(currentState == State.QTE)
        {
            retVal = qteSequence.ProcessSwipe(touchEnded, arTouch);
        }
        else
        {
            if(arTouch.pointArray.Count > 0)
            arTouch.lastProcessedPointIndex = arTouch.pointArray.Count-1;
        }
        return retVal;
    }

    /// <summary>
    /// Like ProcessSwipe, raises QTEInteraction on every call and returns false unless a QTE is
    /// running.
    /// </summary>
    public bool ProcessTap(Vector3 tapLocation)
    {
        GameEventManager.QTEInteraction();

        bool retVal = false;
        if(currentState == State.QTE)
        {
            retVal = qteSequence.ProcessTap(tapLocation);
        }
        return retVal;
    }

    ////////////////////////////////////
    // PawnAnimController's callbacks //
    ////////////////////////////////////
    void OnTeamComboSceneCut(Pawn pawn, AnimationEventInfo aei)
    {
        // sceneCutCount starts at 1, so the transition out comes on cut turtleCount - 1: with 3
        // turtles, the second cut raises the count to 3.
        sceneCutCount++;
        if(sceneCutCount == turtleCount)
        {
            shouldTeamComboTransitionOut = true; // last cut occured
        }
    }


    void AddSwipeQTE(Vector3 targetScreenPosition)
    {
        // A random pattern for the difficulty is turned into swipes, each arrow mapped to begin
        // and end points around the target position.
        QTESwipePattern swipePattern = GameParameters.GetInstance().qteSettings.qteSwipeSettingsList[qteDifficultyLevel].GetRandomSwipePattern();
        foreach(QTESwipeArrow qteSwipeArrow in swipePattern.arrowList)
        {
            Vector3 beginPoint;
            Vector3 endPoint;
            GameParameters.GetInstance().qteSettings.qteSwipeSettingsList[qteDifficultyLevel].GetArrowScreenPosition(targetScreenPosition, qteSwipeArrow, out beginPoint, out endPoint);
            qteSequence.AddSwipe(beginPoint, endPoint);
        }
        if(showPointGrid)
        {
            GameParameters.GetInstance().qteSettings.qteSwipeSettingsList[qteDifficultyLevel].ShowDebugGrid(targetScreenPosition);
        }
    }

    void AddTapQTE(Vector3 targetScreenPosition)
    {
        List<Vector3> tapPointList;
        
        // Every tap point from the difficulty's settings, placed around the target, becomes one
        // tap step.
        GameParameters.GetInstance().qteSettings.qteTapSettingsList[qteDifficultyLevel].GetTapScreenPoints(out tapPointList, targetScreenPosition);
        foreach(Vector3 tapPoint in tapPointList)
        {
            qteSequence.AddTap(tapPoint);
        }
        if(showPointGrid)
        {
            GameParameters.GetInstance().qteSettings.qteTapSettingsList[qteDifficultyLevel].ShowDebugGrid(targetScreenPosition);
        }
    }

    void AddDragQTE(Vector3 targetScreenPosition)
    {
        List<Vector3> dragPointList;
        GameParameters.GetInstance().qteSettings.qteDragSettingsList[qteDifficultyLevel].GetDragScreenPoints(out dragPointList, targetScreenPosition);
        
        // Drag steps are numbered from 1 in list order, e.g. three points get indices 1, 2 and 3,
        // and each also receives the target position.
        int dragQTEIndex = 1;
        foreach(Vector3 dragPoint in dragPointList)
        {
            qteSequence.AddDrag(dragPoint, targetScreenPosition, dragQTEIndex++);
        }
        if(showPointGrid)
        {
            GameParameters.GetInstance().qteSettings.qteDragSettingsList[qteDifficultyLevel].ShowDebugGrid(targetScreenPosition);
        }
    }

    void AddSuperSwipeQTE(Vector3 targetScreenPosition)
    {
        // The number of swipes is drawn at random from the difficulty's settings.
        int swipeCount = GameParameters.GetInstance().qteSettings.qteSuperSwipeSettingsList[qteDifficultyLevel].GetRandomSwipeCount();
        qteSequence.AddSuperSwipe(targetScreenPosition, swipeCount);
    }

    public int GetCurrentQTEDamage()
    {
        // Reads the damage of the QTE in progress or most recently started: qteNumber 1 gives
        // QTEDamage[0].
        return QTEDamage[qteNumber-1];
    }

}
