using UnityEngine;

//For Duel with Julien Events in the Rebirth Quest
public class JulienDopple : MonoBehaviour
{
		public GameObject npcNewJulien;
		public GameObject doppleganger;

	/// <summary>
	/// Swaps the NPC for the doppelganger at the same position and rotation, then spawns its enemy.
	/// npcNewJulien must be set whenever doppleganger is.
	/// </summary>
	private void OnEnable ()
	{
		if (doppleganger != null) {
				doppleganger.transform.position = npcNewJulien.transform.position; //set spawn position
				doppleganger.transform.rotation = npcNewJulien.transform.rotation; //set spawn rotation
				
				//set appropriate active status
				doppleganger.SetActiveRecursively(true);
				npcNewJulien.SetActiveRecursively(false);
				SingleSpawner spawnScript = doppleganger.GetComponent<SingleSpawner>(); //get single spawner
				if (spawnScript != null) {
						spawnScript.spawnEnemy(); //spawn in the enemy
				} //end script null check
		} //end dopple null check
		// Runs even when no doppelganger is set.
		GameManager.playerScript.changeToIdleOrCombatState();
	} //end enable script
} //end class
