/*
 * While enabled, sets the NPC to a chosen conversation and activates it; disabling deactivates it.
 */
using UnityEngine;

public class AdvanceNPCConversation : MonoBehaviour 
{

	public NPCScript npcScript;

	public int setConversation = 1;
	public bool dontSaveIfLoaded;

	private void OnEnable()
	{
		if(npcScript != null)
		{
			// Skips when saved info already exists for this NPC, keeping the loaded conversation.
			if(dontSaveIfLoaded && Character.GetInstance().hasNPCInfo(npcScript.getTransform().name))
				return;

			npcScript.getNPCConversation().currentConversation = setConversation;
			npcScript.activateConversation();
		}
	}

	private void OnDisable()
	{
		if(npcScript != null)
		{
			npcScript.deActivateConversation();
		}
	}
}
