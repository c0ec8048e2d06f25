/*
 * Drives a crusader's sword animations while something stays inside its trigger sphere. Entering
 * the sphere enables the component and leaving it disables it. While enabled, it keeps
 * cross-fading to the looping ready pose and every 1 or 2 seconds cross-fades to a random other
 * clip, playing a random swing sound half a second later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class Crusader : MonoBehaviour {
	
	public AudioClip[] SFXSwing;
	private Animation parentAnim;
	private float attackTime = 3f;
	private float timeElapsed;
	private int totalAnim;
	private Transform thisTransform;
	
	
	private void Awake ()
	{
		this.thisTransform = base.GetComponent<Transform> ();
		this.parentAnim = base.transform.parent.animation;
		this.totalAnim = this.parentAnim.GetClipCount ();
		// Every clip except SwordCombatReady goes to layer 2, so an attack clip plays over the
		// looping ready pose on the base layer.
		foreach (AnimationState animationState in this.parentAnim) {
			if (!animationState.name.Equals ("SwordCombatReady")) {
				this.parentAnim [animationState.name].layer = 2;
			}
		}
		this.parentAnim ["SwordCombatReady"].wrapMode = WrapMode.Loop;
	}
	
	
	private void Start ()
	{
		this.timeElapsed = Time.time;
		// The integer overload of Random.Range excludes the upper bound, so the wait is 1 or 2
		// seconds.
		this.attackTime = UnityEngine.Random.Range (1, 3);
		// The component stays idle until a collider enters the trigger.
		base.enabled = false;
	}
	
	
	private void OnTriggerEnter (Collider coli)
	{
		base.enabled = true;
	}
	
	
	private void OnTriggerExit (Collider coli)
	{
		base.enabled = false;
	}
	
	
	private void Update ()
	{
		this.parentAnim.CrossFade ("SwordCombatReady");
		if (Time.time - this.timeElapsed >= this.attackTime) {
			// The index runs from 1 to clip count minus 1, so the first state in enumeration order
			// is never chosen as an attack.
			int clipIndex = UnityEngine.Random.Range (1, this.totalAnim);
			int currentIndex = 0;
			foreach (AnimationState animationState in this.parentAnim) {
				if (currentIndex == clipIndex) {
					this.parentAnim.CrossFade (animationState.name);
					if (this.SFXSwing.Length > 0) {
						base.StartCoroutine (this.playSFXSwing (0.5f));
					}
					break;
				}
				currentIndex++;
			}
			this.attackTime = UnityEngine.Random.Range (1, 3);
			this.timeElapsed = Time.time;
		}
	}
	
	
	private IEnumerator playSFXSwing (float _delay)
	{
		yield return new WaitForSeconds (0.5f);
		int rndSFX = UnityEngine.Random.Range (0, this.SFXSwing.Length);
		AudioSource.PlayClipAtPoint (this.SFXSwing [rndSFX], this.thisTransform.position, GameManager.SFXVolume);
	}
}
