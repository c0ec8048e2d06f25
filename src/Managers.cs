/*
 * Unity component that only holds public arrays; Unity serializes these fields, so the Inspector
 * can fill them.
 */
using UnityEngine;
using ProtoBuf;

public class Managers : MonoBehaviour {

	public Spell[] spells;
	public Item[] items;
	public Item[] poorItems;
	public Weapon[] poorWeapons;
	public Item[] commonItems;
	public Weapon[] commonWeapons;
	public Item[] epicItems;
	public Weapon[] epicWeapons;
	public StoreItem[] storeItem;
	public QuestInfo[] questInfo;

}
