/*
 * Enables the object's Halo while any camera sees its renderer and disables it when none does.
 */
using UnityEngine;

public class OptimizeHalo : MonoBehaviour {
	
	private Behaviour thisHalo;
	
	void Awake () {
		thisHalo = (Behaviour) GetComponent("Halo");
	}
	
	void OnBecameVisible () {
		thisHalo.enabled = true;
	}
	void OnBecameInvisible () {
		thisHalo.enabled = false;
	}
	
}
