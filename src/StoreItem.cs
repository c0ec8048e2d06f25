/*
 * Describes one store entry and checks whether the character can buy it. Awake picks the
 * WeaponPrefab or SingleItem component according to typeItem, and getItem and getItemName read
 * from that same component. buyItem returns a status code: 1 for a gold purchase that may proceed,
 * 2 for a money purchase, 0 when gold is short, -1 when there is no inventory room, -2 when a
 * stack or bag limit would be exceeded, -3 when a money bonus is already owned. buyItem does not
 * itself deduct gold or add the item.
 */
using UnityEngine;

public class StoreItem : MonoBehaviour
{
	public enum TypeItem { Weapon, Item, Bonif }
	/// <summary>
	/// Read in Awake to choose the component, so it must be set before Awake.
	/// </summary>
	public TypeItem typeItem;
	
	public enum Currency { gold,money }
	public Currency currency;
	
	public bool buyMultipleTimes;
	
	/// <summary>
	/// Compared only against gold in buyItem; the money path never reads it.
	/// </summary>
	public int price = 1000;
	
	public string link;
	
	public bool permanentItem;
	/// <summary>
	/// Units added per purchase, used for the stack limit. For example, 8 owned plus itemQuantity 5
	/// gives 13, which is compared with Character.MAX_SINGLE_ITEM_QUANTITY.
	/// </summary>
	public int itemQuantity;
	
	public GameObject previewObject;
	
	protected WeaponPrefab weaponScript;
	protected SingleItem itemScript;
	
	private void Awake()
	{
		if(this.typeItem == TypeItem.Weapon)
		{
			this.weaponScript = this.GetComponent<WeaponPrefab>();
		}
		else if(this.typeItem == TypeItem.Item)
		{
			this.itemScript = this.GetComponent<SingleItem>();
		}
		else if(this.typeItem == TypeItem.Bonif)
		{
			this.itemScript = this.GetComponent<SingleItem>();
		}
	}
	
	public void activatePreview(bool _activate)
	{
		// The shared store preview light follows every toggle, even when previewObject is null.
		GameManager.playerScript.pauseMenuScript.storePreviewLight.active = _activate;
		if(this.previewObject != null)
		{
			this.previewObject.SetActiveRecursively(_activate);
		}
	}
	
	public ItemManager getItem()
	{
		ItemManager item = null;
		if(this.typeItem == TypeItem.Weapon)
		{
			item = this.weaponScript.weapon;
		}
		else if(this.typeItem == TypeItem.Item)
		{
			item = this.itemScript.currentItem;
		}
		else if(this.typeItem == TypeItem.Bonif)
		{
			item = this.itemScript.currentItem;
		}
		
		return item;
	}
	
