/*
 * Holds the data that every item kind shares: name, type, loot quality, origin, level, stack size,
 * cooldown and loot-drop limits. Item, Spell and Weapon extend it, and each copies instances with
 * a reflective field-by-field constructor like the one here. SaveGame stores itemName, itemType,
 * lootType and itemProcedence as plain ints, so the order of the members in these enums is part of
 * the save format.
 */
using UnityEngine;
using ProtoBuf;

[System.Serializable]
public class ItemManager
{
    public enum Procedence{Loot, Store, Other}
    /// <summary>
    /// Saved items hold this enum's position as an int. Adding names at the end keeps existing
    /// saves readable, while inserting one in the middle shifts every later value, so old saves
    /// would load as different items.
    /// </summary>
    public enum ItemName{none, Vanish, Dagger, ThrowKnife, MinorHeal, Sword, Broadsword, GemPower, Gold, Experience, Speed, Lightning, CrossbowWeapon,
        Trap, TotemSlowDown, GoblinArrow, KerganRing, ShadowStrike, DamageTrap, Antidote, Medecine, EmeraldClaw, GoldenKey, Elixir, HealModerate,             
        IceBreaking, FlameBorn, Heal, HealHigh, FrostBringer, MysticBlade, EssencePower, EssenceDext, EssenceGuard, BlackHoleSpell, DarkDisruption, 
            ArrowSpell, FanOfDaggers, TemperedSword, GreatSword, HolySword, InventoryBag, VanishImproved, SpeedImproved, CrossbowImproved, DarkDisruptionImproved,
            GemPower3, GemPower5, DarkServant, DarkServantImproved, LightningImproved, CurseResistance, CrowStorm, TotemSlowDownImproved, ArrowStormImproved,
            FanOfDaggersImproved, WhirlDisk, WhirlDiskImproved, PoisonTrap, CurseTrap, IceTrap, DamageTrapImproved, PoisonTrapImproved, CurseTrapImproved,
            IceTrapImproved, FastDeactivateTraps, DragonFireball, DragonBreath, ExperienceBoost, NoAds, Leather, Meat,
        Fish, Cheese, Mushroom, ShreddedMaterial, Powder, FabricRoll, VampiricDagger, GoldenAxe, KingSword, UndeadSword, BrokenSword, ThrowSkullDagger, ThrowShuriken, ThrowAxe, RoyalGem, Berry, Plume, CrystalSword, ShortSword, ExoticSword, JaggedSword, BattleSword, EvilSword, KnightSword, Crystal }
    public enum ItemType{Spell, Weapon, Item}
    public enum LootType{Poor, Common, Epic, Legendary}

    public Procedence itemProcedence;
    public ItemName itemName;
    public int itemLevel = 1;
    public int iconId;
    public int quantity = 1;
    public float coolDown = 0.5f;
    public float duration = 10f;
	public int maxRandomizeQuantity = 5;
    public int itemMaxLevelOnLoot = 20; //ate qual level de monstro o item pode dropar
    public int chanceToAppearOnLoot = 80; //chance do item aparecer no loot, se for consumivel tem mais chance
    public ItemType itemType;
    public LootType lootType;
	[HideInInspector]
	public float currentCooldown = 0;
    [HideInInspector]
    public float lastTimeCoolDown; //guarda horario que passou ultimo cooldown
    public bool isConsumable;
    public int translationNameIdx;

    public ItemManager()
    {}

    /// <summary>
    /// Reads every field that GetFields returns for this object's runtime type from _newItemManager
    /// and writes it here. Value fields are duplicated, while reference fields end up shared
    /// between the two objects.
    /// </summary>
    public ItemManager(ItemManager _newItemManager) //copia o itemManager
    {
        System.Reflection.FieldInfo[] fields = this.GetType().GetFields(System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public);
        foreach(System.Reflection.FieldInfo field in fields)
            field.SetValue(this, field.GetValue(_newItemManager)); //copia os campos do item para o novo
    }
}
