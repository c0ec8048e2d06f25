/*
 * A one-shot spawn trigger. The first entry copies the prefab at this transform for ordinary and
 * dragon cases, or moves and activates the referenced object itself for the final boss. For the
 * dragon, later entries start the battle on the spawned DragonBossAI.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class InvokeCrusader : MonoBehaviour 
{
	public GameObject crusaderPrefab;

	private Transform thisTransform;
	private bool isTriggered;

	public bool isDragonBoss;
	public bool isFinalBoss;
	private DragonBossAI dragonScript;
	private GameObject dragonGO;

	public QuestManager linkToQuest;
	
	void Awake()
	{
		this.thisTransform= GetComponent<Transform>();
	}
	
	void OnTriggerEnter(Collider coli)
	{
		// Any collider entering counts, and nothing in this file resets isTriggered, so spawning
		// happens once per object.
		if ( ! isTriggered)
		{
			isTriggered= true;

			if(crusaderPrefab != null)
			{
				if (!isDragonBoss && !isFinalBoss)
				{
					Instantiate(crusaderPrefab, this.thisTransform.position, this.thisTransform.rotation);
				}
				else if(isDragonBoss)
				{
					dragonGO = Instantiate(crusaderPrefab, this.thisTransform.position, this.thisTransform.rotation) as GameObject;
					
					if (linkToQuest != null)
					{
						if (dragonScript == null)
							dragonScript = dragonGO.GetComponent<DragonBossAI>();

						dragonScript.linkedQuest = linkToQuest;
					}
				}
				else if (isFinalBoss)
				{
					// In this case crusaderPrefab is moved and activated in place rather than
					// copied.
					crusaderPrefab.transform.position = this.thisTransform.position;
					crusaderPrefab.transform.rotation = this.thisTransform.rotation;
					
					GameManager.playerScript.attachCameraScript.Shake();
					
					crusaderPrefab.SetActiveRecursively(true);
				}
			}
		}
		else
		{
			// The first entry only spawns the dragon. The battle starts on a later entry, once
			// dragonGO exists.
			if (isDragonBoss)
			{
				if (dragonGO != null)
				{
					if (dragonScript == null)
						dragonScript = dragonGO.GetComponent<DragonBossAI>();

					if (dragonScript != null)
					{
						dragonScript.startBattle();
					}
				}
			}
		}
	}
}
