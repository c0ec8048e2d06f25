// Level 4: the portal to the cave (travel between areas).
using UnityEngine;

public static partial class Scenes
{
	static void Level4Travel()
	{
	}
}
