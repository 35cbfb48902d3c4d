/*
 * Shows the score of each hit made during a team combo as shaking digit sprites, then hides
 * itself. OnLastScoreChanged writes the digits, starts a scale-up tween whose end triggers
 * OnNumbersMidScale to scale back down, and sets a timer. Update shakes the visible digits until
 * the timer runs out and then deactivates the object. Init, run at start and on game restart,
 * clears the timer and hides the object.
 */
using UnityEngine;

public class HUDTeamComboManager : MonoBehaviour
{
    public UISprite[] numbersSprites;
    public UIPanel mainPanel;

    /// <summary>
    /// Seconds left before the display hides; zero means idle.
    /// </summary>
    float timer;

    float maxAngle = 7.0f;
    float maxShakeAmplitude = 8.0f;

    /// <summary>
    /// Digits pop from baseScale to baseScale times maxScaleMod (1.8 to 2.7) in half of
    /// scaleDuration and settle back in the other half.
    /// </summary>
    float baseScale = 1.8f;
    float maxScaleMod = 1.5f;
    float scaleDuration = 0.3f;

    float totalDuration = 1.2f;


    private static HUDTeamComboManager instance;
    public static HUDTeamComboManager GetInstance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Init();

        GameEventManager.OnLastScoreChanged += OnLastScoreChanged;
        GameEventManager.OnSuperMoveStateChange += OnSuperMoveStateChange;
        GameEventManager.OnGameRestart += Init;

    }

    // replace "normal" Start, for game restart when SOLRALIOStateStart is skipped
    public void Init()
    {
        timer = 0;

        NGUITools.SetActive(gameObject, false);
    }

    void OnDestroy()
    {
        GameEventManager.OnLastScoreChanged -= OnLastScoreChanged;
        GameEventManager.OnSuperMoveStateChange -= OnSuperMoveStateChange;
        GameEventManager.OnGameRestart -= Init;

        instance = null;
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The shake loops stop at the first inactive sprite, because the shown digits always fill
        // the array from index 0.
        if (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timer = 0;
                NGUITools.SetActive(gameObject, false);
            }
            else
            {
                for (int i = 0; i < numbersSprites.Length; ++i)
                {
                    UISprite sprite;

                    sprite = numbersSprites[i];

                    if (sprite.gameObject.activeSelf)
                    {
                        // Shaking moves each sprite inside its parent by up to maxShakeAmplitude
                        // units on x and y, leaving the parent's layout position alone.
                        sprite.transform.localPosition = new Vector3(Random.Range(-maxShakeAmplitude, maxShakeAmplitude), Random.Range(-maxShakeAmplitude, maxShakeAmplitude), 0);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }	
	}

    public void OnLastScoreChanged(ScoreElements scoreElements)
    {
        // Score changes outside the TeamCombo state are ignored; each new one restarts the 1.2
        // second timer.
        if (FightManager.GetInstance().superMoveState == FightManager.SuperMoveState.TeamCombo)
        {
            timer = totalDuration;

            NGUITools.SetActive(gameObject, true);

            string numberString = scoreElements.totalScore.ToString();

            int nCount = numbersSprites.Length;

            // Digits are written right to left: for a score of 472, sprite 0 shows 2, sprite 1
            // shows 7 and sprite 2 shows 4. A score with more digits than sprites logs a warning
            // and keeps only the lowest digits.
            for (int i = 0; i < numberString.Length; ++i)
            {
                if (i == nCount)
                {
                    Logger.LogWarning(Logger.Mask_TeamCombo, "Warning: not enough numbers in Team Combo UI to display entire score!");
                    break;
                }

                // since I plan on using the local coordinates of the sprite to fix positioning, it's best to use a parent object as a separate position offset for initial display positionning
                UISprite sprite = numbersSprites[i];
                NGUITools.SetActive(sprite.gameObject, true);

                sprite.spriteName = numberString[numberString.Length - i - 1].ToString();
                sprite.MakePixelPerfect();

                sprite.transform.parent.localScale = Vector3.one * baseScale;

                sprite.alpha = 0;
                sprite.transform.parent.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(-maxAngle, maxAngle)));

                TweenAlpha.Begin(sprite.gameObject, scaleDuration / 2, 1.0f);
                UITweener tw = TweenScale.Begin(sprite.transform.parent.gameObject, scaleDuration / 2, Vector3.one * baseScale * maxScaleMod);
                tw.method = UITweener.Method.EaseOut;

                // Only the first digit's tween carries the callback, since all digits share the
                // same duration and one call rescales every active digit.
                if (i == 0)
                {
                    EventDelegate.Add(tw.onFinished, OnNumbersMidScale, true);
                }
            }

            // Digits left over from a longer earlier score are hidden.
            for (int i = numberString.Length; i < nCount; ++i)
            {
                NGUITools.SetActive(numbersSprites[i].gameObject, false);
            }

            // Centres the number by moving the panel to minus half of the last shown digit's
            // parent x offset: a parent at x -200 puts the panel at x 100.
            UISprite finalSprite = numbersSprites[Mathf.Min(nCount - 1, numberString.Length - 1)];
            float dist = -finalSprite.transform.parent.localPosition.x / 2;
            mainPanel.transform.localPosition = new Vector3(dist, 0, 0);
        }
    }

    void OnNumbersMidScale()
    {
        for (int i = 0; i < numbersSprites.Length; ++i)
        {
            UISprite sprite;

            sprite = numbersSprites[i];

            if (sprite.gameObject.activeSelf)
            {
                UITweener tw = TweenScale.Begin(sprite.transform.parent.gameObject, scaleDuration / 2, Vector3.one * baseScale);
                tw.method = UITweener.Method.EaseIn;
            }
            else
            {
                break;
            }
        }
    }

    void OnSuperMoveStateChange(FightManager.SuperMoveState newSuperMoveState)
    {
    }
}
