// Level 4: characters, conversations and quest objects, north-west of the spawn point (x < 0, z > 0).
// - Kergan offers his ring (two rings to pick up and a letter to read; Eryn shows up meanwhile),
//   then the undead hunt (kills counted by the quest), then thanks the player.
// - The Assistant sends the player to a house; that quest leads to the next (the corpse), which
//   wakes her again while it runs and ends with the player's thoughts.
// - Tormus asks the player to pay his creditor, who asks for the gold (a prompt).
// - Old Georges walks to the well after his talk and talks again there.
// - The Bandit Chief's talk ends in a fight with his man.
// - A shrine to pray at, food to eat, a gallows to look at, and the graveyard that closes behind
//   the player, gives its quest and opens again.
// The talk spheres of characters (their bodies are rigid) sit above the ground; texts are "Talk N".
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void Level4Quests()
	{
		Transform quests = GameObject.Find("Quests").transform;
		// Everything is made switched off and woken at the end, as a scene wakes its objects with
		// their inspector values set.
		GameObject places = Obj("Characters");
		places.SetActive(false);
		Transform at = places.transform;

		// ---- Kergan: the ring, then the undead ----

		QuestManager ring = SideQuest(quests, Quest.QuestName.KerganRing, Quest.QuestGroup.KerganRing, new Vector3(-30f, 0f, 20f), 3, ItemManager.ItemName.Gold, 120);
		QuestManager undead = SideQuest(quests, Quest.QuestName.Undeads, Quest.QuestGroup.Undeads, new Vector3(-40f, 0f, 5f), 3, ItemManager.ItemName.Experience, 90);
		NPCScript kergan = Npc("Kergan", at, new Vector3(-20f, 1f, 20f), 1);
		ring.currentQuest.linkedNPC = undead.currentQuest.linkedNPC = kergan;
		kergan.GetComponent<NPCConversation>().conversation = new[] { Talk("NPN", 10, Offer(ring)), Talk("N", 13, Offer(undead)), Talk("NP", 14) };
		ReadTrigger letter = Add<ReadTrigger>("Kergan Letter", at);
		letter.transform.position = new Vector3(-40f, 1f, 20f);
		letter.GetComponent<SphereCollider>().isTrigger = true;
		letter.GetComponent<SphereCollider>().radius = 1.5f;
		letter.translationId = 120;
		letter.linkedQuest = ring;
		letter.gameObject.SetActive(false);
		ring.activators = new[] {
			Thing("Ring QuestObject 1", at, new Vector3(-30f, 1f, 28f), ring).gameObject,
			Thing("Ring QuestObject 2", at, new Vector3(-30f, 1f, 12f), ring).gameObject,
			letter.gameObject, Eryn(at) };

		// ---- The Assistant: the house, then the corpse ----

		QuestManager house = SideQuest(quests, Quest.QuestName.TheAssistantGoHouse, Quest.QuestGroup.TheAssistant, new Vector3(-35f, 0f, 50f), 1, ItemManager.ItemName.Experience, 60);
		QuestManager corpse = SideQuest(quests, Quest.QuestName.TheAssistantCorpse, Quest.QuestGroup.TheAssistant, new Vector3(-45f, 0f, 62f), 1, ItemManager.ItemName.Gold, 80);
		house.transform.Find("Collider").gameObject.AddComponent<TriggerAreaQuest>();
		NPCScript assistant = Npc("The Assistant", at, new Vector3(-20f, 1f, 45f), 2);
		house.currentQuest.linkedNPC = corpse.currentQuest.linkedNPC = assistant;
		house.currentQuest.nextQuest = corpse;
		assistant.GetComponent<NPCConversation>().conversation = new[] { Talk("NP", 20, Offer(house)), Talk("N", 22) };
		corpse.currentQuest.conversationWhenCompleted = Thoughts("Assistant Thoughts", at, Vector3.zero, "PP", 23);
		AdvanceNPCConversation waits = Add<AdvanceNPCConversation>("Assistant Waits", at);
		waits.npcScript = assistant;
		waits.gameObject.SetActive(false);
		house.activators = new[] { Thing("House QuestObject 1", at, new Vector3(-35f, 1f, 55f), house).gameObject };
		corpse.activators = new[] { Thing("Corpse QuestObject 1", at, new Vector3(-45f, 1f, 55f), corpse).gameObject, waits.gameObject };

		// ---- Tormus and his creditor, who asks for 100 gold ----

		QuestManager debt = SideQuest(quests, Quest.QuestName.TormusGold, Quest.QuestGroup.Tormus, new Vector3(-35f, 0f, 82f), 1, ItemManager.ItemName.Experience, 40);
		NPCScript tormus = Npc("Tormus", at, new Vector3(-20f, 1f, 70f), 3);
		debt.currentQuest.linkedNPC = tormus;
		tormus.GetComponent<NPCConversation>().conversation = new[] { Talk("NP", 30, Offer(debt)) };
		// The creditor's own sphere shows the prompt (so its body floats clear of the ground).
		NPCScript creditor = Npc("Tormus Creditor", at, new Vector3(-35f, 2.2f, 70f), 4, false);
		creditor.canTalk = false;
		Quest paid = Offer(debt);
		paid.linkedNPC = creditor;
		creditor.GetComponent<NPCConversation>().conversation = new[] { Talk("P", 32, paid), Talk("P", 33) };
		SphereCollider reach = creditor.gameObject.AddComponent<SphereCollider>();
		reach.isTrigger = true;
		reach.radius = 2f;
		NPCPrompt prompt = creditor.gameObject.AddComponent<NPCPrompt>();
		prompt.promptAction = NPCPrompt.PromptActions.requestGold;
		prompt.promptQuantity = 100;
		prompt.translationPromptUnable = 121;

		// ---- Old Georges walks to the well after his talk ----

		NPCScript georges = Npc("Old Georges", at, new Vector3(-20f, 1f, 95f), 5);
		AnimationClip run = new AnimationClip { name = "run", length = 1f };
		georges.animation.AddClip(run, "run");
		georges.gameObject.AddComponent<NavMeshAgent>().speed = 4f;
		NPCActions walk = georges.gameObject.AddComponent<NPCActions>();
		walk.typeAction = NPCActions.TypeAction.runToPoint;
		walk.idleAnimation = georges.idleAnim;
		walk.runAnimation = run;
		walk.destinationPoint = Obj("Georges Destination", at).transform;
		walk.destinationPoint.position = new Vector3(-20f, 1f, 110f);
		Conversation leave = Talk("NP", 40);
		leave.npcActionsScriptWhenFinished = walk;
		leave.disableConversationWhenFinished = true;
		georges.GetComponent<NPCConversation>().conversation = new[] { leave, Talk("N", 42) };

		// ---- the bandit chief's talk ends in a fight with his man (NPCActions through FinalTrigger,
		// whose own sphere is off: only the talk starts this fight) ----

		NPCScript chief = Npc("Bandit Chief", at, new Vector3(-20f, 1f, 125f), 6);
		FinalTrigger ambush = Add<FinalTrigger>("Bandit Ambush", at);
		ambush.transform.position = new Vector3(-25f, 1f, 130f);
		ambush.GetComponent<SphereCollider>().enabled = false;
		ambush.enemyObject = Enemy<GuardAI>("Bandit", EnemyAI.EnemyType.Guard, null, Vector3.zero, 40f, 5f).transform;
		ambush.npcScript = chief;
		NPCActions fight = chief.gameObject.AddComponent<NPCActions>();
		fight.typeAction = NPCActions.TypeAction.activateBoss;
		fight.finalTrigger = ambush;
		fight.idleAnimation = chief.idleAnim;
		Conversation threat = Talk("NPN", 44);
		threat.npcActionsScriptWhenFinished = fight;
		threat.disableConversationWhenFinished = true;
		chief.GetComponent<NPCConversation>().conversation = new[] { threat };

		// ---- a shrine, food and the gallows ----

		TimedAction<PrayTrigger>("Shrine", at, new Vector3(-60f, 1f, 20f), Trap.TypeTrap.pray, 0);
		TimedAction<EatTrigger>("Eat Trigger 1", at, new Vector3(-60f, 1f, 35f), Trap.TypeTrap.eat, 1);
		NPCConversation gallowsThoughts = Thoughts("Gallows", at, new Vector3(-60f, 1f, 50f), "PP", 50);
		SphereCollider gallows = gallowsThoughts.gameObject.AddComponent<SphereCollider>();
		gallows.isTrigger = true;
		gallows.radius = 2f;
		gallowsThoughts.gameObject.AddComponent<GenericAction>().typeAction = PlayerMain.TypeAction.Hang;

		// ---- the graveyard ----

		Graveyard(quests, at);

		places.SetActive(true);
	}

	// The graveyard: entering closes its door behind the player, who thinks aloud and gets its
	// quest (two graves to visit); the exit opens the door again. "Graveyard Doors Opened" shows
	// both doors open once the quest is done (switched on when a save is loaded).
	static void Graveyard(Transform quests, Transform at)
	{
		Transform yard = Obj("Graveyard", at).transform;
		QuestManager quest = SideQuest(quests, Quest.QuestName.Graveyard, Quest.QuestGroup.Graveyard, new Vector3(-80f, 0f, 36f), 2, ItemManager.ItemName.Experience, 100);
		Animation south = Door("Graveyard Door South", yard, new Vector3(-80f, 1f, 24f), "close_south_A", "open_south_A");
		Animation north = Door("Graveyard Door North", yard, new Vector3(-80f, 1f, 48f), "open_north");
		BoxCollider wall = Add<BoxCollider>("Graveyard Wall", yard);
		wall.transform.position = new Vector3(-80f, 1f, 24f);
		wall.size = new Vector3(6f, 2f, 1f);
		wall.enabled = false;

		TriggerQuestGraveyard entry = Add<TriggerQuestGraveyard>("Graveyard Trigger", yard);
		entry.transform.position = new Vector3(-80f, 1f, 28f);
		SphereCollider sphere = entry.gameObject.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 2f;
		entry.closeDoorAnim = south;
		entry.closeDoorSFX = new AudioClip { name = "Graveyard Door Close" };
		entry.conversation = Thoughts("Graveyard Thoughts", yard, Vector3.zero, "PP", 60);
		entry.questManager = quest;
		entry.invisibleWall = wall;

		SphereCollider exit = Add<SphereCollider>("Graveyard Exit", yard);
		exit.transform.position = new Vector3(-80f, 1f, 44f);
		exit.isTrigger = true;
		exit.radius = 1.5f;
		exit.gameObject.AddComponent<TriggerOpenGraveyard>();

		GraveyardDoorOpened opened = Add<GraveyardDoorOpened>("Graveyard Doors Opened", yard);
		opened.graveyardDoorNorth = north;
		opened.graveyardDoorSouth = south;
		opened.gameObject.SetActive(false);

		// The graves wait from the start (in the graveyard all its quest objects are on).
		quest.activators = new[] {
			Thing("Grave QuestObject 1", yard, new Vector3(-85f, 1f, 36f), quest).gameObject,
			Thing("Grave QuestObject 2", yard, new Vector3(-75f, 1f, 36f), quest).gameObject };
		foreach (GameObject grave in quest.activators) grave.SetActive(true);
		quest.otherActivatorsAlwaysEnabled = new[] { opened.gameObject };
		quest.currentQuest.triggerAnimationWhenCompleted = south;
	}

	// Eryn waits in the level switched off (PlayerMain.updateEryn hides her on level 4, but a new
	// game's Start runs in the loading scene); the quest's activator MoveAndActivateEryn shows her
	// at her teleport point (off until then) once the quest is taken.
	static GameObject Eryn(Transform at)
	{
		NPCScript eryn = Npc("Eryn", at, new Vector3(-50f, 1f, -20f), 7);
		eryn.gameObject.AddComponent<NavMeshAgent>();
		eryn.GetComponent<NPCConversation>().conversation = new[] { Talk("NP", 16) };
		eryn.gameObject.SetActive(false);
		MoveAndActivateEryn move = Add<MoveAndActivateEryn>("Eryn Appears", at);
		move.npcEryn = eryn.gameObject;
		move.teleportPoint = Obj("Eryn Teleport Point", at).transform;
		move.teleportPoint.position = new Vector3(-50f, 1f, 28f);
		move.teleportPoint.gameObject.SetActive(false);
		move.gameObject.SetActive(false);
		return move.gameObject;
	}

	// A side quest under "Quests" (QuestObject in Level4.cs) with its objectives and reward.
	static QuestManager SideQuest(Transform quests, Quest.QuestName name, Quest.QuestGroup group, Vector3 area, int objectives, ItemManager.ItemName reward, int value)
	{
		QuestManager manager = QuestObject(quests, name, area);
		Quest q = manager.currentQuest;
		q.questGroup = group;
		q.questObjectives = objectives;
		q.questReward = reward;
		q.questRewardValue = value;
		return manager;
	}

	// The quest as a conversation holds it: its own copy (the scene keeps such fields by value)
	// pointing at the QuestManager.
	static Quest Offer(QuestManager manager)
	{
		Quest q = new Quest(manager.currentQuest);
		q.objectiveAccomplishedId = new List<KeyValuePair<int, bool>>();
		return q;
	}

	// A conversation: who says each line (N the character, P the player), its texts "Talk first"
	// onwards, and the quest offered at the end (none: a blank quest).
	static Conversation Talk(string order, int first, Quest offered = null)
	{
		Conversation c = new Conversation { questId = offered ?? new Quest() };
		c.orderTalking = new Conversation.OrderTalking[order.Length];
		c.conversationId = new int[order.Length];
		for (int i = 0; i < order.Length; i++)
		{
			c.orderTalking[i] = order[i] == 'N' ? Conversation.OrderTalking.NPC : Conversation.OrderTalking.Player;
			c.conversationId[i] = first + i;
		}
		return c;
	}

	// A character (NPCScript, a kinematic body, an idle clip, NPCConversation; name text "Name N")
	// with the sphere that shows the talk button (NPCTriggerTalk, layer 29) unless it has its own.
	static NPCScript Npc(string name, Transform at, Vector3 position, int nameText, bool talkSphere = true)
	{
		GameObject npc = Obj(name, at);
		npc.transform.position = position;
		AnimationClip idle = new AnimationClip { name = "idle", length = 2f };
		npc.AddComponent<Animation>().AddClip(idle, "idle");
		NPCScript script = npc.AddComponent<NPCScript>();
		npc.GetComponent<Rigidbody>().isKinematic = true;
		script.idleAnim = idle;
		script.npcInfo = new NPC { name = name, avatar = new Texture2D(64, 64, TextureFormat.RGB24, false), translatedName = nameText };
		script.rndVoice = new AudioClip[0];
		npc.AddComponent<NPCConversation>();
		if (talkSphere)
		{
			SphereCollider sphere = Add<SphereCollider>("Talk Trigger", npc.transform);
			sphere.transform.localPosition = new Vector3(0f, 1.2f, 0f);
			sphere.isTrigger = true;
			sphere.radius = 2f;
			sphere.gameObject.AddComponent<NPCTriggerTalk>();
		}
		return script;
	}

	// The player's own lines, played as an automatic talk.
	static NPCConversation Thoughts(string name, Transform at, Vector3 position, string order, int first)
	{
		NPCConversation talk = Add<NPCConversation>(name, at);
		talk.transform.position = position;
		talk.conversation = new[] { Talk(order, first) };
		return talk;
	}

	// A quest object "<what> QuestObject <id>" touched once, then gone.
	static QuestObject Thing(string name, Transform at, Vector3 position, QuestManager quest)
	{
		QuestObject thing = Add<QuestObject>(name, at);
		thing.transform.position = position;
		SphereCollider sphere = thing.gameObject.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 1f;
		thing.quest = quest;
		thing.destroyAfterTouch = true;
		thing.gameObject.SetActive(false);
		return thing;
	}

	// A shrine or food (PrayTrigger or EatTrigger with its TrapInfo): 3 s of praying or eating for
	// 25 experience (eating also heals 20).
	static void TimedAction<T>(string name, Transform at, Vector3 position, Trap.TypeTrap type, int id) where T : Component
	{
		GameObject g = Obj(name, at);
		g.transform.position = position;
		SphereCollider sphere = g.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 2f;
		TrapInfo info = g.AddComponent<TrapInfo>();
		info.info = new Trap { typeTrap = type, experience = 25, secondsForDeactivate = 3f, damage = 20f };
		info.questObjectiveRefId = id;
		g.AddComponent<T>();
	}

	// A door with its clips; Play() plays the last (it opens).
	static Animation Door(string name, Transform at, Vector3 position, params string[] clips)
	{
		Animation anim = Add<Animation>(name, at);
		anim.transform.position = position;
		foreach (string c in clips)
		{
			anim.clip = new AnimationClip { name = c, length = 1f };
			anim.AddClip(anim.clip, c);
		}
		return anim;
	}
}
