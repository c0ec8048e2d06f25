// Level 7, "temple_silence" (bundle st.so): the temple, in its plainest form: the way back to the
// dungeon and on to the final level (for characters of level 5 and up).
using UnityEngine;

public static partial class Scenes
{
	static void Level7()
	{
		LevelBasics(new Vector3(0f, 1f, 10f));
		Portal("Temple Exit", new Vector3(0f, 1f, -15f), (int)GameManager.Scenes.Dungeon, 0, new Vector3(0f, 1f, -10f), 0f);
		Portal("Final Portal", new Vector3(15f, 1f, 0f), (int)GameManager.Scenes.FinalBoss, 5, new Vector3(10f, 1f, 0f), 270f);
	}
}
