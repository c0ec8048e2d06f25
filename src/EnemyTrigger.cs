/*
 * Forwards queries and commands to the EnemyAI on its parent, so code that finds this collider can
 * reach the enemy; a few members condense the enemy's state into simple answers.
 */
using UnityEngine;

public class EnemyTrigger : MonoBehaviour {
	
	private EnemyAI enemyScript;

	private CapsuleCollider capsuleCollider;
	
	void Awake(){
		// EnemyAI is read from the direct parent, so this object must be a child of the enemy's
		// root.
		enemyScript = transform.parent.GetComponent<EnemyAI>();
		capsuleCollider = GetComponent<CapsuleCollider>();
	}
	
	public void safeZoneKill(){
		enemyScript.safeZoneKill();
	}
	
	public bool hasQuest(){
		// A missing linked quest gives false, and a linked quest with no current quest gives true.
		// Otherwise the result is whether Character holds a quest of that name.
		if(enemyScript==null)
			return false;
		
		if(enemyScript.linkedQuest!=null){
			Quest q = enemyScript.linkedQuest.currentQuest;
			if(q!=null){
				return Character.GetInstance().iveQuestName(q.questName);}
			else return true;
		}
		
		return false;
	}
	
	public float getProjectileOffset(){
		// Aim height is 65% of the capsule height; for example, a height of 2 gives 1.3. Without a
		// capsule it is 1.
		if(capsuleCollider!=null){
			return capsuleCollider.height*0.65f;}
		return 1;
	}
	
	void OnSpawned(){
		gameObject.layer = 12;
	}
	
	public EnemyAI.EnemyType getEnemyType(){
		return enemyScript.enemyType;
	}
	
	public Vector3 getEnemyPosition(){
		return enemyScript.getTransform().position;
	}
	
	public void imFocus(bool _imfocus){
		enemyScript.imFocus(_imfocus);
	}
	
	public void beingAssessinated(Vector3 point){
		enemyScript.beingAssessinated(point);
	}
	
	public bool isEnemySpirit(){
		if(enemyScript.enemyType == EnemyAI.EnemyType.GoldenKnightSpirit){
			return true;
		}
		return false;
	}
	
	public bool canBeAssassinated(){
		return enemyScript.canBeAssassinated;
	}
	
	public void getHit(float damage, Vector3 closePoint, Transform origin, ItemManager.ItemName nameOfWeapon, EnemyAI.DeBuff _debuff,
					   Weapon.WeaponType _weaponType, float _debuffProbability, float _debuffDamage, float _debuffDuration){
		
		
		enemyScript.getHit(damage, closePoint, origin, nameOfWeapon, _debuff, _weaponType, _debuffProbability, _debuffDamage, _debuffDuration);
	}
	
	public bool imDead(){
		if(enemyScript.state == EnemyAI.EnemyState.dead){
			return true;
		}
		return false;
	}
	
	public void startSlowDown(){
		enemyScript.startSlowDown();
	}
	
	public void stopSlowDown(){
		enemyScript.stopSlowDown();
	}
	
	public EnemyAI.EnemyState getState(){
		return enemyScript.state;
	}
}
