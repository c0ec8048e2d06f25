/*
 * Plays a random hit effect and wood sound where a collider touches this training dummy. A
 * collider on layer 13 counts only while the player is attacking or attack-running; any other
 * collider always counts.
 */
using System;
using UnityEngine;

public class DummyTrigger : MonoBehaviour {
	
	public AudioClip[] woodHitSFX;
	private Transform thisTransform;
	
	
	private void Awake ()
	{
		this.thisTransform = base.GetComponent<Transform> ();
	}
	
	
	private void OnTriggerEnter (Collider coli)
	{
		if (coli.gameObject.layer == 13 && !GameManager.playerScript.imAttackingAnim () && !GameManager.playerScript.imAttackingRunning ()) {
			return;
		}
		int index = UnityEngine.Random.Range (0, this.woodHitSFX.Length);
		// The effect and the sound use the point on the collider's bounds nearest the dummy's
		// centre.
		Vector3 hitPoint = coli.ClosestPointOnBounds (this.thisTransform.position);
		PoolManager.Pools ["Effects"].Spawn (GameManager.playerScript.effectManagerScript.getRandomHitEffect (), hitPoint, this.thisTransform.rotation);
		AudioSource.PlayClipAtPoint (this.woodHitSFX [index], hitPoint, GameManager.SFXVolume);
	}
}
