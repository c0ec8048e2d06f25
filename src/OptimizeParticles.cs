/*
 * Emits particles only while the renderer is visible, driving a ParticleSystem if one exists and
 * the legacy ParticleEmitter otherwise. A ParticleSystem starts with emission off in Awake.
 * Clearing particlesEnabled makes visibility changes leave emission untouched.
 */
using UnityEngine;

public class OptimizeParticles : MonoBehaviour {
	private ParticleSystem pSystem;
	private ParticleEmitter pEmitter;
	
	public bool particlesEnabled = true;
	
	void Awake () {
		pSystem = GetComponent<ParticleSystem>();
		if (pSystem == null) {
			pEmitter = GetComponent<ParticleEmitter>();
		}else {
			pSystem.enableEmission = false;	
		}
	}
	
	void OnBecameVisible() {
		if (particlesEnabled) {
			if (pSystem == null) {
				pEmitter.enabled = true;	
			}else {
				pSystem.enableEmission = true;					
			}
		}
	}
	void OnBecameInvisible () {
		if (particlesEnabled) {
			if (pSystem == null) {
				pEmitter.enabled = false;	
			}else {
				pSystem.enableEmission = false;					
			}
		}
	}
	
}
