// Level 8, "lastlevel" (bundle sl.so): the final level.
using UnityEngine;

public static partial class Scenes
{
	static void Level8()
	{
	}
}
