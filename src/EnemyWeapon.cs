using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class EnemyWeapon : MonoBehaviour {
	
	private Transform thisTransform;
	
	public EnemyAI enemyScript;
	
	public AnimationClip multiAttackAnimation;
	
	public Transform raycastStart;
	
	public Transform raycastEnd;
	
	private RaycastHit hit;
	
	private float lastRaycastHitNotice;
	
	void Awake(){
		thisTransform = GetComponent<Transform>();
		
		Rigidbody r = thisTransform.GetComponent<Rigidbody>();
		// Rigidbody is made kinematic with no gravity so the weapon's trigger reports contacts
		// while the animation moves it.
		if(r==null){
			gameObject.AddComponent("Rigidbody");
			r = thisTransform.GetComponent<Rigidbody>();
		}
		
		r.useGravity = false;
		r.isKinematic = true;
	}
	
	public void Reset(){
		lastRaycastHitNotice = Time.time;
	}
	
	public void checkRaycastHit(){
		if(enemyScript.state==EnemyAI.EnemyState.dead)
			return;
		
		// One shared timestamp limits player hits, ballista hits and trigger hits together to once
		// per attackRate, and only during an attack animation.
		if(Time.time-lastRaycastHitNotice>=enemyScript.attackRate && enemyScript.imAttacking(multiAttackAnimation)){
			if(Physics.Linecast(raycastStart.position, raycastEnd.position, out hit, playerMask)){
				lastRaycastHitNotice = Time.time;
				GameManager.playerScript.getHit(enemyScript.damage, hit.point, enemyScript, enemyScript.getTransform(), ItemManager.ItemName.none, true);
			}
		}
		
		// This check is to determine if an enemy is hitting an object that is able to be damaged by enemies
		//	for example the Crossbow Ballista is an object that can receive damage from enemies
		if(Time.time-lastRaycastHitNotice>=enemyScript.attackRate && enemyScript.imAttacking(multiAttackAnimation)){
			if(Physics.Linecast(raycastStart.position, raycastEnd.position, out hit, enemyCanAttackMask)){
				lastRaycastHitNotice = Time.time;
				
				CrossbowReceiveDamage rd = hit.transform.GetComponent<CrossbowReceiveDamage>();
				if(rd!=null){
					rd.getHit(enemyScript.damage, hit.point);}
			}
		}
	}
	
	private LayerMask playerMask = 256;// This it the Player Mask
	
	private LayerMask enemyCanAttackMask = 67108864;
	
	void OnTriggerEnter(Collider coli){
		
		if(enemyScript.state==EnemyAI.EnemyState.dead)
			return;
		
		// This section is to fix the problem between colliders. At the moment we only know how to fix this
		//	using capsule colliders, but maybe adding a layermask to the enemy could fix this (health bars?)
		if(coli.gameObject.layer==8/*Player*/){
			// Hit point is the closest spot on the player bounds, not the weapon position.
			if(Time.time-lastRaycastHitNotice>=enemyScript.attackRate && enemyScript.imAttacking(multiAttackAnimation)){
				lastRaycastHitNotice = Time.time;
				// Applied dmg to the player position instead of weapon position
				Vector3 closestOnPlayer = coli.ClosestPointOnBounds(thisTransform.position);
				GameManager.playerScript.getHit(enemyScript.damage, closestOnPlayer, enemyScript, enemyScript.getTransform(), ItemManager.ItemName.none, true);
			}
		}
		
		// This section is to fix the problem between colliders. At the moment we only know how to fix this
		//	using capsule colliders, but maybe adding a layermask to the enemy could fix this (health bars?)
		if(coli.gameObject.layer==26/*CrossbowReceiveDamage*/){
			if(Time.time-lastRaycastHitNotice>=enemyScript.attackRate && enemyScript.imAttacking(multiAttackAnimation)){
				lastRaycastHitNotice = Time.time;
				
				Vector3 closestPoint = coli.ClosestPointOnBounds(thisTransform.position);
				
				CrossbowReceiveDamage rd = coli.gameObject.transform.GetComponent<CrossbowReceiveDamage>();
				if(rd!=null){
					rd.getHit(enemyScript.damage, closestPoint);}
			}
		}
	}
}
