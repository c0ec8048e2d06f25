/*
 * Adds a magic attribute, its strength and a shape to the item data shared through ItemManager.
 * The copying constructor duplicates another Item by reflection, and SaveGame reads
 * magicAttributeValue as the amount carried by Gold loot.
 */
using UnityEngine;
using ProtoBuf;

[System.Serializable]
[ProtoContract]
[ProtoInclude(1, typeof(ItemManager))]
public class Item: ItemManager 
{
    public enum MagicAttribute{heal, addStrengthToWeapon, addStrengthToPlayer, addDexterityToPlayer, addGold, curePoison, cureCurse, none, curePoisonAndCurse, 
        iceBreaking, essencePower, essenceDext, essenceDefense, notUsable, cureFood, leatherDefense}
    public enum ShapeType{potion, gem, gold, essence, leather, none, meat}
	public float magicAttributeValue = 15f;
	public MagicAttribute magicAttribute = MagicAttribute.none;
    public ShapeType shapeType;

    public Item()
    {}

    /// <summary>
    /// ItemManager's parameterless constructor and the field initializers run first. Then every
    /// instance field that GetFields returns for the runtime type, including inherited public ones,
    /// is overwritten from _newItem. Reference fields end up pointing at the same objects.
    /// </summary>
    public Item(Item _newItem) //copia o item
    {
        System.Reflection.FieldInfo[] fields = this.GetType().GetFields(System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public);
        foreach(System.Reflection.FieldInfo field in fields)
            field.SetValue(this, field.GetValue(_newItem)); //copia os campos do item para o novo
    }    
}
