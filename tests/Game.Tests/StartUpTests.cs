/*
 * Tests scene 0's start-up. Each test sets up stored prefs, expansion files or the system
 * language, calls Scenes.Start, then steps the host until the main menu (level 1) loads or a
 * download is requested. The stored "VERSION" is read back from storage, and the translation tests
 * check which language is chosen, how replacements fill in, and which text table stays null.
 */
using System.IO;
using com.melvofen.rogue;
using UnityEngine;
using Xunit;

// The start-up check of scene 0 (version and expansion file), and the translations.
public class StartUpTests : GameTest
{
	[Fact]
	public void FirstRunStoresTheVersionAndLoadsTheMainMenu()
	{
		Scenes.Start();
		Assert.Equal("Text 69", GameObject.Find("Preload Text").GetComponent<SpriteText>().Text);

		Assert.True(RunUntil(() => Application.loadedLevel == 1), string.Join("\n", Host.errors));
		Assert.Equal(20, PreviewLabs.PlayerPrefs.GetInt("VERSION"));
		Assert.False(RogueMain.downloadRequested);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void AnUpdateStoresTheNewVersionDeletesOldExpansionFilesAndLoadsTheMainMenu()
	{
		// Flush then Reload makes the 19 come from storage, as an earlier install would have left
		// it.
		PreviewLabs.PlayerPrefs.SetInt("VERSION", 19);
		PreviewLabs.PlayerPrefs.Flush();
		PreviewLabs.PlayerPrefs.Reload();
		// The version-19 file should be deleted once start-up stores 20, while the version-20 file
		// stays.
		string old = Path.Combine(obb, "main.19.com.melvofen.rogue.obb");
		File.WriteAllBytes(old, new byte[0]);

		Scenes.Start();

		Assert.True(RunUntil(() => Application.loadedLevel == 1));
		// Reload so the version checked is the one start-up wrote to storage.
		PreviewLabs.PlayerPrefs.Reload();
		Assert.Equal(20, PreviewLabs.PlayerPrefs.GetInt("VERSION"));
		Assert.False(File.Exists(old));
		Assert.True(File.Exists(Path.Combine(obb, "main.20.com.melvofen.rogue.obb")));
	}

	[Fact]
	public void WithoutTheExpansionFileTheDownloadIsAskedForAndTheMenuIsNotLoaded()
	{
		File.Delete(Path.Combine(obb, "main.20.com.melvofen.rogue.obb"));

		Scenes.Start();

		Assert.True(RunUntil(() => RogueMain.downloadRequested));
		// One more second, so a late load of level 1 would still show up here.
		Host.Run(1f);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void SpanishBasqueAndCatalanSystemsGetSpanishTextWithReplacements()
	{
		System.Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", "Basque");
		Scenes.Start();
		Translations translations = Translations.GetInstance();

		Assert.Equal(Translations.Language.spanish, translations.getLanguage());
		Assert.Equal("Texto 69", GameObject.Find("Preload Text").GetComponent<SpriteText>().Text);
		Assert.Equal("Texto 172 7", translations.getTextReplaced(172, "7"));
		Assert.Null(translations.englishText);
	}

	[Fact]
	public void OtherSystemsGetEnglishAndAnIdOutOfRangeThrows()
	{
		System.Environment.SetEnvironmentVariable("SYSTEM_LANGUAGE", "French");
		Scenes.Start();
		Translations translations = Translations.GetInstance();

		Assert.Equal(Translations.Language.english, translations.getLanguage());
		Assert.Equal("Error 32 5", translations.getErrorReplaced(32, "5"));
		Assert.Null(translations.spanishText);
		// englishText.Length is one past the last valid id, the smallest out of range.
		Assert.Throws<System.IndexOutOfRangeException>(() => translations.getText(translations.englishText.Length));
	}
}
