/*
 * Spawns one pooled copy of the character's offhand weapon at each knife transform, gives it the
 * spell's damage and pushes it forward along that transform's facing.
 */
using UnityEngine;

public class ThrowDaggers : MonoBehaviour {
	public Transform[] knife;
	
	public void shootKnives(Spell _spellInfo) {
		
		foreach (Transform _knife in knife) {
			Transform newKnife = PoolManager.Pools["Weapons"].Spawn(GameManager.playerScript.effectManagerScript.getWeapon(Character.GetInstance().offhandWeapon.itemName.ToString()), _knife.position, _knife.rotation);
			if (newKnife != null && PoolManager.Pools["Weapons"].IsSpawned(newKnife)) {
				newKnife.rotation = _knife.rotation;
				KnifeCollision scriptKnife = newKnife.GetComponent<KnifeCollision>();
				// Damage and force are applied only when the spawned object carries a
				// KnifeCollision.
				if (scriptKnife != null) {
					scriptKnife.setDamage(_spellInfo.spellDamage);
					newKnife.rigidbody.AddForce(_knife.forward*900);
				}
			}
		}
	}
}
