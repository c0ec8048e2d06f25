/*
 * Plays level 4's quests through the same touch steps a player uses: walk to a character with
 * MoveTo, tap Talk, tap the content area to finish a line, tap Next to go on, then Accept or
 * Decline. The first group follows each kind of job from start to end, checking talk texts, gold,
 * experience, quest slots and the quest objects that appear or vanish. The second group calls
 * Character and Quest directly to pin the rules underneath: five slots, no quest held twice,
 * objectives counted only while their quest is held, and what a save keeps.
 */
using System.Linq;
using com.melvofen.rogue;
using UnityEngine;
using Xunit;

// Quests and talking to characters, reading, prompts and actions, on level 4's characters
// (play/Level4Quests.cs); then the rules they rest on.
public class QuestTests : GameTest
{
	// ---- the jobs ----

	[Fact]
	public void TalkingStepsThroughTheLinesAndTheQuestOfferIsDeclinedThenAccepted()
	{
		NewGameInLevel4();
		NPCConversation kergan = Find<NPCConversation>("Kergan");
		// Eryn is absent until Kergan's quest is accepted.
		Assert.True(GameObject.Find("Eryn") == null);
		MoveTo(-22.2f, 20f);
		// Standing at this spot brings up the Talk button.
		Assert.Equal("Text 50", Find<UIButton>("Talk Button").Text);
		Tap("Talk Button");
		Host.Run(0.3f);
		SpriteText name = Find<SpriteText>("Talking Name"), content = Find<SpriteText>("Talking Content");
		Assert.Equal("Name 1", name.Text);
		// The first line is still being written out; tapping the content area shows it whole.
		Assert.NotEqual("Talk 10", content.Text);
		Tap("Talking Content Area");
		Assert.Equal("Talk 10", content.Text);
		Tap("Next Talking Button");
		Host.Run(1f);
		// The second line is the player's, shown under his typed name.
		Assert.Equal("Garrett", name.Text);
		Assert.Equal("Talk 11", content.Text);
		Tap("Next Talking Button");
		Host.Run(1f);
		// On the last line the Next button's label changes, and the next tap opens the quest
		// offer.
		Assert.Equal("Text 8", Find<UIButton>("Next Talking Button").Text);
		Tap("Next Talking Button");
		Assert.Equal("Text 46 - Quest 2", name.Text);
		Assert.Equal("Text 45", content.Text);

		Tap("Decline Quest Talking Button");
		Assert.False(content.OnScreen);
		Assert.False(Character.GetInstance().iveQuestName(Quest.QuestName.KerganRing));
		// Declining holds no quest and leaves Kergan at conversation 0, so he offers the quest
		// again.
		Assert.Equal(0, kergan.currentConversation);

		// Walking away and back brings the Talk button up again.
		MoveTo(-10f, 20f);
		MoveTo(-22.2f, 20f);
		TalkThrough();
		Tap("Accept Quest Talking Button");
		Assert.False(content.OnScreen);
		Assert.Equal(Quest.QuestName.KerganRing, Character.GetInstance().currentQuest.questName);
		// Accepting shows a notice naming the quest and spawns the first ring object.
		Assert.Equal("Text 52 Quest 2", Find<SpriteText>("Error Text No Border").Text);
		Assert.True(GameObject.Find("Ring QuestObject 1") != null);
		// Eryn shows up at her teleport point, her agent off.
		GameObject eryn = GameObject.Find("Eryn");
		Assert.Equal(new Vector3(-50f, 1f, 28f), eryn.transform.position);
		Assert.False(eryn.GetComponent<NavMeshAgent>().enabled);
		Assert.Equal(1, kergan.currentConversation);
		// The player's npcInfo records Kergan at conversation 1 and unable to talk.
		Assert.Contains(Character.GetInstance().npcInfo, n => n.name == "Kergan" && n.currentConversation == 1 && !n.canTalk);

		// Nothing more to say until the ring is found; the help pages came with the first talk only.
		MoveTo(-10f, 20f);
		MoveTo(-22.2f, 20f);
		Assert.False(Find<UIButton>("Talk Button").OnScreen);
		// The help pages don't open again on this second visit.
		Assert.False(Find<UIButton>("Close Help").OnScreen);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void QuestObjectsAndAReadingCountTowardTheQuestWhichPaysAndWakesItsCharacter()
	{
		NewGameInLevel4();
		Accept(-22.2f, 20f);
		SpriteText counter = Find<SpriteText>("Quest Items Collected");
		MoveTo(-30f, 28.5f);
		// Walking onto a ring picks it up: the counter rises and that ring object is removed.
		Assert.Equal("1 / 3", counter.Text);
		Assert.True(GameObject.Find("Ring QuestObject 1") == null);
		MoveTo(-30f, 11.5f);
		Assert.Equal("2 / 3", counter.Text);

		MoveTo(-41.8f, 20f);
		// The character at this spot offers a reading, labelled Text 72, which counts toward the
		// quest.
		Assert.Equal("Text 72", Find<UIButton>("Talk Button").Text);
		Tap("Talk Button");
		Tap("Talking Content Area");
		Assert.Equal("Text 120", Find<SpriteText>("Talking Content").Text);
		Assert.Equal(0, Character.GetInstance().getGold());
		Tap("Next Talking Button");
		// Tapping Next pays 120 gold, completes KerganRing and frees its slot.
		Assert.Equal(120, Character.GetInstance().getGold());
		Assert.True(Character.GetInstance().hasCompletedQuest(Quest.QuestName.KerganRing));
		Assert.False(Character.GetInstance().iveQuestName(Quest.QuestName.KerganRing));
		Assert.Equal("Text 71 Quest 2", Find<SpriteText>("Error Text No Border").Text);

		// Kergan talks again, with his next quest.
		Accept(-22.2f, 20f);
		Assert.Equal(Quest.QuestName.Undeads, Character.GetInstance().currentQuest.questName);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AFinishedQuestLeadsToItsNextQuestWhichEndsWithThePlayersThoughts()
	{
		NewGameInLevel4();
		Character c = Character.GetInstance();
		NPCScript assistant = Find<NPCScript>("The Assistant");
		Accept(-22.2f, 45f);
		// While her quest is held, the Assistant can't be talked to.
		Assert.False(assistant.canTalk);
		MoveTo(-35f, 46f);
		Assert.True(c.currentQuest.getInsideQuestArea());
		// The slot is noted before completion, because the follow-up quest takes over that same
		// slot.
		int slot = c.findQuestId(c.currentQuest);
		float experience = c.experience;
		MoveTo(-35f, 54.5f);
		// Reaching this point completes the quest and pays 60 experience.
		Assert.Equal(experience + 60f, c.experience);
		Assert.Equal(Quest.QuestName.TheAssistantCorpse, c.currentQuests[slot].questName);
		Assert.Same(c.currentQuests[slot], c.currentQuest);
		Assert.True(c.currentQuest.isQuestActive());
		Assert.Equal("Text 95 Quest 6", Find<SpriteText>("Error Text No Border").Text);
		// While the corpse is looked for, she talks again.
		Assert.True(assistant.canTalk);
		Assert.Equal(1, assistant.getNPCConversation().currentConversation);

		MoveTo(-45f, 54.5f);
		// Reaching the corpse pays 80 gold and empties the slot, and then the player's own lines
		// open under his name.
		Assert.Equal(80, c.getGold());
		Assert.Null(c.currentQuests[slot]);
		Assert.Equal("Garrett", Find<SpriteText>("Talking Name").Text);
		Tap("Talking Content Area");
		Assert.Equal("Talk 23", Find<SpriteText>("Talking Content").Text);
		LinesThrough();
		Assert.False(Find<SpriteText>("Talking Content").OnScreen);
		// After those lines, the Assistant can be talked to again.
		Assert.True(assistant.canTalk);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheJournalActivatesAndDeletesSideQuestsButNotTheMainOne()
	{
		NewGameInLevel4();
		Character c = Character.GetInstance();
		// The reward icon starts as an empty slot.
		Assert.Same(GameManager.playerScript.emptySlotMat, Find<UIButton>("Journal Reward Icon").renderer.sharedMaterial);
		Accept(-22.2f, 20f);
		Accept(-22.2f, 45f);
		Tap("Journal Button");
		Host.Run(0.5f);
		// The first row holds the main quest (label Text 17), then come the held quests in the
		// order they were accepted, then blank rows for empty slots.
		Assert.Equal(new[] { "Text 17", "Quest 2", "Quest 5", "", "" }, Enumerable.Range(1, 5).Select(i => Find<UIButton>("Journal Quest " + i).Text));
		Tap("Journal Quest 2");
		Assert.Equal("Quest 2", Find<SpriteText>("Journal Title").Text);
		// The selected quest's reward and counter are shown: 120 gold, and none of its three
		// objectives done.
		Assert.Equal("+120", Find<SpriteText>("Journal Reward Value").Text);
		Assert.Equal("0/3", Find<SpriteText>("Journal Counter").Text);
		Tap("Journal Activate Quest");
		Assert.Equal(Quest.QuestName.KerganRing, c.currentQuest.questName);
		// Activating a quest closes the journal.
		Assert.False(Find<UIButton>("Journal Quest 1").OnScreen);

		Tap("Journal Button");
		Tap("Journal Quest 1");
		// The main quest has no Delete button.
		Assert.True(Find<UIButton>("Journal Delete Quest").IsHidden());
		Tap("Journal Quest 3");
		Tap("Journal Delete Quest");
		// Deleting TheAssistantGoHouse empties its row, removes its quest object and puts the
		// Assistant back at her first conversation.
		Assert.False(c.iveQuestName(Quest.QuestName.TheAssistantGoHouse));
		Assert.Equal("", Find<UIButton>("Journal Quest 3").Text);
		Assert.True(GameObject.Find("House QuestObject 1") == null);
		NPCScript assistant = Find<NPCScript>("The Assistant");
		Assert.Equal(0, assistant.getNPCConversation().currentConversation);
		Assert.True(assistant.canTalk);
		Tap("Close Journal");
		// Closing the journal leaves time running at normal speed.
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheGraveyardClosesOnThePlayerGivesItsQuestAndOpensAgain()
	{
		NewGameInLevel4();
		Character c = Character.GetInstance();
		Animation door = Find<Animation>("Graveyard Door South");
		MoveTo(-80f, 25.8f);
		// Entering the graveyard plays the south door's closing animation and turns on the wall
		// collider.
		Assert.True(door.IsPlaying("close_south_A"));
		Assert.True(Find<BoxCollider>("Graveyard Wall").enabled);
		// The quest is only given after a second.
		Host.Run(1f);
		Assert.Equal(Quest.QuestName.Graveyard, c.currentQuest.questName);
		Assert.Equal("Text 52 Quest 3", Find<SpriteText>("Error Text No Border").Text);
		Tap("Talking Content Area");
		Assert.Equal("Talk 60", Find<SpriteText>("Talking Content").Text);
		LinesThrough();

		float experience = c.experience;
		MoveTo(-85f, 35.5f);
		// Once both points are reached, the quest completes and pays 100 experience.
		MoveTo(-75f, 35.5f);
		Assert.Equal(experience + 100f, c.experience);
		Assert.True(c.hasCompletedQuest(Quest.QuestName.Graveyard));
		Assert.True(door.IsPlaying("open_south_A"));
		Assert.True(Find<BoxCollider>("Graveyard Wall").enabled);
		MoveTo(-80f, 42.3f);
		// The door's opening animation plays at once, but the wall collider stays on until the
		// player walks to this point.
		Assert.False(Find<BoxCollider>("Graveyard Wall").enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PrayingEatingAndTheGallowsRunFromTheTalkButton()
	{
		NewGameInLevel4();
		Character c = Character.GetInstance();
		float experience = c.experience;
		MoveTo(-57.8f, 20f);
		Assert.Equal("Text 67", Find<UIButton>("Talk Button").Text);
		Tap("Talk Button");
		// Praying shows a progress bar for under two seconds, then pays 25 experience.
		Assert.True(Find<UIProgressBar>("Pray Progress Bar").OnScreen);
		Host.Run(2f);
		Assert.False(Find<UIProgressBar>("Pray Progress Bar").OnScreen);
		Assert.Equal(experience + 25f, c.experience);
		MoveTo(-45f, 20f);
		MoveTo(-57.8f, 20f);
		// A second visit offers no prayer.
		Assert.False(Find<UIButton>("Talk Button").OnScreen);

		c.health = c.maxHealth - 30f;	// hurt on the way
		MoveTo(-57.8f, 35f);
		Assert.Equal("Text 80", Find<UIButton>("Talk Button").Text);
		Tap("Talk Button");
		Host.Run(2f);
		// Eating restores 20 of the 30 lost, so health ends 10 below the maximum.
		Assert.Equal(c.maxHealth - 10f, c.health);
		Assert.Contains(1, c.eatDeactivated);

		MoveTo(-57.8f, 50f);
		Assert.Equal("Text 90", Find<UIButton>("Talk Button").Text);
		Tap("Talk Button");
		Tap("Talking Content Area");
		// The gallows opens the player's own lines, under his name.
		Assert.Equal("Talk 50", Find<SpriteText>("Talking Content").Text);
		Assert.Equal("Garrett", Find<SpriteText>("Talking Name").Text);
		LinesThrough();
		Assert.False(Find<SpriteText>("Talking Content").OnScreen);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ACreditorAsksForGoldTakesItWhenThereIsEnoughAndTheQuestIsDone()
	{
		NewGameInLevel4();
		Character c = Character.GetInstance();
		Accept(-22.2f, 70f);
		MoveTo(-37.2f, 70f);
		Tap("Talk Button");
		Assert.Equal("Talk 32", Find<SpriteText>("Talking Content").Text);
		// Only Accept and Decline are offered here; Next stays hidden.
		Assert.True(Find<UIButton>("Next Talking Button").IsHidden());
		Tap("Accept Quest Talking Button");
		// Accepting without the gold makes the player hold TormusGold and shows Text 121.
		Assert.Equal("Text 121", Find<SpriteText>("Error Text No Border").Text);
		Assert.True(c.iveQuestName(Quest.QuestName.TormusGold));

		c.addGold(150);	// found on the way
		MoveTo(-30f, 70f);
		MoveTo(-37.2f, 70f);
		Tap("Talk Button");
		float experience = c.experience;
		Tap("Accept Quest Talking Button");
		// With 150 gold, accepting takes 100, leaving 50; it also pays 40 experience and moves the
		// creditor to conversation 1.
		Assert.Equal(50, c.getGold());
		Assert.Equal(experience + 40f, c.experience);
		Assert.True(c.hasCompletedQuest(Quest.QuestName.TormusGold));
		Assert.Equal(1, Find<NPCConversation>("Tormus Creditor").currentConversation);

		MoveTo(-30f, 70f);
		MoveTo(-37.2f, 70f);
		Tap("Talk Button");
		Assert.Equal("Talk 33", Find<SpriteText>("Talking Content").Text);
		Tap("Decline Quest Talking Button");
		// On the later visit, declining takes no gold.
		Assert.Equal(50, c.getGold());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ACharacterWalksAwayAfterTalkingAndAnotherStartsAFight()
	{
		NewGameInLevel4();
		NPCScript georges = Find<NPCScript>("Old Georges");
		MoveTo(-22.2f, 95f);
		TalkThrough();
		Assert.False(georges.canTalk);
		// After talking, Old Georges starts running and can't be talked to.
		Assert.True(georges.animation.IsPlaying("run"));
		Assert.Contains(Character.GetInstance().npcInfo, n => n.name == "Old Georges" && n.currentConversation == 1);
		Assert.True(RunUntil(() => georges.canTalk, 6f));
		// Within six seconds he is within a unit of (-20, 1, 110) and can talk again.
		Assert.True((georges.transform.position - new Vector3(-20f, 1f, 110f)).magnitude < 1f);
		MoveTo(-22.2f, 110f);
		Tap("Talk Button");
		Tap("Talking Content Area");
		Assert.Equal("Talk 42", Find<SpriteText>("Talking Content").Text);
		LinesThrough();

		MoveTo(-12.2f, 125f);
		MoveTo(-22.2f, 125f);
		TalkThrough();
		Assert.False(Find<NPCScript>("Bandit Chief").canTalk);
		Host.Run(0.5f);
		// Talking to the Bandit Chief puts a spawned Bandit into combat within half a second.
		Assert.Equal(EnemyAI.EnemyState.inCombat, Find<EnemyAI>("Bandit(Clone)").state);
		Assert.Empty(Host.errors);
	}

	// ---- the rules ----

	[Fact]
	public void AtMostFiveQuestsAreHeldNoneTwiceAndAFullJournalRefusesAnOffer()
	{
		NewGameInLevel4();
		Character c = Character.GetInstance();
		foreach (Quest.QuestName q in new[] { Quest.QuestName.KerganRing, Quest.QuestName.Undeads, Quest.QuestName.TormusGold, Quest.QuestName.Graveyard })
			Assert.True(c.addQuest(Manager(q).currentQuest));
		// Adding the main quest a second time is refused.
		Assert.False(c.addQuest(Manager(Quest.QuestName.InitialQuest).currentQuest));

		Accept(-22.2f, 45f);
		Assert.False(c.iveQuestName(Quest.QuestName.TheAssistantGoHouse));
		// A quest offered to a full journal is not added; the Error 22 popup shows instead.
		Assert.Equal("Error 22", Find<UIButton>("Popup Window").Text);
		NPCScript assistant = Find<NPCScript>("The Assistant");
		Assert.Equal(0, assistant.getNPCConversation().currentConversation);
		Assert.True(assistant.canTalk);
		// No quest object is spawned, and the Assistant stays at conversation 0.
		Assert.True(GameObject.Find("House QuestObject 1") == null);
		Tap("Popup OK");
		// Tapping OK restores normal time speed.
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ObjectivesCountOnlyForAHeldQuestAndCompleteItOnceBackToTheMainQuest()
	{
		NewGameInLevel4();
		Character c = Character.GetInstance();
		Quest ring = Manager(Quest.QuestName.KerganRing).currentQuest;
		ring.addObjectiveCompleted(1, false);
		// An objective completed while its quest isn't held doesn't count.
		Assert.Equal(0, ring.getCurrentObjectivesAccomplished());
		Assert.True(c.addQuest(ring));
		ring.addObjectiveCompleted(1, false);
		ring.addObjectiveCompleted(1, false);
		Assert.Single(ring.objectiveAccomplishedId);
		Assert.Equal(2, ring.getCurrentObjectivesAccomplished());

		// Kills: each calls the quest linked to the enemy (EnemyAI.die).
		Quest undead = Manager(Quest.QuestName.Undeads).currentQuest;
		Assert.True(c.addQuest(undead));
		// Adding a quest makes it the current one.
		Assert.Same(undead, c.currentQuest);
		undead.addObjectiveCompleted();
		undead.addObjectiveCompleted();
		Assert.Equal("2 / 3", Find<SpriteText>("Quest Items Collected").Text);
		float experience = c.experience;
		undead.addObjectiveCompleted();
		// The third kill completes Undeads: it pays 90 experience, frees the slot, lets Kergan
		// talk, and makes the main quest current and active again.
		Assert.Equal(experience + 90f, c.experience);
		Assert.True(c.hasCompletedQuest(Quest.QuestName.Undeads));
		Assert.False(c.iveQuestName(Quest.QuestName.Undeads));
		Assert.True(Find<NPCScript>("Kergan").canTalk);
		Assert.Equal(Quest.QuestName.InitialQuest, c.currentQuest.questName);
		Assert.True(c.currentQuest.isQuestActive());
		undead.addObjectiveCompleted();
		// A kill after completion pays nothing more.
		Assert.Equal(experience + 90f, c.experience);
		Assert.Equal(2, undead.getCurrentObjectivesAccomplished());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheConversationEachCharacterReachedAndTheQuestsAreKeptThroughASave()
	{
		NewGameInLevel4();
		Accept(-22.2f, 20f);
		MoveTo(-30f, 28.5f);
		MoveTo(-22.2f, 95f);
		TalkThrough();
		Assert.True(RunUntil(() => Find<NPCScript>("Old Georges").canTalk, 6f));
		MoveTo(-80f, 25.8f);
		Host.Run(1f);
		LinesThrough();
		MoveTo(-85f, 35.5f);
		MoveTo(-75f, 35.5f);
		MoveTo(-80f, 42.3f);

		// By this point one ring has been found, Old Georges has moved and the graveyard is done;
		// the Assistant was never talked to.
		SaveExitAndContinue();
		Character c = Character.GetInstance();
		Assert.Equal(1, Find<NPCConversation>("Kergan").currentConversation);
		Assert.False(Find<NPCScript>("Kergan").canTalk);
		Assert.Equal(1, Find<NPCConversation>("Old Georges").currentConversation);
		// Old Georges is put back at the point he ran to.
		Assert.Equal(new Vector3(-20f, 1f, 110f), GameObject.Find("Old Georges").transform.position);
		Assert.Equal(0, Find<NPCConversation>("The Assistant").currentConversation);
		// One objective of the ring quest survives the save, and only the ring not yet found is
		// placed again.
		Assert.Equal(1, c.currentQuests.Single(q => q != null && q.questName == Quest.QuestName.KerganRing).questObjectiveAccomplished);
		Assert.True(GameObject.Find("Ring QuestObject 1") == null);
		Assert.True(GameObject.Find("Ring QuestObject 2") != null);
		Assert.True(c.hasCompletedQuest(Quest.QuestName.Graveyard));
		Assert.True(GameObject.Find("Graveyard Doors Opened") != null);
		// Quest 1 still open, its fallen tree still blocks the road.
		Assert.True(GameObject.Find("Fallen Tree") != null);
		Assert.Empty(Host.errors);
	}

	// ---- steps ----

	// Save and Exit from the pause menu; the game started again and continued.
	void SaveExitAndContinue()
	{
		// Settings Button 5 is Save and Exit; the steps wait up to five seconds for the quit,
		// start the game again and continue the save into level 4.
		Tap("Menu Button");
		Tap("Settings Button 5");
		Assert.True(RunUntil(() => Host.quitRequested, 5f));
		Restart();
		Continue();
		Assert.True(RunUntil(() => Playing(4), 20f), string.Join("\n", Host.errors));
		Host.Run(1f);
	}

	/// <summary>
	/// Finds a quest's manager by the quest's enum number; for example, a quest whose value is 2 is
	/// found under "Quest 2".
	/// </summary>
	static QuestManager Manager(Quest.QuestName name) { return Find<QuestManager>("Quest " + (int)name); }
}
