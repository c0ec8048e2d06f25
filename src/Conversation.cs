/*
 * Serializable setup for one conversation: the speaker order, the conversation ids, the linked
 * quest and what happens when it ends.
 */
using UnityEngine;

[System.Serializable]
public class Conversation
{
    public enum OrderTalking {NPC, Player}

    public Quest questId;
    public OrderTalking[] orderTalking;
    public int[] conversationId;
    public bool addObjectiveCompletedWhenFinished;
    public bool dontShowPromptQuest;
    public int showMessageWhenFinished = -1;
    public bool disableConversationWhenFinished;
    public NPCActions npcActionsScriptWhenFinished;

     public bool containsQuest()
     {
        // Returns true once questId's questSceneLevel reaches 3 and false below that; a null
        // questId throws here.
        if(questId.questSceneLevel < 3)
            return false;
        else
            return true;
     }
}
