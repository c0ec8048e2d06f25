/*
 * Spawns one pooled object from the named PoolManager pool when a collider enters this trigger
 * sphere, then turns the trigger off so it fires once. Awake first snaps the spawner or its child
 * spawn points onto ground colliders. spawnEnemy chooses a position, refuses to spawn near
 * obstacles and, for enemies, configures the clone's EnemyAI. despawnThis returns the clone to the
 * pool and can start Respawn, which waits a random, level-dependent delay and then calls
 * reactivateCollider, clearing wasSpawned so the next trigger entry spawns again.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (SphereCollider))]
public class SingleSpawner : MonoBehaviour
{
	public bool spawnOnEnter = true;
	public Transform spawnThis;
	public bool isEnemy;
	public int enemyId;
	public string spawnPool = "Enemies";
	public float respawnAfter = 0f;
	public EnemyAI.EnemyType[] respawnEnemies;
	public int  adjustToLevel;
	public bool dontAutoAdjust;
	public bool dontAttack = true;
	public QuestManager linkQuest;
	public NPCScript npcScript;
	public ItemManager.LootType lootType;
	
	private bool wasSpawned;
	private SphereCollider sphereCollider;
	private Transform clone;
	private Transform thisTransform;
	private bool firstTime = true;
	private Transform[] spawnPoints;
	private LayerMask obstaclesMask = (1 << 12) | (1 << 26);
	private LayerMask groundMask = (1 << 23) | (1 << 10);
	
	void Awake()
	{
		thisTransform = transform;
		sphereCollider = GetComponent<SphereCollider>();
		RaycastHit hit;
		if (thisTransform.GetChildCount() > 0) // spawns by children positions if exists
		{
			// GetComponentsInChildren also returns this transform, so the spawner's own position
			// is one of the candidate points.
			spawnPoints = transform.GetComponentsInChildren<Transform>();
			foreach (Transform tr in spawnPoints)
			{
				// Casts down first and falls back to casting up, so a point placed below the
				// ground is still moved onto it.
				if (Physics.Raycast(tr.position, Vector3.down, out hit, Mathf.Infinity, groundMask))
					tr.position = hit.point;
				else if (Physics.Raycast(tr.position, Vector3.up, out hit, Mathf.Infinity, groundMask))
					tr.position = hit.point;
			}
		}
		else
		{
			if (Physics.Raycast(thisTransform.position, Vector3.down, out hit, Mathf.Infinity, groundMask))
				thisTransform.position = hit.point;
			else if (Physics.Raycast(thisTransform.position, Vector3.up, out hit, Mathf.Infinity, groundMask))
				thisTransform.position = hit.point;
		}
	}
	
	void Start()
	{
		// With the trigger off, spawnEnemy only runs when another script calls it.
		if (!spawnOnEnter)
			sphereCollider.enabled = false;
	}
	
	public void despawnThis(float _respawn)
	{
		// The respawn coroutine starts before the despawn, so the wait covers any pass with a
		// positive delay, even if the clone is no longer spawned.
		if (_respawn > 0)
			StartCoroutine(Respawn(_respawn));
		if (PoolManager.Pools[spawnPool].IsSpawned(clone))
			PoolManager.Pools[spawnPool].Despawn(clone);
	}
	
	IEnumerator Respawn(float _sec)
	{
		// Example with _sec 60: below level 12 the wait is 60 to 90 seconds, and at level 25 it is
		// 20 to 62.
		float realRespawnAfterMin = _sec;
		float realRespawnAfterMax = _sec + 30f;
		int playerLevel = Character.GetInstance().level;
		if (playerLevel >= 12 && playerLevel <= 20)
		{
			realRespawnAfterMin = _sec - 10f;
			realRespawnAfterMax = _sec + 5f;
		}
		else if (playerLevel > 20 && playerLevel <= 30)
		{
			realRespawnAfterMin = _sec - 40f;
			realRespawnAfterMax = _sec + 2f;
		}
		else if (playerLevel > 30 && playerLevel <= Character.MAX_PLAYER_LEVEL)
		{
			realRespawnAfterMin = (_sec - 80f);
			realRespawnAfterMax = _sec;
		}
		// At level 35 with _sec 60 the minimum would be -20, so the range becomes 15 to 75
		// seconds.
		if (realRespawnAfterMin <= 0f)
		{
			realRespawnAfterMin = 15f;
			realRespawnAfterMax = _sec + 15f;
		}
		yield return new WaitForSeconds(Random.Range(realRespawnAfterMin, realRespawnAfterMax));
		// A game being saved skips the reactivation, leaving the trigger off.
		if (!GameManager.savingGame)
			reactivateCollider();
	}
	
	public void reactivateCollider()
	{
		if (sphereCollider != null)
		{
			wasSpawned = false;
			sphereCollider.enabled = true;
		}
	}
	
	public void setQuestLink(QuestManager _quest)
	{
		if (clone != null)
		{
			EnemyAI enAI = clone.GetComponent<EnemyAI>();
			if (enAI != null)
				enAI.linkedQuest = _quest;
		}
		linkQuest = _quest;
	}
	
	public void spawnEnemy()
	{
		if (!wasSpawned)
		{
			Vector3 pos = thisTransform.position;
			if (spawnPoints != null && spawnPoints.Length > 0)
			{
				int ind = Random.Range(0, spawnPoints.Length);
				pos = spawnPoints[ind].position;
			}
			// Any collider on layers 12 or 26 within 2 units cancels this attempt, and wasSpawned
			// stays false so a later call can retry.
			if (Physics.CheckSphere(pos, 2f, obstaclesMask))
				return;
			wasSpawned = true;
			if (respawnEnemies.Length > 0)
			{
				// The explicit prefab is used only for the first spawn. Later spawns pick a random
				// type from respawnEnemies.
				if (firstTime && spawnThis != null)
					clone = PoolManager.Pools[spawnPool].Spawn(spawnThis, pos, Quaternion.identity);
				else
				{
					int index = Random.Range(0, respawnEnemies.Length);
					clone = PoolManager.Pools[spawnPool].Spawn(GameManager.getSingleEnemy(respawnEnemies[index]), pos, Quaternion.identity);
				}
			}
			else
				clone = PoolManager.Pools[spawnPool].Spawn(spawnThis, pos, Quaternion.identity);
			if (clone != null)
				clone.parent = GameManager.playerScript.enemyParentTransform;
			firstTime = false;
			
			if (isEnemy)
			{
				EnemyAI enAI = clone.GetComponent<EnemyAI>();
				if (enAI != null)
				{
					enAI.clearDebuff();
					enAI.setEnemySpawnerScript(null);
					enAI.singleSpawner = this;
					enAI.respawnAfter = respawnAfter;
					if (adjustToLevel > 0)
					{
						int spawnLevel = adjustToLevel;
						if (!dontAutoAdjust && Character.GetInstance().level >= 16)
						{
							// This adds to a per-spawn copy, so each enemy spawned at player level
							// 16 or above is 6 to 11 levels higher and the stored level stays.
							spawnLevel += Random.Range(6, 12);
							// The field itself is changed, so later spawns from this spawner also
							// use Common loot.
							lootType = ItemManager.LootType.Common;
						}
						enAI.adjustParamsForLevel(spawnLevel);
					}
					enAI.randomizeAttackRate();
					if (enemyId > 0)
						enAI.enemyId = enemyId;
				}
				if (linkQuest != null)
					enAI.linkedQuest = linkQuest;
				if (dontAttack)
					enAI.enabled = false;
				enAI.setLootType(lootType);
				if (npcScript != null)
					enAI.npcScript = npcScript;
			}
			// Disabling the trigger together with wasSpawned keeps a second entry from spawning
			// until reactivateCollider runs.
			sphereCollider.enabled = false;
		}
	}
	
	void OnTriggerEnter(Collider coli)
	{
		spawnEnemy();
	}
}
