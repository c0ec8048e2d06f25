using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using com.melvofen.rogue;
using UnityEngine;
using Xunit;

// A fresh world for each test: its own data and expansion-file folders (the expansion file and
// bundles that play/ ships), no objects, prefs or phone state left from another test.
public abstract class GameTest : IDisposable
{
	protected readonly string root, data, obb;

	protected GameTest()
	{
		root = Path.Combine(Path.GetTempPath(), "rogue-test-" + Guid.NewGuid().ToString("N"));
		data = Path.Combine(root, "data");
		obb = Path.Combine(root, "obb");
		Directory.CreateDirectory(obb);
		foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "obb")))
			File.Copy(file, Path.Combine(obb, Path.GetFileName(file)));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", data);
		Environment.SetEnvironmentVariable("EXPANSION_PATH", obb);
		Restart();
	}

	// The game closed and started again on the same phone: a new process (fresh statics, nothing
	// loaded, no phone state) with the same data folder.
	protected static void Restart()
	{
		Host.Reset();
		FreshStatics();
		PreviewLabs.PlayerPrefs.Reload();
		RogueMain.Reset();
	}

	public virtual void Dispose()
	{
		Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", null);
		Host.Reset();
		Directory.Delete(root, true);
	}

	// The game's statics as a new process has them: cleared, then their initialisers run again.
	protected static void FreshStatics()
	{
		const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		foreach (Type type in typeof(GameManager).Assembly.GetTypes())
		{
			if (type.IsGenericTypeDefinition) continue;
			foreach (FieldInfo field in type.GetFields(flags))
				if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			if (type.TypeInitializer == null) continue;
			DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, type, true);
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			rerun.Invoke(null, null);
		}
	}

	protected static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	// A touch on that EZ GUI control, which must reach it.
	protected static void Tap(string name) { Assert.True(Find<EZControl>(name).Tap(), name + " can't be touched"); }

	protected static void StartAtMenu()
	{
		Scenes.Start();
		Assert.True(RunUntil(() => Application.loadedLevel == 1));
		Host.Run(1f);
	}

	// From the main menu: a new game, the name typed (the discipline panel is next).
	protected static void NameTyped(string name)
	{
		Tap("Start Button");
		Host.Run(2.2f);
		Find<UITextField>("Name Field").Type(name);
	}

	// A new game as a player starts it (the discipline button's name, or null for the default
	// Vanish), through the loading scene into level 4, with the intro talk and the help it opens
	// closed.
	protected static void NewGameInLevel4(string discipline = null)
	{
		StartAtMenu();
		NameTyped("Garrett");
		Tap("Next Button");
		Host.Run(3f);
		if (discipline != null) Tap(discipline);
		Tap("Play Button");
		Assert.True(RunUntil(() => Playing(4), 20f), string.Join("\n", Host.errors));
		Host.Run(0.5f);
		for (int i = 0; i < 10 && Find<SpriteText>("Talking Content").OnScreen; i++)
		{
			Find<UIButton>("Next Talking Button").Tap();
			Host.Run(1f);
		}
		Assert.True(RunUntil(() => GameObject.Find("Close Help") != null && Find<UIButton>("Close Help").OnScreen, 3f));
		Tap("Close Help");
		Host.Run(0.5f);
	}

	// From the main menu with a save: the continue choice, then Continue.
	protected static void Continue()
	{
		StartAtMenu();
		Tap("Start Button");
		Host.Run(0.5f);
		Assert.Equal("Menu 6", Find<UIButton>("Start Button").Text);
		Tap("Start Button");
	}

	// The joystick as a player steers it: a finger put down and pushed towards the spot (seen from
	// above, screen up is north) until the player is within that distance of it, then lifted.
	protected static bool WalkTo(float x, float z, float within = 0.5f)
	{
		Vector2 at = new Vector2(250f, 150f);
		Input.QueueTouch(1, at, TouchPhase.Began);
		Host.Step();
		bool arrived = false;
		for (float t = 0f; t < 12f && !arrived; t += Host.stepSeconds)
		{
			Vector2 to = new Vector2(x - GameManager.playerTransform.position.x, z - GameManager.playerTransform.position.z);
			arrived = to.magnitude <= within;
			if (arrived) break;
			Input.QueueTouch(1, new Vector2(at.x + to.x / to.magnitude * 45f, at.y + to.y / to.magnitude * 45f), TouchPhase.Moved);
			Host.Step();
		}
		Input.QueueTouch(1, at, TouchPhase.Ended);
		Host.Step();
		return arrived;
	}

	// The player put at that spot, facing that way (as the joystick would take him there), and a
	// moment passes.
	protected static void MoveTo(float x, float z, float yaw = 0f)
	{
		GameManager.playerTransform.position = new Vector3(x, 1f, z);
		GameManager.playerTransform.rotation = Quaternion.Euler(0f, yaw, 0f);
		Host.Run(0.3f);
	}

	// Talks to whoever's talk button is up (see LinesThrough).
	protected static void TalkThrough()
	{
		Tap("Talk Button");
		LinesThrough();
	}

	// Every line of the talk on screen shown at once and passed, up to the quest offer or the end.
	protected static void LinesThrough()
	{
		for (int i = 0; i < 10 && Find<SpriteText>("Talking Content").OnScreen && Find<UIButton>("Accept Quest Talking Button").IsHidden(); i++)
		{
			Tap("Talking Content Area");
			Tap("Next Talking Button");
		}
	}

	// Walks up to a character and accepts the quest he offers.
	protected static void Accept(float x, float z)
	{
		MoveTo(x + 10f, z);
		MoveTo(x, z);
		TalkThrough();
		Tap("Accept Quest Talking Button");
	}

	// Experience enough for each level up to that one, a level at a time.
	protected static void RaiseTo(int level)
	{
		Character c = Character.GetInstance();
		while (c.level < level) GameManager.playerScript.addExperience(c.getExperienceNextLevel() - c.experience);
	}

	// Into that portal, and on through the loading scene until that level is played.
	protected static void ThroughPortal(string portal, int level)
	{
		Vector3 at = GameObject.Find(portal).transform.position;
		MoveTo(at.x, at.z);
		Assert.True(RunUntil(() => Playing(level), 20f), string.Join("\n", Host.errors));
		Host.Run(0.5f);
	}

	// From level 4 through the portals to the final level, the character raised to what each asks.
	protected static void ToTheFinalLevel()
	{
		RaiseTo(5);
		ThroughPortal("Cave Portal", 5);
		ThroughPortal("Dungeon Portal", 6);
		ThroughPortal("Temple Portal", 7);
		ThroughPortal("Final Portal", 8);
	}

	// The loot panel comes up.
	protected static void LootPanelOpens()
	{
		Assert.True(RunUntil(() => GameManager.playerScript.pauseMenuScript.lootPanelOpened, 1f));
	}

	// Waits for the loot panel and takes all it shows.
	protected static void LootAll()
	{
		LootPanelOpens();
		Tap("Loot All");
	}

	// That chest of level 4 (play/Level4Loot.cs) opened with the talk button: its loot shows.
	protected static void OpenChest(int id)
	{
		Vector3 at = GameObject.Find("Chest " + id).transform.position;
		Assert.True(WalkTo(at.x, at.z, 2f));
		Tap("Talk Button");
		LootPanelOpens();
	}

	// The two goblins asleep south-west of the spawn point cut down, and the player a step into
	// where the first fell: its bag (the battle sword) opens.
	protected static void KillTheSleepingGoblins()
	{
		WalkTo(-12f, -4f, 0.1f);
		WalkTo(-12f, -9f, 0.1f);
		Assert.True(AttackUntil(() => Host.All<EnemyAI>().Where(e => e.name.StartsWith("Sleeping Goblin")).All(e => e.state == EnemyAI.EnemyState.dead)));
		Host.Run(1f);
		WalkTo(-12f, -9.8f, 0.1f);
		LootPanelOpens();
	}

	// Both the goblins' bags taken: the first's, then the second's (shurikens) from the south.
	protected static void LootTheSleepingGoblins()
	{
		KillTheSleepingGoblins();
		Tap("Loot All");
		WalkTo(-14f, -10f);
		WalkTo(-12f, -11.6f, 0.1f);
		LootAll();
	}

	// The player is playing that level: a game level (a scene of a bundle, whose index reads -1)
	// that the game loaded as levelToLoad.
	protected static bool Playing(int level)
	{
		return Application.loadedLevel == -1 && GameManager.levelToLoad == level && GameManager.playerScript != null && GameManager.playerScript.enabled;
	}

	// The attack button, pressed again each time the last swing is over, until done.
	protected static bool AttackUntil(Func<bool> done, float seconds = 20f)
	{
		return RunUntil(() =>
		{
			if (!done() && !GameManager.playerScript.imAttackingAnim()) Tap("Attack button");
			return done();
		}, seconds);
	}

	// Frames until the condition holds; false if it doesn't within that many seconds.
	protected static bool RunUntil(Func<bool> condition, float seconds = 10f)
	{
		for (float t = 0f; t < seconds; t += Host.stepSeconds)
		{
			if (condition()) return true;
			Host.Step();
		}
		return condition();
	}
}
