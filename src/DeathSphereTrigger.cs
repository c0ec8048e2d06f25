/*
 * Any collider entering this trigger deals 1000 damage to the player at the point on that collider
 * nearest the trigger's centre.
 */
using UnityEngine;

public class DeathSphereTrigger : MonoBehaviour {
	
	private Transform thisTransform;
	
	
	private void Awake ()
	{
		this.thisTransform = base.GetComponent<Transform> ();
	}
	
	
	private void OnTriggerEnter (Collider _coli)
	{
		GameManager.playerScript.getHit (1000f, _coli.ClosestPointOnBounds (this.thisTransform.position), null, this.thisTransform, ItemManager.ItemName.none, true);
	}
}
