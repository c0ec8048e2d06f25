/*
 * Deals a spell's damage to one enemy. On spawn it casts a ray straight down on layer 12 from 25
 * units above and damages a WatchTower found there. Otherwise it damages the first layer-12
 * collider that enters its trigger, as long as the deactivation timer has not yet closed hits.
 */
using UnityEngine;
using System.Collections;

public class MagicArrow : MonoBehaviour {

	public float deactivateAfter = 0.5f;
	
	/// <summary>
	/// Bit 12 selects layer 12, the same layer that OnTriggerEnter checks by number.
	/// </summary>
	private LayerMask enemyMask = (1 << 12);
	
	private Spell spellInfo;
	
	private bool enemyWasHit;
	
	private Transform thisTransform;
	
	private RaycastHit raycastHit;

	/// <summary>
	/// Copies the spell through Spell's copy constructor. It must be called before Start, since
	/// Start and OnTriggerEnter read spellInfo.
	/// </summary>
	public void setSpellInfo(Spell _spell){
		spellInfo = new Spell(_spell);
	}

	private void Awake(){
		thisTransform = GetComponent<Transform>();
	}

	private void Start () {
		if(deactivateAfter > 0){
			StartCoroutine(deactivateOn(deactivateAfter));
		}
		
		enemyWasHit = false;
		
		// Starting 25 units up lets the ray reach colliders that already contain the arrow's own
		// position.
		Vector3 pos = new Vector3(thisTransform.position.x, thisTransform.position.y + 25f, thisTransform.position.z);
		
		if(Physics.Raycast(pos, -Vector3.up, out raycastHit, float.PositiveInfinity, enemyMask)){
			
			WatchTower watchTower = raycastHit.collider.transform.GetComponent<WatchTower>();
			
			if(watchTower != null){
				enemyWasHit = true;
				watchTower.getHit(spellInfo.spellDamage, raycastHit.point, thisTransform, spellInfo.itemName, EnemyAI.DeBuff.none, Weapon.WeaponType.offhandWeapon);
			}
		}
	}

	private IEnumerator deactivateOn(float _sec) {
		yield return new WaitForSeconds(_sec);
		// After the delay the hit flag is forced to true, so any later trigger contact deals
		// nothing.
		enemyWasHit = true;
	}
	
	private void OnTriggerEnter(Collider coli){
		// enemyWasHit limits damage to a single target. An EnemyTrigger on the collider is
		// preferred, and a WatchTower is used only when no EnemyTrigger is present.
		if(coli.gameObject.layer== 12 && enemyWasHit == false ){
			enemyWasHit = true;
			
			Vector3 collisionPoint = coli.ClosestPointOnBounds(thisTransform.position);
			
			EnemyTrigger enemyTrigger = coli.gameObject.transform.GetComponent<EnemyTrigger>();
			
			if(enemyTrigger != null){
				enemyTrigger.getHit(spellInfo.spellDamage, collisionPoint, thisTransform, spellInfo.itemName, EnemyAI.DeBuff.none, Weapon.WeaponType.offhandWeapon, 0f, 0f, 0f);
			}else{
				WatchTower watchTower = coli.gameObject.transform.GetComponent<WatchTower>();
				if(watchTower != null){
					watchTower.getHit(spellInfo.spellDamage, collisionPoint, thisTransform, spellInfo.itemName, EnemyAI.DeBuff.none, Weapon.WeaponType.offhandWeapon);
				}
			}
		}
	}
}
