/*
 * Drives a level-4 game through the test host's queued keys and touches and checks the pause,
 * settings and character screens, the full map and minimap, the crossfade between the open level's
 * music and the town's, the debug quest helper, the help pages and the per-level minimap and fog
 * setup. Each test builds its state with the GameTest helpers, then advances frames with
 * Host.Step, Host.Run or RunUntil, because queued input and component changes only take effect
 * once a frame runs. Preferences written in one run are read back by the next start, so saving
 * must come before Restart. Most tests end by requiring Host.errors to be empty, so any error
 * logged during the run fails them.
 */
using System.Linq;
using com.melvofen.rogue;
using UnityEngine;
using Vectrosity;
using Xunit;

// The pause menu and options, the maps, music and sound, the debug helpers (with
// the scene helpers where the runs meet them); then the volume, preference, help and per-level
// map rules.
public class PauseMenuTests : GameTest
{
	[Fact]
	public void PausingStopsTimeAndThePlayerAndTheOptionsChosenAreReadBackAtTheNextStart()
	{
		NewGameInLevel4();
		Input.QueueKey(KeyCode.Escape);
		// The queued Escape is handled in this short run; Time.time must then stay fixed over a
		// further second of host time, which shows the pause stopped game time.
		Host.Run(0.1f);
		float paused = Time.time;
		Host.Run(1f);
		Assert.Equal(paused, Time.time);
		Assert.False(GameManager.playerScript.enabled);
		Assert.False(Find<Camera>("Minimap Camera").enabled);

		// The button is tapped twice before its label is read; the joystick option read back after
		// the restart below is false, while the clamping test shows true when nothing was saved.
		Tap("Settings Button 2");
		Tap("Settings Button 2");
		Assert.Equal("Text 9: Text 11", Find<UIButton>("Settings Button 2").Text);
		Tap("Settings Button 3");
		// The popup must be dismissed with Popup OK before the bloom component is checked.
		Assert.Equal("Error 39", Find<UIButton>("Popup Window").Text);
		Tap("Popup OK");
		Assert.True(Find<MobileBloom>("Main Camera").enabled);

		Tap("Settings Button 5");
		UISlider music = Find<UISlider>("Music Slider"), effects = Find<UISlider>("Effects Slider"), voice = Find<UISlider>("Voice Slider");
		// The && chain means a false from one Slide skips the slides after it, and the assert
		// fails.
		Assert.True(music.Slide(0.3f) && effects.Slide(0.2f) && voice.Slide(0.1f));
		Tap("Settings Button 1");
		Assert.Equal("Text 179: 80%", Find<UIButton>("Settings Button 2").Text);
		Assert.Equal(0.9f, effects.Value);
		// These are the values the restart at the end expects back from the saved preferences:
		// 0.5, 0.45 and 0.3.
		music.Slide(0.5f);
		effects.Slide(0.45f);
		voice.Slide(0.3f);
		Assert.Equal("Text 180: 45%", Find<UIButton>("Settings Button 3").Text);
		// The background music source takes the music slider's value directly.
		Assert.Equal(0.5f, Find<AudioSource>("Music Background").volume);
		Assert.Equal(0.175f, Find<AudioSource>("Music Game Over").volume, 4);
		Tap("Settings Button 5");
		// Tapping this button again leaves the menu, so time, the player and the minimap must all
		// run again.
		Assert.Equal(1f, Time.timeScale);
		Assert.True(GameManager.playerScript.enabled && Find<Camera>("Minimap Camera").enabled);

		// The character screen pauses the game as well, and closing it restores a time scale of 1.
		Tap("Character Button");
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Text 4", Find<SpriteText>("Store Tab Label").Text);
		Assert.Equal("Text 18: 8", Find<UIButton>("Player Stat 1").Text);
		Assert.Equal("Text 20: " + Character.GetInstance().strength, Find<UIButton>("Player Stat 3").Text);
		Tap("Close Player Settings");
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.errors);

