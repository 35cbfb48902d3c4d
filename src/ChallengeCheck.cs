using UnityEngine;

/// <summary>
/// The tick of a challenge item: shown at once for a challenge already completed, or stamped in
/// (Begin) when the victory screen reveals a completion, then CheckDidAppear is raised.
/// </summary>
public class ChallengeCheck : MonoBehaviour
{
	public GameObject checkSprite;
	public float appearDuration = 0.3f;

	public delegate void ChallengeCheckEvent();
	public event ChallengeCheckEvent CheckDidAppear;

	public void Init(bool isChecked)
	{
		NGUITools.SetActive(checkSprite, isChecked);
	}

	/// <summary>
	/// The check starts three times its size and shrinks onto the item.
	/// </summary>
	public void Begin()
	{
		NGUITools.SetActive(checkSprite, true);
		checkSprite.transform.localScale = Vector3.one * 3f;
		UITweener tweener = TweenScale.Begin(checkSprite, appearDuration, Vector3.one);
		EventDelegate.Add(tweener.onFinished, OnCheckAppeared, true);
	}

	/// <summary>
	/// Shows the check at its final size; callers unhook CheckDidAppear first.
	/// </summary>
	public void SkipToEnd()
	{
		NGUITools.SetActive(checkSprite, true);
		checkSprite.transform.localScale = Vector3.one;
	}

	void OnCheckAppeared()
	{
		if (CheckDidAppear != null)
		{
			CheckDidAppear();
		}
	}
}
