// Level 4: the trap glade north-east of the spawn point (x 18–34, z 8–36), north of the road east to
// checkpoint 1 and south of the town:
// - a goblin asleep at (28, 10), what the spells and placed traps of the skill tree act on (it wakes
//   when hit);
// - three traps on the ground that rearm (a spike trap, a poison trap and an ice trap), disarmed by
//   touch;
// - the trapper, who asks the player to disarm the goblins' two traps (quest TrapsGoblins): one
//   disarmed by touch, one with the action button; they show while the quest runs;
// - the rolling death sphere, let loose when the player steps by its lair at (32, 34): it rolls east
//   along z = 34 for ten seconds, over open ground.
// SkillTreeSpells is the catalogue's spells (Managers.spells, every spell of the skill tree), and
// SpellPrefabs the pools' spell content; PlayerRig calls both where it builds them.
using UnityEngine;

public static partial class Scenes
{
	static void Level4Traps()
	{
		Transform glade = Obj("Trap Glade").transform;
		Enemy<GuardAI>("Glade Goblin", EnemyAI.EnemyType.Goblin, glade, new Vector3(28f, 0f, 10f), 300f, 2f);

		GroundTrap("Spike Trap", glade, new Vector3(20f, 0f, 22f), Trap.TypeTrap.damage, 10f, 40, 1);
		GroundTrap("Poison Trap", glade, new Vector3(26f, 0f, 22f), Trap.TypeTrap.poison, 8f, 40, 2);
		GroundTrap("Ice Trap", glade, new Vector3(32f, 0f, 22f), Trap.TypeTrap.ice, 8f, 40, 3);

		// The trapper's quest: the goblins' two traps, on while the quest runs.
		QuestManager quest = SideQuest(GameObject.Find("Quests").transform, Quest.QuestName.TrapsGoblins, Quest.QuestGroup.TrapsGoblins, new Vector3(23f, 0f, 28f), 2, ItemManager.ItemName.Experience, 80);
		NPCScript trapper = Npc("Trapper", glade, new Vector3(18f, 1f, 16f), 7);
		quest.currentQuest.linkedNPC = trapper;
		trapper.GetComponent<NPCConversation>().conversation = new[] { Talk("NP", 60, Offer(quest)), Talk("N", 62) };
		TrapInfo touched = GroundTrap("Goblin Trap 1", glade, new Vector3(20f, 0f, 28f), Trap.TypeTrap.damage, 10f, 50, 1);
		TrapInfo opened = GroundTrap("Goblin Trap 2", glade, new Vector3(26f, 0f, 28f), Trap.TypeTrap.curse, 10f, 50, 2);
		// The second is disarmed with the action button (GenericAction puts its mesh on layer 29).
		GenericAction action = opened.gameObject.AddComponent<GenericAction>();
		action.typeAction = PlayerMain.TypeAction.OpenTrap;
		action.translationId = 91;
		SphereCollider reach = opened.GetComponent<SphereCollider>();
		reach.isTrigger = true;
		reach.radius = 2.5f;
		quest.activators = new[] { touched.transform.parent.gameObject, opened.transform.parent.gameObject };
		foreach (TrapInfo t in new[] { touched, opened })
		{
			t.info.linkToQuest = quest;
			t.transform.parent.gameObject.SetActive(false);
		}

		// The death sphere's lair: stepping by it lets the sphere roll east from 8 units west of it.
		ActivateDeathSphere lair = Sphere<ActivateDeathSphere>("Death Sphere Lair", glade, new Vector3(32f, 1f, 34f), 1.5f);
		GameObject sphere = Obj("Death Sphere", glade);
		sphere.AddComponent<AudioSource>();
		SphereCollider ball = sphere.AddComponent<SphereCollider>();
		ball.isTrigger = true;
		ball.radius = 1.5f;
		sphere.AddComponent<DeathSphereTrigger>();
		RollSphere roll = sphere.AddComponent<RollSphere>();
		roll.rotationForce = -360f;
		roll.force = new Vector3(8f, 0f, 0f);
		roll.initPos = Obj("Death Sphere Start", glade).transform;
		roll.initPos.position = sphere.transform.position = new Vector3(24f, 1.5f, 34f);
		sphere.SetActive(false);
		lair.deathSphere = sphere;
		lair.rollSphereScript = roll;
	}

