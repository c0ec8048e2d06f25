using System.Linq;
using UnityEngine;
using Xunit;

// Skills and spells and traps, in level 4's trap glade (play/Level4Traps.cs): one test a job
// from a new game, then the rules they rest on (skill point spending, cooldowns, what the spells do
// to an enemy, trap damage and rearm, the death sphere).
public class SkillTrapTests : GameTest
{
	static PlayerMain Player { get { return GameManager.playerScript; } }
	static Character Hero { get { return Character.GetInstance(); } }
	static EnemyAI Goblin { get { return Find<EnemyAI>("Glade Goblin"); } }
	static ItemManager SlotItem(int slot) { return Hero.actionBarSlots[slot - 1].currentItemSlot.currentItem; }
	static bool Shown(string name) { return !Find<UIButton>(name).IsHidden(); }
	static bool Drag(string from, string to) { return Find<UIButton>(from).DragTo(GameObject.Find(to)); }

	// A finger put where that point of the world shows on the screen (through the main camera);
	// lifted on the next frame unless held.
	static Vector2 Touch(Vector3 world, bool hold = false)
	{
		Vector3 s = Player.mainCamera.camera.WorldToScreenPoint(world);
		Vector2 at = new Vector2(s.x, s.y);
		Input.QueueTouch(3, at, TouchPhase.Began);
		Host.Step();
		if (!hold) Lift(at);
		return at;
	}

	static void Lift(Vector2 at)
	{
		Input.QueueTouch(3, at, TouchPhase.Ended);
		Host.Step();
	}

	// The trapper's quest taken: his talk passed line by line, the offer accepted.
	static void TakeTheTrappersQuest()
	{
		MoveTo(30f, 16f);
		MoveTo(20f, 16f);
		Tap("Talk Button");
		for (int i = 0; i < 10 && Find<UIButton>("Accept Quest Talking Button").IsHidden(); i++)
		{
			Tap("Talking Content Area");
			Tap("Next Talking Button");
		}
		Tap("Accept Quest Talking Button");
		Assert.True(Hero.iveQuestName(Quest.QuestName.TrapsGoblins));
	}

	// ---- the jobs ----

