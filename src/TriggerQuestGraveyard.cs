/*
 * When a layer-8 collider enters while the trigger is not activated, closes the door and enables
 * an invisible wall. If the Graveyard quest is neither held nor completed, a second later it
 * starts the conversation, adds and activates the quest, and shows its title. On a loaded save
 * where that quest is held or done, Start closes the door at once. OpenDoor undoes the close and
 * re-arms the trigger.
 */
using UnityEngine;
using System.Collections;

public class TriggerQuestGraveyard : MonoBehaviour 
{
	public Animation closeDoorAnim;
	public AudioClip closeDoorSFX;
	
	public NPCConversation conversation;
	
	public QuestManager questManager;

	public BoxCollider invisibleWall;
	
	private bool activated;
	
	private void OnTriggerEnter(Collider coli)
	{
		if (coli.gameObject.layer == 8 && !activated)
		{
			// The door closes on every activation, but the quest conversation starts only while
			// the quest is neither held nor completed.
			CloseDoor();
			
			// start conversation
			if (!Character.GetInstance().iveQuestName(Quest.QuestName.Graveyard) &&
				!Character.GetInstance().hasCompletedQuest(Quest.QuestName.Graveyard))
				StartCoroutine("delayConversation");
		}
	}
	
	private void Start()
	{
		if (GameManager.loadSaveGame)
		{
			if (Character.GetInstance().iveQuestName(Quest.QuestName.Graveyard) ||
				Character.GetInstance().hasCompletedQuest(Quest.QuestName.Graveyard))
			{
				invisibleWall.enabled = true;
				closeDoorAnim.Play("close_south_A");
				activated = true;
			}
		}
	}
	
	private IEnumerator delayConversation()
	{
		yield return new WaitForSeconds(1.0f);
		
		// start conversation
		GameManager.playerScript.autoTalkConversation = conversation;
		GameManager.playerScript.startTalking();
		
		// quest state has changed so add it to the list
        Character.GetInstance().addQuest(questManager.currentQuest);
        questManager.currentQuest.setQuestActive(true);
		
		// The -1 maps QuestName onto the title index: Graveyard (4) reads title 3.
		GameManager.playerScript.showPanelTextNoBorder(52, Translations.GetInstance().getQuestTitle((int)questManager.currentQuest.questName-1));
		
		// OpenDoor turns the animation back on before playing the open clip.
		closeDoorAnim.enabled = false;
	}
	
	public void OpenDoor()
	{
		// Does nothing when the wall is already off, so an open door stays as it is.
		if (invisibleWall.enabled)
		{
			closeDoorAnim.enabled = true;
			invisibleWall.enabled = false;
			closeDoorAnim.Play("open_south_A");
			// Clearing activated lets the next layer-8 entry close the door again.
			activated = false;
		}
	}
	
	public void CloseDoor()
	{
		invisibleWall.enabled = true;
		
		closeDoorAnim.CrossFade("close_south_A");

        // The sound plays at the world origin, not at the door.
        AudioSource.PlayClipAtPoint(closeDoorSFX, Vector3.zero, GameManager.calcVolume(0.5f));

		activated = true;
	}
}
