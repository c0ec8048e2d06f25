/*
 * Component that only holds references to a player weapon script and a weapon.
 */
using UnityEngine;

public class WeaponPrefab : MonoBehaviour {


	public PlayerWeapon playerWeaponScript;
	
	public Weapon weapon;




	
}
