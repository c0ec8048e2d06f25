using com.melvofen.rogue;
using UnityEngine;
using Xunit;

// Loot and chests, inventory and equipment, debuffs and consumables, the store and
// purchases, ads; then the rules they rest on: StoreItem.buyItem's answers, the stack and bag
// limits, the drops that are refused, and what each purchase code grants.
public class LootTests : GameTest
{
	static PauseMenu Menu { get { return GameManager.playerScript.pauseMenuScript; } }

	// The message shown over the game, and the menu's popup (a translated error text).
	static string Message { get { return Find<SpriteText>("Error Text No Border").Text; } }

	static string Popup { get { UIButton p = Find<UIButton>("Popup Window"); return p.OnScreen ? p.Text : null; } }

	// Level 4's loot taken: chest 3's gold, potion, essences and leather, and the goblins' weapons.
	static void NewGameWithTheLootTaken()
	{
		NewGameInLevel4();
		OpenChest(3);
		Tap("Loot All");
		LootTheSleepingGoblins();
	}

	static bool Drag(string from, string to) { return Find<UIButton>(from).DragTo(GameObject.Find(to)); }

	// What the phone sends once a purchase went through (a test's own call).
	static void PhoneConfirms(string code) { GameObject.Find("PauseMenu").SendMessage("handle", code); }

	// A chest opens with the talk button; a double tap takes its gold, Loot All the rest. A
	// goblin's bag opens as the player walks in. The chest that needs the golden key stays shut
	// without it; another chest holds the key, which the first then uses up; Drop All leaves its
	// content behind and the chest looted.
	[Fact]
	public void TheChestsAndADroppedBagAreLootedAsThePlayerOpensAndWalksIn()
	{
		NewGameInLevel4();
		Character c = Character.GetInstance();
		int gold = c.getGold();
		OpenChest(3);
		Assert.Equal("Item " + (int)ItemManager.ItemName.Leather, Find<SpriteText>("Loot Item 4/Loot Title").Text);
		Tap("Loot Item 1");
		Tap("Loot Item 1");
		Assert.Equal(gold + 120, c.getGold());
		Tap("Loot All");
		Assert.False(Menu.lootPanelOpened);
		Assert.True(c.hasItem(ItemManager.ItemName.EssencePower));
		Assert.True(Find<ChestInfo>("Chest 3").chestLooted);
		KillTheSleepingGoblins();
		Assert.Equal("Weapon " + (int)ItemManager.ItemName.BattleSword, Find<SpriteText>("Loot Item 1/Loot Title").Text);
		Tap("Loot All");
		Assert.NotNull(c.getWeaponByName(ItemManager.ItemName.BattleSword));

		Assert.True(WalkTo(-16f, 0f, 2f));
		Tap("Talk Button");
		Assert.Equal("Text 92", Message);
		Assert.False(Find<ChestInfo>("Chest 2").chestOpened);

		OpenChest(1);
		Tap("Loot All");
		Assert.Equal(gold + 170, c.getGold());
		Assert.True(c.hasItem(ItemManager.ItemName.GoldenKey));
		Assert.True(Find<ChestInfo>("Chest 1").chestLooted);

		Assert.True(WalkTo(-16f, 0f, 2f));
		Tap("Talk Button");
		Assert.False(c.hasItem(ItemManager.ItemName.GoldenKey));
		LootPanelOpens();
		Tap("Drop All");
		Assert.False(Menu.lootPanelOpened);
		Assert.True(Find<ChestInfo>("Chest 2").chestLooted);
		Assert.Equal(gold + 170, c.getGold());
		Assert.False(c.hasItem(ItemManager.ItemName.Elixir));
		Assert.Empty(Host.errors);
	}

