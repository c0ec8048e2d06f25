// Stand-in for the MOGA controller plug-in for Unity (PowerA): MogaInput, MogaController,
// ControllerState and SupportedControllerVersion, mapped onto the Input stand-in: keys and named
// buttons ("joystick button 0" is KeyCode.JoystickButton0) are read from it, a key queued there
// going down for one frame and up the frame after; a registered stick axis reads its axis of that
// name (0 unless one is queued); touches pass through to Input. The controller reports connected
// only once the Android side has handed a MogaController to a MogaInput (GameManager's
// OnMOGAInit), and never as a MOGA Pro.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ControllerState
{
	public const int Connected = 1;
}

public static class SupportedControllerVersion
{
	public const int NotEstablished = 0;
	public const int Established = 1;
}

public class MogaController
{
	internal readonly AndroidJavaObject controller;

	public MogaController(AndroidJavaObject controller) { this.controller = controller; }
}

public class MogaInput : MonoBehaviour
{
	// Android's motion-event axis and key-event codes.
	public enum Axis { X = 0, Y = 1, Z = 11, RZ = 14 }

	public enum Key
	{
		DPAD_UP = 19, DPAD_DOWN = 20, DPAD_LEFT = 21, DPAD_RIGHT = 22, A = 96, B = 97, X = 99, Y = 100,
		L1 = 102, R1 = 103, L2 = 104, R2 = 105, THUMBL = 106, THUMBR = 107, START = 108, SELECT = 109
	}

	public enum State { NONE = 0, CONNECTION = 1 }

	public MogaController mController;

	// The controller's mapping as registered; without a controller nothing reads it.
	static readonly Dictionary<string, int> axes = new Dictionary<string, int>();
	static readonly Dictionary<string, int> buttons = new Dictionary<string, int>();
	static readonly Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();
	static readonly KeyCode[] allKeys = (KeyCode[])Enum.GetValues(typeof(KeyCode));
	static int seenFrame = -1;
	static HashSet<KeyCode> seenDown = new HashSet<KeyCode>(), downBefore = new HashSet<KeyCode>();

	public static void RegisterInputAxis(string name, int axis) { axes[name] = axis; }

	public static void RegisterInputButton(string name, int key) { buttons[name] = key; }

	public static void RegisterInputKey(KeyCode keyCode, int key) { keys[keyCode] = key; }

	public static int GetControllerState()
	{
		foreach (MogaInput m in Engine.All<MogaInput>())
			if (m.mController != null && m.mController.controller != null) return ControllerState.Connected;
		return 0;
	}

	public static int GetControllerSupportedVersion() { return SupportedControllerVersion.NotEstablished; }

	// A registered axis reads the Input stand-in's axis of that name.
	public static float GetAxis(string name) { return axes.ContainsKey(name) ? Input.Axis(name) : 0f; }

	public static bool GetKeyDown(KeyCode key) { Observe(); return Input.GetKeyDown(key); }

	public static bool GetKeyDown(string name) { KeyCode k; return Named(name, out k) && GetKeyDown(k); }

	// Up in the frame after the one it was down in.
	public static bool GetKeyUp(KeyCode key)
	{
		Observe();
		return downBefore.Contains(key) && !Input.GetKeyDown(key);
	}

	public static bool GetKeyUp(string name) { KeyCode k; return Named(name, out k) && GetKeyUp(k); }

	public static int touchCount { get { Observe(); return Input.touchCount; } }

	public static Touch GetTouch(int index) { return Input.GetTouch(index); }

	static bool Named(string name, out KeyCode key)
	{
		Observe();
		return Enum.TryParse(name.Replace(" ", ""), true, out key) && Enum.IsDefined(typeof(KeyCode), key);
	}

	// Notes the keys down in each frame the game polls, so the next frame knows which went up.
	static void Observe()
	{
		if (seenFrame == Time.frameCount) return;
		downBefore = seenFrame == Time.frameCount - 1 ? seenDown : new HashSet<KeyCode>();
		seenDown = new HashSet<KeyCode>();
		foreach (KeyCode k in allKeys) if (Input.GetKeyDown(k)) seenDown.Add(k);
		seenFrame = Time.frameCount;
	}
}
