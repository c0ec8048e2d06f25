// The "Player" prefab of bundle pl.so: the player and everything the game finds by name with it —
// the cameras, the joystick, the HUD under "CameraUI" (bars, icons, the action bar "Slots", the
// talk and message panels), "EZGUI UIManager", "Managers" with the item catalogue, "PoolManager"
// with its pools, and the pause menu (PauseMenuRig).
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

public static partial class Scenes
{
	// The clips the scripts play by name, then the knife throws that only the inspector names.
	static readonly string[] playerClips = { "attack1", "attack2", "attack3", "swing", "runattack1", "blocking", "spell1",
		"newCasting", "assassination", "gethit1", "gethit2", "death1", "death2", "death3", "idle1", "run", "crouch",
		"combatMode", "disarmtrap", "throw1", "throw2" };
	static readonly string[] loopedClips = { "idle1", "run", "crouch", "combatMode" };

	static GameObject PlayerPrefab()
	{
		GameObject root = Host.MakePrefab(new GameObject("Player"));
		root.AddComponent<DontDestroyOnLoad>();
		Transform r = root.transform;

		// ---- the player ----

		GameObject player = Obj("Rogue", r);
		player.tag = "MainPlayer";
		player.layer = 8;
		Transform p = player.transform;
		player.AddComponent<CharacterController>();
		Rigidbody body = player.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		Animation anim = player.AddComponent<Animation>();
		Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		foreach (string n in playerClips)
		{
			clips[n] = new AnimationClip { name = n, length = 1f };
			anim.AddClip(clips[n], n);
		}
		foreach (string n in loopedClips) anim[n].wrapMode = WrapMode.Loop;
		anim.clip = clips["idle1"];
		PlayerMain main = player.AddComponent<PlayerMain>();
		// The player hears the world (Save and Exit switches its listener off).
		player.AddComponent<AudioListener>();

		Obj("Assassination Point", p).transform.localPosition = new Vector3(0f, 0f, 1f);
		Transform circle = Obj("Target Circle", p).transform;
		circle.gameObject.AddComponent<BuildCircleMesh>().enabled = false;
		circle.gameObject.AddComponent<MeshRenderer>().enabled = false;
		Add<TrailRenderer>("Speed Trail", p).enabled = false;
		Transform spine = Nest("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1", p);
		// The chest, 1.4 above the feet (the player's origin is the middle of its 2-unit capsule).
		spine.localPosition = new Vector3(0f, 0.4f, 0f);
		Obj("Left Hand Position", spine).transform.localPosition = new Vector3(-0.4f, 0f, 0.2f);
		Obj("Right Hand Position", spine).transform.localPosition = new Vector3(0.4f, 0f, 0.2f);
		main.playerHead = Add<MeshRenderer>("Head", spine).gameObject;
		main.playerHead.transform.localPosition = new Vector3(0f, 0.5f, 0f);
		main.knifeThrowLeft = Obj("Knife Throw Left", spine).transform;
		main.knifeThrowLeft.localPosition = new Vector3(-0.4f, 0f, 0.5f);
		main.knifeThrowRight = Obj("Knife Throw Right", spine).transform;
		main.knifeThrowRight.localPosition = new Vector3(0.4f, 0f, 0.5f);
		main.assassinationKnife = Add<SkinnedMeshRenderer>("Assassination Knife", spine);
		main.assassinationKnife.enabled = false;
		SphereCollider reach = Add<SphereCollider>("Assassination Checker", p);
		reach.isTrigger = true;
		reach.radius = 1.5f;
		reach.enabled = false;
		main.assassinationChecker = reach.gameObject.AddComponent<AssassinationChecker>();
		main.blobShadowProjector = Add<FS_ShadowSimple>("Blob Shadow", p);
		Add<MeshRenderer>("Minimap Icon", p).transform.localPosition = new Vector3(0f, 125f, 0f);

		// ---- cameras and joystick ----

		Camera mainCamera = Add<Camera>("Main Camera", r);
		AttachCamera follow = mainCamera.gameObject.AddComponent<AttachCamera>();
		follow.target = p;
		mainCamera.gameObject.AddComponent<MobileBloom>();
		mainCamera.gameObject.AddComponent<GrayscaleEffect>().enabled = false;
		main.mainCamera = mainCamera.transform;

		Camera minimapCamera = Add<Camera>("Minimap Camera", r);
		minimapCamera.transform.position = new Vector3(0f, 140f, 0f);
		minimapCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		minimapCamera.enabled = false;
		minimapCamera.gameObject.AddComponent<MinimapCamera>();
		minimapCamera.gameObject.AddComponent<Minimap>();

		// The full map: off until the map panel opens (PauseMenu.openMap); PauseMenuRig wires it.
		Camera mapCamera = Add<Camera>("Full Map Camera", r);
		mapCamera.transform.position = new Vector3(0f, 140f, 0f);
		mapCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		mapCamera.orthographicSize = 100f;
		mapCamera.enabled = false;
		FullMap fullMap = mapCamera.gameObject.AddComponent<FullMap>();
		fullMap.enabled = false;
		fullMap.mapPathMaterial = Mat("Map Path");
		fullMap.mapSphere = Add<MeshRenderer>("Map Quest Sphere", mapCamera.transform).transform;
		fullMap.mapSphere.gameObject.AddComponent<BuildFilledCircleMesh>();
		fullMap.mapSphereAnimated = Add<MeshRenderer>("Map Quest Ring", mapCamera.transform).transform;
		fullMap.mapSphereAnimated.gameObject.AddComponent<BuildCircleMesh>();
		fullMap.minimapIcon = p.Find("Minimap Icon");

		GameObject joystick = Obj("JoystickController", r);
		joystick.tag = "joystick";
		joystick.layer = 9;
		joystick.transform.position = new Vector3(0.1f, 0.15f, 0f);
		GUITexture stick = joystick.AddComponent<GUITexture>();
		stick.texture = new Texture2D(100, 100, TextureFormat.RGB24, false);
		stick.pixelInset = new Rect(-50f, -50f, 100f, 100f);
		joystick.AddComponent<Joystick>();

		Obj("EZGUI UIManager", r).AddComponent<UIManager>();
		Transform ui = Add<Camera>("CameraUI", r).transform;
		ui.gameObject.layer = 9;

		// ---- managers and pools ----

		Managers managers = Add<Managers>("Managers", r);
		ItemCatalogue(managers);
		PoolManagerObject(r);

		// ---- the pause menu (it looks up "Full Map Camera", so it comes after the cameras) ----

		PauseMenuRig(r);
		PauseMenu pause = Descendant(r, "PauseMenu").GetComponent<PauseMenu>();
		// The catalogue's store entries are the store's own (a saved store item is found there).
		managers.storeItem = pause.storeItem;
		main.recycleBin = Descendant(r, "Recycle Bin").GetComponent<UIButton>();
		main.recycleBinPlacement = main.recycleBin.GetComponent<EZScreenPlacement>();
		main.goldInventorySpriteText = Descendant(r, "Inventory Gold").GetComponent<SpriteText>();

		// ---- the HUD ----

		Hud(ui, main, pause);

		// ---- the player's inspector fields ----

		string atlas = "";
		for (int i = 1; i <= atlasIcons; i++) atlas += (i > 1 ? ";" : "") + "p_" + i + "=" + (i - 1) % 12 * 85 + "," + (i - 1) / 12 * 85 + ",85";
		main.atlasIconsInfo = new TextAsset(atlas);
		main.atlasIconsMat = Mat("Icons Atlas");
		main.emptySlotMat = Mat("Empty Slot");
		main.playerMaterial = Mat("Rogue");
		main.weaponTrailMaterial = Mat("Weapon Trail");
		main.lootTexture = Textures("Loot", 3);
		main.actionIcon = Textures("Action", 6);
		main.playerFace = Textures("Player Face", 1)[0];
		main.questFace = Textures("Quest Face", 1)[0];
		main.righthandWeaponAnim = new[] { clips["swing"], clips["attack3"] };
		main.lefthandWeaponAnim = new[] { clips["attack1"], clips["attack2"] };
		main.offhandWeaponAnim = new[] { clips["throw1"], clips["throw2"] };
		main.castingAnim = new[] { clips["spell1"], clips["newCasting"] };
		main.runattackAnim = new[] { clips["runattack1"] };
		PlayerHelpers(r);
		return root;
	}

