/*
 * Gives a pooled object a TrailRenderer with a fixed time and width. The renderer is added on
 * Start or on spawn, and it is destroyed on despawn so that each reuse starts a fresh trail.
 */
using UnityEngine;

public class TrailFade : MonoBehaviour {
	
	private TrailRenderer thisTrail;
	public Material TrailMaterial;
	public float fadeInTime = 0.2f;
	public float stayTime = 2.0f;
	public float fadeOutTime = 0.7f;
	
	void OnDespawned() {
		if (thisTrail != null) {
			thisTrail.enabled = false;
			Destroy(thisTrail);
			thisTrail = null;
		}
	}
	
	private void createTrail() {
		if (thisTrail == null) {
			gameObject.AddComponent<TrailRenderer>();
			thisTrail = GetComponent<TrailRenderer>();
			thisTrail.material = TrailMaterial;
			thisTrail.time = 0.5f;
			thisTrail.startWidth = 0.2f;
			thisTrail.endWidth = 0.2f;
		}
	}
	
	public void enableRenderer(bool _enable) {
		if (thisTrail != null) {
			thisTrail.renderer.enabled = _enable;
		}
	}
	
	void OnSpawned() {
		createTrail();
		// After a despawn thisTrail is null, so the trail is rebuilt before it is enabled.
		thisTrail.enabled = true;
	}
	
	void Start() {
		createTrail();
	}
	
}
