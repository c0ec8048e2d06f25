/*
 * Drives the main menu as a player would: each test starts at the menu, taps named widgets, moves
 * simulated time on with Host.Run or RunUntil, and then checks scene numbers, stored preferences,
 * the player's kit and what the host recorded (errors, opened links, a quit request). A widget can
 * only be tapped once the timed transition before it has finished, so the waits between taps are
 * part of each path.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The main menu, and the new-game path through the loading scene into level 4.
public class MenuTests : GameTest
{
	[Fact]
	public void ANewGameWithATypedNameAndTheDefaultDisciplineReachesLevelFourWithTheKit()
	{
		StartAtMenu();
		// A name made only of spaces keeps Next hidden.
		NameTyped("  ");
		Assert.True(Find<UIButton>("Next Button").IsHidden());
		// The surrounding spaces are trimmed: the name stored below is "Garrett".
		Find<UITextField>("Name Field").Type(" Garrett ");
		Tap("Next Button");
		Host.Run(3f);
		Assert.Equal("Text 5", Find<SpriteText>("Shadows Button Label").Text);
		Tap("Play Button");

		// If the wait times out, the message lists the host's errors.
		Assert.True(RunUntil(() => Playing(4), 20f), string.Join("\n", Host.errors));
		Host.Run(1f);
		Assert.Equal("Garrett", PreviewLabs.PlayerPrefs.GetString("DEFAULTNAME"));
		Assert.False(GameManager.loadSaveGame);
		Character character = Character.GetInstance();
		Assert.Equal(ItemManager.ItemName.Vanish, character.actionBarSlots[0].currentItemSlot.currentItem.itemName);
		ItemManager heal = character.actionBarSlots[1].currentItemSlot.currentItem;
		Assert.Equal(ItemManager.ItemName.MinorHeal, heal.itemName);
		Assert.Equal(3, heal.quantity);
		Assert.Equal(ItemManager.ItemName.Sword, character.mainWeapon.itemName);
		Assert.Equal(ItemManager.ItemName.ThrowKnife, character.offhandWeapon.itemName);
		Vector3 spawn = GameObject.Find("Spawn Point").transform.position;
		// The player stands within 1.5 units of the spawn point.
		Assert.True((GameManager.playerTransform.position - spawn).magnitude < 1.5f);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheLoadingSceneShowsTipsAndProgressAndLoadsThePlayerBundleOncePerRun()
	{
		StartAtMenu();
		NameTyped("Garrett");
		Tap("Next Button");
		Host.Run(3f);
		Tap("Play Button");
		Assert.True(RunUntil(() => Application.loadedLevel == 2));
		// One more step, so the tip text is set before it is read.
		Host.Step();
		Assert.StartsWith("Tip ", Find<SpriteText>("Tip Text").Text);
		UIProgressBar progress = Find<UIProgressBar>("Loading Progress Bar");
		Assert.True(RunUntil(() => Application.loadedLevel == -1, 20f));
		// The bar was found while the loading scene ran, and is read after loadedLevel has reached
		// -1.
		Assert.True(progress.Value > 0.5f);

		// Entering the loading scene a second time in one run must not add a second object tagged
		// MainPlayer.
		Application.LoadLevel(2);
		Assert.True(RunUntil(() => Application.loadedLevel == 2));
		Assert.True(RunUntil(() => Application.loadedLevel == -1, 20f), string.Join("\n", Host.errors));
		Assert.Single(GameObject.FindGameObjectsWithTag("MainPlayer"));
	}

	[Fact]
	public void TheStoredNameIsOfferedAgainAndASaveBringsTheContinueChoice()
	{
		PreviewLabs.PlayerPrefs.SetString("DEFAULTNAME", "Garrett");
		PreviewLabs.PlayerPrefs.Flush();
		// The name is flushed and reloaded before the menu starts, so the menu reads it from the
		// store.
		PreviewLabs.PlayerPrefs.Reload();
		StartAtMenu();
		NameTyped("Garrett");
		Assert.Equal("Garrett", Find<UITextField>("Name Field").Text);
		Assert.False(Find<UIButton>("Next Button").IsHidden());

		Directory.CreateDirectory(data);
		// Only a single byte is written at the save path; the checks below show that Start then
		// takes the continue route, with levelToLoad 4.
		File.WriteAllBytes(GameManager.getSaveFilePath(), new byte[] { 1 });
		Tap("Name Back Button");
		Host.Run(2.2f);
		Tap("Start Button");
		Host.Run(0.5f);
		Tap("Start Button");
		Assert.True(RunUntil(() => Application.loadedLevel == 2));
		Assert.True(GameManager.loadSaveGame);
		Assert.Equal(4, GameManager.levelToLoad);
	}

	[Fact]
	public void TheLinksOpenCreditsShowAndHideAndExitIsConfirmed()
	{
		StartAtMenu();
		Tap("Forums Button");
		Tap("Yes Button");
		Tap("More Games Button");
		Assert.Equal(2, Host.openedUrls.Count);

		Tap("Credits Button");
		Host.Run(0.5f);
		Assert.True(Find<UIButton>("Credits Close Button").OnScreen);
		Tap("Credits Close Button");
		Host.Run(0.5f);
		// Passes whether the close button is gone or only off screen.
		Assert.False(GameObject.Find("Credits Close Button") != null && Find<UIButton>("Credits Close Button").OnScreen);

		Tap("Exit Button");
		Tap("No Button");
		Assert.False(Host.quitRequested);
		Tap("Exit Button");
		Tap("Yes Button");
		Assert.True(Host.quitRequested);
		Assert.Empty(Host.errors);
	}
}
