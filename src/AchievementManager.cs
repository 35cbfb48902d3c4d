/*
 * Defines the concrete achievements, each a subclass of Achievement that reports its progress as a
 * percentage. Enable subscribes private handlers to GameEventManager events, or in one case to an
 * OnlineScoreManager event, and Disable removes the same handlers, so the two calls belong in
 * pairs. Each handler forwards to the base OnEvent, in some cases after updating the achievement's
 * own state. Most progress is not stored in the achievement: CalculatePercentComplete reads totals
 * and flags from PlayerParameters, GameParameters or ChallengesManager on every call. Counter
 * achievements divide a running total by thresholdValue, and per-character or per-enemy families
 * override GetCharacter or GetTargetEnemy to pick which record to query.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Counter achievement: progress is the breakables-destroyed total kept by PlayerParameters,
/// measured against the thresholdValue set in InitializeThresholdValue.
/// </summary>
public class AchievementBoxBreaker : Achievement
{
  public AchievementBoxBreaker() : base()
  {

  }

  /// <summary>
  /// Override hook that fixes the target count; CalculatePercentComplete divides by thresholdValue,
  /// so the value set here is the count that equals 100 percent.
  /// </summary>
  protected override void InitializeThresholdValue()
  {
    thresholdValue = 500;
  }

  public override void Enable()
  {
    base.Enable();

    // Subscribing with += adds another delegate each time Enable runs, so calling Enable twice
    // without Disable would make the handler call OnEvent twice per change.
    GameEventManager.OnBreakablesDestructTotalChanged += OnBreakablesDestructTotalChanged;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnBreakablesDestructTotalChanged -= OnBreakablesDestructTotalChanged;
  }

  public override float CalculatePercentComplete() 
  {
    // Worked example: 250 breakables against a threshold of 500 gives 100 * 250 / 500 = 50.
    // Multiplying by 100.0f first makes the division floating-point, and totals past the threshold
    // yield values above 100 before ValidatePercentComplete receives them.
    float percentage = (100.0f * PlayerParameters.getInstance().getBreakablesDestructTotal()) / thresholdValue;
    return ValidatePercentComplete(percentage);
  }

	/// <summary>
	/// The increment and new total are ignored; CalculatePercentComplete rereads the total from
	/// PlayerParameters, so only the notification itself matters.
	/// </summary>
	private void OnBreakablesDestructTotalChanged(int increment, int newTotal)
	{
    OnEvent();
  }

  public override string GetDescription()
  {
    return GetDescriptionWithThreshold();
  }
}

public class AchievementMightyBrothers : Achievement
{
  public AchievementMightyBrothers() : base()
  {

  }

  protected override void InitializeThresholdValue()
  {
    thresholdValue = 50;
  }

  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnTurtlePowerActivatedTotalChanged += OnTurtlePowerActivatedTotalChanged;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnTurtlePowerActivatedTotalChanged -= OnTurtlePowerActivatedTotalChanged;
  }

  public override float CalculatePercentComplete() 
  {
    // Same formula as the other counters with a target of 50: 20 activations give 100 * 20 / 50 =
    // 40.
    float percentage = (100.0f * PlayerParameters.getInstance().getTurtlePowerActivatedTotal()) / thresholdValue;

    return ValidatePercentComplete(percentage);
  }

	private void OnTurtlePowerActivatedTotalChanged(int increment, int newTotal)
	{
    OnEvent();
  }

  public override string GetDescription()
  {
    return GetDescriptionWithThreshold();
  }
}

public class AchievementPizzaLover : Achievement
{
  public AchievementPizzaLover() : base()
  {

  }

  protected override void InitializeThresholdValue()
  {
    thresholdValue = 50;
  }

  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnBoosterUsedTotalChanged += OnBoosterUsedTotalChanged;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnBoosterUsedTotalChanged -= OnBoosterUsedTotalChanged;
  }

  public override float CalculatePercentComplete() 
  {
    // Booster uses against a target of 50: 7 uses give 100 * 7 / 50 = 14.
    float percentage = (100.0f * PlayerParameters.getInstance().getBoosterUsedTotal()) / thresholdValue;

    return ValidatePercentComplete(percentage);
  }

	private void OnBoosterUsedTotalChanged(int increment, int newTotal)
	{
    OnEvent();
  }

  public override string GetDescription()
  {
    return GetDescriptionWithThreshold();
  }
}

public class AchievementFlowMaster : Achievement
{
  public AchievementFlowMaster() : base()
  {

  }

  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnPerfectFlow += OnPerfectFlow;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnPerfectFlow -= OnPerfectFlow;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;
    int totalFloorWithPerfectFlow = 0;

    // Floors are numbered from 1, so the loop runs from 1 through roundLists.Count inclusive.
    int totalFloors = GameParameters.GetInstance().roundLists.Count;
    for (int i = 1; i <= totalFloors; i++)
    {
      if (PlayerParameters.getInstance().DidPlayerMakePerfectFlow(i))
      {
        totalFloorWithPerfectFlow++;
      }
    }
    
    // With 20 floors and 7 perfect flows, 100 * 7 / 20 = 35; Mathf.Floor trims fractions, so 3 of
    // 9 (33.33) becomes 33. Unlike the counters, this result does not go through
    // ValidatePercentComplete.
    percentage = (100.0f * totalFloorWithPerfectFlow) / totalFloors;

    return Mathf.Floor(percentage);
  }

	/// <summary>
	/// The level number is not used; any perfect flow leads to a full recount of all floors.
	/// </summary>
	private void OnPerfectFlow(int level)
	{
    OnEvent();
  }
}

public class AchievementOvertimeLord : Achievement
{
  public AchievementOvertimeLord() : base()
  {

  }

  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnStoryChallengeWon += OnStoryChallengeWon;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnStoryChallengeWon -= OnStoryChallengeWon;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;
    int wonChallengeCount = 0;
    
    int totalFloor = GameParameters.GetInstance().roundLists.Count;
    // The bound is Count + 1, one more floor than the divisor below, so the count can reach Count
    // + 1. The result is clamped to 100 on return.
    for (int floor = 1; floor <= totalFloor + 1; floor++)
    {
      // A floor counts only when a challenge object comes back and its status is Unlocked; null
      // results are skipped, not counted.
      Challenge challenge = ChallengesManager.instance.GetStoryChallenge(floor);
      if (challenge != null && challenge.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
      {
        wonChallengeCount++;
      }
    }
    
    percentage = (100.0f * wonChallengeCount) / totalFloor;

    // Floor then clamp: with 10 floors and 11 unlocked challenges, 110 becomes 100.
    return Mathf.Clamp(Mathf.Floor(percentage), 0.0f, 100.0f);
  }

	private void OnStoryChallengeWon()
	{
    OnEvent();
  }
}

public class AchievementCompleteStory : Achievement
{
  public AchievementCompleteStory() : base()
  {

  }
  
  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnStoryLevelWon += OnStoryLevelWon;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnStoryLevelWon -= OnStoryLevelWon;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;
    int wonLevelCount = 0;

    int totalFloor = GameParameters.GetInstance().roundLists.Count;
    // Counts only the unbroken run of floors from 1 whose best story score is above zero; the
    // break at the first zero score means wins on floors 1, 2 and 4 count as 2. With 10 floors
    // that run gives 100 * 2 / 10 = 20.
    for (int floor = 1; floor <= totalFloor + 1; floor++)
    {
      long score = PlayerParameters.getInstance().getBestScoreStoryForFloor(floor);
      if (score > 0)
      {
        wonLevelCount++;
      }
      else
      {
        break;
      }
    }
    
    percentage = (100.0f * wonLevelCount) / totalFloor;

    // The clamp caps the result at 100 when the run reaches floor Count + 1.
    return Mathf.Clamp(Mathf.Floor(percentage), 0.0f, 100.0f);
  }

	private void OnStoryLevelWon()
	{
    OnEvent();
  }

}

/// <summary>
/// Base for the per-turtle campaign achievements; subclasses supply the character key through
/// GetCharacter.
/// </summary>
public class AchievementCampaign : Achievement
{
  public AchievementCampaign() : base()
  {

  }
  
  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnStoryLevelWon += OnStoryLevelWon;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnStoryLevelWon -= OnStoryLevelWon;
  }

  /// <summary>
  /// The base returns null, so the campaign count depends on a subclass overriding this.
  /// </summary>
  protected virtual string GetCharacter()
  {
    return null;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;
    int wonLevelCount = 0;

    int totalFloor = GameParameters.GetInstance().roundLists.Count;
    for (int floor = 1; floor <= totalFloor + 1; floor++)
    {
      var charactersList = PlayerParameters.getInstance().GetWonCharactersForStoryLevel(floor);
      // A floor counts if the key is in that floor's list of winning characters; there is no
      // break, so gaps are allowed. With 10 floors and the key present on 4, the result is 40.
      if (charactersList.Contains(GetCharacter()))
      {
        wonLevelCount++;
      }
    }
    
    percentage = (100.0f * wonLevelCount) / totalFloor;

    return Mathf.Clamp(Mathf.Floor(percentage), 0.0f, 100.0f);
  }

	private void OnStoryLevelWon()
	{
    OnEvent();
  }
}

/// <summary>
/// Only the key differs between the four campaign subclasses; List.Contains compares strings
/// exactly, so the key must match the stored entries in spelling and case.
/// </summary>
public class AchievementMickCampaign : AchievementCampaign
{
  public AchievementMickCampaign() : base()
  {

  }

  protected override string GetCharacter()
  {
    return "mick";
  }
}

public class AchievementLeoCampaign : AchievementCampaign
{
  public AchievementLeoCampaign() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "leo";
  }
}

public class AchievementRaphCampaign : AchievementCampaign
{
  public AchievementRaphCampaign() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "raph";
  }
}

public class AchievementDonCampaign : AchievementCampaign
{
  public AchievementDonCampaign() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "don";
  }
}

public class AchievementCompleteSurvival : Achievement
{
  public AchievementCompleteSurvival() : base()
  {

  }
  
  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnSurvivalModeCompleted += OnSurvivalModeCompleted;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnSurvivalModeCompleted -= OnSurvivalModeCompleted;
  }

  protected virtual string GetCharacter()
  {
    return null;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;

    // All-or-nothing: 100 once PlayerParameters reports a survival win for this character,
    // otherwise 0; Mathf.Floor leaves either value unchanged.
    if (PlayerParameters.getInstance().DidCharacterWinSurvival(this.GetCharacter()))
    {
      percentage = 100.0f;
    }

    return Mathf.Floor(percentage);
  }

	/// <summary>
	/// The turtle named in the event is not checked, so every survival achievement recounts on any
	/// completion and each filters by its own GetCharacter inside CalculatePercentComplete.
	/// </summary>
	private void OnSurvivalModeCompleted(PawnPlayer.TurtleName turtleName)
	{
    OnEvent();
  }
}

public class AchievementSurvivalMick : AchievementCompleteSurvival
{
  public AchievementSurvivalMick() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "mick";
  }
}

public class AchievementSurvivalLeo : AchievementCompleteSurvival
{
  public AchievementSurvivalLeo() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "leo";
  }
}
  
public class AchievementSurvivalRaph : AchievementCompleteSurvival
{
  public AchievementSurvivalRaph() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "raph";
  }
}

public class AchievementSurvivalDon : AchievementCompleteSurvival
{
  public AchievementSurvivalDon() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "don";
  }
}

public class AchievementWellTrained : Achievement
{
  public AchievementWellTrained() : base()
  {

  }
  
  public override void Enable()
  {
    base.Enable();

    // OnSaveCharacter is also the trigger for AchievementSquisFan, so one save recounts both.
    GameEventManager.OnSaveCharacter += OnSaveCharacter;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnSaveCharacter -= OnSaveCharacter;
  }

  protected virtual string GetCharacter()
  {
    return null;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;
    int boughtPerkCount = 0;
    int totalPerkCount = 0;

    // Both counts are filled through out parameters for the character key returned by
    // GetCharacter.
    PlayerParameters.getInstance().GetPerkBoughtAndTotal(out boughtPerkCount, 
                                                         out totalPerkCount,
                                                         this.GetCharacter());

    // 3 perks bought of 8 gives 37.5, which Mathf.Floor reduces to 37.
    percentage = (100.0f * boughtPerkCount) / totalPerkCount;

    return Mathf.Floor(percentage);
  }

	private void OnSaveCharacter()
	{
    OnEvent();
  }
}

public class AchievementWellTrainedMick : AchievementWellTrained
{
  public AchievementWellTrainedMick() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "mick";
  }
}

public class AchievementWellTrainedLeo : AchievementWellTrained
{
  public AchievementWellTrainedLeo() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "leo";
  }
}
  
public class AchievementWellTrainedRaph : AchievementWellTrained
{
  public AchievementWellTrainedRaph() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "raph";
  }
}

public class AchievementWellTrainedDon : AchievementWellTrained
{
  public AchievementWellTrainedDon() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "don";
  }
}

public class AchievementWellTrainedAll : AchievementWellTrained
{
  public AchievementWellTrainedAll() : base()
  {

  }
  
  /// <summary>
  /// The All variants pass string.Empty rather than a character key to the same PlayerParameters
  /// queries.
  /// </summary>
  protected override string GetCharacter()
  {
    return string.Empty;
  }
}

public class AchievementWellArmed : Achievement
{
  public AchievementWellArmed() : base()
  {

  }
  
  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnSkinStatucChanged += OnSkinStatucChanged;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnSkinStatucChanged -= OnSkinStatucChanged;
  }

  protected virtual string GetCharacter()
  {
    return null;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;
    int unlockedSkinCount = 0;
    int totalSkinCount = 0;

    // Same shape as the perk count but over skins, filled through out parameters for the character
    // key.
    PlayerParameters.getInstance().GetSkinUnlockedAndTotal(out unlockedSkinCount, 
                                                           out totalSkinCount, 
                                                           this.GetCharacter());

    // 5 skins unlocked of 12 gives 41.67, floored to 41.
    percentage = (100.0f * unlockedSkinCount) / totalSkinCount;

    return Mathf.Floor(percentage);
  }

	/// <summary>
	/// The skin name and new status are ignored; any skin status change leads to a recount.
	/// </summary>
	private void OnSkinStatucChanged(string name, PlayerParameters.EStatusLocked newStatus)
	{
    OnEvent();
  }
}

public class AchievementWellArmedMick : AchievementWellArmed
{
  public AchievementWellArmedMick() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "mick";
  }
}

public class AchievementWellArmedLeo : AchievementWellArmed
{
  public AchievementWellArmedLeo() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "leo";
  }
}
  
public class AchievementWellArmedRaph : AchievementWellArmed
{
  public AchievementWellArmedRaph() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "raph";
  }
}

public class AchievementWellArmedDon : AchievementWellArmed
{
  public AchievementWellArmedDon() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "don";
  }
}

public class AchievementWellArmedAll : AchievementWellArmed
{
  public AchievementWellArmedAll() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return string.Empty;
  }
}

/// <summary>
/// Watches a single run: it notes whether the target enemy died and records the achievement in
/// PlayerParameters only when a story level is won after that death.
/// </summary>
public class AchievementBeatLevelWithSpecificEnemy : Achievement
{
  /// <summary>
  /// Set by OnPawnDead; the constructor and OnGameRestart set it back to false.
  /// </summary>
  private bool enemyDead;
  
  public AchievementBeatLevelWithSpecificEnemy() : base()
  {
    enemyDead = false;
  }

  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnPawnDead += OnPawnDead;
    GameEventManager.OnGameRestart += OnGameRestart;
    GameEventManager.OnStoryLevelWon += OnStoryLevelWon;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnPawnDead -= OnPawnDead;
    GameEventManager.OnGameRestart -= OnGameRestart;
    GameEventManager.OnStoryLevelWon -= OnStoryLevelWon;
  }

  private void OnGameRestart()
  {
    enemyDead = false;
  }

  protected virtual string GetTargetEnemy()
  {
    return null;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;

    // Reads the persisted record that OnStoryLevelWon writes, so the result does not depend on
    // enemyDead and is kept across restarts.
    if (PlayerParameters.getInstance().DidBeatLevelWithSpecificEnemy(GetTargetEnemy()))
    {
      percentage = 100.0f;
    }

    return Mathf.Floor(percentage);
  }

  private void OnPawnDead(Pawn deadPawn)
  {
    // string.Equals compares ordinally and case-sensitively, so pawnName has to match
    // GetTargetEnemy exactly, including the capital H in "LeatherHead".
    if (string.Equals(deadPawn.pawnName, GetTargetEnemy()))
    {
      enemyDead = true;
    }
  }

  private void OnStoryLevelWon()
  {
    // The order of events matters: the win is recorded only if the matching death arrived earlier
    // in the same run; a restart in between clears the flag, and the win then records nothing.
    if (enemyDead)
    {
      // The record is written before OnEvent, so a recount started from OnEvent already sees it.
      PlayerParameters.getInstance().BeatLevelWithSpecificEnemy(GetTargetEnemy());
      OnEvent();
    }
  }
}

public class AchievementBeatLevelWithBebop : AchievementBeatLevelWithSpecificEnemy
{
  public AchievementBeatLevelWithBebop() : base()
  {

  }
  
  protected override string GetTargetEnemy()
  {
    return "Bebop";
  }
}

public class AchievementBeatLevelWithRocksteady : AchievementBeatLevelWithSpecificEnemy
{
  public AchievementBeatLevelWithRocksteady() : base()
  {

  }
  
  protected override string GetTargetEnemy()
  {
    return "Rocksteady";
  }
}

public class AchievementBeatLevelWithLeatherhead : AchievementBeatLevelWithSpecificEnemy
{
  public AchievementBeatLevelWithLeatherhead() : base()
  {

  }
  
  protected override string GetTargetEnemy()
  {
    return "LeatherHead";
  }
}

/// <summary>
/// thresholdValue is reused here as the story round number that needs a perfect team combo, not as
/// a count; the subclasses set rounds 5, 15 and 30.
/// </summary>
public class AchievementPerfectTeamCombo : Achievement
{
  public AchievementPerfectTeamCombo() : base()
  {

  }
  
  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnPerfectTeamComboStoryMode += OnPerfectTeamComboStoryMode;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnPerfectTeamComboStoryMode -= OnPerfectTeamComboStoryMode;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;

    // All-or-nothing per round: 100 if PlayerParameters marks the round returned by GetRound,
    // otherwise 0.
    if (PlayerParameters.getInstance().GetDidPerfectTeamComboOnStoryRound(GetRound()))
    {
      percentage = 100.0f;
    }

    return ValidatePercentComplete(percentage);
  }

  public int GetRound()
  {
    return thresholdValue;
  }

  public void OnPerfectTeamComboStoryMode(int round)
  {
    // Any round triggers the call; the round argument is not compared with GetRound here, and the
    // check happens in CalculatePercentComplete.
    OnEvent();
  }

  public override string GetDescription()
  {
    return GetDescriptionWithThreshold();
  }
}

public class AchievementTeamPlayer : AchievementPerfectTeamCombo
{
  public AchievementTeamPlayer() : base()
  {

  }

  protected override void InitializeThresholdValue()
  {
    thresholdValue = 5;
  }
}

public class AchievementTeamLover : AchievementPerfectTeamCombo
{
  public AchievementTeamLover() : base()
  {

  }
  
  protected override void InitializeThresholdValue()
  {
    thresholdValue = 15;
  }
}

public class AchievementTeamMaster : AchievementPerfectTeamCombo
{
  public AchievementTeamMaster() : base()
  {

  }
  
  protected override void InitializeThresholdValue()
  {
    thresholdValue = 30;
  }
}

public class AchievementCharger : Achievement
{
  public AchievementCharger() : base()
  {

  }

  protected override void InitializeThresholdValue()
  {
    thresholdValue = 100;
  }

  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnChargeAttackTotalChanged += OnChargeAttackTotalChanged;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnChargeAttackTotalChanged -= OnChargeAttackTotalChanged;
  }

  public override float CalculatePercentComplete() 
  {
    // Charge attacks against a target of 100, so each attack adds one percent: 37 attacks give 37.
    float percentage = (100.0f * PlayerParameters.getInstance().getChargeAttackTotal()) / thresholdValue;

    return ValidatePercentComplete(percentage);
  }

	private void OnChargeAttackTotalChanged(int increment, int newTotal)
	{
    OnEvent();
  }

  public override string GetDescription()
  {
    return GetDescriptionWithThreshold();
  }
}

public class AchievementJumper : Achievement
{
  public AchievementJumper() : base()
  {

  }

  protected override void InitializeThresholdValue()
  {
    thresholdValue = 100;
  }

  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnAirAttackTotalChanged += OnAirAttackTotalChanged;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnAirAttackTotalChanged -= OnAirAttackTotalChanged;
  }

  public override float CalculatePercentComplete() 
  {
    // Air attacks on the same scale: 100 * 64 / 100 = 64.
    float percentage = (100.0f * PlayerParameters.getInstance().getAirAttackTotal()) / thresholdValue;

    return ValidatePercentComplete(percentage);
  }

	private void OnAirAttackTotalChanged(int increment, int newTotal)
	{
    OnEvent();
  }

  public override string GetDescription()
  {
    return GetDescriptionWithThreshold();
  }
}

public class AchievementCharacterFan : Achievement
{
  public AchievementCharacterFan() : base()
  {

  }
  
  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnSaveAttack += OnSaveAttack;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnSaveAttack -= OnSaveAttack;
  }

  protected virtual string GetCharacter()
  {
    return null;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;
    int unlockedAttackCount = 0;
    int totalAttackCount = 0;

    // Unlocked and total attacks for the character key come back through out parameters.
    PlayerParameters.getInstance().GetAttackUnlockedAndTotal(out unlockedAttackCount, 
                                                             out totalAttackCount, 
                                                             this.GetCharacter());

    // 2 of 6 attacks unlocked gives 33.33, floored to 33.
    percentage = (100.0f * unlockedAttackCount) / totalAttackCount;

    return Mathf.Floor(percentage);
  }

	private void OnSaveAttack()
	{
    OnEvent();
  }
}

public class AchievementCharacterFanMick : AchievementCharacterFan
{
  public AchievementCharacterFanMick() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "mick";
  }
}

public class AchievementCharacterFanLeo : AchievementCharacterFan
{
  public AchievementCharacterFanLeo() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "leo";
  }
}
  
public class AchievementCharacterFanRaph : AchievementCharacterFan
{
  public AchievementCharacterFanRaph() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "raph";
  }
}

public class AchievementCharacterFanDon : AchievementCharacterFan
{
  public AchievementCharacterFanDon() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return "don";
  }
}

public class AchievementCharacterFanAll : AchievementCharacterFan
{
  public AchievementCharacterFanAll() : base()
  {

  }
  
  protected override string GetCharacter()
  {
    return string.Empty;
  }
}

public class AchievementSquisFan : Achievement
{
  public AchievementSquisFan() : base()
  {

  }
  
  public override void Enable()
  {  
    base.Enable();

    GameEventManager.OnSaveCharacter += OnSaveCharacter;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnSaveCharacter -= OnSaveCharacter;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;

    // The dictionary is scanned by value because the match is on the character's name field, not
    // on the key.
    foreach(KeyValuePair<string, PlayerCharacter> pair in PlayerParameters.getInstance().charactersDict) 
    {
      PlayerCharacter character = pair.Value;
      if (string.Equals(character.name, "sammo"))
      {
      
        if (character.statusLocked == PlayerParameters.EStatusLocked.Unlocked)
        {
          percentage = 100.0f;
        }
        // The loop stops at the first "sammo" entry whether or not it is unlocked, so 0 covers
        // both a locked entry and no entry at all.
        break;
      }
    }//foreach

    return Mathf.Floor(percentage);
  }

	private void OnSaveCharacter()
	{
    OnEvent();
  }
}

public class AchievementRetroGamer : Achievement
{
  public AchievementRetroGamer() : base()
  {

  }
  
  public override void Enable()
  {  
    base.Enable();

    GameEventManager.OnTrophyUnlocked += OnTrophyUnlocked;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnTrophyUnlocked -= OnTrophyUnlocked;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;

    int unlockedTrophyCount = 0;
    int totalTrophyCount = 0;

    // The guard skips the division when the total is zero and leaves the result at 0.
    if (totalTrophyCount > 0)
    {
      percentage = (100.0f * unlockedTrophyCount) / totalTrophyCount;
    }

    return Mathf.Floor(percentage);
  }

	private void OnTrophyUnlocked()
	{
    OnEvent();
  }
}

/// <summary>
/// Completes only when both flags are true; the flags are cached on the instance, and the code here
/// never sets them back to false.
/// </summary>
public class AchievementAlphaDog : Achievement
{
  public AchievementAlphaDog() : base()
  {
    this.hasCrown = false;
    this.hasEnoughFriends = false;
  }

  private bool hasCrown { get; set; }
  private bool hasEnoughFriends { get; set; }
  
  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnFirstOnFloor += OnFirstOnFloor;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnFirstOnFloor -= OnFirstOnFloor;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;

    // Each flag is queried again only while it is false, so a true value stays for the life of the
    // instance.
    if (!this.hasCrown)
    {
      this.hasCrown = HasCrown();
    }

    if (!this.hasEnoughFriends)
    {
      this.hasEnoughFriends = HasEnoughFriends();
    }

    if (this.hasCrown && this.hasEnoughFriends)
    {
      percentage = 100.0f;
    }

    return Mathf.Floor(percentage);
  }

	private void OnFirstOnFloor(int floor)
	{
    // The flag is set before OnEvent, so any progress read during that call already sees the
    // crown.
    this.hasCrown = true;
    OnEvent();
  }

  private bool HasCrown()
  {
    return this.hasCrown;
  }

  private bool HasEnoughFriends()
  {
    return this.hasEnoughFriends;
  }
}

public class AchievementCrewLeader : Achievement
{
  public AchievementCrewLeader() : base()
  {

  }

  public override void Enable()
  {
    base.Enable();

    // Subscribes to the OnlineScoreManager singleton instead of GameEventManager, so that instance
    // has to exist whenever Enable or Disable runs, or the event access throws.
    OnlineScoreManager.instance.NewScoreLoaded += OnNewScoreLoaded;
  }

  public override void Disable()
  {
    base.Disable();
    
    OnlineScoreManager.instance.NewScoreLoaded -= OnNewScoreLoaded;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;

    return percentage;
  }

	private void OnNewScoreLoaded(string mode)
	{
    // Only survival-mode loads call OnEvent; the mode string is compared with the enum value's
    // name produced by ToString.
    if(mode.Equals(OnlineScoreManager.SURVIVAL_SCORE_TYPE.ToString()))
      OnEvent();
  }
}

public class AchievementBigPack : Achievement
{
  public AchievementBigPack() : base()
  {

  }
  
  public override void Enable()
  {
    base.Enable();
  }

  public override void Disable()
  {
    base.Disable();
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;

    int count = 0;
    // Float division scaled to percent and clamped to 0..100, with no Floor, so fractions are
    // kept: the formula maps 3 of 5 to 60.
    percentage = (float)count / (float)Tweakables.bigPackMinFriendsCount;
    percentage *= 100.0f;
    percentage = Mathf.Clamp(percentage, 0.0f, 100.0f);

    return percentage;
  }

	private void OnFriendsChange()
	{
    OnEvent();
  }
}

public class AchievementSaintBernard : Achievement
{
  public AchievementSaintBernard() : base()
  {

  }

  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnSetRescueSuccessCount += OnSetRescueSuccessCount;
  }

  public override void Disable()
  {
    base.Disable();

    GameEventManager.OnSetRescueSuccessCount -= OnSetRescueSuccessCount;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;

    return Mathf.Floor(percentage);
  }

	private void OnSetRescueSuccessCount(int count)
	{
    // The count argument is ignored; the handler only forwards to OnEvent.
    OnEvent();
  }
}

public class AchievementDramaQueen : Achievement
{
  public AchievementDramaQueen() : base()
  {

  }

  public override void Enable()
  {
    base.Enable();

    GameEventManager.OnSetAskRescueCount += OnSetAskRescueCount;
  }

  public override void Disable()
  {
    base.Disable();
    
    GameEventManager.OnSetAskRescueCount -= OnSetAskRescueCount;
  }

  public override float CalculatePercentComplete() 
  {
    float percentage = 0.0f;

    return Mathf.Floor(percentage);
  }
  
	private void OnSetAskRescueCount(int count)
	{
    // The count argument is ignored; the handler only forwards to OnEvent.
    OnEvent();
  }
}
