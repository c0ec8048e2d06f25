/*
 * Handles an interaction zone. When a collider enters and the player is outside the Manhattan
 * radius, it registers itself with the player by action type, as the auto-talk conversation, the
 * open target with chest or loot, or the current trap, and shows the talk button. On exit it
 * clears the references set for Hang, Open and OpenTrap and hides the button. IsTriggered ensures
 * each entry is paired with at most one exit.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class GenericAction : MonoBehaviour 
{
	public PlayerMain.TypeAction typeAction;
	public int translationId;
	
	private Transform thisTransform;
	
	private float sphereRadius;
	
	private bool IsTriggered= false;
	
	private NPCConversation conversation;
	public ChestInfo chestInfo;
	public TouchLoot touchLoot;
	private TrapInfo trapInfo;
	
	void Awake()
	{
		thisTransform= GetComponent<Transform>();
		// The radius is cached from the collider in local units and is used for the Manhattan
		// check in OnTriggerEnter.
		sphereRadius= GetComponent<SphereCollider>().radius;
		
		// Only the component that matches the action type is fetched. The other references stay
		// null and are not read for that type.
		if (typeAction==PlayerMain.TypeAction.Hang)
			conversation= GetComponent<NPCConversation>();
		else if (typeAction==PlayerMain.TypeAction.Look || typeAction==PlayerMain.TypeAction.OpenTrap || typeAction==PlayerMain.TypeAction.ClearPest)
			trapInfo= GetComponent<TrapInfo>();
		
		// Forces the object onto layer 29 whatever the prefab's setting.
		gameObject.layer= 29;
	}
	
	void OnTriggerEnter(Collider coli)
	{
		// Any collider entering can pass this check, not only the player. Entries while the player
		// is within the Manhattan radius of the centre are ignored.
		if (!IsTriggered && !GameManager.playerInsideSphere(thisTransform.position, sphereRadius))
		{
			IsTriggered= true;
			if (typeAction==PlayerMain.TypeAction.Hang)
			{
				GameManager.playerScript.autoTalkConversation= conversation;
			}
			else if (typeAction == PlayerMain.TypeAction.Open)
			{
				GameManager.playerScript.genericActionScript= this;

				if (chestInfo != null)
					GameManager.playerScript.chestInfoScript= chestInfo;
				
				if (touchLoot != null)
					GameManager.playerScript.touchableLoot= touchLoot;
			}
			else if (typeAction==PlayerMain.TypeAction.Look || typeAction==PlayerMain.TypeAction.OpenTrap || typeAction == PlayerMain.TypeAction.ClearPest)
			{
				// For Look, OpenTrap and ClearPest, a TrapInfo must be on this object, otherwise
				// trapInfo.info throws.
				GameManager.playerScript.currentTrapScript= trapInfo;
				GameManager.playerScript.currentTrap= trapInfo.info;
			}

			GameManager.playerScript.showTalkButton(typeAction, translationId);
		}
	}
	
	void OnTriggerExit(Collider coli)
	{
		if (IsTriggered)
		{			
			IsTriggered= false;
			
			if (typeAction==PlayerMain.TypeAction.Hang)
			{
				GameManager.playerScript.autoTalkConversation= null;
			}
			else if (typeAction == PlayerMain.TypeAction.Open || typeAction == PlayerMain.TypeAction.OpenTrap)
			{
				// Only Open and OpenTrap clear references here. The trap references set on entry
				// are left on the player.
				GameManager.playerScript.genericActionScript= null;
				
				if(touchLoot!=null)
					GameManager.playerScript.touchableLoot= null;
				
				if(chestInfo!=null)
					GameManager.playerScript.chestInfoScript= null;
			}
			
			GameManager.playerScript.hideTalkButton();
		}
	}
}