	// Icons in the atlas (85 px squares, 12 a row), one for each ItemName value.
	const int atlasIcons = 100;

	// The HUD: the bars and icons, the action bar, the fight buttons, the joystick's background and
	// the panels PlayerMain brings in.
	static void Hud(Transform ui, PlayerMain main, PauseMenu pause)
	{
		UIButton[] fight = new UIButton[4];
		string[] fightNames = { "Attack button", "Block button", "Target button", "Knife button" };
		for (int i = 0; i < 4; i++) fight[i] = HudButton(fightNames[i], ui, null, null);

		Transform actionBar = Obj("ActionBar", ui).transform;
		actionBar.localPosition = new Vector3(0f, -2.2f, 0f);
		Transform slots = Obj("Slots", actionBar).transform;
		List<UIButton> hidden = new List<UIButton>();
		for (int i = 1; i <= 6; i++)
		{
			UIButton slot = HudButton("Slot " + i, slots, null, null);
			slot.transform.localPosition = new Vector3(i * 1.2f, 0f, 0f);
			slot.gameObject.AddComponent<ItemInfo>().isActionBarSlot = true;
			slot.gameObject.AddComponent<SlotManager>().slotId = i;
			foreach (string child in new[] { "Cooldown", "Black Tag", "Glow" }) HudButton(child, slot.transform, null, null).Hide(true);
			hidden.Add(slot);
		}

		UIButton ammoIcon = HudButton("Ammo icon", actionBar, "changeOffhandWeapon", main);
		SpriteText ammoText = Add<SpriteText>("Ammo Text", actionBar);
		hidden.Add(ammoIcon);
		hidden.Add(HudButton("Toggle Action Bar", actionBar, "toggleActionBar", main));
		hidden.AddRange(fight);

		UIProgressBar health = Add<UIProgressBar>("HealthBar", ui);
		UIProgressBar experience = Add<UIProgressBar>("Experience", ui);
		SpriteText level = Add<SpriteText>("Player Level", ui);
		UIButton levelUp = HudButton("Player Level Up Icon", ui, "openPlayerSettingsMenu", pause);
		levelUp.Hide(true);
		UIButton[] debuffs = new UIButton[3];
		string[] debuffNames = { "Poisoned", "Cursed", "Freeze" };
		string[] debuffMethods = { "showPoisonedDesc", "showCursedDesc", "showIceDesc" };
		for (int i = 0; i < 3; i++)
		{
			debuffs[i] = HudButton(debuffNames[i], ui, debuffMethods[i], pause);
			debuffs[i].transform.localPosition = new Vector3(-3f + i * 0.5f, 2f, 0f);
			debuffs[i].Hide(true);
		}
		Add<SpriteText>("Quest Items Collected", ui).Hide(true);
		Add<MeshRenderer>("Minimap Content", ui).material = Mat("Minimap");
		Add<MeshRenderer>("Map Content", ui).material = Mat("Full Map");

		// The focused enemy: face, level, skull, health and the immunity icons.
		HudButton("EnemyAvatar", ui, null, null).Hide(true);
		Add<SpriteText>("Enemy Level", ui).Hide(true);
		HudButton("Enemy Level Background", ui, null, null).Hide(true);
		HudButton("Enemy Skull", ui, null, null).Hide(true);
		Add<UIProgressBar>("EnemyHealthBar", ui).Hide(true);
		string[] guards = { "PoisonGuard", "CurseGuard", "FreezeGuard" };
		for (int i = 0; i < 3; i++)
		{
			UIButton guard = HudButton(guards[i], ui, null, null);
			guard.transform.localPosition = new Vector3(2f + i * 0.5f, 2f, 0f);
			guard.Hide(true);
		}

		// Timed actions (trap, prayer, food, looking) show a progress bar.
		foreach (string bar in new[] { "Deactivate Trap Progress Bar", "Pray Progress Bar", "Eat Progress Bar", "Look Progress Bar" })
			Add<UIProgressBar>(bar, ui).Hide(true);
		Descendant(ui, "Deactivate Trap Progress Bar").gameObject.AddComponent<EZScreenPlacement>();

		UIButton joystickBackground = HudButton("Joystick Background", ui, null, null);
		joystickBackground.gameObject.AddComponent<EZScreenPlacement>();
		joystickBackground.Hide(true);

		// The panels PlayerMain brings in, each alone under its manager.
		HudPanel("Danger Circle Panel Manager", "Danger Circle Panel", ui);
		HudPanel("Assassinate Panel Manager", "Assassinate Panel", ui);
		Add<SpriteText>("Double Kill Text", HudPanel("Panel Double Kill Manager", "Panel Double Kill", ui));
		Add<SpriteText>("Error Text No Border", HudPanel("Panel Error No Border Manager", "Panel Error No Border", ui));
		HudPanel("Panel Black Screen Manager", "Panel Black Screen", ui);
		Transform gameOver = HudPanel("Panel Game Over Manager", "Panel Game Over", ui);
		Add<SpriteText>("Text Game Over", gameOver);
		HudButton("Continue Button", gameOver, "continueAfterDie", main);
		HudButton("Quit Button", gameOver, "QuitWhenDead", pause);
		Transform talkButton = HudPanel("Panel Talk Button Manager", "Panel Talk Button", ui);
		HudButton("Talk Button", talkButton, "startTalking", main);
		HudButton("Icon Talk Button", talkButton, "startTalking", main);
		Transform frame = HudPanel("Panel Talk Manager Frame", "Panel Talk Frame", ui);
		HudButton("Talking Avatar", frame, null, null);
		Add<SpriteText>("Talking Name", frame);
		Transform talk = HudPanel("Panel Talk Manager", "Panel Talk Content", ui);
		HudButton("Talking Content Area", talk, "showAllTalkingText", main);
		Add<SpriteText>("Talking Content", talk);
		HudButton("Next Talking Button", talk, "talkingNext", main);
		HudButton("Accept Quest Talking Button", talk, "acceptNewQuest", main);
		HudButton("Decline Quest Talking Button", talk, "declineNewQuest", main);
		HudButton("Accept Talking Tick", talk, null, null);
		HudButton("Decline Talking Tick", talk, null, null);

		// Hidden while talking: the action bar and the menu buttons; the debuff and level-up icons
		// come back as they were.
		foreach (string menu in new[] { "Inventory Button", "Menu Button", "Character Button", "Map Button", "Journal Button" })
			hidden.Add(Descendant(pause.transform, menu).GetComponent<UIButton>());
		main.hideWhenTalkingButton = hidden.ToArray();
		main.hideWhenTalkingProgressBar = new[] { health, experience };
		main.hideWhenTalkingSpriteText = new[] { ammoText, level };
		main.talkingRestoreStateButton = new[] { debuffs[0], debuffs[1], debuffs[2], levelUp };
	}

