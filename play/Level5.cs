// Level 5, "cave_scene" (bundle sc.so): the cave.
using UnityEngine;

public static partial class Scenes
{
	static void Level5()
	{
	}
}
