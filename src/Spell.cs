/*
 * Extends the shared item data for spells with a discipline, damage values, unlock point costs and
 * a debuff. Summoned spells also get a health pool that delHealth, restoreFullHealth and imDead
 * manage. SaveGame stores spellDiscipline in a saved item's quality slot.
 */
using UnityEngine;

[System.Serializable]
public class Spell : ItemManager 
{
    public enum Discipline{Shadows, Traps, Weapons}
    public enum TypeSpell{Active, Passive}
    public Discipline spellDiscipline;
    public TypeSpell typeSpell;
    public float spellDamage = 15f;
    public bool improvedSpell = false;
    public float summonedSpellMaxHealth = 50f;
    public float summonedSpellHealth = 50f;
    public ItemName isImprovement;
    public int maxPointsRequiredToUnlock;
    public int pointsRequiredToUnlock;

    public EnemyAI.DeBuff spellDebuff = EnemyAI.DeBuff.none;
    public float debuffProbability;
    public float debuffDamage;
    public float debuffDuration;

    /// <summary>
    /// ItemManager's parameterless constructor runs first, and then every field that GetFields
    /// returns for the runtime type is copied from _newSpell, with reference fields shared.
    /// </summary>
    public Spell(Spell _newSpell) //copia spell
    {
        System.Reflection.FieldInfo[] fields = this.GetType().GetFields(System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public);
        foreach(System.Reflection.FieldInfo field in fields)
            field.SetValue(this, field.GetValue(_newSpell)); //copia os campos da spell nova para a copiada
    }

    /// <summary>
    /// Subtracts the damage, clamps the result at zero and returns what remains. For example, 50
    /// health and 70 damage give -20, which is clamped to 0.
    /// </summary>
    public float delHealth(float _damage)
    {
        summonedSpellHealth -= _damage;

        if(summonedSpellHealth <= 0)
            summonedSpellHealth = 0;

        return summonedSpellHealth;
    }

    public void restoreFullHealth()
    {
        summonedSpellHealth = summonedSpellMaxHealth;
    }

    /// <summary>
    /// Zero counts as dead, and delHealth reaches zero on any hit at or above the remaining health.
    /// </summary>
    public bool imDead()
    {
        if(summonedSpellHealth <= 0)
            return true;

        return false;
    }

    /// <summary>
    /// Sets the unlock cost back to its maximum, undoing any reduction of pointsRequiredToUnlock.
    /// </summary>
    public void ResetSkillPoints()
    {
        pointsRequiredToUnlock = maxPointsRequiredToUnlock;
    }
}