	// A HUD button on layer 9 with its label and a renderer for its sprite (slots and icons swap
	// the material); a tap calls method on target.
	static UIButton HudButton(string name, Transform parent, string method, MonoBehaviour target)
	{
		UIButton b = Add<UIButton>(name, parent);
		b.gameObject.layer = 9;
		b.spriteText = Add<SpriteText>(name + " Label", b.transform);
		b.gameObject.AddComponent<MeshRenderer>().material = Mat("Sprite");
		b.methodToInvoke = method ?? "";
		b.scriptWithMethodToInvoke = target;
		return b;
	}

	// A panel manager with its one panel; returns the panel.
	static Transform HudPanel(string manager, string panel, Transform parent)
	{
		return Add<UIPanel>(panel, Add<UIPanelManager>(manager, parent).transform).transform;
	}

	// Nested objects along a path such as "a/b/c"; returns the last.
	static Transform Nest(string path, Transform parent)
	{
		foreach (string n in path.Split('/')) parent = Obj(n, parent).transform;
		return parent;
	}

	static Material Mat(string name)
	{
		return new Material(Shader.Find("Mobile/Diffuse")) { name = name };
	}

	static Texture2D[] Textures(string name, int count)
	{
		Texture2D[] list = new Texture2D[count];
		for (int i = 0; i < count; i++) list[i] = new Texture2D(64, 64, TextureFormat.RGB24, false) { name = name + " " + i };
		return list;
	}

