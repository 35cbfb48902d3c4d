/*
 * Drives the in-game HUD each frame from the player pawn and the score and fight singletons: it
 * fills the HP bar, splits the super ratio across three super bars, and opens, closes, allows or
 * disallows the super button. Start calls Init and subscribes to game events, and OnDestroy
 * unsubscribes; Init also reruns on game restart. Two flags shape the super button: superAvailable
 * tracks whether it is open and isSuperAllowed whether it is usable, and their transitions raise
 * SuperAvailable or SuperNotAvailable. UsedBooster queues boosters, which are then shown one at a
 * time by a chained tween sequence while the game is running.
 */
using UnityEngine;
using System.Collections.Generic;

public class HUDManager : MonoBehaviour
{
    public GameObject scorePanel;
    public GameObject comboStreakPanel;
    public GameObject superPanel;
    /// <summary>
    /// Cleared while the open super button is disallowed; it gates the SuperAvailable and
    /// SuperNotAvailable events in Update, and Init sets it back to true.
    /// </summary>
    private bool isSuperAllowed = true;
	
	public HUDHpBar hpBar;
    public HUDSuperBar superBar1;
    public HUDSuperBar superBar2;
    public HUDSuperBar superBar3;
    public HUDMultiplier hudMultiplier;
	public IncrementingLabel scoreLabel;
	public HUDCurrentAttackDisplay currentAttackDisplay;
    public HUDSuperButton superButton;

    public GameObject usedBoosterFeedback;

    public UISprite usedBoosterSprite;

    public HUDActiveBoostsManager activeBoostsManager;

    /// <summary>
    /// Sum of super ratio and multiplier, capped at 3, refreshed only while the super move state is
    /// Off; during WaitingInput and Execution it stays frozen and is scaled by the live ratio.
    /// </summary>
    private float currentSuperRatio;
    /// <summary>
    /// Mirrors whether the super button is open; Update compares it with IsSuperMoveAvailable each
    /// frame so Open or Close runs only on a change.
    /// </summary>
    public bool superAvailable;


	private static HUDManager instance;
    public static HUDManager GetInstance()
    {
        return instance;
    }

	void Awake()
	{
		// The last instance to wake is the one GetInstance returns; it returns null before Awake
		// and after OnDestroy.
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
        Init();

        GameEventManager.OnComboStreakChanged += OnComboStreakChanged;
        GameEventManager.OnScoreChanged += OnScoreChanged;
        GameEventManager.OnLastScoreChanged += OnLastScoreChanged;
        GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
        GameEventManager.OnDisplayHud += DisplayHud;
        GameEventManager.OnHpZero += OnHpZero;
        GameEventManager.OnGameRestart += Init;
	}

    // replace "normal" Start, for game restart when SOLRALIOStateStart is skipped
    public void Init()
    {
		scoreLabel.Init(0, 0, string.Empty);

        isSuperAllowed = true;

		currentAttackDisplay.Init();
        
        NGUITools.SetActive(usedBoosterFeedback, false);

        isDisplayingUsedBooster = false;
        // A fresh queue drops any boosters still waiting from the previous run.
        usedBooster = new List<string>();

        superButton.Init();

		// Clearing this makes the next Update call hpBar.Init and the three superBar.Init calls
		// again, so a restart rebuilds the bars from the current player.
		hpBar.initialized = false;

        // With the noHud preference set, the whole HUD is hidden and the tutorial checks are
        // skipped; otherwise the tutorial manager may hide the score and combo panels and the
        // super panel separately.
        if (PlayerPrefsX.GetBool("noHud"))
        {
            DisplayHud(false);
        }
        else
        {
            if (!SOLRALIOTutosManager.instance.ShouldScoreAndComboStreakBeDisplayed())
            {
                NGUITools.SetActive(scorePanel, false);
                NGUITools.SetActive(comboStreakPanel, false);
            }

            if (!SOLRALIOTutosManager.instance.ShouldTurtlePowerBeAvailable())
            {
                NGUITools.SetActive(superPanel, false);
            }
        }
    }

    void OnDestroy()
    {
        GameEventManager.OnComboStreakChanged -= OnComboStreakChanged;
        GameEventManager.OnScoreChanged -= OnScoreChanged;
        GameEventManager.OnLastScoreChanged -= OnLastScoreChanged;
        GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
        GameEventManager.OnDisplayHud -= DisplayHud;
        GameEventManager.OnHpZero -= OnHpZero;
        GameEventManager.OnGameRestart -= Init;

        instance = null;
    }

