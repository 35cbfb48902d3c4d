using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs the front-end tutorials (the SOLRALIOFrontendTuto components on the same object), one at
/// a time: it shows the tuto's explanation on a SOLRALIOTutosScreen, then the hand on the object
/// the tuto highlights, with copies of the items that must stay usable on top of the screen.
/// </summary>
public class SOLRALIOFrontendTutosManager : MonoBehaviour
{
	public static bool tutoInProgress = false;

	private SOLRALIOFrontendTuto currentTuto = null;
	private SOLRALIOTutosScreen tutosScreen = null;

	void Awake()
	{
		tutoInProgress = false;
	}

	void OnDestroy()
	{
		tutoInProgress = false;
	}

	public void StartTuto(SOLRALIOFrontendTuto tuto)
	{
		if (tutoInProgress)
		{
			return;
		}
		tutoInProgress = true;
		currentTuto = tuto;
		GameObject tutosScreenGO = (GameObject)Instantiate(Resources.Load("Screens/SOLRALIOTutosScreen"));
		tutosScreen = tutosScreenGO.GetComponent<SOLRALIOTutosScreen>();

		string explanation = tuto.GetExplanation();
		if (string.IsNullOrEmpty(explanation))
		{
			tuto.OnExplanationRead();
		}
		else
		{
			tutosScreen.ShowExplanation(explanation, string.Empty, false);
		}
	}

	public void OnExplanationEnded()
	{
		if (currentTuto != null)
		{
			currentTuto.OnExplanationRead();
		}
	}

	public bool IsThisTutoInProgress(SOLRALIOFrontendTuto tuto)
	{
		return tutoInProgress && currentTuto == tuto;
	}

	/// <summary>
	/// Puts a copy of the object on top of the screen, where it can be tapped, and the tapping
	/// hand on it (at the tuto's hand offset).
	/// </summary>
	public void HighlightObject(GameObject target)
	{
		DuplicateItem(target);
		tutosScreen.InitHand(SOLRALIOTutoStep.ETutoHandType.FrontendTap);
		Vector3 handPosition = tutosScreen.handPanel.transform.InverseTransformPoint(target.transform.position) + currentTuto.GetHandOffset();
		tutosScreen.ShowHand(target, handPosition);
	}

	/// <summary>
	/// Copies the object, at the same place, above the tutorial screen.
	/// </summary>
	public void DuplicateItem(GameObject item)
	{
		GameObject copy = NGUITools.AddChild(tutosScreen.gameObject, item);
		copy.transform.position = item.transform.position;
	}

	public void ShowReminder(string text)
	{
		tutosScreen.ShowReminder(text);
	}

	/// <summary>
	/// The running tuto is done: it is saved as completed.
	/// </summary>
	public void OnTutoEnded()
	{
		if (currentTuto != null)
		{
			PlayerParameters.getInstance().tutoHasBeenCompleted(currentTuto.GetTutoId());
			PlayerParameters.getInstance().Save();
		}
		EndTuto();
	}

	/// <summary>
	/// Stops the running tuto without completing it; it can be offered again.
	/// </summary>
	public void CancelTuto()
	{
		EndTuto();
	}

	private void EndTuto()
	{
		if (tutosScreen != null)
		{
			tutosScreen.Close(false);
		}
		tutosScreen = null;
		currentTuto = null;
		tutoInProgress = false;
	}

	public void OnAndroidBackButton()
	{
		currentTuto.OnAndroidBackButton();
	}

	/// <summary>
	/// After a profile reset no tuto is completed any more: each one is started again.
	/// </summary>
	public void Reset()
	{
		CancelTuto();
		foreach (SOLRALIOFrontendTuto tuto in GetComponentsInChildren<SOLRALIOFrontendTuto>())
		{
			tuto.Start();
		}
	}
}
