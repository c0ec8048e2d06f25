/*
 * Runs a slowing totem area. activateTotem slows every enemy-layer collider already inside the
 * sphere and schedules a despawn after the spell's duration. Trigger enter and exit events slow
 * enemies crossing in and release those crossing out. Despawning spawns a smoke effect, clears the
 * player's totemPlaced flag and returns parentTransform to the Weapons pool. The pool's
 * OnDespawned callback then releases every enemy still inside.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SphereCollider))]
public class SlowDown : MonoBehaviour
{
	public SpellInfo info;
	public Transform parentTransform;
	private Transform thisTransform;
	private float despawnAfterTime;
	/// <summary>
	/// Bit mask selecting layer 12 only, used by the overlap query.
	/// </summary>
	private LayerMask enemyMask = 1 << 12;
	private SphereCollider sphereCollider;
	
	private void Awake()
	{
		this.thisTransform = this.GetComponent<Transform>();
		this.sphereCollider = this.GetComponent<SphereCollider>();
	}
	
	public void activateTotem()
	{
		// info.spellInfo must already be set when this runs, as SlowDownTotem.setSpellInfo does
		// before calling it.
		this.despawnAfterTime = this.info.spellInfo.duration;
		this.slowDownAllEnemies(true);
		this.StartCoroutine("despawnAfter");
	}
	
	public void despawnNow()
	{
		this.StopCoroutine("despawnAfter");
		this.processDespawn();
	}
	
	private IEnumerator despawnAfter()
	{
		yield return new WaitForSeconds(this.despawnAfterTime);
		this.processDespawn();
	}
	
	public void processDespawn()
	{
		Vector3 p = new Vector3(this.thisTransform.position.x,this.thisTransform.position.y + 1f,this.thisTransform.position.z);
		PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("VanishSmoke"),p,this.thisTransform.rotation);
		
		// The IsSpawned check keeps a repeated call from despawning twice; such a call only spawns
		// the smoke again.
		if(PoolManager.Pools["Weapons"].IsSpawned(this.parentTransform))
		{
			GameManager.playerScript.totemPlaced = false;
			PoolManager.Pools["Weapons"].Despawn(this.parentTransform);
		}
	}
	
	private void OnDespawned()
	{
		this.slowDownAllEnemies(false);
	}
	
	private void slowDownAllEnemies(bool _slowdown)
	{
		Collider[] enemy = Physics.OverlapSphere(this.thisTransform.position,sphereCollider.radius,this.enemyMask);
		if(enemy.Length > 0)
		{
			foreach(Collider c in enemy)
			{
				EnemyTrigger et = c.GetComponent<EnemyTrigger>();
				if(et != null)
				{
					if(_slowdown)
					{
						et.startSlowDown();
					}
					else
					{
						et.stopSlowDown();
					}
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider coli)
	{
		EnemyTrigger script = coli.GetComponent<EnemyTrigger>();
		if(script != null)
		{
			script.startSlowDown();
		}
	}
	
	void OnTriggerExit(Collider coli)
	{
		EnemyTrigger script = coli.GetComponent<EnemyTrigger>();
		if(script != null)
		{
			// An exit event alone is not enough: the slow stays while the enemy's position is
			// still within the sphere radius.
			if(!GameManager.enemyInsideSphere(script.getEnemyPosition(),this.sphereCollider.transform.position,this.sphereCollider.radius))
			{
				script.stopSlowDown();
			}
		}
	}
}