		// Only values written to preferences survive Restart; StartAtMenu reads them back into the
		// GameManager statics.
		Restart();
		StartAtMenu();
		Assert.False(GameManager.optionsJoystick);
		Assert.True(GameManager.optionsBloom);
		Assert.Equal(new[] { 0.5f, 0.45f, 0.3f }, new[] { GameManager.MusicVolume, GameManager.SFXVolume, GameManager.VoiceVolume });
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheFullMapShowsThePathToTheQuestPansAndZoomsWithTouchesAndTheMinimapFollowsThePlayer()
	{
		NewGameInLevel4();
		Tap("Map Button");
		// One frame lets the map button's change take effect before the cameras are checked.
		Host.Step();
		Camera map = Find<Camera>("Full Map Camera");
		Assert.True(map.enabled);
		Assert.False(Find<Camera>("Minimap Camera").enabled);
		Assert.Equal(1f, Time.timeScale);
		VectorLine path = Assert.Single(VectorLine.shown);
		Assert.Equal("questPath", path.name);
		// The quest path starts at the player, near the origin on the ground plane, and ends at
		// (60, 0, 25), 5 units short of the quest sphere at (60, 0, 30).
		Assert.True(Flat(path.points[0]).magnitude < 0.1f);
		Assert.True((Flat(path.points[path.points.Length - 1]) - new Vector3(60f, 0f, 25f)).magnitude < 0.1f);
		Assert.True((Flat(GameObject.Find("Map Quest Sphere").transform.position) - new Vector3(60f, 0f, 30f)).magnitude < 0.01f);
		Assert.Equal(125f, GameManager.playerTransform.Find("Minimap Icon").position.y);

		Vector3 before = map.transform.position;
		// A drag of 50 pixels to the right must move the map camera more than 40 units toward
		// negative x.
		Touch(0, 400f, 240f, TouchPhase.Began);
		Touch(0, 450f, 240f, TouchPhase.Moved);
		Touch(0, 450f, 240f, TouchPhase.Ended);
		Assert.True(map.transform.position.x < before.x - 40f);
		float size = map.orthographicSize;
		// Finger 0 is queued without a step, so both fingers land in the same frame; their gap
		// grows from 200 to 240 pixels and the orthographic size drops by exactly 4.
		Input.QueueTouch(0, new Vector2(300f, 240f), TouchPhase.Began);
		Touch(1, 500f, 240f, TouchPhase.Began);
		Input.QueueTouch(0, new Vector2(280f, 240f), TouchPhase.Moved);
		Touch(1, 520f, 240f, TouchPhase.Moved);
		Assert.Equal(size - 4f, map.orthographicSize);
		// Stationary fingers that keep their 240-pixel gap must leave the zoom where it was.
		Input.QueueTouch(0, new Vector2(280f, 240f), TouchPhase.Stationary);
		Touch(1, 520f, 240f, TouchPhase.Stationary);
		Assert.Equal(size - 4f, map.orthographicSize);
		Tap("Map Center Quest");
		// The camera moves toward a point 140 above the quest sphere over several frames, so it is
		// polled for up to 5 seconds.
		Assert.True(RunUntil(() => (map.transform.position - new Vector3(60f, 140f, 30f)).magnitude < 1f, 5f));

		Tap("Close Map");
		Host.Step();
		Assert.False(map.enabled);
		Assert.Empty(VectorLine.shown);
		Transform minimap = Find<Transform>("Minimap Camera");
		Assert.True(minimap.GetComponent<Camera>().enabled);
		// A diagonal walk of one second must carry the player past x = 3, and the minimap camera
		// must then sit 140 above it.
		Walk(new Vector2(1f, 1f), 1f);
		Vector3 player = GameManager.playerTransform.position;
		Assert.True(player.x > 3f);
		Assert.Equal(new Vector3(player.x, 140f, player.z), minimap.position);
		Assert.Equal(485f, minimap.GetComponent<Camera>().orthographicSize);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void MusicFadesToTheTownsTrackAndBackAtTheSavedVolumeAndEffectsPlayAtTheirs()
	{
		// Flush then Reload make the game read these values from storage, as it would at a real
		// start.
		PreviewLabs.PlayerPrefs.SetFloat("MUSIC", 0.5f);
		PreviewLabs.PlayerPrefs.SetFloat("EFFECTS", 0.45f);
		PreviewLabs.PlayerPrefs.SetFloat("VOICE", 0.3f);
		PreviewLabs.PlayerPrefs.Flush();
		PreviewLabs.PlayerPrefs.Reload();
		NewGameInLevel4();
		AudioSource background = Find<AudioSource>("Music Background"), town = Find<AudioSource>("Music Town");
		Assert.True(background.isPlaying);
		Assert.Equal(0.5f, background.volume);
		Assert.Equal(0.175f, Find<AudioSource>("Music Game Over").volume, 4);
		EffectsManager fx = GameManager.playerScript.effectManagerScript;
		Tap("Menu Button");
		// The menu click goes through AudioSource's play-at-point, at a volume scaled by the saved
		// effects level.
		Assert.Same(fx.interfaceSFX[4], AudioSource.lastClipAtPoint);
		Assert.Equal(0.5f, AudioSource.lastVolumeAtPoint, 4);
		Tap("Settings Button 1");
		Assert.Equal(1f, Time.timeScale);

		// (25, 45) divided by 51.5, about its length, is a unit direction toward the town.
		Vector2 toTown = new Vector2(25f / 51.5f, 45f / 51.5f);
		Walk(toTown, 9.6f);
		Assert.Contains(fx.uniqueAudioSource.clip, fx.voiceSFXDiscoveringWonderousArea);
		Assert.True(fx.uniqueAudioSource.isPlaying);
		Assert.Equal(0.3f, fx.uniqueAudioSource.volume);
		CharacterController body = GameManager.playerTransform.GetComponent<CharacterController>();
		Assert.Equal(new[] { 0.8f, 60f }, new[] { body.stepOffset, body.slopeLimit });
		// The crossfade takes several frames, so the town track is polled until it plays at the
		// saved music volume and the background track has stopped.
		Assert.True(RunUntil(() => town.isPlaying && town.volume >= 0.5f && !background.isPlaying, 10f));
		Assert.True(Find<AudioSource>("Fountain").isPlaying);
		Assert.Equal(0.5f, Find<AudioSource>("Fountain").volume, 4);
		Assert.False(GameObject.Find("Town House Roof").GetComponent<Renderer>().enabled);

		// Walking back the opposite way for 3 seconds leaves the town, reversing the crossfade and
		// turning the fountain off and the roof back on.
		Walk(new Vector2(-toTown.x, -toTown.y), 3f);
		Assert.True(RunUntil(() => background.isPlaying && background.volume >= 0.5f && !town.isPlaying, 10f));
		Assert.False(Find<AudioSource>("Fountain").isPlaying);
		Assert.True(GameObject.Find("Town House Roof").GetComponent<Renderer>().enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TheDebugHelpersAdvanceTheQuestsTeleportAndStreamInTheRuins()
	{
		NewGameInLevel4();
		// The helper acts once its component runs, so one step is enough for the character's stats
		// and quests to change.
		Find<DebugAddQuests>("Debug Add Quests").enabled = true;
		Host.Step();
		Character character = Character.GetInstance();
		Assert.Equal(new[] { 7, 7, 3, 3 }, new[] { character.level, character.strength, character.dexterity, character.resistance });
		Assert.True(character.hasCompletedQuest(Quest.QuestName.InitialQuest));
		Assert.Equal(Quest.QuestName.GoToTheCave, character.currentQuest.questName);
		// Quest 1 done, its fallen tree is gone from the level loaded again.
		Tap("Menu Button");
		Tap("Settings Button 5");
		// This button requests a quit here; RunUntil waits for the host to see the request.
		Assert.True(RunUntil(() => Host.quitRequested, 5f));
		Restart();
		Continue();
		// Continue loads the saved game, which can take many frames, hence the 20-second limit.
		Assert.True(RunUntil(() => Playing(4), 20f));
		Host.Run(1f);
		Assert.Null(GameObject.Find("Fallen Tree"));

		// This heading for 2.6 seconds must bring the player within 4 units of (200, 1, 200),
		// where the ruins prefab is spawned 10 units further along x.
		Walk(new Vector2(0.83f, 0.55f), 2.6f);
		Assert.True((GameManager.playerTransform.position - new Vector3(200f, 1f, 200f)).magnitude < 4f);
		Assert.True(RunUntil(() => GameObject.Find("Watchtower Ruins(Clone)") != null, 2f));
		Transform ruins = GameObject.Find("Watchtower Ruins(Clone)").transform;
		Assert.Equal(new Vector3(210f, 0f, 200f), ruins.position);
		Transform rotor = ruins.Find("Placed Objects/Windmill/Rotor");
		// A rotation that changes over one second shows the placed windmill rotor is animated.
		Quaternion turned = rotor.rotation;
		Host.Run(1f);
		Assert.NotEqual(turned, rotor.rotation);

		Walk(new Vector2(0f, 1f), 2f);
		Assert.True(RunUntil(() => !Find<Projector>("Player Shadow Projector").enabled, 3f));
		Assert.Equal(0f, Find<Light>("Sun").intensity);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SavedVolumesAreClampedWhenReadBackAndEffectsScaleWithTheEffectsVolume()
	{
		// Both volumes are outside 0 to 1 and voice is left unset, so the defaults and clamping
		// are tested together.
		PreviewLabs.PlayerPrefs.SetFloat("MUSIC", 1.5f);
		PreviewLabs.PlayerPrefs.SetFloat("EFFECTS", -0.2f);
		PreviewLabs.PlayerPrefs.SetBool("BLOOM", true);
		PreviewLabs.PlayerPrefs.Flush();
		PreviewLabs.PlayerPrefs.Reload();
		StartAtMenu();
		Assert.Equal(new[] { 1f, 0f, 0.4f }, new[] { GameManager.MusicVolume, GameManager.SFXVolume, GameManager.VoiceVolume });
		Assert.True(GameManager.optionsJoystick && GameManager.optionsBloom);
		// With the effects volume clamped to 0, any input comes out silent.
		Assert.Equal(0f, GameManager.calcVolume(0.8f));

		GameManager.SFXVolume = 0.9f;
		// At an effects volume of 0.9 the input passes unchanged, and at 0.45, half of that, 0.8
		// becomes 0.4.
		Assert.Equal(0.8f, GameManager.calcVolume(0.8f), 5);
		GameManager.SFXVolume = 0.45f;
		Assert.Equal(0.4f, GameManager.calcVolume(0.8f), 5);
		GameManager.SFXVolume = 1f;
		// At full effects volume an input of 1 still comes out as 1.
		Assert.Equal(1f, GameManager.calcVolume(1f));
	}

	// Pages 0 to 4 (3 is the ads page), the next after the last closes; a MOGA controller makes the
	// first page the controller's.
	[Fact]
	public void TheHelpStepsThroughItsPagesAndWithAMogaControllerStartsOnTheControllerPage()
	{
		NewGameInLevel4();
		// The phone reports a MOGA controller connected.
		GameObject.Find("GameManager").SendMessage("OnMOGAStateEvent", "1");
		// One frame lets the controller state change apply before the help is opened.
		Host.Step();
		Tap("Menu Button");
		Tap("Settings Button 2");
		// The help pauses the game and opens on the controller page, where the first picture is
		// hidden and the sixth is shown.
		Tap("Settings Button 4");
		Assert.Equal(0f, Time.timeScale);
		Assert.NotNull(Find<UIPanelManager>("Help MOGA Manager").CurrentPanel);
		Assert.Equal("Menu 36", Find<SpriteText>("Help Text 15").Text);
		Assert.True(Find<UIButton>("Help Picture 1").IsHidden());
		Assert.False(Find<UIButton>("Help Picture 6").IsHidden());

		string[] titles = new string[4];
		// Each tap moves one page on; the title is read after each to check the order.
		for (int i = 0; i < 4; i++)
		{
			Tap("Help Next");
			titles[i] = Find<SpriteText>("Help Text 0").Text;
		}
		Assert.Equal(new[] { "Menu 16", "Menu 19", "Menu 27", "Menu 24" }, titles);
		Assert.Null(Find<UIPanelManager>("Help MOGA Manager").CurrentPanel);
		// On the last page the next button's label changes, and the next tap closes the help and
		// resumes play.
		Assert.Equal("Text 8", Find<UIButton>("Help Next").Text);
		Tap("Help Next");
		Assert.Null(Find<UIPanelManager>("Help Manager").CurrentPanel);
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.errors);
	}

	// The cave: the minimap camera comes down to 30 without fog, the full map loses its fog too and
	// the fake fog takes the cave's height.
	[Fact]
	public void TheMinimapHeightAndFogFollowTheLevelLoaded()
	{
		NewGameInLevel4();
		// In level 4 the minimap camera has no DisableFog component.
		Assert.Null(Find<Camera>("Minimap Camera").GetComponent<DisableFog>());
		RaiseTo(2);
		ThroughPortal("Cave Portal", 5);
		Camera minimap = Find<Camera>("Minimap Camera");
		Assert.Equal(30f, minimap.transform.position.y);
		Assert.Equal(150f, minimap.orthographicSize);
		Assert.NotNull(minimap.GetComponent<DisableFog>());
		Assert.NotNull(Find<FullMap>("Full Map Camera").GetComponent<DisableFog>());
		Assert.Equal(GameManager.playerTransform.position.y + 4f, GameObject.Find("Fake Fog").transform.position.y);
		Assert.Empty(Host.errors);
	}

	// Where on the map (the ground plane) a point is.
	static Vector3 Flat(Vector3 p) { return new Vector3(p.x, 0f, p.z); }

	// A finger on the screen for one frame.
	static void Touch(int finger, float x, float y, TouchPhase phase)
	{
		// Queuing then stepping makes the touch visible for exactly one frame.
		Input.QueueTouch(finger, new Vector2(x, y), phase);
		Host.Step();
	}

	// The player walks that way with the joystick (up is north, +z) for that long.
	static void Walk(Vector2 direction, float seconds)
	{
		// The stick is pressed at (80, 72) and held 50 pixels off in the given direction; (1, 1)
		// holds it at (130, 122).
		Vector2 stick = new Vector2(80f, 72f), held = new Vector2(stick.x + direction.x * 50f, stick.y + direction.y * 50f);
		Touch(0, stick.x, stick.y, TouchPhase.Began);
		Touch(0, held.x, held.y, TouchPhase.Moved);
		// Stationary frames repeat until at least the given number of seconds of host steps has
		// passed, plus the frames for Began, Moved and Ended.
		for (float t = 0f; t < seconds; t += Host.stepSeconds) Touch(0, held.x, held.y, TouchPhase.Stationary);
		Touch(0, held.x, held.y, TouchPhase.Ended);
	}
}
