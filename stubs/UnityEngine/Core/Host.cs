// Stand-in for UnityEngine.Time (Unity 4 engine), and the stand-in-only Host that plays the part of
// the phone and the scene files: play/ and the tests register scenes and bundle contents through
// it, make prefabs, and run frames of the engine loop (Engine.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now, fixedNow, realtime;
		internal static float delta, scale = 1f;
		internal static int frameCount;
		internal const float fixedDeltaTime = 0.02f;

		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return delta; } }
		public static float realtimeSinceStartup { get { return (float)realtime; } }
		// Unity's default cap on one frame's delta time; frames here are shorter.
		public static float maximumDeltaTime { get { return 1f / 3f; } }

		// 0 stops scaled time, WaitForSeconds and the fixed steps; unscaled time goes on.
		public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }

		internal static void Reset() { now = fixedNow = realtime = 0; delta = 0f; scale = 1f; frameCount = 0; }
	}

	// Stand-in-only: what the phone and the scene files would do. play/ and the tests use it to
	// register scenes and bundle contents, make prefabs and run frames.
	public static class Host
	{
		// Length of one frame in unscaled seconds.
		public static float stepSeconds = 1f / 30f;
		// Every error logged (Debug.LogError, and exceptions thrown by scripts, with their stack).
		public static readonly List<string> errors = new List<string>();
		public static readonly List<string> openedUrls = new List<string>();
		public static bool quitRequested;

		// The builder creates the scene's objects; loading runs it, then sends Awake and OnEnable.
		public static void RegisterScene(int index, string name, Action build)
		{
			Engine.scenes.RemoveAll(s => s.index == index && s.name == name);
			Engine.scenes.Add(new Engine.Scene { index = index, name = name, build = build });
		}

		// An asset that bundle file (e.g. "pl.so") holds; a GameObject becomes a prefab.
		public static void RegisterBundle(string fileName, string assetName, Object asset)
		{
			List<KeyValuePair<string, Object>> list;
			if (!Engine.bundleAssets.TryGetValue(fileName, out list)) Engine.bundleAssets[fileName] = list = new List<KeyValuePair<string, Object>>();
			list.Add(new KeyValuePair<string, Object>(assetName, asset));
			if (asset is GameObject) MakePrefab((GameObject)asset);
		}

		// A scene that can be loaded only once that bundle file is loaded.
		public static void RegisterBundleScene(string fileName, string sceneName) { Engine.bundleScenes[sceneName] = fileName; }

		// Marks an object tree as a prefab asset: it gets no messages, is not found, is never
		// destroyed by loads, and Instantiate makes a normal live copy. Call it before adding
		// components (ones added to a live object have had Awake already).
		public static GameObject MakePrefab(GameObject prefab)
		{
			prefab.asset = true;
			Engine.Sync(prefab, true);
			return prefab;
		}

		// The components of that type on live objects (what the display shows).
		public static IEnumerable<T> All<T>() where T : Component { return Engine.All<T>(); }

		// One frame of stepSeconds.
		public static void Step() { Engine.Step(stepSeconds); }

		// Frames for that many unscaled seconds.
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / stepSeconds - 1e-4));
			for (int i = 0; i < frames; i++) Engine.Step(stepSeconds);
		}

		// The phone leaving the game (home button, a call) and coming back: every script gets
		// OnApplicationPause(paused).
		public static void PauseApplication(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }

		// Drops every object, scene, bundle, coroutine, timer, queued input and logged error.
		public static void Reset()
		{
			Engine.Reset();
			errors.Clear();
			openedUrls.Clear();
			quitRequested = false;
		}

		// An environment variable, or the fallback when it is not set.
		public static string Setting(string envName, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(envName);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		// The folder holding the expansion files (env EXPANSION_PATH, default ./obb).
		public static string expansionPath { get { return Setting("EXPANSION_PATH", Path.Combine(Directory.GetCurrentDirectory(), "obb")); } }
	}
}
