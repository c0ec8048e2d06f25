/*
 * Plays the parent's AudioSource only while a collider is inside this trigger sphere, and stops
 * and disables it on exit.
 */
using UnityEngine;

[RequireComponent (typeof(SphereCollider))]
public class OptimizeAudioSource : MonoBehaviour {
	
	private AudioSource thisAudioSource;
	
	void Awake () {
		thisAudioSource = transform.parent.GetComponent<AudioSource>();
	}
	
	void OnTriggerEnter (Collider coli) {
		thisAudioSource.enabled = true;
		thisAudioSource.Play();
	}
	void OnTriggerExit (Collider coli) {
		thisAudioSource.Stop();
		thisAudioSource.enabled = false;
	}
	
}
