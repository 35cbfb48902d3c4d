/*
 * Fills the pause screen from the current game: round, money, a perfect marker and score. It then
 * keeps only the item group for the game's mode (survival, story or tutorial) and destroys the
 * other groups. The cheat panel starts hidden and is opened by OnCheats. Continue and restart
 * destroy the screen and then call GUIManager.onEndPause; quit loads the lair map scene and raises
 * the game-quit event.
 */
using UnityEngine;

public class SOLRALIOPauseScreen : MonoBehaviour 
{
	public UILabel roundLabel;
	public UILabel moneyLabel;

	public GameObject restartButton;
	public GameObject cheatsButton;
	public GameObject buttonsSection;
	public CheatCodesManager cheatCodesManager;

	public UISprite perfectSprite;
	public UILabel scoreLabel;

	public GameObject storyItems;
	public GameObject survivalItems;
	public GameObject tutoItems;

	public SOLRALIOChallengeItem storyChallengeItem;
	public SOLRALIOChallengeItem survivalChallengeItem1;
	public SOLRALIOChallengeItem survivalChallengeItem2;
	public SOLRALIOChallengeItem survivalChallengeItem3;

	//--------------------------------------------------------------------------------------------------------------
	void Start () 
	{
		string roundString = "0";
		// With no current game, the labels keep their default text and all item groups stay as
		// they are.
		if (MenuManager.getInstance().currentMenuGame != null)
		{
			MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
			roundString = menuGame.round.ToString();
			roundLabel.text = string.Format(Localization.Get("pause_round"), roundString);
			
			// The perfect marker is shown only while ScoreManager still reports a perfect flow.
			if (!ScoreManager.GetInstance().perfectFlow)
			{
				NGUITools.SetActive(perfectSprite.gameObject, false);
			}

			moneyLabel.text = Helper.GetSpacedScore( PlayerParameters.getInstance().getMoneyCoin());

			// Survival shows up to three challenges, takes its score from the game itself, and has
			// no restart button.
			if (menuGame.mode == MenuGame.EMenuGameMode.Survival)
			{
				NGUITools.Destroy(storyItems);
				NGUITools.Destroy(tutoItems);
				NGUITools.SetActive(survivalItems, true);
				
				scoreLabel.text = Helper.GetSpacedScore(menuGame.score);
	
				Challenge[] challenges = ChallengesManager.instance.currentChallenges;

				int dataCount = challenges.Length;
	
				if (dataCount > 0)
				{
					survivalChallengeItem1.Init(challenges[0]);
				}
				else
				{
					survivalChallengeItem1.Init(null);
				}

				if (dataCount > 1)
				{
					survivalChallengeItem2.Init(challenges[1]);
				}
				else
				{
					survivalChallengeItem2.Init(null);
				}

				if (dataCount > 2)
				{
					survivalChallengeItem3.Init(challenges[2]);
				}
				else
				{
					survivalChallengeItem3.Init(null);
				}
		
				NGUITools.Destroy(restartButton);
			}
			else if (menuGame.mode == MenuGame.EMenuGameMode.Story)
			{
				NGUITools.Destroy(survivalItems);
				NGUITools.Destroy(tutoItems);
				NGUITools.SetActive(storyItems, true);
				
				scoreLabel.text = Helper.GetSpacedScore(ScoreManager.GetInstance().score);

				Challenge challenge = ChallengesManager.instance.GetStoryChallenge(menuGame.round);
				storyChallengeItem.Init(challenge);
			}
			else if (menuGame.mode == MenuGame.EMenuGameMode.Tuto)
			{
				NGUITools.Destroy(storyItems);
				NGUITools.Destroy(survivalItems);
				NGUITools.SetActive(tutoItems, true);
				
				NGUITools.SetActive(scoreLabel.gameObject, false);

			}
		}
		
		// The cheat panel stays hidden until OnCheats shows it and hides its button.
		if (cheatCodesManager != null)
		{
			NGUITools.SetActive(cheatCodesManager.gameObject, false);
		}
	}

	void Update()
	{
	}
	//--------------------------------------------------------------------------------------------------------------
	public void OnQuit()
	{
		MenuGame currentGame = MenuManager.getInstance().currentMenuGame;
		if (currentGame != null && currentGame.mode == MenuGame.EMenuGameMode.Story)
		{
			MenuManager.getInstance().GoToScene(MenuManager.EMenuState.TurtlesLair, TurtlesLairManager.ETurtlesLairState.Map);
		}
		else
		{
			MenuManager.getInstance().GoToScene(MenuManager.EMenuState.TurtlesLair, TurtlesLairManager.ETurtlesLairState.Map);
		}

		GameEventManager.GameQuit();
	}

	//--------------------------------------------------------------------------------------------------------------
	public void OnContinue()
	{
		NGUITools.Destroy(gameObject);
		GUIManager.GetInstance().onEndPause();
	}
	//--------------------------------------------------------------------------------------------------------------
	public void OnRestart()
	{
		NGUITools.Destroy(gameObject);

		// The restart event is raised before GUIManager is told the pause has ended.
		GameEventManager.GameRestart();

		GUIManager.GetInstance().onEndPause();
	}
	//--------------------------------------------------------------------------------------------------------------
	public void OnCheats()
	{
		NGUITools.SetActive(cheatsButton, false);
		cheatCodesManager.Show();
	}
}
