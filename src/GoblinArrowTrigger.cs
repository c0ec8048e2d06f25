/*
 * Trigger counterpart to GoblinArrowCollision. A layer 8 contact damages the player, with the same
 * 40 roll for a BlackHoleSpell curse. A layer 26 contact damages a CrossbowReceiveDamage if one is
 * present, and either hit despawns the projectile through its collision script.
 */
using UnityEngine;

public class GoblinArrowTrigger : MonoBehaviour 
{
	public GoblinArrowCollision goblinArrowScript;
	
	private Transform thisTransform;
	
	void Awake()
	{
		this.thisTransform = GetComponent<Transform>();
	}
	
	void OnTriggerEnter(Collider coli)
	{
		if (coli.gameObject.layer == 8)
		{
			Vector3 hitPoint = getHitPoint(coli);

			GameManager.playerScript.getHit(goblinArrowScript.getDamage(), hitPoint, goblinArrowScript.caster, this.thisTransform, goblinArrowScript.itemName, false);

			if (goblinArrowScript.itemName == ItemManager.ItemName.BlackHoleSpell && goblinArrowScript.rndChance(40))
				GameManager.playerScript.startCurse(false);

			goblinArrowScript.despawnNow(hitPoint);
		}
		else if (coli.gameObject.layer == 26)
		{
			// A layer 26 object without this component is ignored, and the projectile keeps
			// flying.
			CrossbowReceiveDamage receiver = coli.gameObject.transform.GetComponent<CrossbowReceiveDamage>();

			if (receiver != null)
			{
				Vector3 hitPoint = getHitPoint(coli);

				receiver.getHit(goblinArrowScript.getDamage(), hitPoint);
				goblinArrowScript.despawnNow(hitPoint);
			}
		}
	}

	private Vector3 getHitPoint(Collider coli)
	{
		// Uses the trail's position as the hit point when available. Otherwise it takes the point
		// on the other collider's bounds nearest to this object.
		if (goblinArrowScript != null && goblinArrowScript.goblinArrowTrail != null)
			return goblinArrowScript.goblinArrowTrail.position;

		// Fetches the Transform if Awake has not yet cached it.
		if (this.thisTransform == null)
			this.thisTransform = GetComponent<Transform>();

		return coli.ClosestPointOnBounds(this.thisTransform.position);
	}
}
