/*
 * Calls safeZoneKill on any enemy entering this trigger that is not dead and has no quest. The six
 * boss and knight types listed are exempt.
 */
using UnityEngine;

public class SafeZone : MonoBehaviour 
{
	private void OnTriggerEnter(Collider coli)
	{
		EnemyTrigger enemy = coli.GetComponent<EnemyTrigger>();

        if (enemy != null
            && enemy.getState() != EnemyAI.EnemyState.dead
            && !enemy.hasQuest()
            && enemy.getEnemyType() != EnemyAI.EnemyType.DarkMageBoss
            && enemy.getEnemyType() != EnemyAI.EnemyType.DragonBoss
            && enemy.getEnemyType() != EnemyAI.EnemyType.FinalBoss
			&& enemy.getEnemyType() != EnemyAI.EnemyType.GoldenKnight
			&& enemy.getEnemyType() != EnemyAI.EnemyType.GoldenKnightSpirit
            && enemy.getEnemyType() != EnemyAI.EnemyType.KaAl)
		{
			enemy.safeZoneKill();
		}
	}
}
