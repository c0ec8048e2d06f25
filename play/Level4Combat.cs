// Level 4: enemies, spawners and what fighting needs.
using UnityEngine;

public static partial class Scenes
{
	static void Level4Combat()
	{
	}
}