	public int buyItem()
	{
		if(this.currency == Currency.gold)
		{
			if(this.typeItem == TypeItem.Weapon)
			{
				// A main weapon never stacks and takes a fresh inventory slot, so only a free
				// slot is needed.
				if(this.weaponScript.weapon.weaponType == Weapon.WeaponType.mainWeapon)
				{
					//--## Verify if a new item can be added in the inventory ##--//
					int slot = Character.GetInstance().getInventoryEmptySlot();
					if(slot == -1)
					{
						return -1;
					}
				}
				else
				{
					//--## first verify if the weapon already exist in the Inventory or if an empty slot exist ##--//
					Weapon item = this.weaponScript.weapon;
					bool itemFound = Character.GetInstance().checkIfWeaponExists(item);
					if(!itemFound)
					{
						int slot = Character.GetInstance().getInventoryEmptySlot();
						if(slot == -1)
						{
							return -1;
						}
					}
					else
					{
						//--## Verify current quantity ##--//
						Weapon weaponOnInventory = Character.GetInstance().getWeaponByName(item.itemName);
						// The weapon already has a stack, so only the stack limit is checked here,
						// not a free slot.
						int total = weaponOnInventory.quantity + this.itemQuantity;
						if(total > Character.MAX_SINGLE_ITEM_QUANTITY)
						{
							return -2;
						}
					}
				}
			}
			else if(this.typeItem == TypeItem.Item)
			{
				//--## Verify if a new item can be added in the Inventory ##--//
				int slot = Character.GetInstance().getInventorySlotForItem(this.itemScript.currentItem);
				// With no inventory slot for the item, an action bar copy is checked against the
				// stack limit first. Only when there is none is a free inventory slot required.
				if(slot == -1)
				{
					int slotOnActionBar = Character.GetInstance().isOnActionBarSlot(this.itemScript.currentItem);
					if(slotOnActionBar != -1)
					{
						int total = Character.GetInstance().actionBarSlots[slotOnActionBar].currentItemSlot.currentItem.quantity + this.itemQuantity;
						if(total > Character.MAX_SINGLE_ITEM_QUANTITY)
						{
							return -2;
						}
					}
					else
					{
						int slotOnInventory = Character.GetInstance().getInventoryEmptySlot();
						if(slotOnInventory == -1)
						{
							return -1;
						}
					}
				}
				else
				{
					//--## Check if that item can be increment ##--//
					bool canAddItem = Character.GetInstance().checkIfCanAddOnInventory(this.itemScript.currentItem,slot);
					if(!canAddItem)
					{
						return -1;
					}
				}
			}
			else if(this.typeItem == TypeItem.Bonif)
			{
				if(this.getItem().itemName == ItemManager.ItemName.InventoryBag)
				{
					// Bag purchases stop at MAX_BAGS pages with -2.
					if(Character.GetInstance().getInventoryTotalPages() >= Character.MAX_BAGS)
					{
						return -2;
					}
					else
					{
						return 1;
					}
				}
				// Bonus items paid in gold return 1 here and never reach the gold check below.
				return 1;
			}
			
			//--## Verify if character has enough gold ##--//
			if(Character.GetInstance().getGold() >= this.price)
			{
				return 1;
			}
			else
			{
				// 0 means there is room but gold is short, distinct from the -1 and -2 room and
				// limit codes.
				return 0;
			}
		}
		else
		{
			//--## is ina ##--//
			if(this.typeItem == TypeItem.Bonif)
			{
				// Money bonuses are identified by link; one already held returns -3.
				if(!Character.GetInstance().hasIna(this.link))
				{
					return 2;
				}
				else
				{
					return -3; // this item already exists
				}
			}
			else if(this.typeItem == TypeItem.Item)
			{
				//--## Verify if a new item can be added in the Inventory ##--//
				int slot = Character.GetInstance().getInventorySlotForItem(this.itemScript.currentItem);
				if(slot == -1)
				{
					int slotOnActionBar = Character.GetInstance().isOnActionBarSlot(this.itemScript.currentItem);
					if(slotOnActionBar != -1)
					{
						int total = Character.GetInstance().actionBarSlots[slotOnActionBar].currentItemSlot.currentItem.quantity + this.itemQuantity;
						if(total > Character.MAX_SINGLE_ITEM_QUANTITY)
						{
							return -2;
						}
					}
					else
					{
						int slotOnInventory = Character.GetInstance().getInventoryEmptySlot();
						if(slotOnInventory == -1)
						{
							return -1;
						}
					}
				}
				else
				{
					//--## Check if that item can be increment ##--//
					bool canAddItem = Character.GetInstance().checkIfCanAddOnInventory(this.itemScript.currentItem,slot);
					if(!canAddItem)
					{
						return -1;
					}
				}
				// Money purchases report 2 rather than 1, so the result also tells which currency
				// path was taken.
				return 2;
			}
			else
			{
				// Money weapons return 2 without any inventory check.
				return 2;
			}
		}
	}
	
	public string getItemName()
	{
		// Stays null if typeItem matches none of the three branches.
		string name = null;
		if(this.typeItem == TypeItem.Weapon)
		{
			name = Translations.GetInstance().getWeaponTitle(this.weaponScript.weapon.translationNameIdx);
		}
		else if(this.typeItem == TypeItem.Item)
		{
			name = Translations.GetInstance().getItemTitle(this.itemScript.currentItem.translationNameIdx);
		}
		else if(this.typeItem == TypeItem.Bonif)
		{
			name = Translations.GetInstance().getItemTitle(this.itemScript.currentItem.translationNameIdx);
		}
		
		return name;
	}
}
