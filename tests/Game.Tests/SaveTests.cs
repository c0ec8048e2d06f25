using System;
using System.IO;
using System.Linq;
using com.melvofen.rogue;
using com.unity3d.player;
using UnityEngine;
using Xunit;

// Saving (Save Game, Save and Exit, the silent save on pause, one field), the continue path
// and travel between areas; then the rules: a save survives a restart, a save of another device
// or a missing one is refused, a one-field save keeps the rest.
public class SaveTests : GameTest
{
	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("ANDROID_DEVICE_ID", null);
		base.Dispose();
	}

	static protosave.SaveData SavedGame()
	{
		Assert.True(SaveGame.GetInstance().LoadData(), GameManager.lastSaveError);
		return SaveGame.GetInstance().loadedData;
	}

	// What a save keeps of the player and of the level, as text.
	static string PlayerAndScene()
	{
		Character c = Character.GetInstance();
		Func<ItemManager, string> item = i => i == null ? "-" : i.itemName + "x" + i.quantity;
		return string.Join("\n",
			c.name, c.level, c.experience, c.skillPoints, c.maxHealth, c.health, c.strength, c.dexterity, c.resistance, c.getGold(),
			"cursed " + c.cursed + " poisoned " + c.poisoned,
			"weapons " + item(c.mainWeapon) + " " + item(c.offhandWeapon),
			"inventory " + string.Join(",", c.inventoryList.Select(item)),
			"weapon list " + string.Join(",", c.weaponsList.Select(item)),
			"action bar " + string.Join(",", c.actionBarSlots.Select(s => item(s.currentItemSlot.currentItem))),
			"spells " + string.Join(",", c.currentSpells.Select(item)),
			"quest " + c.currentQuest.questName + " " + string.Join(",", c.currentQuests.Select(q => q == null ? "-" : q.questName + ":" + q.questObjectiveAccomplished)),
			"checkpoints " + string.Join(",", c.checkpoints.Select(p => p.Key)),
			"chests " + string.Join(",", c.myChests.Select(h => h.chestId + (h.wasLooted ? " looted" : " " + string.Join(" ", h.chestContent.Select(item))))),
			"loot " + string.Join(",", GameObject.Find("LootPool").GetComponentsInChildren<TouchLoot>().Select(l => l.getPosition() + ":" + string.Join(" ", l.itemLoot.Select(item)))),
			"at " + GameManager.playerTransform.position + " " + GameManager.playerTransform.eulerAngles);
	}

	[Fact]
	public void SaveGameWithTheNoAdsPurchaseSavesWhereThePlayerIsAndResumes()
	{
		RogueMain.MarkOwned("a1");
		NewGameInLevel4();
		MoveTo(90f, -20f);
		Tap("Menu Button");
		Assert.Equal("Text 135", Find<UIButton>("Settings Button 4").Text);
		Tap("Settings Button 4");
		Host.Run(1f);
		Assert.Equal("Text 136", Find<UIButton>("Save Game Text").Text);
		Assert.Equal(new Vector3(90f, 1f, -20f), (Vector3)SavedGame().world.playerTransformPos);
		Host.Run(1.5f);
		Assert.False(Find<UIButton>("Save Game Text").OnScreen);
		Assert.False(GameManager.playerScript.uiManager.blockInput);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.errors);
	}

	// Save and Exit, the game started again and continued: the same player in the same place of the
	// same level, with what he looted and equipped, and with what the level kept (the checkpoint
	// reached, the chest emptied, the bag left where it dropped).
	[Fact]
	public void SaveAndExitThenContinueAfterARestartGivesBackThePlayerAndTheLevel()
	{
		UnityEngine.Random.seed = 3;
		NewGameInLevel4();
		Character c = Character.GetInstance();
		OpenChest(3);
		Tap("Loot All");
		// Chest 1's golden key taken, its gold left in it; the goblins' bags: the battle sword taken,
		// the shurikens left lying.
		OpenChest(1);
		Tap("Loot Item 2");
		Tap("Loot Item 2");
		KillTheSleepingGoblins();
		Tap("Loot All");
		WalkTo(-12f, -4f);
		Tap("Character Button");
		Assert.True(Find<UIButton>("Weapon Slot 1").DragTo(GameObject.Find("Main Weapon Slot")));
		Tap("Close Player Settings");
		MoveTo(40f, 0f);
		GameManager.playerScript.addExperience(1600f);
		MoveTo(100f, -25f, 30f);
		Assert.Equal(ItemManager.ItemName.BattleSword, c.mainWeapon.itemName);
		Assert.True(c.hasItem(ItemManager.ItemName.HealModerate) && c.hasItem(ItemManager.ItemName.GoldenKey));
		Assert.Equal(2, c.level);

		Tap("Menu Button");
		Assert.Equal("Text 37", Find<UIButton>("Settings Button 4").Text);
		Tap("Settings Button 5");
		Host.Run(1f);
		Assert.Equal("Text 128", Find<UIButton>("Save Game Text").Text);
		Assert.False(Host.quitRequested);
		Host.Run(1.5f);
		Assert.True(Host.quitRequested);
		string saved = PlayerAndScene();
		Assert.Empty(Host.errors);

		Restart();
		Continue();
		Assert.True(RunUntil(() => Playing(4), 20f), string.Join("\n", Host.errors));
		Host.Run(0.5f);
		Assert.Equal(saved, PlayerAndScene());
		// The last checkpoint stays where it was reached, away from the player.
		Assert.Equal(GameObject.Find("Checkpoint 1").transform.position, GameManager.lastCheckpoint.position);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void PausingTheGameOnThePhoneSavesSilentlyInALevelOnly()
	{
		NewGameInLevel4();
		MoveTo(95f, -30f);
		Host.PauseApplication(true);
		Host.PauseApplication(false);
		Assert.Equal(new Vector3(95f, 1f, -30f), (Vector3)SavedGame().world.playerTransformPos);

		// In the loading scene (where a portal leads) the player lives on, but nothing is saved.
		File.Delete(GameManager.getSaveFilePath());
		Application.LoadLevel(2);
		Assert.True(RunUntil(() => Application.loadedLevel == 2));
		Host.PauseApplication(true);
		Assert.False(File.Exists(GameManager.getSaveFilePath()));
		Assert.Empty(Host.errors);
	}

	// The scout offers the cave quest; the portal refuses a character below its level, then counts
	// the quest, saves the player at its return point (though he came facing its way) and takes him
	// through the loading scene to the cave's spawn point; the cave's exit brings him back there.
	// From the cave each portal leads on, as his level allows, to the dungeon, the temple and the
	// final level.
	[Fact]
	public void TheScoutsQuestAndThePortalsLeadToTheCaveAndBackThenOnToTheFinalLevel()
	{
		NewGameInLevel4();
		Character c = Character.GetInstance();
		Accept(59.8f, -60f);
		Assert.True(c.iveQuestName(Quest.QuestName.GoToTheCave));
		MoveTo(70f, -70f);
		Assert.Equal("Text 68 2", Find<SpriteText>("Error Text No Border").Text);
		Assert.True(Playing(4));

		MoveTo(70f, -50f);
		RaiseTo(2);
		ThroughPortal("Cave Portal", 5);
		Assert.Equal(new Vector3(0f, 1f, 0f), GameManager.playerTransform.position);
		Assert.True(c.hasCompletedQuest(Quest.QuestName.GoToTheCave));
		Assert.Equal(50, c.getGold());
		protosave.SaveData save = SavedGame();
		Assert.Equal(5, save.currentLevel);
		Assert.Equal(new Vector3(70f, 1f, -64f), (Vector3)save.world.playerTransformPos);

		ThroughPortal("Cave Exit", 4);
		Assert.Equal(new Vector3(70f, 1f, -64f), GameManager.playerTransform.position);
		Assert.Equal(4, SavedGame().currentLevel);

		ToTheFinalLevel();
		Assert.Equal(8, SavedGame().currentLevel);
		Assert.Empty(Host.errors);
	}

	// A save of another device is refused (text 152), and so is a save gone before the loading
	// scene reads it (text 151): the loading screen shows why and goes no further.
	[Fact]
	public void ContinuingRefusesASaveOfAnotherDeviceAndAMissingSave()
	{
		Environment.SetEnvironmentVariable("ANDROID_DEVICE_ID", "phone-1");
		NewGameInLevel4();
		Host.PauseApplication(true);

		Restart();
		Environment.SetEnvironmentVariable("ANDROID_DEVICE_ID", "phone-2");
		Continue();
		Assert.True(RunUntil(() => Application.loadedLevel == 2));
		Host.Run(3f);
		Assert.Equal("Text 152", Find<SpriteText>("Tip Text").Text);
		Assert.Equal(2, Application.loadedLevel);

		Restart();
		StartAtMenu();
		Tap("Start Button");
		Host.Run(0.5f);
		File.Delete(GameManager.getSaveFilePath());
		Tap("Start Button");
		Assert.True(RunUntil(() => Application.loadedLevel == 2));
		Host.Run(3f);
		Assert.Equal("Text 151", Find<SpriteText>("Tip Text").Text);
		Assert.Equal(2, Application.loadedLevel);
	}

	// Gold bought (the phone's answer 101) saves only the gold into the existing save; a save that
	// can't be read is left as it is.
	[Fact]
	public void SavingOneFieldKeepsEveryOtherFieldAndNeverOverwritesAnUnreadableSave()
	{
		NewGameInLevel4();
		MoveTo(95f, -30f);
		Host.PauseApplication(true);
		MoveTo(100f, -40f);
		GameManager.playerScript.addExperience(1600f);
		UnityPlayer.UnitySendMessage("PauseMenu", "handle", "101");
		Host.Step();
		Host.Step();
		protosave.SaveData save = SavedGame();
		Assert.Equal(1000, save.color);
		Assert.Equal(1, save.level);
		Assert.Equal("Garrett", save.name);
		Assert.Equal(new Vector3(95f, 1f, -30f), (Vector3)save.world.playerTransformPos);
		Assert.Equal(ItemManager.ItemName.MinorHeal, (ItemManager.ItemName)save.bottomSlots[1].itemName);
		Assert.Empty(Host.errors);

		byte[] unreadable = { 1, 2, 3 };
		File.WriteAllBytes(GameManager.getSaveFilePath(), unreadable);
		Assert.False(SaveGame.GetInstance().SaveData("color", 5));
		Assert.Equal(unreadable, File.ReadAllBytes(GameManager.getSaveFilePath()));
	}
}
