using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent (typeof (CapsuleCollider))]
[RequireComponent (typeof (Rigidbody))]
[RequireComponent (typeof (NavMeshAgent))]

public class EnemyAI : MonoBehaviour {
	
	// ************************************ SHADOW **************************************	
	public float shadowSize = 0.75f; // WARNING, if shadowsize = 0, the component wont be added!
	public Transform pelvis;
	public Transform pelvisDifferentShadow;
	public bool resetShadowToZero = false;	
	
	// ************************************ SFX measurements **************************************	
	public float swingSFXDelay = 0.5f;
	public float hitSFXDelay = 0.35f;
	
	// ******** debuff
	public enum DeBuff {none, poison, ice, fire, protect, curse, vampiric, undead, heavyweapon}
	
	public bool immuneToPoison = false;
	public bool immuneToIce = false;
	public bool immuneToFire = false;
	public bool immuneToCurse = false;
	protected List<DeBuff> debuff = new List<DeBuff>();

	
	// ******** altitude
	protected enum Altitude {ground, air}
	protected Altitude enemyAltitude = Altitude.ground;
	
	// ******** type
	public enum EnemyType {none, Guard, Goblin, Undead, Gnoll, EntTree, Kobold, Ghoul, Lizard, GoldenKnight, GoblinArcher, SkeletonWarrior, SkeletonMage, 
						   Spider, GoblinSpear, DarkMageBoss, Golem, DragonBoss, Horror, GoldenKnightSpirit, KaAl, FinalBoss, UndeadKnight}
	public EnemyType enemyType = EnemyType.Guard;
	
	// ******** weapon
	public MeleeWeaponTrail weaponTrail; // if empty, it will be ignored

	// ******** archer
	public float archerDelay = 0.6f; // wait subbase firing

	// ******** enemy class
	public enum EnemyClass {melee, archer, mage}
	public EnemyClass enemyClass = EnemyClass.melee;
	
	// ******** archer type
	public enum ArcherArrowType {normal, fire, ice, lightning, magic, poison}
	public ArcherArrowType archerArrowType = ArcherArrowType.normal;
	
	// ******** archer arrow transform spawn point
	protected Transform arrowTransform;
	
	// ******** enemy level
	public int enemyLevel = 2;
	
	// ******** animations
	protected Animation animationComponent;
	
	// ******** ChanceToAplly debuff
	public int chanceToPoison = 0;
	public int chanceToCurse = 0;
	public int chanceToIce = 0;
	
	// ******** mageTeleport Points
	protected Transform[] mageTeleportPoint;
	
	// ******** mageBoss avatar face combat	
	public Texture2D avatarFace;
	
	// ******** Change texture variants
	public SkinnedMeshRenderer textureVariantSkinnedMesh;
	public Texture2D[] textureVariant;
	
	// ******** Original params, used when level is changed with specific enemy scripts
	public float origMaxHealth = 100;
	public float origDamage = 10;
	public int origChanceToPoison = 0;
	public int origChanceToCurse = 0;
	public int origChanceToIce = 0;
	
	// ******** Random Speed
	public float[] rndSpeed;
	
	// ******** Speed
	private bool imOnSlowDownDebuff = false;
	
	// ******** Params
	// private, cannot be modified in front of others
	private float originalSpeed = 6.0f;
	
	public float speed = 6.0f;
	public float walkSpeed = 3.0f;
	
	// distance at which the enemy stops chasing and attacks
	public float stopDistance = 8.0f;
	
	public float homeStopDistance = 10.0f;

	// health
	public float maxHealth = 100.0f;
	public float health = 100.0f;
	
	public float damage = 10.0f;
	public float canReceiveDamageAfter = .75f; // if in this timerange hits 2 times or more, he will receive damage just 1 time
	public float timeAfterReturnHome = 3;
	
	public float attackRate = 3.0f;
	
	// experience given to the player on death
	public int dropExperience = 100;
	
	// this deactivate an enemy battle after xxx distance from this enemy
	public float deactivateAfterDistance = 0;
	
	// blood color
	public Blood enemyBlood; 
	public enum Blood {none, red, green}
	
	public bool canBeAssassinated = true;
	
	// weapon
	public EnemyWeapon weaponRaycast;
	public EnemyWeapon[] multiWeaponRaycast;
	
	// return to spawn point
	public bool returnToHome = false;	
	
	protected bool wasSpawned = false;
	
	protected bool firstSpawn = false;
	
	protected EnemySpawner enemySpawner;	
	
	// ID usado para determinar si el enemigo morirá para siempre (golden knights);
	[HideInInspector] 
	public int enemyId;
	
	[HideInInspector] 
	public SingleSpawner singleSpawner; // if not assigned, then the enemy is static in all scenes (not spawned), golden knights
	
	[HideInInspector] 
	public float respawnAfter;
	
	[HideInInspector] 
	public bool battleStarted = false;
	
	
	protected float originalAttackRate = 0;
	
	// time of last attack
	protected float lastTimeAttack = 0;
	
	// ************************* skinnedmesh ***********
	public SkinnedMeshRenderer[] meshesToEnableOnSpawned; // enables the mesh on spawned	
	public MeshRenderer[] meshRendererToEnableOnSpawned;
	
	// ************************* animations ************
	public AnimationClip[] spawnAnimation;
	protected int totalSpawnAnimations = 0;
	
	public AnimationClip guardAnimation;
	public AnimationClip walkAnimation;
	public AnimationClip runAnimation;
	public AnimationClip combatAnimation;
		
	public AnimationClip[] attackAnimation;
	public float[] attackTimeIni;
	public float[] attackTimeEnd;
	protected int rndAttack = 0;
	protected int totalAttackAnimations = 0;
	
	public AnimationClip[] getHitAnimation;
	protected int totalGetHitAnimations = 0;
	
	public AnimationClip[] deathAnimation;
	protected int totalDeathAnimations = 0;
	
	// ************************* SFX *******************
	public AudioClip[] swingWeaponSFX;
	protected int totalSwingWeaponSFX = 0;
	public AudioClip[] getHitSFX;
	protected int totalGetHitSFX = 0;
	public AudioClip[] deathSFX;
	protected int totalDeathSFX = 0;
	
	// ************************* components ************
	public SkinnedMeshRenderer skinnedMeshRenderer; // holds the skinned mesh renderer
	// transform
	protected Transform thisTransform;
	protected NavMeshAgent AIAgent;
	protected Transform target;
	protected Vector3 startingPoint; // used to know where the enemy is when dead
	protected float enemyWaitTime = 0;
	
	// needed to deactivate chasing when player cant touch it
	protected CapsuleCollider capsuleCollider;
		
	protected Transform enemyTrigger;
	
	protected EnemyTrigger enemyTriggerScript;
	
	// if this is the main focus, then show the enemy healthbar
	protected bool imBeingFocus = false;
	
	protected Spell alternativeTarget;
	
	protected FS_ShadowSimple shadow;
	
	protected bool blockingView = false;
	
	// NPC script
	public NPCScript npcScript;
	
	public enum ArmourType {none, metal}
	public ArmourType armourType;
	
	// player main camera to calc frustrum
	protected Camera mainCamera;
	protected bool isOnFrustrum = false;
	
	public QuestManager linkedQuest;
	
	public ItemManager.LootType lootType = ItemManager.LootType.Poor;
	
	// ************************ COMBAT ***********
	// state
	public enum EnemyState {inactive, guard, beingAssessinated, inCombat, returningHome, attacking, dead, talker}
	protected bool combatMode = false;
	public EnemyState state = EnemyState.guard;
	
	// ********* LOOT
	public int maxItemsToDrop = 3;
	public int weaponsDropRate = 75;
	public int minRndGold = 5;
	public int maxRndGold = 30;
	public float percentGoldToSteal = .15f;
	public List<Item> playerLootItems = new List<Item>();  // if this has a value, then instantiate it on the spot.
	
	// custom effects
	protected Transform poisonEffect;
	protected Transform iceEffect;
	protected Transform cursedEffect;
	
	// *********************** MAGE TELEPORT
	private int lastTextureVariant = -1;
	protected int lastMageTeleportPoint = -1;
	private LayerMask affectedLayers = 1<<8 | 1<<10 | 1<<12 | 1<<14 | 1<<24 | 1<<26 | 1<<27;	
	protected Transform mageTeleportTransform;
	
	// *********************** Weapons **************
	private float lastTimeReceivedDamage = 0;
	private Transform lastTransformHitMe;
	ItemManager.ItemName lastNameOfWeaponDamage = ItemManager.ItemName.none;
	
	// ****************************** ASSASSINATION *******************************
	Vector3 lastPosAfterAssassination;
	
	public void setLootType(ItemManager.LootType _newLoot){
		lootType = _newLoot;
	}
	
	private RaycastHit raycastHitObstacle;
	
	LayerMask enemyCanAttackLayer = 1<<26;
	LayerMask enemyAndWallMask = 1<<10 | 1<<12;
	protected LayerMask playerMask = 1<<8;
	LayerMask groundMask = 1<<23;
		
	protected bool IsVisibleFromMainCamera () {
		
		if(mainCamera == null){
			mainCamera = GameManager.playerScript.mainCamera.camera;
		}
		
     	var frustumPlanes = GeometryUtility.CalculateFrustumPlanes(mainCamera);
     	return GeometryUtility.TestPlanesAABB(frustumPlanes, skinnedMeshRenderer.bounds);
 	}
	
	/// <summary>
	/// Each debuff kind can be active only once. Re-applying one that is already running neither
	/// refreshes nor extends its duration.
	/// </summary>
	public void addDebuff(DeBuff _debuff, float _duration){		
		
		if(!debuff.Contains(_debuff)){
			debuff.Add(_debuff);
			switch(_debuff){
				case DeBuff.poison:
					poisonEffect = PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("poisonFumeBase"), thisTransform.position, thisTransform.rotation);
					poisonEffect.parent = thisTransform;
					poisonEffect.localPosition = Vector3.zero;
					
           			// Poison ticks every second starting immediately. deactivatePoison cancels the
           			// ticks.
           			InvokeRepeating("poisonDamage", 0.0f, 1.0f);
           			
					startSlowDown();
					
					
					StartCoroutine(deactivatePoison(_duration));
				break;
				
				
				
				case DeBuff.ice:
					iceEffect = PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("iceBlockBase"), thisTransform.position, thisTransform.rotation);
					// Freezing disables Update. Ice is lifted by the coroutine, which is why it is
					// started on this component and not from Update.
					this.enabled = false;
					
					AIAgent.Stop();
					animation.Stop();
           			
					StartCoroutine(deactivateIceDebuff(_duration));
				break;
				
				
				
				case DeBuff.curse:
					cursedEffect = PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("NightmareVomit"), thisTransform.position, thisTransform.rotation);
					cursedEffect.parent = thisTransform;
					cursedEffect.localPosition = new Vector3(0, 1, 0);
					
