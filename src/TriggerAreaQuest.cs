/*
 * Marks the parent's quest as inside or outside its area when a collider enters or leaves this
 * trigger, but only while the character currently holds that quest.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class TriggerAreaQuest : MonoBehaviour {
	private Quest thisQuest;
	
	void Awake() {
		thisQuest = transform.parent.GetComponent<QuestManager>().currentQuest;
	}
	
	void OnTriggerEnter(Collider coli) {
		// A result of -1 is treated as the quest not being found.
		int _id = Character.GetInstance().findQuestId(thisQuest);
		if (_id != -1 && Character.GetInstance().currentQuests[_id] != null) {
			Character.GetInstance().currentQuests[_id].setInsideQuestArea(true);
		}
	}
	
	void OnTriggerExit(Collider coli) {
		int _id = Character.GetInstance().findQuestId(thisQuest);
		if (_id != -1 && Character.GetInstance().currentQuests[_id] != null) {
			Character.GetInstance().currentQuests[_id].setInsideQuestArea(false);
		}
	}
}
