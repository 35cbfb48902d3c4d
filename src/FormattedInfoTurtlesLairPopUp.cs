/*
 * Shows a pop-up with a title and a body laid out as a flow of separately coloured labels, and
 * animates it open and closed. UpdateText rebuilds the body: '+' starts a new paragraph and '_'
 * toggles between normal and highlighted fragments. InsertFragment wraps each fragment word by
 * word within textWidth and returns the pen position where the next fragment begins. OpenPopUp and
 * ClosePopUp tween the container scale and the dark backdrop alpha, and the closing flag stops a
 * second close from stacking tweens until OnClosed deactivates the object.
 */
using UnityEngine;

public class FormattedInfoTurtlesLairPopUp : MonoBehaviour
{
	public	GameObject			popUpContainer;
	public	UILabel				titleLabel;
	public	GameObject			contentContainer;
	public	UISprite			darkSprite;
	public	NinjaPropertyDisplayObject	propertyDisplay;

	/// <summary>
	/// Set while the close tween runs so repeated ClosePopUp calls are ignored; cleared by
	/// OpenPopUp and when the tween finishes.
	/// </summary>
	bool	closing = false;

	/// <summary>
	/// Layout values in label units: lineHeight is the drop for a wrapped row, paragraphHeight the
	/// drop after each paragraph, and textWidth the widest a row may grow.
	/// </summary>
	int		fontSize = 70;
	float	lineHeight = 100.0F;
	float	paragraphHeight = 110.0F;
	float	textWidth = 1300.0F;
	Color	highlightColor = new Color(0.66F, 1.0F, 0.0F);
	Color	normalColor = SOLRALIOButtonLabelColor.lightGreenColor;
	float	transitionDuration = 0.2F;

	public void OpenPopUp()
	{
		// Starts from a near-zero scale instead of exactly zero, then grows to full size over
		// transitionDuration.
		popUpContainer.transform.localScale = Vector3.one * 0.00001F;
		TweenScale.Begin(popUpContainer, transitionDuration, Vector3.one);
		darkSprite.alpha = 0.0F;
		TweenAlpha.Begin(darkSprite.gameObject, transitionDuration, 1.0F);
		closing = false;
	}

	public void ClosePopUp()
	{
		if (!closing)
		{
			TweenScale scale = TweenScale.Begin(popUpContainer, transitionDuration, Vector3.one * 0.00001F);
			// The trailing true registers OnClosed as a one-shot callback, so it is removed after
			// it fires once.
			EventDelegate.Add(scale.onFinished, OnClosed, true);
			TweenAlpha.Begin(darkSprite.gameObject, transitionDuration, 0.0F);
			closing = true;
		}
	}

	void OnClosed()
	{
		closing = false;
		NGUITools.SetActive(gameObject, false);
	}

	public void UpdateAdditionnalElements(GameObject sender)
	{
		// The property panel is shown and filled only when the sender carries a
		// NinjaPropertyDisplayObject; otherwise it is hidden.
		if (sender.GetComponent<NinjaPropertyDisplayObject>() != null)
		{
			NGUITools.SetActive(propertyDisplay.gameObject, true);
			propertyDisplay.UpdateForFormattedPopUpWithProperty(sender.GetComponent<NinjaPropertyDisplayObject>());
		}
		else
		{
			NGUITools.SetActive(propertyDisplay.gameObject, false);
		}
	}

	public void UpdateText(string title, string content)
	{
		// Removes the first child until none are left. This relies on NGUITools.Destroy detaching
		// the child at once, so that childCount drops on each pass.
		while (contentContainer.transform.childCount > 0)
		{
			NGUITools.Destroy(contentContainer.transform.GetChild(0).gameObject);
		}
		titleLabel.text = title;
		// Example: "a _b_ c+d" gives the paragraphs "a _b_ c" and "d". The first splits on '_'
		// into "a ", "b" and " c", which are drawn normal, highlighted and normal.
		string[] paragraphs = content.Split('+');
		Vector2 progress = Vector2.zero;
		foreach (string paragraph in paragraphs)
		{
			string[]	fragments = paragraph.Split('_');
			bool		highlight = false;
			foreach (string fragment in fragments)
			{
				// Empty fragments, as from a leading '_' or "__", draw nothing but still flip
				// highlight, so "_x_" draws x highlighted.
				if (!fragment.Equals(string.Empty))
				{
					progress = InsertFragment(fragment, progress, highlight);
				}
				highlight = !highlight;
			}
			// Each paragraph restarts at the left edge and drops by paragraphHeight (110), a
			// little more than a wrapped row (100).
			progress.x = 0.0F;
			progress.y -= paragraphHeight;
		}
	}