	static AudioClip[] Sounds(string name, int count)
	{
		AudioClip[] list = new AudioClip[count];
		for (int i = 0; i < count; i++) list[i] = new AudioClip { name = name + " " + i };
		return list;
	}

	// ---- the item catalogue (Managers) ----

	// Every spell of the skill tree (SkillTreeSpells), and every item and weapon that the scenes hand
	// out (a new game's kit, the chests, the enemies' drops, the quests' rewards), each in the table
	// of its quality, where PlayerMain.getSavedItem finds it again when a save is loaded. Gold and
	// experience (what loot drops as items[0], what quests reward) and the golden key and the crystal
	// (which no enemy drops) are other items; the store's are its own (PauseMenuRig). Loot holds
	// copies (Loot). An item's icon and translation ids are its ItemName value.
	static readonly Dictionary<ItemManager.ItemName, Item> catalogue = new Dictionary<ItemManager.ItemName, Item>();

	static void ItemCatalogue(Managers m)
	{
		const ItemManager.LootType poor = ItemManager.LootType.Poor, common = ItemManager.LootType.Common, epic = ItemManager.LootType.Epic;
		m.spells = SkillTreeSpells();
		Item heal = Catalogued(ItemManager.ItemName.MinorHeal, Item.MagicAttribute.heal, 25f, Item.ShapeType.potion, poor);
		heal.coolDown = 5f;
		m.items = new[] {
			Other(Catalogued(ItemManager.ItemName.Gold, Item.MagicAttribute.addGold, 0f, Item.ShapeType.gold, poor)),
			Other(Catalogued(ItemManager.ItemName.Experience, Item.MagicAttribute.none, 0f, Item.ShapeType.none, poor)),
			heal,
			Other(Catalogued(ItemManager.ItemName.GoldenKey, Item.MagicAttribute.notUsable, 0f, Item.ShapeType.none, poor)),
			Other(Catalogued(ItemManager.ItemName.Crystal, Item.MagicAttribute.notUsable, 0f, Item.ShapeType.none, poor)) };
		m.poorItems = new[] { heal,
			Catalogued(ItemManager.ItemName.Antidote, Item.MagicAttribute.curePoison, 0f, Item.ShapeType.potion, poor),
			Catalogued(ItemManager.ItemName.Medecine, Item.MagicAttribute.cureCurse, 0f, Item.ShapeType.potion, poor),
			Catalogued(ItemManager.ItemName.Leather, Item.MagicAttribute.leatherDefense, 0f, Item.ShapeType.leather, poor) };
		m.commonItems = new[] {
			Catalogued(ItemManager.ItemName.HealModerate, Item.MagicAttribute.heal, 50f, Item.ShapeType.potion, common),
			Catalogued(ItemManager.ItemName.IceBreaking, Item.MagicAttribute.iceBreaking, 0f, Item.ShapeType.potion, common),
			Catalogued(ItemManager.ItemName.EssencePower, Item.MagicAttribute.essencePower, 0f, Item.ShapeType.essence, common) };
		m.epicItems = new[] { Catalogued(ItemManager.ItemName.Elixir, Item.MagicAttribute.curePoisonAndCurse, 0f, Item.ShapeType.potion, epic) };
		m.poorWeapons = new[] {
			CataloguedWeapon(ItemManager.ItemName.Sword, Weapon.WeaponType.mainWeapon, 8f, 1, poor),
			CataloguedWeapon(ItemManager.ItemName.ThrowKnife, Weapon.WeaponType.offhandWeapon, 4f, 20, poor) };
		m.commonWeapons = new[] { CataloguedWeapon(ItemManager.ItemName.ThrowShuriken, Weapon.WeaponType.offhandWeapon, 6f, 10, common) };
		m.epicWeapons = new[] { CataloguedWeapon(ItemManager.ItemName.BattleSword, Weapon.WeaponType.mainWeapon, 12f, 1, epic) };
		m.questInfo = new[] { new QuestInfo { questName = Quest.QuestName.InitialQuest, questSceneLevel = 4 } };
	}

