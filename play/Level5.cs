// Level 5, "cave_scene" (bundle sc.so): the cave. What PlayerMain.OnLevelWasLoaded finds (the
// ground, the spawn point, a checkpoint, the loot and enemy parents, the music, the quests) and the
// way out to the overworld.
using UnityEngine;

public static partial class Scenes
{
	static void Level5()
	{
		GroundObject();
		Obj("Spawn Point").transform.position = new Vector3(0f, 1f, 0f);
		CheckpointObject(Obj("Checkpoints").transform, 1, new Vector3(0f, 1f, 30f));
		Obj("LootPool");
		Obj("EnemyPool");
		MusicManagerObject();
		QuestObject(Obj("Quests").transform, Quest.QuestName.FindCrystalStone, new Vector3(0f, 0f, 60f)).currentQuest.questSceneLevel = 5;
		Portal("Cave Exit", new Vector3(0f, 1f, -15f), (int)GameManager.Scenes.OverWorld, 0, new Vector3(0f, 1f, -10f), 0f);
	}
}
