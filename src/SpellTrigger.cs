/*
 * Applies a spell's damage to layer 12 targets, either in one burst at Start or on the first
 * trigger contact. With a prefabGenerator set, the spell is forwarded to it and the multi-hit
 * burst and trigger hits are skipped. At Start, an overlap of the sphere collider hits every
 * target when canHitMultipleEnemies is set, or only the first collider otherwise. enemyWasHit is
 * the one latch shared by all paths; deactivateTrigger sets it after deactivateAfter seconds, and
 * OnSpawned reopens it for pooled reuse.
 */
using UnityEngine;
using System.Collections;

public class SpellTrigger : MonoBehaviour
{
	/// <summary>
	/// Once true, OnTriggerEnter does nothing; any burst hit at Start sets it.
	/// </summary>
	private bool enemyWasHit;
	/// <summary>
	/// With 0 or less no timer runs, so the trigger stays open until its first hit.
	/// </summary>
	public float deactivateAfter = 1f;
	private Spell spellInfo;
	public bool canHitMultipleEnemies = true;
	private LayerMask enemyMask = 1 << 12;
	private SphereCollider sphereCollider;
	private Transform thisTransform;
	public SM_PrefabGenerator prefabGenerator;
	
	private void OnSpawned()
	{
		this.enemyWasHit = false;
	}
	
	public void setSpellInfo(Spell _spell)
	{
		// Without a generator, spellInfo is only stored here, so this must run before Start or any
		// trigger contact reads spellDamage.
		if(this.prefabGenerator == null)
		{
			this.spellInfo = new Spell(_spell);
		}
		else
		{
			this.prefabGenerator.setSpellInfo(_spell);
		}
	}
	
	private void Awake()
	{
		this.thisTransform = this.GetComponent<Transform>();
		this.sphereCollider = this.GetComponent<SphereCollider>();
	}
	
	private void Start()
	{
		if(this.deactivateAfter > 0f)
		{
			this.StartCoroutine("deactivateTrigger");
		}
		
		Collider[] enemy = null;
		// Every collider found gets getHit unless its enemy is dead. A collider without
		// EnemyTrigger is tried as a WatchTower instead.
		if(this.prefabGenerator == null && this.canHitMultipleEnemies && this.sphereCollider != null)
		{
			enemy = Physics.OverlapSphere(this.thisTransform.position,this.sphereCollider.radius,this.enemyMask);
			if(enemy.Length > 0)
			{
				this.enemyWasHit = true;
				foreach(Collider c in enemy)
				{
					EnemyTrigger et = c.transform.GetComponent<EnemyTrigger>();
					if(et != null && et.getState() != EnemyAI.EnemyState.dead)
					{
						et.getHit(this.spellInfo.spellDamage,c.ClosestPointOnBounds(this.thisTransform.position),GameManager.playerTransform,this.spellInfo.itemName,EnemyAI.DeBuff.none,Weapon.WeaponType.offhandWeapon,0,0,0);
					}
					else if(et == null)
					{
						WatchTower wt = c.transform.GetComponent<WatchTower>();
						if(wt != null && wt.getState() != EnemyAI.EnemyState.dead)
						{
							wt.getHit(this.spellInfo.spellDamage,c.ClosestPointOnBounds(this.thisTransform.position),GameManager.playerTransform,this.spellInfo.itemName,EnemyAI.DeBuff.none,Weapon.WeaponType.offhandWeapon);
						}
					}
				}
			}
		}
		else if(!this.canHitMultipleEnemies && this.sphereCollider != null)
		{
			enemy = Physics.OverlapSphere(this.thisTransform.position,this.sphereCollider.radius,this.enemyMask);
			if(enemy.Length > 0)
			{
				this.enemyWasHit = true;
				Collider c1 = enemy[0];
				EnemyTrigger et = c1.transform.GetComponent<EnemyTrigger>();
				if(et != null && et.getState() != EnemyAI.EnemyState.dead)
				{
					et.getHit(this.spellInfo.spellDamage,c1.ClosestPointOnBounds(this.thisTransform.position),GameManager.playerTransform,this.spellInfo.itemName,EnemyAI.DeBuff.none,Weapon.WeaponType.offhandWeapon,0,0,0);
				}
				else if(et == null)
				{
					WatchTower wt = c1.transform.GetComponent<WatchTower>();
					if(wt != null && wt.getState() != EnemyAI.EnemyState.dead)
					{
						wt.getHit(this.spellInfo.spellDamage,c1.ClosestPointOnBounds(this.thisTransform.position),GameManager.playerTransform,this.spellInfo.itemName,EnemyAI.DeBuff.none,Weapon.WeaponType.offhandWeapon);
					}
				}
			}
		}
	}
	
	IEnumerator deactivateTrigger()
	{
		yield return new WaitForSeconds(this.deactivateAfter);
		this.enemyWasHit = true;
	}
	
	private void OnTriggerEnter(Collider coli)
	{
		// Acts only for layer 12, while the latch is open and with no generator. The latch is set
		// before the hit, so only one contact is processed.
		if(coli.gameObject.layer == 12 && !this.enemyWasHit && this.prefabGenerator == null)
		{
			this.enemyWasHit = true;
			EnemyTrigger et = coli.transform.GetComponent<EnemyTrigger>();
			if(et != null && et.getState() != EnemyAI.EnemyState.dead)
			{
				et.getHit(this.spellInfo.spellDamage,coli.ClosestPointOnBounds(this.thisTransform.position),GameManager.playerTransform,this.spellInfo.itemName,EnemyAI.DeBuff.none,Weapon.WeaponType.offhandWeapon,0,0,0);
			}
			else if(et == null)
			{
				WatchTower wt = coli.transform.GetComponent<WatchTower>();
				if(wt != null && wt.getState() != EnemyAI.EnemyState.dead)
				{
					wt.getHit(this.spellInfo.spellDamage,coli.ClosestPointOnBounds(this.thisTransform.position),GameManager.playerTransform,this.spellInfo.itemName,EnemyAI.DeBuff.none,Weapon.WeaponType.offhandWeapon);
				}
			}
		}
	}
}
