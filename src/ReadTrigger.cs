/*
 * When a collider enters the sphere, shows a Read button for translationId; for a linked quest it
 * also stores the quest and this trigger on the player as pending. On exit it clears them and
 * hides the button. The IsTriggered flag stops repeated enters from running this again.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class ReadTrigger : MonoBehaviour 
{
	public int translationId;
	
	public QuestManager linkedQuest;
	
	private Transform thisTransform;
	private float sphereRadius;
	
	private bool IsTriggered;
	
	private void Awake()
	{
		thisTransform = GetComponent<Transform>();
		sphereRadius = GetComponent<SphereCollider>().radius;
		
		// default layer
		gameObject.layer = 29;
	}
	
	private void OnTriggerEnter(Collider coli)
	{
		if (!IsTriggered)
		{
			IsTriggered = true;
			
			if (linkedQuest != null)
			{
				GameManager.playerScript.pendingQuest = linkedQuest;
				GameManager.playerScript.readTriggerScript = this;
			}
			
			GameManager.playerScript.showTalkButton(PlayerMain.TypeAction.Read, translationId);
		}
	}
	
	private void OnTriggerExit(Collider coli)
	{
		// An exit is ignored while the player is still within sphereRadius of this object, so only
		// really leaving the area resets the trigger.
		if (IsTriggered && !GameManager.playerInsideSphere(thisTransform.position, sphereRadius))
		{
			IsTriggered = false;
			
			if (linkedQuest != null)
			{
				GameManager.playerScript.pendingQuest = null;
				GameManager.playerScript.readTriggerScript = null;
			}
			
			GameManager.playerScript.hideTalkButton();
		}
	}
}
