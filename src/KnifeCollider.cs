using UnityEngine;

// Knife Collider: Thrown Knife melee damage
public class KnifeCollider : MonoBehaviour
{
		public Transform rootTransform;
		private KnifeCollision rootScript;

		//its too expensive to get GetComponent instead of store it
		private void Awake ()
		{
				// rootTransform must be set and must carry KnifeCollision, or every hit below
				// fails.
				rootScript = rootTransform.GetComponent<KnifeCollision> (); //getting script for overall collision
		} //end script

		/// <summary>
		/// Raises the trigger enter event. Damage Enemies
		/// </summary>
		private void OnTriggerEnter (Collider coli)
		{
				// Only layer 12, and only while the pool counts the root as spawned, so a knife
				// that is already despawned gives no second hit.
				if (coli.gameObject.layer == 12 && PoolManager.Pools ["Weapons"].IsSpawned (rootTransform)) {
						Vector3 hitPoint;
						// KnifeCollision.Awake sets this to a child or to the root itself, so the
						// closest-point fallback is used only if it was never set.
						if (rootScript.arcaneTrailBase != null) { //use root script value
								hitPoint = rootScript.arcaneTrailBase.position;
						} else { //no root
								hitPoint = coli.ClosestPointOnBounds (transform.position);
						} //end else
						float missileDamage = 0; //damage value
						// A damage of 0 means no override, and the character's offhand weapon
						// damage is used instead.
						if (rootScript.damage == 0) { //use regular offhand weapon damage
								missileDamage = Character.GetInstance ().getTotalOffhandWeaponDamage ();
						} else { //use modded value
								missileDamage = rootScript.damage;
						} //end damage elses

						EnemyTrigger enemy = coli.gameObject.transform.GetComponent<EnemyTrigger> (); //get script
						if (enemy != null) { //check for script
								//determine if its an enemy spirit
								if (enemy.isEnemySpirit ()) { //stop damage on enemy spirits
										return; 
								} //end spirit if

								//spawn effect
								rootScript.collisionEffect (hitPoint, Quaternion.identity);

								//otherwise hit
								enemy.getHit (missileDamage, hitPoint, GameManager.playerTransform,
			                       rootScript.itemName, rootScript.spellInfo.spellDebuff,
			                      Weapon.WeaponType.offhandWeapon, rootScript.spellInfo.debuffProbability,
			                      rootScript.spellInfo.debuffDamage, rootScript.spellInfo.debuffDuration);
						} else {
								// Towers get no debuff.
								WatchTower tower = coli.gameObject.transform.GetComponent<WatchTower> (); //get tower script
								if (tower != null) {
										//give debuff to tower instead
										tower.getHit (missileDamage, hitPoint, GameManager.playerTransform,
			                              rootScript.itemName, EnemyAI.DeBuff.none,
			                              Weapon.WeaponType.offhandWeapon);
								} //end null check
						} //end else

						//despawn knife
						PoolManager.Pools ["Weapons"].Despawn (rootTransform);
				} //end trigger if
		} //end on trigger enter event
} //end knife collider
