/*
 * Turns a press on an action bar icon into a use of the item or spell held by the sibling
 * ItemInfo, and runs that slot's cooldown display. Awake caches three things: the icon button, the
 * Cooldown child button and the optional Black Tag child. Start then registers parseSlotButton as
 * the input handler. A press first passes a global gate in parseSlotButton. touchEvent then checks
 * traps, quantity, cooldown and player animation, and arms or cancels a pending placement on the
 * shared player script. Otherwise it dispatches a spell or consumes an item, then starts the
 * processCooldown coroutine. Cooldown state is kept on the item itself in lastTimeCoolDown,
 * currentCooldown and coolDown, which lets resetCooldown, updateCooldown and hideCooldown act on
 * it from outside.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ItemInfo))]
public class SlotManager : MonoBehaviour
{
	private UIButton button;
	private UIButton cooldownButton;
	/// <summary>
	/// Always overwritten in Awake with the required ItemInfo on this GameObject, so a value
	/// assigned in the inspector does not survive.
	/// </summary>
	public ItemInfo currentItemSlot;
	/// <summary>
	/// Stays null when there is no child named Black Tag; every use checks for that.
	/// </summary>
	private UIButton blackTag;
	/// <summary>
	/// Written into the player script's slotToRestore when a placement item is armed from this
	/// slot; defaults to 1.
	/// </summary>
	public int slotId = 1;
	
	private void Awake()
	{
		//--## Get icon button to setup the touch event ##--//
		this.button = this.GetComponent<UIButton>();
		// FindChild gives null without a Cooldown child, so the prefab must have one. The overlay
		// starts blank and hidden until a cooldown begins.
		this.cooldownButton = this.transform.FindChild("Cooldown").GetComponent<UIButton>();
		this.cooldownButton.Text = string.Empty;
		this.cooldownButton.Hide(true);
		
		this.currentItemSlot = this.GetComponent<ItemInfo>();
		
		// The black tag child is optional, unlike the Cooldown child above.
		Transform black = this.transform.FindChild("Black Tag");
		if(black != null)
		{
			this.blackTag = black.GetComponent<UIButton>();
		}
	}
	
	private void Start()
	{
		// Registered in Start rather than Awake, which relies on button having already been cached
		// in Awake.
		this.button.AddInputDelegate(this.parseSlotButton);
	}
	
	//--## Parse slot button input events ##--//
	public void parseSlotButton(ref POINTER_INFO ptr)
	{
		// Only PRESS reacts; release, drag and all other pointer events are ignored.
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
		{
			// Blocks use in any of these cases: the player is dead, the game is paused, the slot
			// is empty, the map panel is open, or the character is iced and the item is not
			// IceBreaking.
			if(GameManager.playerScript.playerState == PlayerMain.state.death || GameManager.gameIsPaused || this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.none || GameManager.playerScript.pauseMenuScript.mapPanelOpened || (Character.GetInstance().ice && currentItemSlot.currentItem.itemName != ItemManager.ItemName.IceBreaking))
			{
				// Repeats the gate's other conditions so feedback plays only when ice alone
				// blocked the press. For example, iced and holding Lightning while alive, unpaused
				// and with the map closed plays sound 0 and panel text 142. Iced and dead returns
				// silently.
				if(Character.GetInstance().ice && currentItemSlot.currentItem.itemName != ItemManager.ItemName.IceBreaking && GameManager.playerScript.playerState != PlayerMain.state.death && !GameManager.gameIsPaused && !GameManager.playerScript.pauseMenuScript.mapPanelOpened)
				{
					GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
					GameManager.playerScript.showPanelTextNoBorder(142,null);
				}
				return;
			}
			
			this.touchEvent();
		}
	}
	
	private void touchEvent()
	{
		//--## Prevent to pass if player touched trap ##--//
		if(GameManager.playerScript.touchedTrap)
		{
			return;
		}
		
		//--## If empty slot -> return ##--//
		if(this.currentItemSlot.currentItem == null)
		{
			return;
		}
		
		//--## If this invetory slot has no item -> return ##--//
		if(this.currentItemSlot.currentItem.quantity < 1)
		{
			return;
		}
		
		
		
		//--## If this is in cooldown processo -> return ##--//
		if(this.currentItemSlot.currentItem.currentCooldown > 0)
		{
			GameManager.playerScript.effectManagerScript.playVoiceSFXCannotUseYet();
			return;
		}
		
		//--## If player is attacking, casting and etc -> return ##--//
		if((GameManager.playerScript.imAssessinating() || GameManager.playerScript.imGettingDamage() || GameManager.playerScript.imCasting() || GameManager.playerScript.imAttackingAnim()) && (this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.MinorHeal && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.HealModerate && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.Heal && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.HealHigh && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.Antidote && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.Medecine && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.Elixir && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.IceBreaking && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.CrossbowWeapon && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.DamageTrap && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.PoisonTrap && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.CurseTrap && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.IceTrap && this.currentItemSlot.currentItem.itemName != ItemManager.ItemName.TotemSlowDown))
		{
			return;
		}
		
		//===================================================
		//=== VERIFY IF USER WANTED TO CANCEL THE SPELL TO PLACE
		if(GameManager.playerScript.SpellToPlace != PlayerMain.spellToPlace.none)
		{
			//--## Crossbow ##--//
			if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.CrossbowWeapon && GameManager.playerScript.SpellToPlace == PlayerMain.spellToPlace.CrossbowWeapon)
			{
				GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
				this.currentItemSlot.activateGlow(false);
				GameManager.playerScript.SpellToPlace = PlayerMain.spellToPlace.none;
				return;
			}
			
			//--## TotemSlowDown ##--//
			else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.TotemSlowDown && GameManager.playerScript.SpellToPlace == PlayerMain.spellToPlace.TotemSlowDown)
			{
				GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
				this.currentItemSlot.activateGlow(false);
				GameManager.playerScript.SpellToPlace = PlayerMain.spellToPlace.none;
				return;
			}
			
			//--## Traps ##--//
			else if((this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.DamageTrap && GameManager.playerScript.SpellToPlace == PlayerMain.spellToPlace.DamageTrap) || (this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.PoisonTrap && GameManager.playerScript.SpellToPlace == PlayerMain.spellToPlace.PoisonTrap) ||
				(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.CurseTrap && GameManager.playerScript.SpellToPlace == PlayerMain.spellToPlace.CurseTrap) || (this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.IceTrap && GameManager.playerScript.SpellToPlace == PlayerMain.spellToPlace.IceTrap))
			{
				GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
				this.currentItemSlot.activateGlow(false);
				GameManager.playerScript.SpellToPlace = PlayerMain.spellToPlace.none;
				return;
			}
			else
			{
				GameManager.playerScript.SpellToPlace = PlayerMain.spellToPlace.none;
				this.hideAllSlotManagerGlows();
			}
		}
		
		// Each spell branch casts the slot's item to Spell and hands it to the matching process
		// method on the player script, then falls through to the cooldown start at the end.
		Spell spellInfo = null;
		
		if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.Vanish)
		{
			// Vanish needs useShadow on the player. Without it, sound 0 and panel text 159 play
			// and no cooldown starts.
			if(GameManager.playerScript.useShadow)
			{
				//--## Get Spell Info ##--//
				spellInfo = (Spell)this.currentItemSlot.currentItem;
				GameManager.playerScript.processVanish(spellInfo);
			}
			else
			{
				GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
				GameManager.playerScript.showPanelTextNoBorder(159,null);
				return;
			}
		}
		else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.DarkDisruption)
		{
			//--## Get Spell Info ##--//
			spellInfo = (Spell)this.currentItemSlot.currentItem;
			GameManager.playerScript.processDarkDisruption(spellInfo);
		}
		else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.ArrowSpell)
		{
			// ArrowSpell, FanOfDaggers and CrossbowWeapon each need at least 5 in the offhand
			// weapon stack. With 4 or fewer, the press shows text 118 and stops before any
			// cooldown.
			if(Character.GetInstance().offhandWeapon.quantity < 5)
			{
				GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
				GameManager.playerScript.showPanelTextNoBorder(118,null);
				return;
			}
			
			//--## Get Spell Info ##--//
			spellInfo = (Spell)this.currentItemSlot.currentItem;
			GameManager.playerScript.processArrowSpell(spellInfo);
		}
		else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.Speed)
		{
			//--## Get Spell Info ##--//
			spellInfo = (Spell)this.currentItemSlot.currentItem;
			GameManager.playerScript.processSpeed(spellInfo);
		}
		else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.Lightning)
		{
			//--## Get Spell Info ##--//
			spellInfo = (Spell)this.currentItemSlot.currentItem;
			GameManager.playerScript.processLightning(spellInfo);
		}
		else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.DarkServant)
		{
			//--## Get Spell Info ##--//
			spellInfo = (Spell)this.currentItemSlot.currentItem;
			GameManager.playerScript.processDarkServant(spellInfo);
		}
		else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.WhirlDisk)
		{
			//--## Get Spell Info ##--//
			spellInfo = (Spell)this.currentItemSlot.currentItem;
			GameManager.playerScript.processWhirlDisk(spellInfo);
		}
		else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.CrowStorm)
		{
			//--## Get Spell Info ##--//
			spellInfo = (Spell)this.currentItemSlot.currentItem;
			GameManager.playerScript.processCrowStorm(spellInfo);
		}
		else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.FanOfDaggers)
		{
			if(Character.GetInstance().offhandWeapon.quantity < 5)
			{
				GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
				GameManager.playerScript.showPanelTextNoBorder(118,null);
				return;
			}
			
			//--## Get Spell Info ##--//
			spellInfo = (Spell)this.currentItemSlot.currentItem;
			GameManager.playerScript.processFanOfDaggersSpell(spellInfo);
		}
		else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.CrossbowWeapon)
		{
			if(Character.GetInstance().offhandWeapon.quantity < 5)
			{
				GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
				GameManager.playerScript.showPanelTextNoBorder(118,null);
				return;
			}
			
			// Placement items do not fire here. They record this slot in slotToRestore, turn the
			// glow on, store the spell in spellToPlaceInfo and set SpellToPlace. They then return
			// without consuming anything or starting a cooldown.
			GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
			GameManager.playerScript.slotToRestore = this.slotId;
			this.currentItemSlot.activateGlow(true);
			GameManager.playerScript.spellToPlaceInfo = (Spell)this.currentItemSlot.currentItem;
			GameManager.playerScript.SpellToPlace = PlayerMain.spellToPlace.CrossbowWeapon;
			return;
		}
		else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.TotemSlowDown)
		{
			GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
			GameManager.playerScript.slotToRestore = this.slotId;
			this.currentItemSlot.activateGlow(true);
			GameManager.playerScript.spellToPlaceInfo = (Spell)this.currentItemSlot.currentItem;
			GameManager.playerScript.SpellToPlace = PlayerMain.spellToPlace.TotemSlowDown;
			return;
		}
		else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.DamageTrap || this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.PoisonTrap || this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.CurseTrap || this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.IceTrap)
		{
			GameManager.playerScript.effectManagerScript.playInterfaceSFX(2);
			GameManager.playerScript.slotToRestore = this.slotId;
			this.currentItemSlot.activateGlow(true);
			GameManager.playerScript.spellToPlaceInfo = (Spell)this.currentItemSlot.currentItem;
			// Maps each of the four trap item names to its own placement mode.
			if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.DamageTrap)
			{
				GameManager.playerScript.SpellToPlace = PlayerMain.spellToPlace.DamageTrap;
			}
			else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.PoisonTrap)
			{
				GameManager.playerScript.SpellToPlace = PlayerMain.spellToPlace.PoisonTrap;
			}
			else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.CurseTrap)
			{
				GameManager.playerScript.SpellToPlace = PlayerMain.spellToPlace.CurseTrap;
			}
			else if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.IceTrap)
			{
				GameManager.playerScript.SpellToPlace = PlayerMain.spellToPlace.IceTrap;
			}
			else
			{
				GameManager.playerScript.SpellToPlace = PlayerMain.spellToPlace.DamageTrap;
			}
			return;
		}
		
		//--## Item - decrementar 1 do item quantity ##--//
		if(this.currentItemSlot.currentItem.itemType == ItemManager.ItemType.Item)
		{
			// Only items of type Item reach this block; spells skip it and go straight to the
			// cooldown start.
			Item itemInfo = (Item)this.currentItemSlot.currentItem;
			
			// Items with the cureFood attribute are refused in combat mode, with a voice cue and
			// panel text 173.
			if(itemInfo.magicAttribute == Item.MagicAttribute.cureFood && GameManager.playerScript.combatMode)
			{
				GameManager.playerScript.effectManagerScript.playVoiceSFXCannotUseYet();
				GameManager.playerScript.showPanelTextNoBorder(173,null);
				return;
			}
			
			// consumeItem returns the quantity left. For a consumable, an unchanged count means
			// nothing was consumed, so only sound 0 plays and no cooldown starts. For example,
			// quantity 3 returning 3 is refused, while returning 2 continues.
			int oldQuantity = itemInfo.quantity;
			int remainingQuantity = Character.GetInstance().consumeItem(ref itemInfo);
			if(itemInfo.isConsumable && remainingQuantity == oldQuantity)
			{
				GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
				return;
			}
			
			//--## Remove item from slot ##--//
			if(remainingQuantity < 1)
			{
				this.currentItemSlot.currentItem.itemName = ItemManager.ItemName.none;
				GameManager.playerScript.setEmptySlot(this.button);
				return;
			}
		}
		
		//--## If this have cooldown, start cooldown processo ##-/
		if(this.currentItemSlot.currentItem.coolDown > 0f)
		{
			this.currentItemSlot.currentItem.lastTimeCoolDown = Time.time;
			this.currentItemSlot.currentItem.currentCooldown = this.currentItemSlot.currentItem.coolDown;
			this.cooldownButton.Text = string.Empty;
			this.cooldownButton.Text = this.currentItemSlot.currentItem.currentCooldown.ToString();
			this.cooldownButton.Hide(false);
			this.StartCoroutine("processCooldown");
		}
	}
	
	/// <summary>
	/// The text is cleared only when hiding, so showing the overlay again keeps the last value
	/// until processCooldown rewrites it.
	/// </summary>
	public void hideCooldown(bool _hide)
	{
		if(_hide)
		{
			this.cooldownButton.Text = string.Empty;
		}
		this.cooldownButton.Hide(_hide);
	}
	
	/// <summary>
	/// Zeroes currentCooldown so the next press is accepted at once. Stopping the coroutine skips
	/// its closing steps, so the black tag is left as processCooldown set it.
	/// </summary>
	public void resetCooldown()
	{
		this.StopCoroutine("processCooldown");
		this.currentItemSlot.currentItem.lastTimeCoolDown = Time.time;
		this.currentItemSlot.currentItem.currentCooldown = 0f;
		this.cooldownButton.Text = string.Empty;
		this.cooldownButton.Hide(true);
	}
	
	/// <summary>
	/// Runs the countdown display for an item whose cooldown values are already loaded. With
	/// resetTime, the start time becomes now. If currentCooldown is already 0, processCooldown ends
	/// on its first step and hides the overlay again.
	/// </summary>
	public void updateCooldown(bool resetTime)
	{
		//--## If this have cooldown, start cooldown processo ##-/
		if(this.currentItemSlot.currentItem.coolDown > 0f)
		{
			if(resetTime)
			{
				this.currentItemSlot.currentItem.lastTimeCoolDown = Time.time;
			}
			
			float elapsedTime = this.currentItemSlot.currentItem.lastTimeCoolDown - this.currentItemSlot.currentItem.currentCooldown;
			this.cooldownButton.Text = string.Format("{0:F1}",elapsedTime);
			this.cooldownButton.Hide(false);
			this.StartCoroutine("processCooldown");
		}
	}
	
	/// <summary>
	/// Replaces the slot's item with a new Item named none, so isEmptySlot reports true afterwards.
	/// </summary>
	public void setEmptySlot()
	{
		Item emptySlot = new Item();
		emptySlot.itemName = ItemManager.ItemName.none;
		this.currentItemSlot.setItem(emptySlot);
		GameManager.playerScript.setEmptySlot(this.button);
	}
	
	public bool isEmptySlot()
	{
		if(this.currentItemSlot.currentItem.itemName == ItemManager.ItemName.none)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Each frame, the remaining time is coolDown minus (Time.time minus lastTimeCoolDown). It is
	/// shown with one decimal and stored back into currentCooldown. For example, coolDown 5 started
	/// at time 10 shows 3.5 at time 11.5. The loop ends once the value is no longer above zero,
	/// after which it is set to exactly 0.
	/// </summary>
	private IEnumerator processCooldown()
	{
		// The black tag stays hidden for the whole countdown and is restored only when the loop
		// completes.
		if(this.blackTag != null)
		{
			this.blackTag.Hide(true);
		}
		
		while(this.currentItemSlot.currentItem.currentCooldown > 0f)
		{
			float elapsedTime = Time.time - this.currentItemSlot.currentItem.lastTimeCoolDown;
			float remainingTime = this.currentItemSlot.currentItem.coolDown - elapsedTime;
			this.cooldownButton.Text = string.Format("{0:F1}",remainingTime);
			this.currentItemSlot.currentItem.currentCooldown = (this.currentItemSlot.currentItem.coolDown - elapsedTime);
			yield return null;
		}
		
		this.currentItemSlot.currentItem.currentCooldown = 0f;
		this.cooldownButton.Text = string.Empty;
		this.cooldownButton.Hide(true);
		this.restoreBlackTag();
	}
	
	/// <summary>
	/// Shows the black tag only when quantity is above 1; with 1 or 0 it stays hidden.
	/// </summary>
	public void restoreBlackTag()
	{
		if(this.blackTag != null)
		{
			if(this.currentItemSlot.currentItem.quantity > 1)
			{
				this.blackTag.Hide(false);
			}
			else
			{
				this.blackTag.Hide(true);
			}
		}
	}
	
	/// <summary>
	/// Clears the glow on every action bar slot of the character, not just this one. touchEvent
	/// calls it when a pending placement is abandoned for a different slot.
	/// </summary>
	public void hideAllSlotManagerGlows()
	{
		int actionBarSlotCount = Character.GetInstance().actionBarSlots.Length;
		for(int a=0;a<actionBarSlotCount;a++)
		{
			SlotManager actionSlot = Character.GetInstance().actionBarSlots[a];
			actionSlot.currentItemSlot.activateGlow(false);
		}
	}
}
