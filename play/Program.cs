// The start: loads scene 0 as the phone does and runs frames, reading typed commands from standard
// input in place of the touch screen and the display:
//   tap <object>            a touch on the EZ GUI control of that object (name or a/b path)
//   type <object> <text>    text typed into that text field
//   key <KeyCode>           a key pressed (Escape is the phone's back key)
//   touch <x> <y>           a touch on the screen at that pixel
//   wait <seconds>          lets the game run
//   show                    what is on screen
//   quit                    stops the game
// It exits at the end of input or when the game quits.
using System;
using System.IO;
using System.Linq;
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
			float x, y;
			if (words.Length < 3 || !float.TryParse(words[1], out x) || !float.TryParse(words[2], out y)) { Console.WriteLine("(touch <x> <y>)"); break; }
			Input.QueueTouch(0, new Vector2(x, y), TouchPhase.Began);
			Host.Step();
			Input.QueueTouch(0, new Vector2(x, y), TouchPhase.Ended);
			break;
		case "wait":
			float seconds;
			if (words.Length > 1 && float.TryParse(words[1], out seconds)) Host.Run(seconds);
			break;
		case "show":
			Show();
			return true;
		case "quit":
			return false;
		default:
			Console.WriteLine("(commands: tap, type, key, touch, wait, show, quit)");
			return true;
		}
		Host.Run(afterCommand);
		return !Host.quitRequested;
	}

	static EZControl Control(string name)
	{
		GameObject g = name.Length > 0 ? GameObject.Find(name) : null;
		EZControl control = g != null ? g.GetComponent<EZControl>() : null;
		if (control == null) Console.WriteLine("(no control named " + name + ")");
		return control;
	}

	// The display: the level, and every control on screen with its text.
	static void Show()
	{
		Console.WriteLine("-- level " + Application.loadedLevel + " --");
		foreach (EZControl c in Host.All<EZControl>().Where(c => c.OnScreen))
		{
			UIButton owner = c.transform.parent != null ? c.transform.parent.GetComponent<UIButton>() : null;
			if (owner != null && owner.spriteText == c) continue;
			string text = c is SpriteText ? ((SpriteText)c).Text : c is UIButton ? ((UIButton)c).Text : c is UITextField ? ((UITextField)c).Text : "";
			Console.WriteLine("  " + c.name + (text.Length > 0 ? ": " + text : ""));
		}
	}
}
