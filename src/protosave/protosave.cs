using System.Collections.Generic;
using UnityEngine;

// The save-file types that MySerializer writes and reads, field by field. Zero, false and null are
// never written, so a field absent from a save keeps the value set here: scalars start at zero,
// lists start empty and single sub-objects start null (a null scene means no saved data for it).
namespace protosave
{
	public class SaveData
	{
		public int currentLevel;
		public string name;
		public float experience;
		public int level;
		public int skillPoints;
		public bool fastDeactivateTraps;
		public float maxHealth;
		public float health;
		public int strength;
		public int dexterity;
		public int resistance;
		public int curseResistance;
		public int color;
		public int currentQuest;
		public List<MyCurrentQuests> currentQuests = new List<MyCurrentQuests>();
		public List<MyQuestCompleted> questCompleted = new List<MyQuestCompleted>();
		public MyItem mainWeapon;
		public MyItem offhandWeapon;
		public List<MyItem> currentSpells = new List<MyItem>();
		public List<MyItem> currentWeapons = new List<MyItem>();
		public List<MyItem> currentItems = new List<MyItem>();
		public List<MyItem> inventoryList = new List<MyItem>();
		public List<MyItem> weaponsList = new List<MyItem>();
		public int totalEnemiesKilled;
		public int lastLevelStrengthUp;
		public int lastLevelResistanceUp;
		public int lastLevelDexterityUp;
		public bool poisoned;
		public bool cursed;
		public bool ice;
		public List<MyItem> bottomSlots = new List<MyItem>();
		public string did;
		public SceneWorld world;
		public SceneWorld caveScene;
		public SceneWorld dungeonScene;
		public SceneWorld templeScene;
		public SceneWorld finalScene;
		public List<PendingSpell> pendingSpells = new List<PendingSpell>();
		
		public SaveData() {}
	}
	
	/// <summary>
	/// The saved state of one scene.
	/// </summary>
	public class SceneWorld
	{
		public List<MyVector3> checkpointsPos = new List<MyVector3>();
		public List<MyQuaternion> checkpointsRot = new List<MyQuaternion>();
		public List<int> trapDeactivated = new List<int>();
		public List<MyNPCInfo> myNPCInfo = new List<MyNPCInfo>();
		public List<PermanentEnemyKilled> permanentEnemyKilled = new List<PermanentEnemyKilled>();
		public MyVector3 playerTransformPos;
		public MyQuaternion playerTransformRot;
		public MyVector3 lastCheckpointPos;
		public MyQuaternion lastCheckpointRot;
		public List<MyLoot> lootDropped = new List<MyLoot>();
		public List<int> eatDeactivated = new List<int>();
		public List<MyChest> chest = new List<MyChest>();
		
		public SceneWorld() {}
	}
	
	public class MyChest
	{
		public int id;
		public bool wasLooted;
		public List<MyItem> chestContent = new List<MyItem>();
		
		public MyChest() {}
		
		public MyChest(int id, bool wasLooted)
		{
			this.id = id;
			this.wasLooted = wasLooted;
		}
		
		public MyChest(int id, bool wasLooted, List<MyItem> chestContent)
		{
			this.id = id;
			this.wasLooted = wasLooted;
			this.chestContent = chestContent;
		}
	}
	
	public class MyCurrentQuests
	{
		public int questSceneLevel;
		public int questName;
		public int questObjectiveAccomplished;
		public bool isNull;
		public List<int> questObjectiveAccomplishedId = new List<int>();
		public List<bool> questObjectiveAccomplishedActive = new List<bool>();
		
		public MyCurrentQuests() {}
	}
	
	public class MyItem
	{
		public int itemName;
		public int itemType;
		public int itemQuality;
		public int itemProcedence;
		public float damageBonif;
		public int quantity;
		public bool isNull;
		public float currentCooldown;
		
		public MyItem() {}
	}
	
	public class MyLoot
	{
		public string lootName;
		public List<MyItem> lootItems = new List<MyItem>();
		public MyVector3 position;
		public int lootQuality;
		
		public MyLoot() {}
	}
	
	public class MyNPCInfo
	{
		public string name;
		public int currentConversation;
		public bool canTalk;
		public MyVector3 npcPos;
		public MyQuaternion npcRot;
		
		public MyNPCInfo() {}
		
		public MyNPCInfo(string name, int currentConversation, bool canTalk, MyVector3 npcPos, MyQuaternion npcRot)
		{
			this.name = name;
			this.currentConversation = currentConversation;
			this.canTalk = canTalk;
			this.npcPos = npcPos;
			this.npcRot = npcRot;
		}
	}
	
	public class MyQuestCompleted
	{
		public int questSceneLevel;
		public int questName;
		
		public MyQuestCompleted() {}
	}
	
	public class PendingSpell
	{
		public int name;
		public int requiredPoints;
		
		public PendingSpell() {}
	}
	
	/// <summary>
	/// A kill kept for good, keyed by enemy type and id (ids are unique only within one type).
	/// </summary>
	public class PermanentEnemyKilled
	{
		public int enemyType;
		public int enemyId;
		
		public PermanentEnemyKilled() {}
		
		public PermanentEnemyKilled(int enemyType, int enemyId)
		{
			this.enemyType = enemyType;
			this.enemyId = enemyId;
		}
	}
	
	/// <summary>
	/// A saved Vector3; converts both ways with an explicit cast.
	/// </summary>
	public class MyVector3
	{
		public float x;
		public float y;
		public float z;
		
		public MyVector3() {}
		
		public static explicit operator MyVector3(Vector3 v)
		{
			MyVector3 m = new MyVector3();
			m.x = v.x;
			m.y = v.y;
			m.z = v.z;
			return m;
		}
		
		public static explicit operator Vector3(MyVector3 m)
		{
			return new Vector3(m.x, m.y, m.z);
		}
	}
	
	/// <summary>
	/// A saved Quaternion; converts both ways with an explicit cast. A fresh one is all zeros (w
	/// too, not the identity), because a saved zero is not written and loads as this value.
	/// </summary>
	public class MyQuaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;
		
		public MyQuaternion() {}
		
		public static explicit operator MyQuaternion(Quaternion q)
		{
			MyQuaternion m = new MyQuaternion();
			m.x = q.x;
			m.y = q.y;
			m.z = q.z;
			m.w = q.w;
			return m;
		}
		
		public static explicit operator Quaternion(MyQuaternion m)
		{
			return new Quaternion(m.x, m.y, m.z, m.w);
		}
	}
}
