// Stand-in for UnityEngine.Application, AsyncOperation, WWW, AssetBundle, AssetBundleRequest,
// Caching, Resources, RuntimePlatform, SystemLanguage and ThreadPriority (Unity 4 engine): scene
// loading through the scenes the host registered, settings from environment variables, file://
// downloads read from disk, and asset bundles serving the assets the host registered for a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		internal static int level;

		// The build index of the scene loaded last; -1 for a scene loaded from a bundle.
		public static int loadedLevel { get { return level; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static ThreadPriority backgroundLoadingPriority { get; set; }

		// Env SYSTEM_LANGUAGE (a SystemLanguage name), default English.
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage l;
				return Enum.TryParse(Host.Setting("SYSTEM_LANGUAGE", "English"), true, out l) && Enum.IsDefined(typeof(SystemLanguage), l) ? l : SystemLanguage.Unknown;
			}
		}

		// Env PERSISTENT_DATA_PATH, default ./data; the folder exists, as on a device.
		public static string persistentDataPath
		{
			get
			{
				string p = Host.Setting("PERSISTENT_DATA_PATH", Path.Combine(Directory.GetCurrentDirectory(), "data"));
				Directory.CreateDirectory(p);
				return p;
			}
		}

		// Loads take effect at the end of the frame: the old scene's objects (except those kept by
		// DontDestroyOnLoad) are destroyed, the new scene is built and woken, then every script
		// gets OnLevelWasLoaded(index). An additive load only adds the scene's objects.
		public static void LoadLevel(int index) { Engine.QueueLoad(Engine.scenes.FirstOrDefault(s => s.index == index), index.ToString(), false); }

		public static void LoadLevelAdditive(int index) { Engine.QueueLoad(Engine.scenes.FirstOrDefault(s => s.index == index), index.ToString(), true); }

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return Engine.QueueLoad(Engine.scenes.FirstOrDefault(s => s.name == levelName), levelName, false, true) ?? new AsyncOperation();
		}

		public static void OpenURL(string url)
		{
			Host.openedUrls.Add(url);
			Console.WriteLine("[OpenURL] " + url);
		}

		public static void Quit()
		{
			Host.quitRequested = true;
			Console.WriteLine("[Quit]");
		}
	}

	public class AsyncOperation
	{
		internal bool done;
		internal int readyFrame = int.MaxValue;

		internal AsyncOperation() { }

		internal static AsyncOperation NextFrame() { return new AsyncOperation { readyFrame = Time.frameCount + 1 }; }

		public bool isDone { get { return done || Time.frameCount >= readyFrame; } }
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		readonly Object found;

		internal AssetBundleRequest(Object asset) { found = asset; readyFrame = Time.frameCount + 1; }

		public Object asset { get { return found; } }
	}

	public sealed class AssetBundle : Object
	{
		readonly string file;
		bool unloaded;

		internal AssetBundle(string file) { this.file = file; objectName = file; }

		IEnumerable<KeyValuePair<string, Object>> Entries
		{
			get
			{
				List<KeyValuePair<string, Object>> list;
				return !unloaded && Engine.bundleAssets.TryGetValue(file, out list) ? list : Enumerable.Empty<KeyValuePair<string, Object>>();
			}
		}

		public Object[] LoadAll() { return Entries.Select(e => e.Value).ToArray(); }

		// The named asset as that type (a prefab asked for as a Transform gives its transform).
		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			foreach (KeyValuePair<string, Object> e in Entries)
			{
				if (e.Key != name) continue;
				if (type.IsInstanceOfType(e.Value)) return new AssetBundleRequest(e.Value);
				GameObject g = e.Value as GameObject;
				if (g != null && typeof(Component).IsAssignableFrom(type) && g.GetComponent(type) != null) return new AssetBundleRequest(g.GetComponent(type));
			}
			return new AssetBundleRequest(null);
		}

		// Frees the bundle so its file can be loaded again; what was instantiated stays.
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloaded) return;
			unloaded = true;
			Engine.loadedBundles.Remove(file);
		}
	}

	// Only file:// URLs (there is no network): the file is read at once, so isDone is true from
	// the start; a missing file gives error. LoadFromCacheOrDownload opens a bundle file.
	public sealed class WWW : IDisposable
	{
		readonly string url, path;
		readonly byte[] data;
		readonly string failure;
		AssetBundle bundle;
		bool bundleOpened;

		public WWW(string url) : this(url, true) { }

		WWW(string url, bool read)
		{
			this.url = url;
			if (!url.StartsWith("file://")) { failure = "Couldn't resolve host '" + url + "' (no network in the stand-in)"; return; }
			path = url.Substring("file://".Length);
			if (!File.Exists(path)) { failure = "Couldn't open file " + path; return; }
			if (read) data = File.ReadAllBytes(path);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, false); }

		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string error { get { return failure; } }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public ThreadPriority threadPriority { get; set; }

		// The bundle of that file name; a bundle whose file is already loaded can't be loaded again.
		public AssetBundle assetBundle
		{
			get
			{
				if (bundleOpened || failure != null) return bundle;
				bundleOpened = true;
				string file = Path.GetFileName(path);
				if (Engine.loadedBundles.Contains(file))
					Debug.LogError("The asset bundle '" + url + "' can't be loaded because another asset bundle with the same files is already loaded.");
				else
				{
					Engine.loadedBundles.Add(file);
					bundle = new AssetBundle(file);
				}
				return bundle;
			}
		}

		public void Dispose() { }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache() { return true; }
	}

	public static class Resources
	{
		public static AsyncOperation UnloadUnusedAssets() { return AsyncOperation.NextFrame(); }
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, Android = 11 }

	public enum SystemLanguage { Basque, Catalan, English, Spanish, Unknown }

	public enum ThreadPriority { High = 4 }
}
