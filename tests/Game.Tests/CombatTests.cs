using System.Linq;
using com.melvofen.rogue;
using UnityEngine;
using Xunit;

// Moving, fighting, enemies, experience, death and checkpoints, the end: one
// test a job from a new game in level 4 (its south holds the fights), then the rules they rest on.
public class CombatTests : GameTest
{
	static PlayerMain Player { get { return GameManager.playerScript; } }
	static Character Hero { get { return Character.GetInstance(); } }
	static T Named<T>(string name) where T : Component { return Host.All<T>().First(c => c.name == name); }
	static bool Plays(string clip) { return Player.animation.IsPlaying(clip); }
	static int LootBags() { return Host.All<TouchLoot>().Count(l => l.name == "Loot_Cooper"); }

	// A new game, its dice seeded so every run fights the same fight.
	static void NewGame()
	{
		Random.seed = 6;
		NewGameInLevel4();
	}

	[Fact]
	public void TheJoystickMovesThePlayerEscapePausesAndAMogaControllerMovesAndFights()
	{
		NewGame();
		Transform me = GameManager.playerTransform;
		UIButton joystick = Find<UIButton>("Joystick Background");
		Input.QueueTouch(1, new Vector2(700f, 100f), TouchPhase.Began);
		Host.Step();
		Assert.True(joystick.IsHidden());
		Input.QueueTouch(1, new Vector2(700f, 100f), TouchPhase.Ended);
		Input.QueueTouch(2, new Vector2(250f, 150f), TouchPhase.Began);
		Host.Step();
		Assert.False(joystick.IsHidden());
		for (int i = 0; i < 30; i++)
		{
			Input.QueueTouch(2, new Vector2(295f, 150f), TouchPhase.Moved);
			Host.Step();
		}
		Assert.True(me.position.x > 3f && Plays("run"));
		Input.QueueTouch(2, new Vector2(295f, 150f), TouchPhase.Ended);
		Host.Step();
		float x = me.position.x;
		Host.Run(0.5f);
		Assert.True(joystick.IsHidden() && me.position.x == x && Plays("idle1"));

		Input.QueueKey(KeyCode.Escape);
		Host.Step();
		Assert.True(GameManager.gameIsPaused && Find<UIButton>("Settings Button 1").OnScreen);
		Input.QueueKey(KeyCode.Escape);
		Host.Run(1f);
		Assert.False(GameManager.gameIsPaused);

		RogueMain.ConnectMOGA();
		Host.Run(0.2f);
		Assert.True(GameManager.GetInstance().IsMogaAvailable() && Find<UIButton>("Attack button").IsHidden());
		for (int i = 0; i < 30; i++)
		{
			Input.QueueAxis("Joystick X", -1f);
			Host.Step();
		}
		Assert.True(me.position.x < x - 3f);
		Input.QueueKey(KeyCode.JoystickButton0);
		Host.Step();
		Assert.True(Plays("swing"));
		Host.Run(1f);
		Input.QueueKey(KeyCode.JoystickButton1);
		Host.Step();
		Assert.True(Plays("blocking"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheCampGuardIsTargetedHitByAKnifeBlockedAndCutDownInACombo()
	{
		NewGame();
		EnemyAI guard = Named<EnemyAI>("Camp Guard");
		WalkTo(0f, -9f);
		Assert.True(RunUntil(() => (guard.transform.position - GameManager.playerTransform.position).magnitude < 2.5f));
		Tap("Target button");
		Host.Step();
		Assert.Same(guard.transform.Find("EnemyTrigger"), Player.lastTarget);
		Assert.False(Find<UIProgressBar>("EnemyHealthBar").IsHidden());

		Tap("Knife button");
		Assert.Equal(19, Hero.offhandWeapon.quantity);
		Assert.True(RunUntil(() => guard.health == 30f - Hero.getTotalOffhandWeaponDamage(), 2f));

		Assert.True(RunUntil(() => guard.imAttackingAnim(), 5f));
		float health = Hero.health;
		Tap("Block button");
		Host.Run(1f);
		Assert.Equal(health, Hero.health);

		bool swing = false, thrust = false;
		Assert.True(AttackUntil(() =>
		{
			swing |= Plays("swing");
			thrust |= Plays("attack3");
			return guard.state == EnemyAI.EnemyState.dead;
		}));
		Assert.True(swing && thrust);
		Assert.Equal(100f, Hero.experience);
		Assert.Equal(1, Hero.totalEnemiesKilled);
		Assert.Empty(Host.errors);
	}

	// Assassination from vanish: the weapon, the level and the assassination damage together.
	[Fact]
	public void AVanishedPlayerAssassinatesTheGuardFromBehindItsBack()
	{
		NewGame();
		EnemyAI guard = Named<EnemyAI>("Camp Guard");
		Tap("Slot 1");
		Host.Step();
		Assert.Equal(PlayerMain.buff.vanish, Player.playerBuff);
		WalkTo(0f, -14.3f, 0.2f);
		Assert.Equal(EnemyAI.EnemyState.guard, guard.state);
		Assert.True(Player.assassinationChecker.canAssassinate);
		float damage = Hero.assassinationDamage + Hero.getTotalMainWeaponDamage() + Hero.level;
		Tap("Attack button");
		Assert.True(Plays("assassination"));
		Assert.Equal(PlayerMain.buff.none, Player.playerBuff);
		Host.Run(1f);
		Assert.Equal(30f - damage, guard.health);
	}

	// A double kill: two kills within 1.5 s give n * 30 + level * 2 experience on top.
	[Fact]
	public void OneSwingThroughTwoSleepingGoblinsGivesTheDoubleKillBonus()
	{
		NewGame();
		WalkTo(-12f, -4f);
		WalkTo(-12f, -9f, 0.1f);
		Tap("Attack button");
		Host.Run(1f);
		Assert.True(Host.All<EnemyAI>().Where(e => e.name.StartsWith("Sleeping Goblin")).All(e => e.state == EnemyAI.EnemyState.dead));
		Assert.Equal(200f, Hero.experience);
		Host.Run(1.5f);
		Assert.Equal(262f, Hero.experience);
		Assert.StartsWith("Text 42!", Find<SpriteText>("Double Kill Text").Text);
	}

	[Fact]
	public void TheAmbushSpawnsGoblinsThatChaseAndHitAndDieForExperienceLootAndTheirPool()
	{
		NewGame();
		WalkTo(20f, -17f);
		Assert.NotNull(Find<UIPanelManager>("Danger Circle Panel Manager").CurrentPanel);
		EnemyAI goblin = null;
		Assert.True(RunUntil(() => (goblin = Host.All<EnemyAI>().FirstOrDefault(e => e.name == "GoblinWarrior1")) != null, 12f));
		Assert.True(PoolManager.Pools["Enemies"].IsSpawned(goblin.transform));
		Assert.Equal("EnemyPool", goblin.transform.parent.name);
		Assert.True(RunUntil(() => Hero.health < Hero.maxHealth, 10f));

		Tap("Target button");
		Assert.True(AttackUntil(() => goblin.state == EnemyAI.EnemyState.dead));
		Host.Run(1.6f);
		int kills = Hero.totalEnemiesKilled;
		Assert.Equal(100f * kills + (kills > 1 ? kills * 30 + 2 : 0), Hero.experience);
		Assert.True(LootBags() >= 1);
		Host.Run(6f);
		Assert.False(goblin.gameObject.active);
		Assert.Empty(Host.errors);
	}

	// The ambush's kill quest, taken from the hunter, links the ambush (LinkQuestToDynamicEnemies):
	// the goblin it spawns counts toward the quest's two kills.
	[Fact]
	public void AnAmbushGoblinCountsForTheKillQuestLinkedToTheAmbush()
	{
		NewGame();
		Accept(21.8f, -8f);
		Assert.True(Hero.iveQuestName(Quest.QuestName.KillSpiders));
		Quest hunt = Find<QuestManager>("Quest " + (int)Quest.QuestName.KillSpiders).currentQuest;
		WalkTo(20f, -17f);
		Assert.True(RunUntil(() => Hero.health < Hero.maxHealth, 12f));
		Tap("Target button");
		Assert.True(AttackUntil(() => Hero.totalEnemiesKilled == 1));
		Assert.Equal(1, hunt.questObjectiveAccomplished);
		Assert.Equal("1 / 2", Find<SpriteText>("Quest Items Collected").Text);
		Assert.Empty(Host.errors);
	}

	// Julien's quest taken by talking to him, the duel starts (JulienDopple): his double stands
	// where he stood and fights, his second steps away (PrepareDoppleg); the double's death
	// completes the quest.
	[Fact]
	public void TakingJuliensQuestPutsHisDoubleInHisPlaceToDuel()
	{
		NewGame();
		WalkTo(40f, -24f);
		WalkTo(47.8f, -30f, 0.2f);
		TalkThrough();
		Tap("Accept Quest Talking Button");
		Assert.True(Hero.iveQuestName(Quest.QuestName.Doppelgangers));
		Host.Step();
		Assert.Null(GameObject.Find("Julien"));
		Assert.Null(GameObject.Find("Julien's Second"));
		EnemyAI double_ = Named<EnemyAI>("Julien Double");
		Assert.True(PoolManager.Pools["Enemies"].IsSpawned(double_.transform));
		Assert.Equal(new Vector3(50f, 0f, -30f), double_.transform.position);
		Assert.True(RunUntil(() => Hero.health < Hero.maxHealth, 8f));
		Tap("Target button");
		Assert.True(AttackUntil(() => double_.state == EnemyAI.EnemyState.dead));
		Assert.True(Hero.hasCompletedQuest(Quest.QuestName.Doppelgangers));
		Assert.Empty(Host.errors);
	}

	// The archer, woken from the path, stays on its rise and shoots: its arrow hurts the player.
	[Fact]
	public void TheGoblinArchersArrowHurtsThePlayer()
	{
		NewGame();
		WalkTo(30f, -36f);
		Assert.True(RunUntil(() => Host.All<GoblinArrowCollision>().Any(a => a.name == "GoblinArrow"), 6f));
		Assert.True(RunUntil(() => Hero.health < Hero.maxHealth, 4f));
		Assert.Equal(new Vector3(30f, 0f, -44f), Named<EnemyAI>("Goblin Archer").transform.position);
		Assert.Empty(Host.errors);
	}

	// An ordinary enemy chasing the player into the village dies there, giving nothing.
	[Fact]
	public void TheSafeZoneKillsTheGuardThatChasesThePlayerHome()
	{
		NewGame();
		EnemyAI guard = Named<EnemyAI>("Camp Guard");
		WalkTo(0f, -9f);
		Assert.True(RunUntil(() => (guard.transform.position - GameManager.playerTransform.position).magnitude < 3f));
		WalkTo(0f, 2f);
		Assert.True(RunUntil(() => guard.state == EnemyAI.EnemyState.dead, 5f));
		Assert.Equal(0f, Hero.experience);
		Assert.Equal(0, Hero.totalEnemiesKilled);
	}

	// Experience for a kill: the level gap (an enemy 3 or more above gives 40 more a level, one 5
	// or more below gives its share and no loot), then 30% more with the "c1" bonus once owned.
	[Fact]
	public void KillExperienceFollowsTheLevelGapAndTheBonusOnlyWhenOwned()
	{
		RogueMain.MarkOwned("c1");
		NewGame();
		EnemyAI[] goblins = { Named<EnemyAI>("Sleeping Goblin 1"), Named<EnemyAI>("Sleeping Goblin 2") };
		goblins[0].enemyLevel = 8;
		goblins[0].die();
		Assert.Equal(Mathf.RoundToInt(380 * 1.3f), Hero.experience);
		int bags = LootBags();
		Hero.level = 10;
		Hero.experience = 0;
		goblins[1].die();
		Assert.Equal(12 + Mathf.RoundToInt(12 * 0.3f), Hero.experience);
		Assert.Equal(bags, LootBags());
	}

	// The guard post's guard comes from the pool and goes back to it six seconds after its death,
	// the post waiting to bring it back; the golden knight is listed as killed for good.
	[Fact]
	public void TheGuardPostGuardGoesBackToItsPoolAndTheGoldenKnightStaysKilled()
	{
		NewGame();
		WalkTo(-22f, 2f);
		EnemyAI guard = null;
		Assert.True(RunUntil(() => (guard = Host.All<EnemyAI>().FirstOrDefault(e => e.name == "Guard")) != null, 3f));
		Assert.True(AttackUntil(() => guard.state == EnemyAI.EnemyState.dead));
		Host.Run(6.5f);
		Assert.False(PoolManager.Pools["Enemies"].IsSpawned(guard.transform));
		Assert.False(Named<SphereCollider>("Guard Post").enabled);

		EnemyAI knight = Named<EnemyAI>("Golden Knight 1");
		WalkTo(-32f, -11f);
		Assert.True(AttackUntil(() => knight.state == EnemyAI.EnemyState.dead, 30f));
		Assert.Contains(new System.Collections.Generic.KeyValuePair<int, int>((int)EnemyAI.EnemyType.GoldenKnight, 1), Hero.permanentEnemiesKilled);
		Assert.Empty(Host.errors);
	}

	// The shrine brings a crusader who swings while the player is near; the pass, a dragon flying
	// over from its start towards its end.
	[Fact]
	public void TheShrineBringsAFightingCrusaderAndThePassAFlyingDragon()
	{
		NewGame();
		WalkTo(12f, -32f);
		Animation crusader = Host.All<Crusader>().Single().transform.parent.animation;
		Assert.True(RunUntil(() => crusader.IsPlaying("CrusaderSwing1") || crusader.IsPlaying("CrusaderSwing2"), 4f));
		WalkTo(-6f, -34f);
		Dragon dragon = Host.All<Dragon>().Single();
		float x = dragon.transform.position.x;
		Host.Run(1f);
		Assert.True(dragon.transform.position.x > x && dragon.animation.IsPlaying("fly"));
		Assert.Empty(Host.errors);
	}

	// The lair brings the dragon boss (and its rocks); after its ground attacks it takes off, and
	// its breath burns the player in front of it once.
	[Fact]
	public void TheDragonBossTakesOffAndItsBreathBurnsThePlayerInFront()
	{
		NewGame();
		WalkTo(-24f, -34.5f);
		DragonBossAI dragon = Host.All<DragonBossAI>().Single();
		Assert.NotNull(GameObject.Find("Dragon Rocks"));
		Assert.True(RunUntil(() => dragon.breathScript.activated, 30f));
		Assert.True(dragon.animation.IsPlaying("fly"));
		float health = Hero.health;
		Host.Run(0.2f);
		Assert.Equal(health - (dragon.explosionDamage - Hero.resistance), Hero.health);
		Assert.False(dragon.breathScript.activated);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void BringingDownTheWatchTowerRaisesTheLevelWithItsGains()
	{
		NewGame();
		float maxHealth = Hero.maxHealth;
		int strength = Hero.strength, dexterity = Hero.dexterity, resistance = Hero.resistance;
		WalkTo(-10f, -22.2f, 0.2f);
		Tap("Target button");
		WatchTower tower = Find<WatchTower>("Tower Top");
		// The hit that takes its life to zero brings it down.
		Assert.True(AttackUntil(() => tower.life <= 0f));
		Assert.Null(GameObject.Find("Watch Tower"));
		Assert.Equal(2, Hero.level);
		Assert.Equal(0f, Hero.experience);
		Assert.Equal(maxHealth + 5f, Hero.maxHealth);
		Assert.Equal(new[] { strength + 1, dexterity + 1, resistance + 1, 1 }, new[] { Hero.strength, Hero.dexterity, Hero.resistance, Hero.skillPoints });
		Assert.False(Find<UIButton>("Player Level Up Icon").IsHidden());
		Assert.Equal("Text 53 2", Find<SpriteText>("Error Text No Border").Text);
		Assert.Empty(Host.errors);
	}

	// The table (level 1 needs 1500, level 2 3000, level 39 15750, past the end the last entry; 3001
	// at level 1 is level 2 with 1501 left), +5 health, +1
	// strength and a skill point a level, dexterity and resistance on even levels only, and
	// nothing past level 40.
	[Fact]
	public void TheExperienceTableLevelGainsAndTheCapAtForty()
	{
		NewGame();
		Assert.Equal(1500f, Hero.getExperienceNextLevel());
		Player.addExperience(1499f);
		Assert.Equal(1, Hero.level);
		Player.addExperience(1502f);
		Assert.Equal(new[] { 2f, 1501f }, new[] { (float)Hero.level, Hero.experience });
		int dexterity = Hero.dexterity;
		float health = Hero.health;
		Assert.Equal(3000f, Hero.getExperienceNextLevel());
		Player.addExperience(3000f);
		Assert.Equal(new[] { 3, dexterity, 2 }, new[] { Hero.level, Hero.dexterity, Hero.skillPoints });
		Assert.Equal(health + 5f, Hero.health);

		Hero.level = 39;
		Assert.Equal(15750f, Hero.getExperienceNextLevel());
		Player.addExperience(100000f);
		Assert.Equal(40, Hero.level);
		Assert.Equal(16000f, Hero.getExperienceNextLevel());
		float experience = Hero.experience;
		Player.addExperience(100000f);
		Assert.Equal(new[] { 40f, experience, 1f }, new[] { (float)Hero.level, Hero.experience, Find<UIProgressBar>("Experience").Value });
	}

	[Fact]
	public void DeathAfterACheckpointShowsTheCauseAndContinueRestoresThePlayerThere()
	{
		NewGame();
		WalkTo(40f, 0f);
		Assert.Equal("Checkpoint 1", GameManager.lastCheckpoint.name);
		WalkTo(40f, -9f);
		Assert.True(RunUntil(() => Player.playerState == PlayerMain.state.death, 20f));
		Assert.Equal("Text 66", Find<SpriteText>("Text Game Over").Text);
		Assert.True(Find<UIButton>("Continue Button").OnScreen);
		Host.Run(2f);
		Tap("Continue Button");
		Host.Run(0.5f);
		Assert.Equal(Hero.maxHealth, Hero.health);
		Assert.Equal(1f, Find<UIProgressBar>("HealthBar").Value);
		Assert.True((GameManager.playerTransform.position - new Vector3(40f, 1f, 0f)).magnitude < 0.1f);
		Assert.True(Player.enabled && Player.playerState == PlayerMain.state.idle);
		WalkTo(40f, -4f);
		Host.Run(3f);
		Assert.Equal(Hero.maxHealth, Hero.health);
		Assert.Empty(Host.errors);
	}

	static void Die(EnemyAI by)
	{
		Player.getHit(1000f, GameManager.playerTransform.position, by, by == null ? null : by.transform, ItemManager.ItemName.none, false);
	}

	// Hits lose the player's resistance but cost half a point at least (all of it when cursed); a
	// block stops what comes from the front; death names the killer; quitting saves and leaves.
	[Fact]
	public void HitsLoseResistanceBlocksStopFrontalOnesAndDeathNamesItsCause()
	{
		NewGame();
		Transform me = GameManager.playerTransform;
		EnemyAI[] by = new[] { "Camp Guard", "Sleeping Goblin 1", "Sleeping Goblin 2", "Undead Knight" }.Select(Named<EnemyAI>).ToArray();
		float health = Hero.health, resistance = Hero.resistance;
		Player.getHit(10f, me.position, by[0], by[0].transform, ItemManager.ItemName.none, false);
		Assert.Equal(health -= 10f - resistance, Hero.health);
		Player.getHit(resistance / 2f, me.position, by[1], by[1].transform, ItemManager.ItemName.none, false);
		Assert.Equal(health -= 0.5f, Hero.health);
		Player.getHit(5f, me.position, by[1], by[1].transform, ItemManager.ItemName.none, false);
		Assert.Equal(health, Hero.health);
		Hero.cursed = true;
		Player.getHit(5f, me.position, by[2], by[2].transform, ItemManager.ItemName.none, false);
		Assert.Equal(health -= 5f, Hero.health);
		Hero.cursed = false;
		Host.Run(1f);
		Tap("Block button");
		Player.getHit(5f, me.TransformPoint(Vector3.forward), by[3], by[3].transform, ItemManager.ItemName.none, false);
		Assert.Equal(health, Hero.health);
		Player.getHit(5f, me.TransformPoint(Vector3.back), by[0], by[0].transform, ItemManager.ItemName.Sword, false);
		Assert.Equal(health -= 5f - resistance, Hero.health);

		Die(Named<EnemyAI>("Golden Knight 1"));
		Assert.Equal("Text 137", Find<SpriteText>("Text Game Over").Text);
		Host.Run(2f);
		Tap("Quit Button");
		Assert.True(RunUntil(() => Host.quitRequested, 5f));
		Assert.True(System.IO.File.Exists(GameManager.getSaveFilePath()));
		Assert.Empty(Host.errors);
	}

	// Continue takes the last checkpoint if nothing stands within 2 of it, else the newest one
	// with nothing within 5, else the spawn point; and it ends the debuffs.
	[Fact]
	public void ContinueChoosesTheLastFreeCheckpointOrTheSpawnPoint()
	{
		NewGame();
		Transform me = GameManager.playerTransform;
		Transform[] checkpoints = { Named<Transform>("Checkpoint 1"), Named<Transform>("Checkpoint 2") };
		foreach (Transform checkpoint in checkpoints)
		{
			GameManager.lastCheckpoint = checkpoint;
			Hero.addCheckpoint(checkpoint.position, checkpoint.rotation);
		}
		Named<Transform>("Sleeping Goblin 1").position = checkpoints[1].position + Vector3.left;
		Die(null);
		Host.Run(2f);
		Tap("Continue Button");
		Host.Run(0.2f);
		Assert.True((me.position - checkpoints[0].position).magnitude < 0.1f);

		Named<Transform>("Sleeping Goblin 2").position = checkpoints[0].position + Vector3.right;
		Player.startPoison(true);
		Assert.True(Hero.poisoned);
		Die(null);
		Host.Run(2f);
		Tap("Continue Button");
		Host.Run(0.2f);
		Assert.True((me.position - Named<Transform>("Spawn Point").position).magnitude < 0.1f);
		Assert.False(Hero.poisoned);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheFinalTriggerBringsTheBossWhoseDeathShowsTheEndToStepThrough()
	{
		NewGame();
		ToTheFinalLevel();
		WalkTo(0f, 16f);
		Assert.True(Player.imTalking);
		for (int i = 0; i < 10 && Player.imTalking; i++)
		{
			Find<UIButton>("Next Talking Button").Tap();
			Host.Run(1f);
		}
		EnemyAI boss = Host.All<EnemyAI>().Single();
		Assert.Equal(EnemyAI.EnemyType.FinalBoss, boss.enemyType);
		Assert.Equal(EnemyAI.EnemyState.inCombat, boss.state);
		Tap("Target button");
		Assert.True(AttackUntil(() => boss.state == EnemyAI.EnemyState.dead));
		UIButton end = Find<UIButton>("Final Text");
		Assert.True(RunUntil(() => end.OnScreen, 4f));
		Assert.Equal("Text 160", end.Text);
		Assert.False(boss.gameObject.active);
		for (int text = 161; text <= 165; text++)
		{
			Tap("Final Text");
			Host.Step();
			Tap("Final Text");
			Assert.Equal(text < 165 ? "Text " + text : "", end.Text);
			Host.Run(3.1f);
		}
		Assert.False(end.OnScreen);
		Assert.Empty(Host.errors);
	}

	// Once the final boss's quest is done, the final trigger brings no boss and no speech.
	[Fact]
	public void TheFinalTriggerBringsNoBossOnceItWasKilled()
	{
		NewGame();
		Hero.addQuestCompleted((int)Quest.QuestName.KillFinalBoss, 8);
		ToTheFinalLevel();
		WalkTo(0f, 18f);
		Host.Run(1f);
		Assert.Empty(Host.All<EnemyAI>());
		Assert.False(Player.imTalking);
	}
}
