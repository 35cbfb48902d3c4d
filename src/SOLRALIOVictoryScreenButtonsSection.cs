/*
 * Lays out up to three victory-screen buttons (menu, restart, continue) in a row and forwards
 * their presses to the owning panel. Init assigns each requested type a slot and centres the row
 * from how many slots are used. It also destroys buttons that were not requested and hides the
 * section. Pop later shows the section, optionally bouncing each remaining button up from
 * near-zero scale.
 */
using UnityEngine;

public class SOLRALIOVictoryScreenButtonsSection : MonoBehaviour 
{
	public enum EVictoryScreenButtonType
	{
		None,
		Menu,
		Restart,
		Continue
	}

	private SOLRALIOVictoryScreenPanel manager;

	public GameObject menuButton;
	public GameObject restartButton;
	public GameObject continueButton;

	private EVictoryScreenButtonType button1Type;
	private EVictoryScreenButtonType button2Type;
	private EVictoryScreenButtonType button3Type;

	private float buttonPopDuration = 0.3f;

	private const float largeOffset = 500;
	private const float smallOffset = 300;

	public void Init(SOLRALIOVictoryScreenPanel _manager, EVictoryScreenButtonType firstType = EVictoryScreenButtonType.Continue, EVictoryScreenButtonType secondType = EVictoryScreenButtonType.None, EVictoryScreenButtonType thirdType = EVictoryScreenButtonType.None)
	{
		manager = _manager;
		
		// -1 marks a button that no slot asked for; SetButtonPos destroys such buttons.
		int continuePos = -1;
		int menuPos = -1;
		int restartPos = -1;
		int count = 0;

		// Example: Init(panel, Menu, Continue) gives menuPos 0, continuePos 1 and count 2, so menu
		// sits at -300, continue at +300, and restart is destroyed.
		InitButtonPos(firstType, 0, ref continuePos, ref menuPos, ref restartPos, ref count);
		InitButtonPos(secondType, 1, ref continuePos, ref menuPos, ref restartPos, ref count);
		InitButtonPos(thirdType, 2, ref continuePos, ref menuPos, ref restartPos, ref count);

		SetButtonPos(continueButton, continuePos, count);
		SetButtonPos(menuButton, menuPos, count);
		SetButtonPos(restartButton, restartPos, count);
		
		button1Type = firstType;
		button2Type = secondType;
		button3Type = thirdType;

		NGUITools.SetActive(gameObject, false);
	}

	public void Pop(bool immediately = false)
	{
		NGUITools.SetActive(gameObject, true);

		if (!immediately)
		{
			// Buttons destroyed by Init compare equal to null here and are skipped.
			if (menuButton != null)
			{
				menuButton.transform.localScale = new Vector3(0.000001f, 0.000001f, 1);
				UITweener tweener = TweenScale.Begin(menuButton, buttonPopDuration, Vector3.one);
				tweener.method = UITweener.Method.BounceIn;
			}

			if (restartButton != null)
			{
				restartButton.transform.localScale = new Vector3(0.000001f, 0.000001f, 1);
				UITweener tweener = TweenScale.Begin(restartButton, buttonPopDuration, Vector3.one);
				tweener.method = UITweener.Method.BounceIn;
			}

			if (continueButton != null)
			{
				continueButton.transform.localScale = new Vector3(0.000001f, 0.000001f, 1);
				UITweener tweener = TweenScale.Begin(continueButton, buttonPopDuration, Vector3.one);
				tweener.method = UITweener.Method.BounceIn;
			}
		}
	}

	public void OnMenu()
	{
		manager.OnMenu();
	}

	public void OnContinue()
	{
		manager.OnContinue();
	}

	public void OnRestart()
	{
		manager.OnRestart();
	}

	public bool HasButtonWithType(EVictoryScreenButtonType type)
	{
		return ((button1Type == type) || (button2Type == type) || (button3Type == type));
	}

	/// <summary>
	/// A None slot just stays empty. A type given twice keeps the later slot but is counted twice,
	/// so count can exceed the number of buttons placed.
	/// </summary>
	private void InitButtonPos(EVictoryScreenButtonType type, int pos, ref int continuePos, ref int menuPos, ref int restartPos, ref int count)
	{
		if (type == EVictoryScreenButtonType.Continue)
		{
			continuePos = pos;
			count ++;
		}
		else if (type == EVictoryScreenButtonType.Menu)
		{
			menuPos = pos;
			count ++;
		}
		else if (type == EVictoryScreenButtonType.Restart)
		{
			restartPos = pos;
			count ++;
		}
	}

	private void SetButtonPos(GameObject button, int pos, int count)
	{
		if (pos < 0)
		{
			NGUITools.Destroy(button);
		}
		else
		{
			button.transform.localPosition = new Vector3(GetXPos(pos, count), 0, 0);
		}
	}

	/// <summary>
	/// One button sits at 0, and three sit at -500, 0 and +500. With two, the first slot goes to
	/// -300 and any other slot to +300, as with (Continue, None, Menu). Any other count returns 0.
	/// </summary>
	private float GetXPos(int pos, int count)
	{
		if (count == 1 || (count == 3 && pos == 1))
		{
			return 0;
		}

		if (count == 2)
		{
			return pos == 0 ? -smallOffset : smallOffset;
		}

		if (count == 3)
		{
			return pos == 0 ? -largeOffset : largeOffset;
		}

		return 0;

	}
}
