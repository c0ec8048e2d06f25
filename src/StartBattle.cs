/*
 * Forwards trigger contacts to an EnemyAI: any entering collider starts its battle. Any exit ends
 * the battle unless ignoreDeactivateBattle is set or the enemy is dead. Without an assigned
 * enemyScript, Awake takes the EnemyAI from the parent.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class StartBattle : MonoBehaviour
{
	public EnemyAI enemyScript;
	private Transform parentTransform;
	public bool ignoreDeactivateBattle;
	
	private void Awake()
	{
		if(this.enemyScript == null)
		{
			this.parentTransform = this.transform.parent;
			this.enemyScript = this.parentTransform.GetComponent<EnemyAI>();
		}
	}
	
	void OnTriggerEnter(Collider coli)
	{
		if(this.enemyScript != null)
		{
			this.enemyScript.startBattle();
		}
	}
	
	void OnTriggerExit(Collider coli)
	{
		if(!this.ignoreDeactivateBattle && this.enemyScript != null && this.enemyScript.state != EnemyAI.EnemyState.dead)
		{
			this.enemyScript.deactivateBattle();
		}
	}
}