	static Item Catalogued(ItemManager.ItemName name, Item.MagicAttribute attribute, float value, Item.ShapeType shape, ItemManager.LootType quality)
	{
		Item it = NewItem(name, attribute, value, shape);
		it.isConsumable = attribute != Item.MagicAttribute.notUsable;
		it.lootType = quality;
		catalogue[name] = it;
		return it;
	}

	static Weapon CataloguedWeapon(ItemManager.ItemName name, Weapon.WeaponType type, float damage, int quantity, ItemManager.LootType quality)
	{
		Weapon w = NewWeapon(name, type, damage, quantity);
		w.lootType = quality;
		// An enemy that drops from this table always drops it (EnemyAI.generateLoot).
		w.chanceToAppearOnLoot = 100;
		return w;
	}

	static Item Other(Item it)
	{
		it.itemProcedence = ItemManager.Procedence.Other;
		it.isConsumable = false;
		return it;
	}

	// A copy of the catalogue's item, as a chest or a scene's loot holds it.
	static Item Loot(ItemManager.ItemName name, int quantity)
	{
		Item it = new Item(catalogue[name]);
		it.quantity = quantity;
		return it;
	}

	static void Describe(ItemManager it, ItemManager.ItemName name, ItemManager.ItemType type)
	{
		it.itemName = name;
		it.itemType = type;
		it.iconId = (int)name;
		it.translationNameIdx = (int)name;
		it.lootType = ItemManager.LootType.Poor;
	}

