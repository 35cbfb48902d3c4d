/*
 * Per-touch state for gesture input: timers, collected points, the detected direction sequence and
 * usage flags. ResetVariables clears it all and takes a fresh id from a static counter, and the
 * touchPhase setter raises TouchReleased when a touch with an id other than -1 moves into Ended.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchInput
{
	public float timer { get; set; }
	public float postActiveTrailTimer{ get; set; }
	
	public bool active { get; set; }
	public bool startedProcessing { get; set; }
	public int index { get; set; }
	
	public bool multitouch { get; set; }
	public int lastProcessedPointIndex { get; set; }
	public bool processedThisFrame { get; set; }
	public bool trailActive { get; set; }
	
	private TouchPhase _touchPhase;
	public TouchPhase touchPhase 
	{
		get
		{
			return _touchPhase;
		}
		set
		{
			// Only the move into Ended fires, so setting Ended twice raises one event.
			if( ( id != -1 ) && ( _touchPhase != TouchPhase.Ended ) && 
			    ( value == TouchPhase.Ended ) )
			{
				GameEventManager.TouchReleased( id );
			}
			
			_touchPhase = value;
		}
	}
	
	public GameController.Direction lastSubDirection { get; set; }
	public GameController.Direction lastDirection { get; set; }
	public Vector3 lastAnchorPoint { get; set; }
	public List<Vector3> pointArray { get; set; }
	public List<GameController.Direction> gestureSequence { get; set; }
	public List<Vector3> lastInputPoints { get; set; }
	public int frameLastInputPointProcessed { get; set; }
	
	public int id { get; set; }
	public static int idCount { get; set; }
	public bool usedForKeys { get; set; }
	public bool usedForMouse { get; set; }
	
	public TouchInput()
	{
		pointArray = new List<Vector3> ();
		gestureSequence = new List<GameController.Direction>();
		lastInputPoints = new List<Vector3> ();
			
		ResetVariables ();
	}
	
	public void ResetVariables ()
	{
		timer = 0f;
		postActiveTrailTimer = 0f;
		active = false;
		startedProcessing = false;
		index = -1;
			
		multitouch = false;
		lastProcessedPointIndex = 0;
		processedThisFrame = false;
		// Canceled is not Ended, so a reset never raises TouchReleased.
		touchPhase = TouchPhase.Canceled;
		
		lastSubDirection = GameController.Direction.None;
		lastDirection = GameController.Direction.None;
		lastAnchorPoint = Vector3.zero;
		
		pointArray.Clear();
		gestureSequence.Clear();
		lastInputPoints.Clear ();
			
		frameLastInputPointProcessed = -1;
			
		// Every reset, including the constructor's, takes the next id: two new TouchInputs get 0
		// and 1 from a fresh counter, and resetting the first then gives it 2.
		id = idCount++;
		usedForKeys = false;
		usedForMouse = false;
		trailActive = false;
	}
}
