// The start: loads scene 0 as the phone does and runs frames, reading typed commands from standard
// input in place of the touch screen and the display:
//   tap <object>            a touch on the EZ GUI control of that object (name or a/b path)
//   type <object> <text>    text typed into that text field
//   key <KeyCode>           a key pressed (Escape is the phone's back key)
//   touch <x> <y>           a touch on the screen at that pixel
//   touch <x> <y> <x2> <y2> <seconds>  a finger put down at x,y, moved to x2,y2, held there that
//                           long and lifted (the joystick: down at 250 150, held at 295 150 walks east)
//   drag <button> to <object>  that button dragged onto that object and let go
//   slide <slider> <value>  that slider moved to value (0 to 1)
//   wait <seconds>          lets the game run
//   show                    what is on screen
//   where [<range>]         the player, and the colliders within range of him (default 12)
//   moga                    a MOGA controller pairs with the phone
//   axis <name> <value> <seconds>  that controller axis (e.g. Joystick X) held at value that long
//   pause, resume           the home button pressed, the game brought back
//   quit                    stops the game
// It exits at the end of input or when the game quits.
using System;
using System.IO;
using System.Linq;
using com.melvofen.rogue;
using UnityEngine;

public static class Program
{
	// Frames run after each command, so its effect shows.
	const float afterCommand = 0.2f;

