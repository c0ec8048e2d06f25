/*
 * Detects an arrow striking a target and applies the crossbow's spell damage. It looks first for
 * an EnemyTrigger and then for a WatchTower on the struck object, then stops the arrow and hides
 * it until the crossbow resets its arrows.
 */
using UnityEngine;

public class CrossbowTrigger : MonoBehaviour {
	
	private Transform thisTransform;
	private Transform arrowTransform;
	public Transform contactPoint;
	private CrossbowWeapon parentScript;
	private Rigidbody arrowRigidbody;
	private Transform rootTransform;
	public TrailFade arrowTrail;
	
	
	private void Awake ()
	{
		this.thisTransform = base.GetComponent<Transform> ();
		// "Arrow Mesh" is a sibling under the same parent, whose Rigidbody is the arrow's body.
		this.arrowTransform = this.thisTransform.parent.FindChild ("Arrow Mesh");
		this.rootTransform = this.thisTransform.root;
		// The crossbow script sits on the hierarchy root, because the arrow is unparented while in
		// flight.
		this.parentScript = this.rootTransform.GetComponent<CrossbowWeapon> ();
		this.arrowRigidbody = this.thisTransform.parent.rigidbody;
	}
	
	
	private void OnTriggerEnter (Collider coli)
	{
		if (coli.gameObject.layer == 0xc) {
			// A resting arrow has zero velocity, so an arrow that is only being held or reset can
			// deal no damage.
			if (this.arrowRigidbody.velocity.magnitude > 0f) {
				EnemyTrigger enemyTrigger = coli.gameObject.transform.GetComponent<EnemyTrigger> ();
				if (enemyTrigger != null) {
					enemyTrigger.getHit (this.parentScript.spellInfoScript.spellInfo.spellDamage, this.contactPoint.position, this.rootTransform, ItemManager.ItemName.CrossbowWeapon, EnemyAI.DeBuff.none, Weapon.WeaponType.offhandWeapon, 0f, 0f, 0f);
				} else {
					WatchTower watchTower = coli.gameObject.transform.GetComponent<WatchTower> ();
					if (watchTower != null) {
						watchTower.getHit (this.parentScript.spellInfoScript.spellInfo.spellDamage, this.contactPoint.position, this.rootTransform, ItemManager.ItemName.CrossbowWeapon, EnemyAI.DeBuff.none, Weapon.WeaponType.offhandWeapon);
					}
				}
				// The arrow is stopped even when the collider has neither component. Setting it
				// kinematic also makes CrossbowWeapon.FixedUpdate stop pushing it.
				this.arrowTransform.renderer.enabled = false;
				this.arrowRigidbody.Sleep ();
				this.arrowRigidbody.isKinematic = true;
				this.arrowTrail.enableRenderer (false);
			}
		}
	}
}
