// Level 4: loot bags, chests and what the store needs.
using UnityEngine;

public static partial class Scenes
{
	static void Level4Loot()
	{
	}
}
