/*
 * A pooled projectile shared by goblin arrows and two spell missiles. OnSpawned resets it to
 * kinematic, defineParams stores damage and caster, and shoot aims it and applies a single force.
 * On collision with a masked layer, layer 8 hits go to the player's getHit, and despawnNow plays a
 * type-specific impact and returns it to the "Weapons" pool. GoblinArrowTrigger reuses getDamage,
 * rndChance and despawnNow for trigger contacts.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class GoblinArrowCollision : MonoBehaviour 
{
	public ItemManager.ItemName itemName= ItemManager.ItemName.GoblinArrow;

	private Transform thisTransform;
	private Rigidbody thisRigidBody;
	
	/// <summary>
	/// Passed to AddForce in shoot, so the resulting speed also depends on the Rigidbody's mass.
	/// </summary>
	public float velocity= 500;
	
	public float _damage;
	[HideInInspector]
	public EnemyAI caster;

	public Transform goblinArrowTrail;

	public float getDamage()
	{
		return this._damage;
	}

	void Awake()
	{
		this.thisTransform = GetComponent<Transform>();
		this.thisRigidBody = GetComponent<Rigidbody>();
	}	

	void OnSpawned()
	{
		if(this.renderer != null)
			this.renderer.enabled= true;
		
		// Stays kinematic until shoot, so a freshly spawned projectile neither falls nor drifts.
		this.thisRigidBody.isKinematic = true;

		if (itemName == ItemManager.ItemName.BlackHoleSpell)
		{
			GameManager.playerScript.effectManagerScript.playSpellEffect(20, Vector3.zero);
		}
	}

	public void defineParams(EnemyAI.ArcherArrowType _typeArrow, float damage, EnemyAI _caster)
	{
		// Only damage and caster are kept. The arrow type argument is not stored.
		this._damage = damage;
		this.caster = _caster;
	}

	public void shoot(Transform _target)
	{
		if (_target != null)
		{
			// Example: at Character level 12 or above the aim point is 0.5 to 1.5 units up the
			// target's local Y axis. Below level 12 it is 0 to 1.5.
			float minAimHeight= 0;

			if (Character.GetInstance().level >= 12)
				minAimHeight= 0.5f;
			else
				minAimHeight= 0;

			this.thisTransform.LookAt(_target.TransformPoint(new Vector3(0, Random.Range(minAimHeight, 1.5f), 0)));
		}
		
		// Velocity is zeroed before the force so leftover motion from an earlier pooled flight
		// does not add to it. A null target keeps the current facing.
		this.thisRigidBody.isKinematic = false;
		this.thisRigidBody.velocity= Vector3.zero;
		this.thisRigidBody.AddForce(this.thisTransform.forward * velocity);
	}
	
	void OnCollisionEnter(Collision coli)
	{
		if (GameManager.checkCollisionMask(coli.gameObject.layer))
		{
			// despawnNow disables the renderer, and OnSpawned re-enables it, so contacts after a
			// hit in the same flight are ignored.
			if (this.renderer == null || (this.renderer != null && this.renderer.enabled))
			{
				Vector3 hitPoint = coli.contacts[0].point;

				if (coli.gameObject.layer == 8)
				{
					GameManager.playerScript.getHit(this._damage, hitPoint, caster, this.thisTransform, itemName, false);

					if (itemName == ItemManager.ItemName.BlackHoleSpell && rndChance(40))
						GameManager.playerScript.startCurse(false);
				}
				
				despawnNow(hitPoint);
			}
		}
	}

	public bool rndChance(int _chance)
	{
		// The integer Range excludes 100, so roll runs from 0 to 99 and rndChance(40) succeeds on
		// 41 of the 100 values.
		int roll = Random.Range(0, 100);

		if (roll <= _chance)
			return true;

		return false;
	}
	
	public void despawnNow(Vector3 _hitPoint)
	{
		// Acts only while the "Weapons" pool still reports this transform as spawned.
		if (PoolManager.Pools["Weapons"].IsSpawned(this.thisTransform))
		{
			if (this.renderer != null)
				this.renderer.enabled= false;
			
			// Sleeping the body and making it kinematic holds the projectile at the impact point
			// while the effects spawn.
			this.thisRigidBody.Sleep();
			this.thisRigidBody.isKinematic= true;
			
			// Each projectile type gets its own spell effect and explosion. Other item names get
			// no effect but are still despawned.
			if (itemName == ItemManager.ItemName.GoblinArrow)
			{
				GameManager.playerScript.effectManagerScript.playArrowImpact(_hitPoint);
				PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("holyExplosionBase"), this.thisTransform.position, this.thisTransform.rotation);
			}
			else if (itemName == ItemManager.ItemName.BlackHoleSpell)
			{
				GameManager.playerScript.effectManagerScript.playSpellEffect(8, _hitPoint);
				PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("arcaneExplosionBase"), this.thisTransform.position, this.thisTransform.rotation);
			}
			else if (itemName == ItemManager.ItemName.DragonFireball)
			{
				GameManager.playerScript.effectManagerScript.playSpellEffect(21, _hitPoint);
				PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("FireballExplosion"), this.thisTransform.position, this.thisTransform.rotation);
			}

			PoolManager.Pools["Weapons"].Despawn(this.thisTransform);			
		}
	}
}
