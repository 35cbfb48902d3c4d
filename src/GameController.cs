/*
 * Turns raw touch input from up to two fingers (finger ids 0 and 1) into combat commands: taps,
 * holds, single-target swipes, directional power-move swipes and two-finger gestures. The results
 * are written into FightManager's pawnTagInfo. Each Update advances the touch timers, checks for
 * holds, sends Unity's touch phases to TouchBegan, TouchMoved and TouchEnded, and then closes any
 * slot whose finger Unity stopped reporting. ProcessGesture decides between a tap and a swipe. A
 * swipe is first hit-tested against hitables; if nothing is hit, its direction segments are fed to
 * TriggerEmptySwipe. Input is blocked and unblocked through the ignoreInputs flags, which are
 * driven by HUD and GUI events subscribed in Start and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// When true, GetHitableListAtPointForSuperMove draws a short yellow vertical line at each
	/// floor point it tests, and the line stays visible for three seconds.
	/// </summary>
	public static bool debugSuperMoveSwipe = false;

	/// <summary>
	/// Swipe direction classes. None is the "nothing recognized yet" value for a touch's
	/// lastDirection and lastSubDirection and for currentMultiSwipeDirection.
	/// </summary>
	public enum Direction
	{
		Right = 0,
		Left,
		Up,
		Down,
		None,
	}

	//=================================================================//
	// Public and Visible In Inspector Variables
	//=================================================================//
	private List<GameObject> trailObjects;
	/// <summary>
	/// Set only by OnSuperMoveStateChange. While true, ProcessSwipe detects nothing,
	/// TriggerSingleTap ignores taps, holds are skipped, and each new touch raises
	/// EnemyTouchedDuringSuperInput.
	/// </summary>
	public bool superMoveMode { get; set; }
	/// <summary>
	/// Enables Debug.Log traces for touch begin, move and end, and for the missing-phase repairs.
	/// </summary>
	public bool debugTouchLog;
	/// <summary>
	/// Scratch buffer reused by TestPointForSwipe. It is cleared and refilled on every call, so its
	/// contents are valid only until the next call.
	/// </summary>
	public List<Hitable> superMoveHitableList;

	/// <summary>
	/// Exactly two slots are created in Start, one per handled finger id. TouchBegan's fallback
	/// indexes this list by fingerId, which is why UpdateTouches drops finger ids above 1.
	/// </summary>
	private List<TouchInput> touches;

	//=================================================================//
	// Variable
	//=================================================================//
	private PawnPlayer playerPawn;
	/// <summary>
	/// Captured together with playerPawn when the main player pawn spawns. ProcessCounter and
	/// TriggerSingleTap read the player's hp and current enemy through it.
	/// </summary>
	private PawnPlayerController playerPawnController;

	/// <summary>
	/// Chooses the orientation of keyboard normal hits: Up when true, Down when false. Start sets
	/// it to true.
	/// </summary>
	private bool keyboardHighHit { get; set; }
	/// <summary>
	/// The first direction recognized in a two-finger gesture; TriggerEmptySwipe compares the
	/// second finger's direction against it. It is reset to None when a second finger joins and
	/// after any trigger.
	/// </summary>
	private Direction currentMultiSwipeDirection = Direction.None;

	private void ToggleKeyboardHighHit()
	{
		keyboardHighHit = !keyboardHighHit;
 	}

    /// <summary>
    /// Created in Start; the only other use is the unsubscribe in OnDestroy.
    /// </summary>
    private SwipeMemory swipeMemory { get; set; }
    /// <summary>
    /// While true, Update skips all touch processing. HUD presses and non-running menu states set
    /// it immediately.
    /// </summary>
    private bool ignoreInputs { get; set; }
    /// <summary>
    /// A deferred request to clear ignoreInputs. Update honours it only after its own input step,
    /// so the Update that sees the request still skips touches and input resumes on the next frame.
    /// </summary>
    private bool shouldDisableIgnoreInputs { get; set; }

    // Use this for initialization
    void Start ()
	{
		trailObjects = new List<GameObject>();
		// Resets the static counter on TouchInput each time a controller starts, before its slots
		// are built.
		TouchInput.idCount = 0;

		touches = new List<TouchInput>();

		// Two iterations give one touch slot and one trail object per finger id.
		// ProcessTrailForPoint indexes trailObjects by finger id, so both lists must stay the same
		// length.
		for (int touchIndex = 0; touchIndex < 2; touchIndex++)
		{
			TouchInput touch = new TouchInput();
			touch.index = touchIndex;
			touches.Add( new TouchInput() );

			// Each finger gets its own instance of the trail prefab, loaded from the Resources
			// path held in Tweakables.
			GameObject trailObject = (GameObject) Instantiate( Resources.Load( Tweakables.swipeTrailPrefabPath ) );
			trailObjects.Add( trailObject );
		}

		superMoveMode = false;
		superMoveHitableList = new List<Hitable>();

		keyboardHighHit = true;

		swipeMemory = new SwipeMemory();
        ignoreInputs = false;
        shouldDisableIgnoreInputs = false;

		// Register to game events
		GameEventManager.OnPawnSpawned += OnPawnSpawned;
		// The events are static, so each subscription keeps this controller reachable from
		// GameEventManager until OnDestroy removes it with the matching -=.
		GameEventManager.OnGameRestart += OnGameRestart;
		GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
		GameEventManager.OnGUIStateChanged += OnGUIStateChanged;
        GameEventManager.OnHUDButtonPress += OnHUDButtonPress;
        GameEventManager.OnHUDButtonRelease += OnHUDButtonRelease;
    }

	void OnDestroy()
	{
		// Unregister to game events
		GameEventManager.OnPawnSpawned -= OnPawnSpawned;
		GameEventManager.OnGameRestart -= OnGameRestart;
		GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
		GameEventManager.OnGUIStateChanged -= OnGUIStateChanged;
        GameEventManager.OnHUDButtonPress -= OnHUDButtonPress;
        GameEventManager.OnHUDButtonRelease -= OnHUDButtonRelease;
		// swipeMemory is only assigned in Start, so it may be null if the object is destroyed
		// before Start has run.
		if ( swipeMemory != null )
		{
			swipeMemory.UnsubscribeFromGameEvents();
		}
    }

	/// <summary>
	/// Clears both slots but leaves the trails, superMoveMode and the ignore flags unchanged.
	/// </summary>
	public void OnGameRestart()
	{
		for ( int touchIndex = 0; touchIndex < touches.Count; touchIndex++ )
		{
			TouchInput arTouch = touches[touchIndex];
			arTouch.ResetVariables();
		}
	}

	/// <summary>
	/// Returns 0, 1 or 2. TouchBegan uses the count to choose between single-finger, second-finger
	/// and fallback handling.
	/// </summary>
	public int GetActiveTouchCount()
	{
		int count = 0;
		for ( int touchIndex = 0; touchIndex < touches.Count; touchIndex++ )
		{
			TouchInput arTouch = touches[touchIndex];
			if ( arTouch.active )
			{
				count++;
			}
		}

		return count;
	}

	private void OnSuperMoveStateChange( FightManager.SuperMoveState newSuperMoveState )
	{
		// Entering the state that FightManager reports as the super move start turns super mode
		// on. Any other state turns it off, but only if it was on; otherwise nothing happens. Both
		// switches reset the touches, so a gesture in progress never spans the change.
		if ( newSuperMoveState == FightManager.GetInstance().GetSuperMoveStartState() )
		{
			superMoveMode = true;
			ResetAllTouches();
		}
		else if ( superMoveMode )
		{
			superMoveMode = false;
			ResetAllTouches();
		}
	}

	/// <summary>
	/// Same loop as OnGameRestart, kept private for the super move transitions.
	/// </summary>
	private void ResetAllTouches()
	{
		for ( int touchIndex = 0; touchIndex < touches.Count; touchIndex++ )
		{
			TouchInput arTouch = touches[touchIndex];
			arTouch.ResetVariables();
		}
	}

    private void OnHUDButtonPress()
    {
        // Blocks input at once, so the finger pressing a HUD button is not also read as a game
        // touch.
        ignoreInputs = true;
    }

    private void OnHUDButtonRelease()
    {
        // Only schedules the unblock, so the release frame itself is still ignored.
        shouldDisableIgnoreInputs = true;
    }

    private void OnGUIStateChanged(GUIManager.MenuState menuState)
    {
        // Running or pre-tutorial states schedule an unblock; every other menu state blocks input
        // immediately.
        if (menuState == GUIManager.MenuState.GameRunning || menuState == GUIManager.MenuState.TempBeforeTuto)
        {
            shouldDisableIgnoreInputs = true;
        }
        else
        {
            ignoreInputs = true;
        }
    }

    void Update()
	{
        if (!ignoreInputs)
        {
	        // playerPawn stays null until OnPawnSpawned sees the main player pawn, so no touches
	        // are processed before that.
	        if (playerPawn != null)
	        {
		        ////////////////////////////////////////////////////////////////////////////////////
		        // Update Touches
		        ////////////////////////////////////////////////////////////////////////////////////
		        UpdateTouches();
		        UpdateTestWithKeys();
	        }
        }

        // if we're supposed to disable the ignoring
        if (shouldDisableIgnoreInputs == true)
        {
            // Done after the input step, which produces the one-frame delay described on
            // shouldDisableIgnoreInputs.
            shouldDisableIgnoreInputs = false;
            ignoreInputs = false;
        }
    }

	/// <summary>
	/// Runs three passes in a fixed order. First the timers advance, then holds are checked, then
	/// Unity's touches are dispatched. A final sweep ends slots that were not reported this frame.
	/// </summary>
	private void UpdateTouches()
	{
		for ( int arIndex = 0; arIndex < touches.Count; arIndex++ )
		{
			TouchInput arTouch = touches[arIndex];
			if ( arTouch.active )
			{
				// Timer
				arTouch.timer += GetTouchDeltaTime();
				// Only finger 0 waits SingleTouchDelay before its moves turn into gestures. The
				// delay leaves a window in which a second finger can still convert the touch into
				// a two-finger gesture, because TouchBegan checks startedProcessing. If two or
				// more points are already stored when the delay expires, they are processed right
				// away.
				if ( arTouch.index == 0 && !arTouch.startedProcessing && arTouch.timer > Tweakables.SingleTouchDelay )
				{
					arTouch.startedProcessing = true;
					if ( arTouch.pointArray.Count >= 2 )
					{
						ProcessGesture( false, arTouch );
					}
				}
			}
			else if ( arTouch.trailActive )
			{
				// After release, a slot whose trail is still shown counts follow-through time.
				// ShouldHaveTrail compares this against its time limit.
				arTouch.postActiveTrailTimer += GetTouchDeltaTime();
			}
		}
	
		for ( int touchIndex = 0; touchIndex < touches.Count; touchIndex++ )
		{
			TouchInput arTouch = touches[touchIndex];

			// Cleared before dispatch so that only fingers Unity reports this frame get marked.
			// CheckMissingEndPhase then closes the rest.
			arTouch.processedThisFrame = false;
				
			// A hold tags an attack, and deactivating the slot keeps its later moves and end from
			// also producing a swipe or a tap.
			if ( ProcessHoldTouch( arTouch ) )
			{
				arTouch.active = false;
			}
		}
	
	
		for ( int touchIndex = 0; touchIndex < Input.touchCount; touchIndex++ )
		{
			Touch touch = Input.GetTouch(touchIndex);

			// Only two slots and two trails exist, so indexing by a finger id above 1 would go out
			// of range.
			if ( touch.fingerId > 1 )
			{
				// We don't want to process any touch that is not one of the two we handle.
				continue;
			}

			if ( touch.phase == TouchPhase.Began )
			{
				TouchBegan( touch );
			}
			if ( touch.phase == TouchPhase.Moved )
			{
				// Moved, Ended and Canceled each make sure a slot exists first, in case Unity
				// never delivered a Began for this finger.
				CheckMissingBeganPhase( touch );
				TouchMoved( touch );
			}
			if ( touch.phase == TouchPhase.Ended )
			{
				CheckMissingBeganPhase( touch );
				TouchEnded( touch );
			}
			if ( touch.phase == TouchPhase.Canceled )
			{
				// A canceled touch is finished like an ended one, so its gesture is still
				// resolved.
				CheckMissingBeganPhase( touch );
				TouchEnded( touch );
			}

			// Stationary touches are not dispatched, but they are still marked here, which keeps a
			// finger held still from being ended by CheckMissingEndPhase.
			for ( int touchInputIndex = 0; touchInputIndex < touches.Count; touchInputIndex++ )
			{
				TouchInput current = touches[touchInputIndex];
				if ( current.index == touch.fingerId )
				{
					current.processedThisFrame = true;
					break;
				}
			}
		}

		// Must run after the dispatch loop, because it relies on the processedThisFrame marks set
		// there.
		CheckMissingEndPhase();
		return;
	}

	/// <summary>
	/// Ends slots whose finger vanished without an Ended phase. Keyboard and mouse slots are
	/// skipped because they never get a Unity touch to mark them.
	/// </summary>
	private void CheckMissingEndPhase()
	{
		for ( int touchIndex = 0; touchIndex < touches.Count; touchIndex++ )
		{
			TouchInput touch = touches[touchIndex];

			if ( touch.usedForKeys || touch.usedForMouse ) // keep attack from keys
			{
				continue;
			}

			if ( touch.processedThisFrame == false )
			{
				if ( touch.active )
				{
					if ( debugTouchLog )
					{
						Debug.Log( "--- Process Missing End Phase index:" + touch.index );
					}
					// Repeats the last stored point as the end sample; active touch slots received
					// a point when activated. Example: [A, B] becomes [A, B, B], so the tap test
					// still sees the A-to-B distance with one more point.
					touch.pointArray.Add( touch.pointArray[ touch.pointArray.Count - 1 ] );
					ProcessGesture( true, touch );
					touch.touchPhase = TouchPhase.Ended;
					touch.ResetVariables();
				}
				else if ( touch.index >= 0 )
				{
					if ( debugTouchLog )
					{
						Debug.Log( "--- Process (ignore) Missing End Phase index:" + touch.index );
					}
					touch.touchPhase = TouchPhase.Ended;
					touch.ResetVariables();
				}
			}
		}
	}

	/// <summary>
	/// If no slot carries this finger id, the Began phase was missed and is synthesized through
	/// TouchBegan. This gives the following Moved or Ended call a slot to update.
	/// </summary>
	private void CheckMissingBeganPhase( Touch t )
	{
		bool foundIndex = false;
		for ( int touchIndex = 0; touchIndex < touches.Count; touchIndex++ )
		{
			TouchInput touch = touches[touchIndex];
			if ( touch.index == t.fingerId )
			{
				foundIndex = true;
				break;
			}
		}

		if ( foundIndex == false )
		{
			if ( debugTouchLog )
			{
				Debug.Log( "Missed began phase index: " + t.fingerId );
			}
			TouchBegan( t );
		}
	}

	/// <summary>
	/// Mouse input mirrors finger 0 in slot 0. usedForMouse keeps CheckMissingEndPhase from ending
	/// the slot while no touch is reported.
	/// </summary>
	private void MouseBegan( Vector3 mousePosition )
	{
        GameEventManager.PlayerInteracted(); 

		ProcessTrailForPoint( mousePosition, 0 );

		TouchInput touch = touches[ 0 ];
		touch.ResetVariables();

		touch.usedForMouse = true;
		touch.index = 0;
		touch.active = true;
		touch.trailActive = true;
		touch.pointArray.Add( mousePosition );
		touch.touchPhase = TouchPhase.Began;
	}

	/// <summary>
	/// Assigns the new finger to a slot in one of three ways: a fresh single touch, a second finger
	/// forming a two-finger gesture, or an inactive claim that records the id but draws no gesture.
	/// </summary>
	public void TouchBegan( Touch newTouchBegan )
	{
		GameEventManager.PlayerInteracted(); 

		if ( debugTouchLog )
		{
			Debug.Log( "+++ TouchBegan for index: " + newTouchBegan.fingerId );
		}

		if ( superMoveMode )
		{
			GameEventManager.EnemyTouchedDuringSuperInput();
		}

		ProcessTouchForTrail( newTouchBegan );

		int currentActiveCount = GetActiveTouchCount();

		// With nothing active and finger 0 down, slot 0 becomes an active single touch holding its
		// first point.
		if ( currentActiveCount == 0 && newTouchBegan.fingerId == 0 )
		{
			// Normal one finger behavior
			TouchInput touch = touches[ 0 ];
			touch.ResetVariables();
			touch.index = newTouchBegan.fingerId;
			touch.active = true;
			touch.trailActive = true;
			touch.pointArray.Add( newTouchBegan.position );
			touch.touchPhase = TouchPhase.Began;
		}
		else if ( currentActiveCount == 1 && (newTouchBegan.fingerId == 1 || (newTouchBegan.fingerId == 0 && superMoveMode) ) )
		{
			{
				// Already an active touch
				// this means that there is a second finger

				int activeTouchIndex = 0;
				int inputTouchIndex = 1;
				// In supermode We want the active touch to be the one that we are initiating ( when we are doing the first swipe that triggers the super move )
				// This can happen if we were still processing the first touch that began
				if ( newTouchBegan.fingerId == 0 && superMoveMode )
				{
					// In super mode finger 0 can arrive while slot 1 is the active one. The roles
					// swap: slot 1 is checked as the existing touch, and finger 0 takes slot 0.
					activeTouchIndex = 1;
					inputTouchIndex = 0;
				}

				TouchInput touchActive = touches[ activeTouchIndex ];
				// A second finger forms a pair only while the first touch is still inside its
				// SingleTouchDelay window, or at any time in super mode.
				if ( !touchActive.startedProcessing || superMoveMode )
				{
					TouchInput touch = touches[ inputTouchIndex ];
					touch.ResetVariables();
					touch.index = newTouchBegan.fingerId;
					touch.active = true;
					touch.trailActive = true;
					// Both slots are marked multitouch. ProcessSwipe then skips hit-testing for
					// them, and TriggerEmptySwipe pairs their directions.
					touch.multitouch = true;
					touch.touchPhase = TouchPhase.Began;

					touch.pointArray.Add( newTouchBegan.position );

					touchActive.multitouch = true;
					currentMultiSwipeDirection = Direction.None;

					// We process the swipe for the current one since there is a second one going on
					for ( int touchIndex = 0; touchIndex < touches.Count; touchIndex++ )
					{
						TouchInput arTouch = touches[touchIndex];
						arTouch.startedProcessing = true;
						if ( arTouch.pointArray.Count >= 2 )
						{
							ProcessGesture( false, touch );
						}
					}
				}
				else 
				{
					/////////////////////////////////////////////////////////////////////////////=
					// do normal single touch behavior,
					// Ignore current touch, assume our touch from before is a new touch now,
					// since there's no feasible way for a touch to teleport from ( 100, 100 ) to ( 100, 1500 ) in one frame
					// so it's not really important that we continue processing that touch
					// kill our previous touch

					TouchInput touch = touches[ 1 ];
					// The finger claims slot 1 but stays inactive. Its moves only update the
					// phase, and its end just resets the slot.
					touch.ResetVariables();
					touch.index = newTouchBegan.fingerId;
					touch.touchPhase = TouchPhase.Began;
				}
			}
		} else {
			// Any other combination, for example finger 1 landing while nothing is active, claims
			// touches[fingerId] without activating it. This index is valid only because finger ids
			// above 1 are filtered out in UpdateTouches.
			TouchInput touch =  touches[newTouchBegan.fingerId];
			touch.ResetVariables();
			touch.index = newTouchBegan.fingerId;
			touch.touchPhase = TouchPhase.Began;
		}

	}

	/// <summary>
	/// Mouse counterpart of TouchMoved, bound to finger id 0.
	/// </summary>
	private void MouseMove( Vector3 mousePosition )
	{
		for ( int touchIndex = 0; touchIndex < touches.Count; touchIndex++ )
		{
			TouchInput touch =  touches[ touchIndex ];

			Vector3 trailPoint;
			if ( touch.index == 0 && ShouldHaveTrail( touch, mousePosition, 0, out trailPoint ) )
			{
				ProcessTrailForPoint( trailPoint, 0 );
			}

			if ( touch.active && touch.index == 0 )
			{
				touch.pointArray.Add( mousePosition );

				if ( touch.startedProcessing )
				{
					ProcessGesture( false, touch );
				}
			}

			if ( touch.index == 0 )
			{
				touch.touchPhase = TouchPhase.Moved;
			}
		}
	}

	/// <summary>
	/// For the slot owning this finger, moves the trail if it should follow, appends the point if
	/// the slot is active, and runs the gesture once processing has started. Before that, points
	/// only accumulate, and UpdateTouches processes them when the delay expires.
	/// </summary>
	public void TouchMoved( Touch newTouchMoved )
	{
		if ( debugTouchLog )
		{
			Debug.Log( "| TouchMoved for index: " + newTouchMoved.fingerId );
		}

		for ( int touchIndex = 0; touchIndex < touches.Count; touchIndex++ )
		{
			TouchInput touch = touches[touchIndex];

			Vector3 trailPoint;
			if ( touch.index == newTouchMoved.fingerId && ShouldHaveTrail( touch, newTouchMoved.position, touch.index, out trailPoint ) )
			{
				ProcessTrailForPoint( trailPoint, newTouchMoved.fingerId );
			}

			if ( touch.active && touch.index == newTouchMoved.fingerId )
			{
				// Start tracking swipe
				touch.pointArray.Add( newTouchMoved.position );

				if ( touch.startedProcessing )
				{
					ProcessGesture( false, touch );
				}
			}

			if ( touch.index == newTouchMoved.fingerId )
			{
				// The phase is recorded even for inactive slots, so KeyActionEnd and others see
				// the finger as moving.
				touch.touchPhase = TouchPhase.Moved;
			}
		}
	}

	/// <summary>
	/// Returns whether the trail should be moved to trailPoint. An active touch always has a trail.
	/// After release, the trail keeps following the finger until the follow-through time runs out
	/// or the finger moves too far from the last recorded point. In both cases trailActive is
	/// turned off.
	/// </summary>
	private bool ShouldHaveTrail( TouchInput arTouch, Vector3 currentTouchPosition, int touchIndex, out Vector3 trailPoint )
	{
		bool hasTrail = false;
		// Trail location is the current touch position by default
		trailPoint = currentTouchPosition;

		// No trail is drawn at all while CanPlayerInstigateAttack reports false.
		if ( arTouch.index == touchIndex && SOLRALIOTutosManager.instance.CanPlayerInstigateAttack() )
		{
			// Check if trail should be visible
			if ( arTouch.active )
			{
				hasTrail = true;
			}
			else if ( arTouch.trailActive )
			{
				if ( arTouch.postActiveTrailTimer > Tweakables.swipeTrailMaxTimeFollowThroughDistance )
				{
					// Deactivate trail since followed for too long
					arTouch.trailActive = false;
				}
				else if (arTouch.pointArray.Count > 1)
				{
					// Check the distance of the touch end to the touch current.
					// After a certain distance, we deactivate the trail
					// Otherwise, if we keep following the finger, we interpolate the trail location and cap it so that it doesn't
					// travel a distance bigger than the max threshold

					float maxDistanceInMeter = Tweakables.swipeTrailMaxHitFollowThroughDistance;
					// Points are screen pixels, so the limit in meters is converted before the
					// distances are compared.
					float maxDistance = CoordinateManager.ConvertMeterToPixel(maxDistanceInMeter);

					Vector3 endTouchPosition = arTouch.pointArray[arTouch.pointArray.Count - 1];
					float distanceWithTouchEnd = ( endTouchPosition - currentTouchPosition ).magnitude;

					if (distanceWithTouchEnd < maxDistance)
					{
						// Continue to track current touch
						hasTrail = true;
					}
					else
					{
						// Example: with a limit of 100 px, an end point at (0,0) and the finger at
						// (300,0), trailPoint becomes (100,0) and trailActive goes false. hasTrail
						// stays false on this path.
						arTouch.trailActive = false;

						// We cap the trail position according to the max distance
						Vector3 dirVector = currentTouchPosition - endTouchPosition;
						dirVector.Normalize();
						trailPoint = endTouchPosition + dirVector * maxDistance;
					}
				}
			}
		}

		return hasTrail;
	}

	/// <summary>
	/// Mouse counterpart of TouchEnded for slot 0.
	/// </summary>
	private void MouseEnded( Vector3 mousePosition )
	{
		for ( int touchIndex = 0; touchIndex < touches.Count; touchIndex++ )
		{
			TouchInput touch = touches[touchIndex];
			if ( touch.index == 0 )
			{
				if ( touch.active )
				{
					touch.pointArray.Add( mousePosition );
					ProcessGesture( true, touch );
				}
				touch.touchPhase = TouchPhase.Ended;

				touch.ResetVariables();
			}
		}
	}

	/// <summary>
	/// The final position is appended so the release point counts in the tap and swipe tests. Only
	/// active slots run the gesture, but every slot owning this finger is reset, which frees it.
	/// </summary>
	public void TouchEnded( Touch newTouchEnded )
	{
		if ( debugTouchLog )
		{
			Debug.Log( "--- TouchEnded for index: " + newTouchEnded.fingerId );
		}

		for ( int touchIndex = 0; touchIndex < touches.Count; touchIndex++ )
		{
			TouchInput touch = touches[touchIndex];
			if ( touch.index == newTouchEnded.fingerId )
			{
				if ( touch.active )
				{
					touch.pointArray.Add( newTouchEnded.position );
					ProcessGesture( true, touch );
				}
				touch.touchPhase = TouchPhase.Ended;

				touch.ResetVariables();
			}
		}
	}

	//=================================================================//
	// Events Reactions
	//=================================================================//
	public void  OnPawnSpawned( Pawn pawn )
	{
		// Only the first main player pawn is kept. Because playerPawn is a Unity object, the check
		// also passes again once that pawn has been destroyed.
		if ( pawn.isMainPlayerPawn )
		{
			if ( !playerPawn )
			{
				playerPawn = pawn.GetComponent<PawnPlayer>();
				playerPawnController = pawn.GetComponent<PawnPlayerController>();
			}
		}
	}

	//=================================================================//
	// Mechanism
	//=================================================================//
	private bool CanTagAirAttack( Pawn instigator, Pawn target )
	{
		// ProcessSwipe uses this test to turn a swipe hit into an Air attack input instead of a
		// Normal one.
		bool canTag = false;

		// The instigator must be juggling an enemy while on the ground, and the target must be juggled in the air
		if ( instigator.juggledEnemy != null && !instigator.IsInAir() && target.IsInAir() && target.isJuggled )
		{
			canTag = true;
		}

		return canTag;
	}

	private Hitable GetHitableForFullSwipe(TouchInput arTouch)
	{
		// Tests only the middle sample. Example: with 7 points, index 3 is used; with 2 points,
		// integer division gives index 1, the last point.
		Hitable hitObjectToReturn = null;
		int pointCount = arTouch.pointArray.Count;

		if (pointCount > 1)
		{
			// Middle of swipe
			int centerPointIndex = pointCount / 2;

			// Select with the middle point of the swipe
			Vector3 testPoint = arTouch.pointArray[centerPointIndex];
			hitObjectToReturn = GetHitableAtPoint(testPoint, false);
		}

		return hitObjectToReturn;
	}

	/// <summary>
	/// In the super swipe phase, every hitable whose super touch zone contains the point is added
	/// and tagged, and the result is false. Otherwise the first such hitable starts the team combo
	/// and the result is true. An empty list gives false.
	/// </summary>
	private bool TestPointForSwipe( TouchInput arTouch, Vector3 testPoint )
	{
		bool hit = false;

		if (Tweakables.superMoveSuperSwipePhase)
		{
			GameEventManager.SuperMoveTouchPoint(arTouch.index, testPoint);
		}

		superMoveHitableList.Clear();

		GetHitableListAtPointForSuperMove(testPoint, superMoveHitableList);
		
		for (int i = 0; i < superMoveHitableList.Count; i++)
		{
			Hitable hitObject = superMoveHitableList[i];
			if (Tweakables.superMoveSuperSwipePhase)
			{
				GameEventManager.AddForSuperMove(hitObject);
				GameEventManager.SuperMoveTagged(hitObject, arTouch);
			}
			else
			{
				FightManager.GetInstance().TriggerTeamCombo(hitObject);

				hit = true;
				break;
			}
		}

		return hit;
	}
		
	/// <summary>
	/// Computes, at most once per frame (cached by frame count), the points added since
	/// lastProcessedPointIndex. Extra points are interpolated every meterThreshold along each
	/// segment. Example: with a 10 px spacing, going from (0,0) to (25,0) yields (10,0), (20,0) and
	/// then (25,0). The returned list is the touch's own buffer.
	/// </summary>
	public static bool GetLastInputPoints( TouchInput arTouch, float meterThreshold, out List<Vector3> lastPoints )
	{
		bool didme = true;

		if (arTouch.frameLastInputPointProcessed != Time.frameCount)
		{
			arTouch.frameLastInputPointProcessed = Time.frameCount;

			arTouch.lastInputPoints.Clear();

			for (int pointarrayIndex = arTouch.lastProcessedPointIndex + 1; pointarrayIndex < arTouch.pointArray.Count; pointarrayIndex++)
			{
				Vector3 newPoint = arTouch.pointArray[pointarrayIndex];
				// Interpolate points
				Vector3 toPoint = arTouch.pointArray[pointarrayIndex - 1];
				Vector3 dirVector = newPoint - toPoint;
				float pixelDistance = dirVector.magnitude;

				float interpolateDistancePixel = CoordinateManager.ConvertMeterToPixel( meterThreshold );
				int interpolationCount = (int)(pixelDistance / interpolateDistancePixel);

				if (interpolationCount > 0)
				{
			dirVector.Normalize();

					for (int i = 1; i <= interpolationCount; i++)
					{
						Vector3 interpolatedPoint = toPoint + dirVector * (interpolateDistancePixel * i);
						arTouch.lastInputPoints.Add(interpolatedPoint);
					}
				}

				
					arTouch.lastInputPoints.Add(newPoint);

				didme = true;
			}

			// Advances the same index that ProcessSwipe reads, so whichever of the two runs later
			// in a frame sees no new points.
			arTouch.lastProcessedPointIndex = arTouch.pointArray.Count - 1;
		}

		lastPoints = arTouch.lastInputPoints;

		return didme;
	}

	private bool ProcessSwipe( bool touchEnded, TouchInput arTouch )
	{
		// No swipe of any kind is handled while CanPlayerInstigateAttack reports false.
		if ( !SOLRALIOTutosManager.instance.CanPlayerInstigateAttack() ) {
			return false;
		}

		bool successfulSwipe = false;
		
		// In super mode nothing is detected here, and the result stays false.
		if ( superMoveMode )
		{
			////////////////////////////////////////////////////
			// Super move swipe
			////////////////////////////////////////////////////

			// We do not use the regular detection that hits the first encountered enemy based on distance,
			// the other approach is used: we test all the enemies on the swipe points and catch all.
		}
		else
		{
			////////////////////////////////////////////////////
			// Not in super move mode ( single target swipe )
			////////////////////////////////////////////////////

			if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamComboTransitionIn ||
				FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamComboTransitionOut ||
				FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.PostTeamCombo)
			{
				// Ignore
			}
			else if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo)
			{
				// During the team combo every swipe is handed to TeamComboManager, if an instance
				// exists.
				if (TeamComboManager.GetInstance() != null) {
					TeamComboManager.GetInstance().ProcessSwipe(touchEnded, arTouch);
				}
			}
			else
			{
				Vector3 firstTouchPosition = arTouch.pointArray[0]; // Get the start of the "adaptative" swipe, independantly of the current lastInputPoint

				// Only points added since the last call are examined, so each sample is processed
				// once. After an early break the index still jumps to the end, and the remaining
				// samples are never examined.
				for ( int touchIndex = arTouch.lastProcessedPointIndex + 1; touchIndex < arTouch.pointArray.Count; touchIndex++ )
				{
					Vector3 touchPosition = arTouch.pointArray[touchIndex];

					Hitable hitObject = null;
					Vector3 touchPositionforHit = Vector3.zero;

					// Two-finger touches skip hit-testing and go straight to direction tracking.
					if (!arTouch.multitouch)
					{
						// Ignore short swipes until a certain distance is reached. We do not want to detect a hit quickly above the swipe distance because we might detect an enemy that is further along the swipe
						float distance = ( firstTouchPosition - touchPosition ).magnitude;
						// While moving, hit-testing starts only once the swipe has gone
						// swipeMinDistanceBeforeHitDetection from its start. The end of the touch
						// is always tested.
						if (touchEnded || distance > CoordinateManager.ConvertMeterToPixel(Tweakables.swipeMinDistanceBeforeHitDetection) )
						{
							hitObject = GetHitableAtPoint(touchPosition, false);

							touchPositionforHit = touchPosition;

							// Check middle
							if (hitObject == null && touchEnded )
							{
								Vector3 middlePoint = ( firstTouchPosition + touchPosition ) / 2;
								hitObject = GetHitableAtPoint( middlePoint, false );
								touchPositionforHit = middlePoint;

								// Check first touch
								if (hitObject == null)
								{
									hitObject = GetHitableAtPoint( firstTouchPosition, false );
									if (hitObject)
									{
										touchPositionforHit = firstTouchPosition;
									}
								}
							}
						}
					}

					bool isAirTag = false;
					if ( hitObject )
					{
						Pawn hitPawn = hitObject.gameObject.GetComponent<Pawn>();
						if ( CanTagAirAttack( playerPawn, hitPawn ) ) {
							isAirTag = true;
						}
					}

					/////////////////////////////////////////////
					// Single swipe tagging
					/////////////////////////////////////////////
					if ( isAirTag || (!Tweakables.useSingleSwipeForPowerMoves && hitObject) )
					{
						// A hit is tagged if it is an air tag, or if power moves are not driven by
						// single swipes. With useSingleSwipeForPowerMoves on, a plain hit instead
						// falls through to direction tracking and can become the target passed to
						// TriggerEmptySwipe.
						Logger.Log( Logger.Mask_GameController, "ProcessSwipe hitObject: " + hitObject );

						// Vertabrae bone is used to base the Hi/Low decision.
						Pawn.AttackOrientation attackOrientation = Pawn.AttackOrientation.Up;
						if ( hitObject != null )
						{
							attackOrientation = IsHitLocationHigh( hitObject, touchPositionforHit );
						}

						FightManager.GetInstance().pawnTagInfo.taggedEnemy = hitObject;
						FightManager.GetInstance().pawnTagInfo.touchId = arTouch.id;
						FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Normal;
						FightManager.GetInstance().pawnTagInfo.taggedAttackOrientation = attackOrientation;

						GameEventManager.HitableSwiped(hitObject);

						// The HitableSwiped event has already been raised with the input set to
						// Normal; the Air input replaces it afterwards.
						if ( isAirTag )
						{
							FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Air;
						}

						successfulSwipe = true;
						// One tag per call. The break skips the remaining samples, and they are
						// still marked as processed.
						break;
					}
					//////////////////////////////////
					// Power Move Swipe Computation
					//////////////////////////////////
		
					// Process the no-target swipe
					if (arTouch.lastDirection == Direction.None && arTouch.lastSubDirection == Direction.None) // First touch, set the anchor point
					{
						// Until a direction has been recognized, the anchor stays at the swipe's
						// start point.
						arTouch.lastAnchorPoint = firstTouchPosition;
					}

					// A direction commits only after it differs from lastDirection twice in a row
					// (the first time it becomes lastSubDirection) and lies farther than
					// swipeDistance from the anchor. Example: from (0,0), a point at (5,0) sets
					// the sub-direction to Right; at (20,0), with swipeDistance 15 px, Right
					// commits and TriggerEmptySwipe fires.
					Vector3 diffFromAnchor = touchPosition - arTouch.lastAnchorPoint;

					Direction currentDirection = GetDirectionForVector( diffFromAnchor );

					if (arTouch.lastDirection != currentDirection)
					{
						if (arTouch.lastSubDirection == Direction.None)
						{
							arTouch.lastSubDirection = currentDirection;
						}
						else if (arTouch.lastSubDirection == currentDirection)
						{
							float distance = (arTouch.lastAnchorPoint - touchPosition).magnitude;
							if (distance > CoordinateManager.ConvertMeterToPixel(Tweakables.swipeDistance))
							{
								arTouch.gestureSequence.Add(currentDirection);
								arTouch.lastDirection = currentDirection;
								arTouch.lastSubDirection = Direction.None;
								TriggerEmptySwipe(currentDirection, arTouch, hitObject);
							}
						}
						else
						{
							// A third direction that matches neither the last nor the pending one
							// restarts measurement from this point.
							arTouch.lastAnchorPoint = touchPosition;
							arTouch.lastSubDirection = Direction.None;
						}
					}
					else
					{
						// Continuing in the committed direction moves the anchor forward, so one
						// long stroke never commits the same direction twice.
						arTouch.lastAnchorPoint = touchPosition;
						arTouch.lastSubDirection = Direction.None;
					}
				}

				arTouch.lastProcessedPointIndex = arTouch.pointArray.Count - 1;
			}
		}

		return successfulSwipe;
	}

	/// <summary>
	/// Maps Left to B1, Right to B2, Up to A2 and Down to A1, but only when that move is available.
	/// Otherwise, and for None, the tag is left as it was and the result is false.
	/// </summary>
	private bool SetPowerMoveForDirection(Direction swipeDir )
	{
		bool success = false;
		if (swipeDir == Direction.Left)
		{
			if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveB1])
			{
				FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveB1;
				success = true;
			}
		}
		else if (swipeDir == Direction.Right)
		{
			if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveB2])
			{
				FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveB2;
				success = true;
			}
		}
		else if (swipeDir == Direction.Up)
			{
			if ( playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveA2] )
				{
					FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveA2;
				success = true;
			}
		}
		else if (swipeDir == Direction.Down)
		{
			if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveA1])
				{
					FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveA1;
				success = true;
				}
			}

		return success;
		}

	
	/// <summary>
	/// A single touch triggers when no power move is tagged yet. For a two-finger pair, the first
	/// direction is stored and the second must match it, or with thumb controls be its opposite
	/// horizontal direction. A trigger, or a stored first half, keeps the touches active; anything
	/// else deactivates them all.
	/// </summary>
	private void TriggerEmptySwipe(Direction direction, TouchInput arTouch, Hitable hitObject)
	{
		bool trigger = false;
		bool canMultiTouch = false;

		if ( !arTouch.multitouch )
		{
			FightManager.GetInstance().pawnTagInfo.touchId = arTouch.id;

			if (!Pawn.IsAttackInputPowerMove(FightManager.GetInstance().pawnTagInfo.taggedAttackInput))
			{
				trigger = true;

				SetPowerMoveForDirection(direction);
			}
		}
		else
		{
			if (!Pawn.IsAttackInputPowerMove(FightManager.GetInstance().pawnTagInfo.taggedAttackInput))
			{
				if ( currentMultiSwipeDirection == Direction.None )
				{
					currentMultiSwipeDirection = direction;
					canMultiTouch = true;
				}
				else
				{
					if (Tweakables.useThumbControls)
					{
						if (currentMultiSwipeDirection == Direction.Left && direction == Direction.Right ||
							currentMultiSwipeDirection == Direction.Right && direction == Direction.Left)
						{
							// With thumb controls, the screen half of the last point decides the
							// move. Example: on a 1080 px wide screen a point at x=700 is on the
							// right half, where Right gives B1 and Left gives B2; on the left half
							// this is reversed.
							Vector3 pressPoint = arTouch.pointArray[arTouch.pointArray.Count - 1];
							// check left or right
							if (pressPoint.x > Screen.width / 2.0f)
							{
								// right
								if (direction == Direction.Right)
								{
									if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveB1])
									{
										FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveB1;
									}
								}
								else
								{
									if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveB2])
					{
										FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveB2;
									}
								}	
							}
							else
							{
								if (direction == Direction.Right)
								{
									if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveB2])
									{
										FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveB2;
				}
								}
								else
								{
									if (playerPawn.powerMoveAvailable[Pawn.AttackInput.PowerMoveB1])
									{
										FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.PowerMoveB1;
		}
								}
							}
							trigger = true;
						}
					}

					if (!Tweakables.useThumbControls && currentMultiSwipeDirection == Direction.Left && direction == Direction.Left)
					{
						trigger = true;
						SetPowerMoveForDirection(direction);
					}
					else if (!Tweakables.useThumbControls && currentMultiSwipeDirection == Direction.Right && direction == Direction.Right)
					{
						trigger = true;
						SetPowerMoveForDirection(direction);
					}
					else if ( currentMultiSwipeDirection == Direction.Up && direction == Direction.Up )
					{
						trigger = true;
						SetPowerMoveForDirection(direction);
					}
					else if ( currentMultiSwipeDirection == Direction.Down && direction == Direction.Down )
					{
						trigger = true;
						SetPowerMoveForDirection(direction);
					}
				}
			}
		}

		if (trigger)
		{
			// After a trigger, the pair state is cleared and canMultiTouch keeps the touches from
			// being deactivated below.
			FightManager.GetInstance().pawnTagInfo.touchId = arTouch.id;

			currentMultiSwipeDirection = Direction.None;
			canMultiTouch = true;
		}

		// Makes sure a tagged power move has a target. In order, it uses the swiped hitable, then
		// the nearest valid hitable to the last point, then the enemy closest to the player. With
		// no enemy at all, the input reverts to None. The condition reduces to: single-swipe mode,
		// or no enemy tagged yet.
		if (Pawn.IsAttackInputPowerMove( FightManager.GetInstance().pawnTagInfo.taggedAttackInput ))
		{
			// If single swipe->power move activated or if no pre-existing taggedEnemy
			if (Tweakables.useSingleSwipeForPowerMoves || (!Tweakables.useSingleSwipeForPowerMoves && FightManager.GetInstance().pawnTagInfo.taggedEnemy == null))
			{
				if (hitObject != null)
				{
					FightManager.GetInstance().pawnTagInfo.taggedEnemy = hitObject;
				}
				else
				{
					Vector3 lastTouchPosition = arTouch.pointArray[arTouch.pointArray.Count - 1];
					// With checkThreshold false, any valid hitable qualifies regardless of
					// distance.
					hitObject = GetHitableClosestToPoint(lastTouchPosition, false, false);
					if (hitObject != null)
					{
						FightManager.GetInstance().pawnTagInfo.taggedEnemy = hitObject;
					}
					else
					{
						// Ignore when empty because we don't hit anything
						// Avoid situation where swipe->powermove(such as happens in thumbcontrols)->then tap on enemy
						// In this situation we would tag the powermove without target
						Pawn closestEnemyPawn = PawnManager.GetInstance().GetClosestEnemyPawn(playerPawn.transform.position);

						if (closestEnemyPawn == null)
						{
							FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.None;
						}
						else
						{
							hitObject = closestEnemyPawn.GetComponent<Hitable>();
							FightManager.GetInstance().pawnTagInfo.taggedEnemy = hitObject;
						}
					}
				}
			}
		}

		// Neither a trigger nor a stored first half happened, for example because a power move was
		// already tagged or the second direction did not match. All touches are deactivated, so
		// the rest of the gesture is ignored.
		if ( !canMultiTouch )
		{
		    for ( int touchIndex = 0; touchIndex < touches.Count; touchIndex++ )
		    {
			    TouchInput touch = touches[touchIndex];
			    touch.active = false;
		    }
	    }
    }

	/// <summary>
	/// A hold is an active, non-keyboard touch that outlasts TAP_TIME_THRESHOLD without moving more
	/// than TAP_DISTANCE_THRESHOLD, while no attack input is tagged yet. It tags a Normal Up
	/// attack. A true result makes UpdateTouches deactivate the slot.
	/// </summary>
	private bool ProcessHoldTouch( TouchInput arTouch )
	{
		if ( !SOLRALIOTutosManager.instance.CanPlayerInstigateAttack() ) {
			return false;
		}

		bool hit = false;

		if ( !superMoveMode && arTouch.active && !arTouch.usedForKeys && FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo)
		{
			if ( FightManager.GetInstance().pawnTagInfo.taggedEnemy == null
				|| ( FightManager.GetInstance().pawnTagInfo.taggedEnemy != null
						&& FightManager.GetInstance().pawnTagInfo.taggedAttackInput == Pawn.AttackInput.None ) )
			{
				if ( arTouch.timer > Tweakables.TAP_TIME_THRESHOLD )
				{
					bool isHold = false;
					// A single stored point means the finger has not moved since it began.
					if ( arTouch.pointArray.Count == 1 )
					{
						isHold = true;
					}
					else
					{
						// Check that the touch didn't move too much
						Vector3 firstTouchPosition = arTouch.pointArray[ 0 ];
						Vector3 lastTouchPosition = arTouch.pointArray[ arTouch.pointArray.Count - 1 ];
						float distance = ( firstTouchPosition - lastTouchPosition ).magnitude;
						if ( distance < CoordinateManager.ConvertMeterToPixel(Tweakables.TAP_DISTANCE_THRESHOLD) )
						{
							isHold = true;
						}
					}

					if ( isHold )
					{
						{
							Hitable hitObject = null;

							// Outside single-swipe mode an already tagged enemy is reused.
							// Otherwise the nearest valid hitable within the tap threshold of the
							// finger is used.
							if (FightManager.GetInstance().pawnTagInfo.taggedEnemy != null && !Tweakables.useSingleSwipeForPowerMoves)
							{
								hitObject = FightManager.GetInstance().pawnTagInfo.taggedEnemy;
							}
							else
							{
								Vector3 lastTouchPosition = arTouch.pointArray[arTouch.pointArray.Count - 1];
								hitObject = GetHitableClosestToPoint( lastTouchPosition, true, false );
							}

							if ( hitObject != null )
							{
								FightManager.GetInstance().pawnTagInfo.taggedEnemy = hitObject;
								FightManager.GetInstance().pawnTagInfo.touchId = arTouch.id;
								FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Normal;

								// Floor Hit triggered at touch started)
								// High Hit triggered here
								FightManager.GetInstance().pawnTagInfo.taggedAttackOrientation = Pawn.AttackOrientation.Up;

								hit = true;
							}
						}
					}
				}
			}
		}

		return hit;
	}

	private void ProcessTapForTouch( TouchInput arTouch )
	{
		// The tap is placed at the last stored point, which for an ended touch is the release
		// position.
		Vector3 tapPosition = arTouch.pointArray[ arTouch.pointArray.Count - 1 ];

		TriggerSingleTap(tapPosition);
	}

	/// <summary>
	/// Returns true whenever, outside the team combo, the incoming attacker is counterable, even
	/// when the inner checks leave the tag unwritten. TriggerSingleTap then skips its normal tap
	/// attack.
	/// </summary>
	private bool ProcessCounter()
	{
		bool counter = false;
			
		if (FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo)
		{
			Hitable currentHitable = FightManager.GetInstance().willAttackPlayerHitable;

			if ( currentHitable && currentHitable.counterable )
			{
				if ( playerPawn.pawnState != Pawn.PawnState.CounterGuard )
					{
					// Check that we don't counter a projectile 
					if (!playerPawnController.playerPawn.currentEnemy || playerPawnController.playerPawn.currentEnemy.type != Hitable.Type.Projectile)
						{
						// A counter is tagged when counters are allowed at any time, or when the
						// incoming attacker is not the player's current enemy.
						if ( Tweakables.enableCounterAnytime || playerPawnController.playerPawn.currentEnemy != currentHitable )
						{
							FightManager.GetInstance().pawnTagInfo.taggedEnemy = FightManager.GetInstance().willAttackPlayerHitable;
						FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Counter;
						}
					}
				}

						counter = true;
					}
				}

		return counter;
			}

	//=================================================================//
	// Acessors
	//=================================================================//
	public void TriggerSingleTap(Vector3 tapLocation)
		{
		// Only a living player acts. The team combo receives taps directly, super mode ignores
		// them, and a pending counter takes precedence. Otherwise a tap tags a target: in
		// single-swipe mode the nearest within the tap threshold with a Normal Up input, in other
		// modes only the enemy under the tap.
		if ( playerPawnController.playerPawn.hp > 0 ) {

			if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo)
			{
				if (TeamComboManager.GetInstance() != null) {
					TeamComboManager.GetInstance().ProcessTap(tapLocation);
				}
			}
			else if (!superMoveMode)
			{

				if (!ProcessCounter() && SOLRALIOTutosManager.instance.CanPlayerInstigateAttack())
		
				{
					Hitable hitObject = null;
					if (Tweakables.useSingleSwipeForPowerMoves)
					{
						hitObject = GetHitableClosestToPoint(tapLocation, true, false);
		}
				else
					{
						hitObject = GetHitableAtPoint(tapLocation, true);
					}

					if (hitObject)
					{
						FightManager.GetInstance().pawnTagInfo.taggedEnemy = hitObject;

						if (Tweakables.useSingleSwipeForPowerMoves)
						{
							FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Normal;
							FightManager.GetInstance().pawnTagInfo.taggedAttackOrientation = Pawn.AttackOrientation.Up;
						}
					}
				}
			}
		}
		}

	/// <summary>
	/// A tap is short (timer under TAP_TIME_THRESHOLD), has 2 to 9 points and moves less than
	/// TAP_DISTANCE_THRESHOLD. Example: 0.1 s, 3 points and 5 px against limits of 0.2 s and 20 px
	/// is a tap. A touch with 10 or more points never counts as a tap.
	/// </summary>
	private void ProcessGesture( bool touchEnded, TouchInput arTouch )
	{
		bool isTap = false;

		// A short and small touch is considered a tap
		if ( arTouch.timer < Tweakables.TAP_TIME_THRESHOLD && arTouch.pointArray.Count > 1 && arTouch.pointArray.Count < 10 )
		{
			Vector3 firstTouchPosition = arTouch.pointArray[ 0 ];
			Vector3 lastTouchPosition = arTouch.pointArray[ arTouch.pointArray.Count - 1 ];
			float distance = ( firstTouchPosition - lastTouchPosition ).magnitude;
			if ( distance < CoordinateManager.ConvertMeterToPixel(Tweakables.TAP_DISTANCE_THRESHOLD) )
			{
				isTap = true;
			}
			else
			{
				isTap = false;
			}
		}

		if ( touchEnded )
		{
			if ( isTap )
			{
				ProcessTapForTouch( arTouch );
			}
			else
			{
				// On release, a non-tap is processed as a swipe even if its earlier moves already
				// were, covering any samples not yet seen.
				ProcessSwipe( touchEnded, arTouch );
			}
		}
		else if ( !isTap && ProcessSwipe( touchEnded, arTouch ) )
		{
			// A swipe that tags mid-touch deactivates the slot, so the release does not tag a
			// second time.
			arTouch.active = false;
		}
	}

    /// <summary>
    /// Compares squared floor distances, so the threshold is squared as well; for example a
    /// threshold of 1.5 becomes 2.25. The incoming attacker wins if it is within the threshold.
    /// Otherwise the nearest enemy is chosen, within the threshold or, with checkThreshold false,
    /// under a large fixed cap.
    /// </summary>
    public Pawn GetEnemyClosestToPoint( Vector3 point, bool forTap, bool checkThreshold )
	{
		float threshold;
		if ( forTap ) {
			threshold = Tweakables.TOUCH_DISTANCE_THRESHOLP_TAP;
		} else {
			threshold = Tweakables.TOUCH_DISTANCE_THRESHOLD_SWIPE;
		}

		point = ConvertToFloor( point );

		Pawn willAttackPlayerPawn = FightManager.GetInstance().willAttackPlayerHitable.GetComponent<Pawn>();
		List<Pawn> enemyPawnList = PawnManager.GetInstance().enemyPawns;

		Pawn bestPawnMatch = null;
		float minimumDistance = threshold;
		minimumDistance *= minimumDistance;

		// Willdgo tolerance
		float distance;
		if ( willAttackPlayerPawn )
		{
			distance = ( GetPawnMiddleFloorProjection( willAttackPlayerPawn ) - point ).sqrMagnitude;
			if ( distance < minimumDistance )
			{
				bestPawnMatch = willAttackPlayerPawn;
			}
		}

		// Only use it if willgo didn't find anything
		if ( !bestPawnMatch ) {
			if ( !checkThreshold )
			{
				minimumDistance = 999999;
			}

			for ( int enemyIndex = 0; enemyIndex < enemyPawnList.Count; enemyIndex++ )
			{
				Pawn enemyPawn = enemyPawnList[ enemyIndex ];

				distance = ( GetPawnMiddleFloorProjection( enemyPawn ) - point ).sqrMagnitude;
				if ( distance < minimumDistance )
				{
					bestPawnMatch = enemyPawn;
					minimumDistance = distance;
				}
			}
		}

		return bestPawnMatch;
	}

	/// <summary>
	/// Same as GetEnemyClosestToPoint with the distance threshold always applied.
	/// </summary>
	public Pawn GetEnemyAtPoint( Vector3 point, bool forTap )
	{
		return GetEnemyClosestToPoint( point, forTap, true );
	}

	/// <summary>
	/// Same as GetHitableClosestToPoint with the distance threshold always applied.
	/// </summary>
	public Hitable GetHitableAtPoint( Vector3 point, bool forTap )
	{
		return GetHitableClosestToPoint( point, forTap, true );
	}
	
	public static Vector3 ConvertToFloor( Vector3 screenPoint ) {
		// Convert to floor point
		Ray ray = Camera.main.ScreenPointToRay( screenPoint );

		Vector3 touchPosition;
		RaycastHit hit;
		// The bit mask restricts the raycast to colliders on layer 9 only.
		int layerFloor = ( 1 << 9 );
		if ( Physics.Raycast( ray, out hit, Mathf.Infinity, layerFloor ) )
		{
			touchPosition = hit.point;
		}
		else
		{
			// A miss yields the world origin, so distances for an off-floor point are then
			// measured from the origin.
			touchPosition = Vector3.zero;
		}

		return touchPosition;
	}

	/// <summary>
	/// Projects the pawn's position to the floor using the shared half-height from Tweakables.
	/// </summary>
	public Vector3 GetPawnMiddleFloorProjection( Pawn pawn )
	{
		return Hitable.GetFloorProjection( pawn.transform.position, Tweakables.pawnHalfHeight );
	}

	/// <summary>
	/// Sorts a vector into four 90-degree sectors. It returns Up or Down when the vector lies
	/// within 45 degrees of vertical, and Right or Left otherwise. Example: (1,2) normalizes to
	/// (0.447, 0.894), and 0.894 &gt; 0.707 gives Up; (2,1) gives Right. An exact 45-degree vector
	/// and the zero vector fall to the horizontal cases, the zero vector to Left.
	/// </summary>
	private Direction GetDirectionForVector( Vector3 vector )
	{
		Direction direction = Direction.None;

		vector.Normalize();

		Vector3 normalized = vector;

		float dot = 0;
		float half90 = Mathf.Cos( 45 * Mathf.Deg2Rad );
		if (normalized.y > 0) // might be up or diagonal
		{
			Vector3 up = new Vector3(0, 1, 0);
			dot = Vector3.Dot(normalized, up);
			if (dot > half90)
			{
				direction = Direction.Up;
			}
			else if (normalized.x > 0)
			{
				direction = Direction.Right;
			}
			else
			{
				direction = Direction.Left;
			}
		}
		else if (normalized.y < 0)
		{
			Vector3 down = new Vector3(0, -1, 0);
			dot = Vector3.Dot(normalized, down);
			if (dot > half90)
			{
				direction = Direction.Down;
			}
			else if (normalized.x > 0)
			{
				direction = Direction.Right;
			}
			else
			{
				direction = Direction.Left;
			}
		}
		else if (normalized.x > 0)
		{
			direction = Direction.Right;
		}
		else
		{
			direction = Direction.Left;
		}

		return direction;
	}

private void KeyDownHitNormal( bool leftSide )
{
    if (FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo &&
        FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamComboTransitionIn &&
        FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamComboTransitionOut &&
        FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.PostTeamCombo &&
        SOLRALIOTutosManager.instance.CanPlayerInstigateAttack()
        )
        {

        Hitable hitObject;

			if ( leftSide ) {
				hitObject = HitableManager.GetInstance().GetRandomHitableLeft( playerPawn.transform.position );
			} else {
				hitObject = HitableManager.GetInstance().GetRandomHitableRight(playerPawn.transform.position);
			}
			if ( hitObject )
			{
				if ( superMoveMode )
				{
					// In super mode the key either adds the target to the super move, during the
					// super swipe phase, or starts the team combo with it.
					if (Tweakables.superMoveSuperSwipePhase)
					{
						GameEventManager.EnemyTouchedDuringSuperInput();
						GameEventManager.AddForSuperMove(hitObject);
					}
					else
					{
						FightManager.GetInstance().TriggerTeamCombo(hitObject);
					}
				}
				else
				{
					FightManager.GetInstance().pawnTagInfo.taggedEnemy = hitObject;
					FightManager.GetInstance().pawnTagInfo.taggedAttackInput = Pawn.AttackInput.Normal;
                    FightManager.GetInstance().pawnTagInfo.taggedAttackOrientation = keyboardHighHit ? Pawn.AttackOrientation.Up : Pawn.AttackOrientation.Down;
					GameEventManager.HitableSwiped(hitObject);

					TouchInput arTouch = KeyActionStart();
					FightManager.GetInstance().pawnTagInfo.touchId = arTouch.id;
				}
			}
		}
	}

	/// <summary>
	/// Like KeyDownHitNormal, but tags the given power move, and only if the player has it
	/// available. In super mode the target is always added to the super move.
	/// </summary>
	private void KeyDownHitSpecial( bool leftSide, Pawn.AttackInput attackInput )
	{
        if (playerPawn.powerMoveAvailable[attackInput] && FightManager.GetInstance().superMoveState != FightManager.SuperMoveState.TeamCombo && SOLRALIOTutosManager.instance.CanPlayerInstigateAttack())
        {
            Hitable hitObject;

				if (leftSide)
				{
					hitObject = HitableManager.GetInstance().GetRandomHitableLeft(playerPawn.transform.position);
				}
				else
				{
					hitObject = HitableManager.GetInstance().GetRandomHitableRight(playerPawn.transform.position);
				}

				if ( hitObject )
				{
					if ( superMoveMode )
					{						
						GameEventManager.EnemyTouchedDuringSuperInput();
						GameEventManager.AddForSuperMove(hitObject);
					}
					else
					{
						FightManager.GetInstance().pawnTagInfo.taggedEnemy = hitObject;
						FightManager.GetInstance().pawnTagInfo.taggedAttackInput = attackInput;


						TouchInput arTouch = KeyActionStart();
						FightManager.GetInstance().pawnTagInfo.touchId = arTouch.id;
					}
				}
			}
			
		}
		
	private void UpdateTestWithKeys() {
	}

	/// <summary>
	/// Ends any previous slot-0 action and then marks slot 0 as an active keyboard touch without
	/// points. usedForKeys keeps CheckMissingEndPhase and ProcessHoldTouch from acting on it.
	/// </summary>
	private TouchInput KeyActionStart() {
		KeyActionEnd();

		TouchInput arTouch = touches[ 0 ];
		arTouch.ResetVariables();
		arTouch.active = true;
		arTouch.trailActive = true;
		arTouch.touchPhase = TouchPhase.Began;
		arTouch.usedForKeys = true;

		return arTouch;
	}

	private void KeyActionEnd() {
		TouchInput arTouch = touches[ 0 ];
		// Resets only when the phase is not already Ended, so repeated calls do nothing extra.
		if ( arTouch.touchPhase != TouchPhase.Ended ) {
			arTouch.touchPhase = TouchPhase.Ended;
			arTouch.ResetVariables();
		}
	}

	/// <summary>
	/// Gathers this frame's touches by phase and logs one line for each phase seen. The strings
	/// start as null, and C# concatenation treats null as empty.
	/// </summary>
	private void UpdateTestTouchPhases()
	{
		string touch_stringBegan = null;
		string touch_stringMoved = null;
		string touch_stringEnded = null;
		string touch_stringStationary = null;
		string touch_stringCancelled = null;

		for ( int touchIndex = 0; touchIndex < Input.touchCount; touchIndex++ )
		{
			Touch touch = Input.GetTouch(touchIndex);

			if ( touch.phase == TouchPhase.Began )
			{
				touch_stringBegan += touch.fingerId + " " + touch.position + " ";
			}
			if ( touch.phase == TouchPhase.Moved )
			{
				touch_stringMoved += touch.fingerId + " " + touch.position + " ";
			}
			if ( touch.phase == TouchPhase.Ended )
			{
				touch_stringEnded += touch.fingerId + " " + touch.position + " ";
			}
			if ( touch.phase == TouchPhase.Stationary )
			{
				touch_stringStationary += touch.fingerId + " " + touch.position + " ";
			}
			if ( touch.phase == TouchPhase.Canceled )
			{
				touch_stringCancelled += touch.fingerId + " " + touch.position + " ";
			}
		}

		if ( touch_stringBegan != null )
		{
			Debug.Log( "began: " + touch_stringBegan + " w: " + Screen.width + " h: " + Screen.height + " dpi: " + Screen.dpi );
		}
		if ( touch_stringMoved != null )
		{
			Debug.Log( "moved: " + touch_stringMoved );
		}
		if ( touch_stringEnded != null )
		{
			Debug.Log( "ended: " + touch_stringEnded );
		}
		if ( touch_stringStationary != null )
		{
			Debug.Log( "stationary: " + touch_stringStationary );
		}
		if ( touch_stringCancelled != null )
		{
			Debug.Log( "cancelled: " + touch_stringCancelled );
		}
	}

	/// <summary>
	/// Returns the nearest valid hitable by squared floor distance. Without checkThreshold, only a
	/// large fixed cap limits the search. Null entries, hitables that cannot be targeted directly,
	/// and, in super mode, hitables that cannot be super move targets are skipped.
	/// </summary>
	public Hitable GetHitableClosestToPoint( Vector3 point, bool forTap, bool checkThreshold )
	{
		Hitable hitableClosestPoint = null;
		float minimumDistanceSqr = 99999999.0f;

		// Compute threshold
		if ( checkThreshold )
		{
			float threshold;
			if ( forTap ) {
				threshold = Tweakables.TOUCH_DISTANCE_THRESHOLP_TAP;
			} else {
				threshold = Tweakables.TOUCH_DISTANCE_THRESHOLD_SWIPE;
			}
			// Squared to match the squared distances; for example a threshold of 2 becomes 4.
			minimumDistanceSqr = threshold * threshold;
		}

		point = ConvertToFloor( point );

		float sqrDistance;

		List<Hitable> hitables = HitableManager.GetInstance().hitableList;

		for ( int i = 0; i < hitables.Count; i++ )
		{
			Hitable hitable = hitables[ i ];

			if ( hitable == null )
			{
				continue;
			}

			// Can target?
			if ( !hitable.CanBeDirectTarget( playerPawn, forTap ) )
			{
				continue;
			}

			if (superMoveMode && !hitable.CanBeSuperMoveTarget())
			{
				continue;
			}

			// Compute distance
			sqrDistance = ( hitable.GetMiddleFloorProjection() - point ).sqrMagnitude;
			// Superhack. If forTap and the tap is close to a hit area of a juggled enemy we give the priority to juggled
			if (!forTap) // Redundant
			{
				Pawn pawn = hitable.GetComponent<Pawn>();
				// For swipes, a juggled pawn within the swipe threshold is returned at once, even
				// if a closer hitable appears later in the list.
				if (pawn.isJuggled && sqrDistance < Tweakables.TOUCH_DISTANCE_THRESHOLD_SWIPE * Tweakables.TOUCH_DISTANCE_THRESHOLD_SWIPE)
				{
					hitableClosestPoint = hitable;
					Debug.Log("GetHitableClosestToPoint giving priority to juggled pawn " + pawn);
					break;
				}
			}
			if ( sqrDistance < minimumDistanceSqr )
			{
				hitableClosestPoint = hitable;
				minimumDistanceSqr = sqrDistance;
			}
		}

		return hitableClosestPoint;
	}
	/// <summary>
	/// Appends every valid super move target whose super touch zone contains the floor point. The
	/// list is not cleared here, so the caller must do that.
	/// </summary>
	private void GetHitableListAtPointForSuperMove(Vector3 point, List<Hitable> resultList)
	{
		point = ConvertToFloor(point);

		if (GameController.debugSuperMoveSwipe)
		{
			Debug.DrawLine(point, point + Vector3.up * 0.2f, Color.yellow, 3.0f);
		}

		List<Hitable> hitables = HitableManager.GetInstance().hitableList;

		for (int i = 0; i < hitables.Count; i++)
		{
			Hitable hitable = hitables[i];

			if (hitable == null)
			{
				continue;
			}

			// Can target?
			if (!hitable.CanBeDirectTarget(playerPawn, false))
			{
				continue;
			}

			if (!hitable.CanBeSuperMoveTarget())
			{
		     continue;
	        }
			
			if (!hitable.IsPointInSuperTouchZone(point))
			{
				continue;
			}

			resultList.Add(hitable);
		}
	}

	private void ProcessTouchForTrail( Touch newTouch )
	{
		// Only fingers 0 and 1 have trail objects. The depth is zeroed because
		// ProcessTrailForPoint supplies its own.
		if ( newTouch.fingerId < 2 ) {
			Vector3 trailPoint = new Vector3( newTouch.position.x, newTouch.position.y, 0.0f );

			ProcessTrailForPoint( trailPoint, newTouch.fingerId );
		}
	}

	private void ProcessMouseForTrail( Vector3 mouseLocation )
		{
		ProcessTrailForPoint( mouseLocation, 0 );
	}

	/// <summary>
	/// Places the finger's trail at a fixed depth of one unit in front of the camera. It normally
	/// uses the main camera and layer 0; during the team combo it uses TeamComboManager's UI camera
	/// and layer 20. fingerId must be 0 or 1 to index trailObjects.
	/// </summary>
	private void ProcessTrailForPoint( Vector3 screenLocation, int fingerId )
	{
		Camera cameraRef = Camera.main;
		int worldTrailLayer = 0;

		// Use the UI camera to place the trail only in the SOLRALIO SuperUltraOne GUI
		if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo)
		{
			cameraRef = TeamComboManager.GetInstance().cameraUI;
			worldTrailLayer = 20;
		}

		Vector3 worldTouchPos = cameraRef.ScreenToWorldPoint( new Vector3( screenLocation.x, screenLocation.y, 1.0f ) );
		trailObjects[ fingerId ].transform.position = worldTouchPos;
		trailObjects[ fingerId ].layer = worldTrailLayer;
	}

	/// <summary>
	/// Vertical swipes map directly to Up or Down. A horizontal swipe gives Straight when it heads
	/// toward the target's side of the instigator and Reverse otherwise. Example: a Right swipe
	/// with the target at x=5 and the instigator at x=2 gives Straight.
	/// </summary>
	private Pawn.AttackOrientation GetAttackOrientation( Vector3 instigatorPosition, Vector3 targetPosition, Direction swipeDirection )
	{
		Pawn.AttackOrientation orientation = Pawn.AttackOrientation.Straight;

		if ( swipeDirection == Direction.Down )
		{
			orientation = Pawn.AttackOrientation.Down;
		}
		else if ( swipeDirection == Direction.Up )
		{
			orientation = Pawn.AttackOrientation.Up;
		}
		else if ( swipeDirection == Direction.Right )
		{
			if ( targetPosition.x > instigatorPosition.x )
			{
				orientation = Pawn.AttackOrientation.Straight;
			}
			else
			{
				orientation = Pawn.AttackOrientation.Reverse;
			}
		}
		else
		{
			if ( targetPosition.x < instigatorPosition.x )
			{
				orientation = Pawn.AttackOrientation.Straight;
			}
			else
			{
				orientation = Pawn.AttackOrientation.Reverse;
			}
		}

		return orientation;
	}

	private Pawn.AttackOrientation GetAttackOrientation( Vector3 instigatorPosition, Vector3 targetPosition, Vector3 swipeDirection )
	{
		// Classifies the vector with GetDirectionForVector and then applies the same rules as the
		// Direction overload.
		Direction direction = GetDirectionForVector( swipeDirection );
		return GetAttackOrientation( instigatorPosition, targetPosition, direction );
	}

	private Pawn.AttackOrientation GetAttackOrientationRandom()
	{
		// The integer Range excludes its upper bound, so the cast yields one of the members with
		// underlying values 0 to 3.
		int rand = UnityEngine.Random.Range( 0, 4 );
		return (Pawn.AttackOrientation)rand;
	}

	private Pawn.AttackOrientation IsHitLocationHigh( Hitable target, Vector3 hitScreenPosition )
	{
		// Compares the hit's screen height with the screen height of the target's
		// bn_VertabraeBottom bone: Down below it, Up otherwise. Non-enemies and targets without
		// the bone give Up.
		Pawn.AttackOrientation attackOrientation = Pawn.AttackOrientation.Up;

			if (target && target.type == Hitable.Type.Enemy)
			{
			Transform foundTransform = Helper.FindTransform(target.transform, "bn_VertabraeBottom");
			if (foundTransform)
			{
				Vector3 targetPositionScreen = Camera.main.WorldToScreenPoint(foundTransform.position);

				// Swipe was below vertabrae
				if (hitScreenPosition.y < targetPositionScreen.y)
				{
					attackOrientation = Pawn.AttackOrientation.Down;
				}
				else
				{
					attackOrientation = Pawn.AttackOrientation.Up;
				}
			}
			else
			{
				Debug.LogWarning("Can't find bone bn_VertabraeBottom for " + target);
			}
		}

		return attackOrientation;
	}

	//=================================================================//
	// Utility
	//=================================================================//
	private float GetTouchDeltaTime() {
		// Dividing by timeScale undoes slow motion. Example: a deltaTime of 0.01 at timeScale 0.5
		// counts as 0.02. When time is paused, a fixed 0.020 is used so touch timers keep running.
		float deltaTime = 0.0f;
		if ( Time.timeScale > 0.0f ) {
			deltaTime += Time.deltaTime / Time.timeScale;
		} else {
			deltaTime = 0.020f;
		}

		return deltaTime;
	}

	private void Log( object message, UnityEngine.Object context = null )
	{
		// Routes messages through Logger under the GameController mask, so they can be filtered by
		// channel.
		Logger.Log( Logger.Mask_GameController, message, context );
	}

	private void LogWarning( object message, UnityEngine.Object context = null )
	{
		// Warning counterpart of Log, under the same mask.
		Logger.LogWarning( Logger.Mask_GameController, message, context );
	}
}
