/*
 * Money label for the player's fist balance; it follows MoneyFistChanged while enabled and plays
 * the WinPaddos menu sound instead of the base coin sound.
 */
using UnityEngine;

public class MoneyFistLabel : MoneyLabel
{
	protected override int GetValue()
	{
		return PlayerParameters.getInstance().getMoneyFist();
	}
	
	protected override void SubscribeToEvent(bool subscribe)
	{
		if (subscribe)
		{
			PlayerParameters.getInstance().MoneyFistChanged += ValueChanged;
		}
		else
		{
			PlayerParameters.getInstance().MoneyFistChanged -= ValueChanged;
		}
	}

	protected override void PlaySound()
	{
		SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.WinPaddos);
	}
}
