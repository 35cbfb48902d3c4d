using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// In-game screen, before a story round, that shows the round's dialogs (GameParameters.storyDialogs)
/// one by one in a left or right bubble. It starts when GUIManager reports the dialog audio ready,
/// and ends, after the last dialog or a skip, with GameEventManager.StoryDialogScreenEnd.
/// </summary>
public class KotDialogScreen : MonoBehaviour
{
	public GameObject leftBubble;
	public GameObject rightBubble;
	public UILabel leftLabel;
	public UILabel rightLabel;
	public UISprite leftPortrait;
	public UISprite rightPortrait;

	private List<object> dialogs;
	private int currentDialog = -1;

	void Awake()
	{
		// Subscribed in Awake: GUIManager may report the audio ready right after instantiating this.
		GameEventManager.OnStoryDialogReady += OnStoryDialogReady;
		dialogs = (List<object>)GameParameters.GetInstance().storyDialogs[MenuManager.getInstance().currentMenuGame.round.ToString()];
		NGUITools.SetActive(leftBubble, false);
		NGUITools.SetActive(rightBubble, false);
	}

	void OnDestroy()
	{
		GameEventManager.OnStoryDialogReady -= OnStoryDialogReady;
	}

	void OnStoryDialogReady()
	{
		ShowNextDialog();
	}

	public void OnTap()
	{
		// Taps before the first dialog is shown are ignored.
		if (currentDialog >= 0)
		{
			SoundManager.TriggerMenuSound(SoundManager.MenuSoundEvent.DialogNext);
			ShowNextDialog();
		}
	}

	public void OnSkip()
	{
		End();
	}

	private void ShowNextDialog()
	{
		currentDialog++;
		if (currentDialog >= dialogs.Count)
		{
			End();
			return;
		}
		Dictionary<string, object> dialog = (Dictionary<string, object>)dialogs[currentDialog];
		bool left = (bool)dialog[GameParameters.GP_DIALOG_IS_LEFT];
		NGUITools.SetActive(leftBubble, left);
		NGUITools.SetActive(rightBubble, !left);
		(left ? leftLabel : rightLabel).text = Localization.Get((string)dialog[GameParameters.GP_DIALOG_KEY]);
		(left ? leftPortrait : rightPortrait).spriteName = (string)dialog[GameParameters.GP_SPRITE_NAME];
		// MissionDialogController plays the dialog's voice.
		GameEventManager.LaunchDialog();
	}

	private void End()
	{
		GameEventManager.StoryDialogScreenEnd();
		Destroy(gameObject);
	}
}
