/*
 * Runs a placed crossbow turret that aims at the nearest visible enemy and fires a volley of five
 * arrows. It despawns after the spell's duration, when its health runs out, or when the player
 * dies. Update searches for a target, turns toward it, and starts the shootDelay coroutine once
 * firingRate seconds have passed. The coroutine releases the arrows to physics, and FixedUpdate
 * pushes them each step. After that the arrows are put back to the rest pose saved by
 * saveInitialArrowPosition. The arrow arrays are parallel and indexed 0 to 4.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CrossbowWeapon : MonoBehaviour {
	
	private Transform thisTransform;
	public Animation weaponAnimation;
	public Transform arrowsParentTransform;
	public Transform[] arrow;
	public Rigidbody[] arrowRigidBody;
	public Renderer[] arrowMesh;
	public TrailFade[] arrowTrail;
	private Vector3[] arrowIniPos;
	private Quaternion[] arrowIniRot;
	/// <summary>
	/// Minimum seconds between the end of one volley cycle and the start of the next.
	/// </summary>
	public float firingRate = 4f;
	private Transform enemyFocus;
	public float attackRadius = 20f;
	/// <summary>
	/// Masks for the overlap search (enemyMask) and for the line-of-sight walls (wallMask).
	/// </summary>
	private LayerMask enemyMask = 0x1000;
	private LayerMask wallMask = 0x400;
	private float lastShot;
	public float rotationSpeed = 2f;
	public float shootForce = 10f;
	private bool imFiring;
	/// <summary>
	/// Line-of-sight rays start and end one unit above both pivots, so low ground geometry does not
	/// block them.
	/// </summary>
	private Vector3 offset = new Vector3(0f, 1f, 0f);
	public bool iFired;
	public SpellInfo spellInfoScript;
	private float despawnAfterTime;
	
	
	/// <summary>
	/// Works on a copy of the spell at full health, so damage taken never changes the caller's
	/// Spell. It then starts the lifetime timer.
	/// </summary>
	public void setSpellInfo (Spell _spell)
	{
		this.spellInfoScript.spellInfo = new Spell (_spell);
		this.spellInfoScript.spellInfo.restoreFullHealth ();
		this.despawnAfterTime = this.spellInfoScript.spellInfo.duration;
		base.StartCoroutine ("despawnAfter");
	}
	
	
	public Transform getTransform ()
	{
		return this.thisTransform;
	}
	
	
	private IEnumerator despawnAfter ()
	{
		yield return new WaitForSeconds (this.despawnAfterTime);
		this.processDespawn ();
	}
	
	
	public void despawnEffect ()
	{
		Vector3 position = new Vector3 (this.thisTransform.position.x, this.thisTransform.position.y + 1f, this.thisTransform.position.z);
		PoolManager.Pools ["Effects"].Spawn (GameManager.playerScript.effectManagerScript.getEffect ("VanishSmoke"), position, this.thisTransform.rotation);
	}
	
	
	/// <summary>
	/// Puts every arrow back at its saved rest pose and hides it, then plays the vanish effect. The
	/// weapon is returned to the pool only if it is still spawned; that check also makes a repeated
	/// call harmless.
	/// </summary>
	private void processDespawn ()
	{
		for (int i = 0; i < 5; i++) {
			this.arrowRigidBody [i].Sleep ();
			this.arrowRigidBody [i].isKinematic = true;
			this.arrow [i].parent = this.arrowsParentTransform;
			this.arrow [i].localPosition = this.arrowIniPos [i];
			this.arrow [i].localRotation = this.arrowIniRot [i];
			this.arrowRigidBody [i].transform.localPosition = Vector3.zero;
			this.arrowMesh [i].enabled = false;
		}
		this.despawnEffect ();
		if (PoolManager.Pools ["Weapons"].IsSpawned (this.thisTransform)) {
			GameManager.playerScript.crossbowPlaced = false;
			PoolManager.Pools ["Weapons"].Despawn (this.thisTransform);
		}
	}
	
	
	public void despawnNow ()
	{
		// The timer is stopped first, so the pending despawnAfter cannot run processDespawn a
		// second time on a reused instance.
		base.StopCoroutine ("despawnAfter");
		this.processDespawn ();
	}
	
	
	private void Awake ()
	{
		this.spellInfoScript = base.GetComponent<SpellInfo> ();
		this.thisTransform = base.GetComponent<Transform> ();
	}
	
	
	private void Start ()
	{
		this.prepareNewWeapon ();
	}
	
	
	private void saveInitialArrowPosition ()
	{
		// Records each arrow's local rest pose while it is still parented. Both shootDelay and
		// processDespawn restore the arrows to these values.
		this.arrowIniPos = new Vector3[5];
		this.arrowIniRot = new Quaternion[5];
		for (int i = 0; i < 5; i++) {
			this.arrowRigidBody [i].Sleep ();
			this.arrowRigidBody [i].isKinematic = true;
			this.arrowIniPos [i] = this.arrow [i].localPosition;
			this.arrowIniRot [i] = this.arrow [i].localRotation;
			this.arrowMesh [i].enabled = true;
		}
	}
	
	
	private void prepareNewWeapon ()
	{
		this.enemyFocus = null;
		this.saveInitialArrowPosition ();
		// Resetting lastShot means Update waits a full firingRate before its first volley;
		// OnSpawned skips that wait when a target is found.
		this.lastShot = Time.time;
		this.weaponAnimation.Play ("idle");
		this.iFired = false;
		this.imFiring = false;
	}
	
	
	private void OnSpawned ()
	{
		this.prepareNewWeapon ();
		this.searchNearestEnemy ();
		if (this.enemyFocus != null) {
			// The target's height is replaced with the turret's own, so LookRotation only turns
			// the turret about the vertical axis.
			Vector3 aimPoint = new Vector3 (this.enemyFocus.position.x, this.thisTransform.position.y, this.enemyFocus.position.z);
			this.thisTransform.rotation = Quaternion.LookRotation (aimPoint - this.thisTransform.position);
			base.StartCoroutine ("shootDelay");
		}
	}
	
	
	private void FixedUpdate ()
	{
		for (int i = 0; i < 5; i++) {
			// Released arrows accelerate along their own forward axis for every physics step until
			// a hit or a reset makes them kinematic again.
			if (!this.arrowRigidBody [i].isKinematic) {
				this.arrowRigidBody [i].AddForce (this.arrow [i].forward * this.shootForce);
			}
		}
	}
	
	
	/// <summary>
	/// One volley cycle: 1.5 s of preparation, then the arrows are unparented and handed to
	/// physics, then they fly for 4 s, then they are reset. imFiring blocks a restart for the whole
	/// cycle. lastShot is set at the end, so with firingRate 4 a cycle starting at t resets at
	/// t+5.5 and the next one can start at t+9.5.
	/// </summary>
	private IEnumerator shootDelay ()
	{
		this.imFiring = true;
		GameManager.playerScript.effectManagerScript.playSpellEffect (1, this.thisTransform.position);
		this.weaponAnimation.Play ("prepare");
		yield return new WaitForSeconds (1.5f);
		GameManager.playerScript.effectManagerScript.playSpellEffect (2, this.thisTransform.position);
		this.iFired = true;
		for (int i = 0; i < 5; i++) {
			// Detaching the arrows lets them fly free of the turret's rotation.
			this.arrow [i].parent = null;
			this.arrowTrail [i].enableRenderer (true);
			this.arrowRigidBody [i].isKinematic = false;
		}
		this.weaponAnimation.Play ("idle");
		yield return new WaitForSeconds (4f);
		GameManager.playerScript.effectManagerScript.playSpellEffect (3, this.thisTransform.position);
		for (int i = 0; i < 5; i++) {
			this.arrowTrail [i].enableRenderer (false);
			this.arrowRigidBody [i].Sleep ();
			this.arrowRigidBody [i].isKinematic = true;
			this.arrow [i].parent = this.arrowsParentTransform;
			this.arrow [i].localPosition = this.arrowIniPos [i];
			this.arrow [i].localRotation = this.arrowIniRot [i];
			// Also zeroes the Rigidbody's own transform, in case it is a child of the arrow
			// transform.
			this.arrowRigidBody [i].transform.localPosition = Vector3.zero;
			this.arrowMesh [i].enabled = true;
		}
		this.iFired = false;
		this.lastShot = Time.time;
		this.imFiring = false;
	}
	
	
	private void Update ()
	{
		// While the player is dead the turret despawns itself.
		if (GameManager.playerScript.playerState == PlayerMain.state.death) {
			this.processDespawn ();
		} else if (this.enemyFocus == null) {
			this.searchNearestEnemy ();
		} else {
			EnemyTrigger enemyTrigger = this.enemyFocus.GetComponent<EnemyTrigger> ();
			if (enemyTrigger != null) {
				if (enemyTrigger.imDead ()) {
					this.enemyFocus = null;
				} else if (!this.iFired) {
					Vector3 aimPoint = new Vector3 (this.enemyFocus.position.x, this.thisTransform.position.y, this.enemyFocus.position.z);
					Quaternion targetRotation = Quaternion.LookRotation (aimPoint - this.thisTransform.position);
					// Slerp moves a fraction deltaTime*rotationSpeed of the remaining angle each
					// frame; for example, 0.016 s × 2 turns it about 3% of the way.
					this.thisTransform.rotation = Quaternion.Slerp (this.thisTransform.rotation, targetRotation, Time.deltaTime * this.rotationSpeed);
					if (!this.imFiring) {
						if (Time.time - this.lastShot >= this.firingRate) {
							base.StartCoroutine ("shootDelay");
						}
					}
				}
			} else {
				WatchTower watchTower = this.enemyFocus.GetComponent<WatchTower> ();
				if (this.enemyFocus != null && watchTower != null) {
					if (watchTower.getState () == EnemyAI.EnemyState.dead) {
						this.enemyFocus = null;
					} else if (!this.iFired) {
						Vector3 aimPoint = new Vector3 (this.enemyFocus.position.x, this.thisTransform.position.y, this.enemyFocus.position.z);
						Quaternion targetRotation = Quaternion.LookRotation (aimPoint - this.thisTransform.position);
						this.thisTransform.rotation = Quaternion.Slerp (this.thisTransform.rotation, targetRotation, Time.deltaTime * this.rotationSpeed);
						if (!this.imFiring) {
							if (Time.time - this.lastShot >= this.firingRate) {
								base.StartCoroutine ("shootDelay");
							}
						}
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Picks the closest candidate by squared distance. A candidate is skipped if it is disabled,
	/// in the talker or dead state, or hidden behind wallMask geometry. enemyFocus is cleared only
	/// when the sphere finds colliders, and it stays null if none of them qualify.
	/// </summary>
	private void searchNearestEnemy ()
	{
		Collider[] colliders = Physics.OverlapSphere (this.thisTransform.position, this.attackRadius, this.enemyMask);
		if (colliders.Length > 0) {
			this.enemyFocus = null;
			float nearestSqrDistance = float.PositiveInfinity;
			foreach (Collider collider in colliders) {
				Transform candidate = collider.transform;
				float sqrDistance = (candidate.position - this.thisTransform.position).sqrMagnitude;
				EnemyTrigger enemyTrigger = candidate.GetComponent<EnemyTrigger> ();
				if (enemyTrigger != null) {
					if (nearestSqrDistance > sqrDistance && enemyTrigger.enabled && enemyTrigger.getState () != EnemyAI.EnemyState.talker && enemyTrigger.getState () != EnemyAI.EnemyState.dead && !Physics.Linecast (this.thisTransform.TransformPoint (this.offset), candidate.TransformPoint (this.offset), this.wallMask)) {
						nearestSqrDistance = sqrDistance;
						this.enemyFocus = candidate;
					}
				} else {
					WatchTower watchTower = candidate.GetComponent<WatchTower> ();
					if (nearestSqrDistance > sqrDistance && watchTower.enabled && watchTower.getState () != EnemyAI.EnemyState.talker && watchTower.getState () != EnemyAI.EnemyState.dead && !Physics.Linecast (this.thisTransform.TransformPoint (this.offset), candidate.TransformPoint (this.offset), this.wallMask)) {
						nearestSqrDistance = sqrDistance;
						this.enemyFocus = candidate;
					}
				}
			}
		}
	}
}
