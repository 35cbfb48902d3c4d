/*
 * Shows or hides the pause button as game events arrive, and broadcasts each change through the
 * static OnPauseButtonActive event. Restart, tutorial freeze, team combo start and auto win hide
 * it; the end of the ready screen, tutorial unfreeze and the end of the team combo animation show
 * it. A pawn death is only flagged in its handler and checked in the next Update, which hides the
 * button when the player pawn has no hp left or when the last wave has no living enemy.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour
{
	public delegate void PauseButtonEvent(bool param);
	/// <summary>
	/// Receives true when the button is shown and false when it is hidden; being static, it is
	/// shared by every instance.
	/// </summary>
	public static event PauseButtonEvent OnPauseButtonActive;

	private bool shouldCheckDeadPawns = false;

	void Start()
	{
		NGUITools.SetActive(gameObject, false);
		// Several events share the same two handlers, so each handler's name matches only one of
		// its uses.
		GameEventManager.OnGameRestart += OnTutoFreezeGame;
		GameEventManager.OnGameReadyToStart += OnReadyScreenEnd;
		GameEventManager.OnHpZero += OnPawnDead;
		GameEventManager.OnTutoFreezeGame += OnTutoFreezeGame;
		GameEventManager.OnTutoUnfreezeGame += OnReadyScreenEnd;
		GameEventManager.OnTeamComboBegin += OnTutoFreezeGame;
		GameEventManager.OnTeamComboEndAnimEnded += OnReadyScreenEnd;
		GameEventManager.OnAutoWin += OnTutoFreezeGame;
	}

	void OnDestroy()
	{
		GameEventManager.OnGameRestart -= OnTutoFreezeGame;
		GameEventManager.OnGameReadyToStart -= OnReadyScreenEnd;
		GameEventManager.OnHpZero -= OnPawnDead;
		GameEventManager.OnTutoFreezeGame -= OnTutoFreezeGame;
		GameEventManager.OnTutoUnfreezeGame -= OnReadyScreenEnd;
		GameEventManager.OnTeamComboBegin -= OnTutoFreezeGame;
		GameEventManager.OnTeamComboEndAnimEnded -= OnReadyScreenEnd;
		GameEventManager.OnAutoWin -= OnTutoFreezeGame;
	}

	private void OnReadyScreenEnd()
	{
		NGUITools.SetActive(gameObject, true);

		if (OnPauseButtonActive != null) {
			OnPauseButtonActive(true);
		}
	}

	private void OnTutoFreezeGame()
	{
		NGUITools.SetActive(gameObject, false);

		if (OnPauseButtonActive != null) {
			OnPauseButtonActive(false);
		}
	}

	private void OnPawnDead(GameObject pawnObject)
	{
		// Deferring the check to Update means several deaths in one frame lead to a single check.
		shouldCheckDeadPawns = true;
	}

	void Update()
	{
		if(shouldCheckDeadPawns)
		{
			// A missing player pawn falls through to the last-wave check.
			if(PawnManager.GetInstance().GetPlayerPawn() != null
			   && PawnManager.GetInstance().GetPlayerPawn().hp <= 0)
			{
				// game over
				NGUITools.SetActive(gameObject, false);

				if (OnPauseButtonActive != null) {
					OnPauseButtonActive(false);
				}
			}
			else if(FightManager.GetInstance().IsCurrentlyLastWave())
			{
				// last wave
				bool anyEnemyAlive = false;
				foreach(Pawn pawn in PawnManager.GetInstance().enemyPawns)
				{
					if(pawn.hp > 0)
					{
						anyEnemyAlive = true;
					}
				}
				if(!anyEnemyAlive)
				{
					NGUITools.SetActive(gameObject, false);

					if (OnPauseButtonActive != null) {
						OnPauseButtonActive(false);
					}
				}
			}
			// Cleared even when nothing was hidden, so the next check waits for another death.
			shouldCheckDeadPawns = false;
		}
	}
}
