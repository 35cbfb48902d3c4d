/*
 * Drag challenge settings on top of the shared grid: PostInit builds the grid, then each request
 * picks a random count and that many spaced points around a target.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class QTEDragSettings : QTEGribBasedSettings {
	
    public int dragCountMin {get;set;}
    public int dragCountMax {get;set;}
	
	public QTEDragSettings()
	{
	}
	
	public void PostInit()
	{
		InitGrid();
	}
	
	public void GetDragScreenPoints(out List<Vector3> screenPoints, Vector3 targetScreenPosition)
	{
		// Unity's integer Random.Range excludes its maximum, hence the +1, so min 2 and max 4
		// yield 2, 3 or 4 points.
		gridPoints.GetScreenPoints(UnityEngine.Random.Range(dragCountMin, dragCountMax + 1), out screenPoints, targetScreenPosition);
	}
	
	public override string ToString()
	{
		return string.Format("[QTEDragSettings: dragCountMin={0}, dragCountMax={1}", dragCountMin, dragCountMax);
	}
}
