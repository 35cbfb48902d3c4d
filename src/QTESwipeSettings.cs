/*
 * Swipe challenge settings made of a grid plus a list of arrow patterns. A pattern is picked at
 * random, and each arrow's grid cells are turned into screen positions around a middle point.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class QTESwipeSettings : QTEGribBasedSettings {
    public int paramX { get; set; }

	public List<QTESwipePattern> patternsList {get;set;}
	
	public QTESwipeSettings()
	{
		patternsList = new List<QTESwipePattern>();
	}
	
	public void PostInit()
	{
		//init gride
		InitGrid();
	}
	
	public QTESwipePattern GetRandomSwipePattern()
	{
		// Returns null when no patterns are configured; otherwise each pattern is equally likely.
		QTESwipePattern result = null;
		
		if (patternsList.Count > 0)
		{
			int randomPatternIndex = UnityEngine.Random.Range(0, patternsList.Count);
			result = patternsList[randomPatternIndex];
		}
		return result;
	}
	
	public void GetArrowScreenPosition(Vector3 gridMiddleScreen, QTESwipeArrow arrow, out Vector3 startScreenPosition, out Vector3 endScreenPosition)
	{
		// Requires PostInit to have built the grid; arrow ends are cell numbers and must be below
		// the grid's cell count.
		startScreenPosition = gridPoints.GetScreenPosition(gridMiddleScreen, arrow.start);
		endScreenPosition = gridPoints.GetScreenPosition(gridMiddleScreen, arrow.end);
	}
	
	public override string ToString()
	{
		return string.Format("[QTESwipeSettings: paramX={0}, patternsList.Count={1}]", paramX, patternsList.Count);
	}
}
