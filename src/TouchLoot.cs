/*
 * Holds the loot of a pickup or chest and opens the loot panel when a collider enters its sphere
 * trigger. The list is filled either by defineLoot from a given list or by autoDefineLoot from
 * autoDefinedItems, and both set itemsDefined; until then the triggers do nothing. opened stops
 * the panel from reopening while it is shown, and leaving the sphere closes it again. When the
 * object is pooled and has no chest link, despawning drops the list and resets the texture to
 * Poor.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SphereCollider))]
public class TouchLoot : MonoBehaviour {
	[HideInInspector]
	public ItemManager.LootType lootQuality;
	[HideInInspector]
	public bool itemsDefined = false;
	public List<ItemManager> itemLoot;
	public List<Item> autoDefinedItems;
	private bool opened = false;
	private SphereCollider sphereCollider;
	private Transform thisTransform;
	public ChestInfo linkToChest = null;
	[HideInInspector]
	public bool chestOpenedFirstTime = false;
	
	
	// Use this for initialization
	void Awake () {
		thisTransform = GetComponent<Transform>();
		sphereCollider = GetComponent<SphereCollider>();
		// With preset items the trigger starts off, except on a chest that has been opened but not
		// yet looted; autoDefineLoot turns it back on.
		if (autoDefinedItems.Count > 0 && sphereCollider != null) {
			if (linkToChest != null) {
				if (!linkToChest.chestLooted && linkToChest.chestOpened) {
					sphereCollider.enabled = true;
				} else {
					sphereCollider.enabled = false;
				}
			} else {
				sphereCollider.enabled = false;
			}
		}
	}
	
	public string getName() {
		return thisTransform.name;
	}
	
	public Vector3 getPosition() {
		return thisTransform.position;
	}
	
	void OnSpawned() {
		opened = false;
	}
	
	void OnDespawned() {
		// Chest-linked loot keeps its list across despawns; other pickups are reset so the pooled
		// object can be reused.
		if (linkToChest == null) {
			itemsDefined = false;
			itemLoot.Clear();
			itemLoot = null;
			defineLootTexture(ItemManager.LootType.Poor);
		}
	}
	
	public void defineLootTexture(ItemManager.LootType _lootType) {
		this.lootQuality = _lootType;
		// The quality is stored even when there is no renderer or player script; only the texture
		// swap is skipped.
		if (renderer == null || GameManager.playerScript == null) {
			return;
		}
		if (_lootType == ItemManager.LootType.Poor) {
			renderer.material.mainTexture = GameManager.playerScript.lootTexture[0];
		} else if (_lootType == ItemManager.LootType.Common) {
			renderer.material.mainTexture = GameManager.playerScript.lootTexture[1];
		} else if (_lootType == ItemManager.LootType.Epic) {
			renderer.material.mainTexture = GameManager.playerScript.lootTexture[2];
		} else {
			renderer.material.mainTexture = GameManager.playerScript.lootTexture[0];
		}
	}
	
	public void autoDefineLoot() {
		itemLoot = new List<ItemManager>();
		foreach (Item item in autoDefinedItems) {
			itemLoot.Add(item);
		}
		itemsDefined = true;
		if (sphereCollider != null) {
			sphereCollider.enabled = true;
		}
	}
	
	public void defineLoot(List<ItemManager> items) {
		itemLoot = new List<ItemManager>();
		foreach (ItemManager item in items) {
			itemLoot.Add(item);
		}
		itemsDefined = true;
	}
	
	void OnTriggerEnter(Collider coli) {
		if (itemsDefined && !opened) {
			if (linkToChest != null) {
				GameManager.playerScript.chestInfoScript = linkToChest;
			}
			showLootPanel();
		}
	}
	
	void OnTriggerExit(Collider coli) {
		// The panel closes only when GameManager.playerInsideSphere reports false for this
		// position and radius.
		if (itemsDefined && opened && sphereCollider != null && !GameManager.playerInsideSphere(thisTransform.position, sphereCollider.radius)) {
			if (linkToChest != null) {
				GameManager.playerScript.chestInfoScript = null;
			}
			closeLootPanel();
		}
	}
	
	public void showLootPanel() {
		if (linkToChest != null && !chestOpenedFirstTime) {
			chestOpenedFirstTime = true;
		}
		opened = true;
		GameManager.playerScript.pauseMenuScript.openLootPanel(ref this.itemLoot, gameObject);
	}
	
	private void closeLootPanel() {
		opened = false;
		GameManager.playerScript.pauseMenuScript.closeLootPanel();
	}
}
