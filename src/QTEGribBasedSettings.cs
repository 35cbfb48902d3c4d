/*
 * Shared base for grid-driven challenge settings; it stores grid dimensions and radii, builds a
 * QTEGridPoints from them and forwards debug display calls to it.
 */
using UnityEngine;


public class QTEGribBasedSettings {
	public int rowCount { get; set; }
	public int columnCount { get; set; }
	public float pointRadius { get; set; }
	public float ignoreRadius { get; set; }
	public QTEGridPoints gridPoints { get; set; }
	public QTEGribBasedSettings() {}
	
	//Grid function
	public void InitGrid()
	{
		// Copies the current property values into a new grid, so later changes need another call;
		// the debug methods below require this to have run.
		gridPoints = new QTEGridPoints(rowCount, columnCount, pointRadius, ignoreRadius);
	}
	
	public void InitDebugGridPoint()
	{
		gridPoints.InitDebugGridPoint();

	}
	
	public void DestroyDebugGridPoint()
	{
		gridPoints.DestroyDebugGridPoint();
	}
	
	public void ShowDebugGrid(Vector3 gridMiddleScreen)
	{
		gridPoints.ShowDebugGrid(gridMiddleScreen);
	}
	
	public void HideDebugGrid()
	{
		gridPoints.HideDebugGrid();
	}
}