	[Fact]
	public void SkillPointsUnlockTheTotemWhichTheActionBarPlacesByTheGoblin()
	{
		NewGameInLevel4();
		// Three levels' worth of points (a level gives one).
		Hero.skillPoints = 3;
		Tap("Character Button");
		Tap("Skills Tab");
		Tap("Skills Right");
		Assert.Equal("Text 6", Find<SpriteText>("Skill Discipline").Text);
		Tap("Unlock Skills");
		UIButton totem = Find<UIButton>("Skill TotemSlowDown");
		Assert.True(Shown("Skill TotemSlowDown/Glow"));
		Assert.Equal("2", totem.Text);
		Tap("Skill TotemSlowDown");
		Assert.Equal("1", totem.Text);
		Assert.Equal("2", Find<SpriteText>("Skill Points").Text);
		Assert.True(Hero.existsPendingSpell((int)ItemManager.ItemName.TotemSlowDown));
		Tap("Skill TotemSlowDown");
		Assert.True(Hero.iveThisSpellByName(ItemManager.ItemName.TotemSlowDown));
		Assert.False(Hero.existsPendingSpell((int)ItemManager.ItemName.TotemSlowDown));
		Assert.Equal(1, Hero.skillPoints);
		Assert.True(Drag("Available Skill 1", "Slot 3"));
		Tap("Close Player Settings");
		Host.Run(0.5f);

		MoveTo(22f, 10f);
		Tap("Slot 3");
		Assert.Equal(PlayerMain.spellToPlace.TotemSlowDown, Player.SpellToPlace);
		Assert.True(Shown("Slot 3/Glow"));
		Assert.False(Goblin.imOnSlowDown());
		Touch(new Vector3(25f, 0f, 12f));
		Assert.Equal(PlayerMain.spellToPlace.none, Player.SpellToPlace);
		Assert.True(Player.totemPlaced);
		Assert.True(Goblin.imOnSlowDown());
		Assert.False(Shown("Slot 3/Glow"));
		Assert.Equal("30.0", Find<UIButton>("Slot 3/Cooldown").Text);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheTrappersTrapsAreDisarmedByTouchAndByTheActionButtonAndStayDisarmed()
	{
		NewGameInLevel4();
		Assert.Null(GameObject.Find("Goblin Trap 1"));
		TakeTheTrappersQuest();
		TrapInfo first = Find<TrapInfo>("Trap Glade/Goblin Trap 1/Trap Mesh");
		TrapInfo second = Find<TrapInfo>("Trap Glade/Goblin Trap 2/Trap Mesh");

		// By touch, within reach: 4 s with a second's head start, the finger held on it.
		MoveTo(20f, 25f);
		Vector2 finger = Touch(new Vector3(20f, 0.2f, 28f), true);
		Assert.True(Player.touchedTrap);
		Assert.False(Find<UIProgressBar>("Deactivate Trap Progress Bar").IsHidden());
		Host.Run(2.8f);
		Assert.True(first.info.isActive());
		Assert.True(RunUntil(() => !first.info.isActive(), 0.4f));
		Lift(finger);
		Assert.False(first.gameObject.active);
		Assert.Equal(50f, Hero.experience);
		Assert.Equal("1 / 2", Find<SpriteText>("Quest Items Collected").Text);

		// With the action button, once near.
		MoveTo(26f, 25.5f);
		Assert.Equal("Text 91", Find<UIButton>("Talk Button").Text);
		Tap("Talk Button");
		Assert.True(RunUntil(() => !second.info.isActive(), 3.2f));
		Assert.Equal(50f + 50f + 80f, Hero.experience);
		Assert.True(Hero.hasCompletedQuest(Quest.QuestName.TrapsGoblins));

		// Nothing left there to step into.
		float health = Hero.health;
		MoveTo(20f, 28f);
		MoveTo(26f, 28f);
		Assert.Equal(health, Hero.health);
		Assert.Empty(Host.errors);
	}

	// ---- the rules ----

	// One point a press, only on the open row (red rows refuse), a skill kept pending while points
	// run out, and none spent without points.
	[Fact]
	public void SkillPointsAreSpentOneAPressOnTheOpenRowAndAPartPaidSkillWaits()
	{
		NewGameInLevel4();
		Tap("Character Button");
		Tap("Skills Tab");
		Tap("Skills Right");
		Assert.False(Shown("Unlock Skills"));
		Tap("Skill TotemSlowDown");
		Assert.Equal("Spell " + (int)ItemManager.ItemName.TotemSlowDown, Find<SpriteText>("Skill Desc Title").Text);
		Tap("Close Player Settings");

		Hero.skillPoints = 2;
		Tap("Character Button");
		Tap("Unlock Skills");
		Assert.Equal(Color.red, Find<UIButton>("Skill PoisonTrap").Color);
		Tap("Skill PoisonTrap");
		Assert.Equal(2, Hero.skillPoints);
		Assert.False(Hero.existsPendingSpell((int)ItemManager.ItemName.PoisonTrap));
		Assert.Equal("Error 20", Find<UIButton>("Popup Window").Text);
		Tap("Popup OK");
		Tap("Skill DamageTrap");
		Assert.True(Hero.iveThisSpellByName(ItemManager.ItemName.DamageTrap));
		Assert.Equal(Color.red, Find<UIButton>("Skill PoisonTrap").Color);
		Tap("Skill TotemSlowDown");
		Assert.Equal(0, Hero.skillPoints);
		Assert.False(Shown("Unlock Skills"));
		Tap("Skill TotemSlowDown");
		Assert.False(Hero.iveThisSpellByName(ItemManager.ItemName.TotemSlowDown));
		Assert.Equal(1, Hero.getSpellByName(ItemManager.ItemName.TotemSlowDown).pointsRequiredToUnlock);

		// The part paid shows when the tree opens again; the last point learns it and opens row 2.
		Tap("Close Player Settings");
		Hero.skillPoints = 1;
		Tap("Character Button");
		Assert.Equal("1", Find<UIButton>("Skill TotemSlowDown").Text);
		Tap("Unlock Skills");
		Tap("Skill TotemSlowDown");
		Assert.True(Hero.iveThisSpellByName(ItemManager.ItemName.TotemSlowDown));
		Assert.False(Find<SkillManager>("Skill Tree").unlockMode);
		Assert.NotEqual(Color.red, Find<UIButton>("Skill PoisonTrap").Color);
		Assert.Empty(Host.errors);
	}

	// A spell or item in cooldown refuses the press until its time is out: vanish (20 s, which would
	// otherwise end the vanish), a placed trap (15 s, counted from its placing) and a potion (5 s).
	// A pending placement is cancelled by its own slot and refused too near the player.
	[Fact]
	public void ASlotWaitsOutItsCooldownAndItsPlacementCanBeCancelled()
	{
		NewGameInLevel4("Traps Button");
		Hero.addItemOnSlotByName(ItemManager.ItemName.Vanish, ItemManager.ItemType.Spell, 3, 1);
		MoveTo(22f, 10f);
		Tap("Slot 3");
		Assert.Equal(PlayerMain.buff.vanish, Player.playerBuff);
		float vanished = Time.time;
		Tap("Slot 3");
		Assert.Equal(PlayerMain.buff.vanish, Player.playerBuff);

		Tap("Slot 1");
		Assert.Equal(PlayerMain.spellToPlace.DamageTrap, Player.SpellToPlace);
		Tap("Slot 1");
		Assert.Equal(PlayerMain.spellToPlace.none, Player.SpellToPlace);
		Assert.False(Shown("Slot 1/Glow"));
		Assert.Equal(0f, SlotItem(1).currentCooldown);
		Tap("Slot 1");
		Touch(new Vector3(23f, 0f, 10f));
		Assert.Equal(PlayerMain.spellToPlace.DamageTrap, Player.SpellToPlace);
		Assert.Equal("Text 41", Find<SpriteText>("Error Text No Border").Text);
		Touch(new Vector3(25f, 0f, 14f));
		Assert.Equal(PlayerMain.spellToPlace.none, Player.SpellToPlace);
		float placed = Time.time;
		Tap("Slot 1");
		Assert.Equal(PlayerMain.spellToPlace.none, Player.SpellToPlace);
		Assert.True(RunUntil(() => !Shown("Slot 1/Cooldown"), 16f));
		Assert.InRange(Time.time - placed, 14.9f, 15.2f);
		Tap("Slot 1");
		Assert.Equal(PlayerMain.spellToPlace.DamageTrap, Player.SpellToPlace);
		Tap("Slot 1");

		Assert.Equal(PlayerMain.buff.none, Player.playerBuff);
		Assert.True(RunUntil(() => !Shown("Slot 3/Cooldown"), 6f));
		Assert.InRange(Time.time - vanished, 19.9f, 20.2f);
		Tap("Slot 3");
		Assert.Equal(PlayerMain.buff.vanish, Player.playerBuff);

		// The spike trap's 9 (10 less the resistance) healed by a potion; after the poison trap the
		// next one waits.
		MoveTo(20f, 22f);
		Assert.Equal(91f, Hero.health);
		Tap("Slot 2");
		Assert.Equal(100f, Hero.health);
		Assert.Equal(2, SlotItem(2).quantity);
		MoveTo(26f, 22f);
		float health = Hero.health;
		Assert.True(health < 100f);
		Tap("Slot 2");
		Assert.Equal(health, Hero.health);
		Assert.Equal(2, SlotItem(2).quantity);
		Host.Run(5f);
		health = Hero.health;
		Tap("Slot 2");
		Assert.Equal(System.Math.Min(100f, health + 25f), Hero.health);
		Assert.Equal(1, SlotItem(2).quantity);
		Assert.Empty(Host.errors);
	}

	// Spells on the bar, aimed at the targeted goblin: an ice trap it runs over, lightning, the
	// arrow storm (five magic arrows from the generator, 5 ammo) and the crossbow's bolts.
	[Fact]
	public void TheBarsSpellsHitTheGoblin()
	{
		Random.seed = 8;
		NewGameInLevel4("Weapons Button");
		Hero.addItemOnSlotByName(ItemManager.ItemName.ArrowSpell, ItemManager.ItemType.Spell, 3, 1);
		Hero.addItemOnSlotByName(ItemManager.ItemName.Lightning, ItemManager.ItemType.Spell, 4, 1);
		Hero.addItemOnSlotByName(ItemManager.ItemName.IceTrap, ItemManager.ItemType.Spell, 5, 1);
		MoveTo(22f, 10f);
		Tap("Slot 5");
		Touch(new Vector3(24.5f, 0f, 10f));
		Assert.Equal(PlayerMain.spellToPlace.none, Player.SpellToPlace);

		Tap("Target button");
		Tap("Slot 4");
		Assert.True(RunUntil(() => Goblin.health == 270f, 1f));
		Assert.True(RunUntil(() => Goblin.hasDeBuff(EnemyAI.DeBuff.ice), 5f));
		Assert.Equal(260f, Goblin.health);

		Tap("Slot 3");
		Assert.True(RunUntil(() => Host.All<MagicArrow>().Any(), 2f));
		Assert.Equal(15, Hero.offhandWeapon.quantity);
		Host.Run(1.5f);
		Assert.True(Goblin.health < 260f);
		Assert.Equal(0f, (260f - Goblin.health) % 12f);

		float health = Goblin.health;
		Tap("Slot 1");
		Touch(new Vector3(22f, 0f, 13f));
		Assert.True(Player.crossbowPlaced);
		Assert.Equal(10, Hero.offhandWeapon.quantity);
		Assert.True(RunUntil(() => Goblin.health == health - 15f, 4f));

		// The fan throws five knives (12 each) north from over the player's head, whatever his
		// heading; the dark servant's worm (10) and the whirl disk (15) fly at the target.
		Hero.addItemOnSlotByName(ItemManager.ItemName.FanOfDaggers, ItemManager.ItemType.Spell, 6, 1);
		Hero.addItemOnSlotByName(ItemManager.ItemName.DarkServant, ItemManager.ItemType.Spell, 2, 1);
		Hero.addItemOnSlotByName(ItemManager.ItemName.WhirlDisk, ItemManager.ItemType.Spell, 4, 1);
		foreach (var (slot, damage) in new[] { ("Slot 6", 12f), ("Slot 2", 10f), ("Slot 4", 15f) })
		{
			health = Goblin.health;
			Vector3 at = Goblin.transform.position;
			MoveTo(at.x, at.z - 3f);
			// A cast is refused while the goblin's blow lands.
			Assert.True(RunUntil(() => !Player.imGettingDamage() && !Player.imCasting(), 2f));
			Tap(slot);
			Assert.True(RunUntil(() => Goblin.health < health, 3f), slot);
			Host.Run(0.5f);
			Assert.Equal(0f, (health - Goblin.health) % damage);
		}
		Assert.Equal(5, Hero.offhandWeapon.quantity);
		Assert.Empty(Host.errors);
	}

	// Stepping in hurts and debuffs once; the trap shows sprung, rearms on its own within 60 to 120 s
	// unless a quest holds it; fast deactivation halves a disarm, which is recorded.
	[Fact]
	public void SteppingIntoATrapHurtsAndDebuffsAndOnlyAnUnlinkedTrapRearms()
	{
		NewGameInLevel4();
		TakeTheTrappersQuest();
		GameObject poisonMesh = GameObject.Find("Trap Glade/Poison Trap/Trap Mesh");
		TrapInfo linked = Find<TrapInfo>("Trap Glade/Goblin Trap 1/Trap Mesh");
		// 7 (8 less the resistance), then the poison's first 2 at once.
		MoveTo(26f, 22f);
		Assert.True(Hero.poisoned);
		Assert.True(Shown("Poisoned"));
		Assert.Equal(100f - 7f - 2f, Hero.health, 0);
		Assert.False(poisonMesh.active);
		float sprung = Time.time;

		// The quest's trap hurts once (9, with the poison's ticks beside).
		float health = Hero.health;
		MoveTo(20f, 28f);
		Assert.False(linked.info.isActive());
		Assert.True(Hero.health <= health - 9f);
		health = Hero.health;
		MoveTo(20f, 31f);
		MoveTo(20f, 28f);
		Assert.True(Hero.health > health - 9f);

		TrapInfo spikes = Find<TrapInfo>("Trap Glade/Spike Trap/Trap Mesh");
		Hero.addItemByName(ItemManager.ItemName.FastDeactivateTraps, ItemManager.ItemType.Spell);
		Assert.True(Hero.fastDeactivateTraps);
		// Out of reach a touch only opens the joystick; lifting the finger stops a disarm.
		MoveTo(20f, 16f);
		Lift(Touch(new Vector3(20f, 0.2f, 22f), true));
		Assert.False(Player.touchedTrap);
		MoveTo(20f, 19f);
		Vector2 finger = Touch(new Vector3(20f, 0.2f, 22f), true);
		Assert.True(Player.touchedTrap);
		Host.Run(0.5f);
		Lift(finger);
		Assert.False(Player.touchedTrap);
		Assert.True(Find<UIProgressBar>("Deactivate Trap Progress Bar").IsHidden());
		Host.Run(1f);
		Assert.True(spikes.info.isActive());
		Touch(new Vector3(20f, 0.2f, 22f), true);
		Assert.True(RunUntil(() => !spikes.info.isActive(), 1.1f));
		Assert.Contains(1, Hero.trapDeactivated);

		// A long wait, at two frames a second.
		float step = Host.stepSeconds;
		Host.stepSeconds = 0.5f;
		try { Assert.True(RunUntil(() => poisonMesh.active, 125f)); }
		finally { Host.stepSeconds = step; }
		Assert.InRange(Time.time - sprung, 60f, 121f);
		Assert.False(linked.info.isActive());
		health = Hero.health;
		MoveTo(26f, 22f);
		Assert.True(Hero.poisoned);
		Assert.Equal(health - 7f - 2f, Hero.health, 0);
		Assert.Empty(Host.errors);
	}

	// Stepping by its lair lets the sphere roll over the player, who dies; the lair lets it loose
	// again only once the sphere has gone, ten seconds on.
	[Fact]
	public void TheDeathSphereRollsOverThePlayerAndComesAgainAfterTenSeconds()
	{
		NewGameInLevel4();
		MoveTo(32f, 34f);
		GameObject sphere = GameObject.Find("Death Sphere");
		Assert.NotNull(sphere);
		Assert.True(RunUntil(() => Player.playerState == PlayerMain.state.death, 1.5f));
		Assert.True(sphere.transform.position.x > 29f);
		Assert.True(RunUntil(() => Find<UIButton>("Continue Button").OnScreen, 5f));
		Tap("Continue Button");
		Host.Run(1f);
		MoveTo(32f, 34f);
		Assert.Equal(100f, Hero.health);
		MoveTo(32f, 40f);
		Assert.True(RunUntil(() => !sphere.active, 10f));
		MoveTo(32f, 34f);
		Assert.True(sphere.active);
		Assert.True(sphere.transform.position.x < 27f);
		Assert.Empty(Host.errors);
	}
}
