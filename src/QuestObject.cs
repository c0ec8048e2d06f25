/*
 * When a collider first enters this trigger, it reports an objective to the linked manager's
 * current Quest, using an id taken from the object's name. It then plays an optional sound, spawns
 * experience, starts a conversation, and may deactivate itself or another object. OnEnable clears
 * the touched flag and reads the id again, so a reactivated object can fire once more.
 */
using UnityEngine;

public class QuestObject : MonoBehaviour
{
	public QuestManager quest;

	public bool destroyAfterTouch;
	public GameObject destroyThisAfterTouch;
	
	private bool triggerTouched;
	
	public AudioClip soundWhenTouch;
	
	public int addExperienceWhenTouched;
	
	public NPCScript conversationWhenTriggered;
	
	private int referenceId = -1;
	
	private void Awake()
	{
		setReferenceId();
	}
	
	/// <summary>
	/// The id is read only when the name splits into exactly three space-separated parts: "*
	/// QuestObject 3" gives 3. Otherwise it keeps its previous value, which starts at -1, and
	/// addObjectiveCompleted stores no id for -1. int.Parse throws if the third part is not a
	/// number.
	/// </summary>
	public void setReferenceId()
	{
		// get the referenceId from the name of the gameobject: * QuestObject <referenceId>
		string[] names = transform.name.Split(' ');
		if (names.Length == 3)
		{
			referenceId = int.Parse(names[2]);
		}
	}
	
	private void OnEnable()
	{
		triggerTouched = false;
		
		setReferenceId();
	}
	
	private void OnTriggerEnter(Collider coli)
	{
		if (!triggerTouched)
		{
			triggerTouched = true;
			
			if (quest != null)
				quest.currentQuest.addObjectiveCompleted(referenceId, !destroyAfterTouch);
			
			if (soundWhenTouch != null)
				AudioSource.PlayClipAtPoint(soundWhenTouch, GameManager.playerTransform.position, GameManager.calcVolume(0.4f));
			
			if (addExperienceWhenTouched > 0)
			{
				//parameters: _expQuantity
				Vector3 expSpawnPosition = new Vector3(transform.position.x, transform.position.y + 2.0f, transform.position.z);
				GameManager.playerScript.spawnExperience(addExperienceWhenTouched, expSpawnPosition);
			}
			
			if (conversationWhenTriggered != null)
			{
				GameManager.playerScript.setLastNPC(conversationWhenTriggered);
				GameManager.playerScript.startTalking();
			}
			
			if (destroyAfterTouch)
			{
				if (destroyThisAfterTouch == null)
				{
					this.gameObject.SetActiveRecursively(false);
				}
				else
				{
					destroyThisAfterTouch.SetActiveRecursively(false);
				}
			}
			
		}	// triggerTouched
	}
}
