// Level 4: enemies, spawners and what fighting needs. Everything here lies south of the spawn point
// (z < 0), off the road east to checkpoint 1: a safe zone round the spawn point, the guard camp,
// two goblins asleep, the goblin ambush (EnemySpawner) and the hunter who offers its kill quest,
// the guard post (SingleSpawner), the golden knight, the watch tower, the crusader's shrine, the
// dragon's pass, the dragon's lair and the undead knight by checkpoint 1, the goblin archer on its
// rise. Enemies have their origin at their feet. CombatPrefabs fills the pools ("Enemies",
// "Effects", "Weapons") with what fighting spawns (PlayerRig calls it where it builds them);
// PhysicsLayers is the project's layer collision matrix (Scenes.Register sets it).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void Level4Combat()
	{
		Transform enemies = Obj("Foes").transform;

		// Enemies chasing the player into the village die there.
		SphereCollider safe = Add<SafeZone>("Safe Zone").gameObject.AddComponent<SphereCollider>();
		safe.transform.position = new Vector3(0f, 1f, 0f);
		safe.isTrigger = true;
		safe.radius = 6f;

		// The guard camp: a guard that wakes when the player comes through the gate (the fight goes
		// on past it).
		Gate("Camp Gate", new Vector3(0f, 1f, -8f), Enemy<GuardAI>("Camp Guard", EnemyAI.EnemyType.Guard, enemies, new Vector3(0f, 0f, -16f), 30f, 4f));

		// Two goblins asleep in a row (nothing wakes them but a hit), each dropping only a weapon of
		// its loot's table: the first the battle sword (epic), the second shurikens (common).
		ItemManager.LootType[] carried = { ItemManager.LootType.Epic, ItemManager.LootType.Common };
		for (int i = 0; i < 2; i++)
		{
			EnemyAI goblin = Enemy<GuardAI>("Sleeping Goblin " + (i + 1), EnemyAI.EnemyType.Goblin, enemies, new Vector3(-12f, 0f, -10f - 0.9f * i), 5f, 2f);
			goblin.lootType = carried[i];
			goblin.weaponsDropRate = 100;
			goblin.maxItemsToDrop = goblin.maxRndGold = 0;
		}

		// The goblin ambush: goblins from the pool, two at most, while the player is inside.
		EnemySpawner ambush = Add<EnemySpawner>("Goblin Ambush");
		ambush.transform.position = new Vector3(20f, 1f, -20f);
		SphereCollider ambushArea = ambush.gameObject.AddComponent<SphereCollider>();
		ambushArea.isTrigger = true;
		ambushArea.radius = 6f;
		Obj("Ambush Point 1", ambush.transform).transform.localPosition = new Vector3(4f, 0f, -4f);
		Obj("Ambush Point 2", ambush.transform).transform.localPosition = new Vector3(-4f, 0f, -4f);
		ambush.enemyType = EnemyAI.EnemyType.Goblin;
		ambush.randomEnemies = new EnemyAI.EnemyType[0];
		ambush.delay = 1f;
		ambush.maxEnemiesAlive = 2;
		ambush.spawnFirstTime = true;

		// The ambush's kill quest (two goblins), offered by the hunter north of it: its activator
		// links the ambush to it while the quest runs (LinkQuestToDynamicEnemies), so the goblins it
		// spawns count.
		QuestManager hunt = SideQuest(GameObject.Find("Quests").transform, Quest.QuestName.KillSpiders, Quest.QuestGroup.Spiders, new Vector3(20f, 0f, -20f), 2, ItemManager.ItemName.Experience, 70);
		NPCScript hunter = Npc("Goblin Hunter", null, new Vector3(24f, 1f, -8f), 13);
		hunt.currentQuest.linkedNPC = hunter;
		hunter.GetComponent<NPCConversation>().conversation = new[] { Talk("NP", 84, Offer(hunt)), Talk("N", 86) };
		GameObject linker = Obj("Ambush Quest Link");
		linker.SetActive(false);
		LinkQuestToDynamicEnemies link = linker.AddComponent<LinkQuestToDynamicEnemies>();
		link.questToLink = hunt;
		link.enemySpawner = ambush;
		link.multipleEnemySpawners = new EnemySpawner[0];
		link.singleSpawner = new SingleSpawner[0];
		hunt.activators = new[] { linker };

		// The guard post: one guard from the pool, back after a while once killed.
		SingleSpawner post = Sphere<SingleSpawner>("Guard Post", null, new Vector3(-22f, 1f, -2f), 4f);
		post.spawnThis = guardPrefab;
		post.isEnemy = true;
		post.respawnAfter = 60f;
		post.respawnEnemies = new EnemyAI.EnemyType[0];
		post.dontAttack = false;

		// The golden knight (killed for good) and its gate.
		GoldenKnight knight = Enemy<GoldenKnight>("Golden Knight 1", EnemyAI.EnemyType.GoldenKnight, enemies, new Vector3(-34f, 0f, -14f), 40f, 8f);
		knight.enemyId = 1;
		knight.GetComponent<Animation>().AddClip(knight.guardAnimation = new AnimationClip { name = "MKnght_IDLE" }, "MKnght_IDLE");
		Gate("Knight Gate", new Vector3(-32f, 1f, -8f), knight);

		// The watch tower: its top is what the player hits; bringing it down is worth a level.
		WatchTower tower = Add<WatchTower>("Tower Top", Obj("Watch Tower").transform);
		tower.transform.parent.position = new Vector3(-10f, 0f, -24f);
		tower.transform.localPosition = new Vector3(0f, 1f, 0f);
		tower.gameObject.layer = 12;
		tower.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		tower.maxLife = tower.life = 20f;
		tower.experience = 1500;
		tower.avatar = Textures("Watch Tower Face", 1)[0];
		tower.getHitSFX = Sounds("Tower Hit", 1);
		tower.deathSFX = Sounds("Tower Death", 1);
		tower.targetTransform = tower.transform;

		// The crusader's shrine: stepping in brings a crusader who swings while anyone is near.
		Sphere<InvokeCrusader>("Crusader Shrine", null, new Vector3(12f, 1f, -34f), 3f).crusaderPrefab = CrusaderPrefab();

		// The dragon's pass: the dragon flies over from one end to the other.
		CallDragon pass = Sphere<CallDragon>("Dragon Pass", null, new Vector3(-6f, 1f, -36f), 3f);
		pass.startPoint = Obj("Dragon Start").transform;
		pass.startPoint.position = new Vector3(-60f, 20f, -60f);
		pass.endPoint = Obj("Dragon End").transform;
		pass.endPoint.position = new Vector3(60f, 20f, -60f);

		// The dragon's lair: stepping in brings the dragon boss, which lands, spits fireballs, takes
		// off and breathes fire (DragonBossAI, BreathTrigger), with the rocks it raises, the spots it
		// lands on and the runes its fire falls on (DragonHelper).
		InvokeCrusader lair = Sphere<InvokeCrusader>("Dragon Lair", null, new Vector3(-24f, 0f, -38f), 4f);
		lair.isDragonBoss = true;
		lair.crusaderPrefab = DragonBossPrefab();
		DragonHelper helper = Add<DragonHelper>("DragonHelper");
		helper.rockDragon = Add<BoxCollider>("Dragon Rocks").gameObject;
		helper.rockDragon.transform.position = new Vector3(-24f, 1f, -50f);
		helper.rockDragon.SetActive(false);
		helper.dragonLandPos = Obj("Dragon Landing").transform;
		helper.dragonLandPos.position = new Vector3(-24f, 0f, -38f);
		helper.dragonLandPos.gameObject.AddComponent<SphereCollider>().enabled = false;
		for (int i = 0; i < 2; i++)
		{
			Transform spot = Obj("Landing " + (i + 1), helper.dragonLandPos).transform;
			spot.position = new Vector3(-34f + 20f * i, 0f, -45f);
			spot.gameObject.AddComponent<SphereCollider>().enabled = false;
		}
		helper.playerMagicRune = Rune("Player Rune", null, Vector3.zero).transform;
		helper.dragonMagicRunes = Obj("Dragon Runes").transform;
		for (int i = 0; i < 17; i++)
			Rune("Dragon Rune " + (i + 1), helper.dragonMagicRunes, new Vector3(-32f + i, 0.1f, -33f - 2f * (i % 5)));

		// The undead knight by checkpoint 1, far above a new player's level (after killing him it
		// forgets him).
		EnemyAI undead = Enemy<GuardAI>("Undead Knight", EnemyAI.EnemyType.UndeadKnight, enemies, new Vector3(40f, 0f, -16f), 200f, 120f);
		undead.enemyLevel = 8;
		Gate("Undead Gate", new Vector3(40f, 1f, -8f), undead);

		// The goblin archer on the rise south-east, woken from the path below: it shoots from 10
		// away, arrows from its hand ("Arrow Position", clear of its own trigger).
		EnemyAI archer = Enemy<GuardAI>("Goblin Archer", EnemyAI.EnemyType.Goblin, enemies, new Vector3(30f, 0f, -44f), 20f, 5f);
		archer.enemyClass = EnemyAI.EnemyClass.archer;
		archer.stopDistance = 100f;
		Obj("Arrow Position", archer.transform).transform.localPosition = new Vector3(0f, 1.5f, 1.2f);
		Gate("Archer Path", new Vector3(30f, 1f, -36f), archer);

		// A training dummy by the camp: what touches it (a blade on layer 13 only mid-swing) knocks
		// wood.
		BoxCollider dummy = Add<BoxCollider>("Training Dummy");
		dummy.transform.position = new Vector3(6f, 1f, -12f);
		dummy.isTrigger = true;
		dummy.size = new Vector3(0.6f, 2f, 0.6f);
		dummy.gameObject.AddComponent<DummyTrigger>().woodHitSFX = Sounds("Wood Hit", 2);

		JulienDuel();
	}

	// The duel with Julien, east of the archer: he offers his quest (Doppelgangers), whose area lies
	// north of him, clear of his talk sphere (which a trigger overlapping it would set off). Taking
	// it switches on its activator "Julien Duel" (JulienDopple), which puts the doppelganger's
	// spawner where Julien stands, hides him and spawns his double to fight; the spawner coming on
	// (PrepareDoppleg) sends his second away. The double's death completes the quest.
	static void JulienDuel()
	{
		QuestManager duel = SideQuest(GameObject.Find("Quests").transform, Quest.QuestName.Doppelgangers, Quest.QuestGroup.MainQuest, new Vector3(50f, 0f, -22f), 1, ItemManager.ItemName.Experience, 150);
		// Made switched off and woken at the end, as the scene wakes its characters.
		GameObject place = Obj("Julien's Duel");
		place.SetActive(false);
		Transform at = place.transform;
		NPCScript julien = Npc("Julien", at, new Vector3(50f, 1f, -30f), 10);
		duel.currentQuest.linkedNPC = julien;
		julien.GetComponent<NPCConversation>().conversation = new[] { Talk("NP", 70, Offer(duel)) };
		NPCScript second = Npc("Julien's Second", at, new Vector3(53f, 1f, -30f), 11, false);
		second.canTalk = false;

		GameObject spawner = Obj("Julien Doppelganger", at);
		spawner.SetActive(false);
		SingleSpawner double_ = spawner.AddComponent<SingleSpawner>();
		double_.spawnOnEnter = false;
		SphereCollider sphere = spawner.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 2f;
		double_.spawnThis = doppelgangerPrefab;
		double_.isEnemy = true;
		double_.dontAttack = false;
		double_.respawnEnemies = new EnemyAI.EnemyType[0];
		double_.linkQuest = duel;
		PrepareDoppleg away = spawner.AddComponent<PrepareDoppleg>();
		away.npcToDeactivate = new[] { second.gameObject };

		GameObject start = Obj("Julien Duel", at);
		start.SetActive(false);
		JulienDopple swap = start.AddComponent<JulienDopple>();
		swap.npcNewJulien = julien.gameObject;
		swap.doppleganger = spawner;
		duel.activators = new[] { start };
		place.SetActive(true);
	}

	// A StartBattle area that wakes the enemy when the player steps in; the fight goes on when he
	// steps out.
	static void Gate(string name, Vector3 position, EnemyAI enemy)
	{
		StartBattle gate = Sphere<StartBattle>(name, null, position, 2.5f);
		gate.enemyScript = enemy;
		gate.ignoreDeactivateBattle = true;
	}

	// The project's layer collision matrix: layer 15, where a dead enemy's trigger goes
	// (EnemyAI.die), touches nothing.
	static void PhysicsLayers()
	{
		for (int layer = 0; layer < 32; layer++) Physics.IgnoreLayerCollision(15, layer);
	}

	// ---- the pools' content ----

	static Transform guardPrefab, doppelgangerPrefab;

	static void CombatPrefabs(EffectsManager fx, SpawnPool enemies, SpawnPool effects, SpawnPool weapons)
	{
		fx.uniquePrefab[1] = DragonPrefab();
		guardPrefab = Enemy<GuardAI>("Guard", EnemyAI.EnemyType.Guard, null, Vector3.zero, 30f, 4f).transform;
		enemies.AddPrefab(guardPrefab);
		doppelgangerPrefab = Enemy<GuardAI>("Julien Double", EnemyAI.EnemyType.Guard, null, Vector3.zero, 20f, 4f).transform;
		enemies.AddPrefab(doppelgangerPrefab);
		enemies.AddPrefab(Enemy<GuardAI>("GoblinWarrior1", EnemyAI.EnemyType.Goblin, null, Vector3.zero, 20f, 3f).transform);
		foreach (string e in new[] { "hitEffect1Base", "hitEffect2Base", "hitEffect3Base", "hitEffect4Base", "BloodEffect", "LargeBloodEffect",
			"GreenBloodSplatEffect", "GroundExplosion", "FireballExplosion", "deathExplosionBase", "holyExplosionBase" })
			effects.AddPrefab(Effect(e));
		effects.AddPrefab(LootPrefab());
		foreach (string e in new[] { "FireExplosion", "undead_breath_long" })
			effects.AddPrefab(Effect(e));
		weapons.AddPrefab(FireballPrefab());
		weapons.AddPrefab(GoblinArrowPrefab());
	}

	// The archer's arrow: a rigid body shot at the player, its head the trigger that hurts him
	// (GoblinArrowTrigger).
	static Transform GoblinArrowPrefab()
	{
		GameObject g = Host.MakePrefab(new GameObject("GoblinArrow"));
		g.AddComponent<MeshRenderer>();
		g.AddComponent<SphereCollider>().radius = 0.1f;
		GoblinArrowCollision arrow = g.AddComponent<GoblinArrowCollision>();
		Rigidbody body = g.GetComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		GoblinArrowTrigger head = Sphere<GoblinArrowTrigger>("Arrow Head", g.transform, Vector3.zero, 0.3f);
		head.transform.localPosition = new Vector3(0f, 0f, 0.3f);
		head.goblinArrowScript = arrow;
		return g.transform;
	}

	// What a dead enemy drops (EnemyAI.generateLoot): a touchable bag holding the items.
	static Transform LootPrefab()
	{
		GameObject g = Host.MakePrefab(new GameObject("Loot_Cooper"));
		g.AddComponent<MeshRenderer>().material = Mat("Loot");
		TouchLoot loot = g.AddComponent<TouchLoot>();
		loot.itemLoot = new List<ItemManager>();
		loot.autoDefinedItems = new List<Item>();
		SphereCollider sphere = g.GetComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 0.5f;
		return g.transform;
	}

	// The dragon's fireball: a rigid body shot off its mouth that bursts on what it meets.
	static Transform FireballPrefab()
	{
		GameObject g = Host.MakePrefab(new GameObject("MyFireball"));
		g.AddComponent<MeshRenderer>();
		g.AddComponent<SphereCollider>().radius = 0.3f;
		GoblinArrowCollision fireball = g.AddComponent<GoblinArrowCollision>();
		fireball.itemName = ItemManager.ItemName.DragonFireball;
		g.GetComponent<Rigidbody>().isKinematic = true;
		return g.transform;
	}

	// The crusader InvokeCrusader brings: its clips on the body, the sphere that makes it fight
	// (Crusader) on a child.
	static GameObject CrusaderPrefab()
	{
		GameObject g = Host.MakePrefab(new GameObject("Crusader"));
		Animation anim = g.AddComponent<Animation>();
		foreach (string n in new[] { "SwordCombatReady", "CrusaderSwing1", "CrusaderSwing2" }) anim.AddClip(new AnimationClip { name = n }, n);
		Crusader crusader = Sphere<Crusader>("Crusader Reach", g.transform, Vector3.zero, 3f);
		crusader.SFXSwing = Sounds("Crusader Swing", 2);
		return g;
	}

	// The dragon that flies over the pass (EffectsManager.uniquePrefab[1], CallDragon).
	static Transform DragonPrefab()
	{
		GameObject g = Host.MakePrefab(new GameObject("Dragon"));
		Animation anim = g.AddComponent<Animation>();
		foreach (string n in new[] { "fly", "fly_breath" }) anim.AddClip(new AnimationClip { name = n }, n);
		anim["fly"].wrapMode = WrapMode.Loop;
		Dragon dragon = g.AddComponent<Dragon>();
		dragon.dragonFire = new[] { Add<ParticleSystem>("Dragon Fire", g.transform) };
		dragon.SFXWings = new AudioClip { name = "Dragon Wings" };
		return g.transform;
	}

	// A rune the dragon's fire falls on: shown (and turning) before the blast.
	static DragonRune Rune(string name, Transform parent, Vector3 position)
	{
		DragonRune rune = Add<DragonRune>(name, parent);
		rune.transform.position = position;
		rune.gameObject.AddComponent<MeshRenderer>().enabled = false;
		rune.gameObject.AddComponent<RotateThisAround>().enabled = false;
		return rune;
	}

	// The dragon boss InvokeCrusader brings: its flight, landing and attack clips (the attacks it
	// makes are numbered 3, the fireball, and 4, the claws), its wings' sound, its mouth and the
	// breath's reach in front of it; big and hard, but its fire is light.
	static GameObject DragonBossPrefab()
	{
		DragonBossAI dragon = Enemy<DragonBossAI>("Dragon Boss", EnemyAI.EnemyType.DragonBoss, null, Vector3.zero, 120f, 10f);
		Animation anim = dragon.GetComponent<Animation>();
		foreach (string n in new[] { "fly", "flyBegin", "fly_breath", "idle_stretch", "groundStomp", "land", "die" })
			anim.AddClip(new AnimationClip { name = n, length = n == "idle_stretch" ? 1.75f : 1f }, n);
		anim["fly"].wrapMode = WrapMode.Loop;
		AnimationClip stomp = new AnimationClip { name = "groundStomp" }, stretch = new AnimationClip { name = "idle_stretch" };
		dragon.attackAnimation = new[] { stomp, stomp, stomp, stretch, stomp };
		dragon.attackTimeIni = new[] { 0.2f, 0.2f, 0.2f, 0.2f, 0.2f };
		dragon.attackTimeEnd = new[] { 0.9f, 0.9f, 0.9f, 0.9f, 0.9f };
		dragon.deathAnimation = new[] { new AnimationClip { name = "die" } };
		dragon.attackRate = 1.5f;
		dragon.explosionDamage = 10f;
		dragon.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "Dragon Wings" };
		CapsuleCollider body = dragon.GetComponent<CapsuleCollider>();
		body.radius = 1.5f;
		body.height = 3f;
		body.center = new Vector3(0f, 1.5f, 0f);
		dragon.dragonMouth = Obj("Dragon Mouth", dragon.transform).transform;
		dragon.dragonMouth.localPosition = new Vector3(0f, 2f, 2.5f);
		GameObject breath = Obj("Dragon Breath", dragon.transform);
		breath.transform.localPosition = new Vector3(0f, 1.1f, 8f);
		BoxCollider reach = breath.AddComponent<BoxCollider>();
		reach.isTrigger = true;
		reach.size = new Vector3(4f, 2f, 12f);
		dragon.breathScript = breath.AddComponent<BreathTrigger>();
		dragon.breathScript.enemyScript = dragon;
		return dragon.gameObject;
	}

	// A pooled effect: it returns to its pool after two seconds.
	static Transform Effect(string name)
	{
		GameObject g = Host.MakePrefab(new GameObject(name));
		g.AddComponent<DespawnAfter>().time = 2f;
		return g.transform;
	}

	// ---- shapes ----

	// An enemy as its prefab or the scene holds it (parent null: a prefab), its origin at its feet:
	// EnemyAI (T) on layer 0 with its capsule, kinematic rigid body, agent and clips; the
	// "EnemyTrigger" child on layer 12 that hits reach; a weapon whose line reaches 2.6 ahead; the
	// pelvis and the body's renderer.
	static T Enemy<T>(string name, EnemyAI.EnemyType type, Transform parent, Vector3 position, float health, float damage) where T : EnemyAI
	{
		GameObject g = new GameObject(name);
		if (parent == null) Host.MakePrefab(g);
		else g.transform.parent = parent;
		g.transform.position = position;
		Animation anim = g.AddComponent<Animation>();
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		foreach (string n in new[] { "idle", "walk", "run", "combat", "attack1", "attack2", "hit", "death" })
		{
			clips[n] = new AnimationClip { name = n, length = n.StartsWith("attack") ? 1.2f : 1f };
			anim.AddClip(clips[n], n);
		}
		anim["idle"].wrapMode = anim["combat"].wrapMode = WrapMode.Loop;
		T ai = g.AddComponent<T>();
		g.GetComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
		Rigidbody body = g.GetComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		ai.enemyType = type;
		ai.maxHealth = ai.health = ai.origMaxHealth = health;
		ai.damage = ai.origDamage = damage;
		// Close enough for the player's blade: within 2 of the player's middle (the square of it).
		ai.stopDistance = 4f;
		ai.guardAnimation = clips["idle"];
		ai.walkAnimation = clips["walk"];
		ai.runAnimation = clips["run"];
		ai.combatAnimation = clips["combat"];
		ai.attackAnimation = new[] { clips["attack1"], clips["attack2"] };
		ai.attackTimeIni = new[] { 0.3f, 0.3f };
		ai.attackTimeEnd = new[] { 1f, 1f };
		ai.getHitAnimation = new[] { clips["hit"] };
		ai.deathAnimation = new[] { clips["death"] };
		ai.spawnAnimation = new AnimationClip[0];
		ai.rndSpeed = new float[0];
		ai.swingWeaponSFX = Sounds(name + " Swing", 2);
		ai.getHitSFX = Sounds(name + " Hit", 1);
		ai.deathSFX = Sounds(name + " Death", 1);
		ai.meshesToEnableOnSpawned = new SkinnedMeshRenderer[0];
		ai.meshRendererToEnableOnSpawned = new MeshRenderer[0];
		ai.textureVariant = new Texture2D[0];
		ai.multiWeaponRaycast = new EnemyWeapon[0];
		ai.avatarFace = Textures(name + " Face", 1)[0];
		ai.pelvis = Obj("Pelvis", g.transform).transform;
		ai.pelvis.localPosition = new Vector3(0f, 1f, 0f);
		ai.skinnedMeshRenderer = Add<SkinnedMeshRenderer>("Body", g.transform);

		// Projectiles aim at 0.65 of the trigger's height above its origin.
		GameObject trigger = Obj("EnemyTrigger", g.transform);
		trigger.layer = 12;
		trigger.transform.localPosition = Vector3.zero;
		CapsuleCollider reach = trigger.AddComponent<CapsuleCollider>();
		reach.isTrigger = true;
		reach.radius = 0.9f;
		reach.height = 2.4f;
		reach.center = new Vector3(0f, 1.2f, 0f);
		trigger.AddComponent<EnemyTrigger>();

		EnemyWeapon weapon = Add<EnemyWeapon>("Weapon", g.transform);
		weapon.transform.localPosition = new Vector3(0f, 1f, 0f);
		weapon.enemyScript = ai;
		weapon.raycastStart = Obj("Raycast Start", weapon.transform).transform;
		weapon.raycastStart.localPosition = Vector3.zero;
		weapon.raycastEnd = Obj("Raycast End", weapon.transform).transform;
		weapon.raycastEnd.localPosition = new Vector3(0f, 0f, 2.6f);
		ai.weaponRaycast = weapon;
		return ai;
	}

	// A trigger sphere with that script.
	static T Sphere<T>(string name, Transform parent, Vector3 position, float radius) where T : Component
	{
		T script = Add<T>(name, parent);
		script.transform.position = position;
		SphereCollider sphere = script.GetComponent<SphereCollider>() ?? script.gameObject.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = radius;
		return script;
	}
}