	// Inventory with a second bag bought earlier (the phone reports it): the arrows turn the pages, a tap
	// shows an item's info, the essences and the leather are used up for a stat point each, the
	// potion is dragged onto the action bar, the bin refuses to delete and offers the no-ads
	// purchase, and on the weapons tab the goblins' sword and shurikens are dragged into the hands.
	[Fact]
	public void TheInventoryPagesShowsUsesAndEquipsByTouchAndDrag()
	{
		RogueMain.MarkOwned("i2");
		NewGameWithTheLootTaken();
		Character c = Character.GetInstance();
		int strength = c.strength, resistance = c.resistance;
		Tap("Inventory Button");
		Tap("Inventory Arrow Right");
		Assert.Equal("2", Find<UIButton>("Inventory Current Page").Text);
		Tap("Inventory Arrow Left");
		Assert.Equal("1", Find<UIButton>("Inventory Current Page").Text);

		Tap("Inventory Slot 2");
		Assert.Equal("Item " + (int)ItemManager.ItemName.EssencePower, Find<SpriteText>("Item Info Title").Text);
		Tap("Use Or Equip");
		Assert.Equal(strength + 1, c.strength);
		Assert.False(c.hasItem(ItemManager.ItemName.EssencePower));
		Tap("Inventory Button");
		Tap("Inventory Slot 1");
		Tap("Use Or Equip");
		Assert.Equal(resistance + 1, c.resistance);

		Tap("Inventory Button");
		Assert.True(Drag("Inventory Slot 3", "Slot 3"));
		Assert.Equal(ItemManager.ItemName.HealModerate, c.actionBarSlots[2].currentItemSlot.currentItem.itemName);
		Assert.Null(c.inventoryList[2]);
		Assert.True(Drag("Inventory Slot 5", "Recycle Bin"));
		Host.Run(1.5f);
		Assert.Equal("Error 45", Find<UIButton>("Expand Inventory Text").Text);
		Assert.Equal(ItemManager.ItemName.ThrowShuriken, c.inventoryList[4].itemName);
		Tap("Expand Inventory No");
		Tap("Close Inventory");

		Tap("Character Button");
		Assert.True(Drag("Weapon Slot 1", "Main Weapon Slot"));
		Assert.Equal(ItemManager.ItemName.BattleSword, c.mainWeapon.itemName);
		Assert.Equal(ItemManager.ItemName.Sword, c.weaponsList[0].itemName);
		Assert.True(Drag("Weapon Slot 2", "Offhand Weapon Slot"));
		Assert.Equal(ItemManager.ItemName.ThrowShuriken, c.offhandWeapon.itemName);
		Tap("Close Player Settings");
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Host.errors);
	}

	// Poison ticks 2 health a second and, like the curse, slows the player; a tap on each
	// icon uses the cure from the inventory; a heal from the action bar gives health back; the ice
	// is broken by its cure, and without one it melts after 10 seconds.
	[Fact]
	public void DebuffsTickUntilTheirIconsUseTheCuresOrTheyWearOff()
	{
		NewGameInLevel4();
		OpenChest(4);
		Tap("Loot All");
		Character c = Character.GetInstance();
		PlayerMain player = GameManager.playerScript;
		float health = c.health;
		// What a poison trap and a cursed blade do.
		player.startPoison(false);
		player.startCurse(false);
		Host.Run(2.5f);
		Assert.Equal(health - 6f, c.health);
		Assert.Equal(3f, player.speed);
		Assert.False(Find<UIButton>("Poisoned").IsHidden());
		Tap("Poisoned");
		Host.Run(1.5f);
		Assert.False(c.poisoned);
		Assert.Equal(health - 6f, c.health);
		Assert.False(c.hasItem(ItemManager.ItemName.Antidote));
		Tap("Cursed");
		Assert.False(c.cursed);
		Assert.True(Find<UIButton>("Cursed").IsHidden());
		Assert.Equal(6f, player.speed);
		Tap("Slot 2");
		Assert.Equal(System.Math.Min(c.maxHealth, health - 6f + 25f), c.health);

		// The ice trap in the glade freezes, and again once rearmed (within 120 s, waited at two
		// frames a second).
		MoveTo(32f, 22f);
		Assert.Equal("Text 131", Message);
		Tap("Freeze");
		Assert.False(c.ice);
		Assert.False(c.hasItem(ItemManager.ItemName.IceBreaking));
		MoveTo(32f, 18f);
		float step = Host.stepSeconds;
		Host.stepSeconds = 0.5f;
		try { Assert.True(RunUntil(() => GameObject.Find("Trap Glade/Ice Trap/Trap Mesh") != null, 125f)); }
		finally { Host.stepSeconds = step; }
		MoveTo(32f, 22f);
		Tap("Freeze");
		Assert.Equal("Error 37", Popup);
		Tap("Popup OK");
		Host.Run(9.5f);
		Assert.True(c.ice);
		Host.Run(0.6f);
		Assert.False(c.ice);
		Assert.Empty(Host.errors);
	}

	// The store opens on the player settings' Store tab; a gold item is bought (too little
	// gold is answered with a popup); the next page's no-ads and a gold pack go to the phone's
	// billing, which answers unavailable, so nothing is granted until the phone confirms.
	[Fact]
	public void TheStoreSellsForGoldAndOnlyAConfirmedPurchaseGrantsAProduct()
	{
		NewGameInLevel4();
		OpenChest(3);
		Tap("Loot All");
		Character c = Character.GetInstance();
		Tap("Character Button");
		Tap("Store Tab");
		Assert.Equal("120", Find<SpriteText>("Store Gold").Text);
		Tap("Store Slot 5");
		Assert.Equal("Item " + (int)ItemManager.ItemName.Antidote, Find<SpriteText>("Store Item Name").Text);
		Tap("Store Buy");
		Assert.True(c.hasItem(ItemManager.ItemName.Antidote));
		Assert.Equal(20, c.getGold());
		Assert.Equal("Error 25", Popup);
		Tap("Popup OK");
		Tap("Store Slot 2");
		Tap("Store Buy");
		Assert.Equal("Error 23", Popup);
		Assert.Null(c.getWeaponByName(ItemManager.ItemName.TemperedSword));
		Tap("Popup OK");

		Tap("Store Next");
		Tap("Store Slot 7");
		Assert.Equal("Item " + (int)ItemManager.ItemName.NoAds, Find<SpriteText>("Store Item Name").Text);
		Assert.True(Find<UIButton>("Store Dollar").OnScreen);
		Tap("Store Buy");
		Assert.Equal("Error 43", Popup);
		Assert.False(Find<UIButton>("Popup OK").Tap());
		Host.Step();
		Assert.Equal("Error 2", Popup);
		Tap("Popup OK");
		Tap("Buy Gold 1000");
		Host.Step();
		Assert.Equal("Error 2", Popup);
		Tap("Popup OK");
		Assert.False(c.hasIna("a1"));
		Assert.Equal(20, c.getGold());

		PhoneConfirms("100");
		Assert.True(c.hasIna("a1"));
		Assert.True(Find<UIButton>("Store Buy").IsHidden());
		Assert.Equal("Error 44", Popup);
		Tap("Popup OK");
		PhoneConfirms("101");
		Assert.Equal(1020, c.getGold());
		Assert.Empty(Host.errors);
	}

	// Loading the level without the no-ads purchase shows the ad panel and asks the phone for
	// an ad; buying no-ads hides it. With no-ads owned on this account none is shown.
	[Fact]
	public void EachLevelLoadShowsAnAdUnlessNoAdsIsOwned()
	{
		NewGameInLevel4();
		Assert.True(RogueMain.adShown);
		Assert.NotNull(Find<UIPanelManager>("RA Panel Manager").CurrentPanel);
		PhoneConfirms("100");
		Assert.False(RogueMain.adShown);
		Assert.Null(Find<UIPanelManager>("RA Panel Manager").CurrentPanel);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void NoAdIsShownWhenNoAdsIsOwned()
	{
		RogueMain.MarkOwned("a1");
		NewGameInLevel4();
		Assert.True(Character.GetInstance().hasIna("a1"));
		Assert.False(RogueMain.adShown);
		Assert.Null(Find<UIPanelManager>("RA Panel Manager").CurrentPanel);
	}

	// StoreItem.buyItem: 1 enough gold, 0 too little, 2 paid with money, -3 a money Bonif already
	// owned, -2 past the quantity cap or the bag cap, -1 no free inventory slot.
	[Fact]
	public void BuyItemAnswersByGoldMoneyOwnershipCapsAndRoom()
	{
		NewGameInLevel4();
		Character c = Character.GetInstance();
		StoreItem[] store = Menu.storeItem;
		StoreItem broadsword = store[0], shuriken = store[2], antidote = store[4], healHigh = store[11], bags = store[13], noAds = store[14];
		Assert.Equal(0, antidote.buyItem());
		c.addGold(10000);
		Assert.Equal(1, antidote.buyItem());
		Assert.Equal(2, healHigh.buyItem());
		Assert.Equal(2, noAds.buyItem());
		PhoneConfirms("100");
		Assert.Equal(-3, noAds.buyItem());

		Weapon held = new Weapon((Weapon)shuriken.getItem()) { quantity = 990 };
		Assert.True(c.addItemOnInventoryArray(held, -1));
		Assert.Equal(-2, shuriken.buyItem());
		held.quantity = 989;
		Assert.Equal(1, shuriken.buyItem());

		bags.currency = StoreItem.Currency.gold;
		Assert.Equal(1, bags.buyItem());
		c.resizeInventory(Character.MAX_BAGS * 16);
		Assert.Equal(-2, bags.buyItem());

		for (int i = 0; i < c.inventoryList.Length; i++)
			if (c.inventoryList[i] == null) c.inventoryList[i] = new Item { itemName = ItemManager.ItemName.Mushroom, itemType = ItemManager.ItemType.Item };
		Assert.Equal(-1, broadsword.buyItem());
		Assert.Equal(-1, antidote.buyItem());
		Assert.Equal(-1, healHigh.buyItem());
		Assert.Empty(Host.errors);
	}

	// The caps: a stack takes more only while it stays below 999, so ammo past that stays in the
	// bag; bags owned count up to 17 pages, and the store then sells no more (nothing is asked of
	// the phone) nor does a bag the phone reports add one.
	[Fact]
	public void StacksStopBelow999AndBagsAt17Pages()
	{
		for (int i = 2; i <= 20; i++) RogueMain.MarkOwned("i" + i);
		NewGameInLevel4();
		Character c = Character.GetInstance();
		Assert.Equal(Character.MAX_BAGS * 16, c.getMaxInventorySlots());
		Item heal = new Item((Item)c.actionBarSlots[1].currentItemSlot.currentItem) { quantity = 995 };
		Assert.True(c.canAddOnActionBarSlot(heal, 1));
		heal.quantity = 996;
		Assert.False(c.canAddOnActionBarSlot(heal, 1));

		c.offhandWeapon = new Weapon((Weapon)Menu.storeItem[2].getItem()) { quantity = 995 };
		LootTheSleepingGoblins();
		Assert.Equal("Text 31", Message);
		Assert.True(Menu.lootPanelOpened);
		Assert.Equal(995, c.offhandWeapon.quantity);

		Tap("Character Button");
		Tap("Store Tab");
		Tap("Store Next");
		Tap("Store Slot 6");
		Assert.Equal("Item " + (int)ItemManager.ItemName.InventoryBag, Find<SpriteText>("Store Item Name").Text);
		Tap("Store Buy");
		Assert.Equal("Error 47", Popup);
		Assert.False(GameManager.playerScript.uiManager.blockInput);
		Tap("Popup OK");
		PhoneConfirms("108");
		Assert.Equal("Error 47", Popup);
		Assert.Equal(Character.MAX_BAGS * 16, c.getMaxInventorySlots());
		Assert.Empty(Host.errors);
	}

	// Drops that are refused, leaving everything where it was: loot straight onto the action bar,
	// a weapon onto a taken action-bar slot, an item that can't be used onto the action bar,
	// anything onto a slot still cooling down, a main weapon into the off hand. The bin deletes
	// nothing and offers the no-ads purchase (which billing refuses) until no-ads is bought.
	[Fact]
	public void RefusedDropsLeaveEverythingWhereItWas()
	{
		NewGameWithTheLootTaken();
		Character c = Character.GetInstance();
		OpenChest(4);
		Assert.True(Drag("Loot Item 1", "Slot 3"));
		Assert.Equal(ItemManager.ItemName.none, c.actionBarSlots[2].currentItemSlot.currentItem.itemName);
		Assert.Equal("Item " + (int)ItemManager.ItemName.Antidote, Find<SpriteText>("Loot Item 1/Loot Title").Text);
		Tap("Loot All");
		Tap("Slot 1");
		Assert.True(c.actionBarSlots[0].currentItemSlot.currentItem.currentCooldown > 0f);

		Tap("Inventory Button");
		Assert.Equal(ItemManager.ItemName.Crystal, c.inventoryList[5].itemName);
		Assert.True(Drag("Inventory Slot 5", "Slot 2"));
		Assert.True(Drag("Inventory Slot 6", "Slot 3"));
		Assert.True(Drag("Inventory Slot 3", "Slot 1"));
		Assert.Equal(ItemManager.ItemName.MinorHeal, c.actionBarSlots[1].currentItemSlot.currentItem.itemName);
		Assert.Equal(ItemManager.ItemName.none, c.actionBarSlots[2].currentItemSlot.currentItem.itemName);
		Assert.Equal(ItemManager.ItemName.Vanish, c.actionBarSlots[0].currentItemSlot.currentItem.itemName);
		Assert.Equal(ItemManager.ItemName.ThrowShuriken, c.inventoryList[4].itemName);
		Assert.Equal(ItemManager.ItemName.HealModerate, c.inventoryList[2].itemName);

		Assert.True(Drag("Inventory Slot 1", "Recycle Bin"));
		Assert.Equal("Error 45", Find<UIButton>("Expand Inventory Text").Text);
		Tap("Expand Inventory Yes");
		Host.Step();
		Assert.Equal("Error 2", Popup);
		Tap("Popup OK");
		Host.Run(1.5f);
		Assert.Equal(ItemManager.ItemName.Leather, c.inventoryList[0].itemName);
		PhoneConfirms("100");
		Tap("Popup OK");
		Assert.True(Drag("Inventory Slot 1", "Recycle Bin"));
		Host.Run(0.2f);
		Assert.Null(c.inventoryList[0]);
		Assert.False(c.hasItem(ItemManager.ItemName.Leather));
		Tap("Close Inventory");

		Tap("Character Button");
		Assert.True(Drag("Weapon Slot 1", "Offhand Weapon Slot"));
		Assert.Equal(ItemManager.ItemName.ThrowKnife, c.offhandWeapon.itemName);
		Assert.Equal(ItemManager.ItemName.BattleSword, c.weaponsList[0].itemName);
		Assert.Empty(Host.errors);
	}

	// The phone's answers: each product code grants its product (the selected potion, again +1,
	// the experience bonus, gold packs, a bag), a billing error code or an unknown one only shows
	// its message; every answer frees the input that the purchase locked.
	[Fact]
	public void EachPurchaseCodeGrantsItsProductAndErrorsOnlyExplain()
	{
		NewGameInLevel4();
		Character c = Character.GetInstance();
		Tap("Character Button");
		Tap("Store Tab");
		Tap("Store Next");
		Tap("Store Slot 4");
		Assert.Equal("Item " + (int)ItemManager.ItemName.HealHigh, Find<SpriteText>("Store Item Name").Text);
		Tap("Store Buy");
		Host.Step();
		Assert.Equal("Error 2", Popup);
		Assert.False(c.hasItem(ItemManager.ItemName.HealHigh));
		PhoneConfirms("106");
		Assert.Equal(5, c.getItemByName(ItemManager.ItemName.HealHigh).quantity);
		PhoneConfirms("107");
		Assert.Equal(6, c.getItemByName(ItemManager.ItemName.HealHigh).quantity);
		PhoneConfirms("105");
		Assert.True(c.hasIna("c1"));
		int gold = c.getGold();
		foreach (string code in new[] { "102", "103", "104" }) PhoneConfirms(code);
		Assert.Equal(gold + 2500 + 6000 + 20000, c.getGold());
		PhoneConfirms("108");
		Assert.Equal(32, c.getMaxInventorySlots());
		string[][] errors = { new[] { "-1", "Error 41" }, new[] { "-2", "Error 42" }, new[] { "7", "Error 5" }, new[] { "-1005", "Error 1" }, new[] { "150", "Error 19" } };
		foreach (string[] e in errors)
		{
			GameManager.playerScript.uiManager.LockInput();
			PhoneConfirms(e[0]);
			Assert.Equal(e[1], Popup);
			Assert.False(GameManager.playerScript.uiManager.blockInput);
		}
		Assert.False(c.hasIna("a1"));
		Assert.Empty(Host.errors);
	}
}
