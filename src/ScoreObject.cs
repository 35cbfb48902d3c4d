/*
 * Animates one score line. On enable it is flattened vertically; Begin unfolds it in 0.1 seconds,
 * then the incrementing label counts from the base score to the final score, and
 * ScoreObjectDidEndAnimation is raised when counting ends. The state field tracks which callback
 * is pending, so SkipToEnd can detach it and jump straight to the final score. Init must run
 * before Begin, since it finds the labels.
 */
using UnityEngine;

public class ScoreObject : MonoBehaviour
{
	public delegate void ScoreObjectEvent();
	public event ScoreObjectEvent ScoreObjectDidEndAnimation;
	public IncrementingLabel scoreLabel;
	public UILabel descriptionLabel;

	private UITweener tweener;
	private string newDescription;
	private EScoreObjectState state;
	private float scaleDuration = 0.1f;
	private float descriptionHighlightScale = 1.2f;

	private enum EScoreObjectState
	{
		waiting,
		scaling,
		incrementing,
		ended
	};

	private void OnEnable()
	{
		state = EScoreObjectState.waiting;
		// A near-zero y scale hides the line until Begin tweens it back to full height.
		gameObject.transform.localScale = new Vector3(1.0f, 0.00001f, 1.0f);
	}

	private void Start()
	{
	}

	public void Init(long baseScore, long finalScore)
	{
		scoreLabel = GetComponentInChildren<IncrementingLabel>();
		scoreLabel.Init(baseScore, finalScore, string.Empty);

		// Every child label other than the score becomes descriptionLabel; with several, the last
		// one found wins.
		UILabel[] labels = GetComponentsInChildren<UILabel>();
		foreach(UILabel label in labels)
		{
			if(label.gameObject != scoreLabel.gameObject)
			{
				descriptionLabel = label;
			}
		}
	}

	public void Begin()
	{
		tweener = TweenScale.Begin(gameObject, scaleDuration, new Vector3(1.0f, 1.0f, 1.0f));
		EventDelegate.Add(tweener.onFinished, OnScaleFinished, true);
		state = EScoreObjectState.scaling;
	}

	/// <summary>
	/// The text swaps at the midpoint: the label grows by 1.2 over 0.2 seconds, then
	/// OnChangeDescriptionTextMiddle sets the new text and shrinks it by the same factor, for
	/// example 1 to 1.2 and back to 1.
	/// </summary>
	public void ChangeDescriptionText(string _newDescription)
	{
		newDescription = _newDescription;
		Vector3 scale = descriptionLabel.gameObject.transform.localScale;
		UITweener tweener = TweenScale.Begin(descriptionLabel.gameObject, 0.2f, new Vector3(scale.x * descriptionHighlightScale, scale.y * descriptionHighlightScale, 1.0f));
		EventDelegate.Add(tweener.onFinished, OnChangeDescriptionTextMiddle, true);
	}

	public void OnChangeDescriptionTextMiddle()
	{
		descriptionLabel.text = newDescription;
		Vector3 scale = descriptionLabel.gameObject.transform.localScale;
		TweenScale.Begin(descriptionLabel.gameObject, 0.2f, new Vector3(scale.x / descriptionHighlightScale, scale.y / descriptionHighlightScale, 1.0f));
	}

	public void HighlightScoreLabel()
	{
		scoreLabel.gameObject.GetComponent<UILabel>().color = new Color(0.7f, 0, 0, 1);
	}

	public void OnScaleFinished()
	{
		// The handler is added only once scaling ends and is removed in OnIncrementFinished, so it
		// fires once per run.
		scoreLabel.labelDidEndIncrementing += OnIncrementFinished;
		scoreLabel.Begin();
		state = EScoreObjectState.incrementing;
	}

	public void OnIncrementFinished()
	{
		scoreLabel.labelDidEndIncrementing -= OnIncrementFinished;

		if(ScoreObjectDidEndAnimation != null)
		{
			ScoreObjectDidEndAnimation();
		}

		state = EScoreObjectState.ended;
	}

	/// <summary>
	/// While scaling, the tween and its callback are removed so counting never starts; while
	/// incrementing, the finish handler is removed. In both cases the end event is not raised for a
	/// skipped line.
	/// </summary>
	public void SkipToEnd()
	{
		if(state == EScoreObjectState.scaling)
		{
			tweener.enabled = false;
			EventDelegate.Remove(tweener.onFinished, OnScaleFinished);
		}
		else if(state == EScoreObjectState.incrementing)
		{
			scoreLabel.labelDidEndIncrementing -= OnIncrementFinished;
		}

		gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		scoreLabel.SkipToEnd();
	}

	void Update()
	{
	}
}