	// A trap on the ground: "<name>" holding its mesh ("Trap Mesh": TrapInfo, layer 27, what a touch
	// disarms), its sparks and its trigger. The trigger shares the trap's name, which keeps both
	// showing while the rest hides once it has gone off.
	static TrapInfo GroundTrap(string name, Transform parent, Vector3 position, Trap.TypeTrap type, float damage, int experience, int id)
	{
		Transform trap = Obj(name, parent).transform;
		trap.position = position;
		GameObject mesh = Obj("Trap Mesh", trap);
		mesh.layer = 27;
		mesh.transform.localPosition = Vector3.zero;
		mesh.AddComponent<MeshRenderer>().material = Mat("Trap");
		BoxCollider box = mesh.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(1.2f, 0.4f, 1.2f);
		TrapInfo info = mesh.AddComponent<TrapInfo>();
		info.info = new Trap { typeTrap = type, damage = damage, experience = experience, secondsForDeactivate = 4f };
		info.questObjectiveRefId = id;
		info.playWhenDisarmed = new AudioClip { name = name + " Disarmed" };
		TrapTrigger trigger = Sphere<TrapTrigger>(name, trap, position + new Vector3(0f, 0.5f, 0f), 0.8f);
		trigger.trapInfoScript = info;
		trigger.pSystem = Add<ParticleSystem>("Trap Sparks", trap);
		return info;
	}

	// ---- the catalogue's spells: the skill tree's three disciplines, row by row ----

	// A skill costs 1 point in the first row (2 for the second spell of it), then 2, 3 and 4 a row.
	// An improvement ("...Improved", FastDeactivateTraps) is passive: learning it gives its spell
	// (isImprovement) its values. The traps' debuffs always take.
	static Spell[] SkillTreeSpells()
	{
		const Spell.Discipline shadows = Spell.Discipline.Shadows, traps = Spell.Discipline.Traps, weapons = Spell.Discipline.Weapons;
		Spell vanish = Skill(ItemManager.ItemName.Vanish, shadows, 1, 20f, 10f, 15f);
		Spell speed = Skill(ItemManager.ItemName.Speed, shadows, 2, 30f, 8f, 0f);
		Spell disruption = Skill(ItemManager.ItemName.DarkDisruption, shadows, 3, 12f, 4f, 20f);
		Spell servant = Skill(ItemManager.ItemName.DarkServant, shadows, 4, 60f, 30f, 10f);
		Spell damageTrap = Skill(ItemManager.ItemName.DamageTrap, traps, 1, 15f, 60f, 15f);
		Spell totem = Skill(ItemManager.ItemName.TotemSlowDown, traps, 2, 30f, 20f, 0f);
		Spell poisonTrap = Debuffing(Skill(ItemManager.ItemName.PoisonTrap, traps, 2, 20f, 60f, 10f), EnemyAI.DeBuff.poison, 8f);
		Spell curseTrap = Debuffing(Skill(ItemManager.ItemName.CurseTrap, traps, 2, 20f, 60f, 10f), EnemyAI.DeBuff.curse, 8f);
		Spell iceTrap = Debuffing(Skill(ItemManager.ItemName.IceTrap, traps, 3, 25f, 60f, 10f), EnemyAI.DeBuff.ice, 4f);
		Spell crossbow = Skill(ItemManager.ItemName.CrossbowWeapon, weapons, 1, 20f, 30f, 15f);
		Spell lightning = Skill(ItemManager.ItemName.Lightning, weapons, 2, 10f, 2f, 30f);
		Spell arrows = Skill(ItemManager.ItemName.ArrowSpell, weapons, 2, 15f, 3f, 12f);
		Spell daggers = Skill(ItemManager.ItemName.FanOfDaggers, weapons, 3, 15f, 3f, 12f);
		Spell disk = Skill(ItemManager.ItemName.WhirlDisk, weapons, 3, 15f, 5f, 15f);
		// Fast deactivation improves itself: learning it sets the character's fastDeactivateTraps.
		Spell fastTraps = Skill(ItemManager.ItemName.FastDeactivateTraps, traps, 4, 0f, 0f, 0f);
		fastTraps.typeSpell = Spell.TypeSpell.Passive;
		fastTraps.isImprovement = ItemManager.ItemName.FastDeactivateTraps;
		return new[] {
			vanish, speed,
			Skill(ItemManager.ItemName.ShadowStrike, shadows, 2, 0f, 0f, 0f), Improvement(ItemManager.ItemName.VanishImproved, vanish, 2),
			Improvement(ItemManager.ItemName.SpeedImproved, speed, 3), disruption, Improvement(ItemManager.ItemName.DarkDisruptionImproved, disruption, 3),
			servant, Improvement(ItemManager.ItemName.DarkServantImproved, servant, 4),
			damageTrap, totem,
			poisonTrap, curseTrap,
			iceTrap, Improvement(ItemManager.ItemName.DamageTrapImproved, damageTrap, 3), Improvement(ItemManager.ItemName.TotemSlowDownImproved, totem, 3),
			Improvement(ItemManager.ItemName.PoisonTrapImproved, poisonTrap, 4), Improvement(ItemManager.ItemName.CurseTrapImproved, curseTrap, 4),
			Improvement(ItemManager.ItemName.IceTrapImproved, iceTrap, 4), fastTraps,
			crossbow, lightning,
			Improvement(ItemManager.ItemName.CrossbowImproved, crossbow, 2), arrows,
			daggers, disk, Improvement(ItemManager.ItemName.LightningImproved, lightning, 3),
			Improvement(ItemManager.ItemName.FanOfDaggersImproved, daggers, 4), Improvement(ItemManager.ItemName.WhirlDiskImproved, disk, 4),
			Improvement(ItemManager.ItemName.ArrowStormImproved, arrows, 4), Skill(ItemManager.ItemName.CrowStorm, weapons, 4, 30f, 5f, 25f) };
	}