	// Update is called once per frame
	void Update () {
		if (!enabled)
		{
			return;
		}

        if (PawnManager.GetInstance() != null) {
            PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
            
            // Bar setup waits for a player with a positive hpMax; the first such frame initializes
            // the HP bar and the super bars, and later frames only update the HP value.
            if (player != null && player.hpMax > 0)
            {
                if (hpBar.initialized)
                {
                    hpBar.UpdateValue(player.hp);
                }
                else
                {
                    hpBar.Init(player.hp);

                    // Indexes 1 to 3 feed the three super bars, so turtlePowerPawnNames needs at
                    // least four entries; index 0 is not used here.
                    string[] pawnNames = TeamComboManager.GetInstance().turtlePowerPawnNames;
                    superBar1.Init(pawnNames[1]);
                    superBar2.Init(pawnNames[2]);
                    superBar3.Init(pawnNames[3]);
                }
            }

            if (player != null) {

                if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off)
                {
                    // Each bar shows one unit of the ratio clamped to 0..1: ratio 0.4 plus
                    // multiplier 1 gives 1.4, so bar 1 shows 1, bar 2 shows 0.4 and bar 3 shows 0.
                    currentSuperRatio = Mathf.Min(3, ScoreManager.GetInstance().superMoveRatio + ScoreManager.GetInstance().superMoveMultiplier);

                    superBar1.UpdateValue(Mathf.Min(1, currentSuperRatio));

                    superBar2.UpdateValue(Mathf.Max(0, Mathf.Min(1, currentSuperRatio - 1)));

                    superBar3.UpdateValue(Mathf.Max(0, Mathf.Min(1, currentSuperRatio - 2)));
                }
                else if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.WaitingInput || FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Execution)
                {
                    // During the super the frozen currentSuperRatio is scaled by the live ratio:
                    // 2.5 times 0.5 gives 1.25, so the bars show 1, 0.25 and 0.
                    float value = ScoreManager.GetInstance().superMoveRatio;
                    float newValue = currentSuperRatio * value;

                    superBar1.UpdateValue(Mathf.Min(1, newValue));

                    superBar2.UpdateValue(Mathf.Max(0, Mathf.Min(1, newValue - 1)));

                    superBar3.UpdateValue(Mathf.Max(0, Mathf.Min(1, newValue - 2)));
                }

                // The button opens or closes only on a change in availability; the events and
                // Allow fire only when the super is also allowed, so a disallowed button opens
                // without announcing it.
                if (superAvailable && !IsSuperMoveAvailable())
                {
                    superButton.Close();
                    superAvailable = false;

                    if (isSuperAllowed)
                    {
                        GameEventManager.SuperNotAvailable();
                    }
                }
                else if (!superAvailable && IsSuperMoveAvailable())
                {
                    superButton.Open();
                    superAvailable = true;

                    if (isSuperAllowed)
                    {
                        superButton.Allow();

                        GameEventManager.SuperAvailable();
                    }
                }

                // Runs every frame after the open/close step to disallow or re-allow the open
                // button as the game state changes.
                ProcessSuperAvailability();
            }
        }


        // Boosters are shown one at a time and only while the menu state is GameRunning; the flag
        // stays set until OnBoosterFeedbackEnd clears it.
        if (GUIManager.GetInstance() != null && GUIManager.GetInstance().menuState == GUIManager.MenuState.GameRunning && !isDisplayingUsedBooster && usedBooster.Count > 0)
        {
            LaunchBooster();
        }
	}

    bool IsSuperMoveAvailable()
    {
        bool res = false;

        // The super needs a positive multiplier, super moves enabled and the Off state, and the
        // tutorial must also allow it.
        if (ScoreManager.GetInstance().superMoveMultiplier > 0 && FightManager.GetInstance().enableSuperMove && FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.Off)
        {
            res = true;
        }

        res = res && SOLRALIOTutosManager.instance.CanSuperMoveBeAvailable();
        
        return res;
    }

	/// <summary>
	/// A positive combo shows its value; zero or a negative value resets the multiplier to 0 and
	/// hides the last attack display.
	/// </summary>
	public void OnComboStreakChanged(int comboValue)
	{
		if( comboValue > 0 )
		{
            hudMultiplier.SetValue(comboValue);
		}
		else
		{
            hudMultiplier.SetValue(0);
			currentAttackDisplay.Hide();
		}
	}

    public void OnScoreChanged(long score)
	{
		scoreLabel.GoTo(score);
	}

    public void OnLastScoreChanged(ScoreElements scoreElements)
    {
        // The attack name is localized with the key attack_name_ plus the name, and
        // Helper.GetSpacedScore formats the total score.
        currentAttackDisplay.Show(Localization.Get("attack_name_" + scoreElements.attackName), Helper.GetSpacedScore(scoreElements.totalScore));
    }
	
	public void OnSuperMove()
	{        
		if( FightManager.GetInstance() != null )
		{
			FightManager.GetInstance().SuperMoveTriggered();
		}
	}

    public void OnPause()
    {
        GUIManager.GetInstance().OnPause();
    }

    /// <summary>
    /// Recursively sets enabled on every UISprite and UILabel below t, depth first, without
    /// touching t itself or any GameObject's active state, so the hidden widgets can later be
    /// re-enabled the same way.
    /// </summary>
    void DisableSpriteInChildren(Transform t, bool enable)
    {
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);

            DisableSpriteInChildren(child, enable);

            UISprite sprite = child.gameObject.GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.enabled = enable;
            }
            UILabel label = child.gameObject.GetComponent<UILabel>();
            if (label != null)
            {
                label.enabled = enable;
            }
        }
    }

    /// <summary>
    /// Acts only on an open button: an allowed button becomes disallowed when IsSuperModeAllowed
    /// fails, and a disallowed one is allowed again once it passes, each change raising the
    /// matching event.
    /// </summary>
    void ProcessSuperAvailability()
    {
        if (superAvailable)
        {
            if (isSuperAllowed)
            {
                if (!IsSuperModeAllowed())
                {
                    ForbidSuperMove();

                    GameEventManager.SuperNotAvailable();
                }
            }
            else
            {
                if (IsSuperModeAllowed())
                {
                    AllowSuperMove();

                    GameEventManager.SuperAvailable();
                }
            }
        }

    }
    /// <summary>
    /// Re-evaluates allowance as soon as a pawn reaches zero HP instead of waiting for the next
    /// Update.
    /// </summary>
    void OnHpZero(GameObject go)
    {
        ProcessSuperAvailability();
    }

    public void ForbidSuperMove()
    {
        isSuperAllowed = false;

        superButton.Disallow();
    }

    public void AllowSuperMove()
    {
        isSuperAllowed = true;

        superButton.Allow();
    }

    /// <summary>
    /// Returns false with no player, a dead player, no enemy with HP on the floor, a finished game
    /// or active slow motion; only a living player with none of these conditions yields true.
    /// </summary>
    public bool IsSuperModeAllowed()
    {
        bool res = true;
		
		PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
		if (player != null)
        {
			if( player.hp <= 0)
			{
				res = false;
			}
			else if (!PawnManager.GetInstance().IsEnemyWithHpOnFloor())
			{
				res = false;
			}//bug when game is won and super mode got stopped
			else if(ScoreManager.GetInstance().gameEnd)
            {
                res = false;
            }
            else if (FightManager.GetInstance().speedMotionActive)
            {
                res = false;
            }
		}
		else
		{
			res = false;
		}
		
		return res;
    }

    void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
    {
        // Entering the team combo empties the three bars and hides the HUD, and returning to Off
        // shows it again; both are skipped when the noHud preference keeps the HUD hidden.
        if (newSuperMoveState == FightManager.SuperMoveState.TeamCombo)
        {
            superBar1.UpdateValue(0);
            superBar2.UpdateValue(0);
            superBar3.UpdateValue(0);

            if (!PlayerPrefsX.GetBool("noHud"))
            {
                DisplayHud(false);
            }

        }
        else if (newSuperMoveState == FightManager.SuperMoveState.Off)
        {
            if (!PlayerPrefsX.GetBool("noHud"))
            {
                DisplayHud(true);
            }
        }
 
    }

    /// <summary>
    /// Pops the oldest queued booster and plays its feedback above the player; with no player pawn
    /// nothing is dequeued, so Update retries on a later frame.
    /// </summary>
    void LaunchBooster()
    {
        PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();

		if( player != null)
		{
            isDisplayingUsedBooster = true;

            NGUITools.SetActive(usedBoosterFeedback, true);

            string item = usedBooster[0];
            usedBooster.RemoveAt(0);

            usedBoosterSprite.spriteName = GetBoosterImageName(item);

            // The sprite starts transparent at a near-zero scale, so the 0.1 second tweens below
            // grow it to full size and fade it in.
            usedBoosterSprite.alpha = 0;
            usedBoosterSprite.transform.localPosition = Vector3.zero;
            usedBoosterSprite.MakePixelPerfect();
            usedBoosterSprite.transform.localScale = Vector3.one * 1e-5f;

            // The player's screen position is shifted so the screen centre becomes the origin,
            // multiplied by 1536 over the screen height and raised by 300 units; on a
            // 768-pixel-high screen the ratio is 2, so a point 100 pixels right of centre lands at
            // x 200.
            Vector3 poi = Camera.main.WorldToScreenPoint(player.gameObject.transform.position);
            poi.x -= Screen.width / 2;
            poi.y -= Screen.height / 2;

            float ratio = 1536f / Screen.height;
            poi.Scale(new Vector3(ratio, ratio, ratio));

            poi.y += 300;
            usedBoosterFeedback.transform.localPosition = poi;

            TweenScale.Begin(usedBoosterSprite.gameObject, 0.1f, Vector3.one);
            TweenAlpha.Begin(usedBoosterSprite.gameObject, 0.1f, 1.0f);
            // The 0.8 second rise is the longest tween; its one-shot finish callback starts the
            // fade-out in OnBoosterFeedbackMiddle.
            UITweener tw = TweenPosition.Begin(usedBoosterSprite.gameObject, 0.8f, new Vector3(0, 150, 0));
            EventDelegate.Add(tw.onFinished, OnBoosterFeedbackMiddle, true);

            SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.UseBooster);
		}
    }

    public void OnBoosterFeedbackMiddle()
    {
        // Fades out over 0.1 seconds, then OnBoosterFeedbackEnd hides the panel and frees the
        // queue for the next booster.
        UITweener tw = TweenAlpha.Begin(usedBoosterSprite.gameObject, 0.1f, 0);
        EventDelegate.Add(tw.onFinished, OnBoosterFeedbackEnd, true);
    }

    public void OnBoosterFeedbackEnd()
    {
        isDisplayingUsedBooster = false;
        NGUITools.SetActive(usedBoosterFeedback, false);
    }

    List<string> usedBooster;

    bool isDisplayingUsedBooster;

    /// <summary>
    /// Queues the booster for the on-screen feedback and notifies the active boosts manager at
    /// once, without waiting for the feedback to play.
    /// </summary>
    public void UsedBooster(string boosterName)
    {
        usedBooster.Add(boosterName);
        activeBoostsManager.OnBoosterUse(boosterName);
    }

    string GetBoosterImageName(string item)
    {
        // The booster name is the key into the Boosters shop dictionary, whose entry is cast to a
        // string-keyed dictionary holding a sprite_name string.
        Dictionary<string, object> map = (Dictionary<string, object>)GameParameters.GetInstance().GetShopDictionary(MenuManager.EShopType.Boosters)[item];
        return (string)map["sprite_name"];
    }
    
    public void OnInventoryDone()
    {
        activeBoostsManager.OnInventoryDone();
    }

    /// <summary>
    /// Finds the HUDManager through FindObjectOfType rather than using this instance. Hiding
    /// disables the widgets but keeps the super button object active, and disables the component so
    /// Update stops; setting superAvailable to true makes the first Update after showing again
    /// close the button unless a super is available.
    /// </summary>
    public void DisplayHud(bool showHud)
    {
        if (showHud)
        {
            HUDManager hudm = (HUDManager)FindObjectOfType(typeof(HUDManager));
            DisableSpriteInChildren(hudm.transform, true);
            hudm.enabled = true;
        }
        else
        {
            HUDManager hudm = (HUDManager)FindObjectOfType(typeof(HUDManager));
            DisableSpriteInChildren(hudm.transform, false);
            NGUITools.SetActive(hudm.superButton.gameObject, true);
            hudm.superAvailable = true;
            hudm.enabled = false;
        }
    }

    /// <summary>
    /// Press and release only forward to GameEventManager for other listeners.
    /// </summary>
    public void OnHUDButtonPress()
    {
        GameEventManager.HUDButtonPress();
    }

    public void OnHUDButtonRelease()
    {
        GameEventManager.HUDButtonRelease();
    }
}
