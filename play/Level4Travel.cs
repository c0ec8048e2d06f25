// Level 4: the portal to the cave (travel between areas), for characters of level 2 and up (its
// LevelRequired tells the player so, as the portal itself does), and the scout by it who sends the
// player there: his talk offers the cave quest, whose objective is reaching the portal
// (LinkQuestToPortal). The player comes back to the overworld at the portal's return point.
using UnityEngine;

public static partial class Scenes
{
	static void Level4Travel()
	{
		QuestManager cave = QuestObject(GameObject.Find("Quests").transform, Quest.QuestName.GoToTheCave, new Vector3(70f, 0f, -70f));
		cave.currentQuest.questGroup = Quest.QuestGroup.MainQuest;
		cave.currentQuest.questReward = ItemManager.ItemName.Gold;
		cave.currentQuest.questRewardValue = 50;
		// Made switched off and woken at the end, as the scene wakes its characters.
		GameObject post = Obj("Scout's Post");
		post.SetActive(false);
		NPCScript scout = Npc("Cave Scout", post.transform, new Vector3(62f, 1f, -60f), 12);
		cave.currentQuest.linkedNPC = scout;
		scout.GetComponent<NPCConversation>().conversation = new[] { Talk("NP", 80, Offer(cave)), Talk("N", 82) };
		post.SetActive(true);
		LinkQuestToPortal link = Add<LinkQuestToPortal>("Cave Portal Quest Link");
		link.questToLink = cave;
		link.portal = Portal("Cave Portal", new Vector3(70f, 1f, -70f), (int)GameManager.Scenes.Cave, 2, new Vector3(70f, 1f, -64f), 0f);
		link.portal.gameObject.AddComponent<LevelRequired>().requireLevel = 2;
	}

	// A portal: a trigger sphere with DebugLoadLevel and, in front of it, the point the player is
	// saved at (where the player stands on coming back to this level).
	static DebugLoadLevel Portal(string name, Vector3 position, int level, int levelRequired, Vector3 returnPoint, float returnYaw)
	{
		DebugLoadLevel load = Sphere<DebugLoadLevel>(name, null, position, 2f);
		load.levelToLoad = level;
		load.levelRequired = levelRequired;
		load.saveThisPlayerPosition = Obj(name + " Return Point", load.transform).transform;
		load.saveThisPlayerPosition.position = returnPoint;
		load.saveThisPlayerPosition.rotation = Quaternion.Euler(0f, returnYaw, 0f);
		return load;
	}
}
