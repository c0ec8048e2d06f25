/*
 * Applies the dragon boss's breath damage to the player once per activation, and only while the
 * boss is not dead.
 */
using UnityEngine;

public class BreathTrigger : MonoBehaviour {

	public DragonBossAI enemyScript;
	public bool activated = false;
	
	private Transform thisTransform;
	
	void Awake () {
		thisTransform = GetComponent<Transform>();
	}	
	
	void OnTriggerEnter (Collider coli) {
		if (activated && enemyScript.state != EnemyAI.EnemyState.dead) {
			// The hit point is the spot on the entering collider's bounds that lies nearest this
			// trigger.
			Vector3 hitPoint = coli.ClosestPointOnBounds(thisTransform.position);
			GameManager.playerScript.getHit(enemyScript.explosionDamage, hitPoint, enemyScript, thisTransform, ItemManager.ItemName.DragonBreath, true);
			activated = false;
		}
	}
	
	/// <summary>
	/// Stay catches a collider that was already inside when activated was set. Both handlers clear
	/// the flag, so one activation gives one hit.
	/// </summary>
	void OnTriggerStay (Collider coli) {
		if (activated && enemyScript.state != EnemyAI.EnemyState.dead) {
			Vector3 hitPoint = coli.ClosestPointOnBounds(thisTransform.position);
			GameManager.playerScript.getHit(enemyScript.explosionDamage, hitPoint, enemyScript, thisTransform, ItemManager.ItemName.DragonBreath, true);
			activated = false;
		}
	}
}
