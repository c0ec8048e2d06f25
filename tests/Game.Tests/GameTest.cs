using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using com.melvofen.rogue;
using UnityEngine;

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
	static void FreshStatics()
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
