using UnityEngine;

[System.Serializable]
public class Weapon : ItemManager 
{
    public enum WeaponType{mainWeapon, offhandWeapon}
    public enum WeaponPosition{leftHand, rightHand}
    
	public WeaponType weaponType;
	public WeaponPosition weaponPosition;
	public Transform raycastStart;
	public Transform raycastEnd;
	public Transform prefab;
	public int weaponLevel = 1;
    public float damage;
    /// <summary>
    /// Damage added to the weapon; a negative value means damage lost.
    /// </summary>
    public float damageBonif; //quanto foi adicionado de dano, caso damageBonif < 0 perdeu dano, || tudo para player as arma da perda em weaponLevel, os NPCS perdem damageBonif
    public EnemyAI.DeBuff weaponDebuff = EnemyAI.DeBuff.none;
    public float debuffProbability;
    public float debuffDamage;
    public float debuffDuration;
    public Weapon()
    {}

    public Weapon(Weapon _newWeapon) //copia arma
    {
        System.Reflection.FieldInfo[] fields = this.GetType().GetFields(System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public);
        foreach(System.Reflection.FieldInfo field in fields)
            field.SetValue(this, field.GetValue(_newWeapon)); //copia os campos da arma nova para a copiada
    }
}
