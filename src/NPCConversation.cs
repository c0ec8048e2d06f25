/*
 * Holds an NPC's ordered Conversation array and the index of the current entry, and saves that
 * index through Character.addOrUpdateNPCInfo whenever it moves. The index can pass the last entry;
 * from then on getCurrentConversation returns null and moreConversations returns false. The saved
 * position comes from NPCActions.getDestPoint when that component exists, otherwise from the
 * transform.
 */
using UnityEngine;

public class NPCConversation : MonoBehaviour {

    public string transformName;

    public Conversation[] conversation;
	
	public int currentConversation = 0;
	
	private NPCScript npcScript;
	private NPCActions npcActions;

    private Transform thisTransform;
	
	void Awake () {
        thisTransform = GetComponent<Transform>();
        transformName = thisTransform.name;
		npcScript = GetComponent<NPCScript>();
		npcActions = GetComponent<NPCActions>();
	}
	
	public int getTotalConversations () {
		return conversation.Length;
	}
	
	public Conversation getCurrentConversation () {
		// For example, with three conversations an index of 3 returns null instead of reading past
		// the array.
		if (!moreConversations())
			return null;
		return conversation[currentConversation];
	}
	
	public bool moreConversations() {
		if (currentConversation >= conversation.Length) {
			return false;
		}
		return true;
	}
	
	public void setNextConversation () {
		// There is no upper bound here, so callers check moreConversations or
		// getCurrentConversation before reading.
		currentConversation++;
		saveNPCInfo();
	}
	
	public void setPreviousConversation() {
		// The index never goes below zero, and at zero nothing is saved.
		if (currentConversation > 0) {
			currentConversation--;
			saveNPCInfo();
		}
	}
	
	public void saveNPCInfo () {
        // The lazy lookups let a save work even if it is called before this component's Awake has
        // run.
        if (thisTransform == null) thisTransform = GetComponent<Transform>();
        if (transformName == null) transformName = thisTransform.name;
        if (npcScript == null) npcScript = GetComponent<NPCScript>();
		if (npcActions == null) npcActions = GetComponent<NPCActions>();
		
		if (npcActions != null) {
        	Character.GetInstance().addOrUpdateNPCInfo(transformName, currentConversation, npcScript.canTalk, npcActions.getDestPoint(), thisTransform.rotation);	
		}else {
        	Character.GetInstance().addOrUpdateNPCInfo(transformName, currentConversation, npcScript.canTalk, thisTransform.position, thisTransform.rotation);
		}
	}
    public Vector3 getNPCPos()
    {
        if (thisTransform == null) thisTransform = GetComponent<Transform>();

        // npcActions is not fetched lazily here, so before Awake this method returns the transform
        // position.
        if (npcActions != null)
            return npcActions.getDestPoint();
        else
            return thisTransform.position;
    }
    public Quaternion getNPCRot()
    {
        if (thisTransform == null) thisTransform = GetComponent<Transform>();
        return thisTransform.rotation;
    }
}