	static Spell Skill(ItemManager.ItemName name, Spell.Discipline discipline, int points, float coolDown, float duration, float damage)
	{
		Spell s = NewSpell(name, discipline, coolDown, duration);
		s.spellDamage = damage;
		s.maxPointsRequiredToUnlock = s.pointsRequiredToUnlock = points;
		return s;
	}

	static Spell Debuffing(Spell s, EnemyAI.DeBuff debuff, float debuffDuration)
	{
		s.spellDebuff = debuff;
		s.debuffProbability = 100f;
		s.debuffDuration = debuffDuration;
		return s;
	}

	// The improved spell: a third shorter cooldown and half as much again of damage and duration.
	static Spell Improvement(ItemManager.ItemName name, Spell improves, int points)
	{
		Spell s = new Spell(improves);
		Describe(s, name, ItemManager.ItemType.Spell);
		s.typeSpell = Spell.TypeSpell.Passive;
		s.maxPointsRequiredToUnlock = s.pointsRequiredToUnlock = points;
		s.isImprovement = improves.itemName;
		s.coolDown = improves.coolDown * 2f / 3f;
		s.spellDamage = improves.spellDamage * 1.5f;
		s.duration = improves.duration * 1.5f;
		return s;
	}

	// ---- the pools' spell content ----

	// Placed traps and crossbow bolts (layer 14) touch only what enemies are hit through (their
	// "EnemyTrigger", layer 12); the bodies enemies attack of the crossbow and the totem are on
	// layer 26.
	static void SpellPrefabs(EffectsManager fx, SpawnPool effects, SpawnPool weapons)
	{
		for (int layer = 0; layer < 32; layer++)
			if (layer != 12) Physics.IgnoreLayerCollision(14, layer);
		foreach (string e in new[] { "VanishSmoke", "groundImpact", "HolyRing" }) effects.AddPrefab(Effect(e));
		effects.AddPrefab(AreaSpell("BoneWhirlwind", 2f));
		fx.uniquePrefab[3] = AreaSpell("Lightning Strike", 3f);
		fx.uniquePrefab[4] = ArrowStormPrefab();
		fx.uniquePrefab[5] = AreaSpell("Crow Storm", 4f);
		weapons.AddPrefab(CrossbowPrefab());
		weapons.AddPrefab(TotemPrefab());
		weapons.AddPrefab(PlacedTrapPrefab());
		effects.AddPrefab(Effect("arcaneExplosionBase"));
		weapons.AddPrefab(FanOfDaggersPrefab());
		weapons.AddPrefab(SpellMissile("mDarknessWorm", ItemManager.ItemName.DarkServant));
		weapons.AddPrefab(SpellMissile("whirlDiskBase", ItemManager.ItemName.WhirlDisk));
	}

