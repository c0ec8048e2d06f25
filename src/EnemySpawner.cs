/*
 * Spawns pooled enemies at this object's child points while the player is inside its trigger.
 * Entering starts a repeating spawnEnemy tick. Each tick rolls a number of attempts, each with a
 * level-scaled chance; every success waits a few seconds in spawnDelay, then spawnEnemyNow places
 * and configures an enemy. totalEnemiesSpawned counts living enemies, rising per spawn and falling
 * through enemyWasDead. stopSpawning ends the tick and clears the danger-area state held in
 * Character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemySpawner : MonoBehaviour {
	
	public enum Proximity{NearToPlayer, FarToPlayer, RandomPlace};
	public Proximity proximity = Proximity.RandomPlace;
	
	public int maxSpawnAtSameTime = 2;
	public float delay = 2;
	public float repeatRate = 30;
	public float chanceToSpawn = 60;
	
	public EnemyAI.EnemyType enemyType;
	public EnemyAI.EnemyType[] randomEnemies;
	
	public ItemManager.LootType lootType;
	
	private LayerMask obstaclesMask = 67113216;
	private LayerMask groundMask = 8389632;
	
	public bool deactivateOnTriggerExit = true;
	
	public int maxEnemiesAlive;
	
	public bool continousSpawn;
	
	public bool rotateToPlayer = true;
	
	public int enemyLevel;
	
	public bool spawnFirstTime;
	
	public QuestManager linkQuest;
	
	private Transform[] spawnPositions;
	private bool spawnStarted;
	private int totalSpawnPoints;
	private Transform thisTransform;
	private int totalEnemiesSpawned;
	
	private float lastTimeTicked;
	private float repeatInterval;
	
	private SphereCollider sphereCollider;
	private float sphereRadius;
	
	private BoxCollider boxCollider;
	private Bounds cacheBounds;

	void Awake(){
		thisTransform = GetComponent<Transform>();
		
		spawnStarted = false;
		
		totalSpawnPoints = thisTransform.GetChildCount();
		
		spawnPositions = new Transform[totalSpawnPoints];
		
		Transform point;
		RaycastHit hit;
		// Each child is snapped to the ground below it, or failing that to the ground above it; a
		// child with neither keeps its position. Indices in spawnPositions match GetChild(i).
		for(int i=0; i<totalSpawnPoints; i++){
			point = thisTransform.GetChild(i);
			
			if(Physics.Raycast(point.position, Vector3.down, out hit, Mathf.Infinity, groundMask)){
				point.position = hit.point;}
			
			else if(Physics.Raycast(point.position, Vector3.up, out hit, Mathf.Infinity, groundMask)){
				point.position = hit.point;}			
			
			spawnPositions[i] = point;
		}
			
		totalEnemiesSpawned = 0;
		
		// A sphere collider takes priority; otherwise a BoxCollider is required. The box's world
		// bounds are captured once here, so imInsideTrigger tests against where the box was at
		// Awake.
		sphereCollider = GetComponent<SphereCollider>();
		if(sphereCollider ==null){
			sphereRadius = 0;
			
			boxCollider = GetComponent<BoxCollider>();
			cacheBounds = boxCollider.bounds;}
		else{
			sphereRadius = sphereCollider.radius;
			boxCollider = null;
		}
	}
	
	void OnTriggerEnter(Collider coli){
		if(!spawnStarted){
			GameManager.playerScript.showDangerPlace();
			
			// The interval shortens with player level. A repeatRate of 30 stays 30 below level 12,
			// becomes 25 for levels 12–20, 20 for 21–30 and 17 above 30. A result of 0 or less,
			// such as 10 at level 31 giving -3, becomes 6.
			float _repeat = repeatRate;
			int _level = Character.GetInstance().level;
			if(_level>=12 && _level<=20){
				_repeat -= 5;
			}
			else if(_level>20 && _level<=30){
				_repeat -= 10;
			}
			else if(_level>30 && _level<=Character.MAX_PLAYER_LEVEL){
				_repeat -= 13;
			}
			
			if(_repeat<=0) _repeat = 6f;
			
			repeatInterval = _repeat;
			
			InvokeRepeating("spawnEnemy", delay, _repeat);
			
			spawnStarted = true;
			
			Character.GetInstance().addDangerArea(thisTransform.position);
			
			Character.GetInstance().addEnemySpawner(this);
		}
	}
	
	public bool imInsideTrigger(){
		bool _in = true;
		if(sphereRadius!=0){
			_in = GameManager.playerInsideSphere(thisTransform.position, sphereRadius);
		}
		else{
			_in = cacheBounds.Contains(GameManager.playerTransform.position);
		}
		return _in;
	}
	
	void OnTriggerExit(Collider coli){
		// Any collider leaving is checked against the player's actual position, so spawning stops
		// only once the player is outside the sphere or the cached box.
		if(spawnStarted && deactivateOnTriggerExit){
			bool _in = true;
			if(sphereRadius!=0){
				_in = GameManager.playerInsideSphere(thisTransform.position, sphereRadius);
			}
			else{
				_in = cacheBounds.Contains(GameManager.playerTransform.position);
			}
			if(_in==false){
				stopSpawning();}
		}
	}
	
	void OnDisable(){
		stopSpawning();
	}
	
	private Transform getEnemyPrefab(){
		if(randomEnemies.Length>0){
			int _i = Random.Range(0, randomEnemies.Length);
			return GameManager.getSingleEnemy(randomEnemies[_i]);
		}
		return GameManager.getSingleEnemy(enemyType);
	}
	
	/// <summary>
	/// Swaps the wrapped comparer's arguments, so a SortedDictionary built with it iterates from
	/// the largest key down; FarToPlayer uses this.
	/// </summary>
	private class ReverseComparer<T> : IComparer<T> {
      private IComparer<T> mComparer;
      public ReverseComparer(IComparer<T> comparer) { mComparer = comparer; }
      public int Compare(T x, T y) { return mComparer.Compare(y, x); }
    }
	
	private SortedDictionary<float, int> tempTable;
	
	private int lastPlace = -1;
	
	private int whereToSpawn(){
		int place = -1;
		if(proximity==Proximity.NearToPlayer || proximity==Proximity.FarToPlayer){
			// The table is built once, with the comparer matching the proximity at the first call,
			// and is only cleared after that.
			if(tempTable!=null){
				tempTable.Clear();
			}
			else if(proximity==Proximity.NearToPlayer){
				tempTable = new SortedDictionary<float, int>();
			}
			else{ // Proximity.FarToPlayer
				tempTable = new SortedDictionary<float, int>(new ReverseComparer<float>(Comparer<float>.Default));
			}
			
			Vector3 target = GameManager.playerTransform.position;
			
			Vector3 directionToSpawnPoint;
			float sqrDistance;
			for(int i=0; i<totalSpawnPoints; i++){
				directionToSpawnPoint = spawnPositions[i].position - target;
				sqrDistance = directionToSpawnPoint.sqrMagnitude;
				// Points are keyed by squared distance to the player. Two points at exactly equal
				// distance share a key, and only the lower index is kept.
				if(!tempTable.ContainsKey(sqrDistance)){
					tempTable.Add(sqrDistance, i);
				}
			}
			
			foreach(KeyValuePair<float, int> iterator in tempTable){
				// The first point in distance order that has no obstacle within 2 units and is not
				// the previous spawn point wins. If no point qualifies, place stays -1.
				if(!Physics.CheckSphere(spawnPositions[iterator.Value].position, 2f, obstaclesMask) && lastPlace!=iterator.Value){
					place = iterator.Value;
					break;
				}
			}
		}
		else if(proximity==Proximity.RandomPlace){
			bool placeAccepted = false;
			
			place = Random.Range(0, totalSpawnPoints);			
			for(int i=0; i<totalSpawnPoints; i++){				
				if(Physics.CheckSphere(spawnPositions[place].position, 2f, obstaclesMask) && place==lastPlace){
					place = Random.Range(0, totalSpawnPoints);
				}
				else{
					placeAccepted = true; break;}
			}
			
			if(!placeAccepted) place = -1;
		}
		
		// lastPlace changes only on success, so after a failed search the previous point is still
		// excluded.
		if(place!=-1){
			lastPlace = place;}
		
		return place;
	}
	
	private int lastRnd = -1;
	
	private void spawnEnemy(){
		
		if(GameManager.playerScript.playerState==PlayerMain.state.death){
			stopSpawning();
			return;
		}
		
		if(GameManager.savingGame){
			return;}
		
		float difference = Time.time-lastTimeTicked;
		
		// Guards against a tick arriving sooner than the current invoke interval after the last
		// accepted tick, for example when spawning restarts.
		if(lastTimeTicked!=0 && difference < repeatInterval - Time.maximumDeltaTime){
			return;}
		
		lastTimeTicked = Time.time;
		
		if(GameManager.playerScript.playerBuff==PlayerMain.buff.vanish){
			return;}
		
		int totalSpawnAtSameTime = 1;
		if(maxSpawnAtSameTime>1)
			totalSpawnAtSameTime = Random.Range(1, maxSpawnAtSameTime+1);
		
		int _level = Character.GetInstance().level;
		
		for(int i=0; i<totalSpawnAtSameTime; i++){
			// _rnd runs from 0 to 99 and passes when it is at most _chance. A chanceToSpawn of 60
			// therefore succeeds on 61 of 100 rolls, or on 76 at level 15. spawnFirstTime forces
			// one attempt through regardless of the roll.
			int _rnd = Random.Range(0,100);
			float _chance = chanceToSpawn;
			
			if(_level>=12 && _level<=20){
				_chance += 15f;
			}
			else if(_level>20 && _level<=30){
				_chance += 25f;
			}
			else if(_level>30 && _level<=Character.MAX_PLAYER_LEVEL){
				_chance += 35f;
			}
			
			if(_rnd<=_chance || spawnFirstTime==true){
				spawnFirstTime = false;
				StartCoroutine("spawnDelay");
			}
		}
	}
	
	private IEnumerator spawnDelay(){
		// Range(0,9) gives 0–8, and a roll of 0 or 1 is replaced by 2–7, so the wait is 2–8
		// seconds. A repeat of the previous delay is bumped by one: for example, 5 after 5 becomes
		// 6, so the wait can reach 9.
		int newRnd = Random.Range(0,9);
		
		if(newRnd<=1)
			newRnd = Random.Range(2, 8);
		
		if(newRnd==lastRnd){
			newRnd++;
		}
		
		lastRnd = newRnd;
		yield return new WaitForSeconds(newRnd);
		spawnEnemyNow();
	}
	
	private void spawnEnemyNow(){
		// A maxEnemiesAlive of 0 means no cap. Once the cap is reached, this spawn is skipped, not
		// deferred.
		if(maxEnemiesAlive>0 && totalEnemiesSpawned>=maxEnemiesAlive)
			return;
		
		int whereSpawn = whereToSpawn();
		
		if(whereSpawn!=-1){
			
			Quaternion direction = new Quaternion();
			if(rotateToPlayer)
				direction = GameManager.playerTransform.rotation;
			else
				direction = Quaternion.identity;
			
			Transform obj = PoolManager.Pools["Enemies"].Spawn(getEnemyPrefab(), 
					spawnPositions[whereSpawn].position, direction);
			
			obj.parent = GameManager.playerScript.enemyParentTransform;
			
			EnemyAI ai = obj.GetComponent<EnemyAI>();
			
			if(ai!=null){
				ai.clearDebuff();
				ai.setEnemySpawnerScript(this);
				ai.singleSpawner = null;}
			
			// El level
			if(enemyLevel>0){
				
				// From player level 12 up, enemyLevel and lootType are overwritten on this spawner
				// itself, so the new values carry into later spawns. Level 15 rolls 14–25 and
				// level 25 rolls 22–35. Above 30 it rolls 32 to MAX_PLAYER_LEVEL+7, with 86 of 100
				// rolls giving Common loot and the rest Epic.
				if(Character.GetInstance().level>=12){
				
					int _rnd = Random.Range(0,100);
				
					if(Character.GetInstance().level<=20){
						enemyLevel = Random.Range(14, 26);
						
						if(_rnd<=75){
							lootType = ItemManager.LootType.Common;
						}
						else{
							lootType = ItemManager.LootType.Poor;
						}
						lootType = ItemManager.LootType.Common;
					}
					else if(Character.GetInstance().level<=30){
						enemyLevel = Random.Range(22, 36);
						
						if(_rnd<=90){
							lootType = ItemManager.LootType.Common;
						}
						else{
							lootType = ItemManager.LootType.Poor;
						}
						lootType = ItemManager.LootType.Common;
					}
					else{
						enemyLevel = Random.Range(32, Character.MAX_PLAYER_LEVEL+8);
						
						if(_rnd<=85){
							lootType = ItemManager.LootType.Common;
						}
						else{
							lootType = ItemManager.LootType.Epic;
						}
					}
				}
				
				ai.adjustParamsForLevel(enemyLevel);
			}
			
			if(linkQuest!=null){
				ai.linkedQuest = linkQuest;
			}
			
			ai.setLootType(lootType);
			
			ai.randomizeAttackRate();
			
			totalEnemiesSpawned = totalEnemiesSpawned + 1;
		}
	}
	
	public void enemyWasDead(){
		totalEnemiesSpawned = totalEnemiesSpawned - 1;
		// With continousSpawn, a death while the player is still inside replaces the enemy at
		// once, skipping the tick, the chance roll and the delay.
		if(continousSpawn && spawnStarted && imInsideTrigger()){
			spawnEnemyNow();
		}
	}
	
	public void stopSpawning(){
		Character.GetInstance().deleteEnemySpawner(this);
		
		CancelInvoke();
		
		// While the player is loading, only the repeating tick is cancelled; pending spawnDelay
		// coroutines, spawnStarted and the danger area stay as they are.
		if(GameManager.playerScript.playerState==PlayerMain.state.loading)
			return;
		
		StopAllCoroutines();
		spawnStarted = false;
		
		Character.GetInstance().delDangerArea(thisTransform.position);
		
		if(Character.GetInstance().totalActiveDangerAreas()==0){
			GameManager.playerScript.hideDangerPlace();
		}
	}
}
