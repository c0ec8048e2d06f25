// Level 4: two bags of loot lying on the ground (the second holds the cures and a crystal that
// can't be used), and two chests: "Chest 1" that anyone can open (it holds a golden key) and
// "Chest 2" that needs that key. Each chest has its loot (a TouchLoot linked to it, off until the
// chest opens) and the Open action around it (GenericAction).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// West of the spawn point, off the ways to the other places. The bags lie in the scene with
	// their content set (itemLoot and itemsDefined, as a bag that TouchLoot.defineLoot filled),
	// outside "LootPool", so a save doesn't list them as dropped loot.
	static void Level4Loot()
	{
		TouchLoot bag = LootBag("Loot Bag 1", null, new Vector3(-6f, 0.5f, 1f), 1f);
		bag.itemLoot = new List<ItemManager> {
			LootGold(120),
			LootItem(ItemManager.ItemName.HealModerate, Item.MagicAttribute.heal, 50f, Item.ShapeType.potion, 2),
			LootItem(ItemManager.ItemName.EssencePower, Item.MagicAttribute.essencePower, 0f, Item.ShapeType.essence, 25),
			LootItem(ItemManager.ItemName.Leather, Item.MagicAttribute.leatherDefense, 0f, Item.ShapeType.leather, 60),
			NewWeapon(ItemManager.ItemName.BattleSword, Weapon.WeaponType.mainWeapon, 12f, 1),
			NewWeapon(ItemManager.ItemName.ThrowShuriken, Weapon.WeaponType.offhandWeapon, 6f, 10) };
		bag.itemsDefined = true;
		TouchLoot cures = LootBag("Loot Bag 2", null, new Vector3(-9f, 0.5f, 5f), 1f);
		cures.itemLoot = new List<ItemManager> {
			LootItem(ItemManager.ItemName.Antidote, Item.MagicAttribute.curePoison, 0f, Item.ShapeType.potion, 1),
			LootItem(ItemManager.ItemName.Medecine, Item.MagicAttribute.cureCurse, 0f, Item.ShapeType.potion, 1),
			LootItem(ItemManager.ItemName.IceBreaking, Item.MagicAttribute.iceBreaking, 0f, Item.ShapeType.potion, 1),
			LootItem(ItemManager.ItemName.Crystal, Item.MagicAttribute.notUsable, 0f, Item.ShapeType.none, 1) };
		cures.itemsDefined = true;

		Transform chests = Obj("Chests").transform;
		Chest(chests, 1, new Vector3(-14f, 0.5f, 7f), false,
			LootGold(50), LootItem(ItemManager.ItemName.GoldenKey, Item.MagicAttribute.notUsable, 0f, Item.ShapeType.none, 1));
		Chest(chests, 2, new Vector3(-16f, 0.5f, 0f), true,
			LootItem(ItemManager.ItemName.Elixir, Item.MagicAttribute.curePoisonAndCurse, 0f, Item.ShapeType.potion, 1), LootGold(300));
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
		return NewItem(ItemManager.ItemName.Gold, Item.MagicAttribute.addGold, gold, Item.ShapeType.gold);
	}

	static Item LootItem(ItemManager.ItemName name, Item.MagicAttribute attribute, float value, Item.ShapeType shape, int quantity)
	{
		Item it = NewItem(name, attribute, value, shape);
		it.quantity = quantity;
		it.isConsumable = attribute != Item.MagicAttribute.notUsable;
		return it;
	}
}
