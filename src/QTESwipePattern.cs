/*
 * An ordered list of swipe arrows forming one pattern; the list starts empty.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class QTESwipePattern {
    public QTESwipePattern()
	{
		arrowList = new List<QTESwipeArrow>();
	}
	
	public List<QTESwipeArrow> arrowList {get;set;}
	
	public override string ToString()
	{
		return string.Format("[QTESwipePattern: arrowList.Count={0}]", arrowList.Count);
	}
}
