using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// A story fight from the map's launch: the fight scene's own objects (cameras, and the
/// SceneLoaderManager with its managers and HUD prefabs) build the round from the game's data
/// and prefabs; the player plays it with taps that go through GameController and the screens'
/// buttons.
/// </summary>
[Collection("Engine")]
public class FightTests
{
	[Fact]
	public void StoryRoundOneIsWonByTappingTheEnemies()
	{
		bool won = false;
		int playerHits = 0;
		GameEventManager.GameEvent onWin = () => won = true;
		GameEventManager.HitableHitableIntBoolIntEvent onHit = (instigator, target, last, charged, info, damage, critical) =>
		{
			if (instigator.pawn != null && !instigator.pawn.isEnemy && damage > 0)
			{
				playerHits++;
			}
		};
		GameEventManager.OnGameWin += onWin;
		GameEventManager.OnTargetHit += onHit;
		try
		{
			StartStoryRound(1, "leo");
			PawnManager pawns = PawnManager.GetInstance();
			FightManager fight = FightManager.GetInstance();
			PawnTagInfo firstTagInfo = fight.pawnTagInfo;
			Assert.Equal(GUIManager.MenuState.GameRunning, GUIManager.GetInstance().menuState);

			// The first wave falls from the sky, lands and comes to fight.
			Assert.Equal(1, fight.currentWave);
			Assert.Equal(2, pawns.enemyPawns.Count);
			Pawn first = pawns.enemyPawns[0];
			Assert.True(first.transform.position.y > 0f);
			RunFrames(60);
			Assert.All(pawns.enemyPawns, enemy => Assert.Equal(0f, enemy.transform.position.y));
			PawnPlayer player = pawns.GetPlayerPawn();
			int hp = player.hp;
			RunUntil(() => player.hp < hp, 600);

			// Pause stops the fight's time.
			GUIManager.GetInstance().OnPause();
			Host.Frame();
			Vector3 frozen = first.transform.position;
			float idle = player.idleTime;
			RunFrames(30);
			Assert.Equal(GUIManager.MenuState.GamePaused, GUIManager.GetInstance().menuState);
			Assert.Equal(frozen, first.transform.position);
			Assert.Equal(idle, player.idleTime);
			// The pause screen's Continue.
			((SOLRALIOPauseScreen)Object.FindObjectOfType(typeof(SOLRALIOPauseScreen))).OnContinue();

			// Taps on the enemies until both waves are down.
			int taps = 0;
			while (!won && taps < 400)
			{
				Pawn target = pawns.GetClosestEnemyPawn(player.transform.position);
				if (target != null && player.pawnState == Pawn.PawnState.Idle)
				{
					Tap(target);
					taps++;
				}
				Host.Frame();
			}

			Assert.True(won);
			Assert.True(playerHits >= taps / 2);
			Assert.Equal(2, fight.currentWave);
			Assert.Empty(pawns.enemyPawns);
			Assert.True(player.hp > 0);
			// The tag info that the first blows used up follows the game's events no more.
			GameEventManager.AddForSuperMove(player.GetComponent<Hitable>());
			Assert.Empty(firstTagInfo.superMoveList);
			Assert.DoesNotContain(Host.log, line => line.StartsWith("Exception"));
		}
		finally
		{
			GameEventManager.OnGameWin -= onWin;
			GameEventManager.OnTargetHit -= onHit;
		}
	}

	/// <summary>
	/// The map launches the round; the fight scene's objects are built; the story dialog and the
	/// inventory are passed as their buttons do, until the fight runs.
	/// </summary>
	static void StartStoryRound(int round, string turtle)
	{
		Host.Reset();
		Host.prefsFolder = Path.Combine(Path.GetTempPath(), "fight-test-" + Path.GetRandomFileName());
		Directory.CreateDirectory(Host.prefsFolder);
		GameParameters.checkCachedGameParametersOnStart = false;
		GameParameters.GetInstance();
		MenuGamesManager.getInstance().LaunchNewGameStory(round, turtle, null);
		Host.Frame();

		LoadFightScene();

		RunUntil(() => GUIManager.GetInstance().menuState == GUIManager.MenuState.KotDialog || GUIManager.GetInstance().menuState == GUIManager.MenuState.TempBeforeTuto, 100);
		if (GUIManager.GetInstance().menuState == GUIManager.MenuState.KotDialog)
		{
			// The dialog's Skip.
			((KotDialogScreen)Object.FindObjectOfType(typeof(KotDialogScreen))).OnSkip();
		}
		// A profile that has had a booster (the tests share one: a won story round's bonus can give
		// one) is asked for its inventory: its Done.
		if (GUIManager.GetInstance().menuState == GUIManager.MenuState.InventoryConstitution)
		{
			((InventoryScreen)Object.FindObjectOfType(typeof(InventoryScreen))).OnDone();
		}
		RunUntil(() => GUIManager.GetInstance().menuState == GUIManager.MenuState.GameRunning, 300);
		Host.Frame();
	}

