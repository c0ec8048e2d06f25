// Level 6, "Scene1" (bundle sd.so): the dungeon, in its plainest form: the way back to the cave and
// on to the temple (for characters of level 4 and up).
using UnityEngine;

public static partial class Scenes
{
	static void Level6()
	{
		LevelBasics(new Vector3(0f, 1f, 10f));
		Portal("Dungeon Exit", new Vector3(0f, 1f, -15f), (int)GameManager.Scenes.Cave, 0, new Vector3(0f, 1f, -10f), 0f);
		Portal("Temple Portal", new Vector3(15f, 1f, 0f), (int)GameManager.Scenes.Temple, 4, new Vector3(10f, 1f, 0f), 270f);
	}
}
