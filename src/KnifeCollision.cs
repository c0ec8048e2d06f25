using UnityEngine;
using System.Collections;

//Knife Collison: Collision Effect for Knife Throw
public class KnifeCollision : MonoBehaviour
{
		//cache creator score
		private Transform thisTransform;
		private EffectsManager effectManagerScript;

		//weapon Info
		public float damage; //damage value
		public bool autoRotate = true; //self rotate
		float rotateSpeed = 600f; //degrees for rotation
		public Transform rotationPivot; //for axe
		public ItemManager.ItemName itemName = ItemManager.ItemName.ThrowKnife;
		[HideInInspector]
		public Spell spellInfo;  //spell information
	
		//special
		bool collisionSpawned; //for throw knife, the collider overlaps with the collision system making two collision will be called
		[HideInInspector]
		public Transform arcaneTrailBase; //useful for arcane missiles

	public void setSpell (Spell _spell)
	{
		spellInfo = _spell;
	} //end set spell function

	//for its throw damage
	public void setDamage (float _damage)
	{
		damage = _damage;
	} //end set damage function

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake ()
	{
		//cache the transform
		thisTransform = GetComponent<Transform> ();
		
		Transform arcaneTrailBaseObj = thisTransform.FindChild ("arcaneMissileBase");
		if (arcaneTrailBaseObj != null) {
			arcaneTrailBase = arcaneTrailBaseObj.GetComponent<Transform> ();
		} else { //for regular use, arcane missile uses a different pivot point
			arcaneTrailBase = thisTransform;	
		} //end else	
	} //end awake

		/// <summary>
		/// Raises the spawned event. Used for POOLER
		/// </summary>
		private void OnSpawned ()
		{
				collisionSpawned = false; //reset collision
				thisTransform.rotation = GameManager.playerTransform.rotation; //copy player rotation
				if (autoRotate) {
						StartCoroutine ("autoRotateMotion"); //start rotation
				} //end autorotate
		} //end on spawn event

		/// <summary>
		/// Raises the despawned event.
		/// </summary>
		private void OnDespawned ()
		{
				if (rigidbody != null) {
						rigidbody.velocity = Vector3.zero; //no velocity
				} //end rigidbody null
				// Checked because the player transform may be null at despawn.
				if (GameManager.playerTransform != null) { //player transform null check
						thisTransform.rotation = GameManager.playerTransform.rotation; //copy player rotation
				} //end player transform
				if (autoRotate) {
						StopCoroutine ("autoRotateMotion"); //end rotation
				} //end autorotate
		} //end despawn event

		/// <summary>
		/// Collisions the effect.
		/// </summary>
		public void collisionEffect (Vector3 hitPoint, Quaternion hitRotation)
		{
				if (collisionSpawned) { //determine if the collision was already spawned
						return;	
				} //end collidion

				collisionSpawned = true; //collision has now set

				//spawn appropriate effect
				if (itemName == ItemManager.ItemName.DarkServant) { //arcane missile hit effect
						GameManager.playerScript.effectManagerScript.playSpellEffect (8, hitPoint); //spell sound impact
						PoolManager.Pools ["Effects"].Spawn (GameManager.playerScript.effectManagerScript.getEffect ("arcaneExplosionBase"),
                                         hitPoint, hitRotation); //impact on ground
				} else if (itemName == ItemManager.ItemName.WhirlDisk) { //holy spell hit effect
						GameManager.playerScript.effectManagerScript.playSpellEffect (18, hitPoint); //spell sound impact
						PoolManager.Pools ["Effects"].Spawn (GameManager.playerScript.effectManagerScript.getEffect ("holyExplosionBase"),
                                         hitPoint, hitRotation); //impact on ground
				} else { //default
						GameManager.playerScript.effectManagerScript.playArrowImpact (hitPoint); //arrow hit
						PoolManager.Pools ["Effects"].Spawn (GameManager.playerScript.effectManagerScript.getEffect ("holyExplosionBase"),
                                         hitPoint, hitRotation); //impact on ground
				} //end else


		} //end collisionEffect

		//enemy getting hit
		private void OnCollisionEnter (Collision coli)
		{
				//only interested in spawned objects
				if (GameManager.checkCollisionMask (coli.gameObject.layer) && PoolManager.Pools ["Weapons"].IsSpawned (thisTransform)) {
						Vector3 hitPoint = coli.contacts [0].point;
						// Turns the effect so its up axis follows the surface normal of the first
						// contact.
						Quaternion hitRotation = Quaternion.FromToRotation (Vector3.up, coli.contacts [0].normal);
						collisionEffect (hitPoint, hitRotation); //spawn collision effect

						// Only layer 0 can deal damage here, through EnemyAI. Other masked layers
						// just show the effect and despawn.
						if (coli.gameObject.layer == 0) { //hit default layer, could be an enemy
								EnemyAI enemy = coli.gameObject.transform.GetComponent<EnemyAI> (); //get script
								if (enemy != null) { //check for script
										float missileDamage = 0; //damage value
										// Same rule as the trigger: 0 falls back to the offhand
										// weapon damage.
										if (damage == 0) { //use regular offhand weapon damage
												missileDamage = Character.GetInstance ().getTotalOffhandWeaponDamage ();
										} else { //use modded value
												missileDamage = damage;
										} //end damage elses
					
										//hit enemy
										enemy.getHit (missileDamage, hitPoint, GameManager.playerTransform,
                                                      itemName, spellInfo.spellDebuff, Weapon.WeaponType.offhandWeapon,
					     	 						  spellInfo.debuffProbability, spellInfo.debuffDamage, spellInfo.debuffDuration);
								} //end script null check
						} //end layer if

						//despawn knife
						PoolManager.Pools ["Weapons"].Despawn (thisTransform);
				} //end layer if
		} //end collision enter

		/// <summary>
		/// Spins at 600 degrees per second, about 10 degrees a frame at 60 fps, until OnDespawned
		/// stops it. A shuriken spins its whole transform about Y. An axe and a knife spin their
		/// pivot about -Z and X. Anything else, or a missing pivot, spins the whole transform about
		/// X.
		/// </summary>
		private IEnumerator autoRotateMotion ()
		{
				while (true) {
						//throw knife runs differently than arcane missile
						if (itemName == ItemManager.ItemName.ThrowShuriken) { //throw knife rotates
								thisTransform.Rotate (new Vector3 (0, rotateSpeed * Time.deltaTime, 0));
						} else if (itemName == ItemManager.ItemName.ThrowAxe && rotationPivot != null) { //thrown axe
								rotationPivot.Rotate (new Vector3 (0, 0, -rotateSpeed * Time.deltaTime));
						} else if (itemName == ItemManager.ItemName.ThrowKnife && rotationPivot != null) {
								rotationPivot.Rotate (new Vector3 (rotateSpeed * Time.deltaTime, 0, 0));
						} else {
								thisTransform.Rotate (new Vector3 (rotateSpeed * Time.deltaTime, 0, 0)); //rotate
						} //end else
						yield return null;
				} //end while loop
		} //end auto rotate motion
} //end class knife collision
