// Level 4, "newScene2" (bundle sw.so): the overworld.
using UnityEngine;

public static partial class Scenes
{
	// What PlayerMain.OnLevelWasLoaded finds on the overworld: the ground the player stands on,
	// the spawn point, the checkpoints, the loot and enemy parents, the music, the quests and the
	// intro that a new game plays.
	static void Level4()
	{
		GroundObject();

		// The player's CharacterController is centred on the player, 1 unit above its feet.
		Transform spawn = Obj("Spawn Point").transform;
		spawn.position = new Vector3(0f, 1f, 0f);
		spawn.rotation = Quaternion.Euler(0f, 90f, 0f);

		Transform checkpoints = Obj("Checkpoints").transform;
		CheckpointObject(checkpoints, 1, new Vector3(40f, 1f, 0f));
		CheckpointObject(checkpoints, 2, new Vector3(120f, 1f, 60f));

		Obj("LootPool");
		Obj("EnemyPool");

		MusicManagerObject();

		QuestManager quest1 = QuestObject(Obj("Quests").transform, Quest.QuestName.InitialQuest, new Vector3(60f, 0f, 30f));
		quest1.currentQuest.questGroup = Quest.QuestGroup.MainQuest;
		quest1.currentQuest.cantBeDeleted = true;
		quest1.currentQuest.questReward = ItemManager.ItemName.Experience;
		quest1.currentQuest.questRewardValue = 50;

		IntroNPC();
		Level4Travel();
		Level4Combat();
		Level4Loot();
		Level4Traps();
		Level4Quests();
		Level4Helpers();
	}

	// The ground the player stands on (layer 23), its top at height 0.
	static void GroundObject()
	{
		GameObject ground = Obj("Ground");
		ground.layer = 23;
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(2000f, 1f, 2000f);
	}

	static void CheckpointObject(Transform parent, int id, Vector3 position)
	{
		GameObject c = Obj("Checkpoint " + id, parent);
		c.transform.position = position;
		c.AddComponent<Checkpoint>();
		SphereCollider sphere = c.GetComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 3f;
	}

	// Seven music sources in TypeMusic order (Background first), and the game-over one.
	static void MusicManagerObject()
	{
		GameObject music = Obj("MusicManager");
		MusicManager manager = music.AddComponent<MusicManager>();
		string[] names = { "Background", "Graveyard", "Town", "Bandits Camp", "Matriarchs", "Prophecy", "Hero Rises" };
		manager.musicSource = new AudioSource[names.Length];
		for (int i = 0; i < names.Length; i++) manager.musicSource[i] = MusicSource("Music " + names[i], music.transform);
		manager.gameoverSource = MusicSource("Music Game Over", music.transform);
		manager.startingMusic = MusicManager.TypeMusic.None;
	}

	static AudioSource MusicSource(string name, Transform parent)
	{
		AudioSource source = Add<AudioSource>(name, parent);
		source.clip = new AudioClip { name = name };
		return source;
	}

	// "Quest <number>" holding the quest, with its target area "Collider" and the point the map
	// path leads to (made before the QuestManager, whose Awake reads them).
	static QuestManager QuestObject(Transform parent, Quest.QuestName name, Vector3 area)
	{
		GameObject quest = Obj("Quest " + (int)name, parent);
		Transform collider = Obj("Collider", quest.transform).transform;
		collider.position = area;
		SphereCollider sphere = collider.gameObject.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 5f;
		Obj("Map destination offset", collider).transform.position = area + new Vector3(0f, 0f, -5f);
		QuestManager manager = quest.AddComponent<QuestManager>();
		manager.activators = new GameObject[0];
		manager.otherActivatorsAlwaysEnabled = new GameObject[0];
		manager.otherActivatorsAlwaysDisabled = new GameObject[0];
		manager.gameObjectInitDeactivated = new GameObject[0];
		manager.trapsInitDeactivated = new TrapInfo[0];
		manager.currentQuest = new Quest { questName = name, questSceneLevel = 4, questNPCSceneLevel = 4, targetQuest = manager };
		return manager;
	}

	// The intro: the player's own lines (no quest offered at the end), played by startIntro.
	static void IntroNPC()
	{
		GameObject npc = Obj("NPC Intro");
		npc.transform.position = new Vector3(0f, 1f, 15f);
		AnimationClip idle = new AnimationClip { name = "idle", length = 2f };
		npc.AddComponent<Animation>().AddClip(idle, "idle");
		NPCScript script = npc.AddComponent<NPCScript>();
		npc.GetComponent<Rigidbody>().isKinematic = true;
		script.canTalk = false;
		script.idleAnim = idle;
		script.npcInfo = new NPC { name = "Intro", avatar = new Texture2D(64, 64, TextureFormat.RGB24, false) };
		script.rndVoice = new AudioClip[0];
		NPCConversation talk = npc.AddComponent<NPCConversation>();
		talk.conversation = new Conversation[] {
			new Conversation {
				questId = new Quest(),
				orderTalking = new[] { Conversation.OrderTalking.Player, Conversation.OrderTalking.Player },
				conversationId = new[] { 0, 1 }
			}
		};
	}
}
