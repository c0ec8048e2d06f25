/*
 * Deals main-weapon damage from a weapon model. Trigger enter and stay on the box collider both
 * call processHit, and so does a per-physics-step linecast from raycastStart to raycastEnd. Awake
 * takes the Weapon data from the WeaponPrefab on the root object and makes the body kinematic with
 * no gravity. Start disables both the component, which stops the linecast, and the box;
 * activateCollider turns the box back on.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Rigidbody))]
public class PlayerWeapon : MonoBehaviour
{
	private Transform		thisTransform;
	private Weapon			weaponScript;
	/// <summary>
	/// Bit mask for layer 12, used only by the linecast.
	/// </summary>
	private LayerMask		enemyMask = 1 << 12;
	public Transform		raycastStart;
	public Transform		raycastEnd;
	public bool				showTrail = true;
	
	private BoxCollider		boxCollider;
	private RaycastHit		raycastHit;
	
	void Awake()
	{
		thisTransform 					= GetComponent<Transform>();
		
		//We have to search in the root (itself is the weaponsContainer)
		WeaponPrefab weaponScriptContainer = thisTransform.root.GetComponent<WeaponPrefab>();
		weaponScript 					= weaponScriptContainer.weapon;
		
		Rigidbody tempRigid				= thisTransform.GetComponent<Rigidbody>();
		if(tempRigid == null)
		{
			gameObject.AddComponent("Rigidbody");
			tempRigid					= thisTransform.GetComponent<Rigidbody>();
		}
		
		tempRigid.useGravity 			= false;
		tempRigid.isKinematic			= true;
		boxCollider 					= thisTransform.GetComponent<BoxCollider>();
	}
	
	void Start()
	{
		enabled = false;
		boxCollider.enabled 			= false;
	}
		
	public void activateCollider(bool _activate)
	{
		boxCollider.enabled 			= _activate;
	}
	
	void OnTriggerEnter(Collider coli)
	{
		processHit(coli, Vector3.zero);
	}
		
	void OnTriggerStay(Collider coli)
	{
		processHit(coli, Vector3.zero);
	}
	
	void FixedUpdate()
	{
		//Forma de detectar el contacto en los movimientos rapido, el update es mas lento que el boxCollider (posible solucion es irse a el fixed Update).
		if(Physics.Linecast(raycastStart.position, raycastEnd.position, out raycastHit, enemyMask))
		{
			processHit(raycastHit.collider, raycastHit.point);
		}
	}
	
	/// <summary>
	/// Damage applies only while the player is attacking, the weapon trail is active (or showTrail
	/// is off), and the player is not taking damage. A zero _closePoint marks a trigger contact, so
	/// the hit point becomes the point on the collider's bounds nearest the weapon. Trigger stay
	/// and the linecast repeat every step, so one swing can reach getHit many times.
	/// </summary>
	private void processHit(Collider coli, Vector3 _closePoint)
	{
		if(GameManager.playerScript.imAttacking())
		{
			if(((Character.GetInstance().isWeaponTrailActivated() || !showTrail) ))
			{
				if(!GameManager.playerScript.imGettingDamage()) //I can see the player getting shield hits
				{
					Vector3 collisionPoint				= Vector3.zero;
					if(_closePoint == Vector3.zero)
					{
						collisionPoint					= coli.ClosestPointOnBounds (thisTransform.position);
					}
					else
					{
						collisionPoint					= _closePoint;	
					}
					
					EnemyTrigger enemigo 				= coli.gameObject.GetComponent<EnemyTrigger>();
					if(enemigo != null)
						enemigo.getHit(Character.GetInstance().getTotalMainWeaponDamage(), collisionPoint, GameManager.playerTransform, weaponScript.itemName, weaponScript.weaponDebuff, Weapon.WeaponType.mainWeapon, weaponScript.debuffProbability, weaponScript.debuffDamage, weaponScript.debuffDuration);
					else
					{
						WatchTower vigia 				= coli.gameObject.GetComponent<WatchTower>();
						if(vigia != null)
							vigia.getHit(Character.GetInstance().getTotalMainWeaponDamage(), collisionPoint, GameManager.playerTransform, weaponScript.itemName, weaponScript.weaponDebuff, Weapon.WeaponType.mainWeapon);
					}
				}
			}
		}
	}
}
