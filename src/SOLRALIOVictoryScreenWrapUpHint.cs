/*
 * Shows one wrap-up hint whose text comes from the key wrap_up_hint_ plus the hint's id; its
 * buttons pop as soon as it begins, and taps are ignored.
 */
using UnityEngine;

public class SOLRALIOVictoryScreenWrapUpHint : SOLRALIOVictoryScreenPanel
{
	public UILabel hintLabel;

	private WrapUpHint hint;

	public void Init(SOLRALIOVictoryScreen _manager, bool _lastScreen, WrapUpHint _hint)
	{
		Time.timeScale = 1;

		buttonsHeight = -474;

		hint = _hint;

		hintLabel.text = Localization.Get("wrap_up_hint_" + hint.GetId());
		
		base.Init(_manager, _lastScreen);
	}

	public override void Begin()
	{
		PopButtons(false);
		// The hint is marked as shown when the panel begins, not at Init.
		hint.DidShow();
	}

	public override void OnTap()
	{
	}

	protected override GameObject GetButtonsRoot()
	{
		return gameObject;
	}
}
