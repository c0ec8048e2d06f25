/*
 * Checks the save format without the engine host. RoundTrip writes a SaveData with MySerializer
 * into a memory stream, rewinds it and reads it back, and the test then compares the copy field
 * for field. The data covers player stats, one quest with its objective lists, an inventory
 * holding an item marked isNull, and a cave scene with a checkpoint position, a rotation and a
 * chest. Fields left unset are checked to come back false or null.
 */
using System.IO;
using protosave;
using UnityEngine;
using Xunit;

// The save format that saving and loading rest on: a SaveData written by MySerializer and read back.
public class SaveFormatTests
{
	static SaveData RoundTrip(SaveData data)
	{
		MySerializer formatter = new MySerializer();
		using(MemoryStream ms = new MemoryStream())
		{
			formatter.Serialize(ms, data);
			// Rewinds the stream; without this, the read would start at the stream's end.
			ms.Position = 0;
			return (SaveData)formatter.Deserialize(ms, null, typeof(SaveData));
		}
	}

	[Fact]
	public void SaveDataWithStatsQuestItemAndSceneReadsBackFieldForField()
	{
		SaveData data = new SaveData();
		data.name = "Rogue";
		data.did = "device-1";
		data.currentLevel = 5;
		data.level = 7;
		data.experience = 1234.5f;
		data.maxHealth = 130f;
		data.health = 97.25f;
		data.strength = 12;
		data.color = 640;
		data.poisoned = true;
		MyCurrentQuests quest = new MyCurrentQuests();
		quest.questName = 3;
		quest.questSceneLevel = 4;
		quest.questObjectiveAccomplished = 2;
		quest.questObjectiveAccomplishedId.Add(17);
		quest.questObjectiveAccomplishedActive.Add(true);
		data.currentQuests.Add(quest);
		MyItem potion = new MyItem();
		potion.itemName = 9;
		potion.quantity = 3;
		potion.damageBonif = 1.5f;
		data.inventoryList.Add(potion);
		// An item marked isNull still takes its place in the list, so two entries come back.
		data.inventoryList.Add(new MyItem { isNull = true });
		SceneWorld cave = new SceneWorld();
		// Engine vectors and rotations are stored through casts to MyVector3 and MyQuaternion, and
		// cast back after reading.
		cave.checkpointsPos.Add((MyVector3)new Vector3(1f, 2f, -3f));
		cave.checkpointsRot.Add((MyQuaternion)Quaternion.Euler(0f, 90f, 0f));
		cave.chest.Add(new MyChest(4, true));
		data.caveScene = cave;

		SaveData read = RoundTrip(data);

		Assert.Equal("Rogue", read.name);
		Assert.Equal("device-1", read.did);
		Assert.Equal(5, read.currentLevel);
		Assert.Equal(7, read.level);
		Assert.Equal(1234.5f, read.experience);
		Assert.Equal(130f, read.maxHealth);
		Assert.Equal(97.25f, read.health);
		Assert.Equal(12, read.strength);
		Assert.Equal(640, read.color);
		Assert.True(read.poisoned);
		// Never set, so it comes back false.
		Assert.False(read.cursed);
		MyCurrentQuests q = Assert.Single(read.currentQuests);
		Assert.Equal(3, q.questName);
		Assert.Equal(4, q.questSceneLevel);
		Assert.Equal(2, q.questObjectiveAccomplished);
		Assert.Equal(17, Assert.Single(q.questObjectiveAccomplishedId));
		Assert.True(Assert.Single(q.questObjectiveAccomplishedActive));
		Assert.Equal(2, read.inventoryList.Count);
		Assert.Equal(9, read.inventoryList[0].itemName);
		Assert.Equal(3, read.inventoryList[0].quantity);
		Assert.Equal(1.5f, read.inventoryList[0].damageBonif);
		Assert.True(read.inventoryList[1].isNull);
		// A SaveData saved without a world or a main weapon reads both back as null.
		Assert.Null(read.world);
		Assert.Null(read.mainWeapon);
		Vector3 checkpoint = (Vector3)Assert.Single(read.caveScene.checkpointsPos);
		Assert.Equal(new Vector3(1f, 2f, -3f), checkpoint);
		Quaternion rotation = (Quaternion)Assert.Single(read.caveScene.checkpointsRot);
		Quaternion expected = Quaternion.Euler(0f, 90f, 0f);
		// The rotation is compared component by component, exactly.
		Assert.Equal(new float[] { expected.x, expected.y, expected.z, expected.w }, new float[] { rotation.x, rotation.y, rotation.z, rotation.w });
		MyChest chest = Assert.Single(read.caveScene.chest);
		Assert.Equal(4, chest.id);
		Assert.True(chest.wasLooted);
		// A chest built without contents reads back as an empty list, and the unset checkpoint
		// position stays null.
		Assert.Empty(chest.chestContent);
		Assert.Null(read.caveScene.lastCheckpointPos);
	}
}
