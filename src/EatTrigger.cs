/*
 * Offers the player an eat action while inside this trap's sphere. On entry it publishes the trap
 * to the player and shows the eat button. On exit it clears the trap and hides the button only
 * when the player is actually outside the radius, so a leaving collider does not remove the button
 * early.
 */
using UnityEngine;

[RequireComponent(typeof(TrapInfo))]
[RequireComponent(typeof(SphereCollider))]
public class EatTrigger : MonoBehaviour {
	
	private TrapInfo eatParams;
	private Transform thisTransform;
	private float sphereRadius;
	private bool IsTriggered;
	
	
	private void Awake ()
	{
		this.eatParams = base.GetComponent<TrapInfo> ();
		this.thisTransform = base.GetComponent<Transform> ();
		this.sphereRadius = base.GetComponent<SphereCollider> ().radius;
		base.gameObject.layer = 29;
	}
	
	
	private void OnTriggerEnter (Collider coli)
	{
		// IsTriggered stops repeated entries from re-showing the button; nothing happens while the
		// trap is inactive.
		if (this.eatParams.info.isActive () && !this.IsTriggered) {
			this.IsTriggered = true;
			GameManager.playerScript.currentTrapScript = this.eatParams;
			GameManager.playerScript.currentTrap = this.eatParams.info;
			GameManager.playerScript.showTalkButton (PlayerMain.TypeAction.Eat, 0);
		}
	}
	
	
	private void OnTriggerExit (Collider coli)
	{
		// The radius test uses the collider's stored radius around this transform, which ignores
		// any scaling of the collider.
		if (this.eatParams.info.isActive () && this.IsTriggered && !GameManager.playerInsideSphere (this.thisTransform.position, this.sphereRadius)) {
			this.IsTriggered = false;
			GameManager.playerScript.currentTrapScript = null;
			GameManager.playerScript.currentTrap = null;
			GameManager.playerScript.hideTalkButton ();
		}
	}
}
