/*
 * Any collider entering this trigger makes it the last checkpoint and records its position and
 * rotation on the character.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class Checkpoint : MonoBehaviour {
	
	private Transform thisTransform;
	
	void Awake () {
		thisTransform = GetComponent<Transform>();
	}
		
	void OnTriggerEnter (Collider coli) {
		GameManager.lastCheckpoint = thisTransform;
		Character.GetInstance().addCheckpoint(thisTransform.position, thisTransform.rotation);
	}
}
