/*
 * Moves this object to thisLayer every time it becomes enabled.
 */
using UnityEngine;

public class ChangeLayerOnEnabled : MonoBehaviour {
	
	public int thisLayer = 9;
	
	void OnEnable () {
		gameObject.layer = thisLayer;
	}
}
