// Level 4's chests, each with its loot (a TouchLoot linked to it, off until the chest opens) and the
// Open action around it (GenericAction): "Chest 1" that anyone can open (it holds a golden key),
// "Chest 2" that needs that key, and two more that anyone opens: "Chest 3" with gold, a potion,
// essences and leather, "Chest 4" with the cures and a crystal that can't be used. A save keeps
// what is left in a chest (SceneWorld.chest); weapons are found on enemies (their drops).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// West of the spawn point, off the ways to the other places.
	static void Level4Loot()
	{
		Transform chests = Obj("Chests").transform;
		Chest(chests, 1, new Vector3(-14f, 0.5f, 7f), false, LootGold(50), Loot(ItemManager.ItemName.GoldenKey, 1));
		Chest(chests, 2, new Vector3(-16f, 0.5f, 0f), true, Loot(ItemManager.ItemName.Elixir, 1), LootGold(300));
		Chest(chests, 3, new Vector3(-6f, 0.5f, 1f), false, LootGold(120), Loot(ItemManager.ItemName.HealModerate, 2),
			Loot(ItemManager.ItemName.EssencePower, 25), Loot(ItemManager.ItemName.Leather, 60));
		Chest(chests, 4, new Vector3(-8f, 0.5f, 12f), false, Loot(ItemManager.ItemName.Antidote, 1), Loot(ItemManager.ItemName.Medecine, 1),
			Loot(ItemManager.ItemName.IceBreaking, 1), Loot(ItemManager.ItemName.Crystal, 1));
	}

	// A bag of loot: the sphere the player walks into and the mesh that shows its quality.
	static TouchLoot LootBag(string name, Transform parent, Vector3 position, float radius)
	{
		GameObject g = Obj(name, parent);
		g.transform.position = position;
		g.AddComponent<MeshRenderer>().material = Mat("Loot");
		TouchLoot loot = g.AddComponent<TouchLoot>();
		SphereCollider sphere = g.GetComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = radius;
		loot.itemLoot = new List<ItemManager>();
		loot.autoDefinedItems = new List<Item>();
		return loot;
	}

	// "Chest <id>" with its open and close clips, its loot (a wider sphere than the Open action's,
	// so the player stands in it once it opens) and the Open action.
	static void Chest(Transform parent, int id, Vector3 position, bool requireKey, params Item[] content)
	{
		GameObject g = Obj("Chest " + id, parent);
		g.transform.position = position;
		g.AddComponent<MeshRenderer>().material = Mat("Chest");
		Animation anim = g.AddComponent<Animation>();
		anim.AddClip(new AnimationClip { name = "chest_open", length = 0.6f }, "chest_open");
		anim.clip = new AnimationClip { name = "chest_close", length = 0.6f };
		anim.AddClip(anim.clip, "chest_close");
		ChestInfo chest = g.AddComponent<ChestInfo>();
		chest.chestAnimation = anim;
		chest.requireKey = requireKey;
		chest.touchableLoot = LootBag("Chest " + id + " Loot", g.transform, position, 3.5f);
		chest.touchableLoot.autoDefinedItems.AddRange(content);
		chest.touchableLoot.linkToChest = chest;
		GenericAction open = Add<GenericAction>("Chest " + id + " Open", g.transform);
		open.transform.position = position;
		open.typeAction = PlayerMain.TypeAction.Open;
		open.chestInfo = chest;
		open.touchLoot = chest.touchableLoot;
		chest.openAction = open.GetComponent<SphereCollider>();
		chest.openAction.isTrigger = true;
		chest.openAction.radius = 2.5f;
	}

	// What the debuffs show on the player (PlayerMain.startPoison, startCurse, startIce), in the
	// pool "Effects"; each is despawned when its debuff ends.
	static void DebuffEffects(SpawnPool effects)
	{
		foreach (string name in new[] { "poisonFumeBase", "NightmareVomit", "iceBlockBase" })
			effects.AddPrefab(Host.MakePrefab(new GameObject(name)).transform);
	}

	static Item LootGold(int gold)
	{
		Item it = Loot(ItemManager.ItemName.Gold, 1);
		it.magicAttributeValue = gold;
		return it;
	}
}