	public static int Main()
	{
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("EXPANSION_PATH")))
			Environment.SetEnvironmentVariable("EXPANSION_PATH", Path.Combine(AppContext.BaseDirectory, "obb"));
		Scenes.Start();
		Host.Run(1f);
		Show();
		string line;
		while (!Host.quitRequested && (line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0) continue;
			if (!Command(line.Trim())) break;
		}
		return 0;
	}

	// Runs one command; false to stop.
	static bool Command(string line)
	{
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (words[0])
		{
		case "tap":
			EZControl control = Control(line.Substring(3).Trim());
			if (control != null && !control.Tap()) Console.WriteLine("(" + control.name + " can't be touched now)");
			break;
		case "type":
			// The longest run of leading words that names an object is the field; the rest is typed.
			string[] parts = line.Substring(4).Trim().Split(' ');
			int n = parts.Length;
			while (n > 1 && GameObject.Find(string.Join(" ", parts, 0, n)) == null) n--;
			UITextField field = Control(string.Join(" ", parts, 0, n)) as UITextField;
			if (field != null) field.Type(string.Join(" ", parts, n, parts.Length - n));
			break;
		case "key":
			KeyCode key;
			if (words.Length > 1 && Enum.TryParse(words[1], true, out key)) Input.QueueKey(key);
			else Console.WriteLine("(no such key)");
			break;
		case "touch":
			float[] p = words.Skip(1).Select(Number).ToArray();
			if (p.Length != 2 && p.Length != 5 || p.Any(float.IsNaN)) { Console.WriteLine("(touch <x> <y> [<x2> <y2> <seconds>])"); break; }
			Input.QueueTouch(0, new Vector2(p[0], p[1]), TouchPhase.Began);
			Host.Step();
			Vector2 at = p.Length > 2 ? new Vector2(p[2], p[3]) : new Vector2(p[0], p[1]);
			for (float t = 0f; p.Length > 2 && t < p[4]; t += Host.stepSeconds)
			{
				Input.QueueTouch(0, at, TouchPhase.Moved);
				Host.Step();
			}
			Input.QueueTouch(0, at, TouchPhase.Ended);
			break;
		case "drag":
			int to = line.IndexOf(" to ");
			if (to < 0) { Console.WriteLine("(drag <button> to <object>)"); break; }
			UIButton dragged = Control(line.Substring(4, to - 4).Trim()) as UIButton;
			GameObject target = GameObject.Find(line.Substring(to + 4).Trim());
			if (target == null) Console.WriteLine("(no object named " + line.Substring(to + 4).Trim() + ")");
			else if (dragged != null) Console.WriteLine(dragged.DragTo(target) ? "(drag done)" : "(drag refused)");
			break;
		case "slide":
			float value = Number(words.Last());
			UISlider slider = words.Length > 2 && !float.IsNaN(value) ? Control(string.Join(" ", words, 1, words.Length - 2)) as UISlider : null;
			if (slider != null) Console.WriteLine(slider.Slide(value) ? "(slide done)" : "(slide refused)");
			else Console.WriteLine("(slide <slider> <value>)");
			break;
		case "moga":
			RogueMain.ConnectMOGA();
			break;
		case "axis":
			// A name of two words (Joystick X) is read whole.
			float held = Number(words.Last()), axis = words.Length > 3 ? Number(words[words.Length - 2]) : float.NaN;
			if (float.IsNaN(held + axis)) { Console.WriteLine("(axis <name> <value> <seconds>)"); break; }
			for (float t = 0f; t < held; t += Host.stepSeconds)
			{
				Input.QueueAxis(string.Join(" ", words, 1, words.Length - 3), axis);
				Host.Step();
			}
			break;
		case "pause":
		case "resume":
			Host.PauseApplication(words[0] == "pause");
			break;
		case "wait":
			float seconds;
			if (words.Length > 1 && float.TryParse(words[1], out seconds)) Host.Run(seconds);
			break;
		case "show":
			Show();
			return true;
		case "where":
			Where(words.Length > 1 ? Number(words[1]) : 12f);
			return true;
		case "quit":
			return false;
		default:
			Console.WriteLine("(commands: tap, type, key, touch, drag, slide, wait, show, where, moga, axis, pause, resume, quit)");
			return true;
		}
		Host.Run(afterCommand);
		return !Host.quitRequested;
	}

	// A typed number, or NaN.
	static float Number(string word)
	{
		float v;
		return float.TryParse(word, out v) ? v : float.NaN;
	}

	static EZControl Control(string name)
	{
		GameObject g = name.Length > 0 ? GameObject.Find(name) : null;
		EZControl control = g != null ? g.GetComponent<EZControl>() : null;
		if (control == null) Console.WriteLine("(no control named " + name + ")");
		return control;
	}

	// The display: the level, every control on screen with its text or value, the ad banner, the
	// cameras other than the HUD's, and what is heard.
	static void Show()
	{
		Console.WriteLine("-- level " + Application.loadedLevel + " --");
		foreach (EZControl c in Host.All<EZControl>().Where(c => c.OnScreen))
		{
			UIButton owner = c.transform.parent != null ? c.transform.parent.GetComponent<UIButton>() : null;
			if (owner != null && owner.spriteText == c) continue;
			string text = c is SpriteText ? ((SpriteText)c).Text : c is UIButton ? ((UIButton)c).Text : c is UITextField ? ((UITextField)c).Text
				: c is UIProgressBar ? ((UIProgressBar)c).Value.ToString("0.00") : c is UISlider ? ((UISlider)c).Value.ToString("0.00") : "";
			Console.WriteLine("  " + c.name + (text.Length > 0 ? ": " + text : ""));
		}
		if (RogueMain.adShown) Console.WriteLine("  ad banner shown");
		foreach (Camera cam in Host.All<Camera>().Where(cam => cam.enabled && cam.name != "CameraUI"))
			Console.WriteLine("  camera " + cam.name + " at " + cam.transform.position);
		foreach (AudioSource a in Host.All<AudioSource>().Where(a => a.isPlaying))
			Console.WriteLine("  playing " + a.name + ": " + a.clip.name + " volume " + a.volume.ToString("0.00"));
	}

	// The world around the player: where he is, and each enabled collider within range that is not
	// his own.
	static void Where(float range)
	{
		Transform p = GameManager.playerTransform;
		if (p == null) { Console.WriteLine("(no player)"); return; }
		Character ch = Character.GetInstance();
		Console.WriteLine("player at {0:0.0} {1:0.0} {2:0.0} yaw {3:0} health {4}/{5} level {6} xp {7}",
			p.position.x, p.position.y, p.position.z, p.eulerAngles.y, ch.health, ch.maxHealth, ch.level, ch.experience);
		foreach (Collider c in Host.All<Collider>().Where(c => c.enabled))
		{
			bool own = false;
			for (Transform t = c.transform; t != null; t = t.parent) own |= t == p;
			Vector3 at = c.transform.position;
			float d = Vector3.Distance(at, p.position);
			if (own || d > range) continue;
			Console.WriteLine("  " + c.name + (c.transform.parent != null ? " (in " + c.transform.parent.name + ")" : "")
				+ string.Format(" at {0:0.0} {1:0.0} d={2:0.0}", at.x, at.z, d) + (c.isTrigger ? " trigger" : ""));
		}
	}
}
