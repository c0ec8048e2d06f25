// The pause menu and its panels, part of the "Player" prefab: the "PauseMenu" object with PauseMenu
// and CheckMOGAInput, the menu buttons of the HUD, every panel manager, panel, button, slider, text
// and slot that PauseMenu, BeginDrag, ItemInfo, DragInvArrows, StoreItem and SkillManager use, the
// store items with their preview ("Item Preview"), and the skill tree.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Builds the whole pause menu under parent and points PauseMenu's fields at what it makes.
	/// Each panel section follows the same steps: PausePanels makes the manager and its named
	/// panels, Find fetches a panel back by that name, and the buttons and texts are added under
	/// it. Two orders matter. The store render object has to exist before StoreItems reads it. The
	/// "Full Map Camera" must already be somewhere under parent's root, or the map buttons stay
	/// wired to PauseMenu.
	/// </summary>
	static void PauseMenuRig(Transform parent)
	{
		GameObject menu = Obj("PauseMenu", parent);
		// One PauseMenu instance is shared. Every wired button below calls its methods by name, so
		// a method string that doesn't match a PauseMenu method does nothing on tap.
		PauseMenu pm = menu.AddComponent<PauseMenu>();
		menu.AddComponent<CheckMOGAInput>();
		Transform root = menu.transform;

		// ---- HUD buttons that open the menus ----

		Transform hud = Obj("Menu Buttons", root).transform;
		// The method strings are passed to PauseWire, so "Inventory Button" calls PauseMenu's
		// openInventory when tapped.
		PauseButton(pm, "Inventory Button", hud, "openInventory");
		PauseButton(pm, "Menu Button", hud, "openSettingsMenu");
		PauseButton(pm, "Character Button", hud, "openPlayerSettingsMenu");
		PauseButton(pm, "Map Button", hud, "openMap");
		PauseButton(pm, "Journal Button", hud, "openQuests");

		// ---- settings (pause) menu: five buttons whose texts and methods the menu sets ----

		pm.panelSettings = PausePanels("Settings Panel Manager", root, "Settings Panel");
		// The name given to Find must match the panel name passed to PausePanels just above. Every
		// later section repeats this pairing.
		Transform settings = pm.panelSettings.transform.Find("Settings Panel");
		// Index i of this array is the method for "Settings Button i+1". For example, the fourth
		// button calls RAD, the same method the ads panel and the help panel use. Its length must
		// stay equal to the loop count of 5.
		string[] settingsMethods = { "Resume", "showOptionsMenu", "openStore", "RAD", "SaveAndExit" };
		pm.panelSettingsButton = new UIButton[5];
		for (int i = 0; i < 5; i++) pm.panelSettingsButton[i] = PauseButton(pm, "Settings Button " + (i + 1), settings, settingsMethods[i]);
		pm.musicSlider = Add<UISlider>("Music Slider", settings);
		pm.effectsSlider = Add<UISlider>("Effects Slider", settings);
		pm.voiceSlider = Add<UISlider>("Voice Slider", settings);

		// ---- player settings: tabs Weapons, Skills, Store ----

		pm.panelPlayerSettings = PausePanels("Player Settings Manager", root, "Player Settings");
		Transform player = pm.panelPlayerSettings.transform.Find("Player Settings");
		// A null method leaves the tab unwired here: PauseButton skips PauseWire, and the tab's
		// tap behaviour is left to code outside this builder.
		pm.weaponsButton = PauseButton(pm, "Weapons Tab", player, null);
		pm.skillsButton = PauseButton(pm, "Skills Tab", player, null);
		pm.storeButton = PauseButton(pm, "Store Tab", player, null);
		// The tabs' fixed labels (Weapons, Store as the menu names them; 3 for Skills).
		TranslateLabels tabs = menu.AddComponent<TranslateLabels>();
		tabs.label = new[] { pm.weaponsButton.spriteText, pm.skillsButton.spriteText, pm.storeButton.spriteText };
		// The ids pair with the labels by position: Weapons gets 2, Skills 3, Store 4. Adding a
		// tab means extending both arrays together.
		tabs.translation = new[] { 2, 3, 4 };
		PauseButton(pm, "Close Player Settings", player, "closePlayerSettings");
		pm.playerName = Add<SpriteText>("Player Name", player);
		pm.panelsManager = PausePanels("Player Settings Panels", player, "Panel Weapons", "Panel Skills", "Panel Store");
		pm.panelWeapons = pm.panelsManager.transform.Find("Panel Weapons").GetComponent<UIPanel>();
		pm.panelSkills = pm.panelsManager.transform.Find("Panel Skills").GetComponent<UIPanel>();
		pm.panelStore = pm.panelsManager.transform.Find("Panel Store").GetComponent<UIPanel>();

		// Weapons: the equipped pair, eight weapon slots a page, the stats.
		Transform weapons = pm.panelWeapons.transform;
		pm.mainWeaponSlot = PauseSlot("Main Weapon Slot", weapons, "Glow");
		// The ItemInfo flag is what separates the main slot from the offhand slot. Both are
		// otherwise made the same way, as a PauseSlot with a "Glow" child.
		pm.mainWeaponSlot.gameObject.AddComponent<ItemInfo>().isMainWeaponSlot = true;
		pm.offhandWeaponSlot = PauseSlot("Offhand Weapon Slot", weapons, "Glow");
		pm.offhandWeaponSlot.gameObject.AddComponent<ItemInfo>().isOffhandWeaponSlot = true;
		pm.offhandWeaponQuantity = Add<SpriteText>("Offhand Quantity", weapons);
		pm.offhandWeaponQuantityBlackTag = PauseButton(pm, "Offhand Quantity Tag", weapons, null);
		pm.weaponsSlot = new BeginDrag[8];
		for (int i = 0; i < 8; i++)
		{
			// The GameObject name counts from 1 while slotNumber counts from 0, so "Weapon Slot 3"
			// has slotNumber 2 and sits in weaponsSlot[2].
			pm.weaponsSlot[i] = PauseDragSlot("Weapon Slot " + (i + 1), weapons, i);
			pm.weaponsSlot[i].isWeaponSlot = true;
			pm.weaponsSlot[i].GetComponent<ItemInfo>().showRecycleBin = true;
		}
		PauseButton(pm, "Weapons Page Prev", weapons, "prevPageWeapons");
		PauseButton(pm, "Weapons Page Next", weapons, "nextPageWeapons");
		// This makes five unwired buttons, "Player Stat 1" to "Player Stat 5", in array order.
		pm.playerStatsText = PauseButtons("Player Stat", weapons, 5);

		// Skills: the discipline's active spells, their description, and the skill tree.
		Transform skills = pm.panelSkills.transform;
		pm.skillPoints = Add<SpriteText>("Skill Points", skills);
		pm.skillText = Add<SpriteText>("Skill Discipline", skills);
		pm.skillLeftArrow = PauseButton(pm, "Skills Left", skills, null);
		pm.skillRightArrow = PauseButton(pm, "Skills Right", skills, null);
		pm.availableSkills = new UIButton[8];
		for (int i = 0; i < 8; i++)
		{
			BeginDrag d = PauseDragSlot("Available Skill " + (i + 1), skills, i);
			d.isSpellSlot = true;
			// The BeginDrag and its UIButton sit on the same GameObject, so GetComponent returns
			// the button PauseSlot made for this drag slot.
			pm.availableSkills[i] = d.GetComponent<UIButton>();
		}
		pm.skillDescTitle = Add<SpriteText>("Skill Desc Title", skills);
		pm.skillDescButton = PauseButtons("Skill Desc", skills, 3);
		// The tree is built under the Skills panel, and PauseMenu keeps its SkillManager.
		pm.skillManagerScript = SkillTree(skills, pm);

		// Store: eight slots a page, the chosen item's name, price, stats and buy buttons, gold packs.
		Transform store = pm.panelStore.transform;
		pm.storeSlot = new UIButton[8];
		for (int i = 0; i < 8; i++)
		{
			pm.storeSlot[i] = PauseSlot("Store Slot " + (i + 1), store, "Glow", "Tick", "Black Tag");
			// Store slot i+1 calls touchStoreItem(i+1). For example, the eighth slot calls
			// touchStoreItem8, so PauseMenu needs one such method for each of the eight slots.
			PauseWire(pm.storeSlot[i], pm, "touchStoreItem" + (i + 1));
		}
		PauseButton(pm, "Store Prev", store, "storePagePrev");
		PauseButton(pm, "Store Next", store, "storePageNext");
		// The order matters to whoever indexes the array: element 0 is the unwired tick, element 1
		// is the button that calls buyItem.
		pm.storeBuyButton = new[] { PauseButton(pm, "Store Buy Tick", store, null), PauseButton(pm, "Store Buy", store, "buyItem") };
		pm.storeWeaponStats = PauseButtons("Store Stat", store, 3);
		pm.storeStatsButton = PauseButton(pm, "Store Stats Button", store, "showStoreStats");
		pm.storeItemName = Add<SpriteText>("Store Item Name", store);
		pm.storePrice = PauseButton(pm, "Store Price", store, null);
		pm.storeDollar = PauseButton(pm, "Store Dollar", store, null);
		pm.storeGold = Add<SpriteText>("Store Gold", store);
		pm.blinkGold = PauseButtons("Blink Gold", store, 2);
		// Each pack becomes a button named after its amount that calls the matching method. For
		// example, 6000 gives "Buy Gold 6000", which calls buyGold6000.
		foreach (int gold in new[] { 1000, 2500, 6000, 20000 }) PauseButton(pm, "Buy Gold " + gold, store, "buyGold" + gold);
		pm.storeRenderObject = Add<MeshRenderer>("Store Render", store);
		// The preview image is drawn with an unlit texture material on this renderer. StoreItems
		// then points the preview camera's StoreRenderTexture at this renderer's transform.
		pm.storeRenderObject.material = new Material(Shader.Find("Unlit/Texture"));
		// This must come after storeRenderObject is set above, because StoreItems reads its
		// transform.
		StoreItems(root, pm);

		// ---- inventory: sixteen slots a page, page arrows, gold, recycle bin ----

		pm.panelInventory = PausePanels("Inventory Panel Manager", root, "Panel Inventory");
		Transform inventory = pm.panelInventory.transform.Find("Panel Inventory");
		pm.inventorySlot = new BeginDrag[16];
		for (int i = 0; i < 16; i++)
		{
			// As with the weapon slots, names run 1 to 16 while slotNumber and the array index run
			// 0 to 15.
			pm.inventorySlot[i] = PauseDragSlot("Inventory Slot " + (i + 1), inventory, i);
			pm.inventorySlot[i].isInventorySlot = true;
			ItemInfo slotInfo = pm.inventorySlot[i].GetComponent<ItemInfo>();
			// Inventory slots carry the inventory flag twice: once on BeginDrag and once on
			// ItemInfo.
			slotInfo.isInventorySlot = true;
			slotInfo.showRecycleBin = true;
		}
		PauseButton(pm, "Inventory Arrow Left", inventory, "touchInventoryLeft").gameObject.AddComponent<DragInvArrows>();
		// Both arrows get DragInvArrows. Only the right one sets inventoryRight, so the left arrow
		// keeps the component's default.
		PauseButton(pm, "Inventory Arrow Right", inventory, "touchInventoryRight").gameObject.AddComponent<DragInvArrows>().inventoryRight = true;
		PauseButton(pm, "Inventory Current Page", inventory, null);
		Add<SpriteText>("Inventory Gold", inventory);
		PauseButton(pm, "Close Inventory", inventory, "closeInventory");
		// The bin shows over every menu while an item is dragged (PlayerMain.hideRecycleBin).
		UIButton bin = PauseSlot("Recycle Bin", root, "Glow");
		bin.gameObject.AddComponent<ItemInfo>().isRecycleBin = true;
		bin.gameObject.AddComponent<EZScreenPlacement>();
		// It starts hidden.
		bin.Hide(true);

		// ---- item info ----

		pm.panelItemInfo = PausePanels("Item Info Manager", root, "Panel Item Info");
		Transform info = pm.panelItemInfo.transform.Find("Panel Item Info");
		pm.itemInfoIcon = PauseSlot("Item Info Icon", info);
		pm.itemInfoBlackTag = PauseButton(pm, "Item Info Tag", info, null);
		pm.itemInfoTitle = Add<SpriteText>("Item Info Title", info);
		pm.itemInfoSubTitle = Add<SpriteText>("Item Info Subtitle", info);
		pm.itemInfoDesc = PauseButton(pm, "Item Info Desc", info, null);
		pm.itemInfoQuality = PauseButton(pm, "Item Info Quality", info, null);
		pm.itemInfoError = Add<SpriteText>("Item Info Error", info);
		pm.itemInfoQuantity = Add<SpriteText>("Item Info Quantity", info);
		pm.itemInfoExtra = PauseButton(pm, "Item Info Extra", info, null);
		pm.useOrEquipInfoButton = PauseButton(pm, "Use Or Equip", info, null);
		pm.useOrEquiInfoButtonTick = PauseButton(pm, "Use Or Equip Tick", info, null);
		PauseButton(pm, "Close Item Info", info, "closeItemInfoPanel");

		// ---- loot: six slots in a frame, Loot All, Drop All ----

		pm.panelLoot = PausePanels("Loot Panel Manager", root, "Panel Loot");
		Transform loot = pm.panelLoot.transform.Find("Panel Loot");
		pm.lootFrameTransform = Obj("Loot Frame", loot).transform;
		pm.lootFrameIconTransform = Obj("Loot Frame Icon", loot).transform;
		pm.lootItem = new Transform[6];
		for (int i = 0; i < 6; i++)
		{
			// Loot slots are parented to the loot frame, not to the panel itself, and each gets
			// its own title and description texts.
			BeginDrag d = PauseDragSlot("Loot Item " + (i + 1), pm.lootFrameTransform, i);
			d.isLoot = true;
			Add<SpriteText>("Loot Title", d.transform);
			Add<SpriteText>("Loot Desc", d.transform);
			pm.lootItem[i] = d.transform;
		}
		pm.lootAll = PauseButton(pm, "Loot All", loot, "LootAll").transform;
		pm.lootAllTick = Obj("Loot All Tick", loot).transform;
		pm.lootAllText = Add<SpriteText>("Loot All Text", loot).transform;
		pm.dropAll = PauseButton(pm, "Drop All", loot, "DropAll").transform;
		pm.dropAllTick = Obj("Drop All Tick", loot).transform;
		pm.dropAllText = Add<SpriteText>("Drop All Text", loot).transform;

		// ---- quest journal ----

		pm.panelQuests = PausePanels("Journal Panel Manager", root, "Panel Quests");
		Transform quests = pm.panelQuests.transform.Find("Panel Quests");
		pm.questList = new SpriteText[5];
		// Only each button's label is kept in questList. The buttons themselves call touchQuest1
		// to touchQuest5 in order.
		for (int i = 0; i < 5; i++) pm.questList[i] = PauseButton(pm, "Journal Quest " + (i + 1), quests, "touchQuest" + (i + 1)).spriteText;
		pm.selectedQuestFrame = PauseButton(pm, "Journal Frame", quests, null);
		pm.questTitle = Add<SpriteText>("Journal Title", quests);
		pm.questText = Add<SpriteText>("Journal Text", quests);
		pm.questCounter = Add<SpriteText>("Journal Counter", quests);
		pm.questRewardFrame = PauseButton(pm, "Journal Reward Frame", quests, null);
		pm.questRewardIcon = PauseSlot("Journal Reward Icon", quests);
		// The reward icon is a plain slot with no drag, plus AddEmptySlot.
		pm.questRewardIcon.gameObject.AddComponent<AddEmptySlot>();
		pm.questRewardTitle = Add<SpriteText>("Journal Reward Title", quests);
		pm.questRewardValue = Add<SpriteText>("Journal Reward Value", quests);
		pm.questSelectButton = PauseButton(pm, "Journal Activate Quest", quests, "activateQuest");
		pm.questSelectButtonTick = PauseButton(pm, "Journal Activate Tick", quests, null);
		pm.questDeclineButton = PauseButton(pm, "Journal Delete Quest", quests, "deleteQuest");
		pm.questDeclineButtonTick = PauseButton(pm, "Journal Delete Tick", quests, null);
		PauseButton(pm, "Close Journal", quests, "closeQuestsPanelSFX");

		// ---- full map (the map itself is the "Full Map Camera" with FullMap, outside the menu) ----

		pm.panelMap = PausePanels("Map Panel Manager", root, "Panel Map");
		Transform map = pm.panelMap.transform.Find("Panel Map");
		PauseButton(pm, "Close Map", map, "closeMapPanel");
		UIButton centerPlayer = PauseButton(pm, "Map Center Player", map, "centerMapToPlayer");
		UIButton centerQuest = PauseButton(pm, "Map Center Quest", map, "centerMapToQuest");
		// The search covers the whole hierarchy under parent's root, not just the menu. When
		// nothing is found, fullMapCamera is not set here, and both centring buttons stay wired to
		// PauseMenu by PauseButton.
		Transform fullMap = Descendant(parent.root, "Full Map Camera");
		if (fullMap != null)
		{
			pm.fullMapCamera = fullMap.GetComponent<FullMap>();
			// FullMap is handed the quest-centring button so it can control that button itself.
			pm.fullMapCamera.centerMapQuestButton = centerQuest;
			// The centring buttons move the map's camera (FullMap, which hides the quest one when
			// there is no quest); PauseMenu's methods of the same names only click.
			centerPlayer.scriptWithMethodToInvoke = centerQuest.scriptWithMethodToInvoke = pm.fullMapCamera;
		}

		// ---- popups, saving, help, the end, ads ----

		pm.panelPopupManager = PausePanels("Popup Manager", root, "Panel Popup");
		Transform popup = pm.panelPopupManager.transform.Find("Panel Popup");
		pm.popupWindow = PauseButton(pm, "Popup Window", popup, null);
		PauseButton(pm, "Popup OK", popup, "hidePopup");

		pm.panelExpandInventory = PausePanels("Expand Inventory Manager", root, "Panel Expand Inventory");
		Transform expand = pm.panelExpandInventory.transform.Find("Panel Expand Inventory");
		pm.expandInventoryText = PauseButton(pm, "Expand Inventory Text", expand, null);
		pm.expandButtonYes = PauseButton(pm, "Expand Inventory Yes", expand, "expandInventory");
		PauseButton(pm, "Expand Inventory No", expand, "cancelExpandInventory");

		pm.panelSaveGame = PausePanels("Save Game Manager", root, "Panel Save Game");
		pm.panelSaveGameText = PauseButton(pm, "Save Game Text", pm.panelSaveGame.transform.Find("Panel Save Game"), null);

		// Help needs nested managers, so it has its own builder.
		HelpPanel(root, pm);

		pm.panelFinal = PausePanels("Final Panel Manager", root, "Panel Final");
		// The final text is itself the button. Tapping it calls nextFinal.
		pm.panelFinalText = PauseButton(pm, "Final Text", pm.panelFinal.transform.Find("Panel Final"), "nextFinal");

		pm.panelRA = PausePanels("RA Panel Manager", root, "Panel RA");
		PauseButton(pm, "Remove Ads", pm.panelRA.transform.Find("Panel RA"), "RAD");
	}

	// Help: the title, six pages (texts panelHelpSpriteText[1..14, 21], pictures panelHelpAux[1..5]
	// with tips touchHelp1..5), the MOGA page (texts 15..20, pictures 0 and 6), next/previous, RA.
	static void HelpPanel(Transform root, PauseMenu pm)
	{
		pm.panelHelp = PausePanels("Help Manager", root, "Panel Help");
		Transform help = pm.panelHelp.transform.Find("Panel Help");
		// One manager inside the help panel holds the six pages in order, "Help Page 1" to "Help
		// Page 6".
		pm.panelHelpContent = PausePanels("Help Pages", help, "Help Page 1", "Help Page 2", "Help Page 3", "Help Page 4", "Help Page 5", "Help Page 6");
		pm.panelMOGAManager = PausePanels("Help MOGA Manager", help, "Help MOGA");
		Transform moga = pm.panelMOGAManager.transform.Find("Help MOGA");
		// The page (1..6, 0 = the title on every page, 7 = MOGA) each text is on.
		int[] textPage = { 0, 1, 1, 1, 1, 1, 2, 2, 3, 3, 3, 3, 5, 4, 3, 7, 7, 7, 7, 7, 7, 6 };
		// There is one text per entry of textPage, which makes 22. A text's index is the number in
		// its name, "Help Text i".
		pm.panelHelpSpriteText = new SpriteText[textPage.Length];
		for (int i = 0; i < textPage.Length; i++)
		{
			// Page 0 places the text directly in the help panel, 7 places it in the MOGA panel,
			// and any other number looks up "Help Page n". For example, entry 12 holds 5 and goes
			// to "Help Page 5", while entry 21 holds 6 and goes to page 6.
			Transform at = textPage[i] == 0 ? help : textPage[i] == 7 ? moga : pm.panelHelpContent.transform.Find("Help Page " + textPage[i]);
			pm.panelHelpSpriteText[i] = Add<SpriteText>("Help Text " + i, at);
		}
		// Entry 20 has page 7 in textPage, so this is the last MOGA text. It alone gets screen
		// placement.
		pm.panelHelpSpriteText[20].gameObject.AddComponent<EZScreenPlacement>();
		pm.panelHelpAux = new UIButton[7];
		for (int i = 0; i < 7; i++)
		{
			// Pictures 0 and 6 go to the MOGA panel with no method. Pictures 1 to 5 are all
			// parented to "Help Page 1" and call touchHelp1 to touchHelp5.
			bool mogaPicture = i == 0 || i == 6;
			pm.panelHelpAux[i] = PauseButton(pm, "Help Picture " + i, mogaPicture ? moga : pm.panelHelpContent.transform.Find("Help Page 1"), mogaPicture ? null : "touchHelp" + i);
		}
		pm.panelHelpNextButton = PauseButton(pm, "Help Next", help, "helpNextPanel");
		pm.panelHelpPreviousButton = PauseButton(pm, "Help Previous", help, "helpPrevPanel");
		pm.panelHelpRA = PauseButton(pm, "Help Remove Ads", help, "RAD");
		PauseButton(pm, "Close Help", help, "closePanelHelp");
	}

	// The skill tree in the Skills tab: a panel per discipline, four rows of skill buttons (each with
	// its spell name and a "Glow"), and the unlock button.
	static SkillManager SkillTree(Transform at, PauseMenu pm)
	{
		GameObject tree = Obj("Skill Tree", at);
		// The tree has its own panel manager, which the three discipline panels below are added
		// under.
		tree.AddComponent<UIPanelManager>();
		SkillManager sm = tree.AddComponent<SkillManager>();
		sm.unlockButton = PauseButton(pm, "Unlock Skills", tree.transform, null);
		// The data is indexed [discipline][row][skill], with disciplines in the same order as the
		// panels array. Row lengths vary: for example, Shadows has 2, 2, 3 and 2 skills per row,
		// while Traps has 2, 2, 3 and 4.
		ItemManager.ItemName[][][] rows =
		{
			new[] {
				new[] { ItemManager.ItemName.Vanish, ItemManager.ItemName.Speed },
				new[] { ItemManager.ItemName.ShadowStrike, ItemManager.ItemName.VanishImproved },
				new[] { ItemManager.ItemName.SpeedImproved, ItemManager.ItemName.DarkDisruption, ItemManager.ItemName.DarkDisruptionImproved },
				new[] { ItemManager.ItemName.DarkServant, ItemManager.ItemName.DarkServantImproved } },
			new[] {
				new[] { ItemManager.ItemName.DamageTrap, ItemManager.ItemName.TotemSlowDown },
				new[] { ItemManager.ItemName.PoisonTrap, ItemManager.ItemName.CurseTrap },
				new[] { ItemManager.ItemName.IceTrap, ItemManager.ItemName.DamageTrapImproved, ItemManager.ItemName.TotemSlowDownImproved },
				new[] { ItemManager.ItemName.PoisonTrapImproved, ItemManager.ItemName.CurseTrapImproved, ItemManager.ItemName.IceTrapImproved, ItemManager.ItemName.FastDeactivateTraps } },
			new[] {
				new[] { ItemManager.ItemName.CrossbowWeapon, ItemManager.ItemName.Lightning },
				new[] { ItemManager.ItemName.CrossbowImproved, ItemManager.ItemName.ArrowSpell },
				new[] { ItemManager.ItemName.FanOfDaggers, ItemManager.ItemName.WhirlDisk, ItemManager.ItemName.LightningImproved },
				new[] { ItemManager.ItemName.FanOfDaggersImproved, ItemManager.ItemName.WhirlDiskImproved, ItemManager.ItemName.ArrowStormImproved, ItemManager.ItemName.CrowStorm } },
		};
		string[] panels = { "Panel Skill Shadows", "Panel Skill Traps", "Panel Skill Weapons" };
		Transform[][][] built = new Transform[3][][];
		for (int d = 0; d < 3; d++)
		{
			Transform p = Add<UIPanel>(panels[d], tree.transform).transform;
			built[d] = new Transform[4][];
			for (int r = 0; r < 4; r++)
			{
				// Each built row is sized from the data row, so adding a skill to rows is enough
				// for it to get a button.
				built[d][r] = new Transform[rows[d][r].Length];
				for (int s = 0; s < rows[d][r].Length; s++)
				{
					// The button name comes from the enum's name. For example, ShadowStrike gives
					// "Skill ShadowStrike", and SpellInfoName carries the enum value itself.
					UIButton b = PauseButton(pm, "Skill " + rows[d][r][s], p, null);
					b.gameObject.AddComponent<SpellInfoName>().spellName = rows[d][r][s];
					// Each skill button gets a hidden "Glow" child. Unlike PauseSlot's children,
					// it has no renderer added.
					Add<UIButton>("Glow", b.transform).Hide(true);
					built[d][r][s] = b.transform;
				}
			}
		}
		// These assignments assume index 0 is Shadows, 1 is Traps and 2 is Weapons, matching the
		// panels and rows order. Reordering either array without changing these would give a
		// discipline the wrong rows.
		sm.shadowsRow1 = built[0][0]; sm.shadowsRow2 = built[0][1]; sm.shadowsRow3 = built[0][2]; sm.shadowsRow4 = built[0][3];
		sm.trapsRow1 = built[1][0]; sm.trapsRow2 = built[1][1]; sm.trapsRow3 = built[1][2]; sm.trapsRow4 = built[1][3];
		sm.weaponsRow1 = built[2][0]; sm.weaponsRow2 = built[2][1]; sm.weaponsRow3 = built[2][2]; sm.weaponsRow4 = built[2][3];
		return sm;
	}

	// The store's sixteen items (two pages of eight), each a "Store <item>" object with StoreItem
	// and WeaponPrefab or SingleItem, and a preview model under "Item Preview" with the preview
	// camera and light (PlayerMain switches "Item Preview" off when it wakes).
	static void StoreItems(Transform root, PauseMenu pm)
	{
		Transform items = Obj("Store Items", root).transform;
		Transform preview = Obj("Item Preview", root).transform;
		// The preview camera lives under "Item Preview", with StoreRenderTexture on the camera's
		// GameObject.
		StoreRenderTexture camera = Add<Camera>("Store Preview Camera", preview).gameObject.AddComponent<StoreRenderTexture>();
		camera.renderContent = pm.storeRenderObject.transform;
		pm.storePreviewLight = Add<Light>("Store Preview Light", preview).gameObject;
		// These are short local names for the two currencies used in the list below.
		const StoreItem.Currency gold = StoreItem.Currency.gold, money = StoreItem.Currency.money;
		// The array order is the store order: entries 0 to 7 form the first page of eight and 8 to
		// 15 the second. The money entries all have price 1 and pass their link string through
		// unchanged.
		pm.storeItem = new[] {
			StoreWeapon(items, preview, ItemManager.ItemName.Broadsword, Weapon.WeaponType.mainWeapon, 14f, 600, 1),
			StoreWeapon(items, preview, ItemManager.ItemName.TemperedSword, Weapon.WeaponType.mainWeapon, 20f, 1500, 1),
			StoreWeapon(items, preview, ItemManager.ItemName.ThrowShuriken, Weapon.WeaponType.offhandWeapon, 6f, 300, 10),
			StoreThing(items, preview, StoreItem.TypeItem.Item, ItemManager.ItemName.HealModerate, Item.MagicAttribute.heal, 50f, gold, 150, 3, null),
			StoreThing(items, preview, StoreItem.TypeItem.Item, ItemManager.ItemName.Antidote, Item.MagicAttribute.curePoison, 0f, gold, 100, 1, null),
			StoreThing(items, preview, StoreItem.TypeItem.Item, ItemManager.ItemName.Medecine, Item.MagicAttribute.cureCurse, 0f, gold, 100, 1, null),
			StoreThing(items, preview, StoreItem.TypeItem.Item, ItemManager.ItemName.IceBreaking, Item.MagicAttribute.iceBreaking, 0f, gold, 120, 1, null),
			StoreThing(items, preview, StoreItem.TypeItem.Item, ItemManager.ItemName.GemPower, Item.MagicAttribute.addStrengthToWeapon, 3f, gold, 800, 1, null),
			StoreWeapon(items, preview, ItemManager.ItemName.GreatSword, Weapon.WeaponType.mainWeapon, 30f, 4000, 1),
			StoreWeapon(items, preview, ItemManager.ItemName.ThrowAxe, Weapon.WeaponType.offhandWeapon, 9f, 500, 10),
			StoreThing(items, preview, StoreItem.TypeItem.Item, ItemManager.ItemName.Elixir, Item.MagicAttribute.curePoisonAndCurse, 0f, gold, 400, 1, null),
			StoreThing(items, preview, StoreItem.TypeItem.Item, ItemManager.ItemName.HealHigh, Item.MagicAttribute.heal, 100f, money, 1, 5, "d1"),
			StoreThing(items, preview, StoreItem.TypeItem.Item, ItemManager.ItemName.GemPower3, Item.MagicAttribute.addStrengthToWeapon, 5f, gold, 2500, 1, null),
			StoreThing(items, preview, StoreItem.TypeItem.Bonif, ItemManager.ItemName.InventoryBag, Item.MagicAttribute.notUsable, 0f, money, 1, 1, null),
			StoreThing(items, preview, StoreItem.TypeItem.Bonif, ItemManager.ItemName.NoAds, Item.MagicAttribute.notUsable, 0f, money, 1, 1, "a1"),
			StoreThing(items, preview, StoreItem.TypeItem.Bonif, ItemManager.ItemName.ExperienceBoost, Item.MagicAttribute.notUsable, 0f, money, 1, 1, "c1"),
		};
	}

	// A weapon and an item of the store, made as the catalogue makes them (NewWeapon, NewItem).
	static StoreItem StoreWeapon(Transform items, Transform preview, ItemManager.ItemName name, Weapon.WeaponType type, float damage, int price, int quantity)
	{
		Weapon w = NewWeapon(name, type, damage, quantity);
		w.itemProcedence = ItemManager.Procedence.Store;
		// The rarity is derived from damage. For example, GreatSword at 30 becomes Epic, while
		// TemperedSword at 20 and the throwing weapons stay Common.
		w.lootType = damage >= 30f ? ItemManager.LootType.Epic : ItemManager.LootType.Common;
		StoreItem s = StoreEntry(items, preview, name, StoreItem.TypeItem.Weapon, StoreItem.Currency.gold, price, quantity, null);
		s.gameObject.AddComponent<WeaponPrefab>().weapon = w;
		// Only offhand weapons (the throwing stacks of 10) can be bought again. Main weapons are
		// single purchases.
		s.buyMultipleTimes = type == Weapon.WeaponType.offhandWeapon;
		return s;
	}

	static StoreItem StoreThing(Transform items, Transform preview, StoreItem.TypeItem type, ItemManager.ItemName name, Item.MagicAttribute attribute, float value,
		StoreItem.Currency currency, int price, int quantity, string link)
	{
		bool gem = attribute == Item.MagicAttribute.addStrengthToWeapon;
		// The shape is chosen in order. A weapon-strength item is a gem, as with GemPower.
		// Otherwise a Bonif has no shape, as with NoAds. Anything left, such as Antidote, is a
		// potion.
		Item it = NewItem(name, attribute, value, gem ? Item.ShapeType.gem : type == StoreItem.TypeItem.Bonif ? Item.ShapeType.none : Item.ShapeType.potion);
		it.itemProcedence = ItemManager.Procedence.Store;
		it.quantity = quantity;
		// Only the Item type is consumable. Bonifs and weapons are not.
		it.isConsumable = type == StoreItem.TypeItem.Item;
		StoreItem s = StoreEntry(items, preview, name, type, currency, price, quantity, link);
		s.gameObject.AddComponent<SingleItem>().currentItem = it;
		// Bags are bought again and again (up to Character.MAX_BAGS), other Bonifs once.
		s.buyMultipleTimes = (type == StoreItem.TypeItem.Item && !gem) || name == ItemManager.ItemName.InventoryBag;
		// Bonifs are marked permanent. Plain items, gems included, are not.
		s.permanentItem = type == StoreItem.TypeItem.Bonif;
		return s;
	}

	static StoreItem StoreEntry(Transform items, Transform preview, ItemManager.ItemName name, StoreItem.TypeItem type, StoreItem.Currency currency,
		int price, int quantity, string link)
	{
		// The entry's object is named from the enum. For example, Elixir gives "Store Elixir",
		// with its preview "Preview Elixir".
		StoreItem s = Add<StoreItem>("Store " + name, items);
		s.typeItem = type;
		s.currency = currency;
		s.price = price;
		s.itemQuantity = quantity;
		s.link = link;
		s.previewObject = Add<ModelSpin>("Preview " + name, preview).gameObject;
		s.previewObject.AddComponent<MeshRenderer>();
		// Each preview model starts switched off and gets a MeshRenderer but no mesh here.
		s.previewObject.SetActive(false);
		return s;
	}

	// ---- shapes used again and again ----

	// A button with its label as child 0 (EZ GUI's spriteText); a tap calls method on the menu.
	static UIButton PauseButton(PauseMenu pm, string name, Transform at, string method)
	{
		UIButton b = Add<UIButton>(name, at);
		b.spriteText = Add<SpriteText>(name + " Label", b.transform);
		// When method is null, as in every call that passes a null PauseMenu, PauseWire is
		// skipped, so pm is never used.
		if (method != null) PauseWire(b, pm, method);
		return b;
	}

	// What the inspector sets for a button that calls a menu method.
	static void PauseWire(UIButton b, PauseMenu pm, string method)
	{
		b.methodToInvoke = method;
		b.scriptWithMethodToInvoke = pm;
	}

	// Buttons "name 1".."name count" with no method.
	static UIButton[] PauseButtons(string name, Transform at, int count)
	{
		UIButton[] list = new UIButton[count];
		// Names count from 1. For example, count 3 with "Store Stat" gives "Store Stat 1", "Store
		// Stat 2" and "Store Stat 3" at indices 0 to 2.
		for (int i = 0; i < count; i++) list[i] = PauseButton(null, name + " " + (i + 1), at, null);
		return list;
	}

	// A panel manager with its panels, in order.
	static UIPanelManager PausePanels(string name, Transform at, params string[] panels)
	{
		UIPanelManager m = Add<UIPanelManager>(name, at);
		// Panels are added in argument order, and later code finds them by these names.
		foreach (string p in panels) Add<UIPanel>(p, m.transform);
		return m;
	}

	// An item slot: a button whose renderer shows the icon, its label the count, and the named
	// children ("Glow", "Tick", "Black Tag": hidden buttons with a renderer).
	static UIButton PauseSlot(string name, Transform at, params string[] children)
	{
		UIButton b = PauseButton(null, name, at, null);
		// The slot's own renderer uses the vertex-coloured sprite shader. Its children get a
		// MeshRenderer without a material set here.
		b.gameObject.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Sprite/Vertex Colored, Fast"));
		foreach (string c in children)
		{
			UIButton child = Add<UIButton>(c, b.transform);
			child.gameObject.AddComponent<MeshRenderer>();
			// Every named child starts hidden.
			child.Hide(true);
		}
		return b;
	}

	// A slot items are dragged from and to (BeginDrag + ItemInfo), numbered from 0 as the arrays.
	static BeginDrag PauseDragSlot(string name, Transform at, int number)
	{
		// Drag slots always get "Glow" and "Black Tag" but no "Tick"; only store slots ask for
		// that.
		UIButton b = PauseSlot(name, at, "Glow", "Black Tag");
		b.gameObject.AddComponent<ItemInfo>();
		BeginDrag d = b.gameObject.AddComponent<BeginDrag>();
		d.slotNumber = number;
		return d;
	}

	// The first object of that name under t (depth first), or null.
	static Transform Descendant(Transform t, string name)
	{
		// Iterating a Transform visits its direct children. The name is checked before recursing,
		// so a matching child wins over anything deeper in an earlier sibling's subtree, and t
		// itself is never compared.
		foreach (Transform c in t)
		{
			if (c.name == name) return c;
			Transform found = Descendant(c, name);
			if (found != null) return found;
		}
		return null;
	}
}
