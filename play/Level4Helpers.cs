// Level 4: the town north-east of the spawn point with its music area, the debug helpers (a
// teleporter by the spawn point leads far north-east, to the ruins that DynamicLoad streams from
// their bundle and a cave mouth), and the small scene helpers on the objects they serve. The
// helpers that travel with the player (the fake fog, the slots' cooldown material, the skills tab's
// particles, the ice block's break) are added to the "Player" prefab by PlayerHelpers.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	static void Level4Helpers()
	{
		Town();

		// The level's light and the projector of the player's shadow, dimmed at the cave mouth.
		Light sun = Add<Light>("Sun");
		sun.intensity = 0.5f;
		Projector shadow = Add<Projector>("Player Shadow Projector");
		TurnOffLights cave = Sphere<TurnOffLights>("Cave Mouth", null, new Vector3(200f, 1f, 212f), 4f);
		cave.sceneLight = new[] { sun };
		cave.playerShadow = shadow;

		// The level's name, brought in once the level starts and dismissed after its time; the
		// banner sits on the GUI camera's layer.
		GameObject banner = Obj("Level Name");
		banner.AddComponent<UIPanelManager>();
		banner.AddComponent<ChangeLayerOnEnabled>();
		banner.AddComponent<ShowLevelName>();
		Add<SpriteText>("Level Name Text", Add<UIPanel>("LevelName", banner.transform).transform).Text = "Text 100";

		// A fallen villager, posed in his dying clip and left still.
		GameObject villager = Obj("Dead Villager");
		villager.transform.position = new Vector3(20f, 0f, 52f);
		Clips(villager, "NPCDyingA");
		villager.AddComponent<DeactivateAnimation>();

		// The intro NPC's body: his shadow shows while the body is seen.
		Transform body = Obj("Body", GameObject.Find("NPC Intro").transform).transform;
		body.localPosition = Vector3.zero;
		body.gameObject.AddComponent<SkinnedMeshRenderer>();
		body.gameObject.AddComponent<OptimizeShadow>();

		// The fallen tree stands by the road past quest 1's place while that quest is open: one of
		// its activators, switched off once it is done.
		QuestManager quest1 = GameObject.Find("Quests/Quest 1").GetComponent<QuestManager>();
		GameObject fallenTree = Add<MeshRenderer>("Fallen Tree").gameObject;
		fallenTree.transform.position = new Vector3(70f, 0f, 30f);
		quest1.activators = Append(quest1.activators, fallenTree);

		// Debug helpers: the quest advancer up to the cave quest, ticked on by hand in the editor
		// (off here); and a teleporter.
		DebugAddQuests add = Add<DebugAddQuests>("Debug Add Quests");
		add.enabled = false;
		GameObject caveQuest = GameObject.Find("Quests/Quest " + (int)Quest.QuestName.GoToTheCave);
		add.advanceUntilQuest = caveQuest != null ? caveQuest.GetComponent<QuestManager>() : quest1;
		add.setPlayerLevel = 7;
		Transform target = Obj("Teleport Target").transform;
		target.position = new Vector3(200f, 1f, 200f);
		Sphere<DebugTranslateToPlace>("Debug Teleporter", null, new Vector3(12f, 1f, 8f), 1.5f).otherPoint = target;

		// The ruins, streamed in from their bundle when the player comes near.
		DynamicLoad ruins = Sphere<DynamicLoad>("Ruins Loader", null, target.position, 8f);
		ruins.zone = "sd.so";
		ruins.areaName = "Watchtower Ruins";
		ruins.position = new Vector3(210f, 0f, 200f);
		ruins.doRotation = true;
		ruins.rotation = new Vector3(0f, 90f, 0f);
	}

	// North-east of the spawn point: the town's music area (a child sphere of "MusicManager", with
	// the town's name), the view that makes the player marvel on the way, a house whose roof fades
	// while he is inside, the fountain heard near it, and the windmill.
	static void Town()
	{
		Transform music = GameObject.Find("MusicManager").transform;
		TriggerMusic town = Sphere<TriggerMusic>("Trigger Town", music, new Vector3(25f, 1f, 45f), 10f);
		town.typeMusic = MusicManager.TypeMusic.Town;
		town.id = 1;
		town.changeStepOffset = 0.8f;
		town.changeSlopeLimit = 60f;
		town.showTranslationWhenEnter = 99;

		PlayRandomSFX marvel = Sphere<PlayRandomSFX>("Wonderous View", null, new Vector3(15f, 1f, 27f), 2f);
		marvel.SFXFunction = "playVoiceSFXDiscoveringWonderousArea";
		marvel.reactivateAfter = 60f;

		GameObject house = Obj("Town House");
		house.transform.position = new Vector3(25f, 1f, 45f);
		BoxCollider inside = house.AddComponent<BoxCollider>();
		inside.isTrigger = true;
		inside.size = new Vector3(6f, 4f, 6f);
		house.AddComponent<MeshRenderer>().materials = new[] { Mat("House Walls"), Mat("House Windows") };
		MeshRenderer roof = Add<MeshRenderer>("Town House Roof", house.transform);
		roof.transform.localPosition = new Vector3(0f, 3f, 0f);
		ChangeTransparency fade = house.AddComponent<ChangeTransparency>();
		fade.hideObjects = new Transform[0];
		fade.disableRenderer = new[] { roof };

		AudioSource fountain = Add<AudioSource>("Fountain");
		fountain.transform.position = new Vector3(28f, 1f, 49f);
		fountain.gameObject.tag = "sound";
		fountain.clip = new AudioClip { name = "Fountain" };
		fountain.enabled = false;
		SphereCollider heard = Add<SphereCollider>("Fountain Range", fountain.transform);
		heard.transform.localPosition = Vector3.zero;
		heard.isTrigger = true;
		heard.radius = 6f;
		heard.gameObject.AddComponent<OptimizeAudioSource>();

		Windmill(null, new Vector3(40f, 1f, 60f));
	}

	// A windmill whose rotor turns while the mill is seen.
	static void Windmill(Transform parent, Vector3 position)
	{
		GameObject mill = Obj("Windmill", parent);
		mill.transform.localPosition = position;
		mill.AddComponent<MeshRenderer>();
		mill.AddComponent<RunMill>().rotor = Obj("Rotor", mill.transform).transform;
	}

	// An Animation with these clips, a second long each.
	static Animation Clips(GameObject g, params string[] names)
	{
		Animation anim = g.AddComponent<Animation>();
		foreach (string n in names) anim.AddClip(new AnimationClip { name = n, length = 1f }, n);
		return anim;
	}

	static T[] Append<T>(T[] list, T item)
	{
		List<T> longer = new List<T>(list ?? new T[0]);
		longer.Add(item);
		return longer.ToArray();
	}

	// ---- the area in bundle sd.so that "Ruins Loader" streams in ----

	// Placed objects under their container: a windmill, a lamp with its halo, the chimney's smoke,
	// a tree with its shadow, billboard trees, a spinning rune blade, a crusader's statue holding
	// his stance, and the dust the area rises in.
	static GameObject WatchtowerRuins()
	{
		GameObject area = Host.MakePrefab(new GameObject("Watchtower Ruins"));
		Transform placed = Add<PlaceObjectsContainer>("Placed Objects", area.transform).transform;
		Windmill(placed, new Vector3(0f, 0f, 10f));

		GameObject lamp = Add<MeshRenderer>("Lamp", placed).gameObject;
		lamp.transform.localPosition = new Vector3(5f, 2f, 0f);
		((Behaviour)lamp.AddComponent("Halo")).enabled = false;
		lamp.AddComponent<OptimizeHalo>();

		ParticleSystem smoke = Add<ParticleSystem>("Chimney Smoke", placed);
		smoke.transform.localPosition = new Vector3(-5f, 4f, 0f);
		smoke.gameObject.AddComponent<MeshRenderer>();
		smoke.gameObject.AddComponent<OptimizeParticles>();

		GameObject tree = Add<MeshRenderer>("Oak", placed).gameObject;
		tree.transform.localPosition = new Vector3(0f, 0f, -6f);
		MyShadow treeShadow = tree.AddComponent<MyShadow>();
		treeShadow.parentShadowTo = tree.transform;
		treeShadow.staticShadow = true;
		OptimizeShadow seen = tree.AddComponent<OptimizeShadow>();
		seen.myShadowScript = treeShadow;
		seen.dontCheckParent = true;

		MeshRenderer billboard = Add<MeshRenderer>("Billboard Trees", placed);
		T4MBillBObjSC bill = billboard.gameObject.AddComponent<T4MBillBObjSC>();
		bill.Render = billboard;
		bill.Transf = billboard.transform;

		Add<RotateWeapon>("Rune Blade", placed).transform.localPosition = new Vector3(2f, 1f, 2f);

		GameObject statue = Obj("Crusader Statue", placed);
		Clips(statue, "SwordCombatReady");
		statue.AddComponent<FixCrusaderLoop>();

		OnSpawnedEvents dust = Add<OnSpawnedEvents>("Dust", area.transform);
		dust.dontUsePool = true;
		dust._playSpellEffect = 3;
		return area;
	}

	// ---- helpers that are part of the "Player" prefab ----

	// The fake fog over the player (its height and texture per level, drawn after the level's
	// transparent objects), the cooldown material of the action-bar slots, the sparkles of the
	// skills tab (run on real time while the menu pauses the game), the ice block's break, the
	// target circle's texture holder and the editor's window-size guide on the main camera.
	static void PlayerHelpers(Transform root)
	{
		GameObject fog = Obj("Fake Fog", root);
		fog.AddComponent<MeshRenderer>().material = Mat("Fake Fog");
		fog.AddComponent<ChangeRenderQueue>();
		FogFollowPlayer follow = fog.AddComponent<FogFollowPlayer>();
		follow.fogSettings = new List<FogFollowPlayer.FogSettings>();
		float[] heights = { 10f, 4f, 4f, 6f, 12f };
		for (int level = 4; level <= 8; level++)
			follow.fogSettings.Add(new FogFollowPlayer.FogSettings {
				scene = level, fogHeight = heights[level - 4], fogTexture = Textures("Fog " + level, 1)[0] });

		Material cooldown = Mat("Cooldown");
		foreach (Transform slot in Descendant(root, "Slots"))
			slot.Find("Cooldown").gameObject.AddComponent<CooldownMaterial>().currentMaterial = cooldown;

		ParticleSystem sparkles = Add<ParticleSystem>("Skill Sparkles", Descendant(root, "Panel Skills"));
		sparkles.enableEmission = false;
		sparkles.gameObject.AddComponent<SimulateParticles>().activateOnEnable = true;

		// The ice block a freeze shows (pool "Effects"): it appears, stays, and breaks before it goes.
		GameObject ice = Descendant(root, "Effects").GetComponent<SpawnPool>().prefabs["iceBlockBase"].gameObject;
		Animation iceAnim = Clips(ice, "appear", "stay", "disappear");
		iceAnim["stay"].wrapMode = WrapMode.Loop;
		ice.AddComponent<IceEffect>().animator = iceAnim;

		Descendant(root, "Target Circle").gameObject.AddComponent<TargetCircleRenderTexture>();
		Descendant(root, "Main Camera").gameObject.AddComponent<PlaybackWindowSizer>();
	}
}
