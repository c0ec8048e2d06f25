/*
 * Drives one item slot button (loot, inventory, spell, weapon or action-bar source) and moves
 * items between that slot and the shared Character instance's inventoryList, weaponsList, action
 * bar slots and equipped weapons. Awake picks input delegates from the inspector flags: a press
 * opens item or skill info, and a second press on a loot slot picks the item up. OnEZDragDrop runs
 * the drag: DragEnter caches targetDrop and sets canDropHere and dontChangeGlow, which Dropped,
 * DragExit, Cancelled and CancelDone then read. setItem rebuilds the slot's icon, draggability,
 * quantity label and isEmpty flag from an item.
 */
using UnityEngine;

[RequireComponent(typeof(ItemInfo))]
public class BeginDrag : MonoBehaviour
{
	/// <summary>
	/// Caches the sibling UIButton and ItemInfo and the optional "Black Tag" child button. It then
	/// registers input delegates from the flags. A loot slot always gets the double-press handler,
	/// and may also get the inventory handler. The inventory and spell handlers are exclusive, and
	/// the inventory one wins if both flags are set. The loot title and description texts are
	/// looked up only for loot slots, so hideLootText works only on those.
	/// </summary>
	private void Awake()
	{
		this.button = base.GetComponent<UIButton>();
		this.itemInfo = base.GetComponent<ItemInfo>();
		Transform blackTagTransform = base.transform.FindChild("Black Tag");
		if (blackTagTransform != null)
		{
			this.blackTag = blackTagTransform.GetComponent<UIButton>();
		}
		if (this.isLoot)
		{
			this.button.AddInputDelegate(new EZInputDelegate(this.parseDoubleClick));
			this.lootTitleSpriteText = base.transform.FindChild("Loot Title").GetComponent<SpriteText>();
			this.lootDescSpriteText = base.transform.FindChild("Loot Desc").GetComponent<SpriteText>();
		}
		if (this.isInventorySlot)
		{
			this.button.AddInputDelegate(new EZInputDelegate(this.parseSingleTouch));
		}
		else if (this.isSpellSlot)
		{
			this.button.AddInputDelegate(new EZInputDelegate(this.parseSingleTouchSpell));
		}
	}

