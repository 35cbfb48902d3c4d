/*
 * Models a game challenge built from a parsed JSON definition plus the player's saved progress.
 * GetChallenge reads the condition string and builds the matching subclass. Each constructor reads
 * the definition, loads saved progress from PlayerParameters and hooks game start. Activate,
 * called per round, subscribes the subclass to its gameplay events when character and round match;
 * those events call OnValidOccurence, which raises playedOccurences, and RoundEnded then commits,
 * saves, unlocks and rewards. The remaining methods build localized descriptions and progress
 * numbers for display, and GetJson writes the saved fields.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class Challenge
{
    /// <summary>
    /// Chosen by GetConditionTypeEnumFromString from the definition's conditionType string.
    /// GetChallenge maps most members to a subclass, while CallForRescue, SaveYourPartner and
    /// Default fall to the base class.
    /// </summary>
    public enum EChallengeConditionType
    {
        Default = 0,
        Defeat = 1, // (X, Y) // Avec X - nb - Y - nom de l'ennemi
        CallForRescue = 2, // (enemyName) // avec enemyName - nom de l'ennemi
        SaveYourPartner = 3, // (enemyName)//avec enemyName - nom de l'ennemi
        Combo = 4,  // (X) // avec X - amount  au moins x2
        ScoreXFloorY = 5, // (X, Y) //avec X - un score, Y - un nb d'étage.
        ChargedAttack = 6, // (X) // avec X - un nb
        HitXEnemies = 7, // (X, Y, Z) // avec X - un nb, Y - un projectile de combo, Z - un bonus
        AirHit = 8, // (X) // avec X - un nb
        CounterXHits = 9,//(amount)//avec amount - le nombre de coup pour valider l'achievement//un hit compte triple avec geisha/April double avec Splinter et Casey
        DefeatSimultaneous = 10, // (X, Y) // Avec X - nb - Y - nom de l'ennemi. Peut être non implémenté.
        GainNCoins = 11, // (amount)
        Launch = 12, // (amount)
        ThrowGround = 13, // (amount) // avec amount - le nombre
        Dizzy = 14, // (amount)
        Juggle = 15, // (amount)
        UseBooster = 16, // (amount)
        NoHit = 17, //Over x rounds
        OneSuperDefeat = 18, //Over x rounds
        GroundHit = 19, // (amount) // avec amount - le nombre
        ReachFloor = 20, // (onf) // avec onf - the floor to reach
        PerfectFlow = 21, // (amount,combo) // avec onf - the floor to reach and combo realised to counts
        TriggerSuperMultiX = 22, // (X) // avec X - amount  au moins x2
        BombCounter = 23,// (amount)// avec amount - le nombre
        DodgeByAirAttack = 24,// (amount)// avec amount - le nombre d'affilé
        CounterBattle = 25, //(X, Y) // Avec X - nb d'actions d'un joueur 1 - Y - nom de l'ennemi de l'ennemi du joueur 2.
        HitFrontAndBack = 26, //(amount) // avec amount - le nb
        PreventJumpByLaunch = 27,//(amount) // avec amount - le nb
        GameTotalScore = 28, //(amount)// avec amount - le score
        DodgeByGroundAttack = 29,// (amount)// avec amount - le nombre d'affilé
        BreakGuardFromBehind = 30,// (amount)// avec amount - le nombre d'affilé
        CounterBombs = 31,// (amount)// avec amount - le nombre d'affilé
        AirAttackMultiHit = 32,// (amount)// avec amount - le nombre d'affilé
        NoCounter = 33,//(amount)//avec amount - le nb de manche en tant que player 1 sans contre et en faisant un max de 5 dégats
        NoConsecutivePowerMove = 34,// (amount)// avec amount - le nombre d'affilé
        EndRoundSuperMove = 35,//(amount)// le nombre de super mise en fin de manche en tant que joueur 1
        VarietyForSuper = 36,//(amount)// le nb de coup différent qu'il faut faire pour activer un super dèmax
        DestroyAllBreakables = 37,//(amount)//le nb de manche où on casse tout
        TurtlePowerXTurtle = 38,//(amount)//le nb de coups de solralio normaux minimum pour valider le challenge
        TurtlePowerScoreX = 39,//(amount)//le nb de points minimum pour valider le challenge
        TurtlePowerPostHitX = 40,//(amount)//le nb de coups maximum que l'on peut encaisser pour valider le challenge
    }

    /// <summary>
    /// Negative sentinel values passed as the amount to GetLocEnemy to request the "from" and "one"
    /// wordings instead of a count.
    /// </summary>
    protected enum ESpecialEnemyDesgination
    {
        from = -1, one = -2
    }

    /// <summary>
    /// Keys of the saved progress JSON. GetJson writes them and the constructor reads them back, so
    /// renaming one stops existing saves from loading that value.
    /// </summary>
    public const string CH_CURRENT_OCCURENCES_KEY = "curOcc";
    public const string CH_STATUS_LOCKED_KEY = "statLock";
    public const string CH_BATTLE_PLAYED_BEFORE_COMPLETION = "battlePlayedWithoutCompletion";

    public string challengeName;

    protected PlayerParameters.EStatusLocked _statusLocked;
    public int itemNumber;
    public readonly MenuGame.EMenuGameMode mode;
    protected EChallengeConditionType conditionType;
    /// <summary>
    /// Markers compared with additionnalParameter: GetEnemyType treats either as naming no specific
    /// enemy, while IsGenericEnemy checks only DEFAULT_ENEMY.
    /// </summary>
    public string DEFAULT_ENEMY = "enemy";
    public string BOOSTER_KEY = "booster";
    protected string additionnalParameter;
    protected int additionnalIntParameter;
    public int round; // -1 if irrelevant, otherwize the given round in survival mode.
    public string character; // empty if irrelevant.
    /// <summary>
    /// currentOccurences is committed and saved, whereas playedOccurences counts the active round
    /// and is only added by RoundEnded. Their sum is what IsComplete and the display compare with
    /// totalOccurences.
    /// </summary>
    public int totalOccurences;
    public int currentOccurences;
    public int playedOccurences;
    public bool oneRound; // if true, you need to have totalOccurences during a same round/match.
    public RewardInfo reward;//optional reward
    /// <summary>
    /// Occurrences credited by the last won round, read through GetLastRoundNewOccurences; cleared
    /// on Activate, at game start and on restart.
    /// </summary>
    public int lastRoundNewOccurences;
    /// <summary>
    /// Counts every round ended while the challenge was active or cheat-flagged, won or lost, and
    /// is saved with the progress.
    /// </summary>
    public int battlePlayedBeforeCompletion;
    /// <summary>
    /// active is set only by Activate and means event subscriptions are live;
    /// fakeActiveForCheatCode lets RoundEnded process the challenge without them.
    /// </summary>
    public bool active;
    public bool fakeActiveForCheatCode;


    /// <summary>
    /// MiniJSON yields integers as long, hence the (int)(long) casts, and every key read by indexer
    /// must be present in challengeDict. Progress starts at zero and the status at Locked unless
    /// PlayerParameters returns a saved record for this name.
    /// </summary>
    public Challenge(string _challengeName, Dictionary<string, System.Object> challengeDict)
    {
        //initial values
        challengeName = _challengeName;
        string jsonChallenge = PlayerParameters.getInstance().GetJsonChallenge(_challengeName);
        itemNumber = (int)(long)challengeDict["item_number"];
        additionnalParameter = (string)challengeDict["parameter"];
        this.totalOccurences = (int)(long)challengeDict["occurrences"];
        this.character = (string)challengeDict["character"];
        this.round = (int)(long)challengeDict["round"];
        this.oneRound = (bool)challengeDict["oneRound"];//only values true or false accepted?
        string rewardType = (string)challengeDict["reward_type"];
        string rewardParam = (string)challengeDict["reward_param"];
        this.reward = null;
        if (!string.IsNullOrEmpty(rewardType))
        {
            this.reward = new RewardInfo(rewardType, rewardParam);
        }

        playedOccurences = 0;

        mode = GetModeEnumFromString((string)challengeDict["mode"]);
        conditionType = GetConditionTypeEnumFromString((string)challengeDict["conditionType"]);
        currentOccurences = 0;
        battlePlayedBeforeCompletion = 0;

        lastRoundNewOccurences = 0;

        _statusLocked = PlayerParameters.EStatusLocked.Locked;
        // A non-empty saved string is parsed. curOcc and statLock must be in it, while
        // battlePlayedWithoutCompletion is read only when present and otherwise stays 0.
        if (jsonChallenge.CompareTo(string.Empty) != 0)
        {
            Dictionary<string, System.Object> parsedChallenge = (Dictionary<string, System.Object>)Json.Deserialize(jsonChallenge);
            currentOccurences = (int)(long)parsedChallenge[CH_CURRENT_OCCURENCES_KEY];
            System.Object o = null;
            if (parsedChallenge.TryGetValue(CH_BATTLE_PLAYED_BEFORE_COMPLETION, out o))
            {
                battlePlayedBeforeCompletion = (int)(long)o;
            }

            int statusLockedInt = (int)(long)parsedChallenge[CH_STATUS_LOCKED_KEY];
            _statusLocked = (PlayerParameters.EStatusLocked)statusLockedInt;
        }

        active = false;

        // Kept for the object's lifetime so lastRoundNewOccurences is cleared at every game start;
        // the finalizer removes the handler.
        GameEventManager.OnGameStart += HandleOnGameStart;
    }

    /// <summary>
    /// The locked status.
    /// </summary>
    public PlayerParameters.EStatusLocked statusLocked
    {
        get
        {
            return _statusLocked;
        }
        set
        {
            _statusLocked = value;
        }
    }

    void HandleOnGameStart()
    {
        this.lastRoundNewOccurences = 0;
    }

    ~Challenge()
    {
        GameEventManager.OnGameStart -= HandleOnGameStart;
    }

    /// <summary>
    /// Parses conditionType once here (the constructor parses it again) and returns the matching
    /// subclass, whose overrides supply event handling and descriptions. Unrecognized strings and
    /// types without a case get a plain Challenge, whose SubscribeToEvent does nothing.
    /// </summary>
    public static Challenge GetChallenge(string _challengeName, Dictionary<string, System.Object> challengeDict)
    {
        EChallengeConditionType conditionType = GetConditionTypeEnumFromString((string)challengeDict["conditionType"]);
        switch (conditionType)
        {
            case EChallengeConditionType.Defeat:
                return new ChallengeDefeat(_challengeName, challengeDict);
            case EChallengeConditionType.Combo:
                return new ChallengeCombo(_challengeName, challengeDict);
            case EChallengeConditionType.ScoreXFloorY:
                return new ChallengeScoreXFloorY(_challengeName, challengeDict);
            case EChallengeConditionType.ChargedAttack:
                return new ChallengeChargedAttack(_challengeName, challengeDict);
            case EChallengeConditionType.HitXEnemies:
                return new ChallengeHitXEnemies(_challengeName, challengeDict);
            case EChallengeConditionType.AirHit:
                return new ChallengeAirHit(_challengeName, challengeDict);
            case EChallengeConditionType.CounterXHits:
                return new ChallengeCounterXHits(_challengeName, challengeDict);
            case EChallengeConditionType.DefeatSimultaneous:
                return new ChallengeDefeatSimultaneous(_challengeName, challengeDict);
            case EChallengeConditionType.GainNCoins:
                return new ChallengeGainNCoins(_challengeName, challengeDict);
            case EChallengeConditionType.Launch:
                return new ChallengeLaunch(_challengeName, challengeDict);
            case EChallengeConditionType.ThrowGround:
                return new ChallengeThrowGround(_challengeName, challengeDict);
            case EChallengeConditionType.Dizzy:
                return new ChallengeDizzy(_challengeName, challengeDict);
            case EChallengeConditionType.Juggle:
                return new ChallengeJuggle(_challengeName, challengeDict);
            case EChallengeConditionType.UseBooster:
                return new ChallengeUseBooster(_challengeName, challengeDict);
            case EChallengeConditionType.NoHit:
                return new ChallengeNoHit(_challengeName, challengeDict);
            case EChallengeConditionType.OneSuperDefeat:
                return new ChallengeOneSuperDefeat(_challengeName, challengeDict);
            case EChallengeConditionType.GroundHit:
                return new ChallengeGroundHit(_challengeName, challengeDict);
            case EChallengeConditionType.ReachFloor:
                return new ChallengeReachFloor(_challengeName, challengeDict);
            case EChallengeConditionType.PerfectFlow:
                return new ChallengePerfectFlow(_challengeName, challengeDict);
                case EChallengeConditionType.TriggerSuperMultiX:
                    return new ChallengeTriggerSuperMultiX(_challengeName, challengeDict);
                case EChallengeConditionType.BombCounter:
                    return new ChallengeBombCounter(_challengeName, challengeDict);
                case EChallengeConditionType.DodgeByAirAttack:
                    return new ChallengeDodgeByAirAttack(_challengeName, challengeDict);
                case EChallengeConditionType.CounterBattle:
                    return new ChallengeCounterBattle(_challengeName, challengeDict);
                case EChallengeConditionType.HitFrontAndBack:
                    return new ChallengeHitFrontAndBack(_challengeName, challengeDict);
                case EChallengeConditionType.PreventJumpByLaunch:
                    return new ChallengePreventJumpByLaunch(_challengeName, challengeDict);
                case EChallengeConditionType.GameTotalScore:
                    return new ChallengeGameTotalScore(_challengeName, challengeDict);
                case EChallengeConditionType.DodgeByGroundAttack:
                    return new ChallengeDodgeByGroundAttack(_challengeName, challengeDict);
                case EChallengeConditionType.BreakGuardFromBehind:
                    return new ChallengeBreakGuardFromBehind(_challengeName, challengeDict);
                case EChallengeConditionType.CounterBombs:
                    return new ChallengeCounterBombs(_challengeName, challengeDict);
                case EChallengeConditionType.AirAttackMultiHit:
                    return new ChallengeAirAttackMultiHit(_challengeName, challengeDict);
                case EChallengeConditionType.NoCounter:
                    return new ChallengeNoCounter(_challengeName, challengeDict);
                case EChallengeConditionType.NoConsecutivePowerMove:
                    return new ChallengeNoConsecutivePowerMove(_challengeName, challengeDict);
                case EChallengeConditionType.EndRoundSuperMove:
                    return new ChallengeEndRoundSuperMove(_challengeName, challengeDict);
                case EChallengeConditionType.VarietyForSuper:
                    return new ChallengeVarietyForSuper(_challengeName, challengeDict);
                case EChallengeConditionType.DestroyAllBreakables:
                    return new ChallengeDestroyAllBreakables(_challengeName, challengeDict);
                case EChallengeConditionType.TurtlePowerXTurtle:
                    return new ChallengeTurtlePowerXTurtle(_challengeName, challengeDict);
                case EChallengeConditionType.TurtlePowerScoreX:
                    return new ChallengeTurtlePowerScoreX(_challengeName, challengeDict);
                case EChallengeConditionType.TurtlePowerPostHitX:
                    return new ChallengeTurtlePowerPostHitX(_challengeName, challengeDict);
            default:
                return new Challenge(_challengeName, challengeDict);
        }
    }

    /// <summary>
    /// Exact, case-sensitive matches: "multi" gives Survival, "solo" gives Story, and "any" or any
    /// other string gives None.
    /// </summary>
    private static MenuGame.EMenuGameMode GetModeEnumFromString(string modeName)
    {
        if (modeName.CompareTo("any") == 0)
        {
            return MenuGame.EMenuGameMode.None;
        }
        if (modeName.CompareTo("multi") == 0)
        {
            return MenuGame.EMenuGameMode.Survival;
        }
        if (modeName.CompareTo("solo") == 0)
        {
            return MenuGame.EMenuGameMode.Story;
        }
        return MenuGame.EMenuGameMode.None;
    }

    /// <summary>
    /// Each name maps to one member by exact match. An unknown name returns Default, which
    /// GetChallenge turns into a plain Challenge.
    /// </summary>
    private static EChallengeConditionType GetConditionTypeEnumFromString(string conditionTypeName)
    {
        if (conditionTypeName.CompareTo("defeat") == 0)
        {
            return EChallengeConditionType.Defeat;
        }
        if (conditionTypeName.CompareTo("callForRescue") == 0)
        {
            return EChallengeConditionType.CallForRescue;
        }
        if (conditionTypeName.CompareTo("saveYourPartner") == 0)
        {
            return EChallengeConditionType.SaveYourPartner;
        }
        if (conditionTypeName.CompareTo("combo") == 0)
        {
            return EChallengeConditionType.Combo;
        }
        if (conditionTypeName.CompareTo("scoreXfloorY") == 0)
        {
            return EChallengeConditionType.ScoreXFloorY;
        }
        if (conditionTypeName.CompareTo("chargedAttack") == 0)
        {
            return EChallengeConditionType.ChargedAttack;
        }
        if (conditionTypeName.CompareTo("hitXEnemies") == 0)
        {
            return EChallengeConditionType.HitXEnemies;
        }
        if (conditionTypeName.CompareTo("airHit") == 0)
        {
            return EChallengeConditionType.AirHit;
        }
        if (conditionTypeName.CompareTo("counterXHits") == 0)
        {
            return EChallengeConditionType.CounterXHits;
        }
        if (conditionTypeName.CompareTo("defeatSimultaneous") == 0)
        {
            return EChallengeConditionType.DefeatSimultaneous;
        }
        if (conditionTypeName.CompareTo("gainNCoins") == 0)
        {
            return EChallengeConditionType.GainNCoins;
        }
        if (conditionTypeName.CompareTo("launch") == 0)
        {
            return EChallengeConditionType.Launch;
        }
        if (conditionTypeName.CompareTo("dizzy") == 0)
        {
            return EChallengeConditionType.Dizzy;
        }
        if (conditionTypeName.CompareTo("throwGround") == 0)
        {
            return EChallengeConditionType.ThrowGround;
        }
        if (conditionTypeName.CompareTo("juggle") == 0)
        {
            return EChallengeConditionType.Juggle;
        }
        if (conditionTypeName.CompareTo("useBooster") == 0)
        {
            return EChallengeConditionType.UseBooster;
        }
        if (conditionTypeName.CompareTo("noHit") == 0)
        {
            return EChallengeConditionType.NoHit;
        }
        if (conditionTypeName.CompareTo("oneSuperDefeat") == 0)
        {
            return EChallengeConditionType.OneSuperDefeat;
        }
        if (conditionTypeName.CompareTo("groundHit") == 0)
        {
            return EChallengeConditionType.GroundHit;
        }
        if (conditionTypeName.CompareTo("reachFloor") == 0)
        {
            return EChallengeConditionType.ReachFloor;
        }
        if (conditionTypeName.CompareTo("perfectFlow") == 0)
        {
            return EChallengeConditionType.PerfectFlow;
        }
        if (conditionTypeName.CompareTo("triggerSuperMultiX") == 0)
        {
            return EChallengeConditionType.TriggerSuperMultiX;
        }
        if (conditionTypeName.CompareTo("bombCounter") == 0)
        {
            return EChallengeConditionType.BombCounter;
        }
        if (conditionTypeName.CompareTo("dodgeByAirAttack") == 0)
        {
            return EChallengeConditionType.DodgeByAirAttack;
        }
        if (conditionTypeName.CompareTo("counterBattle") == 0)
        {
            return EChallengeConditionType.CounterBattle;
        }
        if (conditionTypeName.CompareTo("hitFrontAndBack") == 0)
        {
            return EChallengeConditionType.HitFrontAndBack;
        }
        if (conditionTypeName.CompareTo("preventJumpByLaunch") == 0)
        {
            return EChallengeConditionType.PreventJumpByLaunch;
        }
        if (conditionTypeName.CompareTo("gameTotalScore") == 0)
        {
            return EChallengeConditionType.GameTotalScore;
        }
        if (conditionTypeName.CompareTo("dodgeByGroundAttack") == 0)
        {
            return EChallengeConditionType.DodgeByGroundAttack;
        }
        if (conditionTypeName.CompareTo("breakGuardFromBehind") == 0)
        {
            return EChallengeConditionType.BreakGuardFromBehind;
        }
        if (conditionTypeName.CompareTo("counterBombs") == 0)
        {
            return EChallengeConditionType.CounterBombs;
        }
        if (conditionTypeName.CompareTo("airAttackMultiHit") == 0)
        {
            return EChallengeConditionType.AirAttackMultiHit;
        }
        if (conditionTypeName.CompareTo("noCounter") == 0)
        {
            return EChallengeConditionType.NoCounter;
        }
        if (conditionTypeName.CompareTo("noConsecutivePowerMove") == 0)
        {
            return EChallengeConditionType.NoConsecutivePowerMove;
        }
        if (conditionTypeName.CompareTo("endRoundSuperMove") == 0)
        {
            return EChallengeConditionType.EndRoundSuperMove;
        }
        if (conditionTypeName.CompareTo("varietyForSuper") == 0)
        {
            return EChallengeConditionType.VarietyForSuper;
        }
        if (conditionTypeName.CompareTo("destroyAllBreakables") == 0)
        {
            return EChallengeConditionType.DestroyAllBreakables;
        }
        if (conditionTypeName.CompareTo("turtlePowerXTurtle") == 0)
        {
            return EChallengeConditionType.TurtlePowerXTurtle;
        }
        if (conditionTypeName.CompareTo("turtlePowerScoreX") == 0)
        {
            return EChallengeConditionType.TurtlePowerScoreX;
        }
        if (conditionTypeName.CompareTo("turtlePowerPostHitX") == 0)
        {
            return EChallengeConditionType.TurtlePowerPostHitX;
        }
        return EChallengeConditionType.Default;
    }

    /// <summary>
    /// Serializes only the mutable progress: committed occurrences, rounds played and lock status
    /// as an int. The definition is reread from challengeDict on construction.
    /// </summary>
    public string GetJson()
    {
        Dictionary<string, System.Object> toSave = new Dictionary<string, object>();

        toSave.Add(CH_CURRENT_OCCURENCES_KEY, currentOccurences);
        toSave.Add(CH_BATTLE_PLAYED_BEFORE_COMPLETION, battlePlayedBeforeCompletion);
        toSave.Add(CH_STATUS_LOCKED_KEY, (int)_statusLocked);
        return Json.Serialize(toSave);
    }

    /// <summary>
    /// Orders by itemNumber ascending and returns 0 on ties, matching Comparison&lt;Challenge&gt;
    /// so a List can be sorted with it.
    /// </summary>
    public static int compare(Challenge aChallenge, Challenge otherChallenge)
    {
        if (aChallenge.itemNumber < otherChallenge.itemNumber)
        {
            return -1;
        }
        if (aChallenge.itemNumber > otherChallenge.itemNumber)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Called at round start, and does nothing when no MenuGame exists. The !active guard keeps the
    /// same handlers from being subscribed twice. An empty character matches any character and
    /// round 0 matches any round; otherwise both must equal the current game's values, or the
    /// challenge stays inactive for this round.
    /// </summary>
    public void Activate()
    {
        lastRoundNewOccurences = 0;
        if (!active)
        {
            MenuGame currentMenuGame = MenuManager.getInstance().currentMenuGame;
            if (currentMenuGame != null)
            {
                if (string.IsNullOrEmpty(this.character) || this.character.Equals(currentMenuGame.currentCharacter))
                {
                    if (this.round == 0 || this.round == currentMenuGame.round)
                    {
                        this.active = true;
                        SubscribeToEvent(true);
                        GameEventManager.OnGameRestart += OnGameRestart;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Commits one round, copying progress into currentOccurences only on a win. With total 5 and
    /// current 2, playing 3 completes and unlocks, and playing 2 raises current to 4. With oneRound
    /// set, those 2 are discarded because the goal must be met inside one round. Every branch
    /// saves.
    /// </summary>
    public void RoundEnded(bool won)
    {
        if (this.active || this.fakeActiveForCheatCode)
        {
            bool wasActive = this.active;
            this.active = false;
            this.fakeActiveForCheatCode = false;
            this.battlePlayedBeforeCompletion++;
            if (won)
            {
                //First: save what is necessary for ingame animation
                SetLastRoundPlayedOccurrences();
                //If we exceed the necessary number of occurences
                if (playedOccurences + currentOccurences >= totalOccurences)
                {
                    // Clamps so overshoot is not stored: current 4 plus played 3 with total 5
                    // saves 5. The status changes before saving so the unlock persists, and the
                    // reward and unlock event follow.
                    currentOccurences = totalOccurences;
                    _statusLocked = PlayerParameters.EStatusLocked.Unlocked;
                    PlayerParameters.getInstance().SaveChallenge(this);
                    if (this.reward != null)
                    {
                        this.reward.Provide();
                    }
                    GameEventManager.ChallengeUnlocked(this);
                }
                else if (playedOccurences > 0 && !oneRound)
                {
                    currentOccurences += playedOccurences;
                    PlayerParameters.getInstance().SaveChallenge(this);
                }
                else
                {
                    PlayerParameters.getInstance().SaveChallenge(this);
                }
            }
            else
            {
                // A loss keeps currentOccurences unchanged; the round's played count is discarded
                // just below.
                PlayerParameters.getInstance().SaveChallenge(this);
            }
            //Finally: reinitialize the played occurrences
            playedOccurences = 0;
            // Only a real activation subscribed handlers, so a cheat-flagged round has nothing to
            // remove.
            if (wasActive)
            {
                SubscribeToEvent(false);
                GameEventManager.OnGameRestart -= OnGameRestart;
            }
        }
    }

    /// <summary>
    /// Overridable hook run on a won round before progress is merged; the base records the raw
    /// played count.
    /// </summary>
    protected virtual void SetLastRoundPlayedOccurrences()
    {
        this.lastRoundNewOccurences = playedOccurences;
    }

    /// <summary>
    /// True once committed plus uncommitted occurrences reach the goal, even before RoundEnded
    /// saves them.
    /// </summary>
    public bool IsComplete()
    {
        return (this.playedOccurences + currentOccurences >= totalOccurences);
    }

    /// <summary>
    /// Clears per-round counters on game restart; overrides can clear their own round state too.
    /// </summary>
    protected virtual void ResetVariables()
    {
        this.lastRoundNewOccurences = 0;
        playedOccurences = 0;
    }

    /// <summary>
    /// Registered by Activate and removed by RoundEnded, so it fires only while active.
    /// </summary>
    protected virtual void OnGameRestart()
    {
        ResetVariables();
    }

    /// <summary>
    /// The base does nothing. Subclasses attach or detach their event handlers here, called with
    /// true by Activate and with false by RoundEnded.
    /// </summary>
    public virtual void SubscribeToEvent(bool subscribe)
    {

    }

    /// <summary>
    /// Called by subclass handlers for each qualifying event. Nothing counts while the status is
    /// the zero value of EStatusLocked, and counting stops once the sum reaches the goal. The
    /// reward feedback plays only on the increment that makes the sum equal the goal, and only in
    /// Story mode: with total 10 and current 7, the third event plays it and later events are
    /// ignored.
    /// </summary>
    public void OnValidOccurence()
    {
        if (this._statusLocked != default(PlayerParameters.EStatusLocked) && (playedOccurences + currentOccurences) < totalOccurences)
        {
            playedOccurences++;
            if ((playedOccurences + currentOccurences) == totalOccurences && this.mode == MenuGame.EMenuGameMode.Story)
            {
                SOLRALIORewardFeedbackManager.instance.PlayReward(this);
            }
        }
    }

    /// <summary>
    /// Fallback text for types without a localized override.
    /// </summary>
    public virtual string GetDescription()
    {
        return "Warning - Non localized challenge: " + challengeName;
    }

    /// <summary>
    /// Builds the displayed text: an optional character marker, then the subclass description, then
    /// round-condition endings when HasProgress is true.
    /// </summary>
    public virtual string GetFinalDescription()
    {
        string roundEndingDescription = HasProgress() ? GetInOneRoundEnding() + "" + GetInParticularRoundEnding() : "";
        // A one-character ending, such as a bare separator space, is dropped.
        if (roundEndingDescription.Length == 1)
        {
            roundEndingDescription = "";
        }

        string characterNameForSprite = string.Empty;
        // The character marker is added only in the in-game scene during Survival, when the
        // challenge belongs to a character other than the one being played.
        if (MenuManager.getInstance().menuState == MenuManager.EMenuState.IngameScene)
        {
            MenuGame game = MenuManager.getInstance().currentMenuGame;
            if (game != null && game.mode == MenuGame.EMenuGameMode.Survival && !game.currentCharacter.Equals(this.character))
            {
                characterNameForSprite = GetCharacterNameForSprite();
            }
        }

        string finalDescription = string.Empty;
        // GetDescription overrides format localized templates. A template that fails to format is
        // caught here and logged, and the result stays empty.
        try
        {
            finalDescription = characterNameForSprite + GetDescription() + roundEndingDescription;
        }
        catch
        {
            Logger.LogWarning(Logger.Mask_Challenges, "Warning: Error with a localized description of challenge " + conditionType.ToString());
        }
        return finalDescription;
    }

    /// <summary>
    /// Returns the specific enemy name. It is empty when the parameter is the generic enemy marker
    /// or the booster marker, or when the challenge is a UseBooster one.
    /// </summary>
    public virtual string GetEnemyType()
    {
        string result = additionnalParameter;
        if (result.Equals(DEFAULT_ENEMY) || result.Equals(BOOSTER_KEY) || conditionType == EChallengeConditionType.UseBooster)
        {
            result = string.Empty;
        }
        return result;
    }

    /// <summary>
    /// Null, empty or DEFAULT_ENEMY count as generic. IsCorrectEnemy accepts any enemy type for
    /// generic challenges and otherwise requires an exact name match.
    /// </summary>
    protected bool IsGenericEnemy()
    {
        return additionnalParameter.Equals(DEFAULT_ENEMY) || string.IsNullOrEmpty(additionnalParameter);
    }

    protected bool IsCorrectEnemy(string enemyType)
    {
        return IsGenericEnemy() || additionnalParameter.Equals(enemyType);
    }

    public virtual bool HasProgress()
    {
        return true;
    }

    /// <summary>
    /// Progress counts up for generic challenges and counts down the remainder for enemy-specific
    /// ones. With total 10 and current 3, generic shows 3 and specific shows 7.
    /// </summary>
    public virtual int GetInitialProgress()
    {
        string enemyType = GetEnemyType();
        if (string.IsNullOrEmpty(enemyType))
        {
            return this.currentOccurences;
        }
        else
        {
            return (this.totalOccurences - this.currentOccurences);
        }
    }
    /// <summary>
    /// Same direction as GetInitialProgress but includes this round: with played 4, generic shows 7
    /// and specific shows 3.
    /// </summary>
    public virtual int GetFinalProgress()
    {
        string enemyType = GetEnemyType();
        if (string.IsNullOrEmpty(enemyType))
        {
            return this.currentOccurences + this.playedOccurences;
        }
        else
        {
            return totalOccurences - playedOccurences - currentOccurences;
        }
    }

    public virtual int GetMaxProgress()
    {
        return totalOccurences;
    }

    public virtual int GetLastRoundNewOccurences()
    {
        return lastRoundNewOccurences;
    }

    /// <summary>
    /// Wraps the character name in ampersands; empty when no character is set.
    /// </summary>
    public string GetCharacterNameForSprite()
    {
        if (!string.IsNullOrEmpty(this.character))
        {
            return "&" + this.character + "&";
        }
        return string.Empty;
    }

    /// <summary>
    /// Added only for oneRound challenges outside Story mode, with a leading space so it can follow
    /// the description.
    /// </summary>
    public string GetInOneRoundEnding()
    {
        if (this.oneRound && mode != MenuGame.EMenuGameMode.Story)
        {
            return " " + Localization.Get("challenge_in_one_round_ending");
        }
        return string.Empty;
    }

    /// <summary>
    /// Round 0 means any round, and Story mode shows no round. Otherwise the localized template
    /// receives the round number, for example "3".
    /// </summary>
    public string GetInParticularRoundEnding()
    {
        if (this.round == 0 || mode == MenuGame.EMenuGameMode.Story)
        {
            return string.Empty;
        }
        return " " + string.Format(Localization.Get("challenge_on_particular_round_ending"), this.round.ToString());
    }

    protected string GetLoc(string key)
    {
        return Localization.Get(key);
    }

    /// <summary>
    /// amount selects the wording: above 1 gives the plural key, and 0 or 1 fall to singular. The
    /// -1 and -2 sentinels give "from" and "one" keys, whose precise or unprecise form depends on
    /// whether enemyName is DEFAULT_ENEMY. enemyName is consulted only for the sentinels.
    /// </summary>
    protected string GetLocEnemy(string enemyName, int amount = 1)
    {
        if (amount > 1)
        {
            return GetLoc("challenge_enemy_plural");
        }
        else if (amount == (int)ESpecialEnemyDesgination.from)
        {
            if (enemyName.Equals(DEFAULT_ENEMY))
            {
                return Localization.Get("challenge_enemy_from_unprecise");
            }
            return Localization.Get("challenge_enemy_from_precise");
        }
        else if (amount == (int)ESpecialEnemyDesgination.one)
        {
            if (enemyName.Equals(DEFAULT_ENEMY))
            {
                return Localization.Get("challenge_1_enemy_unprecise");
            }
            return Localization.Get("challenge_1_enemy_precise");
        }
        return GetLoc("challenge_enemy_singular");
    }

    /// <summary>
    /// Builds the key from the booster name: amount 3 gives "challenge_booster_" + name +
    /// "_plural", and 1 or less uses "_singular".
    /// </summary>
    protected string GetLocBooster(string boosterName, int amount)
    {
        if (amount > 1)
        {
            return GetLoc("challenge_booster_" + boosterName + "_plural");
        }
        return GetLoc("challenge_booster_" + boosterName + "_singular");
    }

    /// <summary>
    /// Plural key above 1, singular otherwise, including 0.
    /// </summary>
    protected string GetLocRound(int amount)
    {
        if (amount > 1)
        {
            return GetLoc("challenge_round_plural");
        }
        return GetLoc("challenge_round_singular");
    }
}

/// <summary>
/// Counts kills of the configured enemy, or of any enemy when the parameter is generic.
/// </summary>
public class ChallengeDefeat : Challenge
{
    public ChallengeDefeat(string _challengeName, Dictionary<string, System.Object> challengeDict)
        : base(_challengeName, challengeDict)
    {

    }

    /// <summary>
    /// Attached on Activate and detached on RoundEnded, so kills count only while the challenge is
    /// active.
    /// </summary>
    public override void SubscribeToEvent(bool subscribe)
    {
        if (subscribe)
            GameEventManager.ChallengeDeadEnemy += EventOccured;
        else
            GameEventManager.ChallengeDeadEnemy -= EventOccured;
    }

    public void EventOccured(string parameter)
    {
        if (IsCorrectEnemy(parameter))
            OnValidOccurence();
    }

    /// <summary>
    /// Formats the goal count and an enemy word chosen by that count; a goal of 3 picks the plural
    /// enemy key.
    /// </summary>
    public override string GetDescription()
    {
        return string.Format(GetLoc("challenge_defeat"), totalOccurences.ToString(), GetLocEnemy(additionnalParameter, totalOccurences));
    }
}
