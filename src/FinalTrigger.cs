/*
 * Runs the final boss encounter when a collider on the player enters this sphere trigger, unless
 * the KillFinalBoss quest is already complete. It spawns the enemy prefab at the trigger with its
 * linked quest, and only on the first entry does it play the explosion, shake the camera and start
 * the NPC dialogue. getEnemyScript shares the enemyScript field, so whichever runs first creates
 * the enemy and the other reuses it.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class FinalTrigger : MonoBehaviour {
	
	public AudioClip explosionSFX;
	public Transform enemyObject;	
	
	public NPCScript npcScript;
	public QuestManager linkQuest;	
	
	private Transform thisTransform;	
	private bool wasTriggered;	
	
	private EnemyAI enemyScript;
	
	private void Awake(){
		
		thisTransform = GetComponent<Transform>();
	}
	
	private void OnTriggerEnter(Collider _coli){
		
		// A collider on the player or on any of its children counts, and every other collider is
		// ignored.
		if(!_coli.transform.IsChildOf(GameManager.playerTransform))
			return;
		
		if(Character.GetInstance().hasCompletedQuest(Quest.QuestName.KillFinalBoss))
			return;
		
		GameManager.playerScript.useShadow = false;
		if(GameManager.playerScript.playerBuff == PlayerMain.buff.vanish)
			GameManager.playerScript.unVanish();
		
		// The enemy is spawned only while no EnemyAI is cached, so entering again after that enemy
		// object is destroyed spawns a new one.
		if(enemyScript == null){			
			
			
			Transform newEnemy = (Transform) Instantiate(enemyObject, thisTransform.position, thisTransform.rotation);
			enemyScript = newEnemy.GetComponent<EnemyAI>();
			enemyScript.animation.enabled = true;
			enemyScript.linkedQuest = linkQuest;
			
			PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("GroundExplosion"), thisTransform.position, thisTransform.rotation);
		}		
		
		
		// This is read before wasTriggered is set below, so the sound, shake and dialogue run only
		// once.
		if(!wasTriggered)
		{
			AudioSource.PlayClipAtPoint(explosionSFX, GameManager.playerTransform.position, GameManager.SFXVolume);
			GameManager.playerScript.attachCameraScript.Shake();
	        
			PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("GroundExplosion"), GameManager.playerTransform.position, GameManager.playerTransform.rotation);			
			
			GameManager.playerScript.useShadow = false;
			GameManager.playerScript.blobShadowProjector.enabled = false;
			GameManager.playerScript.setLastNPC(npcScript);
			GameManager.playerScript.startTalking();
		}
		
		wasTriggered = true;
		
	}
	
	public EnemyAI getEnemyScript(){
		if(enemyScript == null)
		{
			// A caller may reach this before Awake has cached the transform, so it is fetched here
			// if still unset.
			if(thisTransform == null)
				thisTransform = GetComponent<Transform>();

			Transform newEnemy = (Transform) Instantiate(enemyObject, thisTransform.position, thisTransform.rotation);
			enemyScript = newEnemy.GetComponent<EnemyAI>();
			enemyScript.animation.enabled = true;
			enemyScript.linkedQuest = linkQuest;			
		}
		return enemyScript;
	}
}
