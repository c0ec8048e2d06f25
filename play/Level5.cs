// Levels 5 to 7 in their plainest form, each with its way back and a portal on (Passage): the cave,
// "cave_scene" (bundle sc.so), back to the overworld and on to the dungeon for characters of level 3
// and up; the dungeon, "Scene1" (bundle sd.so), on to the temple from level 4; the temple,
// "temple_silence" (bundle st.so), on to the final level from level 5.
using UnityEngine;

public static partial class Scenes
{
	static void Level5()
	{
		Transform quests = Passage("Cave Exit", GameManager.Scenes.OverWorld, "Dungeon Portal", GameManager.Scenes.Dungeon, 3);
		QuestObject(quests, Quest.QuestName.FindCrystalStone, new Vector3(0f, 0f, 60f)).currentQuest.questSceneLevel = 5;
	}

	static void Level6() { Passage("Dungeon Exit", GameManager.Scenes.Cave, "Temple Portal", GameManager.Scenes.Temple, 4); }

	static void Level7() { Passage("Temple Exit", GameManager.Scenes.Dungeon, "Final Portal", GameManager.Scenes.FinalBoss, 5); }

	// The level's basics, the way back south of the spawn point and the portal on east of it (each
	// with its return point in front of it); returns the quests' parent.
	static Transform Passage(string exit, GameManager.Scenes back, string portal, GameManager.Scenes next, int levelRequired)
	{
		Transform quests = LevelBasics(new Vector3(0f, 1f, 30f));
		Portal(exit, new Vector3(0f, 1f, -15f), (int)back, 0, new Vector3(0f, 1f, -10f), 0f);
		Portal(portal, new Vector3(15f, 1f, 0f), (int)next, levelRequired, new Vector3(10f, 1f, 0f), 270f);
		return quests;
	}

	// What PlayerMain.OnLevelWasLoaded finds on a level: the ground, the spawn point, a checkpoint,
	// the loot and enemy parents, the music and the quests' parent (returned).
	static Transform LevelBasics(Vector3 checkpoint)
	{
		GroundObject();
		Obj("Spawn Point").transform.position = new Vector3(0f, 1f, 0f);
		CheckpointObject(Obj("Checkpoints").transform, 1, checkpoint);
		Obj("LootPool");
		Obj("EnemyPool");
		MusicManagerObject();
		return Obj("Quests").transform;
	}
}
