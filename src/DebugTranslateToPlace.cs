/*
 * Moves the player to otherPoint when a collider on layer 8 enters, if otherPoint is set.
 */
using UnityEngine;

public class DebugTranslateToPlace : MonoBehaviour {
	
	public Transform otherPoint;
	
	
	private void OnTriggerEnter (Collider coli)
	{
		if (coli.gameObject.layer == 8 && this.otherPoint != null) {
			GameManager.playerTransform.position = this.otherPoint.position;
		}
	}
}
