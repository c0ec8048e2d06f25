/*
 * On each pool spawn, this optionally plays a spell effect by index at its position. If
 * despawnAfter is positive, it also returns itself to poolName after that many seconds. When
 * dontUsePool is set, Start does the same for an instance created without the pool, destroying the
 * object instead of despawning it.
 */
using UnityEngine;
using System.Collections;

public class OnSpawnedEvents : MonoBehaviour {

	/// <summary>
	/// A value of -1 or lower plays no spell effect.
	/// </summary>
	public int _playSpellEffect = -1;
	
	public string poolName = "Effects";
	
	public float despawnAfter = 2f;
	
	public bool dontUsePool = false;
	private Transform thisTransform;

	void Awake () {
		thisTransform = GetComponent<Transform>();
	}
	
	void OnSpawned () {
		if (_playSpellEffect > -1)
			GameManager.playerScript.effectManagerScript.playSpellEffect(_playSpellEffect, thisTransform.position);
		
		if (despawnAfter > 0)
			StartCoroutine("despawnThis");
	}
	
	IEnumerator despawnThis () {
		yield return new WaitForSeconds(despawnAfter);
		// The check skips the despawn if the instance has already gone back to the pool.
		if (PoolManager.Pools[poolName].IsSpawned(thisTransform))
			PoolManager.Pools[poolName].Despawn(thisTransform);
	}
	
	
	void Start () {
		if (!dontUsePool)
			return;
		if (_playSpellEffect > -1)
			GameManager.playerScript.effectManagerScript.playSpellEffect(_playSpellEffect, thisTransform.position);
		
		if (despawnAfter > 0)
		Destroy(gameObject, despawnAfter);
	}
	
}
