/*
 * Replays the progress of up to three current challenges, one item at a time, on the victory
 * screen, then pops the buttons. Init binds the first three entries of ChallengesManager's current
 * challenges to the three items, and calls Init(null, false) on any slot that has no challenge.
 * Begin starts a state machine. Each item's ChallengeItemDidDisplayProgress event calls
 * BeginNextState, which unhooks the finished item, then hooks and starts the next one, and moves
 * to Ended after the third. A tap or back press jumps straight to Ended.
 */
using UnityEngine;

using Applifier;


public class SOLRALIOVictoryScreenChallengesReminder : SOLRALIOVictoryScreenPanel
{
	public SOLRALIOChallengeItem survivalChallengeItem1;
	public SOLRALIOChallengeItem survivalChallengeItem2;
	public SOLRALIOChallengeItem survivalChallengeItem3;

	EChallengesReminderState state = EChallengesReminderState.Default;

	public override void Init(SOLRALIOVictoryScreen _manager, bool _lastScreen)
	{
		// Set before base.Init, which places the buttons section at this height.
		buttonsHeight = -635f;

		Challenge[] tChallenges = ChallengesManager.instance.currentChallenges;
		int tChallengeCount = tChallenges.Length;
		if (tChallengeCount > 0)
		{
			survivalChallengeItem1.Init(tChallenges[0]);
		}
		else
		{
			survivalChallengeItem1.Init(null, false);
		}
		if (tChallengeCount > 1)
		{
			survivalChallengeItem2.Init(tChallenges[1]);
		}
		else
		{
			survivalChallengeItem2.Init(null, false);
		}
		if (tChallengeCount > 2)
		{
			survivalChallengeItem3.Init(tChallenges[2]);
		}
		else
		{
			survivalChallengeItem3.Init(null, false);
		}

		// base method
		base.Init(_manager, _lastScreen);
	}
	
	public override void Begin()
	{
		base.Begin();
		
		BeginNextState();
	}

	void BeginNextState()
	{
		BeginNextState(false);
	}

	/// <summary>
	/// With removeOnly true, the state still advances and the finished item is unhooked, but the
	/// next item is neither hooked nor started, so the chain stops.
	/// </summary>
	void BeginNextState(bool removeOnly)
	{
		SOLRALIOChallengeItem tItemToRemove = null;
		SOLRALIOChallengeItem tItemToDisplay = null;
		switch (state)
		{
		case EChallengesReminderState.Default:
			{
				tItemToDisplay = survivalChallengeItem1;
				state = EChallengesReminderState.Challenge1;
				break;
			}
		case EChallengesReminderState.Challenge1:
			{
				tItemToDisplay = survivalChallengeItem2;
				tItemToRemove = survivalChallengeItem1;
				state = EChallengesReminderState.Challenge2;
				break;
			}
		case EChallengesReminderState.Challenge2:
			{
				tItemToDisplay = survivalChallengeItem3;
				tItemToRemove = survivalChallengeItem2;
				state = EChallengesReminderState.Challenge3;
				break;
			}
		case EChallengesReminderState.Challenge3:
			{
				tItemToRemove = survivalChallengeItem3;
				state = EChallengesReminderState.Ended;
				break;
			}
		}

		if (tItemToRemove != null)
		{
			tItemToRemove.ChallengeItemDidDisplayProgress -= BeginNextState;
		}

		if (tItemToDisplay != null && !removeOnly)
		{
			tItemToDisplay.ChallengeItemDidDisplayProgress += BeginNextState;
			tItemToDisplay.DisplayProgress();
		}

		if (state == EChallengesReminderState.Ended)
		{
			PopButtons(false);
		}
	}
	
	public override void OnTap()
	{
		if (state != EChallengesReminderState.Ended)
		{
			// Unhooks the item that is displaying now, so its progress event can no longer advance
			// the chain after the skip.
			BeginNextState(true);
			survivalChallengeItem1.SkipToEnd();
			survivalChallengeItem2.SkipToEnd();
			survivalChallengeItem3.SkipToEnd();
			PopButtons(false);
			state = EChallengesReminderState.Ended;
		}
	}
	
	public override void OnAndroidBackButton ()
	{
		if (state != EChallengesReminderState.Ended)
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
			OnTap();
		}
		else
		{
			base.OnAndroidBackButton();
		}
	}

	private enum EChallengesReminderState
	{
		Default,
		Challenge1,
		Challenge2,
		Challenge3,
		Ended
	}
}
