/*
 * Offers the pray action when something enters this sphere trigger while its TrapInfo is active:
 * it stores the trap on the player and shows the talk button. Exit clears them only when
 * GameManager.playerInsideSphere says the player is outside the radius. IsTriggered keeps repeated
 * enters or exits from acting twice.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
[RequireComponent(typeof(TrapInfo))]
public class PrayTrigger : MonoBehaviour
{
	private TrapInfo			prayParams;
	private Transform			thisTransform;
	private float				sphereRadius;
	private bool				IsTriggered				= false;
	
	void Awake()
	{	
		prayParams 										= GetComponent<TrapInfo>();
		thisTransform 									= GetComponent<Transform>();
		sphereRadius									= GetComponent<SphereCollider>().radius;
		
		gameObject.layer								= 29; //triggers
	}

	void OnTriggerEnter(Collider coli)
	{
		if(prayParams.info.isActive() && !IsTriggered)
		{	
			IsTriggered 								= true;
			GameManager.playerScript.currentTrapScript 	= prayParams;
			GameManager.playerScript.currentTrap 		= prayParams.info;
			GameManager.playerScript.showTalkButton(PlayerMain.TypeAction.Pray, 0);
		}
	}
	
	void OnTriggerExit(Collider coli)
	{
		if(prayParams.info.isActive() && IsTriggered && !GameManager.playerInsideSphere(thisTransform.position, sphereRadius))
		{
			IsTriggered 								= false;
			GameManager.playerScript.currentTrapScript 	= null;
			GameManager.playerScript.currentTrap		= null;
			GameManager.playerScript.hideTalkButton();
		}
	}
}
