/*
 * Opens the graveyard door, through the TriggerQuestGraveyard on the object named "Graveyard
 * Trigger", whenever a collider enters.
 */
using UnityEngine;

public class TriggerOpenGraveyard: MonoBehaviour {
	TriggerQuestGraveyard triggerQuestGraveyardScript;
	
	void Awake() {
		triggerQuestGraveyardScript= GameObject.Find("Graveyard Trigger").GetComponent<TriggerQuestGraveyard>();
	}
	
	void OnTriggerEnter(Collider coli) {
		if (triggerQuestGraveyardScript != null) {
			triggerQuestGraveyardScript.OpenDoor();
		}
	}
}