	// Spell has only a copy constructor (the scene's data makes it), so it starts blank here and
	// gets the defaults its classes declare.
	static Spell NewSpell(ItemManager.ItemName name, Spell.Discipline discipline, float coolDown, float duration)
	{
		Spell s = (Spell)RuntimeHelpers.GetUninitializedObject(typeof(Spell));
		ItemManager defaults = new ItemManager();
		foreach (FieldInfo f in typeof(ItemManager).GetFields(BindingFlags.Instance | BindingFlags.Public)) f.SetValue(s, f.GetValue(defaults));
		s.spellDamage = 15f;
		s.summonedSpellMaxHealth = s.summonedSpellHealth = 50f;
		Describe(s, name, ItemManager.ItemType.Spell);
		s.spellDiscipline = discipline;
		s.coolDown = coolDown;
		s.duration = duration;
		return s;
	}

	static Item NewItem(ItemManager.ItemName name, Item.MagicAttribute attribute, float value, Item.ShapeType shape)
	{
		Item it = new Item { magicAttribute = attribute, magicAttributeValue = value, shapeType = shape };
		Describe(it, name, ItemManager.ItemType.Item);
		return it;
	}

	// A weapon and, for a hand weapon, the model it is held as (WeaponPrefab with the blade's
	// PlayerWeapon between two raycast ends).
	static Weapon NewWeapon(ItemManager.ItemName name, Weapon.WeaponType type, float damage, int quantity)
	{
		Weapon w = new Weapon { weaponType = type, damage = damage, quantity = quantity };
		Describe(w, name, ItemManager.ItemType.Weapon);
		w.weaponPosition = type == Weapon.WeaponType.mainWeapon ? Weapon.WeaponPosition.rightHand : Weapon.WeaponPosition.leftHand;
		if (type != Weapon.WeaponType.mainWeapon) return w;
		GameObject model = Host.MakePrefab(new GameObject(name.ToString()));
		GameObject blade = Obj("Blade", model.transform);
		blade.AddComponent<BoxCollider>().isTrigger = true;
		PlayerWeapon hits = blade.AddComponent<PlayerWeapon>();
		w.raycastStart = hits.raycastStart = Obj("Raycast Start", blade.transform).transform;
		w.raycastEnd = hits.raycastEnd = Obj("Raycast End", blade.transform).transform;
		w.raycastEnd.localPosition = new Vector3(0f, 0f, 1f);
		WeaponPrefab prefab = model.AddComponent<WeaponPrefab>();
		prefab.playerWeaponScript = hits;
		prefab.weapon = w;
		w.prefab = model.transform;
		return w;
	}

	// ---- "PoolManager": the sounds and the three pools ----