					startSlowDown();
					
					StartCoroutine(deactivateCurse(_duration));
				break;
			}
		}
	}
	
	System.Collections.IEnumerator deactivateCurse(float _sec){
		
		// A duration of 0 or less removes the effect in the same frame. clearDebuff relies on
		// this.
		if(_sec > 0){
			yield return new WaitForSeconds(_sec);
		}
		
		if (PoolManager.Pools["Effects"].IsSpawned(cursedEffect)){
			PoolManager.Pools["Effects"].Despawn(cursedEffect);
		}		
		
		// The effect is moved back under the pool transform so it does not stay parented to this
		// enemy when the enemy is despawned or hidden.
		if(cursedEffect != null){
			cursedEffect.parent = GameManager.playerScript.getPoolManagerTransform();
			cursedEffect.localPosition = Vector3.zero;
			cursedEffect = null;
		}
		debuff.Remove(DeBuff.curse);		
		stopSlowDown();
	}
	
	/// <summary>
	/// Tick damage is read from the player's current main weapon on every tick, not from the weapon
	/// that applied the poison.
	/// </summary>
	protected void poisonDamage (){		
		health -= Character.GetInstance().mainWeapon.debuffDamage;		
		// on DEATH
		if(health <= 0){
			die();
		}else{
			if(imBeingFocus){
				GameManager.playerScript.updateEnemyProgressBar(maxHealth, health);
			}
		}
	}
	
	System.Collections.IEnumerator deactivatePoison(float _sec){
		if(_sec > 0){
			yield return new WaitForSeconds(_sec);
		}
		
		CancelInvoke("poisonDamage");
		
		stopSlowDown();
		
		if (PoolManager.Pools["Effects"].IsSpawned(poisonEffect)){
			PoolManager.Pools["Effects"].Despawn(poisonEffect);
		}		
		
		if(poisonEffect != null){
			poisonEffect.parent = GameManager.playerScript.getPoolManagerTransform();
			poisonEffect.localPosition = Vector3.zero;
			poisonEffect = null;
		}
		debuff.Remove(DeBuff.poison);
	}
	
	System.Collections.IEnumerator deactivateIceDebuff(float _sec){
		
		if(_sec > 0){
			yield return new WaitForSeconds(_sec);
		}
		
		// Re-enables Update before the ice list entry is removed. Update checks hasDeBuff(ice)
		// first, and this coroutine finishes in the same frame, so nothing runs in between.
		this.enabled = true;
		animation.Play();
		
		if (PoolManager.Pools["Effects"].IsSpawned(iceEffect)){
			
			// new functionality, start Break Explosion
			IceEffect iceScript = iceEffect.GetComponent<IceEffect>();
			
			if(iceScript != null){
				iceScript.processDisappear();
			}else{
				PoolManager.Pools["Effects"].Despawn(iceEffect);
			}
			
			
		}

		debuff.Remove(DeBuff.ice);	
		animation.Play();
		
	}
	
	public bool hasDeBuff(DeBuff _debuff){
		return debuff.Contains(_debuff);
	}

	/// <summary>
	/// attackRate is the number of seconds between attacks, so adding makes attacks slower. minus
	/// runs from 0 to 50. About 31% of rolls (0..30 of 0..99) subtract minus/200 and the rest add
	/// minus/100. Example: minus 40 gives either 3.0 - 0.2 = 2.8 or 3.0 + 0.4 = 3.4.
	/// </summary>
	public void randomizeAttackRate(){
		// The unmodified rate is kept so die and safeZoneKill can restore it. A value above 0
		// marks that randomization happened.
		originalAttackRate = attackRate;
		// Random.Range with ints excludes the upper bound, so 0..50 inclusive. A result of 0
		// leaves the rate unchanged.
		int minus = Random.Range(0, 51);
		if(minus > 0){
			int plusOrMinus = Random.Range(0,100);
			float rate = (float)minus;			
			if(plusOrMinus <= 30){
				rate /= 200f;
				attackRate -= rate;
			}else{
				rate /= 100f;
				attackRate += rate;
			}
		}
	}
	
	/// <summary>
	/// Every active timed debuff is ended at once, so its visual effect and slowdown are undone.
	/// The list is then emptied anyway.
	/// </summary>
	public void clearDebuff(){		
		
		if(debuff.Count > 0){
			if(hasDeBuff(DeBuff.ice)){
				// StopCoroutine with a string only stops coroutines started by name. These were
				// started with an IEnumerator, so the earlier timer keeps running and later runs
				// its removal a second time.
				StopCoroutine("deactivateIceDebuff");
				StartCoroutine(deactivateIceDebuff(0));
			}
			
			if(hasDeBuff(DeBuff.poison)){
				StopCoroutine("deactivatePoison");
				StartCoroutine(deactivatePoison(0));
			} 
			
			if(hasDeBuff(DeBuff.curse)){
				StopCoroutine("deactivateCurse");
				StartCoroutine(deactivateCurse(0));
			}
			
			debuff.Clear();
		}
	}
	
