/*
 * Victory panel with no score animation: Begin pops the buttons straight away, taps do nothing,
 * and buttons sit on the panel itself.
 */
using UnityEngine;


public class SOLRALIOVictoryScreenSurvivalEnd : SOLRALIOVictoryScreenPanel
{
	public override void Init(SOLRALIOVictoryScreen _manager, bool _lastScreen)
	{
		Time.timeScale = 1f;
		base.buttonsHeight = -466f;
		base.Init(_manager, _lastScreen);
	}

	public override void Begin()
	{
		this.PopButtons(false);
	}

	public override void OnTap()
	{
	}

	protected override GameObject GetButtonsRoot()
	{
		return base.gameObject;
	}
}