	/// <summary>
	/// Reacts only to PRESS on a filled spell slot whose item name is not none. The item is cast
	/// straight to Spell and its description goes to the pause menu's skill panel.
	/// </summary>
	public void parseSingleTouchSpell(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS && this.itemInfo != null && this.itemInfo.currentItem.itemName != ItemManager.ItemName.none)
		{
			GameManager.playerScript.effectManagerScript.playClickSFX();
			Spell currentSpell = (Spell)this.itemInfo.currentItem;
			GameManager.playerScript.pauseMenuScript.updateSkillDesc(currentSpell);
		}
	}

	/// <summary>
	/// Opens the item info panel on press. Nothing happens while the player is dead, while the slot
	/// is empty, or while the loot panel is open.
	/// </summary>
	public void parseSingleTouch(ref POINTER_INFO ptr)
	{
		if (GameManager.playerScript.playerState == PlayerMain.state.death)
		{
			return;
		}
		if (this.isEmpty)
		{
			return;
		}
		if (GameManager.playerScript.pauseMenuScript.lootPanelOpened)
		{
			return;
		}
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			GameManager.playerScript.effectManagerScript.playInterfaceSFX(1);
			ItemManager currentItem = this.itemInfo.currentItem;
			if (currentItem != null)
			{
				GameManager.playerScript.pauseMenuScript.openItemInfoPanel(currentItem);
			}
		}
	}

	/// <summary>
	/// Uses the texts cached in Awake for loot slots only; called with true when a drag begins and
	/// with false when it is cancelled.
	/// </summary>
	public void hideLootText(bool _hide)
	{
		this.lootTitleSpriteText.Hide(_hide);
		this.lootDescSpriteText.Hide(_hide);
	}

	public void setButtonDraggable(bool _drag)
	{
		this.button.isDraggable = _drag;
	}

	/// <summary>
	/// Counts presses in touches, which is reset only by setItem and by a drag Begin. Only a later
	/// press, with touches above 1, picks the loot up. Gold is turned into money. An owned main
	/// weapon is just consumed. Offhand weapons merge into the equipped or carried stack under the
	/// quantity cap. Everything else goes to a matching action bar stack, a matching inventory
	/// stack or the first empty inventory slot. Each success ends in deleteLootSlot.
	/// </summary>
	private void parseDoubleClick(ref POINTER_INFO ptr)
	{
		if (GameManager.playerScript.playerState == PlayerMain.state.death)
		{
			return;
		}
		if (this.isEmpty)
		{
			return;
		}
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			this.touches++;
			if (this.touches > 1)
			{
				// Gold adds the item's magicAttributeValue, truncated to int, to the character's
				// money. deleteLootSlot leaves itemInfo.currentItem set, so the sound call after
				// it still sees the gold item.
				if (this.itemInfo.currentItem.itemName == ItemManager.ItemName.Gold)
				{
					Item item = (Item)this.itemInfo.currentItem;
					Character.GetInstance().addGold((int)item.magicAttributeValue);
					this.deleteLootSlot();
					Character.GetInstance().playItemSound(this.itemInfo.currentItem);
					if (GameManager.playerScript.pauseMenuScript.isInventoryOpen())
					{
						Character.GetInstance().updateInventoryGold();
					}
					return;
				}
				if (this.itemInfo.currentItem.itemType == ItemManager.ItemType.Weapon)
				{
					Weapon weapon = (Weapon)this.itemInfo.currentItem;
					if (weapon.weaponType == Weapon.WeaponType.mainWeapon)
					{
						// A main weapon the character already has is only removed from the loot,
						// with no second copy added. One it lacks skips this block and falls
						// through to the action bar and inventory path below.
						bool weaponExists = Character.GetInstance().checkIfWeaponExists((Weapon)this.itemInfo.currentItem);
						if (weaponExists)
						{
							Character.GetInstance().playItemSound(this.itemInfo.currentItem);
							this.deleteLootSlot();
							if (GameManager.playerScript.pauseMenuScript.isInventoryOpen())
							{
								GameManager.playerScript.pauseMenuScript.refreshInventory();
							}
							return;
						}
					}
					else
					{
						if (weapon.itemName == Character.GetInstance().offhandWeapon.itemName)
						{
							// Merges into the equipped offhand stack. For example, 20 equipped
							// plus 15 looted gives 35, which is stored only if 35 does not exceed
							// getMaxSingleItemQuantity(); otherwise the loot stays and the
							// cannot-carry feedback plays.
							int newQuantity = Character.GetInstance().offhandWeapon.quantity + weapon.quantity;
							if (newQuantity <= Character.GetInstance().getMaxSingleItemQuantity())
							{
								Character.GetInstance().playItemSound(this.itemInfo.currentItem);
								Character.GetInstance().offhandWeapon.quantity = newQuantity;
								Character.GetInstance().updateAmmoTextValue();
								this.deleteLootSlot();
								return;
							}
							GameManager.playerScript.showPanelTextNoBorder(0x1F, null);
							GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
							return;
						}
						else
						{
							bool carriesWeapon = Character.GetInstance().checkIfCarryWeapon(weapon);
							if (carriesWeapon)
							{
								// The carried stack lives in both inventoryList and weaponsList.
								// The inventory quantity is summed and then copied to the weapons
								// entry so the two stay equal.
								int inventorySlotExistingWeapon = Character.GetInstance().getInventorySlotExistingWeapon(weapon.itemName);
								int weaponArraySlotExistingWeapon = Character.GetInstance().getWeaponArraySlotExistingWeapon(weapon.itemName);
								int totalQuantity = Character.GetInstance().inventoryList[inventorySlotExistingWeapon].quantity + weapon.quantity;
								if (totalQuantity <= Character.GetInstance().getMaxSingleItemQuantity())
								{
									Character.GetInstance().playItemSound(this.itemInfo.currentItem);
									Character.GetInstance().inventoryList[inventorySlotExistingWeapon].quantity = totalQuantity;
									Character.GetInstance().weaponsList[weaponArraySlotExistingWeapon].quantity = Character.GetInstance().inventoryList[inventorySlotExistingWeapon].quantity;
									this.deleteLootSlot();
									// If the equipped offhand has run out, the newly topped-up
									// weapon is equipped in its place.
									if (Character.GetInstance().offhandWeapon.quantity == 0)
									{
										GameManager.playerScript.changeToThisOffhandWeapon(weapon.itemName);
									}
									if (GameManager.playerScript.pauseMenuScript.isInventoryOpen())
									{
										GameManager.playerScript.pauseMenuScript.refreshInventory();
									}
									return;
								}
								GameManager.playerScript.showPanelTextNoBorder(0x1F, null);
								GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
								return;
							}
							else if (Character.GetInstance().addItemOnInventoryArray(this.itemInfo.currentItem, -1))
							{
								Character.GetInstance().playItemSound(this.itemInfo.currentItem);
								this.deleteLootSlot();
								if (weapon.weaponType == Weapon.WeaponType.offhandWeapon && weapon.itemName != Character.GetInstance().offhandWeapon.itemName && Character.GetInstance().offhandWeapon.quantity == 0)
								{
									GameManager.playerScript.changeToThisOffhandWeapon(weapon.itemName);
								}
								if (GameManager.playerScript.pauseMenuScript.isInventoryOpen())
								{
									GameManager.playerScript.pauseMenuScript.refreshInventory();
								}
								return;
							}
							else
							{
								GameManager.playerScript.showPanelTextNoBorder(0x94, null);
								GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
								GameManager.playerScript.pauseMenuScript.showExpandInventoryPopup();
								return;
							}
						}
					}
				}
				// isOnActionBarSlot returns -1 when the item is not on the action bar; any other
				// value is the bar index whose stack receives the quantity.
				int actionBarSlot = Character.GetInstance().isOnActionBarSlot(this.itemInfo.currentItem);
				if (actionBarSlot == -1)
				{
					bool itemOnInventory = Character.GetInstance().isItemOnInventory(this.itemInfo.currentItem.itemName);
					if (itemOnInventory)
					{
						// The item is in the inventory, but getInventorySlotForItem can still
						// return -1. That case gets the same cannot-carry feedback as an over-cap
						// stack.
						int inventorySlotForItem = Character.GetInstance().getInventorySlotForItem(this.itemInfo.currentItem);
						if (inventorySlotForItem == -1)
						{
							GameManager.playerScript.showPanelTextNoBorder(0x1F, null);
							GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
						}
						else
						{
							Character.GetInstance().inventoryList[inventorySlotForItem].quantity += this.itemInfo.currentItem.quantity;
							Character.GetInstance().playItemSound(this.itemInfo.currentItem);
							this.deleteLootSlot();
							if (GameManager.playerScript.pauseMenuScript.isInventoryOpen())
							{
								GameManager.playerScript.pauseMenuScript.refreshInventory();
							}
						}
					}
					else
					{
						// A new item needs an empty inventory slot. When none is free, the
						// expand-inventory popup is offered and the loot stays.
						int inventoryEmptySlot = Character.GetInstance().getInventoryEmptySlot();
						if (inventoryEmptySlot == -1)
						{
							GameManager.playerScript.showPanelTextNoBorder(0x94, null);
							GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
							GameManager.playerScript.pauseMenuScript.showExpandInventoryPopup();
						}
						else
						{
							Character.GetInstance().inventoryList[inventoryEmptySlot] = this.itemInfo.currentItem;
							Character.GetInstance().playItemSound(this.itemInfo.currentItem);
							this.deleteLootSlot();
							if (GameManager.playerScript.pauseMenuScript.isInventoryOpen())
							{
								GameManager.playerScript.pauseMenuScript.refreshInventory();
							}
						}
					}
				}
				else
				{
					// canAddOnActionBarSlot decides whether the bar stack may take the looted
					// quantity. On success the bar slot's quantity label is refreshed after the
					// loot slot is cleared.
					bool canAdd = Character.GetInstance().canAddOnActionBarSlot(this.itemInfo.currentItem, actionBarSlot);
					if (canAdd)
					{
						Character.GetInstance().actionBarSlots[actionBarSlot].currentItemSlot.currentItem.quantity += this.itemInfo.currentItem.quantity;
						Character.GetInstance().playItemSound(this.itemInfo.currentItem);
						this.deleteLootSlot();
						Character.GetInstance().actionBarSlots[actionBarSlot].currentItemSlot.refreshQuantity();
					}
					else
					{
						GameManager.playerScript.showPanelTextNoBorder(0x1F, null);
						GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
					}
				}
			}
		}
	}

	/// <summary>
	/// Empties the slot's visuals and drops the item from the pause menu's loot list by slot
	/// number. It marks isEmpty so later presses and drags are ignored. itemInfo.currentItem is
	/// left as it was.
	/// </summary>
	private void deleteLootSlot()
	{
		GameManager.playerScript.setEmptySlot(this.button);
		this.button.isDraggable = false;
		this.button.Text = string.Empty;
		if (this.blackTag != null)
		{
			this.blackTag.Hide(true);
		}
		GameManager.playerScript.pauseMenuScript.removeFromLoot(this.itemInfo.currentItem, this.slotNumber);
		this.isEmpty = true;
	}

	/// <summary>
	/// Handles the EZ GUI drag events for this slot, and ignores all of them while the slot has no
	/// item or is marked empty. Dropped relies on targetDrop and canDropHere from the latest
	/// DragEnter. DragExit clears targetDrop, so a drop after leaving every target takes the
	/// failure branch.
	/// </summary>
	private void OnEZDragDrop(EZDragDropParams parms)
	{
		if (this.itemInfo.currentItem == null)
		{
			return;
		}
		if (this.isEmpty)
		{
			return;
		}
		switch (parms.evt)
		{
		case EZDragDropEvent.Begin:
			// Resetting touches stops a drag from counting as the first press of a double press.
			this.touches = 0;
			GameManager.playerScript.effectManagerScript.playClickSFX();
			if (this.itemInfo.showRecycleBin)
			{
				// The recycle bin is shown only for slots whose ItemInfo asks for it. Its position
				// flag is the negation of hasIna("a1"), the same check that later decides whether
				// deletion is allowed.
				GameManager.playerScript.rePositionRecycleBin(!Character.GetInstance().hasIna("a1"));
				GameManager.playerScript.hideRecycleBin(false);
			}
			if (this.isLoot)
			{
				this.hideLootText(true);
			}
			// The quantity label and black tag are hidden while dragging; Cancelled restores them
			// when the item returns.
			this.button.Text = string.Empty;
			if (this.blackTag != null)
			{
				this.blackTag.Hide(true);
			}
			break;
		case EZDragDropEvent.Hover:
			break;
		case EZDragDropEvent.DragEnter:
			// Every new hover target is checked in order. A cooldown or an already glowing target
			// refuses the drop. A weapon onto an occupied action bar slot refuses. In player
			// settings, a weapon dropped on a non-slot target must match its equipment slot type.
			// An item onto the action bar must not come from loot and must be usable. Anything
			// else is accepted with a normal glow.
			this.targetDrop = parms.dragObj.DropTarget.GetComponent<ItemInfo>();
			if (this.targetDrop != null)
			{
				if (this.targetDrop.currentItem != null && this.targetDrop.currentItem.currentCooldown > 0f)
				{
					this.canDropHere = false;
					this.targetDrop.activateGlowError(true);
					this.dontChangeGlow = false;
				}
				else if (this.targetDrop.hasGlow())
				{
					// The glow here was not lit by this drag. dontChangeGlow stops DragExit,
					// Cancelled and the drop cleanup from switching it off.
					this.canDropHere = false;
					this.dontChangeGlow = true;
				}
				else
				{
					this.dontChangeGlow = false;
					if (this.targetDrop.currentItem != null && this.itemInfo.currentItem.itemType == ItemManager.ItemType.Weapon && this.targetDrop.isActionBarSlot)
					{
						this.canDropHere = false;
						this.targetDrop.activateGlowError(true);
					}
					else if (this.itemInfo.currentItem.itemType == ItemManager.ItemType.Weapon)
					{
						Weapon weapon = (Weapon)this.itemInfo.currentItem;
						if (GameManager.playerScript.pauseMenuScript.playerSettingsOpened)
						{
							// Targets without a BeginDrag are the equipment slots and the recycle
							// bin. A main weapon may only go to the main slot and an offhand only
							// to the offhand slot, while the recycle bin accepts either. Targets
							// that are other slots always accept.
							BeginDrag targetBeginDrag = this.targetDrop.GetComponent<BeginDrag>();
							if (targetBeginDrag == null)
							{
								if (!this.targetDrop.isRecycleBin && weapon.weaponType == Weapon.WeaponType.mainWeapon && !this.targetDrop.isMainWeaponSlot)
								{
									this.canDropHere = false;
									this.targetDrop.activateGlowError(true);
								}
								else if (!this.targetDrop.isRecycleBin && weapon.weaponType == Weapon.WeaponType.offhandWeapon && !this.targetDrop.isOffhandWeaponSlot)
								{
									this.canDropHere = false;
									this.targetDrop.activateGlowError(true);
								}
								else
								{
									this.canDropHere = true;
									this.targetDrop.activateGlow(true);
								}
							}
							else
							{
								this.canDropHere = true;
								this.targetDrop.activateGlow(true);
							}
						}
						else
						{
							this.canDropHere = true;
							this.targetDrop.activateGlow(true);
						}
					}
					else if (this.targetDrop.isActionBarSlot && this.itemInfo.currentItem.itemType == ItemManager.ItemType.Item)
					{
						BeginDrag draggedBeginDrag = parms.dragObj.gameObject.GetComponent<BeginDrag>();
						if (draggedBeginDrag.isLoot)
						{
							this.canDropHere = false;
							this.targetDrop.activateGlowError(true);
						}
						else
						{
							Item item = (Item)this.itemInfo.currentItem;
							if (item.magicAttribute == Item.MagicAttribute.notUsable)
							{
								this.canDropHere = false;
								this.targetDrop.activateGlowError(true);
							}
							else
							{
								this.canDropHere = true;
								this.targetDrop.activateGlow(true);
							}
						}
					}
					else
					{
						this.canDropHere = true;
						this.targetDrop.activateGlow(true);
					}
				}
			}
			else
			{
				// A target with no ItemInfo can never take the drop.
				this.canDropHere = false;
			}
			break;
		case EZDragDropEvent.Dropped:
		{
			if (this.targetDrop != null && this.canDropHere)
			{
				BeginDrag draggedSlot = null;
				BeginDrag targetSlot = null;
				bool dropSucceeded = false;
				bool weaponAlreadyOwned = false;
				bool refreshInventory = false;
				bool refreshWeapons = false;
				bool refreshAmmo = false;
				// The item info panel is closed before any move so it cannot keep showing an item
				// that has just moved.
				if (GameManager.playerScript.pauseMenuScript.isInventoryOpen())
				{
					GameManager.playerScript.pauseMenuScript.closeItemInfoPanelNow();
				}
				// Maps this slot to a weaponsList index on the current weapons page of 8. For
				// example, page 2 and slotNumber 5 give 2*8-8+5 = 13.
				int weaponIndex = Character.GetInstance().getCurrentWeaponsPage() * 8 - 8 + this.slotNumber;
				if (this.targetDrop.isRecycleBin)
				{
					// With hasIna("a1") the drag is cancelled instantly: the duration is set to 0
					// for this cancel and restored to 1 afterwards. The slot is emptied, and an
					// inventory slot's list entry is cleared. The CancelDone handler then removes
					// the item from the loot or from the character. Without it, a popup explains
					// the item cannot be removed.
					if (Character.GetInstance().hasIna("a1"))
					{
						GameManager.playerScript.effectManagerScript.playInterfaceSFX(5);
						this.button.cancelDragDuration = 0f;
						this.button.CancelDrag();
						this.button.cancelDragDuration = 1f;
						GameManager.playerScript.setEmptySlot(this.button);
						this.button.isDraggable = false;
						if (this.itemInfo.isInventorySlot)
						{
							// Inventory pages hold 16 slots. For example, page 3 and slotNumber 4
							// give 3*16-16+4 = 36.
							int inventoryIndex = Character.GetInstance().getCurrentInventoryPage() * 16 - 16 + this.slotNumber;
							Character.GetInstance().inventoryList[inventoryIndex] = null;
						}
					}
					else
					{
						GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
						this.button.CancelDrag();
						GameManager.playerScript.pauseMenuScript.showCantRemovePopup();
					}
				}
				else if (this.targetDrop.isMainWeaponSlot)
				{
					draggedSlot = parms.dragObj.gameObject.GetComponent<BeginDrag>();
					Weapon weapon = (Weapon)draggedSlot.itemInfo.currentItem;
					// Swaps with the main weapon. The dropped weapon is equipped, and the previous
					// one takes its place in weaponsList and in this slot's display.
					Weapon previousMainWeapon = Character.GetInstance().mainWeapon;
					Character.GetInstance().setMainWeapon(weapon);
					Character.GetInstance().weaponsList[weaponIndex] = previousMainWeapon;
					ItemInfo mainSlotInfo = this.targetDrop.GetComponent<ItemInfo>();
					mainSlotInfo.setItem(weapon);
					this.itemInfo.setItem(previousMainWeapon);
					GameManager.playerScript.pauseMenuScript.refreshWeaponStats();
					dropSucceeded = true;
					GameManager.playerScript.effectManagerScript.playInterfaceSFX(6);
				}
				else if (this.targetDrop.isOffhandWeaponSlot)
				{
					draggedSlot = parms.dragObj.gameObject.GetComponent<BeginDrag>();
					Weapon droppedWeapon = (Weapon)draggedSlot.itemInfo.currentItem;
					Weapon offhandWeapon = Character.GetInstance().offhandWeapon;
					Character.GetInstance().setOffhandWeapon(droppedWeapon);
					// Dropping the weapon type already in the offhand only equips it again. Its
					// inventory and weapons-list entries are cleared and this slot is emptied.
					if (droppedWeapon.itemName == offhandWeapon.itemName)
					{
						int inventorySlotForItem = Character.GetInstance().getInventorySlotForItem(droppedWeapon);
						Character.GetInstance().inventoryList[inventorySlotForItem] = null;
						Character.GetInstance().weaponsList[weaponIndex] = null;
						this.itemInfo.setItem(null);
						this.button.Text = string.Empty;
						if (this.blackTag != null)
						{
							this.blackTag.Hide(true);
						}
					}
					else
					{
						// The previous offhand goes back into weaponsList. The offhand slot shows
						// a copy of the dropped weapon with quantity 0, so the stored weapon's
						// quantity is not changed by the display.
						Character.GetInstance().weaponsList[weaponIndex] = offhandWeapon;
						ItemInfo offhandSlotInfo = this.targetDrop.GetComponent<ItemInfo>();
						Weapon slotWeapon = new Weapon(droppedWeapon);
						slotWeapon.quantity = 0;
						offhandSlotInfo.setItem(slotWeapon);
						if (offhandWeapon.quantity > 0)
						{
							this.itemInfo.setItem(offhandWeapon);
						}
						else
						{
							// A used-up previous offhand (quantity 0) is removed entirely, from
							// its inventory slot if it has one, from the character and from this
							// weapons slot.
							ItemManager previousOffhand = offhandWeapon;
							int previousOffhandSlot = Character.GetInstance().getInventorySlotForItem(previousOffhand);
							if (previousOffhandSlot != -1)
							{
								Character.GetInstance().inventoryList[previousOffhandSlot] = null;
							}
							Character.GetInstance().deleteItem(previousOffhand);
							Character.GetInstance().weaponsList[weaponIndex] = null;
							this.itemInfo.setItem(null);
						}
						// The label shows the previous offhand's count only above 1; 0 and 1 leave
						// it blank with the tag hidden.
						if (offhandWeapon.quantity > 1)
						{
							this.button.Text = offhandWeapon.quantity.ToString();
							if (this.blackTag != null)
							{
								this.blackTag.Hide(false);
							}
						}
						else
						{
							this.button.Text = string.Empty;
							if (this.blackTag != null)
							{
								this.blackTag.Hide(true);
							}
						}
					}
					GameManager.playerScript.pauseMenuScript.refreshWeaponStats();
					GameManager.playerScript.pauseMenuScript.refreshOffhandWeaponQuantity();
					dropSucceeded = true;
					GameManager.playerScript.effectManagerScript.playInterfaceSFX(6);
				}
				else if (this.targetDrop.isActionBarSlot)
				{
					// Set only when a displaced action bar item had to be parked in a free
					// inventory slot, so the swap step below can take it back out.
					int movedInventorySlot = -1;
					draggedSlot = parms.dragObj.gameObject.GetComponent<BeginDrag>();
					if (draggedSlot != null && draggedSlot.isInventorySlot)
					{
						ItemInfo actionBarInfo = this.targetDrop.GetComponent<ItemInfo>();
						int inventoryIndex = Character.GetInstance().getCurrentInventoryPage() * 16 - 16 + draggedSlot.slotNumber;
						// From an inventory slot the move is a swap. A real Item already on the
						// bar goes into the dragged inventory index, and otherwise that index is
						// cleared.
						if (actionBarInfo != null && actionBarInfo.currentItem.itemType == ItemManager.ItemType.Item && actionBarInfo.currentItem.itemName != ItemManager.ItemName.none)
						{
							Character.GetInstance().inventoryList[inventoryIndex] = this.targetDrop.currentItem;
						}
						else
						{
							Character.GetInstance().inventoryList[inventoryIndex] = null;
						}
						refreshInventory = true;
						dropSucceeded = true;
					}
					else if (draggedSlot != null && draggedSlot.isSpellSlot)
					{
						ItemInfo actionBarInfo = this.targetDrop.GetComponent<ItemInfo>();
						// From a spell slot a displaced bar Item needs a free inventory slot. With
						// none free, the drop fails and the expand-inventory popup is shown.
						if (actionBarInfo != null && actionBarInfo.currentItem.itemType == ItemManager.ItemType.Item && actionBarInfo.currentItem.itemName != ItemManager.ItemName.none)
						{
							int inventoryEmptySlot = Character.GetInstance().getInventoryEmptySlot();
							if (inventoryEmptySlot == -1)
							{
								GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
								GameManager.playerScript.pauseMenuScript.showExpandInventoryPopup();
								dropSucceeded = false;
							}
							else
							{
								Character.GetInstance().inventoryList[inventoryEmptySlot] = this.targetDrop.currentItem;
								movedInventorySlot = inventoryEmptySlot;
								dropSucceeded = true;
							}
						}
						else
						{
							dropSucceeded = true;
						}
					}
					if (dropSucceeded)
					{
						int actionBarIndex = -1;
						ItemManager replacedItem = null;
						bool clearSourceSlot = false;
						if (draggedSlot != null && draggedSlot.isSpellSlot)
						{
							// Searched before targetDrop.setItem below, so it finds the bar slot
							// the spell occupied before this drop rather than the new one.
							actionBarIndex = Character.GetInstance().isOnActionBarSlot(draggedSlot.itemInfo.currentItem);
							if (actionBarIndex != -1)
							{
								ItemManager previousItem = this.targetDrop.currentItem;
								// If the target held the none placeholder, the spell's old bar
								// slot is simply emptied. Otherwise the displaced item moves into
								// it, completing a swap.
								if (previousItem.itemName == ItemManager.ItemName.none)
								{
									clearSourceSlot = true;
								}
								else
								{
									replacedItem = previousItem;
								}
							}
						}
						this.targetDrop.setItem(this.itemInfo.currentItem);
						this.button.Text = string.Empty;
						if (this.blackTag != null)
						{
							this.blackTag.Hide(true);
						}
						bool glowMoved = false;
						if (actionBarIndex != -1)
						{
							if (clearSourceSlot)
							{
								Character.GetInstance().actionBarSlots[actionBarIndex].setEmptySlot();
							}
							else
							{
								// Because the displaced Item is returned to the bar, its parked
								// inventory copy is removed again.
								if (replacedItem.itemType == ItemManager.ItemType.Item && movedInventorySlot != -1)
								{
									Character.GetInstance().inventoryList[movedInventorySlot] = null;
								}
								Character.GetInstance().actionBarSlots[actionBarIndex].currentItemSlot.setItem(replacedItem);
								// A glow on the old bar slot is switched off there. Its new bar
								// index plus one is stored in slotToRestore, and dontChangeGlow
								// keeps the cleanup from switching off the target's glow.
								if (Character.GetInstance().actionBarSlots[actionBarIndex].currentItemSlot.hasGlow())
								{
									Character.GetInstance().actionBarSlots[actionBarIndex].currentItemSlot.activateGlow(false);
									glowMoved = true;
								}
							}
						}
						// Moving an item that is still cooling down refreshes the cooldown display
						// on whichever bar slot now holds it.
						if (this.targetDrop.currentItem.currentCooldown > 0f)
						{
							actionBarIndex = Character.GetInstance().isOnActionBarSlot(this.targetDrop.currentItem);
							if (actionBarIndex != -1)
							{
								Character.GetInstance().actionBarSlots[actionBarIndex].updateCooldown(false);
							}
						}
						if (glowMoved)
						{
							actionBarIndex = Character.GetInstance().isOnActionBarSlot(this.targetDrop.currentItem);
							if (actionBarIndex != -1)
							{
								this.dontChangeGlow = true;
								GameManager.playerScript.slotToRestore = actionBarIndex + 1;
							}
							glowMoved = false;
						}
					}
				}
				else
				{
					draggedSlot = parms.dragObj.gameObject.GetComponent<BeginDrag>();
					targetSlot = this.targetDrop.GetComponent<BeginDrag>();
					// Page-relative indices for both ends. The inventory indices use pages of 16
					// and the weapon indices use pages of 8, and each branch below uses the pair
					// that fits it.
					int sourceInventoryIndex = Character.GetInstance().getCurrentInventoryPage() * 16 - 16 + draggedSlot.slotNumber;
					int targetInventoryIndex = Character.GetInstance().getCurrentInventoryPage() * 16 - 16 + targetSlot.slotNumber;
					int sourceWeaponIndex = Character.GetInstance().getCurrentWeaponsPage() * 8 - 8 + draggedSlot.slotNumber;
					int targetWeaponIndex = Character.GetInstance().getCurrentWeaponsPage() * 8 - 8 + targetSlot.slotNumber;
					if (draggedSlot.isInventorySlot && targetSlot.isInventorySlot)
					{
						// Dropping a slot onto the same slot number is ignored, so dropSucceeded
						// stays false and the item springs back.
						if (targetSlot.slotNumber != this.slotNumber)
						{
							ItemManager swappedItem = Character.GetInstance().inventoryList[targetInventoryIndex];
							Character.GetInstance().inventoryList[targetInventoryIndex] = this.itemInfo.currentItem;
							Character.GetInstance().inventoryList[sourceInventoryIndex] = swappedItem;
							refreshInventory = true;
							dropSucceeded = true;
						}
					}
					else if (targetSlot.isWeaponSlot)
					{
						if (targetSlot.slotNumber != this.slotNumber)
						{
							Weapon swappedWeapon = (Weapon)Character.GetInstance().weaponsList[targetWeaponIndex];
							Character.GetInstance().weaponsList[targetWeaponIndex] = this.itemInfo.currentItem;
							Character.GetInstance().weaponsList[sourceWeaponIndex] = swappedWeapon;
							refreshWeapons = true;
							dropSucceeded = true;
						}
					}
					else if (draggedSlot.isLoot && targetSlot.isInventorySlot)
					{
						// Loot can land only on an empty inventory slot, or stack onto a matching
						// consumable. Weapons follow the same merge rules as the double press.
						// Other items go to a matching bar stack, a matching inventory stack or
						// the target slot.
						if (targetSlot.isEmpty)
						{
							if (this.itemInfo.currentItem.itemType == ItemManager.ItemType.Weapon)
							{
								Weapon lootWeapon = (Weapon)this.itemInfo.currentItem;
								if (lootWeapon.weaponType == Weapon.WeaponType.mainWeapon)
								{
									// weaponAlreadyOwned sends the drop to the first outcome
									// branch below. There the loot slot is consumed, but no
									// duplicate main weapon is added.
									weaponAlreadyOwned = Character.GetInstance().checkIfWeaponExists(lootWeapon);
									if (!weaponAlreadyOwned)
									{
										dropSucceeded = Character.GetInstance().addItemOnInventoryArray(this.itemInfo.currentItem, targetInventoryIndex);
										if (dropSucceeded)
										{
											targetSlot.setItem(this.itemInfo.currentItem);
										}
									}
								}
								else if (lootWeapon.weaponType == Weapon.WeaponType.offhandWeapon)
								{
									if (lootWeapon.itemName == Character.GetInstance().offhandWeapon.itemName)
									{
										int newQuantity = Character.GetInstance().offhandWeapon.quantity + lootWeapon.quantity;
										if (newQuantity <= Character.GetInstance().getMaxSingleItemQuantity())
										{
											Character.GetInstance().offhandWeapon.quantity = newQuantity;
											refreshAmmo = true;
											dropSucceeded = true;
										}
										else
										{
											dropSucceeded = false;
											GameManager.playerScript.showPanelTextNoBorder(0x1F, null);
											GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
										}
									}
									else
									{
										bool carriesWeapon = Character.GetInstance().checkIfCarryWeapon(lootWeapon);
										if (carriesWeapon)
										{
											int inventorySlotExistingWeapon = Character.GetInstance().getInventorySlotExistingWeapon(lootWeapon.itemName);
											int weaponArraySlotExistingWeapon = Character.GetInstance().getWeaponArraySlotExistingWeapon(lootWeapon.itemName);
											int totalQuantity = Character.GetInstance().inventoryList[inventorySlotExistingWeapon].quantity + lootWeapon.quantity;
											if (totalQuantity <= Character.GetInstance().getMaxSingleItemQuantity())
											{
												Character.GetInstance().inventoryList[inventorySlotExistingWeapon].quantity = totalQuantity;
												Character.GetInstance().weaponsList[weaponArraySlotExistingWeapon].quantity = Character.GetInstance().inventoryList[inventorySlotExistingWeapon].quantity;
												// The merged stack is moved into the slot the player
												// dropped on, and its old inventory position is
												// cleared.
												if (targetInventoryIndex != inventorySlotExistingWeapon)
												{
													Character.GetInstance().inventoryList[targetInventoryIndex] = Character.GetInstance().inventoryList[inventorySlotExistingWeapon];
													Character.GetInstance().inventoryList[inventorySlotExistingWeapon] = null;
												}
												dropSucceeded = true;
												refreshInventory = true;
											}
											else
											{
												dropSucceeded = false;
												GameManager.playerScript.showPanelTextNoBorder(0x1F, null);
												GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
											}
										}
										else
										{
											// A weapon with an existing inventory entry is added
											// at that entry, and otherwise at the target index. In
											// both cases the target slot is set to show the loot
											// weapon.
											int stackSlot = Character.GetInstance().getInventorySlotForItem(this.itemInfo.currentItem);
											if (stackSlot == -1)
											{
												dropSucceeded = Character.GetInstance().addItemOnInventoryArray(this.itemInfo.currentItem, targetInventoryIndex);
												if (dropSucceeded)
												{
													targetSlot.setItem(this.itemInfo.currentItem);
												}
											}
											else
											{
												dropSucceeded = Character.GetInstance().addItemOnInventoryArray(this.itemInfo.currentItem, stackSlot);
												if (dropSucceeded)
												{
													targetSlot.setItem(this.itemInfo.currentItem);
													refreshInventory = true;
												}
											}
										}
									}
								}
							}
							else
							{
								int actionBarIndex = Character.GetInstance().isOnActionBarSlot(this.itemInfo.currentItem);
								if (actionBarIndex != -1)
								{
									bool canAdd = Character.GetInstance().canAddOnActionBarSlot(this.itemInfo.currentItem, actionBarIndex);
									if (canAdd)
									{
										Character.GetInstance().actionBarSlots[actionBarIndex].currentItemSlot.currentItem.quantity += this.itemInfo.currentItem.quantity;
										Character.GetInstance().actionBarSlots[actionBarIndex].currentItemSlot.refreshQuantity();
										draggedSlot.isEmpty = true;
										dropSucceeded = true;
									}
									else
									{
										dropSucceeded = false;
										GameManager.playerScript.showPanelTextNoBorder(0x1F, null);
										GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
									}
								}
								else
								{
									bool itemOnInventory = Character.GetInstance().isItemOnInventory(this.itemInfo.currentItem.itemName);
									if (itemOnInventory)
									{
										int stackSlot = Character.GetInstance().getInventorySlotForItem(this.itemInfo.currentItem);
										if (stackSlot == -1)
										{
											GameManager.playerScript.showPanelTextNoBorder(0x1F, null);
											GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
											dropSucceeded = false;
										}
										else
										{
											Character.GetInstance().inventoryList[stackSlot].quantity += this.itemInfo.currentItem.quantity;
											Character.GetInstance().playItemSound(this.itemInfo.currentItem);
											// As with weapons, the merged stack is relocated to
											// the drop target when it lives in another slot.
											if (targetInventoryIndex != stackSlot)
											{
												Character.GetInstance().inventoryList[targetInventoryIndex] = Character.GetInstance().inventoryList[stackSlot];
												Character.GetInstance().inventoryList[stackSlot] = null;
											}
											refreshInventory = true;
											dropSucceeded = true;
										}
									}
									else
									{
										Character.GetInstance().inventoryList[targetInventoryIndex] = this.itemInfo.currentItem;
										Character.GetInstance().playItemSound(this.itemInfo.currentItem);
										refreshInventory = true;
										dropSucceeded = true;
									}
								}
							}
						}
						else if (draggedSlot.itemInfo.currentItem.isConsumable && draggedSlot.itemInfo.currentItem.itemName == targetSlot.itemInfo.currentItem.itemName)
						{
							int stackedQuantity = Character.GetInstance().inventoryList[targetInventoryIndex].quantity + draggedSlot.itemInfo.currentItem.quantity;
							if (stackedQuantity <= Character.MAX_SINGLE_ITEM_QUANTITY)
							{
								dropSucceeded = true;
								Character.GetInstance().inventoryList[targetInventoryIndex].quantity = stackedQuantity;
								refreshInventory = true;
								draggedSlot.button.CancelDragDuration = 0f;
								draggedSlot.button.CancelDrag();
								draggedSlot.button.CancelDragDuration = 1f;
								GameManager.playerScript.setEmptySlot(draggedSlot.button);
								draggedSlot.button.isDraggable = false;
								GameManager.playerScript.pauseMenuScript.removeFromLoot(draggedSlot.itemInfo.currentItem, draggedSlot.slotNumber);
							}
							else
							{
								dropSucceeded = false;
								GameManager.playerScript.showPanelTextNoBorder(0x1F, null);
								GameManager.playerScript.effectManagerScript.playVoiceSFXCannotCarryMore();
							}
						}
						if (dropSucceeded)
						{
							draggedSlot.isEmpty = true;
						}
					}
				}
				// Three outcomes follow. An owned main weapon always empties and removes the
				// source. A success cancels the drag instantly and empties the source only when
				// destroyAfterDrop is set. A failure cancels with the normal duration so the item
				// animates back.
				if (weaponAlreadyOwned)
				{
					parms.dragObj.DropHandled = true;
					GameManager.playerScript.effectManagerScript.playInterfaceSFX(1);
					this.button.cancelDragDuration = 0f;
					this.button.CancelDrag();
					this.button.cancelDragDuration = 1f;
					GameManager.playerScript.setEmptySlot(this.button);
					this.button.isDraggable = false;
					if (this.isLoot)
					{
						GameManager.playerScript.pauseMenuScript.removeFromLoot(this.itemInfo.currentItem, this.slotNumber);
					}
					if (refreshInventory)
					{
						GameManager.playerScript.pauseMenuScript.refreshInventory();
					}
					if (refreshAmmo)
					{
						Character.GetInstance().updateAmmoTextValue();
					}
					if (this.targetDrop != null && !this.dontChangeGlow)
					{
						this.targetDrop.activateGlow(false);
					}
				}
				else if (dropSucceeded)
				{
					parms.dragObj.DropHandled = true;
					GameManager.playerScript.effectManagerScript.playInterfaceSFX(1);
					this.button.cancelDragDuration = 0f;
					this.button.CancelDrag();
					this.button.cancelDragDuration = 1f;
					if (this.destroyAfterDrop)
					{
						GameManager.playerScript.setEmptySlot(this.button);
						this.button.isDraggable = false;
					}
					if (this.isLoot)
					{
						GameManager.playerScript.pauseMenuScript.removeFromLoot(this.itemInfo.currentItem, this.slotNumber);
					}
					// Only one list refresh runs: inventory takes precedence over weapons when
					// both flags are set.
					if (refreshInventory)
					{
						GameManager.playerScript.pauseMenuScript.refreshInventory();
					}
					else if (refreshWeapons)
					{
						GameManager.playerScript.pauseMenuScript.refreshWeapons();
					}
					if (refreshAmmo)
					{
						Character.GetInstance().updateAmmoTextValue();
					}
					if (this.targetDrop != null && !this.dontChangeGlow)
					{
						this.targetDrop.activateGlow(false);
					}
				}
				else
				{
					parms.dragObj.DropHandled = false;
					// A duration of 1 makes Cancelled restore the quantity label, since that step
					// checks for a positive CancelDragDuration.
					this.button.cancelDragDuration = 1f;
					this.button.CancelDrag();
					if (this.targetDrop != null && !this.dontChangeGlow)
					{
						this.targetDrop.activateGlow(false);
					}
				}
				if (this.itemInfo.showRecycleBin)
				{
					GameManager.playerScript.hideRecycleBin(true);
				}
			}
			else
			{
				// Reached when there is no target or the target refused the drop; only the error
				// sound plays here.
				GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
			}
			break;
		}
		case EZDragDropEvent.DragExit:
			// Clearing targetDrop here means a later Dropped or CancelDone does not act on a slot
			// the pointer has left.
			if (this.targetDrop != null)
			{
				if (!this.dontChangeGlow)
				{
					this.targetDrop.activateGlow(false);
				}
				this.targetDrop = null;
			}
			break;
		case EZDragDropEvent.Cancelled:
			if (this.targetDrop != null && !this.dontChangeGlow)
			{
				this.targetDrop.activateGlow(false);
			}
			if (this.itemInfo.showRecycleBin)
			{
				GameManager.playerScript.hideRecycleBin(true);
			}
			// Instant cancels run with duration 0 and come from slots that have just been emptied,
			// so they skip restoring the label. Normal cancels show the count again when it is
			// above 1.
			if (this.button.CancelDragDuration > 0f && this.itemInfo.currentItem.quantity > 1)
			{
				this.button.Text = this.itemInfo.currentItem.quantity.ToString();
				if (this.blackTag != null)
				{
					this.blackTag.Hide(false);
				}
			}
			if (this.isLoot)
			{
				this.hideLootText(false);
			}
			break;
		case EZDragDropEvent.CancelDone:
			if (this.targetDrop != null)
			{
				if (!this.dontChangeGlow)
				{
					this.targetDrop.activateGlow(false);
				}
				// Finishes a recycle-bin drop allowed by hasIna("a1"). Loot is removed from the
				// loot list. Otherwise the item is deleted from the character, and a weapon also
				// loses its weapons-list slot by name.
				if (this.targetDrop.isRecycleBin && Character.GetInstance().hasIna("a1"))
				{
					this.button.Text = string.Empty;
					if (this.blackTag != null)
					{
						this.blackTag.Hide(true);
					}
					if (this.isLoot)
					{
						GameManager.playerScript.pauseMenuScript.removeFromLoot(this.itemInfo.currentItem, this.slotNumber);
					}
					else
					{
						if (this.itemInfo.currentItem.itemType == ItemManager.ItemType.Weapon)
						{
							Weapon removedWeapon = (Weapon)this.itemInfo.currentItem;
							Character.GetInstance().deleteWeaponArraySlot(removedWeapon.itemName);
						}
						Character.GetInstance().deleteItem(this.itemInfo.currentItem);
					}
				}
			}
			if (this.itemInfo.showRecycleBin)
			{
				GameManager.playerScript.hideRecycleBin(true);
			}
			break;
		}
	}

	/// <summary>
	/// Stores the item on the ItemInfo and resets the press counter. A non-null item shows its
	/// icon, becomes draggable and clears isEmpty. The label shows the quantity only above 1, and
	/// main weapons never show it. Null empties the slot. In every case the button is unhidden at
	/// the end.
	/// </summary>
	public void setItem(ItemManager _item)
	{
		this.itemInfo.currentItem = _item;
		this.touches = 0;
		if (this.itemInfo.currentItem != null)
		{
			GameManager.playerScript.setSlotTexture(this.button, this.itemInfo.currentItem.iconId);
			this.button.isDraggable = true;
			this.isEmpty = false;
			if (_item.itemType == ItemManager.ItemType.Weapon)
			{
				Weapon weapon = (Weapon)_item;
				if (weapon.weaponType == Weapon.WeaponType.mainWeapon)
				{
					this.button.Text = string.Empty;
					if (this.blackTag != null)
					{
						this.blackTag.Hide(true);
					}
				}
				else if (_item.quantity > 1)
				{
					this.button.Text = _item.quantity.ToString();
					if (this.blackTag != null)
					{
						this.blackTag.Hide(false);
					}
				}
				else
				{
					this.button.Text = string.Empty;
					if (this.blackTag != null)
					{
						this.blackTag.Hide(true);
					}
				}
			}
			else if (_item.quantity > 1)
			{
				this.button.Text = _item.quantity.ToString();
				if (this.blackTag != null)
				{
					this.blackTag.Hide(false);
				}
			}
			else
			{
				this.button.Text = string.Empty;
				if (this.blackTag != null)
				{
					this.blackTag.Hide(true);
				}
			}
		}
		else
		{
			GameManager.playerScript.setEmptySlot(this.button);
			this.button.isDraggable = false;
			this.button.Text = string.Empty;
			if (this.blackTag != null)
			{
				this.blackTag.Hide(true);
			}
			this.isEmpty = true;
		}
		this.button.Hide(false);
	}

	/// <summary>
	/// Sibling ItemInfo found in Awake; its currentItem is the item this slot shows and moves.
	/// </summary>
	private ItemInfo itemInfo;

	private UIButton button;

	/// <summary>
	/// Target currently hovered, set on DragEnter and cleared on DragExit; null when the pointer is
	/// over nothing.
	/// </summary>
	private ItemInfo targetDrop;

	public bool isWeaponSlot;

	public bool isInventorySlot;

	public bool isSpellSlot;

	public bool isLoot;

	/// <summary>
	/// When set, a successful drop also empties and disables this source slot.
	/// </summary>
	public bool destroyAfterDrop;

	/// <summary>
	/// One-based position on the current page, used in the page index formulas. For example, page 1
	/// and slotNumber 1 give inventory index 1.
	/// </summary>
	public int slotNumber = 1;

	[HideInInspector]
	public bool isEmpty = true;

	/// <summary>
	/// Optional "Black Tag" child shown behind the quantity label; every use checks it for null.
	/// </summary>
	private UIButton blackTag;

	/// <summary>
	/// Result of the latest DragEnter check; Dropped moves the item only when it is true and
	/// targetDrop is set.
	/// </summary>
	private bool canDropHere;

	private SpriteText lootTitleSpriteText;

	private SpriteText lootDescSpriteText;

	/// <summary>
	/// Press count for the loot double press, reset by setItem and by drag Begin.
	/// </summary>
	private int touches;

	/// <summary>
	/// True when the target's glow belongs to something other than this drag, so no handler here
	/// switches that glow off.
	/// </summary>
	private bool dontChangeGlow;
}
