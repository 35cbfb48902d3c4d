/*
 * Tap challenge settings on the shared grid: PostInit builds it, then each request draws a random
 * tap count from the inclusive range and that many non-adjacent points around the target.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class QTETapSettings : QTEGribBasedSettings {
	
    public int tapCountMin { get; set; }
    public int tapCountMax { get; set; }
	
	public QTETapSettings()
	{
	}

	public void PostInit()
	{
		InitGrid();
	}	
	
	public void GetTapScreenPoints(out List<Vector3> screenPoints, Vector3 targetScreenPosition)
	{
		gridPoints.GetScreenPoints(UnityEngine.Random.Range(tapCountMin,tapCountMax+1), out screenPoints, targetScreenPosition);
	}
	
	public override string ToString()
	{
		return string.Format("[QTETapSettings: tapCountMin={0} tapCountMax={1}", tapCountMin, tapCountMax);
	}
}
