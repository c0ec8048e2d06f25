/*
 * Relays damage to whichever weapon owns this hit collider, either a crossbow or a slow-down
 * totem. The choice follows typeWeapon, and the owner's health lives in its SpellInfo. Each hit
 * lowers that health and spawns an impact effect; when the health runs out, the owner is despawned
 * at once.
 */
using UnityEngine;

public class CrossbowReceiveDamage : MonoBehaviour {
	
	private Transform thisTransform;
	private SpellInfo spellInfoScript;
	public CrossbowWeapon rootScript;
	public SlowDownTotem rootScriptTotem;
	/// <summary>
	/// Picks which root reference is used; only the matching one of rootScript or rootScriptTotem
	/// needs to be assigned.
	/// </summary>
	public CrossbowReceiveDamage.TypeWeapon typeWeapon;
	
	
	public enum TypeWeapon
	{
		CrossBow,
		TotemSlowDown
	}
	
	
	private void Awake ()
	{
		this.thisTransform = base.GetComponent<Transform> ();
		// The SpellInfo is taken from the root object, not from this child, so getHit changes the
		// same health that the weapon's setSpellInfo restored.
		if (this.typeWeapon == CrossbowReceiveDamage.TypeWeapon.CrossBow) {
			this.spellInfoScript = this.rootScript.GetComponent<SpellInfo> ();
		} else if (this.typeWeapon == CrossbowReceiveDamage.TypeWeapon.TotemSlowDown) {
			this.spellInfoScript = this.rootScriptTotem.GetComponent<SpellInfo> ();
		}
	}
	
	
	public Transform getRootTransform ()
	{
		if (this.typeWeapon == CrossbowReceiveDamage.TypeWeapon.CrossBow) {
			return this.rootScript.getTransform ();
		}
		if (this.typeWeapon == CrossbowReceiveDamage.TypeWeapon.TotemSlowDown) {
			return this.rootScriptTotem.getTransform ();
		}
		// Null when typeWeapon matches neither case.
		return null;
	}
	
	
	public void getHit (float _damage, Vector3 _point)
	{
		this.spellInfoScript.spellInfo.delHealth (_damage);
		PoolManager.Pools ["Effects"].Spawn (GameManager.playerScript.effectManagerScript.getEffect ("holyExplosionBase"), _point, this.thisTransform.rotation);
		// Only the dying hit plays effect index 5 and despawns the owner; a surviving hit plays
		// effect index 4 instead.
		if (this.spellInfoScript.spellInfo.imDead ()) {
			GameManager.playerScript.effectManagerScript.playSpellEffect (5, _point);
			if (this.typeWeapon == CrossbowReceiveDamage.TypeWeapon.CrossBow) {
				this.rootScript.despawnNow ();
			} else if (this.typeWeapon == CrossbowReceiveDamage.TypeWeapon.TotemSlowDown) {
				this.rootScriptTotem.despawnNow ();
			}
		} else {
			GameManager.playerScript.effectManagerScript.playSpellEffect (4, _point);
		}
	}
}
