using UnityEngine;

// this is used in level5 if the player picks the quest "a child's greed"
// it moves eryn to the teleport point and activates her
public class MoveAndActivateEryn : MonoBehaviour
{
    public GameObject npcEryn;
    public Transform teleportPoint;

    /// <summary>
    /// Runs every time this object is enabled, and does nothing unless both references are
    /// assigned.
    /// </summary>
    public void OnEnable()
    {
        if (npcEryn != null && teleportPoint != null)
        {
            npcEryn.SetActiveRecursively(true);

            NavMeshAgent agent = npcEryn.GetComponent<NavMeshAgent>();

            if (agent != null)
            {
                // disable agent before moving her position (it might be where she was before)
                agent.enabled = false;
            }

            if (teleportPoint != null)
            {
                teleportPoint.gameObject.active = true;

                // The position is set straight on the transform while the agent is off. The agent
                // is left disabled here.
                npcEryn.transform.position = teleportPoint.position;
            }
        }
    }
}
