// Level 4: traps and what skills and spells act on.
using UnityEngine;

public static partial class Scenes
{
	static void Level4Traps()
	{
	}
}
