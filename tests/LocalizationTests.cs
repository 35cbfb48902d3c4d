using UnityEngine;
using Xunit;

[Collection("Engine")]
public class LocalizationTests
{
	[Fact]
	public void TextsComeFromTheShippedFileInTheChosenLanguage()
	{
		Host.Reset();
		Localization.language = "English";
		Assert.Equal("Round 3", string.Format(Localization.Get("pause_round"), "3"));
		Assert.Equal("no_such_key", Localization.Get("no_such_key"));

		Localization.language = "French";
		Assert.Equal("French", Localization.language);
		Assert.Equal("Manche 3", string.Format(Localization.Get("pause_round"), "3"));

		// A language whose column is empty falls back to the English text.
		Localization.language = "German";
		Assert.Equal("Round 3", string.Format(Localization.Get("pause_round"), "3"));
		Localization.language = "English";
	}

	[Fact]
	public void ScaleTweenReachesItsEndAfterItsDurationAndCallsOnFinishedOnce()
	{
		Host.Reset();
		GameObject go = new GameObject("popUp");
		go.transform.localScale = Vector3.one * 0.5f;
		int finished = 0;
		TweenScale tween = TweenScale.Begin(go, 0.5f, Vector3.one * 2f);
		tween.method = UITweener.Method.EaseOut;
		EventDelegate.Add(tween.onFinished, () => finished++, true);

		Host.Frame();
		Host.Frame();
		Assert.InRange(go.transform.localScale.x, 0.6f, 1.9f);
		Assert.Equal(0, finished);

		// The game's time stands still in pause screens; the widget kit's tweens go on.
		Time.timeScale = 0f;
		Host.RunFrames(20);
		Time.timeScale = 1f;
		Assert.Equal(2f, go.transform.localScale.x);
		Assert.Equal(1, finished);
		Assert.False(tween.enabled);
	}
}
