/*
 * Money label bound to the player's coin balance: GetValue reads it, and MoneyCoinChanged drives
 * updates while the label is enabled.
 */
using UnityEngine;

public class MoneyCoinLabel : MoneyLabel
{
	protected override int GetValue()
	{
		return PlayerParameters.getInstance().getMoneyCoin();
	}

	protected override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe)
		{
			PlayerParameters.getInstance().MoneyCoinChanged += ValueChanged;
		}
		else
		{
			PlayerParameters.getInstance().MoneyCoinChanged -= ValueChanged;
		}
	}
}
