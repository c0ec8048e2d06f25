// Level 5, "cave_scene" (bundle sc.so): the cave, with its way out to the overworld and on to the
// dungeon (for characters of level 3 and up).
using UnityEngine;

public static partial class Scenes
{
	static void Level5()
	{
		QuestObject(LevelBasics(new Vector3(0f, 1f, 30f)), Quest.QuestName.FindCrystalStone, new Vector3(0f, 0f, 60f)).currentQuest.questSceneLevel = 5;
		Portal("Cave Exit", new Vector3(0f, 1f, -15f), (int)GameManager.Scenes.OverWorld, 0, new Vector3(0f, 1f, -10f), 0f);
		Portal("Dungeon Portal", new Vector3(15f, 1f, 0f), (int)GameManager.Scenes.Dungeon, 3, new Vector3(10f, 1f, 0f), 270f);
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
