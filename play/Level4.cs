// Level 4, "newScene2" (bundle sw.so): the overworld.
using UnityEngine;

public static partial class Scenes
{
	static void Level4()
	{
	}
}