	/// <summary>
	/// The fight scene's own objects: cameras, and the SceneLoaderManager with its managers and HUD
	/// (whose camera the tutorials' hand reads).
	/// </summary>
	internal static void LoadFightScene()
	{
		GameObject mainCamera = NewCamera("Main Camera");
		mainCamera.tag = "MainCamera";
		mainCamera.transform.position = new Vector3(0f, 6f, -10f);
		mainCamera.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
		mainCamera.AddComponent<CameraManager>();
		NewCamera("CameraTeamCombo");
		NewCamera("CameraTeamComboUI");
		new GameObject("AnimatedCamera").AddComponent<Animation>();
		new GameObject("AnimatedPawnLocator").AddComponent<Animation>();

		// The scene's prefabs: kept under an inactive holder, as assets are not in the scene.
		GameObject assets = new GameObject("Assets");
		assets.SetActive(false);
		GameObject managers = Child(assets, "Managers");
		managers.AddComponent<PawnManager>();
		managers.AddComponent<FightManager>().arenaLimits = new Rect(-5f, -4f, 10f, 8f);
		managers.AddComponent<HitableManager>();
		managers.AddComponent<ScoreManager>();
		managers.AddComponent<BoostersManager>();
		managers.AddComponent<GameController>();
		GameObject hud = Child(assets, "HUD");
		hud.AddComponent<GUIManager>();
		Wire(hud.AddComponent<HUDManager>(), 3);
		NewCamera("HUDCamera").transform.parent = hud.transform;

		GameObject scene = new GameObject("SceneLoader");
		scene.SetActive(false);
		SceneLoaderManager loader = scene.AddComponent<SceneLoaderManager>();
		loader.managers = managers;
		loader.HUD = hud;
		loader.loadBasicStructures = true;
		scene.SetActive(true);
	}

	/// <summary>
	/// A finger down and up on the enemy, where the camera shows it on the floor.
	/// </summary>
	internal static void Tap(Pawn enemy)
	{
		Vector3 point = Camera.main.WorldToScreenPoint(Hitable.GetFloorProjection(enemy.transform.position, Tweakables.pawnHalfHeight));
		Touch(TouchPhase.Began, point);
		Touch(TouchPhase.Ended, point);
	}

	static void Touch(TouchPhase phase, Vector3 position)
	{
		Touch touch = new Touch();
		touch.fingerId = 0;
		touch.phase = phase;
		touch.position = new Vector2(position.x, position.y);
		Host.touches.Add(touch);
		Host.Frame();
		Host.touches.Clear();
	}

	static void RunFrames(int count)
	{
		for (int i = 0; i < count; i++)
		{
			Host.Frame();
		}
	}

	static void RunUntil(System.Func<bool> done, int maxFrames)
	{
		for (int i = 0; i < maxFrames && !done(); i++)
		{
			Host.Frame();
		}
		Assert.True(done());
	}

	internal static GameObject NewCamera(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<Camera>();
		return go;
	}

	/// <summary>
	/// A HUD widget as its prefab holds it: each widget or object that a field names is a child
	/// object with that component, wired in the same way.
	/// </summary>
	internal static void Wire(Component component, int depth)
	{
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			System.Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
			if (depth == 0 || field.GetValue(component) != null && !field.FieldType.IsArray || type.IsAbstract || !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
			{
				continue;
			}
			GameObject child = Child(component.gameObject, field.Name);
			object value = child;
			if (type != typeof(GameObject))
			{
				// What a widget reads from its own object or its children.
				if (type == typeof(IncrementingLabel))
				{
					child.AddComponent<UILabel>();
				}
				else if (type == typeof(HUDParticlesSystem))
				{
					Child(child, "Particle").AddComponent<UISprite>().gameObject.AddComponent<HUDParticleElement>();
				}
				Component part = child.AddComponent(type);
				Wire(part, depth - 1);
				value = part;
			}
			if (field.FieldType.IsArray)
			{
				System.Array array = System.Array.CreateInstance(type, 4);
				for (int i = 0; i < array.Length; i++)
				{
					array.SetValue(value, i);
				}
				value = array;
			}
			field.SetValue(component, value);
		}
	}

	internal static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
