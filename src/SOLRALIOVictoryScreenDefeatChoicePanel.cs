/*
 * Defeat-choice panel that only pops its buttons, immediately, when it begins.
 */
using UnityEngine;

public class SOLRALIOVictoryScreenDefeatChoicePanel : SOLRALIOVictoryScreenPanel
{
	public override void Init(SOLRALIOVictoryScreen _manager, bool _lastScreen)
	{
		// base method
		base.Init(_manager, _lastScreen);
	}
	
	public override void Begin ()
	{
		PopButtons(true);
	}
}
