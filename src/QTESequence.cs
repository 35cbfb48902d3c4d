/*
 * Holds one sequence of quick-time events and routes input to them. The Add methods instantiate a
 * prefab from Resources, configure its component and append it. ProcessTap and ProcessSwipe offer
 * input to each incomplete event in order until one reports a hit. IsCompleted is true only when
 * every event is done, and Reset destroys all event objects and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class QTESequence
{
	List<QTEEvent> eventList;
	
	public QTESequence ()
	{
		eventList = new List<QTEEvent>();
	}
	
	public void Reset ()
	{
		foreach (QTEEvent qteEvent in eventList) {
			Object.Destroy(qteEvent.gameObject);
		}
		eventList.Clear();
	}
	
	public bool IsCompleted ()
	{
		// An empty list counts as completed.
		bool retVal = true;
		
		foreach (QTEEvent qteEvent in eventList) {
			if (!qteEvent.IsCompleted()) {
				retVal = false;
			}
		}
		
		return retVal;
	}
	
	public void ForceCompleteSucess () {
		foreach (QTEEvent qteEvent in eventList) {
			if (!qteEvent.IsCompleted()) {
				qteEvent.ForceCompleteSucess();
			}
		}
	}
	
	public bool ProcessSwipe(bool touchEnded, TouchInput arTouch)
	{
		bool retVal = false;
		// Events are tried in the order added. The first to return true stops the loop, so later
		// events never see that input.
		foreach (QTEEvent qteEvent in eventList) {
			if (!qteEvent.IsCompleted())
			{
				retVal = qteEvent.ProcessSwipe(touchEnded, arTouch);
				if (retVal) {
					break;
				}
			}
		}
		return retVal;
	}
	
	public bool ProcessTap(Vector3 tapLocation)
	{
		bool retVal = false;
		foreach (QTEEvent qteEvent in eventList) {
			if (!qteEvent.IsCompleted())
			{
				retVal = qteEvent.ProcessTap(tapLocation);
				if (retVal) {
					break;
				}
			}
		}
		return retVal;
	}
	
	public void AddTap(Vector3 position_)
	{
		GameObject instance = (GameObject)GameObject.Instantiate(Resources.Load("SFX Prefabs/QTE/QTETapSfx"));
		// Only instances that carry the expected component are configured and added to the list.
		if (instance)
		{
			QTEEventTap tap = instance.GetComponent<QTEEventTap>();
			if (tap){
				tap.SetParams(position_);
				
				eventList.Add(tap);
			}
		}
	}
	
	public void AddSwipe(Vector3 origin_, Vector3 destination_)
	{
		GameObject instance = (GameObject)GameObject.Instantiate(Resources.Load("SFX Prefabs/QTE/QTESwipeSfx"));
		if (instance)
		{
			QTEEventSwipe swipe = instance.GetComponent<QTEEventSwipe>();
			if (swipe){
				swipe.SetParams(origin_, destination_);
				
				eventList.Add(swipe);
			}
		}
	}
	
	public void AddDrag(Vector3 origin_, Vector3 destination_, int ordinalOrder)
	{
		GameObject instance = (GameObject)GameObject.Instantiate(Resources.Load("SFX Prefabs/QTE/QTEDragSfx"));
		if (instance)
		{
			QTEEventDrag drag = instance.GetComponent<QTEEventDrag>();
			if (drag){
				drag.SetParams(origin_, destination_, ordinalOrder);
				
				eventList.Add(drag);
			}
		}
	}
	
	public void AddSuperSwipe(Vector3 position_, int swipeNeeded_)
	{
		GameObject instance = (GameObject)GameObject.Instantiate(Resources.Load("SFX Prefabs/QTE/QTESuperSwipeSfx"));
		if (instance)
		{
			QTEEventSuperSwipe superSwipe = instance.GetComponent<QTEEventSuperSwipe>();
			if (superSwipe){
				superSwipe.SetParams(position_, swipeNeeded_);
				
				eventList.Add(superSwipe);
			}
		}
	}
	
	public QTEEvent GetCurrentQTEEvent ()
	{
		foreach (QTEEvent qteEvent in eventList) {
			// Reads the completed field rather than calling IsCompleted(). Returns the first
			// unfinished event in add order, or null when all are done or the list is empty.
			if (!qteEvent.completed) {
				return qteEvent;
			}
		}
		return null;
	}
}
