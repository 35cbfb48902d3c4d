/*
 * Describes one team combo input window by start and end times, a hit index and a slow motion
 * factor. The duration is derived: start 1.2 and end 1.8 give 0.6, and it goes negative if end
 * precedes start.
 */
using UnityEngine;

public class TeamComboInputInterval {

	public TeamComboInputInterval() {}

	public float timeDuration {
		get{ return timeEnd - timeStart; }
	}

	public float slowMotionFactor {get; set;}
	public float timeStart {get; set;}
	public float timeEnd {get; set;}
	public int hitIndex {get; set;}

	public override string ToString() {
		return string.Format("<TeamComboInputInterval> hitIndex: {0}, timeStart: {1}, timeEnd: {2}, timeDuration: {3}, slowMotionFactor: {4}",
		                     hitIndex, 
		                     timeStart,
		                     timeEnd,
		                     timeDuration,
		                     slowMotionFactor
		);
	}
}
