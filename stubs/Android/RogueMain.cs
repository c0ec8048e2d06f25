// Stand-in for the game's Android activity, the Java class com.melvofen.rogue.RogueMain, reached
// through AndroidJavaClass. It answers as the phone would, with the callbacks going through
// UnityPlayer.UnitySendMessage (delivered on the next frame): the versions come from settings
// (env ANDROID_VERSION_CODE, ANDROID_SDK_RELEASE), the expansion files are looked up in
// Host.expansionPath under Google's names (main.<version>.<package>.obb), a mount answers with that
// folder, r3 is the device id (env ANDROID_DEVICE_ID), billing is unavailable, there is no
// download server, and no MOGA controller until a test pairs one. What was asked for is kept in
// the stand-in-only statics below for the tests.
using System.Collections.Generic;
using System.IO;
using com.unity3d.player;
using UnityEngine;

namespace com.melvofen.rogue
{
	public class RogueMain
	{
		const string package = "com.melvofen.rogue";
		// Google Play billing's response code for "billing unavailable".
		const int billingUnavailable = 3;

		// The activity (GetStatic "ctx", and UnityPlayer.currentActivity).
		public static readonly RogueMain ctx = new RogueMain();
		// The paired MOGA controller's Java object; none here.
		public static object MOGAController;

		// Stand-in only: the expansion files the game expects (file names, null until
		// populateXAPKFile; no patch file when its version is 0), whether a download was asked for,
		// whether an ad is showing, and the products a test marked as owned.
		public static string mainFile, patchFile;
		public static bool downloadRequested, adShown;
		static readonly List<string> owned = new List<string>();

		// Stand-in only: a test marks a product as bought on this account (b2 reports it).
		public static void MarkOwned(string productId) { owned.Add(productId); }

		// Stand-in only: a MOGA controller pairs with the phone; the activity hands GameManager its
		// Java object and reports it connected, as the MOGA service's listener does.
		public static void ConnectMOGA()
		{
			MOGAController = new object();
			UnityPlayer.UnitySendMessage("GameManager", "OnMOGAInit", "");
			UnityPlayer.UnitySendMessage("GameManager", "OnMOGAStateEvent", "1");
		}

		// Stand-in only: forgets everything above, for a fresh test.
		public static void Reset()
		{
			MOGAController = null;
			mainFile = patchFile = null;
			downloadRequested = adShown = false;
			owned.Clear();
		}

		public static void getAndroidVersions()
		{
			UnityPlayer.UnitySendMessage("GameManager", "OnAndroidBundleVersionCode", Host.Setting("ANDROID_VERSION_CODE", "20"));
			UnityPlayer.UnitySendMessage("GameManager", "OnAndroidSDKRelease", Host.Setting("ANDROID_SDK_RELEASE", "4.2.2"));
			UnityPlayer.UnitySendMessage("Preload", "afterReceiveAndroidVersions", "");
		}

		public static void populateXAPKFile(int mainVersion, long mainSize, int patchVersion, long patchSize)
		{
			mainFile = "main." + mainVersion + "." + package + ".obb";
			patchFile = patchVersion > 0 ? "patch." + patchVersion + "." + package + ".obb" : null;
		}

		public static bool expansionFilesDelivered()
		{
			return Delivered(mainFile) && (patchFile == null || Delivered(patchFile));
		}

		static bool Delivered(string file) { return file != null && File.Exists(Path.Combine(Host.expansionPath, file)); }

		// Mounting answers OnObbMainMounted / OnObbPatchMounted with the expansion folder to the
		// object running Loading; it is refused (false) when that file is not there.
		public static bool startMountObb(bool isMain)
		{
			if (!Delivered(isMain ? mainFile : patchFile)) return false;
			UnityPlayer.UnitySendMessage("Loading", isMain ? "OnObbMainMounted" : "OnObbPatchMounted", Host.expansionPath);
			return true;
		}

		// Removes main expansion files of older versions than the expected one.
		public void deleteOldOBB()
		{
			int current;
			if (mainFile == null || !int.TryParse(mainFile.Split('.')[1], out current) || !Directory.Exists(Host.expansionPath)) return;
			foreach (string path in Directory.GetFiles(Host.expansionPath, "main.*." + package + ".obb"))
			{
				int version;
				if (int.TryParse(Path.GetFileName(path).Split('.')[1], out version) && version < current) File.Delete(path);
			}
		}

		// There is no download server; the request is only kept.
		public void startDownloadOBB()
		{
			downloadRequested = true;
			Debug.Log("Expansion file download requested (no server here)");
		}

		public static string r3() { return Host.Setting("ANDROID_DEVICE_ID", "stand-in-device"); }

		// Buying: billing is unavailable, answered through PauseMenu's herr.
		public static void b1(string productId)
		{
			UnityPlayer.UnitySendMessage("PauseMenu", "herr", billingUnavailable.ToString());
		}

		// Restoring purchases: gotra(id) to GameManager for each product owned.
		public static void b2()
		{
			foreach (string id in owned) UnityPlayer.UnitySendMessage("GameManager", "gotra", id);
		}

		// Showing and hiding the ad banner (with or without the activity passed along).
		public static void s1() { adShown = true; }

		public static void s1(object activity) { adShown = true; }

		public static void h1() { adShown = false; }

		public static void h1(object activity) { adShown = false; }
	}
}
