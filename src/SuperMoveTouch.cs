/*
 * Records whether a super-move touch happened and its touch id, -1 meaning none.
 */
using UnityEngine;

public class SuperMoveTouch
{
	public bool touched;
	public int touchId;
	
	public SuperMoveTouch()
	{
		ResetVariables();
	}
	
	public void ResetVariables()
	{
		touched = false;
		touchId = -1;
	}
}
