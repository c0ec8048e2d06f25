/*
 * Flies a dragon toward endPoint, playing wing sounds every 1.5 s, and destroys it after
 * destroyAfter seconds. On arrival it raises endPoint by 40 and climbs straight up, then stops.
 */
using System;
using UnityEngine;

public class Dragon : MonoBehaviour {
	
	[HideInInspector]
	public Transform startPoint;
	[HideInInspector]
	public Transform endPoint;
	public AudioClip SFXWings;
	private Transform thisTransform;
	public Dragon.DragonActions dragonAction;
	public float speed = 6f;
	public ParticleSystem[] dragonFire;
	public float destroyAfter = 45f;
	private bool firstTime = true;
	
	
	public void emitFire ()
	{
		base.animation.CrossFade ("fly_breath");
		foreach (ParticleSystem fire in this.dragonFire) {
			fire.Play ();
		}
		base.animation.CrossFade ("fly");
	}
	
	
	public void startAction (Dragon.DragonActions _action, Transform _startPoint, Transform _endPoint)
	{
		this.dragonAction = _action;
		this.startPoint = _startPoint;
		this.endPoint = _endPoint;
		if (_action == Dragon.DragonActions.flyFromTo) {
			this.thisTransform.position = this.startPoint.position;
			this.thisTransform.LookAt (this.endPoint.position);
		}
		base.animation.CrossFade ("fly");
		// Repeats every 1.5 s until CancelInvoke is called, either in Update or when no clip is
		// set.
		base.InvokeRepeating ("playSFXWings", 0f, 1.5f);
		base.enabled = true;
		if (this.destroyAfter > 0f) {
			UnityEngine.Object.Destroy (this.thisTransform.gameObject, this.destroyAfter);
		}
	}
	
	
	public void playSFXWings ()
	{
		if (this.SFXWings == null) {
			base.CancelInvoke ();
			return;
		}
		AudioSource.PlayClipAtPoint (this.SFXWings, this.thisTransform.position, GameManager.SFXVolume);
	}
	
	
	private void Awake ()
	{
		this.thisTransform = base.GetComponent<Transform> ();
		// fly_breath on layer 1 plays over the base-layer fly clip.
		base.animation ["fly_breath"].layer = 1;
	}
	
	
	public float getDistance ()
	{
		// Returns the squared distance, so the arrival check of 2 means within about 1.41 units.
		return (this.endPoint.position - this.thisTransform.position).sqrMagnitude;
	}
	
	
	public float distanceToPlayer ()
	{
		return (GameManager.playerTransform.position - this.thisTransform.position).sqrMagnitude;
	}
	
	
	private void Update ()
	{
		// The first arrival raises endPoint 40 units and clears firstTime, so later frames
		// translate straight up; a second arrival cancels the sounds and disables the component.
		if (this.dragonAction == Dragon.DragonActions.none) {
			if (this.firstTime) {
				this.firstTime = false;
				this.endPoint.position = new Vector3 (this.endPoint.position.x, this.endPoint.position.y + 40f, this.endPoint.position.z);
				this.dragonAction = Dragon.DragonActions.flyFromTo;
			} else {
				base.CancelInvoke ();
				base.enabled = false;
			}
		}
		if (this.getDistance () <= 2f) {
			this.dragonAction = Dragon.DragonActions.none;
		} else if (this.firstTime) {
			this.thisTransform.LookAt (this.endPoint.position);
			this.thisTransform.Translate (Vector3.forward * this.speed * Time.deltaTime);
		} else {
			this.thisTransform.Translate (Vector3.up * this.speed * Time.deltaTime);
		}
	}
	
	
	public enum DragonActions
	{
		none,
		flyFromTo
	}
}
