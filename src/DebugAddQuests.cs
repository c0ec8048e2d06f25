/*
 * On its first frame, marks quests completed in hierarchy order under the "Quests" object until it
 * reaches advanceUntilQuest, which becomes the current quest. It can also set the player's level
 * and stats first, and then it disables itself.
 */
using UnityEngine;

public class DebugAddQuests : MonoBehaviour {
	
	public QuestManager advanceUntilQuest;
	public int setPlayerLevel;
	
	
	private void Update ()
	{
		if (this.setPlayerLevel > 0) {
			Character.GetInstance ().level = this.setPlayerLevel;
			Character.GetInstance ().strength = this.setPlayerLevel;
			// The halving is integer division before the cast, so level 7 gives dexterity and
			// resistance 3.
			Character.GetInstance ().dexterity = Mathf.RoundToInt ((float)(this.setPlayerLevel / 2));
			Character.GetInstance ().resistance = Mathf.RoundToInt ((float)(this.setPlayerLevel / 2));
		}
		GameObject questsObject = GameObject.Find ("Quests");
		foreach (QuestManager questManager in questsObject.GetComponentsInChildren<QuestManager> ()) {
			Character.GetInstance ().addQuestCompleted (questManager.currentQuest.questName, questManager.currentQuest.questSceneLevel);
			Debug.Log ("Added quest completed: " + questManager.currentQuest.questName);
			questManager.activateOtherActivatorsAlwaysEnabled ();
			// Quests are matched by object name, and the matching quest is also marked completed
			// before it becomes current.
			if (questManager.transform.name == this.advanceUntilQuest.transform.name) {
				questManager.activateAllQuestObjects ();
				Character.GetInstance ().currentQuests [0] = questManager.currentQuest;
				Character.GetInstance ().currentQuest = questManager.currentQuest;
				break;
			}
		}
		base.enabled = false;
	}
}
