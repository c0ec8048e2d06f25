/*
 * A pooled ice effect. Spawning plays a spell effect and the appear clip, then crossfades to stay.
 * processDisappear plays the disappear clip and returns the object to the "Effects" pool after one
 * second.
 */
using UnityEngine;
using System.Collections;

public class IceEffect : MonoBehaviour 
{
	public Animation animator;
	
	private Transform thisTransform;
	
	void Awake()
	{
		// Layers above the default take precedence over stay, so appear and disappear show over it
		// while it keeps running.
		this.animator["appear"].layer = 2;
		this.animator["disappear"].layer = 3;
		
		this.thisTransform = GetComponent<Transform>();
	}
	
	void OnSpawned()
	{
		GameManager.playerScript.effectManagerScript.playSpellEffect(6, this.thisTransform.position);
		
		this.animator.Play("appear");
		this.animator.CrossFade("stay");
	}
		
	public void processDisappear()
	{
		GameManager.playerScript.effectManagerScript.playSpellEffect(15, this.thisTransform.position);
		
		this.animator.Play("disappear");
		
		StartCoroutine(despawnAfter(1));
	}
	
	IEnumerator despawnAfter(float _sec)
	{
		if(_sec>0)
			yield return new WaitForSeconds(_sec);
		
		// Skips the despawn if the pool no longer counts this transform as spawned after the wait.
		if (PoolManager.Pools["Effects"].IsSpawned(this.thisTransform))
			PoolManager.Pools["Effects"].Despawn(this.thisTransform);
	}
}
