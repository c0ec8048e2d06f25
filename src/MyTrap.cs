/*
 * A pooled trap that, once setSpellInfo gives it a Spell, tints its particle systems by the
 * spell's debuff and starts a timer that despawns it after the spell's duration. The first
 * collider to enter its trigger stops that timer and plays the trap animation. It also records the
 * contact point and any EnemyTrigger on that collider. A quarter second later it applies the
 * spell's damage and debuff to that target and despawns. Update also despawns it when the player
 * dies, and each despawnNow call spawns vanish smoke one unit above it.
 */
using UnityEngine;
using System.Collections;
using InControl;
 
[RequireComponent (typeof (SphereCollider))]
[RequireComponent (typeof (Rigidbody))]
public class MyTrap : MonoBehaviour {

    public ParticleSystem[] particles;

    private Transform thisTransform;
    private bool trapActivated = false;
    private EnemyTrigger enemyTriggerScript;
    private Vector3 hitPoint;
	
    private static Color redColor = new Color (1f * 0.71f, 1f * 0.23f, 1f * 0.23f);
	private static Color blueColor = new Color (1f * 0.05f, 1f * 0.47f, 1f * 0.7f);
	private static Color greenColor = new Color (1f * 0.08f, 1f * 0.71f, 1f * 0.376f);
	private static Color orangeColor = new Color (1f * 1f, 1f * 0.431f, 1f * 0, 1f);
	
	private Spell info;
	void Awake () {
		thisTransform = GetComponent<Transform> ();
	}
	void Update () {
		if (GameManager.playerScript.playerState == PlayerMain.state.death) {
			despawnNow();
			return;
		}
	}
	/// <summary>
	/// The spell is stored before the timer starts because autoDespawn reads info.duration and
	/// processTrap reads the damage fields.
	/// </summary>
	public void setSpellInfo(Spell _spell) {
		info = _spell;
		updateParticlesColor();
		// The coroutine is started by name so that OnTriggerEnter can cancel it with
		// StopCoroutine("autoDespawn").
		StartCoroutine ("autoDespawn");
	}
	/// <summary>
	/// Ice debuffs give blue, poison gives green, curse gives orange, and any other debuff falls
	/// through to red.
	/// </summary>
	void updateParticlesColor() {
		if (particles.Length > 0) {
			foreach (ParticleSystem pSys in particles) {
				if (info.spellDebuff ==  EnemyAI.DeBuff.ice) {
					pSys.startColor = blueColor;
				} else if (info.spellDebuff == EnemyAI.DeBuff.poison) {
					pSys.startColor = greenColor;
				} else if (info.spellDebuff == EnemyAI.DeBuff.curse) {
					pSys.startColor = orangeColor;
				} else {
					pSys.startColor = redColor;
				}
			}
		}
	}
	/// <summary>
	/// This pool callback runs on reuse. It resets the animation to its first frame and clears the
	/// trigger state so that a recycled trap can fire again.
	/// </summary>
	void OnSpawned() {
        gameObject.SampleAnimation((animation.clip), 0f);
		trapActivated = false;
		enemyTriggerScript = null;
    }
	IEnumerator autoDespawn () {
        yield return new WaitForSeconds(info.duration);
        despawnNow();
	}
	void despawnNow () {
		// The IsSpawned check means only the first of several despawn paths, such as death, the
		// timer or a hit, returns the instance to the pool.
		if (PoolManager.Pools ["Weapons"].IsSpawned (thisTransform)) {
			PoolManager.Pools ["Weapons"].Despawn (thisTransform);
		}
		Vector3 vanishPoint = new Vector3(thisTransform.position.x, thisTransform.position.y + 1, thisTransform.position.z);
		PoolManager.Pools ["Effects"].Spawn (GameManager.playerScript.effectManagerScript.getEffect ("VanishSmoke"), vanishPoint, thisTransform.rotation);
	}
	void OnTriggerEnter(Collider coli) {
		// The flag lets only the first entering collider fire the trap, and OnSpawned clears it
		// again.
		if (!trapActivated) {
			StopCoroutine ("autoDespawn");
			trapActivated = true;
			animation.CrossFade ("trapanim");
			hitPoint = coli.ClosestPointOnBounds (thisTransform.position);
            // This is null when the collider has no EnemyTrigger. processTrap then skips the hit
            // but still despawns.
            enemyTriggerScript = coli.gameObject.transform.GetComponent<EnemyTrigger>();
			StartCoroutine ("processTrap");
		}
	}
	
	IEnumerator processTrap () {
		// The hit lands 0.25 seconds after the cross-fade to the trap animation begins.
		yield return new WaitForSeconds (0.25f);
		if (enemyTriggerScript != null) {
			enemyTriggerScript.getHit (info.spellDamage, hitPoint, GameManager.playerTransform, info.itemName, info.spellDebuff, Weapon.WeaponType.offhandWeapon, info.debuffProbability, info.debuffDamage, info.debuffDuration);
		}
		despawnNow ();
	}
}
