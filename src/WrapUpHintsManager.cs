using System.Collections.Generic;

/// <summary>
/// Holds the end-of-round tips: each decides at game start whether it applies (OnRoundBegins) and
/// the fight's events may switch it off; at round end the first one still on is shown.
/// </summary>
public class WrapUpHintsManager
{
	private static WrapUpHintsManager mInst = null;

	private List<WrapUpHint> hints;

	public static WrapUpHintsManager instance
	{
		get
		{
			if (mInst == null)
			{
				mInst = new WrapUpHintsManager();
			}
			return mInst;
		}
	}

	private WrapUpHintsManager()
	{
		hints = new List<WrapUpHint>();
		hints.Add(new WrapUpHintAirAttack());
		hints.Add(new WrapUpHintChargedAttack());
		hints.Add(new WrapUpHintLocalizedHit());
		hints.Add(new WrapUpHintCounter());
		hints.Add(new WrapUpHintDodging());
		hints.Add(new WrapUpHintGuardBreaker());
		hints.Add(new WrapUpHintJuggle());
		hints.Add(new WrapUpHintVaryingMoves());
		hints.Add(new WrapUpHintTurtlePower());
		hints.Add(new WrapUpHintFasterTurtlePower());
		hints.Add(new WrapUpHintBackHit());
		GameEventManager.OnGameStart += OnGameStart;
	}

	void OnGameStart()
	{
		foreach (WrapUpHint hint in hints)
		{
			hint.OnRoundBegins();
		}
	}

	/// <summary>
	/// Called once at each round end: returns the tip to show (null for none), then counts the
	/// round for every tip's cooldown.
	/// </summary>
	public WrapUpHint PopHint()
	{
		WrapUpHint shownHint = null;
		// The victory screen of a tuto round shows no tip, so none is counted as shown.
		bool canShow = MenuManager.getInstance().currentMenuGame.mode != MenuGame.EMenuGameMode.Tuto;
		foreach (WrapUpHint hint in hints)
		{
			if (canShow && hint.active)
			{
				shownHint = hint;
				hint.DidShow();
				break;
			}
		}
		foreach (WrapUpHint hint in hints)
		{
			hint.OnRoundEnds();
		}
		return shownHint;
	}
}
