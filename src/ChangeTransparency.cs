/*
 * Fades a set of materials to 20% opacity and hides the chosen mesh renderers while a layer 8
 * collider is inside this trigger, then restores both on exit. The materials come from every
 * hideObjects renderer, or from this object's own renderer when that array is empty.
 */
using UnityEngine;

public class ChangeTransparency : MonoBehaviour {

	public Transform[] hideObjects;
	public MeshRenderer[] disableRenderer;
	private Material[] myMaterials;
	private Color alphaColor = new Color(1, 1, 1, 0.2f);
	private Color normalColor = new Color(1, 1, 1, 1);
	
	void Awake () {
		// Prepare all materials
		int length = 0;
		if (hideObjects.Length > 0) {
			int l = 0;
			// Get total materials
			for (int i = 0; i < hideObjects.Length; i++) {
				length += hideObjects[i].renderer.materials.Length;
			}
			
			// The array is flattened: objects with 2 and 3 materials give 5 slots, filled in order
			// as l runs from 0 to 4.
			myMaterials = new Material[length];
			
			// Move all materials to our array of materials
			for (int j = 0; j < hideObjects.Length; j++) {
				length = hideObjects[j].renderer.materials.Length;
				for (int k = 0; k < length; k++) {
					myMaterials[l] = hideObjects[j].renderer.materials[k];
					l++;
				}
			}
		} else {
			length = renderer.materials.Length;
			myMaterials = new Material[length];
			for (int i = 0; i < length; i++) {
				myMaterials[i] = renderer.materials[i];
			}
		}
	}	
	
	void OnTriggerEnter (Collider coli) {
		if (coli.gameObject.layer == 8) {
			foreach (Material material in myMaterials) {
				// The whole color is replaced, not just its alpha, so any tint becomes white.
				material.color = alphaColor;
			}
			if (disableRenderer.Length > 0) {
				foreach (MeshRenderer rend in disableRenderer) {
					rend.enabled = false;
				}
			}
		}
	}
	
	void OnTriggerExit (Collider coli) {
		if (coli.gameObject.layer == 8) {
			foreach (Material material in myMaterials) {
				material.color = normalColor;
			}
			if (disableRenderer.Length > 0) {
				foreach (MeshRenderer rend in disableRenderer) {
					rend.enabled = true;
				}
			}
		}
	}
}
