// Level 8, "lastlevel" (bundle sl.so): the final level (LevelBasics), and the hall where the final
// trigger brings the boss: its master speaks, then the fight starts (NPCActions); the boss's death
// brings the final panel.
using UnityEngine;

public static partial class Scenes
{
	static void Level8()
	{
		QuestManager kill = QuestObject(LevelBasics(new Vector3(0f, 1f, 8f)), Quest.QuestName.KillFinalBoss, new Vector3(0f, 0f, 30f));
		kill.currentQuest.questSceneLevel = 8;
		kill.currentQuest.questGroup = Quest.QuestGroup.MainQuest;

		FinalTrigger hall = Sphere<FinalTrigger>("Final Trigger", null, new Vector3(0f, 0f, 20f), 4f);
		hall.explosionSFX = new AudioClip { name = "Final Explosion" };
		hall.enemyObject = FinalBossPrefab();
		hall.linkQuest = kill;
		hall.npcScript = Npc("The Master", null, new Vector3(0f, 1f, 28f), 9, false);
		NPCActions fight = hall.npcScript.gameObject.AddComponent<NPCActions>();
		fight.typeAction = NPCActions.TypeAction.activateBoss;
		fight.finalTrigger = hall;
		Conversation speech = Talk("NPN", 250);
		speech.npcActionsScriptWhenFinished = fight;
		hall.npcScript.GetComponent<NPCConversation>().conversation = new[] { speech };
	}

	// The boss FinalTrigger brings: no death clip (it vanishes and the end follows), "swing" its
	// attack.
	static Transform FinalBossPrefab()
	{
		EnemyAI boss = Enemy<GuardAI>("Final Boss", EnemyAI.EnemyType.FinalBoss, null, Vector3.zero, 40f, 6f);
		AnimationClip swing = new AnimationClip { name = "swing", length = 1.2f };
		boss.GetComponent<Animation>().AddClip(swing, "swing");
		boss.attackAnimation = new[] { swing };
		boss.attackTimeIni = new[] { 0.3f };
		boss.attackTimeEnd = new[] { 1f };
		boss.deathAnimation = new AnimationClip[0];
		boss.enemyLevel = 10;
		return boss.transform;
	}
}
