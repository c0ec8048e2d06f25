/*
 * Returns a pooled object to the pool named poolName after `time` seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DespawnAfter : MonoBehaviour {
	
	public string poolName = "Effects";
	public float time = 5f;
	private Transform thisTransform;
	
	
	private void OnSpawned ()
	{
		this.thisTransform = base.transform;
		base.StartCoroutine ("despawnAfter");
	}
	
	
	private void OnDespawned ()
	{
		// Cancelling on despawn stops an old timer from despawning a later reuse of this instance.
		base.StopCoroutine ("despawnAfter");
	}
	
	
	private IEnumerator despawnAfter ()
	{
		yield return new WaitForSeconds (this.time);
		// The IsSpawned check skips the despawn if something else has already returned the object.
		if (PoolManager.Pools [this.poolName].IsSpawned (this.thisTransform)) {
			PoolManager.Pools [this.poolName].Despawn (this.thisTransform);
		}
	}
}