// default system! enemies level
	public void adjustParamsForLevel(int _newlevel){
		
		// Returning early when the level is unchanged keeps health from being refilled by a
		// repeated call.
		if(enemyLevel == _newlevel){
			return;
		}

		bool increase = true;
		
		// if new level is above our current level, its positive, and if is below its negative
		if(_newlevel > enemyLevel){
			increase = true;
		}else{
			increase = false;
		}
		
		// total difference
		int totalDifference = _newlevel - enemyLevel;
		if(totalDifference < 0){
			totalDifference *= (-1);
		}
		
		if(increase){
			// fortify self!
			maxHealth = (totalDifference * 5) + origMaxHealth;
			health = maxHealth;
			damage = (totalDifference * 1.5f) + origDamage;
			
			if(chanceToCurse > 0){
				chanceToCurse = totalDifference + origChanceToCurse;
			}	
			if(chanceToPoison > 0){
				chanceToPoison = totalDifference + origChanceToPoison;
			}		
			if(chanceToIce > 0){
				chanceToIce = totalDifference + origChanceToIce;
			}
			
		}else{
				
			// get weaker
			maxHealth = (totalDifference * 5f) - origMaxHealth;
			health = maxHealth;
			damage = (totalDifference * 1.5f) - origDamage;
			
			if(chanceToCurse > 0){
				chanceToCurse = totalDifference - origChanceToCurse;
				if(chanceToCurse < 0){			
					chanceToCurse *= (-1);			
				}
			}	
			if(chanceToPoison > 0){
				chanceToPoison = totalDifference - origChanceToPoison;
				if(chanceToPoison < 0){
					chanceToPoison *= (-1);					
				}
			}		
			if(chanceToIce > 0){
				chanceToIce = totalDifference - origChanceToIce;
				if(chanceToIce < 0){				
					chanceToIce *= (-1);					
				}
			}
			
			// hey, NO NEGATIVES!!	
			if(maxHealth < 0){
				maxHealth *= (-1);
			}		
			if(health < 0){
				health *= (-1);
			}		
			if(damage < 0){
				damage *= (-1);
			}
		}
		
		// enemyLevel is updated last because every difference above is measured against the old
		// level.
		enemyLevel = _newlevel;
	}

	void OnDespawned(){
		// ON DESPAWNED IS CALLED WHEN RETURNING FROM AN ASYNC POOL CALL, PERFECT TO DEACTIVATE OR CLEAR SOMETHING
		clearDebuff();
	}

	/// <summary>
	/// A pooled enemy is reset in full here: debuffs, collider, loot, state, health and texture. It
	/// then enters battle immediately.
	/// </summary>
	void OnSpawned(){
		
		if(AIAgent == null){
			AIAgent = GetComponent<NavMeshAgent>();
		}
		
		if(GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld){
			AIAgent.baseOffset = -.3f;
		}else{
			AIAgent.baseOffset = 0f;
		}
		
		clearDebuff();
		
		deactivateWeaponTrail();
		
		// reactivar
		if(!capsuleCollider.enabled && enemyType != EnemyType.GoldenKnightSpirit){
			capsuleCollider.enabled = true;
		}		
		
		// ya no soy necesario, saludos
		enemySpawner = null;
		
		imBeingFocus = false;
		
		wasSpawned = true;
		
		// A GoldenKnight keeps its preset loot across spawns. All others drop preset loot only
		// once.
		if(enemyType != EnemyType.GoldenKnight && playerLootItems.Count > 0){
			playerLootItems.Clear();
		}
		
		state = EnemyState.guard;
		
		lastTimeAttack = Time.time;
		
		stopSlowDown();
		
		// reset health
		health = maxHealth;
		
		// assign target - just to be sure
		target = GameManager.playerTransform;		
		
		firstSpawn = true;
		
		animation.Stop();
		
		if(spawnAnimation.Length == 0 && guardAnimation != null){			
			animation.Play(guardAnimation.name);
		}
		
		assignTextureVariant();
		
		startBattle();
		
		// shadow
		if(shadow != null){			
			shadow.enabled = true;
		}else{
			addShadow();
		}

	}
	
	/// <summary>
	/// Copies the material so a chosen texture affects only this instance. If the roll repeats the
	/// previous variant it moves to the next index, wrapping around. Example: with 3 variants, last
	/// 2 and rolled 2, the result is 0.
	/// </summary>
	public void assignTextureVariant(){
		if(textureVariantSkinnedMesh != null && textureVariant.Length > 0){
			Material tempMaterial = new Material(textureVariantSkinnedMesh.material);
			
			int rnd = Random.Range(0, textureVariant.Length);
			
			if(lastTextureVariant > -1){
				if(rnd == lastTextureVariant){
					if(rnd == textureVariant.Length - 1){
						rnd = 0;
					}else{
						rnd ++;
					}
				}
			}
			
			tempMaterial.mainTexture = textureVariant[rnd];
			lastTextureVariant = rnd;
			
			textureVariantSkinnedMesh.material = tempMaterial;
		}
	}
	
	public void setEnemySpawnerScript(EnemySpawner _script){
		enemySpawner = _script;
	}

	public bool imOnSlowDown(){
		return imOnSlowDownDebuff;
	}
	
	/// <summary>
	/// Only one halving ever applies, so poison and curse together still leave half speed.
	/// stopSlowDown restores originalSpeed, not double the current speed.
	/// </summary>
	public void startSlowDown(){
		if(!imOnSlowDownDebuff){
			speed /= 2f;			
			if(AIAgent != null){
				AIAgent.speed = speed;
			}
			imOnSlowDownDebuff = true;
		}
	}
	
	/// <summary>
	/// The first debuff to end restores full speed even if another slowing debuff is still active.
	/// </summary>
	public void stopSlowDown(){
		if(imOnSlowDownDebuff){
			speed = originalSpeed;			
			if(AIAgent != null){
				AIAgent.speed = speed;
			}
			imOnSlowDownDebuff = false;
		}
	}
	
	/// <summary>
	/// Preset playerLootItems replace random loot completely. Otherwise gold, items and at most one
	/// weapon are rolled.
	/// </summary>
	public void generateLoot(){		
	
		if(playerLootItems.Count > 0){
		
			Transform loot = PoolManager.Pools["Effects"].Spawn(PoolManager.Pools["Effects"].prefabs["Loot_Cooper"], thisTransform.position, Quaternion.Euler(new Vector3(275, 0, 0)));
			loot.parent = GameManager.playerScript.lootParentTransform;
			
			TouchLoot lootScript = loot.GetComponent<TouchLoot>();

			List<ItemManager> items = new List<ItemManager>();
			foreach(Item newItem in playerLootItems){
				items.Add(newItem);
			}
			
			lootScript.defineLootTexture(lootType);
			lootScript.defineLoot(items);
			
		}else{
			
			// when both are 0, nothing will drop
			if(maxItemsToDrop == 0 && weaponsDropRate == 0){
				return;
			}		
			
			List<ItemManager> loot = new List<ItemManager>();
			
			int itemsToDrop = 0;
			
			if(maxRndGold > 0){
				
				// Any positive maxRndGold is overwritten with 10, so gold always comes out of
				// minRndGold..9 because the int upper bound is exclusive.
				maxRndGold = 10;
				
				int chanceDroppingGold = Random.Range(0, 100);
				// Range 0..99 with <= 75 means gold drops 76% of the time.
				if(chanceDroppingGold <= 75){
					Item mGold = new Item(Character.GetInstance().allGameItems.items[0]);
					mGold.magicAttributeValue = Random.Range(minRndGold, maxRndGold);					
					if(mGold.magicAttributeValue > 0){
						loot.Add(mGold);					
						itemsToDrop ++;
					}
				}
			}		
			
			// if 0, no items will drop but maybe gold. Else it will decide how many will drop
			
			bool finish = false;
			
			if(maxItemsToDrop > 0){
				// Exclusive upper bound: with maxItemsToDrop 3 this yields 0..2 item rolls, so
				// maxItemsToDrop items are never reached through the count alone.
				int rndItemsToDrop = Random.Range(0, maxItemsToDrop);
				if(rndItemsToDrop > 0){
					
					Item[] items = null;
					
					// depending of the LOOT value held from the enemy, generate depending on the loot value
					if(lootType == ItemManager.LootType.Poor){
						items = Character.GetInstance().allGameItems.poorItems;
					}else if(lootType == ItemManager.LootType.Common){
						items = Character.GetInstance().allGameItems.commonItems;
					}else if(lootType == ItemManager.LootType.Epic){
						items = Character.GetInstance().allGameItems.epicItems;
					}
					
					// Counts failed draws, whether a duplicate or a failed chance. Stopping at
					// items.Length keeps the loop finite even when nothing qualifies.
					int failedItemDraws = 0;
					
					while(!finish){
						
						int rndItem = Random.Range(0, items.Length);
						
						Item item = items[rndItem];
						
						if(loot.Count > 0){
							
							bool itemExist = false;
							foreach(ItemManager thisItem in loot){
								if(thisItem.itemName == item.itemName){
									itemExist = true;
									break;
								}
							}
							if(itemExist){
								failedItemDraws ++;
								if(failedItemDraws >= items.Length){
									finish = true;
									break;
								}
								continue;
							}
						}
						
						// process
						
						int chanceItem = Random.Range(0, 100);
						
						// An item qualifies only if its chance roll passes, the player level is
						// within its itemLevel..itemMaxLevelOnLoot range, and its loot tier is no
						// higher than the enemy's.
						if(chanceItem <= item.chanceToAppearOnLoot && 
							item.itemMaxLevelOnLoot >= Character.GetInstance().level && (int)item.lootType <= (int)lootType &&
							item.itemLevel <= Character.GetInstance().level 
						){
							
							Item newItem = new Item(item);
							
							// check if it can dragg multiple items
							if(newItem.isConsumable){								
								if(newItem.maxRandomizeQuantity > 1){
									newItem.quantity = Random.Range(1, newItem.maxRandomizeQuantity);
								}else{
									newItem.quantity = 1;
								}
							}
	
							loot.Add(newItem);
							itemsToDrop ++;
							
						}else{
							failedItemDraws ++;
							if(failedItemDraws >= items.Length){
								finish = true;
								break;
							}
						}
						
						// Gold counts toward itemsToDrop, so a gold drop leaves one fewer slot for
						// items.
						if(itemsToDrop >= maxItemsToDrop){
							finish = true;
						}				
					}
				}
			}		
			
			// Generate Weapon Drop
			
			if(weaponsDropRate > 0){
				int chanceToDropWeapon = Random.Range(0,100);
				if(chanceToDropWeapon <= weaponsDropRate){
					Weapon[] weapons = null;
					
					if(lootType == ItemManager.LootType.Poor){
						weapons = Character.GetInstance().allGameItems.poorWeapons;
					}else if(lootType == ItemManager.LootType.Common){
						weapons = Character.GetInstance().allGameItems.commonWeapons;
					}else if(lootType == ItemManager.LootType.Epic){
						weapons = Character.GetInstance().allGameItems.epicWeapons;
					}
					
					
					int numWeaponDropped = 0;
					
					int playerLevel = Character.GetInstance().level;
					// finish
					finish = false;
					
					// iterations if control
					int ownedWeaponSkips = 0;
					int weaponMisses = 0;
					while(!finish){
	
						// what weapon will be chosen?
						int rndWeapon = Random.Range(0, weapons.Length);
						
						Weapon weapon = weapons[rndWeapon];
						
						// The weapon loop ends after one weapon, or after weapons.Length misses,
						// whether those come from duplicates, failed rolls or owned weapons.
						if(loot.Count > 0 && loot.Contains(weapon)){
							weaponMisses ++;
							if(weaponMisses >= weapons.Length){
								finish = true;
								break;
							}else{
								continue;
							}
						}else{
							
							// process
							
							int chanceWeapon = Random.Range(0, 100);
							
							if(chanceWeapon <= weapon.chanceToAppearOnLoot && 
							   weapon.itemMaxLevelOnLoot >= playerLevel && weapon.itemLevel <= playerLevel && (int)weapon.lootType <= (int)lootType
							){
								
								// melee weapons (weapon type mainWeapon) the player already owns are skipped
								if(weapon.weaponType == Weapon.WeaponType.mainWeapon && Character.GetInstance().checkIfWeaponExists(weapon)){
									
									ownedWeaponSkips ++;
									if(ownedWeaponSkips >= weapons.Length) {
										finish = true;
										break;
									}else{
										continue;
									}
								}
								
								Weapon newWeapon = new Weapon(weapon);
								
								// check if it can drag multiple items
								if(newWeapon.isConsumable){								
									if(newWeapon.maxRandomizeQuantity > 1){
										newWeapon.quantity = Random.Range(1, newWeapon.maxRandomizeQuantity);
									}
								}
								
								// Strip Bonif
								newWeapon.damageBonif = 0;
								
								loot.Add(newWeapon);
								numWeaponDropped ++;
								
								
							}else{
								weaponMisses ++;
								if(weaponMisses >= weapons.Length){
									finish = true;
								}
							}
							
							if(numWeaponDropped >= 1){
								finish = true;
							}
						}
						
						
					}
				}
			}	
			
			// no items, skip this
			if(loot.Count > 0){
			
				Transform loot_effects = PoolManager.Pools["Effects"].Spawn(PoolManager.Pools["Effects"].prefabs["Loot_Cooper"], thisTransform.position, Quaternion.Euler(new Vector3(275, 0, 0)));
				loot_effects.parent = GameManager.playerScript.lootParentTransform;
			
				TouchLoot lootScript = loot_effects.GetComponent<TouchLoot>();

				lootScript.defineLootTexture(lootType);
				lootScript.defineLoot(loot);
			}
			
			loot.Clear();
			loot = null;
		}
	}
	
	
	/// <summary>
	/// Shows the health bar above this enemy. The sewer level (4) raises the bar higher. The dragon
	/// boss gets no anchor and no trigger.
	/// </summary>
	public void imFocus(bool _imFocus){
		imBeingFocus = _imFocus;
		if(_imFocus){
			
			// IF i have graphical adjustments due to enviroment, then i need to adapt to healthbar height
			float heightAdjust = 0.1f;
			
			if(GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld){
				heightAdjust = .30f;
			}
			if(enemyType == EnemyType.DragonBoss){
				GameManager.playerScript.showEnemyProgressBar(avatarFace, maxHealth, health, enemyLevel, thisTransform, immuneToPoison, immuneToCurse, immuneToIce, null, heightAdjust, null);
			}else{
				GameManager.playerScript.showEnemyProgressBar(avatarFace, maxHealth, health, enemyLevel, thisTransform, immuneToPoison, immuneToCurse, immuneToIce, pelvis, heightAdjust, enemyTriggerScript);
			}
		}
	}
	
	
	/// <summary>
	/// A spot is rejected if anything on affectedLayers lies within 2 units.
	/// </summary>
	protected bool canIPlaceMageHere(Vector3 _pos){
		
		Collider[] colliders = Physics.OverlapSphere(_pos, 2, affectedLayers);
		
		if(colliders.Length > 0){
			return false;
		}
		
		return true;
		
	}
	
	// ************************* TELEPORT *******************************
	public void mageMakeTeleport(){
		
		// Picks a teleport point other than the last one, raycasting down from y 400 onto the
		// ground layer. If that spot is occupied, the first free point in index order is used.
		// With only one point, repeats are allowed.
		if(mageTeleportPoint.Length == 0){
			return;
		}
		
		int rnd = Random.Range(0, mageTeleportPoint.Length);
		// no repeat same point, create a new one!
		while(rnd == lastMageTeleportPoint && mageTeleportPoint.Length > 1){
			rnd = Random.Range(0, mageTeleportPoint.Length);
		}
		
		bool foundPoint = false;
		
		RaycastHit ray;	
		Vector3 rayPos = new Vector3(mageTeleportPoint[rnd].position.x, 400,  mageTeleportPoint[rnd].position.z);
		if(Physics.Raycast(rayPos, Vector3.down, out ray, Mathf.Infinity, groundMask)){
			
			if(!canIPlaceMageHere(ray.point)){
				
				for(int i = 0, len = mageTeleportPoint.Length; i< len; i++){
					if(i != lastMageTeleportPoint){
						rnd = i;
						rayPos = new Vector3(mageTeleportPoint[rnd].position.x, 400,  mageTeleportPoint[rnd].position.z);
						if(Physics.Raycast(rayPos, Vector3.down, out ray, Mathf.Infinity, groundMask) && canIPlaceMageHere(ray.point)){
							foundPoint = true;
							break;
						}						
					}
				}
			}else{
				foundPoint = true;
			}

			if(foundPoint){
				
				
				// A teleport cancels any pending mage shot.
				StopCoroutine("mageAttackDelay");
				
				PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("Teleport"), thisTransform.position, Quaternion.identity);
				GameManager.playerScript.effectManagerScript.playSpellEffect(9, thisTransform.position);
				
				thisTransform.position = ray.point;
				if(state != EnemyState.dead){
					animation.Play(guardAnimation.name);
				}
				lastMageTeleportPoint = rnd;
			}
			
		}
		
	}


	// ************************* AWAKE **********************	
	public virtual void Awake() {
		// get our component
		thisTransform = GetComponent<Transform>();
		
		animationComponent = GetComponent<Animation>();
		animationComponent.enabled = false;
		
		// get archer's arrow transform
		if(enemyClass == EnemyClass.archer || enemyClass == EnemyClass.mage){			
			arrowTransform = thisTransform.Find("Arrow Position").GetComponent<Transform>();
		}
		// mage teleport points
		if(enemyClass == EnemyClass.mage){			
			mageTeleportTransform = thisTransform.Find("Mage Teleport Points").GetComponent<Transform>();
			if(mageTeleportTransform != null){
				// save totalson
				int childs = mageTeleportTransform.GetChildCount();
				mageTeleportPoint = new Transform[childs];
				for(int i = 0; i < childs; i++){
					mageTeleportPoint[i] = mageTeleportTransform.GetChild(i).GetComponent<Transform>();
				}
			}
		}
		
		// A speed is picked at random per instance. originalSpeed is captured right after so that
		// slowdowns return to this rolled value.
		if(rndSpeed.Length > 0){
			int rnd = Random.Range(0, rndSpeed.Length);
			speed = rndSpeed[rnd];
		}
		
		// save original speed
		originalSpeed = speed;
		imOnSlowDownDebuff = false;
		
		// get the Navmesh
		AIAgent = GetComponent<NavMeshAgent>();
		
		if(GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld){ // sewer
			AIAgent.baseOffset = -.3f;
		}else{
			AIAgent.baseOffset = 0f;
		}
		
		// The agent stays off until startBattle, so an idle enemy is not moved by the navmesh.
		AIAgent.enabled = false;
		
		// get where is located
		startingPoint = thisTransform.position;
		
		// get collider for disabling and enabling
		capsuleCollider = GetComponent<CapsuleCollider>();
		
		if(enemyType != EnemyType.GoldenKnightSpirit){
			capsuleCollider.enabled = true;
		}		
		
		enemyTrigger = thisTransform.FindChild("EnemyTrigger");
		// if somehow enemytrigger is NULL, dont try!
		if(enemyTrigger != null){
			enemyTriggerScript = enemyTrigger.GetComponent<EnemyTrigger>();
		}
	
		AIAgent.stoppingDistance = 1;
		AIAgent.angularSpeed = 1200f;
		
		// ************************ animations ************
		// set animations

		AIAgent.speed = speed;

		// Layering order matters: spawn (11) over death (10) over hit (3) over attack (2). A
		// higher layer wins when clips overlap.
		if(runAnimation != null && animation[runAnimation.name].wrapMode != WrapMode.Loop){
			animation[runAnimation.name].wrapMode = WrapMode.Loop;
		}
		// attack animations
		foreach(AnimationClip attack in attackAnimation){
			animation[attack.name].layer = 2;
		}
		
		// receive damage
		foreach(AnimationClip hit in getHitAnimation){
			animation[hit.name].layer = 3;
		}

		// death
		foreach (AnimationClip death in deathAnimation){
			animation[death.name].layer = 10;
			// ClampForever keeps the corpse in its final death pose until destroyEnemy hides it
			// six seconds later.
			if(animation[death.name].wrapMode != WrapMode.ClampForever){
				animation[death.name].wrapMode = WrapMode.ClampForever;
			}
		}

		if(spawnAnimation.Length > 0){
			
			foreach(AnimationClip spawnAnim in spawnAnimation){
				animation[spawnAnim.name].layer = 11;
			}
			
		}
		
		if(enemyType == EnemyType.FinalBoss){
			// This assumes the FinalBoss prefab has a clip named "swing". Otherwise the indexer
			// returns null and throws.
			animation["swing"].speed = 1.4f;
		}
		
		// save max animations
		totalAttackAnimations = attackAnimation.Length;
		totalGetHitAnimations = getHitAnimation.Length;
		totalDeathAnimations = deathAnimation.Length;
		
		totalGetHitSFX = getHitSFX.Length;			
		totalDeathSFX = deathSFX.Length;
		totalSwingWeaponSFX = swingWeaponSFX.Length;
		
		totalSpawnAnimations = spawnAnimation.Length;
		
		// add shadows for ALL!
		addShadow();
		
	}
	
	public virtual void Start(){		
		
		// An enemy placed in the scene stays inactive until something starts its battle. Spawned
		// instances have wasSpawned set in OnSpawned.
		if(!wasSpawned){
			
			// assign target - just to be sure
			target = GameManager.playerTransform;
			
			this.enabled = false;
			
		}
	}
	
	/// <summary>
	/// A shadowSize of 0 or a missing pelvis means no shadow. An EntTree with no
	/// pelvisDifferentShadow returns after the GameObject is already created, leaving an empty
	/// object behind.
	/// </summary>
	protected void addShadow(){
		
		if(shadowSize == 0){
			return;
		}
		
		if(pelvis == null){
			return;
		}		
		
		GameObject shadowObject = new GameObject("Enemy Shadow");
		if(enemyType == EnemyType.EntTree){
			if(pelvisDifferentShadow == null){
				return;
			}
			
			shadowObject.transform.parent = pelvisDifferentShadow;
			// An all-zero quaternion is not a valid rotation, and Unity's handling of it is
			// undefined.
			shadowObject.transform.localRotation = new Quaternion(0,0,0,0);
		}else{
			shadowObject.transform.parent = pelvis;
			shadowObject.transform.localPosition = new Vector3(0f, 0f, 2f);
		}		
		
		if(resetShadowToZero){
			shadowObject.transform.localPosition = Vector3.zero;
		}
		
		shadowObject.AddComponent<FS_ShadowSimple>();
		
		shadow = shadowObject.GetComponent<FS_ShadowSimple>();
		
		// do not cast shadows on undead
		if(enemyType == EnemyType.Undead){
			shadow.enabled = false;
		}
		
		shadow.girth = shadowSize;
		
		// which layers are OK for the shadow? 
		LayerMask shadowLayer = 1<<23 | 1<<10;
		
		shadow.layerMask = shadowLayer;
		
		shadow.shadowHoverHeight = 0.01f;
	
	}
	
	public Transform getTransform(){
		
		if(thisTransform == null){
			thisTransform = GetComponent<Transform>();
		}
		
		return thisTransform;
	}
	
	// control hit weapon with receiving more than 2 hits in short period of time, only 1 time damage will be received in that case.
	protected bool canIReceiveDamage(Transform _origin, ItemManager.ItemName _nameOfWeapon){
		float newTimeCatched = Time.time;
		
		// when first hitting, the player must receive damage ALWAYS!
	    // cant control / spaming the same attack against lots of enemies to not touch the last lastTimeReceivedDamage value
		
		
		if(lastTransformHitMe != _origin){
			
			lastTimeReceivedDamage = newTimeCatched;
			lastNameOfWeaponDamage = _nameOfWeapon;
			lastTransformHitMe = _origin;
			return true;			
		}	
		
		float difference = newTimeCatched - lastTimeReceivedDamage;

		
		// when i got a different weapon than last time
		if(_nameOfWeapon != lastNameOfWeaponDamage){
			
			lastTimeReceivedDamage = newTimeCatched;
			lastNameOfWeaponDamage = _nameOfWeapon;
			return true;
		}
		
		
		// enough time has passed since the last hit
		if(difference >= canReceiveDamageAfter){
			
			lastTimeReceivedDamage = newTimeCatched;
			lastNameOfWeaponDamage = _nameOfWeapon;
			return true;			
		}
		
		// default sttate; cant receive more than 1 damage
		return false;
			
	}
	
	public bool isUndead(){		
		
		if(
			enemyType == EnemyType.DarkMageBoss || enemyType == EnemyType.Ghoul ||
		   	enemyType == EnemyType.Horror || enemyType == EnemyType.SkeletonMage ||
			enemyType == EnemyType.SkeletonWarrior || enemyType == EnemyType.Undead
		){
			return true;
		}
		
		return false;
		
	}
	/// <summary>
	/// Processing order matters. The dead guard comes first. Then the hit throttle, then target
	/// selection, then curse amplification, then the debuff roll, then the mage teleport (which
	/// exits before any health is lost), then damage, feedback and death.
	/// </summary>
	public void getHit(float damage, Vector3 closePoint, Transform origin, ItemManager.ItemName nameOfWeapon, DeBuff _debuff, Weapon.WeaponType _weaponType, 
						float _debuffProbability, float _debuffDamage, float _debuffDuration){
		
		if(state == EnemyState.dead){
			return;
		}
		
		// GoldenKnightSpirit can only be hurt while being assassinated, and then takes triple
		// damage. All other hits are ignored.
		if(enemyType == EnemyType.GoldenKnightSpirit){
			if(state == EnemyState.beingAssessinated){
				damage *= 3;
			}else{
				return;
			}
		}
		
		if(canIReceiveDamage(origin, nameOfWeapon)){
			
			
			// Weapon Trail
			deactivateWeaponTrail();
			
			// disable swing SFX!
			StopCoroutine("playSwingWeaponSFX");		
			
			// A guarding enemy, one disabled for a reason other than ice, or a ranged enemy whose
			// line of sight is blocked is woken up and starts a battle against whatever hit it.
			if(state == EnemyState.guard || ((this.enabled == false && !hasDeBuff(DeBuff.ice)) || ((enemyClass == EnemyClass.archer || enemyClass == EnemyClass.mage) && blockingView))){
				
				// Do not target spell or if its being affected by the dragonBoss
				if(nameOfWeapon != ItemManager.ItemName.ArrowSpell && enemyType != EnemyType.DragonBoss){
					if(origin != GameManager.playerTransform){
						target = origin;								
						
						SpellInfo targetInfo = target.GetComponent<SpellInfo>();
						if(targetInfo != null){
							alternativeTarget = targetInfo.spellInfo;
						}
					}else{
						target = origin;
					}
				}
				
				if(enemyType != EnemyType.DragonBoss){
					startBattle();
				}
			}else{
				
				// If it was attacked from other target and it is not being countered from those 2 conditions = ice or blockingView, from a diff source, a diff target it will select that target
				if(origin != target && nameOfWeapon != ItemManager.ItemName.ArrowSpell && state == EnemyState.inCombat && this.enabled == true && !hasDeBuff(DeBuff.ice) && enemyType != EnemyType.DragonBoss){
					if(blockingView && origin != GameManager.playerTransform){
						
						target = origin;								
						
						SpellInfo targetInfo = target.GetComponent<SpellInfo>();
						if(targetInfo != null){
							alternativeTarget = targetInfo.spellInfo;
						}
					}else{
					
						// 1/10 probabilities of counter attack
						
						int chanceToChange = Random.Range(0,150);
						if(chanceToChange < 15){
							if(origin != GameManager.playerTransform){
								
								target = origin;								
						
								SpellInfo targetInfo = target.GetComponent<SpellInfo>();
								if(targetInfo != null){
									alternativeTarget = targetInfo.spellInfo;
								}
							}else{
								target = origin;
							}
						}
					}
				}
			}
			
					
			// Curse raises incoming damage by 30%, and this is applied before the debuff roll, so
			// fire and vampiric scale from the boosted figure. Example: 10 becomes 13.
			if(hasDeBuff(DeBuff.curse)){
				damage += (damage * 0.3f);				
			}
			
			// Debuffs are only rolled when the hit would not kill. This keeps a killing blow from
			// starting coroutines on a dying enemy.
			float inspectHealth = health - damage;
			if(_debuff != DeBuff.none && _debuff != DeBuff.heavyweapon && inspectHealth > 0){
				int randomDebuff = Random.Range(0, 100);
				// randomDebuff runs 0..99 and the comparison uses <=, so a probability of 0 still
				// succeeds 1 time in 100.
				if(randomDebuff <= _debuffProbability){
					// vampiric - activate
					if(_debuff == DeBuff.vampiric){
						// The player is healed by half of the damage, using the value from before
						// any fire bonus.
						GameManager.playerScript.addHealthVampiric(damage/2);
					}
					
					
					// fire - increase damage
					if(_debuff == DeBuff.fire && !immuneToFire){
						GameObject.Instantiate(GameManager.playerScript.effectManagerScript.getEffectUnique(0), thisTransform.position, Quaternion.identity);
						// Fire adds twice _debuffDamage percent of the hit. Example: damage 20
						// with _debuffDamage 10 gives 20 + 20*0.1*2 = 24.
						float fracc = _debuffDamage/100;
						float addPerc = damage*fracc;
						addPerc *= 2;
						damage +=addPerc;
					}
					
					// undead type hit
					if(_debuff == DeBuff.undead && isUndead()){
						damage += 4 + Character.GetInstance().level;
					}
					
					// deactivate immune debuffs
					bool immune = false;
					if(_debuff == DeBuff.poison && immuneToPoison){
						immune = true;
					}else if(_debuff == DeBuff.ice && immuneToIce){
						immune = true;
					}else if(_debuff == DeBuff.curse && immuneToCurse){
						immune = true;
					}
					
					// apply
					if(!immune && _debuff != DeBuff.protect && _debuff != DeBuff.vampiric && _debuff != DeBuff.undead){
						addDebuff(_debuff, _debuffDuration);
					}
				}
			}
			
			// in this case, mage will teleport on hit
			bool frozen = hasDeBuff(DeBuff.ice);
			// A mage that is not frozen and is hit by weapon type mainWeapon teleports instead of taking
			// damage. The return skips the health loss completely.
			if(enemyClass == EnemyClass.mage && !frozen && _weaponType == Weapon.WeaponType.mainWeapon){	
				// only normal attacks will make teleport a mage, if can from a boss
				mageMakeTeleport();
				return;
			}			
			
			// A dragon boss whose battle has not started yet takes no damage.
			if(enemyType == EnemyType.DragonBoss && !battleStarted){				
				return;
			}
			
			// received the hit
			PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getRandomHitEffect(), closePoint, thisTransform.rotation);
			
			// healthReduce - do not lower my health when dead, no, really

			health -= damage;
			
			// Blood
			if(!imSpawning() && !frozen){
				if(enemyBlood == Blood.green){
					PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("GreenBloodSplatEffect"), closePoint, thisTransform.rotation);
				}else if(enemyBlood == Blood.red){
					PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getRedBlood(), closePoint, thisTransform.rotation);
				}
			}
			
			// if not  spell lightning, play normal sfx
			if(nameOfWeapon != ItemManager.ItemName.Lightning){
				
				// depending on the weapon, play the corresponding sound effect
				if(nameOfWeapon == ItemManager.ItemName.ThrowKnife || nameOfWeapon == ItemManager.ItemName.ThrowSkullDagger || nameOfWeapon == ItemManager.ItemName.ThrowShuriken || nameOfWeapon == ItemManager.ItemName.ThrowAxe){
					GameManager.playerScript.effectManagerScript.playArrowImpact(thisTransform.position);
				}else if(nameOfWeapon == ItemManager.ItemName.DarkServant){
					// play fire explosion
					GameManager.playerScript.effectManagerScript.playSpellEffect(8, thisTransform.position);	
				}else if(nameOfWeapon == ItemManager.ItemName.WhirlDisk){
					GameManager.playerScript.effectManagerScript.playSpellEffect(18, thisTransform.position);	
				}else{
					if(armourType == ArmourType.metal){
						GameManager.playerScript.effectManagerScript.playDaggerHitMetal(thisTransform.position);				
					}else if(armourType == ArmourType.none){
						GameManager.playerScript.effectManagerScript.playNormalSFX(0, thisTransform.position);
					}
				}
			}
			
			// on DEATH
			if(health <= 0){
				die();
			}else{
				// reset archer delay
				if(enemyClass == EnemyClass.archer){
					StopCoroutine("archerAttackDelay");
				}else if(enemyClass == EnemyClass.mage){
					StopCoroutine("mageAttackDelay");
				}
					
				if(imBeingFocus){
					GameManager.playerScript.updateEnemyProgressBar(maxHealth, health);
				}	
				
				// play hit sfx with delay
				if(!frozen){		
					StartCoroutine("delaySFXGetHit");
				
					// stop current animation, play hit animation unless swingWeaponSFX is playing!, just reset, icecube cannot receive animations
					if(!IsPlayingHitAnimation() && !imSpawning()){	
						
						int rndAnim = 0;
						if(totalGetHitAnimations > 1){
							rndAnim = Random.Range(0, totalGetHitAnimations);
						}
						
						animation.CrossFade(getHitAnimation[rndAnim].name);
						
						if(runAnimation != null){
							animation.Stop(runAnimation.name);
						}
						// Fades the current attack clip to zero weight over 0.3 s so the flinch
						// takes over from it.
						animation.Blend(attackAnimation[rndAttack].name, 0f, .30f);
					
						// after playing that randomic getHit animation, let it return to its current combatstance active animation			
						if(combatAnimation != null){				
							animation.CrossFade(combatAnimation.name);
						}else if(guardAnimation != null){
							animation.CrossFade(guardAnimation.name);
						}
					}
				}		
			}
		}
	}
	
	protected bool IsPlayingHitAnimation(){
		
		bool isHitAnimActive = false;

		for(int i = 0; i < getHitAnimation.Length; i++){
			if(animation.IsPlaying(getHitAnimation[i].name)){
				isHitAnimActive = true;
				break;
			}
		}
		
		return isHitAnimActive;
	}
	
	System.Collections.IEnumerator delaySFXGetHit(){
		yield return new WaitForSeconds(hitSFXDelay);
		if(imGettingDamage() || imSpawning()){
			// play sfx when no one was killed, delayed
			int rndSFX = 0;
			if(totalGetHitSFX > 1){
				rndSFX = Random.Range(0, totalGetHitSFX);
			}
			playSFX(getHitSFX[rndSFX]);
		}		
	}
	
	
	
	/// <summary>
	/// Same teardown as die but silent: no quest credit, no kill counter, no experience, no loot
	/// and no NPC talk.
	/// </summary>
	public virtual void safeZoneKill(){
		
		if(thisTransform == null){
			thisTransform = transform;
		}
		
		if(pelvis != null){
			PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("FireballExplosion"), pelvis.position, thisTransform.rotation);
		}else{
			PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("FireballExplosion"), thisTransform.position, thisTransform.rotation);
		}
		
		GameManager.playerScript.effectManagerScript.playSpellEffect(21, thisTransform.position);
		
		this.enabled = false;
				
		// dead BABY!
		state = EnemyState.dead;
		
		// ADJUST MAGE TELEPORT
		if(enemyClass == EnemyClass.mage){
			// teleport again
			lastMageTeleportPoint = -1;
			if(mageTeleportTransform != null && mageTeleportTransform.parent == null){
				mageTeleportTransform.parent = thisTransform;
			}
		}
		
		// if mage lost the widowed perk restore original attackRate
		if(originalAttackRate > 0){
			attackRate = originalAttackRate;
		}
		
		// deactivate weapon
		deactivateWeaponTrail();
		
		// clearDebuff
		clearDebuff();

		StopAllCoroutines();
		
		// deactivate collider and its triggers
		// the idea is that wont touch objects after desactivation of enemies
		capsuleCollider.enabled = false;	
		linkedQuest=null;
		
		// apply dead status only if im being "focused"!
		if(imBeingFocus){
			if(singleSpawner != null){
				// delete spawner target
				GameManager.playerScript.lastTarget = null;
				GameManager.playerScript.lastTargetEnemyTrigger = null;
			}
			
			// anytime
			imBeingFocus = false;
			GameManager.playerScript.hideEnemyProgressBar();
		}
		
		// remove trigger layer
		enemyTrigger.gameObject.layer = 15;
		
		int rndSFX = 0;
		if(totalDeathSFX > 1){
			rndSFX = Random.Range(0, totalDeathSFX);
		}
		
		if(deathSFX.Length > 0){
			playSFX(deathSFX[rndSFX]);
		}
		
		AIAgent.enabled = false;				
		
		if(wasSpawned && enemySpawner != null){
			enemySpawner.enemyWasDead();
		}
		
		int rndAnim = 0;
		
		// pick a death animation, x skeletons, choose one of x skeleton death animation
		if(totalDeathAnimations > 1){
			rndAnim = Random.Range(0, totalDeathAnimations);
		}
		if(deathAnimation.Length > 0){
			animation.CrossFade(deathAnimation[rndAnim].name, 0.3f, PlayMode.StopAll);			
		}else{
			skinnedMeshRenderer.enabled = false;
			// kill immediately
			PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("GroundExplosion"), thisTransform.position, thisTransform.rotation);			
			
			// dead bosses
			if(enemyType == EnemyType.Golem){
				GameManager.playerScript.attachCameraScript.Shake();
			}
		}		
		
		// reset archer delay
		if(enemyClass == EnemyClass.archer){
			StopCoroutine("archerAttackDelay");
		}				
		// disable swing SFX!
		StopCoroutine("playSwingWeaponSFX");		
		capsuleCollider.enabled = false;			
		// yeah, bittersweet but true
		if(deathAnimation.Length > 0){
			StartCoroutine("destroyEnemy");
		}
		
		// destroy shadow
		if(shadow != null){			
			shadow.enabled = false;
		}
	}
	
	/// <summary>
	/// Death is guarded so it runs once. The order matters: cleanup, then state set to dead, then
	/// the spawner notice, then the animation, experience, loot and NPC talk.
	/// </summary>
	public virtual void die(){
		
		// safeguard	
		if(state == EnemyState.dead){
			return;
		}
		
		// ADJUST MAGE TELEPORT
		if(enemyClass == EnemyClass.mage){
			// teleport again
			lastMageTeleportPoint = -1;
			if(mageTeleportTransform != null && mageTeleportTransform.parent == null){
				mageTeleportTransform.parent = thisTransform;
			}
		}
		
		// if mage lost the widowed perk restore original attackRate
		if(originalAttackRate > 0){
			attackRate = originalAttackRate;
		}
		
		// deactivate weapon
		deactivateWeaponTrail();
		
		// clearDebuff
		clearDebuff();

		// Stops the debuff-removal coroutines that clearDebuff just started. Since a duration of 0
		// makes them run synchronously up to their end, they have already finished.
		StopAllCoroutines();
		
		// deactivate collider and its triggers
		// the idea is that wont touch objects after desactivation of enemies
		capsuleCollider.enabled = false;	
		if(linkedQuest != null){
			linkedQuest.currentQuest.addObjectiveCompleted();
		}
		linkedQuest=null;
		
		// apply dead status only if im being "focused"!
		if(imBeingFocus){
			if(singleSpawner != null){
				// delete spawner target
				GameManager.playerScript.lastTarget = null;
				GameManager.playerScript.lastTargetEnemyTrigger = null;
			}
			
			// anytime
			imBeingFocus = false;
			GameManager.playerScript.hideEnemyProgressBar();
		}
		
		// remove trigger layer
		enemyTrigger.gameObject.layer = 15;
		
		int rndSFX = 0;
		if(totalDeathSFX > 1){
			rndSFX = Random.Range(0, totalDeathSFX);
		}
		
		if(deathSFX.Length > 0){
			playSFX(deathSFX[rndSFX]);
		}

		state = EnemyState.dead;
		AIAgent.enabled = false;				
		
		if(wasSpawned && enemySpawner != null){
			enemySpawner.enemyWasDead();
		}		
		
		int rndAnim = 0;
		
		// pick a death animation, x skeletons, choose one of x skeleton death animation
		if(totalDeathAnimations > 1){
			rndAnim = Random.Range(0, totalDeathAnimations);
		}
		
		if(deathAnimation.Length > 0){
			animation.CrossFade(deathAnimation[rndAnim].name, 0.3f, PlayMode.StopAll);			
		}else{
			skinnedMeshRenderer.enabled = false;
			// kill immediately
			PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("GroundExplosion"), thisTransform.position, thisTransform.rotation);			
			
			// dead bosses
			if(enemyType == EnemyType.Golem){
				GameManager.playerScript.attachCameraScript.Shake();
			}else if(enemyType == EnemyType.FinalBoss){
				GameManager.playerScript.useShadow = true;
				GameManager.playerScript.blobShadowProjector.enabled = true;
				thisTransform.position = Vector3.zero;
				
				StartCoroutine(startFinal(3f));
				
			}
		}
		
		// reset archer delay
		if(enemyClass == EnemyClass.archer){
			StopCoroutine("archerAttackDelay");
		}
		// disable swing SFX!
		StopCoroutine("playSwingWeaponSFX");
		
		capsuleCollider.enabled = false;
		
		// killed the killer knights
		
		if(enemyType == EnemyType.GoldenKnight){
			
			// register killed enemy
			Character.GetInstance().permanentEnemiesKilled.Add(new KeyValuePair<int, int>( (int)enemyType, enemyId) );
			
		}

		// this removes the enemy from any battle, otherwise it may be activated later!
		this.enabled = false;
		
		// UP the counter of kills, for the stats
		Character.GetInstance().addEnemyKilledCounter();
		
		// yeah, bittersweet but true
		if(deathAnimation.Length > 0){
			StartCoroutine("destroyEnemy");
		}
		
		bool generateLootFinally = true;
		
		// experience.
		if(dropExperience > 0){
			
			int difference = 0;
			int playerLevel = Character.GetInstance().level;
			int newExperience = dropExperience;
			
			// An enemy 5 or more levels below the player gives dropExperience divided by the gap,
			// using integer division, and drops no loot. Example: 100 xp with a gap of 6 gives 16.
			if(enemyLevel < playerLevel){
				difference = playerLevel - enemyLevel;
				if(difference >= 5){
					newExperience = Mathf.RoundToInt( dropExperience/difference );						
					generateLootFinally = false;
				}
			}else{
				difference = enemyLevel - playerLevel;
				if(difference < 0){
					difference = 0;
				}
				// An enemy at least 3 levels above the player, or any enemy once the player is
				// level 25 or higher, adds 40 xp per level of gap. Example: a gap of 4 gives 100 +
				// 160 = 260.
				if(difference >= 3 || Character.GetInstance().level >= 25){
					newExperience = dropExperience + (40*difference);
				}
			}

			Vector3 newPos = new Vector3(thisTransform.position.x, thisTransform.position.y + 1.5f, thisTransform.position.z);
			
			if(Character.GetInstance().hasIna("c1")){
				// Adds 30% rounded. Example: 260 becomes 338.
				newExperience += Mathf.RoundToInt(newExperience * 0.3f);
			}					
			GameManager.playerScript.spawnExperience(newExperience, newPos);
		}	
		
		if(enemyType == EnemyType.DarkMageBoss){
			// no loot when the boss has no death animation
			if(deathAnimation.Length == 0){
				generateLootFinally = false;
			}
			
		}
		
		if(generateLootFinally){
			generateLoot();
		}
		
		// start NPC talk if enemy was defeated for the first time
		if(npcScript != null){			
			GameManager.playerScript.setLastNPC(npcScript);
			GameManager.playerScript.startTalking();
		}
		
		// destroy shadow
		if(shadow != null){			
			shadow.enabled = false;
		}
		
	}
	
	System.Collections.IEnumerator startFinal(float _sec){
		yield return new WaitForSeconds(_sec);
		GameManager.playerScript.pauseMenuScript.showPanelFinal();
		gameObject.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// Six seconds after death a spawner-owned enemy goes back to its spawner. Otherwise it is
	/// hidden.
	/// </summary>
	System.Collections.IEnumerator destroyEnemy(){
    	yield return new WaitForSeconds(6);
		
		Vector3 newPos = new Vector3(thisTransform.position.x, thisTransform.position.y + 1, thisTransform.position.z);
		PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("deathExplosionBase"), newPos, thisTransform.rotation);
		
		// if its not from a spawner, hide the enemy
		if(singleSpawner == null){
			gameObject.SetActiveRecursively(false);
		}else{
			singleSpawner.despawnThis(respawnAfter);
		}			
	}

	/// <summary>
	/// Only an inactive, guarding or disabled enemy is fully restarted. Calling this during combat
	/// only clears blockingView and sets battleStarted.
	/// </summary>
	public virtual void startBattle(){
		// cannot start battle if im being killed!
		if(state == EnemyState.dead){
			return;
		}
		
		// Dissasoctate mage teleport
		if(enemyClass == EnemyClass.mage){
			// The teleport points are detached so they stay in place while the mage moves. die
			// puts them back.
			mageTeleportTransform.parent = null;
		}
		
		// Ensure animation is active!
		if(!animationComponent.enabled){
			animationComponent.enabled = true;
		}
		
		// do not enable battle again!
		if(state == EnemyState.inactive || state == EnemyState.guard || this.enabled == false){
			if(target == null){
				target = GameManager.playerTransform;
			}
			
			// The spawn animation plays only on the first start after a spawn.
			if(totalSpawnAnimations > 0 && firstSpawn){
				
				if(enemyType == EnemyType.Undead){
					AudioSource.PlayClipAtPoint(deathSFX[0], thisTransform.position, GameManager.calcVolume(0.8f));
				}
				
				int rnd = Random.Range(0, totalSpawnAnimations);
				animation.Play(spawnAnimation[rnd].name);
				firstSpawn = false;
			}
			
			if(meshesToEnableOnSpawned.Length > 0){
				foreach(SkinnedMeshRenderer skinnedMesh in meshesToEnableOnSpawned){
					skinnedMesh.enabled = true;
				}
			}
			if(meshRendererToEnableOnSpawned.Length > 0){
				foreach(MeshRenderer mesh in meshRendererToEnableOnSpawned){
					mesh.enabled = true;
				}
			}
			
			combatMode = true;
			state = EnemyState.inCombat;
			AIAgent.enabled = true;
			
			if(GameManager.playerScript.playerBuff != PlayerMain.buff.vanish){
				lookTarget();
			}
			
			lastTimeAttack = Time.time;
			this.enabled = true;
			
			// reset receive debuffs
			lastTimeReceivedDamage = lastTimeAttack;
			lastTransformHitMe=null;
			lastNameOfWeaponDamage = ItemManager.ItemName.none;
		}
		// reset the blocked view state
		blockingView = false;
		
		battleStarted = true;
		
		if(enemyType == EnemyType.FinalBoss){
			GameManager.playerScript.useShadow = false;
			GameManager.playerScript.blobShadowProjector.enabled = false;
		}
	}
	
	// deactivates the enemy if somehow it cannot see the target
	public virtual void deactivateBattle(){
		
		// cannot start battle if im being killed!
		if(state == EnemyState.dead){
			return;
		}

		if(AIAgent != null){
			AIAgent.Stop();
		}
		
		combatMode = false;
		// dont start battle
		state = EnemyState.inactive;
		this.enabled = false;
		
		if(imBeingFocus){
			imBeingFocus = false;
			GameManager.playerScript.hideEnemyProgressBar();
		}
		
		// Recover full health when battle is deactivated
		health = maxHealth;
		
		battleStarted = false;
		
	}
	
	/// <summary>
	/// Returns the squared distance, yet it is compared directly with stopDistance and
	/// deactivateAfterDistance, so those fields act as squared values: stopDistance 8 triggers
	/// attacks within about 2.83 units, not 8.
	/// </summary>
	protected float distanceToTarget(){		
		return (target.position - thisTransform.position).sqrMagnitude;
	}
	
	protected void lookTarget(){		
		
		if(!imSpawning() && !hasDeBuff(DeBuff.ice))
		{
			Vector3 targetPosCorrected = new Vector3(target.position.x, thisTransform.position.y, target.position.z); 
			thisTransform.LookAt(targetPosCorrected);
		}
				
	}
	
	/// <summary>
	/// Squared distance to the position stored in Awake, in the same units as distanceToTarget.
	/// </summary>
	protected float distanceToHome(){		
			
		return (startingPoint - thisTransform.position).sqrMagnitude;
	}

	// just to measured when going home
	public bool playerIsBehind () {
	    Vector3 fwd = thisTransform.TransformDirection(Vector3.forward);
	    Vector3 diff = target.position - thisTransform.position;
	    // different against position of, if <0, player is behind		
	    float dir = Vector3.Dot(fwd, diff);
		if(dir < 0){
			return true;
		}
		return false;
	}

	// animations checkers
	public bool imSpawning(){
		
		bool isSpawning = false;
		
		foreach(AnimationClip spawnAnim in spawnAnimation){
			if(animation.IsPlaying(spawnAnim.name)){
				isSpawning = true;
				break;
			}
		}		
		
		return isSpawning;
	}
	
	public bool imGettingDamage(){
		
		bool isGettingDamage = false;
		
		foreach(AnimationClip getHit in getHitAnimation){
			if(animation.IsPlaying(getHit.name)){
				isGettingDamage = true;
				break;
			}			
		}
		
		return isGettingDamage;
	}
	
	public bool imAttackingAnim(){
		if(animation.IsPlaying(attackAnimation[rndAttack].name)){
			return true;
		}
		
		return false;
	}
	
	// check if im attacking within an interval of time. Only melee enemies!
	public bool imAttacking(AnimationClip _anim){
		
		if(enemyType != EnemyType.DragonBoss && imGettingDamage()){
			return false;
		}
		
		string anim = null;
		
		if(_anim == null){
			anim = attackAnimation[rndAttack].name;
		}else{
			anim = _anim.name;
		}
		
		// The melee hit window is the attack clip time between attackTimeIni and attackTimeEnd,
		// both indexed by rndAttack. Those arrays must match attackAnimation in length.
		if(animation.IsPlaying(anim) && animation[anim].time >= attackTimeIni[rndAttack] && animation[anim].time <= attackTimeEnd[rndAttack] ){
			return true;
		}	
		
		
		return false;
	}
	
	// ************************* ATTACK TYPES *************************
	
	protected void processAttack(){
		
		// randomize attack animation
		if(totalAttackAnimations > 1){
			rndAttack = Random.Range(0, totalAttackAnimations);
		}else{
			rndAttack = 0;
		}
		
		animation.CrossFade(attackAnimation[rndAttack].name);
		
		if(weaponTrail != null){
			StartCoroutine(activateWeaponTrail(attackAnimation[rndAttack].length));
		}
		
		StartCoroutine("playSwingWeaponSFX");
	}
	
	System.Collections.IEnumerator activateWeaponTrail(float _sec){
		
		weaponTrail.Emit = true;
		
		yield return new WaitForSeconds(_sec);		
	
		deactivateWeaponTrail();
		
	}
	
	protected void deactivateWeaponTrail(){
		
		if(weaponTrail != null){		
			weaponTrail.Emit = false;
		}
		
	}
	
	protected void processArcherAttack(){
		
		// raycast, just to validate if the way to the target is open. Else, it will loop inside, taking this in account, return target
		if(Physics.Linecast(arrowTransform.position, target.TransformPoint(new Vector3(0, 1, 0)), enemyAndWallMask)){
			
			blockingView = true;
			
			// force reset lastTimeAttack, Ok, soon something will happen?
			lastTimeAttack = 0;
			
			// if there are not obstacles, enemy wont focus on the weenie. Force them to have the player on target
			if(target != GameManager.playerTransform
				&& Physics.Linecast(arrowTransform.position, target.TransformPoint(new Vector3(0, 1, 0)), playerMask)){
				target = GameManager.playerTransform;
			}
			
			return;
		}		
		
		blockingView = false;
		
		// choose attack type if more than 2
		if(totalAttackAnimations > 1){
			rndAttack = Random.Range(0, totalAttackAnimations);
		}else{
			rndAttack = 0;
		}
		
		animation.CrossFade(attackAnimation[rndAttack].name);
		
		StartCoroutine("archerAttackDelay");		
		
	}
	
	protected void processMageAttack(){
		
		// raycast, just to validate if the way to the target is open. Else, it will loop inside, taking this in account, return target
		if(Physics.Linecast(arrowTransform.position, target.TransformPoint(new Vector3(0, 1, 0)), enemyAndWallMask)){
			
			blockingView = true;
			
			// force reset lastTimeAttack, Ok, soon something will happen?
			lastTimeAttack = 0;
			
			// if there are not obstacles, enemy wont focus on the weenie. Force them to have the player on target
			if(target != GameManager.playerTransform
				&& Physics.Linecast(arrowTransform.position, target.TransformPoint(new Vector3(0, 1, 0)), playerMask)){
				target = GameManager.playerTransform;
			}
			
			return;
		}		

		blockingView = false;
		
		// choose attack type if more than 2
		if(totalAttackAnimations > 1){
			rndAttack = Random.Range(0, totalAttackAnimations);
		}else{
			rndAttack = 0;
		}
		
		animation.CrossFade(attackAnimation[rndAttack].name);
		
		StartCoroutine("mageAttackDelay");		
		
	}	
	
	System.Collections.IEnumerator mageAttackDelay(){
		yield return new WaitForSeconds(swingSFXDelay);
		
		if(state != EnemyState.dead && imAttackingAnim() && !imGettingDamage()){
			playSFX(swingWeaponSFX[0]);
		}else{
			// did not finished attacking? fucked up.
			StopCoroutine("mageAttackDelay");
		}		
		// Unlike the archer, the mage fires even if its attack was interrupted after the sound
		// check.
		yield return new WaitForSeconds(archerDelay);
		
		Transform newArrow = PoolManager.Pools["Weapons"].Spawn(GameManager.playerScript.effectManagerScript.getWeapon("BlackHole"), arrowTransform.position, arrowTransform.rotation);
		GoblinArrowCollision arrowScript = newArrow.GetComponent<GoblinArrowCollision>();
		if(arrowScript != null){
			arrowScript.defineParams(archerArrowType, damage, this);
			arrowScript.shoot(target);
		}
		
	}
	
	System.Collections.IEnumerator archerAttackDelay(){
		yield return new WaitForSeconds(swingSFXDelay);
		
		if(state != EnemyState.dead && imAttackingAnim() && !imGettingDamage()){
			playSFX(swingWeaponSFX[0]);
		}else{
			// did not finished attacking? fucked up.
			StopCoroutine("archerAttackDelay");
		}		
		yield return new WaitForSeconds(archerDelay);
		
		// The arrow is released only if the enemy is still alive and in its attack animation, so a
		// hit during the wind-up cancels the shot.
		if(state != EnemyState.dead && imAttackingAnim() && !imGettingDamage()){
			Transform newArrow = PoolManager.Pools["Weapons"].Spawn(GameManager.playerScript.effectManagerScript.getWeapon("GoblinArrow"), arrowTransform.position, arrowTransform.rotation);
			
			GoblinArrowCollision arrowScript = newArrow.GetComponent<GoblinArrowCollision>();
			if(arrowScript != null){
				// Archers need at least two swing clips: index 0 for the draw and index 1 for the
				// release.
				playSFX(swingWeaponSFX[1]);
				arrowScript.defineParams(archerArrowType, damage, this);
				arrowScript.shoot(target);
			}			
		}
	}		
	
	System.Collections.IEnumerator playSwingWeaponSFX(){
		
		yield return new WaitForSeconds(swingSFXDelay);
		if(state != EnemyState.dead && imAttackingAnim() && !imGettingDamage()){
			int rndSFX = 0;
			if(totalSwingWeaponSFX > 1){
				rndSFX = Random.Range(0, totalSwingWeaponSFX);
			}
			playSFX(swingWeaponSFX[rndSFX]);
		}
		
	}
	
	protected void playSFX(AudioClip _sfx){	
		AudioSource.PlayClipAtPoint(_sfx, thisTransform.position, GameManager.SFXVolume);
	}
	
	public void beingAssessinated(Vector3 point){
		
		if(canBeAssassinated && !hasDeBuff(DeBuff.ice)){
			
			// backup
			lastPosAfterAssassination = thisTransform.position;
			
			// set AI
			state = EnemyState.beingAssessinated;
			thisTransform.position = point;
		}
	}
	
	
	// ************************* UPDATE *************************
	public virtual void Update() {		
		
		// add a function to let the player grab and move this enemy while its being assessinated				
		if((target == null && state != EnemyState.beingAssessinated) || state == EnemyState.dead || GameManager.savingGame){
			return;
		}
		
		// if player is dead, enemy will stops attacking too and go just idle
		if(GameManager.playerScript.playerState == PlayerMain.state.death){
			AIAgent.Stop();
			
			state = EnemyState.guard;
			
			if(!animation.IsPlaying(guardAnimation.name)){
				animation.CrossFade(guardAnimation.name);
			}			
			
			if(imBeingFocus){
				// delete spawner target
				imBeingFocus = false;
				GameManager.playerScript.hideEnemyProgressBar();
			}		
			
			clearDebuff();
			
			health = maxHealth;
			
			// getoffofme!
			int levelDifference = enemyLevel - Character.GetInstance().level;
			
			// After the player dies, golden knights and enemies 5 or more levels above the player
			// forget the player, so they do not re-aggro at once.
			if(enemyType == EnemyType.GoldenKnight || (levelDifference >= 5 && enemyLevel > Character.GetInstance().level)){
				if(target == GameManager.playerTransform){
					target = null;
				}
			}

			battleStarted = false;
			
			return;
		}		
		
		// beingassessinated control, cannot move, god mode, can control the enemy as his puppet, etc.
		if(state == EnemyState.beingAssessinated){
			
			AIAgent.Stop();
			if(!animation.IsPlaying(guardAnimation.name)){
				animation.Stop();
				animation.Play(guardAnimation.name);
			}			
			
			// When the assassination ends the enemy is put back where it stood. The state is then
			// set to guard at the end of this block.
			if(!GameManager.playerScript.imAssessinating()){
				// ok, real life here! come on!
				thisTransform.position = lastPosAfterAssassination;
				
				state = EnemyState.attacking;
				
				// first time being assessinated? Go attack the weenie!
				if(target != GameManager.playerTransform){
					target = GameManager.playerTransform;
					lookTarget();
				}
			}
			
			// safeguard
			if(GameManager.playerScript.imAssessinating()){
				return;
			}		
			
			state = EnemyState.guard;
		}
		
		// Cannot do anything, this may interfiere with the animation goldenManSpirit and the trap surrender sequence
		
		// Ice effect!
		if(hasDeBuff(DeBuff.ice)){
			this.enabled = false;
			AIAgent.Stop();
			animation.Stop();
			return;
		}
		
		// i bet player is blockending the enemy
		
		if(GameManager.playerScript.playerBuff == PlayerMain.buff.vanish)
		{
			if(target == GameManager.playerTransform){
				
				AIAgent.Stop();
				
				state = EnemyState.guard;
				
				if(enemyType == EnemyType.EntTree){
					animation.CrossFade(combatAnimation.name);
				}else{
					animation.CrossFade(guardAnimation.name);
				}
				
				return;
			}
		}
		
		// safeGuard, Menu is opened, enemy keeps focusing and sometimes keeps dealing the same damages without dmage diferential
		// Plus it awesomely improves performance, we freeze the app while is not being used
		if(GameManager.playerScript.pauseMenuScript.mapPanelOpened){
			AIAgent.Stop();
			animation.Stop();
			return;
		}
		
		if(totalSpawnAnimations > 0 && imSpawning() && IsVisibleFromMainCamera()){
			
			//shadow
			if(shadowSize > 0 && shadow != null && shadow.enabled){
				shadow.enabled = false;
			}
			
			return;
		}
		
		// out of range of fired target
		if(target != GameManager.playerTransform){
			if(!target.gameObject.active){				
				target = GameManager.playerTransform;					
				if(multiWeaponRaycast.Length > 0){
					foreach(EnemyWeapon weapon in multiWeaponRaycast){
						weapon.Reset();
					}
				}else{
					if(weaponRaycast != null){
						weaponRaycast.Reset();
					}
				}
				return;
			}else if((1 << target.gameObject.layer) == enemyCanAttackLayer.value && alternativeTarget != null && alternativeTarget.imDead()){
				target = GameManager.playerTransform;					
				if(multiWeaponRaycast.Length > 0){
					foreach(EnemyWeapon weapon in multiWeaponRaycast){
						weapon.Reset();
					}
				}else{
					if(weaponRaycast != null){
						weaponRaycast.Reset();
					}
				}
				return;
			}
		}else if(GameManager.playerScript.thereAreObstacles() && Physics.Linecast(thisTransform.position, GameManager.playerTransform.position, out raycastHitObstacle, enemyCanAttackLayer)){
			
			// the player hides behind an obstacle that can be attacked, so target the obstacle instead
			CrossbowReceiveDamage crossbowReceiveDmg = raycastHitObstacle.transform.GetComponent<CrossbowReceiveDamage>();				
			if(crossbowReceiveDmg != null){					
				target = crossbowReceiveDmg.getRootTransform();					
				SpellInfo targetInfo = target.GetComponent<SpellInfo>();
				if(targetInfo != null){
					alternativeTarget = targetInfo.spellInfo;
				}				
			}
			
			return;
		}
		

		// Attack when neccesary
		if(distanceToTarget() <= stopDistance){
			
			AIAgent.Stop();
			
			// depending on the animation of the skinnedmesh
			animation.CrossFade(combatAnimation.name);
			
			lookTarget();
			
			float timeDifference = Time.time - lastTimeAttack;
			
			if(timeDifference >= attackRate){
				
				lastTimeAttack = Time.time;
				
				if(enemyClass == EnemyClass.melee){
					
					processAttack();
				
				}else if(enemyClass == EnemyClass.archer){
					
					processArcherAttack();
					
				}else if(enemyClass == EnemyClass.mage){
					
					processMageAttack();
				}
				
			}
			
			if(enemyClass == EnemyClass.melee && imAttackingAnim()){
				
				// perform raycast
				if(multiWeaponRaycast.Length > 0){
					// Each attack animation must have a matching multiWeaponRaycast entry at the
					// same index.
					if(multiWeaponRaycast[rndAttack] != null){
						multiWeaponRaycast[rndAttack].checkRaycastHit();
					}
				}else{
					if(weaponRaycast != null){
						weaponRaycast.checkRaycastHit();
					}
				}				
			}
			
		}else if(deactivateAfterDistance > 0 && distanceToTarget() >= deactivateAfterDistance){
			// deactivate enemy
			
			deactivateBattle();
		}
		// Running on the same place, its furious
		else{
			// Melee class
			if(enemyClass == EnemyClass.melee){
				// if visible from the camera
				if(IsVisibleFromMainCamera()){
					//shadow
					if(shadowSize > 0 && shadow != null && shadow.enabled == false){
						shadow.enabled = true;
					}
					
					if(!imAttackingAnim() && !imGettingDamage() && !imSpawning()){
						
						animation.CrossFade(runAnimation.name);
						
						AIAgent.SetDestination(target.position);
						
					}else{
						// perform raycast
						if(imAttackingAnim()){
							if(multiWeaponRaycast.Length > 0){
								if(multiWeaponRaycast[rndAttack] != null){
									multiWeaponRaycast[rndAttack].checkRaycastHit();
								}
							}else{
								if(weaponRaycast != null){
									weaponRaycast.checkRaycastHit();
								}
							}
						}
						
						AIAgent.Stop();
					}
					
				}else{
					//shadow
					if(shadowSize > 0 && shadow != null){
						shadow.enabled = false;
					}
					
					// reset state and redo if too far
					if(hasDeBuff(DeBuff.ice)){
						this.enabled = false;
						AIAgent.Stop();
						animation.Stop();
						return;
					}
					
					if(imSpawning()){
						AIAgent.Stop();
						if(state != EnemyState.dead){
							
							animation.Stop();
							
							animation.Play(runAnimation.name);
						}
					} else{
						AIAgent.SetDestination(target.position);
					}
				}
				
			}else if(enemyClass == EnemyClass.archer){
				
				if(!imAttackingAnim() && !imGettingDamage()){
					
					animation.CrossFade(guardAnimation.name);
					
					lookTarget();
				}
				
			}else if(enemyClass == EnemyClass.mage){
				
				if(!imAttackingAnim() && !imGettingDamage()){
					
					animation.CrossFade(guardAnimation.name);
					
					lookTarget();
				}
			}
			
		}
		
	}
}
