/*
 * Only holds Inspector references to a dragon object, a landing point and rune transforms.
 */
using UnityEngine;

public class DragonHelper : MonoBehaviour {
	
	public GameObject rockDragon;
	public Transform dragonLandPos;
	public Transform playerMagicRune;
	public Transform dragonMagicRunes;
}
