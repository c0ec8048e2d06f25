using UnityEngine;

//Link Quest to Dynamic Enemies
public class LinkQuestToDynamicEnemies : MonoBehaviour
{
		public QuestManager questToLink;
		public EnemySpawner enemySpawner;
	public EnemySpawner[] multipleEnemySpawners;
		public SingleSpawner[] singleSpawner;

		/// <summary>
		/// Links on enable and unlinks on disable, so the spawners report to the quest only while
		/// this object is active. The arrays are read without null checks; an empty one skips its
		/// loop.
		/// </summary>
		private void OnEnable ()
		{
				//link up quest with components
				if (enemySpawner != null) {
					enemySpawner.linkQuest = questToLink;
				}
		
				if (multipleEnemySpawners.Length > 0) { //link them all
					foreach (EnemySpawner spawner in multipleEnemySpawners) {
						spawner.linkQuest = questToLink;
					} //end loop
				}

				if (singleSpawner.Length > 0) {
						foreach (SingleSpawner spawner in singleSpawner) {
								spawner.setQuestLink (questToLink); //set quest linke 
						} //end for loop
				} //end length
		} //end on enable event

	private void OnDisable ()
	{
			// Clears the links to null no matter what they point to by now.
			if (enemySpawner != null) {
				enemySpawner.linkQuest = null;
			} //end null
					
			if (singleSpawner.Length > 0) { 
					foreach (SingleSpawner guards in singleSpawner) {
							guards.setQuestLink (null); //unlink quest
					} //end for loop
			} //end single spawner
			
			if (multipleEnemySpawners.Length > 0) { //unlink them all
				foreach (EnemySpawner spawner in multipleEnemySpawners) {
					spawner.linkQuest = null;
				} //end loop
			}
	} //end on disable event
} //end sript