	static void PoolManagerObject(Transform parent)
	{
		GameObject pools = Obj("PoolManager", parent);
		pools.AddComponent<AudioSource>();
		EffectsManager fx = pools.AddComponent<EffectsManager>();
		fx.uniquePrefab = new Transform[6];
		for (int i = 0; i < 6; i++) fx.uniquePrefab[i] = Host.MakePrefab(new GameObject("Unique Effect " + i)).transform;
		fx.blocking = Sounds("Blocking", 3);
		fx.daggerHitMetal = Sounds("Dagger Hit Metal", 3);
		fx.arrowImpact = Sounds("Arrow Impact", 3);
		fx.spells = Sounds("Spell", 25);
		fx.normalSFX = Sounds("Sound", 10);
		fx.interfaceSFX = Sounds("Interface", 35);
		fx.voiceSFXGetHit = Sounds("Voice Get Hit", 2);
		fx.voiceSFXDeath = Sounds("Voice Death", 2);
		fx.voiceSFXAttack = Sounds("Voice Attack", 2);
		fx.voiceSFXAssassination = Sounds("Voice Assassination", 1)[0];
		fx.voiceSFXLevelUp = Sounds("Voice Level Up", 2);
		fx.voiceSFXEnterVanish = Sounds("Voice Vanish", 2);
		fx.voiceSFXEnterVanishInCombat = Sounds("Voice Vanish In Combat", 2);
		fx.voiceSFXCannotUseYet = Sounds("Voice Cannot Use Yet", 2);
		fx.voiceSFXCannotCarryMore = Sounds("Voice Cannot Carry More", 2);
		fx.voiceSFXCannotOpen = Sounds("Voice Cannot Open", 2);
		fx.voiceSFXDiscoveringWonderousArea = Sounds("Voice Wonderous Area", 2);
		fx.voiceSFXDoubleKill = Sounds("Voice Double Kill", 2);
		fx.voiceSFXEnteringDungeon = Sounds("Voice Dungeon", 2);
		fx.voiceSFXEnteringDungeon2 = Sounds("Voice Dungeon 2", 2);
		fx.voiceSFXWhenDeath = Sounds("Voice When Death", 2);
		fx.voiceSFXBattleStart = Sounds("Voice Battle Start", 2);

		SpawnPool enemies = SpawnPool.Create("Enemies", Obj("Enemies", pools.transform));
		SpawnPool effects = SpawnPool.Create("Effects", Obj("Effects", pools.transform));
		effects.AddPrefab(ExperienceTextPrefab());
		// The glow round the player when health is given back (PlayerMain.addHealth).
		effects.AddPrefab(Host.MakePrefab(new GameObject("heailngRitual")).transform);
		SpawnPool weapons = SpawnPool.Create("Weapons", Obj("Weapons", pools.transform));
		weapons.AddPrefab(ThrowKnifePrefab());
		CombatPrefabs(fx, enemies, effects, weapons);
		DebuffEffects(effects);
		SpellPrefabs(fx, effects, weapons);
	}

	// The floating "+N" of experience gained (PlayerMain.spawnExperience).
	static Transform ExperienceTextPrefab()
	{
		GameObject g = Host.MakePrefab(new GameObject("ExperienceText"));
		g.AddComponent<UIPanelManager>();
		g.AddComponent<ExperienceText>().experienceText = Add<SpriteText>("Experience Text", Add<UIPanel>("Experience Panel", g.transform).transform);
		return g.transform;
	}

	// The knife the player throws: a rigid body that flies, spins and hits (KnifeCollision).
	static Transform ThrowKnifePrefab()
	{
		GameObject g = Host.MakePrefab(new GameObject("ThrowKnife"));
		g.AddComponent<BoxCollider>().size = new Vector3(0.1f, 0.1f, 0.5f);
		g.AddComponent<Rigidbody>().useGravity = false;
		KnifeCollision knife = g.AddComponent<KnifeCollision>();
		knife.rotationPivot = g.transform;
		// The hidden spell field holds the blank Spell that Unity's serializer gives it.
		knife.spellInfo = NewSpell(ItemManager.ItemName.none, Spell.Discipline.Shadows, 0f, 0f);
		g.AddComponent<TrailFade>().TrailMaterial = Mat("Knife Trail");
		// Its edge, what meets an enemy's trigger (layer 12) on the way (KnifeCollider).
		KnifeCollider edge = Add<KnifeCollider>("Knife Edge", g.transform);
		edge.rootTransform = g.transform;
		BoxCollider reach = edge.gameObject.AddComponent<BoxCollider>();
		reach.isTrigger = true;
		reach.size = new Vector3(0.1f, 0.1f, 0.5f);
		return g.transform;
	}
}
