/*
 * Base class for the victory-screen panels. It holds the screen manager, builds a buttons section,
 * and turns button presses and back presses into a next-step choice passed to the manager's
 * OnPanelEnd. Init loads the buttons prefab, attaches it under GetButtonsRoot at buttonsHeight and
 * picks which buttons to show from the current game's mode and outcome. It then deactivates the
 * panel. Subclasses set buttonsHeight and their own content before calling base.Init, and pop the
 * buttons from Begin or later.
 */
using UnityEngine;

public class SOLRALIOVictoryScreenPanel : MonoBehaviour
{
	protected SOLRALIOVictoryScreen manager;
	protected SOLRALIOVictoryScreenButtonsSection buttons;
	/// <summary>
	/// True when this panel is the final one; button actions then pick an explicit next step
	/// instead of none.
	/// </summary>
	bool lastScreen;
	protected float buttonsHeight = -380f;
	
	public virtual void Init(SOLRALIOVictoryScreen _manager, bool _lastScreen)
	{
		manager = _manager;
		lastScreen = _lastScreen;
		// Subclasses may override ShouldHaveButtons to skip the section entirely.
		if (ShouldHaveButtons())
		{
			InstantiateButtons();

			if (buttons != null)
			{
				// Panels before the last one get only Continue, which ends the panel with no next
				// choice.
				if (!lastScreen)
				{
					buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Continue);
				}
				else
				{
					MenuGame tCurrentMenuGame = MenuManager.getInstance().currentMenuGame;
					if (tCurrentMenuGame != null)
					{
						if (tCurrentMenuGame.mode == MenuGame.EMenuGameMode.Survival)
						{
							if (tCurrentMenuGame.currentHealth <= 0)
							{
								buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu);
							}
							else
							{
								// Only Menu when round minus one equals the number of survival
								// round lists, for example round 11 with 10 lists.
								if (GameParameters.GetInstance().roundListsSurvival.Count == tCurrentMenuGame.round-1)
								{
									buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu);
								}
								else
								{
									buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Continue);
								}
							}
						}
						else if (tCurrentMenuGame.mode == MenuGame.EMenuGameMode.Tuto)
						{
							if (tCurrentMenuGame.currentHealth <= 0)
							{
								buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Restart, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu);
							}
							else
							{
								int tPlayedTutoIndex = tCurrentMenuGame.round;
								// Continue appears only when a tutorial round exists beyond the
								// played index and round index + 1 is unlocked.
								if (GameParameters.GetInstance().tutoRoundLists.Count > tPlayedTutoIndex && PlayerParameters.getInstance().IsTutoRoundUnlocked(tPlayedTutoIndex+1))
								{
									buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Continue);
								}
								else
								{
									buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu);
								}
							}
						}
						else
						{
							// candidate to get a level bonus?
							bool isPlayerDead = tCurrentMenuGame.currentHealth <= 0;
							bool hasScoredBefore = manager.currentBestScore > 0;
							bool areAllLevelsUnlocked = PlayerParameters.getInstance().AreAllLevelsUnlocked();
							bool isCutscene = manager.nextChoice == SOLRALIOVictoryScreen.EVictoryScreenNext.cutscene;
							bool tutoRoundUnlocked = PlayerParameters.getInstance().GetTutoRoundToPlay() > 0;
							int round = tCurrentMenuGame.round;
							// Even when not all levels are unlocked, Restart, Menu and Continue
							// are offered if four things hold: the story best for this round
							// reaches the round's bronze score, a next round exists, its threshold
							// tutorial round has been played, and the thumbs count is strictly
							// greater than its threshold.
							if (!areAllLevelsUnlocked && PlayerParameters.getInstance().getBestScoreStoryForFloor(round) >= GameParameters.GetInstance().roundLists[round - 1].bronzeScore && GameParameters.GetInstance().roundLists.Count > round)
							{
								RoundInfo nextStory = GameParameters.GetInstance().roundLists[round];
								int thresholdThumbs = nextStory.thresholdThumbs;
								int thresholdStoryOrTuto = nextStory.thresholdStoryOrTuto;
								if (PlayerParameters.getInstance().HasTutoRoundBeenPlayed(thresholdStoryOrTuto))
								{
									if ((int) PlayerParameters.getInstance().GetThumbsAmount().x > thresholdThumbs)
									{
										areAllLevelsUnlocked = true;
									}
								}
							}
							// Priority order: death, then a cutscene coming next, then a tutorial
							// round to play, then no earlier score, then the unlock flag.
							if (isPlayerDead)
							{
								buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Restart, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu);
							}
							else if (isCutscene)
							{
								if (!hasScoredBefore)
								{
									buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Continue);
								}
								else if (areAllLevelsUnlocked)
								{
									buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Restart, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Continue);
								}
								else
								{
									buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Restart, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Continue);
								}
							}
							else if (tutoRoundUnlocked)
							{
								buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Continue);
							}
							else if (!hasScoredBefore)
							{
								buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu);
							}
							else if (areAllLevelsUnlocked)
							{
								buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Restart, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Continue);
							}
							else
							{
								buttons.Init(this, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Restart, SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu);
							}
						}
					}
					else
					{
						Logger.LogWarning(Logger.Mask_Menus, "Warning: no current game set in MenuManager.");
					}
				}
			}
		}

		// Panels start hidden after Init until something reactivates them.
		NGUITools.SetActive(gameObject, false);
	}

	private void InstantiateButtons()
	{
		GameObject tButtonsSectionPrefab = (GameObject)Resources.Load("Screens/ScreenElements/SOLRALIOVictoryScreenButtonsSection");
		GameObject tButtons = NGUITools.AddChild(GetButtonsRoot(), tButtonsSectionPrefab);
		buttons = tButtons.GetComponent<SOLRALIOVictoryScreenButtonsSection>();
		// The section is centred horizontally and offset vertically by buttonsHeight, which is
		// -380 unless a subclass sets it.
		tButtons.transform.localPosition = new Vector3(0f, buttonsHeight, 0f);
	}
	
	public virtual void Begin()
	{
	}
	
	public virtual void OnTap()
	{
	}
	
	public virtual void OnAndroidBackButton()
	{
		if (lastScreen)
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
			// On the last panel the back press prefers Menu, then Continue (next), and falls back
			// to menu when neither button exists.
			OnEnd(buttons.HasButtonWithType(SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Menu) ? 
				SOLRALIOVictoryScreen.EVictoryScreenNext.menu : 
				(buttons.HasButtonWithType(SOLRALIOVictoryScreenButtonsSection.EVictoryScreenButtonType.Continue) ? 
					SOLRALIOVictoryScreen.EVictoryScreenNext.next : 
					SOLRALIOVictoryScreen.EVictoryScreenNext.menu));
		}
		else
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.ButtonBack);
			OnEnd();
		}
	}
	
	/// <summary>
	/// Passes the choice to the manager; none is what non-final panels send.
	/// </summary>
	protected void OnEnd(SOLRALIOVictoryScreen.EVictoryScreenNext nextValue = SOLRALIOVictoryScreen.EVictoryScreenNext.none)
	{
		manager.OnPanelEnd(nextValue);
	}
	
	/// <summary>
	/// Requires Init to have created the buttons section.
	/// </summary>
	protected void PopButtons(bool immediately = false)
	{
		buttons.Pop(immediately);
	}
	
	public void OnMenu()
	{
		OnEnd(SOLRALIOVictoryScreen.EVictoryScreenNext.menu);
	}
	
	public virtual void OnContinue()
	{
		// Same split as the back button: only the last panel asks for the next step.
		if (lastScreen)
		{
			OnEnd(SOLRALIOVictoryScreen.EVictoryScreenNext.next);
		}
		else
		{
			OnEnd();
		}
	}
	
	public void OnRestart()
	{
		OnEnd(SOLRALIOVictoryScreen.EVictoryScreenNext.restart);
	}

	protected virtual bool ShouldHaveButtons()
	{
		return true;
	}

	protected virtual GameObject GetButtonsRoot()
	{
		return gameObject;
	}
}
