/*
 * A trigger sphere that, when a collider enters, registers its NPC as the player's last NPC and
 * shows the talk button in Talk mode. This happens only if the NPC can talk, has a current
 * conversation, and either the player's level meets the quest requirement or the quest is a
 * tutorial. If no NPCScript is assigned, the parent's is used. The button is hidden on exit only
 * once the player is outside the sphere.
 */
using UnityEngine;

[RequireComponent (typeof (SphereCollider))]
public class NPCTriggerTalk : MonoBehaviour {

	private Transform thisTransform;
	private float sphereRadius;
	
	public NPCScript npcScript;
	
	void Awake () {
        thisTransform = GetComponent<Transform>();
        sphereRadius = GetComponent<SphereCollider>().radius;
        // This requires a parent when the field is empty; an unassigned field on a root object
        // would fail here.
        if (npcScript == null) npcScript = thisTransform.parent.GetComponent<NPCScript>();

        gameObject.layer = 29;
        
	}
	
	void OnTriggerEnter(Collider coli) {
		if (npcScript != null && npcScript.canTalk && npcScript.getNPCConversation() != null && npcScript.getNPCConversation().getCurrentConversation() != null) {
			// Tutorial quests bypass the level requirement, so they can be offered at any level.
			if (npcScript.getNPCConversation().getCurrentConversation().questId.playerLevelRequired <= Character.GetInstance().level || npcScript.getNPCConversation().getCurrentConversation().questId.questGroup == Quest.QuestGroup.Tutorial ) {
				GameManager.playerScript.setLastNPC(npcScript);
			    GameManager.playerScript.showTalkButton(PlayerMain.TypeAction.Talk);
			}
		}
	}
	
	void OnTriggerExit (Collider coli) {
		if (npcScript != null && npcScript.canTalk && !GameManager.playerInsideSphere(thisTransform.position, sphereRadius)) {
				GameManager.playerScript.hideTalkButton();
		}
	}
    /// <summary>
    /// Calling Awake here reapplies the lookups and the layer every time the object is enabled.
    /// </summary>
    void OnEnable () {
        Awake();
    }
	
}
