/*
 * One swipe arrow, given as start and end grid cell numbers.
 */
using UnityEngine;

public class QTESwipeArrow {
	public QTESwipeArrow() {}
	public int start {get;set;}
	public int end {get;set;}
	
	public override string ToString()
	{
		return string.Format("[QTESwipeArrow: start={0}, end={1}]", start, end);
	}
}
