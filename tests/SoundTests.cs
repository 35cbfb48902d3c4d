using System.IO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SoundTests
{
	[Fact]
	public void TheLairAndTheFightStartOnTheGamesOwnSoundPrefabs()
	{
		Host.Reset();
		string prefs = Path.Combine(Path.GetTempPath(), "sound-test-" + Path.GetRandomFileName());
		Assert.Equal("CutScene", Program.Run(prefs, 3000));
		// The cut-scene scene's own object; the cut-scene ends.
		new GameObject("CutSceneManager").AddComponent<CutSceneManager>().OnDone();
		Host.Frame();
		Assert.Equal(MenuManager.EMenuState.LairEntry, MenuManager.getInstance().menuState);

		// The lair entry's age gate, answered after its information pop-up.
		AgeGateManager gate = SceneObjects.Make<AgeGateManager>("AgeGate", 1);
		gate.gameObject.SetActive(true);
		for (int i = 0; i < 12; i++)
		{
			Host.Frame();
		}
		gate.OnValidate();
		Host.Frame();
		Assert.Equal(MenuManager.EMenuState.TurtlesLair, MenuManager.getInstance().menuState);

		TurtlesLairManager lair = SceneObjects.MakeLair();
		Host.Frame();
		Assert.Equal(SoundManager.MusicType.Menu, SoundManager.Instance.currentMusicType);
		Assert.Equal("AudioSourceMusicMenu(Clone)", SoundManager.Instance.musicIntance.name);
		// The lair's own sounds, loaded at the end of its Init.
		Assert.Equal("CharacterSelection", SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.CharacterSelection).name);
		Assert.Equal(TurtlesLairManager.ETurtlesLairState.Main, lair.currentState);

		// A fight's sounds, as the fight scene's SceneLoaderManager asks for them.
		int ready = 0;
		GameEventManager.GameEvent onReady = () => ready++;
		GameEventManager.OnGameAudioReady += onReady;
		try
		{
			SoundManager.Instance.InGameAudioLoad("leo", GameParameters.GetInstance().roundLists[0]);
			Host.Frame();
			Assert.Equal(1, ready);
			Assert.Equal("Victory", SoundManager.Instance.GetAudioClipForMenuEvent(SoundManager.MenuSoundEvent.Victory).name);
		}
		finally
		{
			GameEventManager.OnGameAudioReady -= onReady;
		}
	}

	/// <summary>
	/// The tutorials' voice-over, loaded as the lair's start and tuto round 3's fight scene load it:
	/// each cue that a step raises plays from the container of its own type only.
	/// </summary>
	[Fact]
	public void EachTutorialCuePlaysFromItsOwnVoiceOverOnly()
	{
		Host.Reset();
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "tuto-audio-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);
		GameParameters.checkCachedGameParametersOnStart = false;
		Object.Instantiate(Resources.Load("Sounds/Manager/SoundManager"));
		SoundManager.Instance.MenuTutoAudioLoad();
		RoundInfo round = GameParameters.GetInstance().tutoRoundLists[2];
		SoundManager.Instance.InGameAudioLoad("mick", round);
		SoundManager.Instance.InGameTutoAudioLoad(round);
		Host.Frame();

		// As the lair's first tutorial, QTETuto and CounterTuto (a tuto round 1 cue) raise them.
		GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.honeskills01);
		GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.SwipeArrows);
		GameEventManager.PlayTutoAudioEvent(TutoAudioController.TutoAudioEvent.TapToCounter);
		Assert.Equal(new[] { "TutoAudioMenu(Clone) PlayOneShot honeskills01", "TutoAudioLevel3(Clone) PlayOneShot SwipeArrows" },
			Host.log.FindAll(line => line.Contains(" PlayOneShot ")));
	}
}