	// The fan of daggers: five points 0.3 apart and 15 degrees apart, thrown down at 30 degrees from
	// over the player's head, each throwing the offhand weapon's knife along its forward axis
	// (ThrowDaggers).
	static Transform FanOfDaggersPrefab()
	{
		GameObject g = Host.MakePrefab(new GameObject("FanOfDaggers"));
		ThrowDaggers fan = g.AddComponent<ThrowDaggers>();
		fan.knife = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			fan.knife[i] = Obj("Knife Point " + (i + 1), g.transform).transform;
			fan.knife[i].localPosition = new Vector3((i - 2) * 0.3f, 0f, 0f);
			fan.knife[i].localRotation = Quaternion.Euler(30f, (i - 2) * 15f, 0f);
		}
		return g.transform;
	}

	// A spell that flies like a thrown knife (the dark servant's worm, the whirl disk): a rigid body
	// pushed along its forward axis that hits the first enemy it meets (KnifeCollision).
	static Transform SpellMissile(string name, ItemManager.ItemName spell)
	{
		GameObject g = Host.MakePrefab(new GameObject(name));
		g.AddComponent<SphereCollider>().radius = 0.3f;
		g.AddComponent<Rigidbody>().useGravity = false;
		g.AddComponent<ConstantForce>().relativeForce = new Vector3(0f, 0f, 30f);
		KnifeCollision missile = g.AddComponent<KnifeCollision>();
		missile.itemName = spell;
		missile.autoRotate = false;
		return g.transform;
	}

	// A spell hitting every enemy within that radius as it lands (SpellTrigger).
	static Transform AreaSpell(string name, float radius)
	{
		GameObject g = Host.MakePrefab(new GameObject(name));
		SphereCollider sphere = g.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = radius;
		g.AddComponent<SpellTrigger>();
		return g.transform;
	}

	// The arrow storm: its SpellTrigger hands the spell to the generator, which lets five magic
	// arrows fall within 1.5 units over a second; each hits the first enemy it meets.
	static Transform ArrowStormPrefab()
	{
		GameObject g = Host.MakePrefab(new GameObject("Arrow Storm"));
		SM_PrefabGenerator generator = g.AddComponent<SM_PrefabGenerator>();
		generator.amount = 5;
		generator.overTime = 1f;
		generator.spread = 1.5f;
		g.AddComponent<SpellTrigger>().prefabGenerator = generator;

		GameObject arrow = Host.MakePrefab(new GameObject("Magic Arrow"));
		MagicArrow magic = Add<MagicArrow>("Arrow Sprite", arrow.transform);
		magic.transform.localPosition = new Vector3(0f, 1f, 0f);
		SphereCollider tip = magic.gameObject.AddComponent<SphereCollider>();
		tip.isTrigger = true;
		tip.radius = 1f;
		arrow.AddComponent<LinkToMagicArrow>().magicArrowScript = magic;
		generator.prefabs = new[] { arrow.transform };
		return g.transform;
	}

	// The crossbow: five bolts a volley, each a holder ("Bolt N") with its flying body (a rigid
	// body with the "Arrow Mesh", the contact point and the trigger that hits), and the body enemies
	// attack.
	static Transform CrossbowPrefab()
	{
		GameObject g = Host.MakePrefab(new GameObject("Crossbow_Weapon"));
		g.AddComponent<SpellInfo>();
		CrossbowWeapon crossbow = g.AddComponent<CrossbowWeapon>();
		crossbow.weaponAnimation = Clips(g, "idle", "prepare");
		crossbow.arrowsParentTransform = Obj("Bolts", g.transform).transform;
		crossbow.arrowsParentTransform.localPosition = new Vector3(0f, 1f, 0f);
		crossbow.arrow = new Transform[5];
		crossbow.arrowRigidBody = new Rigidbody[5];
		crossbow.arrowMesh = new Renderer[5];
		crossbow.arrowTrail = new TrailFade[5];
		for (int i = 0; i < 5; i++)
		{
			Transform bolt = crossbow.arrow[i] = Obj("Bolt " + (i + 1), crossbow.arrowsParentTransform).transform;
			bolt.localPosition = new Vector3((i - 2) * 0.15f, 0f, 0.3f);
			GameObject body = Obj("Bolt Body", bolt);
			body.layer = 14;
			Rigidbody rb = crossbow.arrowRigidBody[i] = body.AddComponent<Rigidbody>();
			rb.isKinematic = true;
			rb.useGravity = false;
			body.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.6f);
			crossbow.arrowMesh[i] = Add<MeshRenderer>("Arrow Mesh", body.transform);
			TrailFade trail = crossbow.arrowTrail[i] = body.AddComponent<TrailFade>();
			trail.TrailMaterial = Mat("Bolt Trail");
			Transform contact = Obj("Contact Point", body.transform).transform;
			contact.localPosition = new Vector3(0f, 0f, 0.3f);
			CrossbowCollision collision = body.AddComponent<CrossbowCollision>();
			collision.contactPoint = contact;
			collision.arrowTrail = trail;
			CrossbowTrigger hits = Add<CrossbowTrigger>("Bolt Trigger", body.transform);
			hits.gameObject.layer = 14;
			BoxCollider tip = hits.gameObject.AddComponent<BoxCollider>();
			tip.isTrigger = true;
			tip.size = new Vector3(0.2f, 0.2f, 0.7f);
			hits.contactPoint = contact;
			hits.arrowTrail = trail;
		}
		CrossbowReceiveDamage target = PlacedBody("Crossbow Body", g.transform);
		target.typeWeapon = CrossbowReceiveDamage.TypeWeapon.CrossBow;
		target.rootScript = crossbow;
		return g.transform;
	}

	// The slow-down totem: enemies within 6 units move at half speed while it stands.
	static Transform TotemPrefab()
	{
		GameObject g = Host.MakePrefab(new GameObject("SlowDownTotem"));
		SlowDownTotem totem = g.AddComponent<SlowDownTotem>();
		SlowDown slow = Add<SlowDown>("Slow Area", g.transform);
		SphereCollider area = slow.GetComponent<SphereCollider>();
		area.isTrigger = true;
		area.radius = 6f;
		slow.info = g.GetComponent<SpellInfo>();
		slow.parentTransform = g.transform;
		totem.slowdownScript = slow;
		CrossbowReceiveDamage target = PlacedBody("Totem Body", g.transform);
		target.typeWeapon = CrossbowReceiveDamage.TypeWeapon.TotemSlowDown;
		target.rootScriptTotem = totem;
		return g.transform;
	}

	// A trap the player places (damage, poison, curse or ice, as its spell says): it springs on the
	// first enemy that steps on it.
	static Transform PlacedTrapPrefab()
	{
		GameObject g = Host.MakePrefab(new GameObject("Animated_Trap"));
		g.layer = 14;
		AnimationClip spring = new AnimationClip { name = "trapanim", length = 0.5f };
		Animation anim = g.AddComponent<Animation>();
		anim.AddClip(spring, spring.name);
		anim.clip = spring;
		MyTrap trap = g.AddComponent<MyTrap>();
		trap.particles = new[] { Add<ParticleSystem>("Trap Sparks", g.transform) };
		SphereCollider sphere = g.GetComponent<SphereCollider>();
		sphere.isTrigger = true;
		sphere.radius = 1f;
		Rigidbody body = g.GetComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		return g.transform;
	}

	static CrossbowReceiveDamage PlacedBody(string name, Transform parent)
	{
		GameObject body = Obj(name, parent);
		body.layer = 26;
		body.transform.localPosition = new Vector3(0f, 0.6f, 0f);
		body.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1.2f, 0.8f);
		return body.AddComponent<CrossbowReceiveDamage>();
	}
}
