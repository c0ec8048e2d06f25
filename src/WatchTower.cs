using UnityEngine;
using System.Linq;


[RequireComponent(typeof (BoxCollider))]
public class WatchTower : MonoBehaviour 
{
	//Enemy details
	public float maxLife = 300; //max life of this enemy
	public float life = 300; //enemy current life
	
	//avatar details
	public Texture2D avatar; //avatar of enemy that will show in gui with his details

	//sfx
	public AudioClip[] getHitSFX; //sfx of getting hit
	public AudioClip[] deathSFX; //sfx of enemy death
	
	//enemy level and experience
	public int level = 4; //level of enemy for leveling purpose
	public int experience = 100; //experience giving when player killed this enemy	
	
	//stat of this enemy
	public EnemyAI.EnemyState state = EnemyAI.EnemyState.guard;	

	//Quest related
	public QuestManager linkedQuest; //quest that involved killing this enemy, only set if its a quest objective
	public GameObject enableThisOnDie; //game object to enable when killed, useful for objective marker positioning

	//bar details
	//enemy text
	public Transform targetTransform; //transform source of where the progress bar is pointing to
	public float targetOffset; //the offset width of progess bar, use in between 0 to 20 for most base bar, use larger if this enemy is bigger
	
	//optimization
	public bool changeRootLayerToDefault = true; //deactivate parent when this watchtower dies, and reset its layer to default when enabled again
	public float canReceiveDamageAfter = 0.75f; //after hit and damage, can this enemy being hit again?
	private float lastTimeReceivedDamage;
	private Transform lastTransformHitMe;
	private ItemManager.ItemName lastNameOfWeaponDamage;

	//camera effects
	public bool cameraShakeOnDie = true; //camera shakes when this enemy dies?
	
	//caches	
	private Transform thisTransform;
	private Transform rootTransform;
	[HideInInspector]
	public bool imBeingFocus = false;
	
	void OnEnable()
	{
		// Awake has already cached the parent here, but a tower with no parent has no root to
		// reset.
		if(changeRootLayerToDefault && rootTransform != null)
		{
			rootTransform.gameObject.layer = 0;
		}
	}
	
	void Awake()
	{
		thisTransform = transform;
		rootTransform = thisTransform.parent;
	}

	//is this enemy able to receive damage from player/minions?
	protected bool canIReceiveDamage(Transform _origin, ItemManager.ItemName _nameOfWeapon)
	{
		// A new origin is always accepted. The same origin with a different weapon is accepted
		// too. The same origin and weapon must wait canReceiveDamageAfter seconds. With 0.75, a
		// hit at 10.0 blocks a repeat at 10.5 but allows one at 10.8. Rejected hits don't move the
		// timer.
		float currentTime = Time.time;

		//if origin is not the same as last origin, then receive damage
		if(lastTransformHitMe != _origin)
		{
			//update variables
			lastTimeReceivedDamage = currentTime;
			lastNameOfWeaponDamage = _nameOfWeapon;
			lastTransformHitMe = _origin;
			
			//receive damage
			return true;
		}
		
		else
		{		
			float elapsedTime = currentTime - lastTimeReceivedDamage; //calculate elapse time between the 2 damages
			
			//been hit by different weapon
			if(_nameOfWeapon != lastNameOfWeaponDamage)
			{
				//update variables
				lastTimeReceivedDamage = currentTime;
				lastNameOfWeaponDamage = _nameOfWeapon;
				
				//receive damage
				return true;
			}
			
			//been hit by the same weapon, check their periods between damage
			else
			{
				if(elapsedTime >= canReceiveDamageAfter)
				{
					//update variables
					lastTimeReceivedDamage = currentTime;
					lastNameOfWeaponDamage = _nameOfWeapon;
					
					//receive damage
					return true;
				}		
				
				//can't receive damage, too frequent hit
				else return false;
			}
		}
	}
	
	//player focus on this enemy
	public void imFocus(bool _imFocus)
	{
		imBeingFocus = _imFocus;
		
		//if focus, show the enemy bar
		if(_imFocus)
		{
			GameManager.playerScript.showEnemyProgressBar(avatar, //get avatar of this enemy
				maxLife, //same logic as playerBar, showing the life
				life, //current life
				level,  //showing level of enemy,
				thisTransform, //transform of origin who being target, the target is pointing from this transform
				true,  //this enemy level can be lower or similar level of player 
				true, //use positioner transform?
				true, //lock bar to target, will not follow target if lock bar is set
				targetTransform, //target transform that being looked at
				targetOffset, //offset for progress bar width from origin
				null); //don't care about target set position
		}
	}
	
