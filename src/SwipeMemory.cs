using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cette classe accumule l'information sur la frappe subie par un Hitable en particulier.
/// Pour être classée comme "mash", la frappe subie doit:
/// - provenir d'un swipe,
/// - provenir de la même source,
/// - provenir à répétition sur la même cible,
/// - durant une échelle temporelle.
/// </summary>
public class SwipeMemory {

	private Hitable target;
	private List<float> timestamps;
	
	public SwipeMemory() {
		target = null;
		timestamps = new List<float>();
		GameEventManager.OnPawnTagActionChange += OnPawnTagActionChange;
	}
	/// <summary>
	/// Called by the owner that lets go of this memory: while its handler stays registered, the
	/// static event keeps it alive.
	/// </summary>
	public void UnsubscribeFromGameEvents() {
		Reset();
		GameEventManager.OnPawnTagActionChange -= OnPawnTagActionChange;
	}
	
	public void Reset()
	{
		target = null;
		timestamps.Clear();
	}
	
	void OnPawnTagActionChange(Hitable hitable_, Pawn.AttackInput attackInput)
	{
		// Only swipes outside of a super move are counted
		if (attackInput == Pawn.AttackInput.Normal && FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off)
		{
			float maxInterval = Tweakables.swipeMashTime;
			int maxRepetitions = Tweakables.swipeMashRepetition;
			float currentTime = Time.time;
			float thresholdTime = currentTime - maxInterval;

			// The current swipe is checked before it is recorded. With a repetition of 3 inside
			// the window, the fourth swipe sets fatigue.
			if (target == hitable_)
			{
				timestamps.RemoveAll(item => item <= thresholdTime);

				// check for mash
				if (timestamps.Count >= maxRepetitions){
					PawnPlayer pawnPlayer = PawnManager.GetInstance().GetPlayerPawn();
					if(pawnPlayer)
					{
						PawnPlayerController pawnPlayerController = pawnPlayer.GetComponent<PawnPlayerController>();
						if(pawnPlayerController)
						{
							pawnPlayerController.shouldFatigue = true;
						}	
					}
					Reset();
				}
				else
				{
					target = hitable_;
					timestamps.Add(currentTime);
				}
			}
			else
			{
				// If the target changes, reset our data
				Reset();
				// A new target restarts the count at one.
				target = hitable_;
				timestamps.Add(currentTime);
			}
		}
		else if (attackInput != Pawn.AttackInput.None)
		{
			// Any other real input clears the memory. None leaves it alone, and swipes during a
			// super move are ignored without clearing.
			Reset();
		}
	}
}
