/*
 * Lays out a row-by-column grid of circular cells centred on a screen position and picks random
 * cells that don't touch each other. Cells are numbered row by row. GetPoints draws from a pool of
 * candidates that leaves out cells near the grid centre and removes each pick's neighbours, and
 * the screen helpers turn cell numbers into cell centres. Static members share one pool of debug
 * marker objects across all grids, sized to the largest grid ever initialised.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QTEGridPoints {
	
	public QTEGridPoints(int rowCount, int columnCount, float radius_, float ignoreRadius_)
	{
		Init(rowCount, columnCount, radius_, ignoreRadius_);
	}
	
	public QTEGridPoints(int rowCount, int columnCount, float radius_)
	{
		Init(rowCount, columnCount, radius_, 0);
	}
	
	#region public fields
	
	public int row { get; set; }
	public int column { get; set; }
	/// <summary>
	/// Total cell count; cells are numbered 0 to maxPoints - 1.
	/// </summary>
	public int maxPoints {
		get {
			return row*column;
		}
	}
	public float radius { get; set; }
	/// <summary>
	/// Cell radius in pixels; a cell spans twice this value, so the grid is column * 2 *
	/// radiusPixel wide.
	/// </summary>
	public float radiusPixel { get; set; }
	public float ignoreRadius { get; set; }
	public float width {
		get {
			return column*radiusPixel*2;
		}
	}
	public float heigth {
		get {
			return row*radiusPixel*2;
		}
	}
	/// <summary>
	/// Candidates still available during GetPoints, rebuilt by ResetVariables on every call.
	/// </summary>
	public List<int> potentialPoints { get; set; }
	#endregion
	
	#region private data
	private int[,] grid { get; set; }
	/// <summary>
	/// GetPoints hands this same list to its caller, so the next GetPoints call clears and refills
	/// what the caller holds.
	/// </summary>
	public List<int> resultIndexes { get; set; }
	public List<int> indexToIgnore { get; set; }
	
	/// <summary>
	/// Static, so all grids share one debug marker pool and one camera; maxPointInList is the
	/// largest cell count any Init has seen.
	/// </summary>
	private static List<GameObject> pointList { get; set; }
	private static Camera cameraUI { get; set; }
	private static int maxPointInList{ get; set; }
	#endregion
	
	#region public mehthods
	public void Init(int rowCount, int columnCount, float radius_, float ignoreRadius_)
	{
		row = rowCount;
		column = columnCount;
		// Grows the shared debug pool size but never shrinks it.
		maxPointInList = Mathf.Max(maxPointInList, maxPoints);
		radius = radius_;
		radiusPixel = CoordinateManager.ConvertMeterToPixel(radius);
		resultIndexes = new List<int>();
		potentialPoints = new List<int>();
		
		int value = 0;
		grid = new int[row, column];
		for (int rowIndex = 0;rowIndex < row;rowIndex++)
		{
			for (int columnIndex = 0; columnIndex < column; columnIndex++)
			{
				// Numbering runs along each row, so in a 3-column grid row 1 column 2 gets 5.
				grid[rowIndex, columnIndex] = value++;
			}
		}
		ignoreRadius = ignoreRadius_;
		// Needs radiusPixel and the grid size set above, because ignored cells are found by screen
		// distance.
		FillIndexToIgnore();
	}
	
	public void FillIndexToIgnore()
	{
		// Positions are computed around Vector3.zero, so each squared length is the cell's
		// distance from the grid centre. Cells within ignoreRadius (plus 0.1 slack on the squared
		// pixels) are excluded from picks. In a 3 by 3 grid with radiusPixel 10, centre cell 4
		// sits at 0,0, and an ignore radius of 5 pixels drops only that cell. With ignoreRadius at
		// 0 or below the list is left as it was.
		if (ignoreRadius > 0)
		{
			indexToIgnore = new List<int>();
			float ignoreRadiusPixel = CoordinateManager.ConvertMeterToPixel(ignoreRadius);
			float radiusCalculation = ignoreRadiusPixel * ignoreRadiusPixel;
			for(int i = 0; i < maxPoints; ++i)
			{
				if (GetScreenPosition(Vector3.zero, i).sqrMagnitude <= (radiusCalculation + 0.1f))
				{
					indexToIgnore.Add(i);
				}
			}
		}
	}
	
	public Vector3 GetScreenPosition(Vector3 gridMiddleScreen, int gridIndex)
	{
		Vector3 result = Vector3.zero;
		Vector3 refGrid = GetGridRefPoint(gridMiddleScreen);
		int rowChoice;
		int columnChoice;
		
		GetRowColumFromIndex(gridIndex, out rowChoice, out columnChoice);
		result = GetGridPointScreen(rowChoice, columnChoice, refGrid);
		return result;
	}
	
	public void GetScreenPoints(int pointCount, out List<Vector3> screenPoints, Vector3 gridMiddleScreen)
	{
		screenPoints = new List<Vector3>();
		List<int> indexes;
		GetPoints(pointCount, out indexes);
		
		Vector3 refGrid = GetGridRefPoint(gridMiddleScreen);
		
		foreach(int index in indexes)
		{
			int rowChoice;
			int columnChoice;
			
			GetRowColumFromIndex(index, out rowChoice, out columnChoice);
			Vector3 result = GetGridPointScreen(rowChoice, columnChoice, refGrid);
			screenPoints.Add(result);
		}
	}
	
	/// <summary>
	/// Cell centre is one radius in from the corner plus one diameter per step; with the corner x
	/// at 70 and radiusPixel 10, column 0 lands at 80 and column 2 at 120.
	/// </summary>
	public Vector3 GetGridPointScreen(int row_, int column_, Vector3 gridRef)
	{
		Vector3 hitScreen = Vector3.zero;
		hitScreen.x = gridRef.x + radiusPixel + column_ * radiusPixel * 2;
		hitScreen.y = gridRef.y + radiusPixel + row_ * radiusPixel * 2;
		hitScreen.z = gridRef.z;
		return hitScreen;
	}
	
	/// <summary>
	/// Lower-left corner: the middle minus half the width and half the height. With 3 columns,
	/// radiusPixel 10 and middle x 100, the width is 60 and the corner x is 70.
	/// </summary>
	public Vector3 GetGridRefPoint(Vector3 gridMiddleScreen)
	{
		float width_ = this.width;
		Vector3 refGrid = Vector3.zero;
		refGrid.x = gridMiddleScreen.x - width_/2;
		float height_ = this.heigth;
		refGrid.y = gridMiddleScreen.y - height_/2;
		refGrid.z = gridMiddleScreen.z;
		return refGrid;
	}
	
	/// <summary>
	/// Each pick removes itself and its up to eight neighbours, so no two results touch, even
	/// diagonally. When candidates run out it logs a warning and returns fewer points than asked
	/// for; showDebug turns on the trace log.
	/// </summary>
	public void GetPoints(int pointCount, out List<int> results)
	{
		ResetVariables();
		bool showDebug = false;
		string debugString = "GetPoints:\n";
		
		for (int i = 0; i < pointCount; i++)
		{
			if(potentialPoints.Count == 0)
			{
				Logger.LogWarning(Logger.Mask_TeamCombo, "Can't get all " + pointCount + " requested in grid");
				break;	
			}
			int randomIndex = UnityEngine.Random.Range(0, potentialPoints.Count);
			int indexChosen = potentialPoints[randomIndex];
			resultIndexes.Add(indexChosen);
			
			int row_;
			int column_;	
			GetRowColumFromIndex(indexChosen, out row_, out column_);
			if (showDebug)
			{
				debugString += "point " + i + " randomIndex: " + randomIndex + " indexChosen: " + indexChosen+ " => [" + row_ + "," + column_ + "]]\n";
				debugString += "eliminating points:";
			}
			
			for (int rowIndex = (row_ - 1); rowIndex <= (row_ + 1); rowIndex++)
			{
				for (int columnIndex = (column_ - 1); columnIndex <= (column_ + 1); columnIndex++)
				{
					// Skips neighbours that fall outside the grid for edge and corner cells.
					if (rowIndex >= 0 && columnIndex >= 0 && rowIndex < row && columnIndex < column)
					{
						int valueToRemove = GetIndexFromRowColumn(rowIndex, columnIndex);
						// List.Remove ignores values that are already gone, so overlapping
						// neighbourhoods are harmless.
						potentialPoints.Remove(valueToRemove);
						if (showDebug)
						{
							debugString += ( " " + valueToRemove);
						}
					}
				}
			}
			if (showDebug)
				debugString += "\n";
		}
		if(showDebug) Logger.Log(Logger.Mask_TeamCombo, debugString);
		results = resultIndexes;
	}
	
	public void GetRowColumFromIndex(int index, out int outRow, out int outColumn)
	{
		// Inverse of GetIndexFromRowColumn: index 7 in a 3-column grid gives row 2, column 1.
		outRow = index / column;
		outColumn = index % column;
	}
	
	public int GetIndexFromRowColumn(int row_, int column_)
	{
		int index = 0;
		index = row_ * column;
		index += column_;
		return index;
	}
	
	public void ResetVariables()
	{
		// Refills the candidates with every cell minus the ignored cells, and empties the previous
		// results.
		potentialPoints.Clear();
		for (int currentIndex = 0; currentIndex < maxPoints; currentIndex++)
		{
			potentialPoints.Add(currentIndex);
		}
		if (indexToIgnore != null && indexToIgnore.Count > 0)
		{
			potentialPoints.RemoveAll(item => indexToIgnore.Contains(item));
		}
		resultIndexes.Clear();
	}
	
	//DEBUG
	public void InitDebugGridPoint()
	{
		// Runs only when the team combo manager's grid display is on. It creates the shared
		// container under the UI camera once, then tops up the pool to maxPointInList hidden
		// markers.
		if (TeamComboManager.GetInstance().showPointGrid)
		{
			if (pointList == null)
			{
				pointList = new List<GameObject>();
				cameraUI = TeamComboManager.GetInstance().cameraUI;
				GameObject containerPoint_ = new GameObject("gridPointCountainer");
				containerPoint_.transform.parent = cameraUI.transform;
			}
			GameObject _parentPoint = GameObject.Find("gridPointCountainer");
			for (int pointIndex = pointList.Count; pointIndex < maxPointInList ; ++pointIndex)
			{
				GameObject point = (GameObject)GameObject.Instantiate((Resources.Load("GPE/QtePoint")));
				point.transform.parent = _parentPoint.transform;
				point.renderer.enabled = false;
				pointList.Add(point);
			}
		}
	}
	
	public void DestroyDebugGridPoint()
	{
		// Drops the shared pool, so the next InitDebugGridPoint creates a new container and new
		// markers.
		if (pointList != null)
		{
			pointList.Clear();
			pointList = null;
		}
	}
	
	public void ShowDebugGrid(Vector3 gridMiddleScreen)
	{
		// Needs InitDebugGridPoint first, because markers are looked up by cell number. Each
		// marker is placed 2 units beyond the UI camera's near plane and scaled by radius / 0.5,
		// so radius 0.25 gives scale 0.5.
		if (TeamComboManager.GetInstance().showPointGrid)
		{
			for (int pointIndex = 0; pointIndex < maxPoints; ++pointIndex)
			{ 
				Vector3 screenPoint = GetScreenPosition(gridMiddleScreen, pointIndex);
				GameObject point = pointList[pointIndex];
				Vector3 worldPoint = cameraUI.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cameraUI.nearClipPlane + 2));
				point.transform.position = worldPoint;
				float scaleValue = radius / 0.5f;
				point.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
				point.renderer.enabled = true;
			}
		}
	}
	
	public void HideDebugGrid()
	{
		if (TeamComboManager.GetInstance().showPointGrid)
		{
			foreach(GameObject point in pointList)
			{
				point.renderer.enabled = false; 
			}
		}
	}
	#endregion
}