	//player hit this enemy, affected by both player and minion
	public void getHit(float damage, Vector3 closePoint, Transform origin, ItemManager.ItemName nameOfWeapon, EnemyAI.DeBuff _debuff, Weapon.WeaponType _weaponType)
	{
		if(state != EnemyAI.EnemyState.dead) //check enemy still alive, no return if dead
		{		
			// Life is checked again after damage is subtracted, so the hit that takes life to zero or
			// below kills. With 300 life and a 300 damage hit, life becomes 0 and the tower
			// dies on that hit.
			if(canIReceiveDamage(origin, nameOfWeapon)) //too frequent damage from the same weapon cannot hit
			{
				//check if enemy already dead
				if(life <= 0)
				{
					onDie(); //life ran out on an earlier hit, die now
				}

				else
				{
					//spawn a random hit effect
					PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getRandomHitEffect(), closePoint, thisTransform.rotation);					
					
					//get hit SFX
					if(getHitSFX.Length > 0)
					{
						// The int overload of Random.Range excludes the max, so the index always
						// stays inside the array.
						int random = UnityEngine.Random.Range(0, getHitSFX.Length); //random number grabbing indexes from sfx max length	
						playSFX(getHitSFX[random]); //spawn random sfx for this enemy to be hit
					}
					
					//cut down enemy life/health, also used for debuff if any
					life -= damage; //using damage
					if(life <= 0)
					{
						onDie(); //this hit ran life out, die now
					}
					
					//if this enemy is current target becasue player focus on it, update enemy bar			
					if(imBeingFocus) //watchtower is here, so can't use if(life == maxLife)
					{
						// Life is still above zero here, since a hit that reaches zero has already killed.
						GameManager.playerScript.updateEnemyProgressBar(maxLife, life);				
					}		
				}
			}
		}		
	}
	
	//return enemy state
	public EnemyAI.EnemyState getState()
	{
		return state;
	}
	
	//enemy die
	public void onDie()
	{		
		// Guards against dying twice, which would complete the quest objective, spawn experience
		// and count the kill again.
		if(state != EnemyAI.EnemyState.dead)
		{
			//if this enemy gets killed, and is being hovered/focus, remove this enemy from focus
			if(imBeingFocus)
			{
				imBeingFocus = false; //remove focus
				GameManager.playerScript.hideEnemyProgressBar(); //hide progress
			}
			
			//state
			life = 0; //life must be zero
			// Dead is set before effects and rewards, so any getHit arriving meanwhile is ignored.
			state = EnemyAI.EnemyState.dead;	
			
			//sfx on die
			if(deathSFX.Length > 0)
			{
				int random = UnityEngine.Random.Range(0, deathSFX.Length); //random number grabbing indexes from sfx max length	
				playSFX(deathSFX[random]); //spawn random sfx for this enemy
			}			
			
			//camera shake
			if(cameraShakeOnDie)
			{
				GameManager.playerScript.attachCameraScript.Shake(); //just getting the camera effect shake from script
			}
			
			//effects
			PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("GroundExplosion"), 
				thisTransform.position, 
				thisTransform.rotation);					
		
			//if this was objective marker, then call quest complete
			if(linkedQuest != null)
			{
				linkedQuest.currentQuest.addObjectiveCompleted();
			}
		
			//enable the linked object on death
			if(enableThisOnDie != null)
			{
				enableThisOnDie.SetActiveRecursively(true);
			}
			
			//spawn experience pickable
			if(experience > 0)
			{
				// Experience appears 1.5 units above the tower's pivot.
				Vector3 position = new Vector3(thisTransform.position.x, thisTransform.position.y + 1.5f, thisTransform.position.z);
				GameManager.playerScript.spawnExperience(experience, position);
			}
			
			//count the kill and deactivate the root object
			if(changeRootLayerToDefault)
			{
				// The kill is counted only when changeRootLayerToDefault is set.
				Character.GetInstance().addEnemyKilledCounter();
				// This object is a child of the root, so it is disabled too; OnEnable resets the
				// root layer when it comes back.
				if(rootTransform != null)
				{
					rootTransform.gameObject.SetActiveRecursively(false);
				}
			}
		}
	}
	
	//SFX method
	public void playSFX(AudioClip _sfx)
	{
		AudioSource.PlayClipAtPoint(_sfx, thisTransform.position, GameManager.SFXVolume);	
	}
}
