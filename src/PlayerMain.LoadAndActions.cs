/*
 * Restores the saved state of the scene being loaded into the live scene and handles the player's
 * context actions. The load methods take the scene record that matches GameManager.levelToLoad
 * from getSceneParams. They copy saved ids into the Character singleton's lists and find scene
 * objects by a name prefix plus id to deactivate, reposition or refill them. getSavedItem turns a
 * serialized item into a runtime ItemManager for loot, chests, weapons, action bar and inventory
 * loading. The other methods swap the offhand weapon, set the context button's label, icon and
 * invoked method, and run the chosen action, such as opening a chest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class PlayerMain : MonoBehaviour {
	
	/// <summary>
	/// Maps GameManager.levelToLoad to one of five scene records on the loaded save. Any other
	/// level value returns the freshly built, empty SceneWorld instead of null, so callers' null
	/// checks only catch a null record stored in the save.
	/// </summary>
	private protosave.SceneWorld getSceneParams(){
		protosave.SceneWorld _SceneToLoad = new protosave.SceneWorld();
		
		if (GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld){
			_SceneToLoad = SaveGame.GetInstance().loadedData.world;
		}else if (GameManager.levelToLoad == (int)GameManager.Scenes.Cave){
			_SceneToLoad = SaveGame.GetInstance().loadedData.caveScene;
		}else if (GameManager.levelToLoad == (int)GameManager.Scenes.Dungeon){
			_SceneToLoad = SaveGame.GetInstance().loadedData.dungeonScene;
		}else if (GameManager.levelToLoad == (int)GameManager.Scenes.Temple){
			_SceneToLoad = SaveGame.GetInstance().loadedData.templeScene;
		}else if (GameManager.levelToLoad == (int)GameManager.Scenes.FinalBoss){
			_SceneToLoad = SaveGame.GetInstance().loadedData.finalScene;
		}					
		
		return _SceneToLoad;
	}
		
	public void loadTraps(){
		// The list is cleared before the null check, so it ends up empty whenever the scene record
		// is missing.
		Character.GetInstance().trapDeactivated.Clear();
		
		protosave.SceneWorld _SceneToLoad = getSceneParams();
		
		if (_SceneToLoad == null){
			return;
		}
		
		if (_SceneToLoad.trapDeactivated != null){
			// Each saved id is recorded on Character even when no matching scene object exists.
			// For example, id 4 is applied to the object named "Trap 4".
			foreach(int mTrapId in _SceneToLoad.trapDeactivated){
				Character.GetInstance().trapDeactivated.Add(mTrapId);
				
				GameObject _Trap = GameObject.Find("Trap "+mTrapId);
				if (_Trap != null){
					// Only objects that are still active are switched off, together with their
					// children, using Unity's legacy active and SetActiveRecursively calls.
					if (_Trap.active){
						_Trap.SetActiveRecursively(false);
					}
				}
			}
		}
		
		if (_SceneToLoad.eatDeactivated != null){
			// Saved ids match scene objects named "Eat Trigger " followed by the id. Each id is
			// appended to Character.eatDeactivated as it is applied.
			foreach(int _eatId in _SceneToLoad.eatDeactivated){
				Character.GetInstance().eatDeactivated.Add(_eatId);
				
				GameObject _Eat = GameObject.Find("Eat Trigger "+_eatId);
				if (_Eat != null){
					if (_Eat.active){
						_Eat.SetActiveRecursively(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Respawns each saved loot drop from the "Effects" pool with the "Loot_Cooper" prefab at its
	/// saved position, rotated 275 degrees about X. The drop is parented under lootParentTransform
	/// and renamed to its saved lootName.
	/// </summary>
	public void loadLootDropped(){
		
		protosave.SceneWorld _SceneToLoad = getSceneParams();
		
		if (_SceneToLoad == null){
			return;
		}
			
		if (_SceneToLoad.lootDropped.Count > 0){			
			foreach(protosave.MyLoot _loot in _SceneToLoad.lootDropped){
				Transform mLootSpawned = PoolManager.Pools["Effects"].Spawn(PoolManager.Pools["Effects"].prefabs["Loot_Cooper"], 
																			(Vector3)_loot.position, 
																			Quaternion.Euler(new Vector3(275,0,0)));
				mLootSpawned.parent = lootParentTransform;
				mLootSpawned.name = _loot.lootName;
				TouchLoot mChestLoot = mLootSpawned.gameObject.GetComponent<TouchLoot>();
				
				// Only spawned objects with a TouchLoot component receive contents. The saved
				// quality integer is cast to ItemManager.LootType to pick the texture, then the
				// rebuilt item list is handed to defineLoot.
				if (mChestLoot != null){
					List<ItemManager> _content = new List<ItemManager>();
					foreach(protosave.MyItem _item in _loot.lootItems){
						_content.Add( getSavedItem(_item) );
					}
					
					mChestLoot.defineLootTexture((ItemManager.LootType)_loot.lootQuality);
					mChestLoot.defineLoot(_content);
				}
			}
		}		
	}
	
	public void loadChests(){
		// Character.myChests is emptied, then refilled through updateChestInfo from the saved
		// chest records. Chests are found in the scene as "Chest " plus the saved id.
		Character.GetInstance().myChests.Clear();
		
		protosave.SceneWorld _SceneToLoad = getSceneParams();
		if (_SceneToLoad == null){
			return;
		}
		
		if (_SceneToLoad.chest.Count > 0){
			foreach(protosave.MyChest _chestSave in _SceneToLoad.chest){
				GameObject _Chest = GameObject.Find("Chest "+_chestSave.id);
				if (_Chest != null){
					ChestInfo mChestInfo = _Chest.GetComponent<ChestInfo>();
					
					if (mChestInfo != null){
						// Restores the looted flag on the chest component; the second argument is
						// passed as false on load.
						mChestInfo.updateChest(_chestSave.wasLooted, false);
					}
					
					// Unlooted chests get their saved contents rebuilt with getSavedItem. Looted
					// chests are registered on Character with null contents.
					if (!_chestSave.wasLooted){
						List<ItemManager> _content = new List<ItemManager>();
						foreach(protosave.MyItem _item in _chestSave.chestContent){
							_content.Add( getSavedItem(_item) );
						}
						
						Character.GetInstance().updateChestInfo(_chestSave.id, _chestSave.wasLooted, _content);
						// autoDefineLoot runs before itemLoot is cleared and replaced, so the
						// saved contents overwrite whatever autoDefineLoot produced.
						mChestInfo.touchableLoot.autoDefineLoot();
						mChestInfo.touchableLoot.itemLoot.Clear();
						mChestInfo.touchableLoot.itemLoot = _content;
						mChestInfo.deactivateOpenAction();
					}else{
						Character.GetInstance().updateChestInfo(_chestSave.id, _chestSave.wasLooted, null);						
					}
					
					// Both the looted and the unlooted branch end with openChestOnLoad.
					mChestInfo.openChestOnLoad();
				}//fim if chest
			}//fim foreach
		}//fim if chests diferente de null
	}
	
	public void loadPermanentEnemiesKilleds(){
		Character.GetInstance().permanentEnemiesKilled.Clear();
		
		protosave.SceneWorld _SceneToLoad = getSceneParams();
		if (_SceneToLoad == null){
			return;
		}
		
		if (_SceneToLoad.permanentEnemyKilled != null && _SceneToLoad.permanentEnemyKilled.Count > 0){
			foreach(protosave.PermanentEnemyKilled _enemyKilled in _SceneToLoad.permanentEnemyKilled){
				// Kills are stored as (enemyType, enemyId) pairs. The Contains check keeps one
				// entry per pair, even if the save lists it twice.
				KeyValuePair<int, int> kPair = new KeyValuePair<int, int>(_enemyKilled.enemyType, _enemyKilled.enemyId);
				if ( !Character.GetInstance().permanentEnemiesKilled.Contains(kPair)){
					Character.GetInstance().permanentEnemiesKilled.Add( kPair );
				}
				
				EnemyAI.EnemyType _type = (EnemyAI.EnemyType)_enemyKilled.enemyType;
				
				// Only GoldenKnight kills have a scene object switched off, found as "Golden
				// Knight " plus the id. Other types are only recorded.
				if (_type == EnemyAI.EnemyType.GoldenKnight){
					GameObject mGoldenKnight = GameObject.Find("Golden Knight "+_enemyKilled.enemyId);
					if (mGoldenKnight != null){
						if (mGoldenKnight.active){
							mGoldenKnight.SetActiveRecursively(false);
						}
					}
				}
			}//fim foreach
		}
	}
	
	public void changeToThisOffhandWeapon(ItemManager.ItemName weaponName){
		// Does nothing while the current offhand still holds ammo (quantity above zero).
		if(Character.GetInstance().offhandWeapon.quantity > 0)
		    return;
		
		int mSlot = Character.GetInstance().getInventorySlotExistingWeapon(weaponName);
		// -1 means the weapon is not in the inventory. When it is found, the inventory reference
		// becomes the offhand and its slot is nulled, so the weapon is moved rather than
		// duplicated.
		if (mSlot != -1){			
			Character.GetInstance().offhandWeapon = Character.GetInstance().inventoryList[mSlot] as Weapon;
			setSlotTexture(ammoIcon, Character.GetInstance().offhandWeapon.iconId);
			Character.GetInstance().updateAmmoTextValue();
			Character.GetInstance().inventoryList[mSlot] = null;
		}
		
		int mArraySlot = Character.GetInstance().getWeaponArraySlotExistingWeapon(weaponName);
		// The matching weaponsList entry is also cleared so the weapon is not listed twice.
		if (mArraySlot != -1){	
			Character.GetInstance().weaponsList[mArraySlot] = null;
		}
	}
	
	public void changeOffhandWeapon(){
		// With a pause panel open, only the projectile popup is shown and no swap happens.
		if (pauseMenuScript.anyPanelOpened() ){
			pauseMenuScript.showPopupProjectiles();
			return;
		}
		
		ItemManager mOffhand = Character.GetInstance().offhandWeapon;
		
		Weapon mNextWeapon = Character.GetInstance().getNextOffhandWeaponSwitcher();
		if (mNextWeapon == null){
			// When there is no next weapon, players at level 6 or below get the projectile popup,
			// and higher levels only hear interface sound 0.
			if (Character.GetInstance().level <= 6){
				pauseMenuScript.showPopupProjectiles();
			}else{
				effectManagerScript.playInterfaceSFX(0);
			}
			return;
		}
		
		effectManagerScript.playInterfaceSFX(6);
		
		ItemManager mItemNext = mNextWeapon;
		// The slot that held the next weapon takes the old offhand, making this a swap. A spent
		// offhand (quantity 0 or less) is dropped instead. For example, with an empty offhand and
		// the next weapon in slot 5, slot 5 becomes null.
		int mSlot = Character.GetInstance().getInventorySlotExistingWeapon(mItemNext.itemName);
		if (mSlot != -1){
			if (mOffhand.quantity <= 0){
				Character.GetInstance().inventoryList[mSlot] = null;
			}else{
				Character.GetInstance().inventoryList[mSlot] = mOffhand;
			}
		}
		
		int mArraySlot = Character.GetInstance().getWeaponArraySlotExistingWeapon(mItemNext.itemName);
		// Applies the same swap-or-drop rule to the weaponsList entry of the next weapon.
		if (mArraySlot != -1){
			if (mOffhand.quantity <= 0){
				Character.GetInstance().weaponsList[mArraySlot] = null;
			}else{
				Character.GetInstance().weaponsList[mArraySlot] = mOffhand;
			}
		}
		
		Character.GetInstance().offhandWeapon = mNextWeapon;
		setSlotTexture(ammoIcon, mNextWeapon.iconId);
		
		Character.GetInstance().updateAmmoTextValue();
	}
	
	public void loadNPCInfo(){
		// Every saved NPC is registered through addOrUpdateNPCInfo, even when no scene object with
		// that exact name exists.
		Character.GetInstance().npcInfo.Clear();
		
		protosave.SceneWorld _SceneToLoad = getSceneParams();
		if (_SceneToLoad == null){
			return;
		}
		bool _erynFound = false;
		if (_SceneToLoad.myNPCInfo != null){
			foreach(protosave.MyNPCInfo _NPC in _SceneToLoad.myNPCInfo){
				Character.GetInstance().addOrUpdateNPCInfo(_NPC.name, _NPC.currentConversation, _NPC.canTalk, (Vector3)_NPC.npcPos, (Quaternion)_NPC.npcRot);
				
				GameObject mNPC = GameObject.Find(_NPC.name);
				if (mNPC != null){
					// The flag is set only when an object named "Eryn" is actually found in the
					// scene.
					if (_NPC.name == "Eryn")
						_erynFound = true;
					
					NPCConversation _Conversation = mNPC.GetComponent<NPCConversation>();
					if (_Conversation != null){
						_Conversation.currentConversation = _NPC.currentConversation;
					}
					
					NPCScript _Script = mNPC.GetComponent<NPCScript>();
					if (_Script != null){
						_Script.canTalk = _NPC.canTalk;
					}
					
					// GetComponent<Transform> returns the same Transform as mNPC.transform.
					Transform _Transform = mNPC.GetComponent<Transform>();
					if (_Transform != null){
						// NPCActions and the NavMeshAgent are disabled before the saved position
						// and rotation are written, so the transform is set directly instead of
						// being driven by the agent.
						NPCActions _Actions = _Transform.GetComponent<NPCActions>();
						if (_Actions != null){
							_Actions.enabled = false;
						}
						
						NavMeshAgent _Agent = _Transform.GetComponent<NavMeshAgent>();
						if (_Agent != null){
							_Agent.enabled = false;
						}
						
						_Transform.position = (Vector3)_NPC.npcPos;
						_Transform.rotation = (Quaternion)_NPC.npcRot;
					}					
				}
			}
		}
		
		// If Eryn was not restored from the save into the scene, updateEryn is called.
		if (!_erynFound)
			updateEryn();
	}
	
	private Quest findQuest(int _questName){
		// Quest ids arrive as integers and are cast to Quest.QuestName; the none value yields
		// null.
		if (_questName == (int)Quest.QuestName.none){
			return null;
		}
		
		Quest.QuestName _myQuestName = (Quest.QuestName)_questName;
		
		// The scene's own QuestManager quest is preferred. Otherwise a new Quest is built from the
		// Character's quest of that name, which makes it a separate object from the stored one.
		QuestManager _Manager = allQuests.Find(i => i.currentQuest.questName == _myQuestName);
		if (_Manager == null) {
			return new Quest (Character.GetInstance().findQuestByName(_myQuestName));
		}
		return _Manager.currentQuest;
	}
	
	private void loadCheckpoints(){
		Character.GetInstance().checkpoints.Clear();
		
		protosave.SceneWorld mSceneToLoad = getSceneParams();
		if (mSceneToLoad == null){
			return;
		}
		
		if (mSceneToLoad.lastCheckpointPos != null){
			// A separate transform marks the last checkpoint at the saved spot, so it stays put
			// when the player moves.
			GameManager.lastCheckpoint = new GameObject("Last Checkpoint").transform;
			GameManager.lastCheckpoint.position = (Vector3)mSceneToLoad.lastCheckpointPos;
			GameManager.lastCheckpoint.rotation = (Quaternion)mSceneToLoad.lastCheckpointRot;
		}
		
		int mId = 0;
		// Rotations are read by the same index as positions, so checkpointsRot must be at least as
		// long as checkpointsPos.
		if (mSceneToLoad.checkpointsPos != null){
			foreach(protosave.MyVector3 mCheckPointPos in mSceneToLoad.checkpointsPos){			
				Character.GetInstance().addCheckpoint((Vector3)mCheckPointPos, (Quaternion)mSceneToLoad.checkpointsRot[mId]);
				mId++;
			}	
		}
	}
	
	private void loadScenePlayerPosition(){
		
		protosave.SceneWorld mSceneToLoad = getSceneParams();
		
		// The spawn point is used only when the scene record is null. Unknown levels still get an
		// empty record from getSceneParams.
		if (mSceneToLoad != null) {
			thisTransform.position = (Vector3)mSceneToLoad.playerTransformPos;
			thisTransform.rotation = (Quaternion)mSceneToLoad.playerTransformRot;
		} else {
			thisTransform.position = spawnPoint.position;
			thisTransform.rotation = spawnPoint.rotation;
		}
		// Nearby enemies are checked in a coroutine after the player has been placed.
		StartCoroutine(checkNearEnemiesEndOfFrame());
	}
	
	private void loadLocalQuests(){
		// Before Character is inited, a null or empty currentQuests list ends loading here.
		if (!Character.GetInstance().inited){
			if (Character.GetInstance().currentQuests == null ||( Character.GetInstance().currentQuests != null && Character.GetInstance().currentQuests.Length == 0)){
				return;
			}
		}
			
		foreach (Quest _quest in Character.GetInstance().currentQuests){
			// Only quests whose scene level matches the level being loaded activate the objects of
			// their "Quest " QuestManager.
			if (_quest != null && (_quest.questSceneLevel == GameManager.levelToLoad)){
				GameObject _QuestObj = GameObject.Find ("Quest "+_quest.questName);
				
				QuestManager _QuestManager = null;
				if (_QuestObj != null){
					_QuestManager = _QuestObj.GetComponent<QuestManager>();
					if (_QuestManager != null){
						_QuestManager.activateAllQuestObjects();
					}
				}
			}
		}
	}
	
	private void loadQuests(){
		// The current quest is restored first, then the saved completed quests are merged into
		// Character through addQuestCompleted.
		Character.GetInstance().currentQuest = findQuest(SaveGame.GetInstance().loadedData.currentQuest);
		
		if (SaveGame.GetInstance().loadedData.questCompleted != null){
			foreach(protosave.MyQuestCompleted _qCompleted in SaveGame.GetInstance().loadedData.questCompleted){
				if (_qCompleted != null){
					Character.GetInstance().addQuestCompleted(_qCompleted.questName, _qCompleted.questSceneLevel );
				}
			}
		}
		
		if (Character.GetInstance().questCompleted.Count > 0){
			// Completed pairs are (quest id, scene level), sorted by id, so completion actions run
			// in ascending quest order. For example, (7,2) and (3,2) run quest 3, then quest 7.
			Character.GetInstance().questCompleted.Sort(ComparerKeyValuePair);
			
			foreach(KeyValuePair<int, int> _qCompleted in Character.GetInstance().questCompleted ){
				if (_qCompleted.Value == GameManager.levelToLoad){
					GameObject _QuestObj = GameObject.Find ("Quest "+_qCompleted.Key);
					
					QuestManager _QuestManager = null;
					if (_QuestObj != null){
						_QuestManager = _QuestObj.GetComponent<QuestManager>();
						if (_QuestManager != null){
							_QuestManager.activateOtherActivatorsAlwaysEnabled();
						}
					}
					
					// Completed quests in this level are marked completed, run their completion
					// actions and then deactivate their objects.
					Quest _CompletedQuest = findQuest(_qCompleted.Key);
					
					_CompletedQuest.setQuestCompleted(true);
					_CompletedQuest.actionsWhenQuestCompleted(true);
					_CompletedQuest.activateObjects(false);
				}
			}
		}
		
		foreach(protosave.MyCurrentQuests _qSave in SaveGame.GetInstance().loadedData.currentQuests){
			// Entries with isNull set are skipped. Each remaining saved quest is rebuilt through
			// findQuest with its saved scene level and objective state, then added to Character.
			if (_qSave != null && _qSave.isNull == false){
				Quest _newQuest = new Quest();
				_newQuest = findQuest(_qSave.questName);
				_newQuest.questSceneLevel = _qSave.questSceneLevel;
				
				// Quest objects are activated only for quests that belong to the level being
				// loaded.
				if (_qSave.questSceneLevel == GameManager.levelToLoad){
					_newQuest.activateObjects(true);
				}
				
				_newQuest.questObjectiveAccomplished = _qSave.questObjectiveAccomplished;
				
				if ( _qSave.questSceneLevel == GameManager.levelToLoad &&
					_qSave.questObjectiveAccomplishedId != null && 
					_qSave.questObjectiveAccomplishedId.Count > 0){
					
					GameObject _QuestObj = GameObject.Find(("Quest "+_qSave.questName));
					
					QuestManager _QuestManager = null;
					if (_QuestObj != null){
						_QuestManager = _QuestObj.GetComponent<QuestManager>();
						if (_QuestManager != null){
							_QuestManager.activateAllQuestObjects();
						}
					}
					_newQuest.objectiveAccomplishedId = new List< KeyValuePair<int, bool> >();
					
					int mIndex = 0;
					// Objective ids are paired with questObjectiveAccomplishedActive by index. For
					// example, ids [2,5] with flags [true,false] give (2,true) and (5,false), and
					// each pair is stored on the quest and passed to deactivateQuestObject.
					List<int> mQObjectivesAccomplishedId = new List<int>(_qSave.questObjectiveAccomplishedId);
					if (mQObjectivesAccomplishedId.Count > 0){
						foreach(int _qObject in mQObjectivesAccomplishedId ){
							KeyValuePair< int, bool> _qObj = new KeyValuePair<int, bool> (_qObject, _qSave.questObjectiveAccomplishedActive[mIndex]);
							_newQuest.objectiveAccomplishedId.Add(_qObj);
							
							_QuestManager.deactivateQuestObject(_qObj.Key,_qObj.Value);
							mIndex++;
						}
					
						// After the per-objective calls, the full saved id list goes to
						// hidePendingObjects.
						_QuestManager.hidePendingObjects(_qSave.questObjectiveAccomplishedId);
					}
				}
				
				Character.GetInstance().addQuest( _newQuest);
			}
		}
	}
	
	/// <summary>
	/// Orders pairs by Key in ascending order and ignores Value.
	/// </summary>
	private int ComparerKeyValuePair(KeyValuePair<int, int> a, KeyValuePair<int, int> b)
	{
	    return a.Key.CompareTo(b.Key);
	}

	private void loadSpells(){
		// Each saved spell is added by name unless Character already has it, so the spell is not
		// added twice.
		foreach(protosave.MyItem _spell in SaveGame.GetInstance().loadedData.currentSpells){
			ItemManager.ItemName _name = (ItemManager.ItemName)_spell.itemName;
			if (Character.GetInstance().iveThisSpellByName(_name) == false){
				Character.GetInstance().addItemByName(_name, ItemManager.ItemType.Spell);
			}
		}
	}
	
	private void loadPendingSpells(){
		foreach(protosave.PendingSpell _spell in SaveGame.GetInstance().loadedData.pendingSpells){
			// Only entries needing more than zero points are restored. They update only spells
			// that getSpellByName finds, then are registered as pending on Character.
			if (_spell.requiredPoints > 0){
				Spell _CharacterSpell = Character.GetInstance().getSpellByName((ItemManager.ItemName)_spell.name);
				if (_CharacterSpell != null){
					_CharacterSpell.pointsRequiredToUnlock = _spell.requiredPoints;
					Character.GetInstance().addPendingSpell(_spell.name, _spell.requiredPoints);
				}
			}
		}
	}
	
	private void loadDebuffs(){
		// Each debuff is restarted on its own, so several can be active at once.
		if (SaveGame.GetInstance().loadedData.poisoned){
			startPoison(true);
		}

		if (SaveGame.GetInstance().loadedData.cursed){
			startCurse(true);
		}

		if (SaveGame.GetInstance().loadedData.ice){
			startIce(true);
		}		
	}
	
	private void loadEquippedWeapons(){
		// Main and offhand are rebuilt from the save, added through addItem and cast with as. A
		// non-Weapon result becomes null before setMainWeapon or setOffhandWeapon.
		ItemManager _MainItem = getSavedItem (SaveGame.GetInstance().loadedData.mainWeapon);
		Weapon _MainWeapon = Character.GetInstance().addItem(_MainItem) as Weapon;
		Character.GetInstance().setMainWeapon(_MainWeapon);
		
		ItemManager _OffhandItem = getSavedItem (SaveGame.GetInstance().loadedData.offhandWeapon);
		Weapon _OffhandWeapon = Character.GetInstance().addItem(_OffhandItem) as Weapon;
		Character.GetInstance().setOffhandWeapon(_OffhandWeapon);		
	}
	
	
	private void loadWeaponsArray(){
		// The saved count is capped at MAX_INVENTORY_SLOTS. Each slot read is nulled first, and
		// slots past the saved count keep their earlier contents.
		int _WeaponsCount = SaveGame.GetInstance().loadedData.weaponsList.Count;
		if ( _WeaponsCount > Character.MAX_INVENTORY_SLOTS ){
			_WeaponsCount = Character.MAX_INVENTORY_SLOTS;
		}
		
		for(int i = 0; i < _WeaponsCount; i++){
			Character.GetInstance().weaponsList[i] = null;
			if (!SaveGame.GetInstance().loadedData.weaponsList[i].isNull){
				ItemManager _Weapon = getSavedItem(SaveGame.GetInstance().loadedData.weaponsList[i]);
				Character.GetInstance().weaponsList[i] = _Weapon;
			}
		}		
	}
	
	//Carregar Action Bar
	private void loadActionBar(){
		// Save index i maps to slot number i+1 in addItemOnSlot, while actionBarSlots is indexed
		// by i itself.
		int _BottomActionCount = SaveGame.GetInstance().loadedData.bottomSlots.Count;
		
		for(int i = 0; i < _BottomActionCount; i++){
			protosave.MyItem _BottomItem = SaveGame.GetInstance().loadedData.bottomSlots[i];
			if (!_BottomItem.isNull){
				
				Character.GetInstance().addItemOnSlot( getSavedItem(_BottomItem), (i+1) );
				
				// A saved cooldown is written after the item is placed, then the slot's cooldown
				// display is refreshed.
				if (_BottomItem.currentCooldown > 0){
					Character.GetInstance().actionBarSlots[i].currentItemSlot.currentItem.currentCooldown = _BottomItem.currentCooldown;
					
					Character.GetInstance().actionBarSlots[i].updateCooldown(true);					
				}
			}
			
		}
	}
	
	private void loadInventory(){
		// The inventory is resized first when the current maximum exceeds the constant. The saved
		// count is then capped at that maximum, for example 25 saved entries with a maximum of 20
		// reads only 20.
		int _CurrentMaxInventorySlots = Character.GetInstance().getMaxInv();
		if (_CurrentMaxInventorySlots > Character.MAX_INVENTORY_SLOTS){
			Character.GetInstance().resizeInventory(_CurrentMaxInventorySlots);
		}
		
		int _InventoryCount = SaveGame.GetInstance().loadedData.inventoryList.Count; 
		
		if (_InventoryCount > _CurrentMaxInventorySlots){
			_InventoryCount = _CurrentMaxInventorySlots;
		}
		
		for(int i = 0; i < _InventoryCount; i++){
			// Only non-null saved entries are written. Slots whose saved entry is null keep their
			// earlier contents.
			if (!SaveGame.GetInstance().loadedData.inventoryList[i].isNull){				
				ItemManager _Item = getSavedItem( SaveGame.GetInstance().loadedData.inventoryList[i] );
				Character.GetInstance().inventoryList[i] = _Item;
			}
		}
	}
	
	/*
	 * Retorna um item carregado de uma seriação
	 * */
	public ItemManager getSavedItem(protosave.MyItem _item){
		// Spells come back as the Character's own spell object. Other items are looked up by
		// procedence: Loot items by type and quality, Store and Other items by name. Without a
		// match the result is null.
		ItemManager mItemLookup = null;
		ItemManager mItemReturned = null;
		
		if (_item.itemType == (int)ItemManager.ItemType.Spell){
			mItemReturned = Character.GetInstance().getSpellByName((ItemManager.ItemName)_item.itemName);
		}else{
			if (_item.itemProcedence == (int)ItemManager.Procedence.Loot){//Item category = Weapon or Item
				if (_item.itemType == (int)ItemManager.ItemType.Weapon){//Weapon
					mItemLookup = Character.GetInstance().getWeaponByLoad(_item.itemName, _item.itemQuality);
				}else if (_item.itemType == (int)ItemManager.ItemType.Item){//Item
					mItemLookup = Character.GetInstance().getItemByLoad(_item.itemName, _item.itemQuality);
				}			
			}else if (_item.itemProcedence == (int)ItemManager.Procedence.Store){//Store item
				mItemLookup = Character.GetInstance().getStoreItemByLoad(_item.itemName);
			}else if (_item.itemProcedence == (int)ItemManager.Procedence.Other){
				mItemLookup = Character.GetInstance().getOtherItemByLoad(_item.itemName);
			}
			
			if (mItemLookup != null){
				// A copy is made first, but for Weapon and Item types the returned reference is
				// replaced by the looked-up object itself, with the saved bonus written onto it.
				mItemReturned = new ItemManager(mItemLookup);
				if (_item.itemType == (int)ItemManager.ItemType.Weapon){//Weapon
					Weapon mWeapon = (Weapon)mItemLookup;
					mWeapon.damageBonif = _item.damageBonif;
					mItemReturned = mWeapon;
				}else if (_item.itemType == (int)ItemManager.ItemType.Item){//Item
					Item mItem = (Item)mItemLookup;
					
					// For Gold, the saved damageBonif field holds magicAttributeValue.
					if (mItemLookup.itemName == ItemManager.ItemName.Gold){
						mItem.magicAttributeValue = _item.damageBonif;
					}
					mItemReturned = mItem;
				}
				// The saved quantity is set on whichever object is returned.
				mItemReturned.quantity = _item.quantity;
			}
		}
		mItemLookup = null;
		return mItemReturned;
	}
	
	
	
	
	private IEnumerator invokeA(){
		// Waits until the end of the current frame before calling pauseMenuScript.s1.
		yield return new WaitForEndOfFrame();
		
		pauseMenuScript.s1();
	}
	
	public bool canDoItWithDebuff(){
		// Returns false when any debuff is active and shows one message, checked in the order
		// poison (140), curse (141), ice (142).
		if (Character.GetInstance().poisoned || Character.GetInstance().cursed || Character.GetInstance().ice){
			if (Character.GetInstance().poisoned){
				showPanelTextNoBorder(140);				
			}else if ( Character.GetInstance().cursed ){
				showPanelTextNoBorder(141);
			}else if ( Character.GetInstance().ice ){
				showPanelTextNoBorder(142);
			}
			return false;
		}
		return true;
	}
	
	public void showTalkButton(TypeAction _action, int _id = 0){
		// The label is reset first, so an action with no branch shows blank text. It still keeps
		// any earlier methodToInvoke.
		talkButton.Text = string.Empty;
		
		// Each branch sets the label from a translation id, the method name both buttons invoke
		// and an actionIcon index. Read, Eat and Look also store _id in translationToRead.
		if ( _action == TypeAction.Talk){
			talkButton.Text = Translations.GetInstance().getText(50);
			
			talkButton.methodToInvoke = "startTalking";			
			
			talkIconButton.SetTexture( actionIcon[0] );
			talkIconButton.methodToInvoke = "startTalking";
		}else if ( _action == TypeAction.Pray){	
			talkButton.Text = Translations.GetInstance().getText(67);
			
			talkButton.methodToInvoke = "startPraying";			
			
			talkIconButton.SetTexture( actionIcon[1] );
			talkIconButton.methodToInvoke = "startPraying";
		}else if ( _action == TypeAction.Read){
			translationToRead = _id;
			talkButton.Text = Translations.GetInstance().getText(72);
			
			talkButton.methodToInvoke = "startReading";			
			
			talkIconButton.SetTexture( actionIcon[2] );
			talkIconButton.methodToInvoke = "startReading";
		}else if ( _action == TypeAction.Eat){
			translationToRead = _id;
			talkButton.Text = Translations.GetInstance().getText(80);			
			
			talkButton.methodToInvoke = "startEating";
			
			talkIconButton.SetTexture( actionIcon[3] );
			talkIconButton.methodToInvoke = "startEating";
		}else if ( _action == TypeAction.Hang){
			talkButton.Text = Translations.GetInstance().getText(90);			
			
			talkButton.methodToInvoke = "startHanging";
			
			talkIconButton.SetTexture( actionIcon[0] );
			talkIconButton.methodToInvoke = "startHanging";
		}else if ( _action == TypeAction.Open){
			talkButton.Text = Translations.GetInstance().getText(91);			
			
			talkButton.methodToInvoke = "startOpen";
			
			talkIconButton.SetTexture( actionIcon[4] );
			talkIconButton.methodToInvoke = "startOpen";
		}else if ( _action == TypeAction.Look){
			translationToRead = _id;
			talkButton.Text = Translations.GetInstance().getText(94);
			
			talkButton.methodToInvoke = "startLooking";
			
			talkIconButton.SetTexture( actionIcon[2] );
			talkIconButton.methodToInvoke = "startLooking";
		}else if (_action == TypeAction.Prompt){
			talkButton.Text = Translations.GetInstance().getText(50);			
			
			talkButton.methodToInvoke = "startPrompt";
			
			talkIconButton.SetTexture( actionIcon[0] );
			talkIconButton.methodToInvoke = "startPrompt";
		} else if (_action == TypeAction.OpenTrap){
			talkButton.Text = Translations.GetInstance().getText(91);			
			
			talkButton.methodToInvoke = "startOpenTrap";
			
			talkIconButton.SetTexture( actionIcon[5] );
			talkIconButton.methodToInvoke = "startOpenTrap";
		} else if (_action == TypeAction.ClearPest){
			// ClearPest has its own label (150) but uses the OpenTrap method and icon.
			talkButton.Text = Translations.GetInstance().getText(150);			
			
			talkButton.methodToInvoke = "startOpenTrap";
			
			talkIconButton.SetTexture( actionIcon[5] );
			talkIconButton.methodToInvoke = "startOpenTrap";
		}
		
		if (panelTalkButtonManager != null) {
			panelTalkButtonManager.BringIn("Panel Talk Button");
		}
	}
	
	public void hideTalkButton(){
		if (panelTalkButtonManager != null) {
			panelTalkButtonManager.Dismiss();
		}
		
		// Only the text button's method is cleared. The icon button keeps its methodToInvoke.
		talkButton.methodToInvoke = null;
	}
	
	
	public void startReading(){
		// Sets reading mode and clears the last NPC before entering the shared talking flow.
		readingMode = true;
		unsetLastNPC();
		startTalking();
	}
	
	public void startOpen(){	
		// Without a chest script nothing happens, not even the click sound.
		if (chestInfoScript == null) return;
		effectManagerScript.playClickSFX();
		
		// A debuff closes the button panel and stops the chest from opening.
		if (!canDoItWithDebuff()){
			panelTalkButtonManager.DismissImmediate();
			return;
		}
		
		panelTalkButtonManager.DismissImmediate();
		if (chestInfoScript.requireKey){
			// A GoldenKey in the inventory is consumed. Otherwise a key on the action bar is used
			// through its slot button with the player's pressEvt.
			if (Character.GetInstance().hasItem(ItemManager.ItemName.GoldenKey)){
				Item goldenKey = Character.GetInstance().getItemByName(ItemManager.ItemName.GoldenKey) as Item;
				Character.GetInstance().consumeItem( ref goldenKey);
				
				effectManagerScript.playInterfaceSFX(22);//SFX character key chest
				chestInfoScript.openChest();
							
				if (chestInfoScript.touchableLoot != null){
					chestInfoScript.touchableLoot.autoDefineLoot();
				}
			}else{
				int _ItemSlot = Character.GetInstance().isOnActionBarSlotByName(ItemManager.ItemName.GoldenKey);
				if (_ItemSlot != -1){
					Character.GetInstance().actionBarSlots[_ItemSlot].parseSlotButton( ref GameManager.playerScript.pressEvt );
					effectManagerScript.playInterfaceSFX(22);//SFX character key chest
					chestInfoScript.openChest();
					
					if (chestInfoScript.touchableLoot != null){
						chestInfoScript.touchableLoot.autoDefineLoot();
					}
				}else{
					// With no key anywhere, sound 21 and text 92 play, and the voice line follows
					// 0.5 seconds later.
					effectManagerScript.playInterfaceSFX(21);//SFX character no key chest
					showPanelTextNoBorder(92);					
					StartCoroutine( playCannotOpenSFX(0.5f) );
				}				
			}
		}else{
			// Chests that need no key open directly. Every opening path plays sound 22, then fills
			// any touchable loot with autoDefineLoot.
			effectManagerScript.playInterfaceSFX(22);
			chestInfoScript.openChest();
			
			if (chestInfoScript.touchableLoot != null){
				chestInfoScript.touchableLoot.autoDefineLoot();
			}
		}
	
	}
	
	private IEnumerator playCannotOpenSFX(float _delay){
		// A delay of zero or less plays the voice line in the same frame.
		if (_delay > 0){
			yield return new WaitForSeconds(_delay);
		}
		effectManagerScript.playVoiceSFXCannotOpen();
	}
	
	
	public void startHanging(){
		// Like startReading but without reading mode, and it closes the button panel at once.
		effectManagerScript.playClickSFX();
		panelTalkButtonManager.DismissImmediate();
		unsetLastNPC();
		startTalking();
	}
	
	public void startPrompt(){
		// Unlike startHanging, the last NPC is kept, so talking continues with it.
		effectManagerScript.playClickSFX();
		panelTalkButtonManager.DismissImmediate();
		startTalking();
	}
}
