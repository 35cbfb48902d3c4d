/*
 * Panel base class adding empty hooks for perfect-end and title-ready events.
 */
using UnityEngine;

public class SOLRALIOVictoryScreenScorePanel : SOLRALIOVictoryScreenPanel
{
	public virtual void OnPerfectEnd()
	{
	}
	
	public virtual void OnTitleReadyToGo()
	{
	}
}