	/// <summary>
	/// Places one fragment starting at progress and returns where the next one begins. Words are
	/// added to a fresh label until its measured width passes the room left on the row. The words
	/// that fit are kept, the pen moves to the next row, and the method recurses on the rest of the
	/// fragment.
	/// </summary>
	Vector2 InsertFragment(string fragment, Vector2 progress, bool highlight)
	{
		Vector2			newProgress = new Vector2(progress.x, progress.y);
		// Each call makes its own container and label, so a fragment that wraps becomes one label
		// per row.
		GameObject		fragmentContainer = NGUITools.AddChild(contentContainer);
		GameObject		labelGameobject = NGUITools.AddChild(fragmentContainer);
		UILabel			newLabel = labelGameobject.AddComponent<UILabel>();

		newLabel.pivot = UIWidget.Pivot.TopLeft;
		newLabel.trueTypeFont = ForeignFontManager.instance.GetNormalFont();
		newLabel.text = string.Empty;
		newLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
		newLabel.depth = 20;
		newLabel.color = normalColor;
		newLabel.fontSize = fontSize;
		if (highlight)
		{
			newLabel.color = highlightColor;
			newLabel.effectStyle = UILabel.Effect.Outline;
		}
		labelGameobject.transform.localPosition = Vector3.zero;
		fragmentContainer.transform.localPosition = new Vector3(newProgress.x, newProgress.y, -2);
		// Counts the characters kept in the label, including one trailing space per word.
		int		charCount = 0;
		string[] words = fragment.Split(' ');
		float	availableWidth = textWidth - newProgress.x;
		bool	lineBreakRequired = false;
		foreach (string word in words)
		{
			newLabel.text = newLabel.text + word + ' ';
			// Measured width is scaled by the font manager's size multiplier before it is compared
			// with the room left on the row.
			float width = newLabel.localSize.x * ForeignFontManager.instance.GetFontSizeMultiplier().x;
			if (width > availableWidth)
			{
				// Cuts the text back to the characters counted before the overflowing word, then
				// moves the pen to the start of the next row.
				newLabel.text = newLabel.text.Remove(charCount);
				newProgress.y -= lineHeight;
				newProgress.x = 0.0F;
				lineBreakRequired = true;
				break;
			}
			charCount += word.Length + 1;
		}
		if (!lineBreakRequired)
		{
			if (newLabel.text.Length > 0)
			{
				// Strips the final trailing space; for the words "ab" and "cd" the text "ab cd "
				// with charCount 6 is cut to 5 characters.
				newLabel.text = newLabel.text.Remove(charCount - 1);
			}
			float width = newLabel.localSize.x * ForeignFontManager.instance.GetFontSizeMultiplier().x;
			// Only x advances, so the next fragment continues on the same row right after this
			// one.
			newProgress.x += width;
			return (newProgress);
		}
		else
		{
			// The first word alone is wider than an empty row, so it is trimmed one character at a
			// time until it fits; the cut-off characters go to the next row.
			if (charCount == 0 && progress.x == 0.0F)
			{
				string	tmp = words[0];
				newLabel.text = tmp;
				float width = newLabel.localSize.x * ForeignFontManager.instance.GetFontSizeMultiplier().x;
				while (width > availableWidth && tmp.Length > 0)
				{
					tmp = tmp.Remove(tmp.Length - 1, 1);
					newLabel.text = tmp;
					width = newLabel.localSize.x * ForeignFontManager.instance.GetFontSizeMultiplier().x;
				}
				charCount = tmp.Length;
			}
			else if (charCount == 0 && progress.x > 0.0F)
			{
				// Not even the first word fits after earlier text on this row, so the whole
				// fragment restarts at the start of the next row.
				return (InsertFragment(fragment, newProgress, highlight));
			}
			// Recurses on the characters not yet placed. Because charCount includes the separating
			// spaces, the rest starts at the next word.
			return (InsertFragment(fragment.Remove(0, charCount), newProgress, highlight));
		}
	}
}
