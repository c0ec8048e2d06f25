/*
 * Fades the listed scene lights when a collider on layer 8 enters, then disables the player's
 * shadow projector.
 */
using UnityEngine;
using System.Collections;

public class TurnOffLights : MonoBehaviour {
	private float[] intensity;
	private int totalLights;
	public Light[] sceneLight;
	public Projector playerShadow;
	
	void Awake() {
		totalLights = sceneLight.Length;
		intensity = new float[totalLights];
		int i=0;
		foreach(Light _light in sceneLight) {
			intensity[i] = _light.intensity;
			i++;
		}
	}
	
	
	public void turnOff() {
		StartCoroutine("turnOffLights");
	}
	
	IEnumerator turnOffLights() {
		bool allLightsOff = false;
		while (!allLightsOff) {
			for(int i=0; i<totalLights; i++) {
				// Every light drops by 0.01 per frame, and the loop ends after the frame in which
				// any light would fall below zero; a light starting at 1.0 takes about 100 frames.
				float newIntensity = sceneLight[i].intensity - 0.01f;
				if (newIntensity < 0) {
					newIntensity = 0;
					allLightsOff = true;
				}
				sceneLight[i].intensity = newIntensity;
			}
			yield return null;
		}
		playerShadow.enabled = false;
	}
	
	void OnTriggerEnter(Collider coli) {
		if (coli.gameObject.layer == 8) {
			turnOff();
		}
	}
}
