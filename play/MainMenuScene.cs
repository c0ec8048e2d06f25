// Scene 1: the main menu.
using UnityEngine;

public static partial class Scenes
{
	static void MainMenu()
	{
	}
}
