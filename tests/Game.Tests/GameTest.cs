using System;
using System.IO;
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

	// The player is playing that level: a game level (a scene of a bundle, whose index reads -1)
	// that the game loaded as levelToLoad.
	protected static bool Playing(int level)
	{
		return Application.loadedLevel == -1 && GameManager.levelToLoad == level && GameManager.playerScript != null && GameManager.playerScript.enabled;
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
