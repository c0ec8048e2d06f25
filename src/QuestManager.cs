using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scene-side holder for a quest: its serialized data and the objects the quest toggles.
/// </summary>
public class QuestManager : MonoBehaviour 
{
	public Quest currentQuest;
	
	// quest objects to activate or deactivate
	public GameObject[] activators;
	
	// other objects to activate or deactivate
	public GameObject[] otherActivatorsAlwaysEnabled;
    public GameObject[] otherActivatorsAlwaysDisabled;

    // other objects to deactivate at start and activate till the quest happens
    public GameObject[] gameObjectInitDeactivated;
	public TrapInfo[] trapsInitDeactivated;
	
	private Transform questCollider;
	private SphereCollider sphereCollider;
	private float colliderRadius;
	private Vector3 questColliderOffsetPoint;
	
	private void Awake()
	{
		if (transform.GetChildCount() > 0)
		{
			// A child named "Collider" with a "Map destination offset" child is required whenever
			// any child exists, otherwise this throws.
			questCollider = transform.FindChild("Collider");
			
			sphereCollider = questCollider.GetComponent<SphereCollider>();
			if (sphereCollider != null)
			{
				colliderRadius = sphereCollider.radius;
				questColliderOffsetPoint = questCollider.FindChild("Map destination offset").GetComponent<Transform>().position;
			}
		}
	}

    public void activateAllQuestObjects()
    {
        foreach (GameObject deactive in gameObjectInitDeactivated)
        {
            if (!deactive.active)
                deactive.SetActiveRecursively(true);
        }

        foreach (GameObject activate in activators)
        {
            if (!activate.active)
                activate.SetActiveRecursively(true);
        }

        // switch off some gray orcs or enable some of them, info boards
        activateOtherActivatorsAlwaysEnabled();
    }
	
	// objects that need to be enabled all the time no matter if the quest is active or not (because of the graveyard spawns all the orcs at start of the level, inside some boxes dummy,...)
	public void activateOtherActivatorsAlwaysEnabled()
	{
        // objects that doesn't need activators eg. spawners, info boards
		foreach (GameObject alwaysActivate in otherActivatorsAlwaysEnabled)
		{
			if (alwaysActivate.active == false)
			{
				alwaysActivate.SetActiveRecursively(true);
			}
		}

        foreach (GameObject alwaysActivate in otherActivatorsAlwaysDisabled)
        {
            if (alwaysActivate.active == true)
            {
                alwaysActivate.SetActiveRecursively(false);
            }
        }

        // SPECIAL CASE: Graveyard quest level all objects are activated, but there's some exceptions so here's where we disable/enable them (anyway is only one level)
        if (currentQuest.questName == Quest.QuestName.Graveyard)
        {
            // to disable (means enable because of the graveyard they are inverted) at start
            foreach (GameObject objectInitDeactivated in gameObjectInitDeactivated)
            {
                if (!objectInitDeactivated.active)
                {
                    objectInitDeactivated.SetActiveRecursively(true);
                }
            }

            // traps
            foreach (TrapInfo trapInfo in trapsInitDeactivated)
            {
                if (trapInfo.gameObject.active)
                {
                    trapInfo.gameObject.SetActiveRecursively(false);
                }
            }
        }
	}
	
	// objects that need to be enabled while the quest is currently doing, eg extra traps and orcs spawners
	public void deactivateQuestObject(int _objectId, bool _enabled)
	{
		// Object ids from names start at 1, so they map to array index id-1; 0 and -1 are clamped
		// to index 0.
		int objectId = _objectId-1;
		if (objectId < 0)
			objectId = 0;
		
		// actual deactivated quest objects (mushrooms, ebony, traps, doors,...)
		if (activators.Length > 0 && activators[objectId].active == !_enabled)
		{
			activators[objectId].SetActiveRecursively(_enabled);
		}
		
		// inverted for graveyard level
		if (gameObjectInitDeactivated.Length > 0)
		{
            if (currentQuest.questName != Quest.QuestName.Graveyard)
				_enabled = !_enabled;
			
			if (gameObjectInitDeactivated[objectId].active == !_enabled)
			{
				gameObjectInitDeactivated[objectId].SetActiveRecursively(_enabled);
			}
		}

		// inverted
		if (trapsInitDeactivated.Length > 0)
		{
			foreach (TrapInfo trap in trapsInitDeactivated)
			{
				// Every trap is switched off regardless of _objectId.
				trap.setToActive(false);
				if (trap.gameObject.active)
				{
					trap.gameObject.SetActiveRecursively(false);
				}
			}
		}
	}
	
	// used only for the graveyard quest so all the pending objects for the current quest (from 1 to 4 mushrooms for example) that 
	// weren't collected yet are hidden this way only the current state of the quest are activated
	public void hidePendingObjects(List<int> _listId)
	{
		if (currentQuest.questName != Quest.QuestName.Graveyard)
			return;
		
		// Objective ids start at 1 while array slots start at 0; both arrays must hold at least
		// questObjectives entries.
		for (int i = 0; i < currentQuest.questObjectives; i++)
		{
			if (!_listId.Exists(ix => ix == i+1))
			{
				if ((gameObjectInitDeactivated[i] != null) && gameObjectInitDeactivated[i].active)
				{
					gameObjectInitDeactivated[i].SetActiveRecursively(false);
				}
						
				// Graveyard quest only
				if (trapsInitDeactivated[i] != null)
				{
					trapsInitDeactivated[i].setToActive(true);
					if (!trapsInitDeactivated[i].gameObject.active)
					{
						trapsInitDeactivated[i].gameObject.SetActiveRecursively(true);
					}
				}
			}
		}
	}
	
	public float getTargetAreaRadius()
	{
		return colliderRadius;
	}
	
	public Vector3 getTargetAreaOffset()
	{
		return questColliderOffsetPoint;
	}
	
	public Vector3 getTargetArea()
	{
		return questCollider.position;
	}
}
