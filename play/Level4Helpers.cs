// Level 4: music triggers, map, debug and scene helpers.
using UnityEngine;

public static partial class Scenes
{
	static void Level4Helpers()
	{
	}
}
