/*
 * Stores an inclusive range of swipe counts; GetRandomSwipeCount returns a random value in it,
 * with +1 because Random.Range excludes its maximum.
 */
using System;

using UnityEngine;

public class QTESuperSwipeSettings {
    public int swipeCountMin { get; set; }
    public int swipeCountMax { get; set; }
	
	public QTESuperSwipeSettings()
	{
	}

	public void PostInit()
	{
	}
	
	public int GetRandomSwipeCount()
	{
		return UnityEngine.Random.Range(swipeCountMin, swipeCountMax+1);
	}
	
	public override string ToString()
	{
		return string.Format("[QTESuperSwipeSettings: swipeCountMin={0} swipeCountMax={1}", swipeCountMin, swipeCountMax);
	}
}
