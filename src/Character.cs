/*
 * Holds the player's lasting state as one lazily created instance: level and experience,
 * attributes, health, gold, quests, spells, food cooldowns, inventory and weapon arrays, equipped
 * weapons and per-scene lists. init must run once a scene is loaded, because it finds scene
 * objects by name, allocates the inventory, weapon and quest arrays, and then empties the
 * per-scene lists. Most other members index those arrays or use the references init found. Saved
 * integers become catalog entries through the allGameItems lookups. Items reach the inventory
 * through addItemOnInventoryArray and the action bar through addItem and setSlot, while consuming
 * updates quantities in both places together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable, so the non-static fields without NonSerialized form the saved player state; scene
/// references and runtime-only lists are excluded and are rebuilt by init or filled again by scene
/// objects.
/// </summary>
[Serializable]
public class Character
{
    /// <summary>
    /// Hand anchors found by name in init; setMainWeapon passes one of them to instantiateWeapon,
    /// and equipWeaponHand copies their positions onto the main weapon.
    /// </summary>
    [System.NonSerialized]
    private Transform leftHandPosition;
    [System.NonSerialized]
    private Transform rightHandPosition;
    /// <summary>
    /// Transform of the instantiated main weapon, assigned by setMainWeapon and destroyed there
    /// when another main weapon replaces it.
    /// </summary>
    [System.NonSerialized]
    private Transform mainWeaponTransform;
    [System.NonSerialized]
    private Transform offhandWeaponTransform;
    /// <summary>
    /// Label that updateAmmoTextValue rewrites with the offhand weapon's quantity.
    /// </summary>
    [System.NonSerialized]
    private SpriteText ammoText;
    /// <summary>
    /// Action bar slots found under the "Slots" object in init; their order defines slot indices,
    /// with setSlot counting from 1 and the MOGA and lookup methods counting from 0.
    /// </summary>
    [System.NonSerialized]
    public SlotManager[] actionBarSlots;
    /// <summary>
    /// Slot count captured in init; setSlot accepts ids from 1 up to this value.
    /// </summary>
    [System.NonSerialized]
    private int totalActionBarSlots;
    /// <summary>
    /// Catalog component on the "Managers" object; every lookup by name or by saved integer reads
    /// its arrays.
    /// </summary>
    [System.NonSerialized]
    public Managers allGameItems;
    /// <summary>
    /// Positions of danger areas currently registered, kept without duplicates;
    /// totalActiveDangerAreas reports how many there are.
    /// </summary>
    [System.NonSerialized]
    private System.Collections.Generic.List<Vector3> dangerArea = new System.Collections.Generic.List<Vector3>();
    /// <summary>
    /// Ids of music trigger areas, kept as a set by the add and remove methods.
    /// </summary>
    [System.NonSerialized]
    private System.Collections.Generic.List<int> triggerMusicArea = new System.Collections.Generic.List<int>();
    [System.NonSerialized]
    public System.Collections.Generic.List<EnemyAI.DeBuff> playerDebuff = new System.Collections.Generic.List<EnemyAI.DeBuff>();
    /// <summary>
    /// Spawners registered through addEnemySpawner, each held at most once.
    /// </summary>
    [System.NonSerialized]
    public System.Collections.Generic.List<EnemySpawner> enemySpawners = new System.Collections.Generic.List<EnemySpawner>();
    /// <summary>
    /// Set by init; it stops init from running a second time and lets clearLists act.
    /// </summary>
    [System.NonSerialized]
    public bool inited;

    public static int SLOT_1 = 1;
    public static int SLOT_2 = 2;
    public static int SLOT_3 = 3;
    public static int SLOT_4 = 4;
    public static int SLOT_5 = 5;
    public static int SLOT_6 = 6;
    public static int MAX_SINGLE_WEAPONS = 8;
    /// <summary>
    /// Not constant: resizeInventory raises it, and every inventory and weapon loop, page count and
    /// array allocation reads its current value.
    /// </summary>
    public static int MAX_INVENTORY_SLOTS = 16;
    /// <summary>
    /// Stack cap: the inventory and action bar checks accept a combined quantity only while it is
    /// under 999, while getWeaponArraySlot and setOffhandWeapon allow exactly 999.
    /// </summary>
    public static int MAX_SINGLE_ITEM_QUANTITY = 999;
    /// <summary>
    /// Number of essence items one stat increase costs in consumeItem; COLLECTORS_LEATHER is the
    /// same cost for leather.
    /// </summary>
    public static int COLLECTORS = 25;
    public static int COLLECTORS_LEATHER = 60;
    /// <summary>
    /// Length of currentQuests, allocated in init.
    /// </summary>
    private static int MAX_QUESTS = 5;
    /// <summary>
    /// Upper bound for strength, dexterity and resistance in addStrength, addDexterity and
    /// addResistance.
    /// </summary>
    public static int MAX_ATTR = 99;
    public static int MAX_PLAYER_LEVEL = 40;
    /// <summary>
    /// Cap on the bag count in getMaxInv, which multiplies it by 16 slots.
    /// </summary>
    public static int MAX_BAGS = 17;

    /// <summary>
    /// Experience required for each level, indexed by level number; indices 0 and 1 hold 0 and the
    /// last index is 41. Lookups clamp the index to 41, so level 40 and every higher level read
    /// 16000.
    /// </summary>
    private readonly int[] expTable = new int[] { 0, 0, 1500, 3000, 3750, 4500, 5000, 5750, 6000, 6750, 7250, 7500, 8000, 8500, 8750, 9000, 9250, 9750, 10000, 10500, 10750, 11000, 11250, 11500, 11750, 12000, 12250, 12500, 12750, 13000, 13250, 13500, 13750, 14000, 14250, 14500, 14750, 15000, 15250, 15500, 15750, 16000 };

    /// <summary>
    /// Single shared instance created by GetInstance; the constructor is private, so no other copy
    /// can be made from outside the class.
    /// </summary>
    private static Character instance;

    public string name;
    public int level = 1;
    public float experience = 0f;
    public int skillPoints = 0;
    public bool fastDeactivateTraps = false;
    /// <summary>
    /// Assassination damage; learning the VanishImproved improvement in addItemByName raises it
    /// from 15 to 20.
    /// </summary>
    public float assassinationDamage = 15f;
    public int curseResistance = 0;

    public float maxHealth = 100f;
    public float health = 100f;

    public int strength = 1;
    public int dexterity = 1;
    public int resistance = 1;

    /// <summary>
    /// Completed quests as (quest name as int, scene level) pairs. The same quest completed in two
    /// scene levels gives two entries, while hasCompletedQuest checks only the key.
    /// </summary>
    public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>> questCompleted = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<int, int>>();
    /// <summary>
    /// Learned spells; addItem stores the passed spell object here, so spells added by name share
    /// the catalog entry in allGameItems.spells.
    /// </summary>
    public System.Collections.Generic.List<Spell> currentSpells = new System.Collections.Generic.List<Spell>();
    /// <summary>
    /// Checkpoint position and rotation pairs recorded by addCheckpoint and emptied by clearLists.
    /// </summary>
    public System.Collections.Generic.List<KeyValuePair<Vector3, Quaternion>> checkpoints = new System.Collections.Generic.List<KeyValuePair<Vector3, Quaternion>>();
    public System.Collections.Generic.List<int> trapDeactivated = new System.Collections.Generic.List<int>();
    public System.Collections.Generic.List<int> eatDeactivated = new System.Collections.Generic.List<int>();

    /// <summary>
    /// String entries copied from GameManager.iteList by loadIteList; getMaxInv counts those that
    /// begin with "i" to size the inventory, and hasIna and addIna test and add entries.
    /// </summary>
    private System.Collections.Generic.List<string> inaList = new System.Collections.Generic.List<string>();
    /// <summary>
    /// Per-NPC conversation state and placement, one entry per name, replaced whole by
    /// addOrUpdateNPCInfo because NPCInfo is a struct.
    /// </summary>
    public System.Collections.Generic.List<NPCInfo> npcInfo = new System.Collections.Generic.List<NPCInfo>();
    public System.Collections.Generic.List<KeyValuePair<int, int>> permanentEnemiesKilled = new System.Collections.Generic.List<KeyValuePair<int, int>>();
    /// <summary>
    /// Per-chest loot state, one entry per chest id, kept up to date by updateChestInfo.
    /// </summary>
    public System.Collections.Generic.List<MyChestInfo> myChests = new System.Collections.Generic.List<MyChestInfo>();

    /// <summary>
    /// Fixed-size quest slots, MAX_QUESTS long after init; null marks a free slot, which
    /// findQuestEmptySlot and addQuest rely on.
    /// </summary>
    public Quest[] currentQuests;

    /// <summary>
    /// Quest the player is actively following; addQuest sets it only when the quest belongs to the
    /// scene level being played.
    /// </summary>
    public Quest currentQuest;

    public Weapon mainWeapon;
    public Weapon offhandWeapon;

    /// <summary>
    /// Inventory slots, null when empty; a carried weapon is referenced from both arrays, and both
    /// arrays are allocated together in init and resized together in resizeInventory.
    /// </summary>
    public ItemManager[] inventoryList;
    public ItemManager[] weaponsList;

    /// <summary>
    /// Gold total, read by getGold and formatted by updateInventoryGold.
    /// </summary>
    private int gold;

    public int totalEnemiesKilled = 0;

    public int lastLevelStrengthUp;
    public int lastLevelResistanceUp;
    public int lastLevelDexterityUp;

    /// <summary>
    /// Status flags read by consumeItem to decide whether a cure item has any effect.
    /// </summary>
    public bool poisoned = false;
    public bool cursed = false;
    public bool ice = false;

    /// <summary>
    /// Food cooldowns as (item name, Time.time at which the cooldown ends) pairs, at most one per
    /// name.
    /// </summary>
    public System.Collections.Generic.List<KeyValuePair<ItemManager.ItemName, float>> food = new System.Collections.Generic.List<KeyValuePair<ItemManager.ItemName, float>>();

    /// <summary>
    /// Index into actionBarSlots of the slot highlighted for MOGA controller input.
    /// </summary>
    public int MOGAactionBarSlot = 0;

    /// <summary>
    /// Spells waiting to be unlocked as (spell id, required points) pairs, looked up by spell id.
    /// </summary>
    public System.Collections.Generic.List<KeyValuePair<int, int>> pendingSpells = new System.Collections.Generic.List<KeyValuePair<int, int>>();
    /// <summary>
    /// Index into weaponsList of the last offhand weapon chosen by getNextOffhandWeaponSwitcher;
    /// the next call resumes scanning after it.
    /// </summary>
    private int weaponSwitcher = 0;

    /// <summary>
    /// Current pages shown, counted from 1; the page methods wrap them between 1 and the page
    /// counts.
    /// </summary>
    private int INVENTORY_PAGE = 1;
    private int WEAPONS_PAGE = 1;

    public MeleeWeaponTrail meleeWeaponTrail;
    public PlayerWeapon playerWeaponScript;

    private Character()
    {

    }

    /// <summary>
    /// Creates the instance on the first call and returns the same object afterwards. A new
    /// instance has no arrays yet; init allocates them.
    /// </summary>
    public static Character GetInstance()
    {
        if (instance == null)
        {
            instance = new Character();
        }
        return instance;
    }

    /// <summary>
    /// Moves the MOGA highlight forward to the next non-empty slot. It clears the old glow, steps
    /// one slot ahead and skips empty slots. If that runs past the end, it restarts at slot 0 and
    /// skips empties again. Example with 6 slots where only 1 and 4 hold items: from 1 it lands on
    /// 4; from 4 it passes 5, wraps to 0 and lands on 1.
    /// </summary>
    public void nextMOGAslot()
    {
        actionBarSlots[MOGAactionBarSlot].currentItemSlot.activateGlow(false);
        MOGAactionBarSlot++;
        for (int i = MOGAactionBarSlot; i < actionBarSlots.Length; i++)
        {
            if (actionBarSlots[i].isEmptySlot())
            {
                MOGAactionBarSlot++;
                continue;
            }
            break;
        }
        // Wrap to the first slot, then the second scan finds the first filled slot from there.
        if (MOGAactionBarSlot >= actionBarSlots.Length)
        {
            MOGAactionBarSlot = 0;
        }
        for (int i = MOGAactionBarSlot; i < actionBarSlots.Length; i++)
        {
            if (actionBarSlots[i].isEmptySlot())
            {
                MOGAactionBarSlot++;
                continue;
            }
            break;
        }
        actionBarSlots[MOGAactionBarSlot].currentItemSlot.activateGlow(true);
    }

    /// <summary>
    /// Moves the highlight backward, wrapping from slot 0 to the last slot and skipping empty
    /// slots. The backward scans run only while the index is above 0, so they stop at slot 0 and
    /// take it without testing it. Example with 6 slots where only 1 and 4 hold items: from 4 it
    /// passes 3 and 2 and lands on 1.
    /// </summary>
    public void prevMOGAslot()
    {
        actionBarSlots[MOGAactionBarSlot].currentItemSlot.activateGlow(false);
        MOGAactionBarSlot--;
        if (MOGAactionBarSlot < 0)
        {
            MOGAactionBarSlot = actionBarSlots.Length - 1;
        }
        for (int i = MOGAactionBarSlot; i > 0; i--)
        {
            if (actionBarSlots[i].isEmptySlot())
            {
                MOGAactionBarSlot--;
                continue;
            }
            break;
        }
        if (MOGAactionBarSlot < 0)
        {
            MOGAactionBarSlot = actionBarSlots.Length - 1;
        }
        for (int i = MOGAactionBarSlot; i > 0; i--)
        {
            if (actionBarSlots[i].isEmptySlot())
            {
                MOGAactionBarSlot--;
                continue;
            }
            break;
        }
        actionBarSlots[MOGAactionBarSlot].currentItemSlot.activateGlow(true);
    }

    /// <summary>
    /// Turns the highlight on or off. When the current slot is empty it first moves to the first
    /// filled slot; if every slot is empty, the index stays where it is.
    /// </summary>
    public void showMOGAslot(bool _show)
    {
        if (actionBarSlots[MOGAactionBarSlot].isEmptySlot())
        {
            for (int i = 0; i < actionBarSlots.Length; i++)
            {
                if (!actionBarSlots[i].isEmptySlot())
                {
                    MOGAactionBarSlot = i;
                    break;
                }
            }
        }
        actionBarSlots[MOGAactionBarSlot].currentItemSlot.activateGlow(_show);
    }

    /// <summary>
    /// Saved state of one NPC: its conversation index, whether it can be talked to, and its
    /// position and rotation. Because it is a struct, a copy read from npcInfo must be written back
    /// by index to change the stored entry.
    /// </summary>
    public struct NPCInfo
    {
        public string name;
        public int currentConversation;
        public bool canTalk;
        public Vector3 npcPos;
        public Quaternion npcRot;

        public NPCInfo(string _name, int _currentConversation, bool _canTalk, Vector3 _npcPos, Quaternion _npcRot)
        {
            name = _name;
            currentConversation = _currentConversation;
            canTalk = _canTalk;
            npcPos = _npcPos;
            npcRot = _npcRot;
        }
    }

    /// <summary>
    /// Starts or restarts a food cooldown by storing its end time. Example: at Time.time 100 with a
    /// 30 second cooldown the entry holds 130. Any entry for the same food is removed first, so
    /// each food keeps one entry.
    /// </summary>
    public void addFood(ItemManager.ItemName _foodName, float _coolDown)
    {
        KeyValuePair<ItemManager.ItemName, float> _food = new KeyValuePair<ItemManager.ItemName, float>(_foodName, Time.time + _coolDown);
        if (!food.Exists(i => i.Key == _foodName))
        {
            food.Add(_food);
        }
        else
        {
            KeyValuePair<ItemManager.ItemName, float> _oldFood = food.Find(i => i.Key == _foodName);
            food.Remove(_oldFood);
            food.Add(_food);
        }
    }

    /// <summary>
    /// Allows eating when the food has no entry or its stored end time has passed. Example: end
    /// time 130 at Time.time 131 gives -1, so eating is allowed.
    /// </summary>
    public bool canEatThis(ItemManager.ItemName _foodName, float _coolDown)
    {
        if (!food.Exists(i => i.Key == _foodName))
        {
            return true;
        }
        else
        {
            KeyValuePair<ItemManager.ItemName, float> _food = food.Find(i => i.Key == _foodName);
            float fDiff = _food.Value - Time.time;
            if (fDiff <= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the seconds left as end time minus Time.time; the result turns negative once the
    /// cooldown has passed.
    /// </summary>
    public float getFoodCD(ItemManager.ItemName _foodName)
    {
        KeyValuePair<ItemManager.ItemName, float> _food = food.Find(i => i.Key == _foodName);
        float fDiff = _food.Value - Time.time;
        if (fDiff < 0)
        {
            fDiff *= 1;
        }
        return fDiff;
    }

    /// <summary>
    /// Formats the remaining seconds with one decimal, for example 12.34 becomes "12.3" under a
    /// culture that uses a dot.
    /// </summary>
    public string getFoodCDFormatted(ItemManager.ItemName _foodName)
    {
        float fDiff = getFoodCD(_foodName);
        return string.Format("{0:F1}", fDiff);
    }

    /// <summary>
    /// Saved loot state of one chest; the parameterless constructor starts with an empty content
    /// list, and the other keeps the list passed in.
    /// </summary>
    public class MyChestInfo
    {
        public int chestId;
        public bool wasLooted;
        public System.Collections.Generic.List<ItemManager> chestContent;

        public MyChestInfo()
        {
            this.chestContent = new System.Collections.Generic.List<ItemManager>();
        }

        public MyChestInfo(int _chestId, bool _wasLooted, System.Collections.Generic.List<ItemManager> _chestContent)
        {
            this.chestId = _chestId;
            this.wasLooted = _wasLooted;
            this.chestContent = _chestContent;
        }
    }

    /// <summary>
    /// Records a chest's state by id. An existing entry is replaced with a new object that holds
    /// the passed list only when the chest is not looted, and an empty list otherwise. A new entry
    /// keeps the passed list as given, looted or not.
    /// </summary>
    public void updateChestInfo(int _chestId, bool _looted, System.Collections.Generic.List<ItemManager> _chestContent)
    {
        MyChestInfo myChest;
        if (myChests.Exists(i => i.chestId == _chestId))
        {
            int findChestIndex = myChests.FindIndex(i => i.chestId == _chestId);
            myChest = new MyChestInfo();
            myChest.chestId = _chestId;
            myChest.wasLooted = _looted;
            myChest.chestContent.Clear();
            if (!_looted)
            {
                myChest.chestContent = _chestContent;
            }
            myChests[findChestIndex] = myChest;
        }
        else
        {
            myChest = new MyChestInfo(_chestId, _looted, _chestContent);
            myChests.Add(myChest);
        }
    }

    public bool hasIna(string _ina)
    {
        return inaList.Contains(_ina);
    }

    /// <summary>
    /// Adds the entry once; a repeated string is ignored.
    /// </summary>
    public void addIna(string _ina)
    {
        if (!inaList.Contains(_ina))
        {
            inaList.Add(_ina);
        }
    }

    /// <summary>
    /// Computes inventory capacity in slots: one base bag plus one per entry that starts with "i"
    /// and is longer than one character, capped at MAX_BAGS, times 16. Example: three such entries
    /// give 4 × 16 = 64, and twenty give 17 × 16 = 272. The list is loaded first so the count
    /// covers GameManager data.
    /// </summary>
    public int getMaxInv()
    {
        this.loadIteList();
        int maxSlots = 1;
        for (int c = inaList.Count, i = 0; i < c; i++)
        {
            if (inaList[i].StartsWith("i") && (inaList[i].Length > 1))
            {
                maxSlots++;
            }
        }
        if (maxSlots > MAX_BAGS)
        {
            maxSlots = MAX_BAGS;
        }
        int maxInv = maxSlots * 16;
        return maxInv;
    }

    /// <summary>
    /// Copies GameManager's iteList into inaList only while inaList is empty, so once it holds any
    /// entry, later calls leave it unchanged.
    /// </summary>
    public void loadIteList()
    {
        if (inaList.Count > 0)
        {
            return;
        }
        int l = GameManager.GetInstance().iteList.Count;
        if (l > 0)
        {
            foreach (var ina in GameManager.GetInstance().iteList)
            {
                inaList.Add(ina);
            }
        }
    }

    public bool hasNPCInfo(string _name)
    {
        return npcInfo.Exists(i => i.name == _name);
    }

    /// <summary>
    /// Replaces the entry with this name in place, or appends a new one; names stay unique in
    /// npcInfo as long as entries are added only here.
    /// </summary>
    public void addOrUpdateNPCInfo(string _name, int _currentConversation, bool _canTalk, Vector3 _npcPos, Quaternion _npcRot)
    {
        if (npcInfo.Exists(i => i.name == _name))
        {
            int findNPCIndex = npcInfo.FindIndex(i => i.name == _name);
            NPCInfo npc = new NPCInfo(_name, _currentConversation, _canTalk, _npcPos, _npcRot);
            npcInfo[findNPCIndex] = npc;
        }
        else
        {
            npcInfo.Add(new NPCInfo(_name, _currentConversation, _canTalk, _npcPos, _npcRot));
        }
    }

    /// <summary>
    /// Adds the id only if absent; together with removeTriggerMusicArea this keeps the list free of
    /// duplicates.
    /// </summary>
    public void addTriggerMusicArea(int _id)
    {
        if (!existsTriggerMusic(_id))
        {
            triggerMusicArea.Add(_id);
        }
    }

    public void removeTriggerMusicArea(int _id)
    {
        if (existsTriggerMusic(_id))
        {
            triggerMusicArea.Remove(_id);
        }
    }

    public bool existsTriggerMusic(int _id)
    {
        return triggerMusicArea.Exists(ix => ix == _id);
    }

    /// <summary>
    /// Registers a pending spell with the points it needs; lookups by id elsewhere return the first
    /// entry with that id.
    /// </summary>
    public void addPendingSpell(int _spellId, int _requiredPoints)
    {
        KeyValuePair<int, int> _spell;
        if (!pendingSpells.Exists(ix => ix.Key == _spellId))
        {
            _spell = new KeyValuePair<int, int>(_spellId, _requiredPoints);
            pendingSpells.Add(_spell);
        }
        else
        {
            _spell = new KeyValuePair<int, int>(_spellId, _requiredPoints);
            pendingSpells.Remove(_spell);
            pendingSpells.Add(_spell);
        }
    }

    public bool existsPendingSpell(int _spellId)
    {
        return pendingSpells.Exists(ix => ix.Key == _spellId);
    }

    /// <summary>
    /// Removes the first entry with this spell id; an id that is not present leaves the list as it
    /// is.
    /// </summary>
    public void delPendingSpell(int _spellId)
    {
        if (existsPendingSpell(_spellId))
        {
            int _pos = pendingSpells.FindIndex(ix => ix.Key == _spellId);
            if (_pos > -1)
            {
                pendingSpells.RemoveAt(_pos);
            }
        }
    }

    /// <summary>
    /// Appends a checkpoint the first time its position is seen. Otherwise, unless the position is
    /// already the newest entry, the pair built from the arguments is removed if present and
    /// appended at the end.
    /// </summary>
    public void addCheckpoint(Vector3 _pos, Quaternion _rot)
    {
        if (!checkpoints.Exists(ix => ix.Key == _pos))
        {
            KeyValuePair<Vector3, Quaternion> _checkpoint = new KeyValuePair<Vector3, Quaternion>(_pos, _rot);
            checkpoints.Add(_checkpoint);
        }
        else
        {
            if (checkpoints[checkpoints.Count - 1].Key != _pos)
            {
                KeyValuePair<Vector3, Quaternion> _checkpoint = new KeyValuePair<Vector3, Quaternion>(_pos, _rot);
                checkpoints.Remove(_checkpoint);
                //	and add at last position
                checkpoints.Add(_checkpoint);
            }
        }
    }

    /// <summary>
    /// Returns the experience for level + 1, clamped to the last table index. Example: level 1
    /// reads index 2, which is 1500; level 40 reads index 41, which is 16000, and higher levels
    /// read the same.
    /// </summary>
    public float getExperienceNextLevel()
    {
        int _next_level = this.level + 1;
        if (_next_level >= expTable.Length)
        {
            _next_level = expTable.Length - 1;
        }
        return expTable[_next_level];
    }

    /// <summary>
    /// Callers must pass a level of 0 or more; only the upper end is clamped, so level 50 reads
    /// index 41.
    /// </summary>
    public int getExperienceForLevel(int _level)
    {
        if (_level >= expTable.Length)
        {
            _level = expTable.Length - 1;
        }
        return expTable[_level];
    }

    public int getMaxSingleItemQuantity()
    {
        return MAX_SINGLE_ITEM_QUANTITY;
    }

    public int getMaxInventorySlots()
    {
        return MAX_INVENTORY_SLOTS;
    }

    /// <summary>
    /// The player script's double kill check runs before the kill is counted.
    /// </summary>
    public void addEnemyKilledCounter()
    {
        GameManager.playerScript.checkDoubleKill();
        totalEnemiesKilled++;
    }

    /// <summary>
    /// Returns the slot index of the first quest that matches both group and name, or -1; empty
    /// slots are skipped.
    /// </summary>
    public int findQuestId(Quest _quest)
    {
        int _quest_id = -1;
        for (int _length = currentQuests.Length, i = 0; i < _length; i++)
        {
            if (currentQuests[i] != null)
            {
                if (
                    (currentQuests[i].questGroup == _quest.questGroup) &&
                    (currentQuests[i].questName == _quest.questName)
                )
                {
                    _quest_id = i;
                    break;
                }
            }
        }
        return _quest_id;
    }

    /// <summary>
    /// Searches carried weapons first, then the equipped main and offhand weapons, and returns null
    /// when none has this name. Both equipped weapons must be set when the carried list has no
    /// match, because their names are read directly.
    /// </summary>
    public Weapon getWeaponByName(ItemManager.ItemName _name)
    {
        Weapon _weapon = null;
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (this.weaponsList[i] != null)
            {
                if (this.weaponsList[i].itemName == _name)
                {
                    _weapon = (Weapon)this.weaponsList[i];
                    break;
                }
            }
        }
        if (_weapon == null)
        {
            if (this.mainWeapon.itemName == _name)
            {
                _weapon = this.mainWeapon;
            }
            else if (this.offhandWeapon.itemName == _name)
            {
                _weapon = this.offhandWeapon;
            }
        }
        return _weapon;
    }

    /// <summary>
    /// Returns the first carried offhand weapon with ammo left whose name differs from the equipped
    /// offhand, or null. offhandWeapon must be set.
    /// </summary>
    public Weapon getNextOffhandWeapon()
    {
        Weapon _weapon = null;
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (this.weaponsList[i] != null)
            {
                if (this.weaponsList[i].itemName != this.offhandWeapon.itemName)
                {
                    Weapon _temp = (Weapon)this.weaponsList[i];
                    if (_temp.weaponType == Weapon.WeaponType.offhandWeapon && _temp.quantity > 0)
                    {
                        _weapon = _temp;
                        break;
                    }
                }
            }
        }
        return _weapon;
    }

    /// <summary>
    /// Cycles through carried offhand weapons that have ammo, skipping the equipped one's name. It
    /// scans after the remembered index weaponSwitcher and, if nothing is found, restarts from slot
    /// 0. Example: usable offhand weapons in slots 2 and 5 with weaponSwitcher 0 give 2, then 5,
    /// then 2 again after wrapping. It returns null and leaves weaponSwitcher at 0 when no weapon
    /// qualifies.
    /// </summary>
    public Weapon getNextOffhandWeaponSwitcher()
    {
        Weapon _weapon = null;
        for (int i = weaponSwitcher + 1; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (this.weaponsList[i] != null)
            {
                if (this.weaponsList[i].itemName != this.offhandWeapon.itemName)
                {
                    Weapon _temp = (Weapon)this.weaponsList[i];
                    if (_temp.weaponType == Weapon.WeaponType.offhandWeapon && _temp.quantity > 0)
                    {
                        weaponSwitcher = i;
                        _weapon = _temp;
                        break;
                    }
                }
            }
        }
        if(_weapon == null)
        {
            weaponSwitcher = 0;
            for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
            {
                if (this.weaponsList[i] != null)
                {
                    if (this.weaponsList[i].itemName != this.offhandWeapon.itemName)
                    {
                        Weapon _temp = (Weapon)this.weaponsList[i];
                        if (_temp.weaponType == Weapon.WeaponType.offhandWeapon && _temp.quantity > 0)
                        {
                            weaponSwitcher = i;
                            _weapon = _temp;
                            break;
                        }
                    }
                }
            }
        }
        return _weapon;
    }

    public ItemManager getWeaponByLoad(int _itemName, int _itemQuality)
    {
        // Turns saved integers back into enums. Poor quality searches the poor table, and Common and
        // Epic search their own. Any other quality, or a name missing from the chosen table,
        // returns null.
        ItemManager.LootType _lootType = (ItemManager.LootType)_itemQuality;
        ItemManager.ItemName _iName = (ItemManager.ItemName)_itemName;
        ItemManager _weapon = null;
        int allWeaponsLength = 0;
        if (_lootType == ItemManager.LootType.Poor)
        {
            allWeaponsLength = allGameItems.poorWeapons.Length;
            for (int i = 0; i < allWeaponsLength; i++)
            {
                if (allGameItems.poorWeapons[i].itemName == _iName)
                {
                    _weapon = allGameItems.poorWeapons[i];
                    break;
                }
            }
        }
        else if (_lootType == ItemManager.LootType.Common)
        {
            allWeaponsLength = allGameItems.commonWeapons.Length;
            for (int i = 0; i < allWeaponsLength; i++)
            {
                if (allGameItems.commonWeapons[i].itemName == _iName)
                {
                    _weapon = allGameItems.commonWeapons[i];
                    break;
                }
            }
        }
        else if (_lootType == ItemManager.LootType.Epic)
        {
            allWeaponsLength = allGameItems.epicWeapons.Length;
            for (int i = 0; i < allWeaponsLength; i++)
            {
                if (allGameItems.epicWeapons[i].itemName == _iName)
                {
                    _weapon = allGameItems.epicWeapons[i];
                    break;
                }
            }
        }

        return _weapon;
    }

    //Support methods for loaded game data

    public ItemManager getOtherItemByLoad(int _itemName)
    {
        // Maps the saved integer to an item name and returns the first match in the general items
        // catalog, or null.
        ItemManager.ItemName _iName = (ItemManager.ItemName)_itemName;
        ItemManager _item = null;
        int allItemsLength = allGameItems.items.Length;
        for (int i = 0; i < allItemsLength; i++)
        {
            if (allGameItems.items[i].itemName == _iName)
            {
                _item = allGameItems.items[i];
                break;
            }
        }
        return _item;
    }

    /// <summary>
    /// Finds the catalog QuestInfo for a quest name with Array.Find, which yields the type's
    /// default value when nothing matches.
    /// </summary>
    public QuestInfo findQuestByName(Quest.QuestName _questName)
    {
        return System.Array.Find(allGameItems.questInfo, i => i.questName == _questName);
    }

    /// <summary>
    /// Matches store entries by the name of the item each returns from getItem, and returns that
    /// item, or null when no entry matches.
    /// </summary>
    public ItemManager getStoreItemByLoad(int _itemName)
    {
        ItemManager.ItemName _iName = (ItemManager.ItemName)_itemName;
        ItemManager _item = null;
        int allItemsLength = allGameItems.storeItem.Length;
        for (int i = 0; i < allItemsLength; i++)
        {
            if (allGameItems.storeItem[i].getItem().itemName == _iName)
            {
                _item = allGameItems.storeItem[i].getItem();
                break;
            }
        }
        return _item;
    }

    public ItemManager getItemByLoad(int _itemName, int _itemQuality)
    {
        // Same mapping as getWeaponByLoad but over the poor, common and epic item tables; any
        // other quality value, or a name missing from the chosen table, returns null.
        ItemManager.LootType _lootType = (ItemManager.LootType)_itemQuality;
        ItemManager.ItemName _iName = (ItemManager.ItemName)_itemName;
        ItemManager _item = null;
        int allItemsLength = 0;
        if (_lootType == ItemManager.LootType.Poor)
        {
            allItemsLength = allGameItems.poorItems.Length;
            for (int i = 0; i < allItemsLength; i++)
            {
                if (allGameItems.poorItems[i].itemName == _iName)
                {
                    _item = allGameItems.poorItems[i];
                    break;
                }
            }
        }
        else if (_lootType == ItemManager.LootType.Common)
        {
            allItemsLength = allGameItems.commonItems.Length;
            for (int i = 0; i < allItemsLength; i++)
            {
                if (allGameItems.commonItems[i].itemName == _iName)
                {
                    _item = allGameItems.commonItems[i];
                    break;
                }
            }
        }
        else if (_lootType == ItemManager.LootType.Epic)
        {
            allItemsLength = allGameItems.epicItems.Length;
            for (int i = 0; i < allItemsLength; i++)
            {
                if (allGameItems.epicItems[i].itemName == _iName)
                {
                    _item = allGameItems.epicItems[i];
                    break;
                }
            }
        }
        return _item;
    }

    /// <summary>
    /// Checks if player has quest with given name
    /// </summary>
    /// <param name="_questName"></param>
    /// <returns></returns>
    public bool iveQuestName(Quest.QuestName _questName)
    {
        // Compares only the quest name, unlike findQuestId, which also compares the group.
        bool _exists = false;
        foreach (Quest _quest in currentQuests)
        {
            if (_quest != null)
            {
                if (_quest.questName == _questName)
                {
                    _exists = true;
                    break;
                }
            }
        }
        return _exists;
    }

    /// <summary>
    /// Add given quest to player quest list
    /// </summary>
    /// <param name="_newQuest"></param>
    /// <returns></returns>
    public bool addQuest(Quest _newQuest)
    {
        // A quest name the player already holds is refused before any slot is used.
        if (iveQuestName(_newQuest.questName))
        {
            return false;
        }
        int _emptySlot = findQuestEmptySlot();
        if (_emptySlot != -1)
        {
            // The scene compared differs by environment: the editor reads the loaded scene index,
            // while a build reads the level GameManager is loading. Either way the quest becomes
            // current and active only if it belongs to that scene, but it is stored in the slot
            // regardless.
            if (UnityEngine.Application.isEditor)
            {
                if (_newQuest.questSceneLevel == UnityEngine.Application.loadedLevel)
                {
                    currentQuest = _newQuest;
                    currentQuest.setQuestActive(true);
                }
            }
            else
            {
                if (_newQuest.questSceneLevel == GameManager.levelToLoad)
                {
                    currentQuest = _newQuest;
                    currentQuest.setQuestActive(true);
                }
            }
            currentQuests[_emptySlot] = _newQuest;
            return true;
        }
        // No free slot: popup 22 is shown and the quest is refused.
        GameManager.playerScript.pauseMenuScript.showPopup(22);
        return false;
    }

    /// <summary>
    /// Records completion as a (name, scene) pair, ignoring the none name and exact duplicate
    /// pairs. The int overload below ignores values of 0 or less instead.
    /// </summary>
    public void addQuestCompleted(Quest.QuestName _questName, int _questSceneLevel)
    {
        if (_questName != Quest.QuestName.none)
        {
            int _questNameInt = (int)_questName;
            KeyValuePair<int, int> _QC = new KeyValuePair<int, int>(_questNameInt, _questSceneLevel);
            if (!questCompleted.Contains(_QC))
            {
                questCompleted.Add(_QC);
            }
        }
    }

    public void addQuestCompleted(int _questNameInt, int _questSceneLevel)
    {
        if (_questNameInt > 0)
        {
            KeyValuePair<int, int> _QC = new KeyValuePair<int, int>(_questNameInt, _questSceneLevel);
            if (!questCompleted.Contains(_QC))
            {
                questCompleted.Add(_QC);
            }
        }
    }

    /// <summary>
    /// Matches on the quest name only, so a completion in any scene level counts.
    /// </summary>
    public bool hasCompletedQuest(Quest.QuestName _questName)
    {
        int _questNameInt = (int)_questName;
        return questCompleted.Exists(i => i.Key == _questNameInt);
    }

    public bool hasCompletedQuest(int _questNameInt)
    {
        return questCompleted.Exists(i => i.Key == _questNameInt);
    }

    /// <summary>
    /// Returns the first null slot among the MAX_QUESTS slots, or -1 when all five are taken; init
    /// must have allocated currentQuests.
    /// </summary>
    public int findQuestEmptySlot()
    {
        int _emptySlot = -1;
        for (int i = 0; i < MAX_QUESTS; i++)
        {
            if (currentQuests[i] == null)
            {
                _emptySlot = i;
                break;
            }
        }
        return _emptySlot;
    }

    /// <summary>
    /// Adds only positive amounts; zero or negative input leaves gold unchanged and returns the
    /// current total.
    /// </summary>
    public int addGold(int _quantity)
    {
        if (_quantity > 0)
        {
            gold += _quantity;
        }
        return gold;
    }

    /// <summary>
    /// Sets gold as given, with no range check, unlike delGold.
    /// </summary>
    public void setGold(int _quantity)
    {
        gold = _quantity;
    }

    /// <summary>
    /// Subtracts and clamps at zero. Example: 50 gold minus 80 leaves 0.
    /// </summary>
    public int delGold(int _quantity)
    {
        gold -= _quantity;
        if (gold < 0)
        {
            gold = 0;
        }
        return gold;
    }

    public int getGold()
    {
        return gold;
    }

    public void updateInventoryGold()
    {
        GameManager.playerScript.goldInventorySpriteText.Text = formatGold(gold);
    }

    /// <summary>
    /// Formats with the current culture's group separators and no decimals, for example 1234567 as
    /// 1,234,567 under an English culture.
    /// </summary>
    public string formatGold(int _gold)
    {
        return string.Format("{0:n0}", _gold);
    }

    /// <summary>
    /// Returns the index of the first of the first six action bar slots that holds an item with
    /// this name, or -1. The loop reads indices 0 to 5 directly, so the bar must have at least six
    /// slots.
    /// </summary>
    public int isOnActionBarSlotByName(ItemManager.ItemName _itemName)
    {
        int index = -1;
        for (int i = 0; i < 6; i++)
        {
            if (actionBarSlots[i] != null)
            {
                if (actionBarSlots[i].currentItemSlot != null)
                {
                    if (actionBarSlots[i].currentItemSlot.currentItem != null)
                    {
                        if (this.actionBarSlots[i].currentItemSlot.currentItem.itemName == _itemName)
                        {
                            index = i;
                            break;
                        }
                    }
                }
            }
        }
        return index;
    }

    /// <summary>
    /// Same search, using the name of the given item; the object itself is not compared.
    /// </summary>
    public int isOnActionBarSlot(ItemManager _item)
    {
        int index = -1;
        for (int i = 0; i < 6; i++)
        {
            if (actionBarSlots[i] != null)
            {
                if (actionBarSlots[i].currentItemSlot != null)
                {
                    if (actionBarSlots[i].currentItemSlot.currentItem != null)
                    {
                        if (this.actionBarSlots[i].currentItemSlot.currentItem.itemName == _item.itemName)
                        {
                            index = i;
                            break;
                        }
                    }
                }
            }
        }
        return index;
    }

    /// <summary>
    /// Picks the interface sound by item kind. Weapons use effect 6. Items use 7 for meat, 11 for
    /// gem, 10 for gold and 32 for leather. Every other case uses 1.
    /// </summary>
    public void playItemSound(ItemManager itemInfo)
    {
        if (itemInfo.itemType == ItemManager.ItemType.Weapon)
        {
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(6);
        }
        else if (itemInfo.itemType == ItemManager.ItemType.Item)
        {
            Item _item = itemInfo as Item;
            if (_item.shapeType == Item.ShapeType.meat)
            {
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(7);
            }
            else if (_item.shapeType == Item.ShapeType.gem)
            {
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(11);
            }
            else if (_item.shapeType == Item.ShapeType.gold)
            {
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(10);
            }
            else if (_item.shapeType == Item.ShapeType.leather)
            {
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(32);
            }
            else
            {
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(1);
            }
        }
        else
        {
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(1);
        }
    }

    /// <summary>
    /// dangerArea is treated as a set here and in delDangerArea, so adding the same position twice
    /// counts once.
    /// </summary>
    public void addDangerArea(Vector3 _thisArea)
    {
        if (!dangerArea.Contains(_thisArea))
        {
            dangerArea.Add(_thisArea);
        }
    }

    public void delDangerArea(Vector3 _thisArea)
    {
        if (dangerArea.Contains(_thisArea))
        {
            dangerArea.Remove(_thisArea);
        }
    }

    /// <summary>
    /// Registers a spawner once; deleteEnemySpawner removes it if present.
    /// </summary>
    public void addEnemySpawner(EnemySpawner _script)
    {
        if (!enemySpawners.Contains(_script))
        {
            enemySpawners.Add(_script);
        }
    }

    public void deleteEnemySpawner(EnemySpawner _script)
    {
        if (enemySpawners.Contains(_script))
        {
            enemySpawners.Remove(_script);
        }
    }

    public int totalActiveDangerAreas()
    {
        return dangerArea.Count;
    }

    /// <summary>
    /// Binds the scene objects and allocates storage once; later calls return at once while inited
    /// is true. The objects "Slots", "Managers", "Left Hand Position", "Right Hand Position" and
    /// "Ammo Text" must exist in the scene. The arrays take the current MAX_INVENTORY_SLOTS and
    /// MAX_QUESTS sizes.
    /// </summary>
    public void init()
    {
        if (inited)
        {
            return;
        }
        actionBarSlots = GameObject.Find("Slots").GetComponentsInChildren<SlotManager>();
        totalActionBarSlots = actionBarSlots.Length;
        allGameItems = GameObject.Find("Managers").GetComponent<Managers>();
        leftHandPosition = GameObject.Find("Left Hand Position").GetComponent<Transform>();
        rightHandPosition = GameObject.Find("Right Hand Position").GetComponent<Transform>();
        ammoText = GameObject.Find("Ammo Text").GetComponent<SpriteText>();
        inventoryList = new ItemManager[MAX_INVENTORY_SLOTS];
        // weaponsList is typed ItemManager[] but holds a Weapon[], so by array covariance only
        // Weapon instances can be stored in it until it is resized.
        weaponsList = new Weapon[MAX_INVENTORY_SLOTS];
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            inventoryList[i] = null;
            weaponsList[i] = null;
        }
        currentQuests = new Quest[MAX_QUESTS];
        for (int i = 0; i < MAX_QUESTS; i++)
        {
            currentQuests[i] = null;
        }

        // inited is set before clearLists because clearLists returns early while it is false.
        inited = true;
        this.clearLists();
    }

    /// <summary>
    /// Re-organize current quests positions, setting null positions at the end of the array
    /// </summary>
    public void reOrderCurrentQuests()
    {
        // For each empty slot from index 1 on, pulls the next filled later slot into it. Example:
        // [A, null, B, null, C] becomes [A, B, C, null, null].
        for (int i = 1; i < MAX_QUESTS; i++)
        {
            if (currentQuests[i] == null)
            {
                for (int j = i + 1; j < MAX_QUESTS; j++)
                {
                    if (currentQuests[j] != null)
                    {
                        currentQuests[i] = currentQuests[j];
                        currentQuests[j] = null;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Empties the scene-bound lists and does nothing before init. Quests, spells, food cooldowns
    /// and the item arrays are left as they are.
    /// </summary>
    public void clearLists()
    {
        if (!inited)
        {
            return;
        }
        checkpoints.Clear();
        dangerArea.Clear();
        triggerMusicArea.Clear();
        npcInfo.Clear();
        trapDeactivated.Clear();
        eatDeactivated.Clear();
        permanentEnemiesKilled.Clear();
        myChests.Clear();
    }

    //here i storage all items information with up default values
    public Item getItemInfoByName(ItemManager.ItemName _name)
    {
        // Returns the items catalog entry with this name; the name must exist in the catalog,
        // because the loop index is used directly after the scan.
        int nItem = allGameItems.items.Length;
        int i = 0;
        for (i = 0; i < nItem; i++)
        {
            if (allGameItems.items[i].itemName == _name)
            {
                break;
            }
        }
        return allGameItems.items[i];
    }

    /// <summary>
    /// Returns the first null inventory slot, or -1 when the inventory is full.
    /// </summary>
    public int getInventoryEmptySlot()
    {
        int _empty = -1;
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (inventoryList[i] == null)
            {
                _empty = i;
                break;
            }
        }
        return _empty;
    }

    //check if there is an item with the same name on our inventory
    //use for consumable items
    public bool isItemOnInventory(ItemManager.ItemName _itemName)
    {
        bool _exist = false;
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (inventoryList[i] != null)
            {
                if (inventoryList[i].itemName == _itemName)
                {
                    _exist = true;
                    break;
                }
            }
        }
        return _exist;
    }

    /// <summary>
    /// Finds the first slot that holds an item with the same name. A consumable always gets that
    /// slot. Anything else gets it only if the two quantities together stay under 999, and
    /// otherwise -1, without looking further. Example: 990 stored plus 5 gives 995, so the slot is
    /// returned; 990 plus 9 gives 999, so -1. Returns -1 when no slot has the name.
    /// </summary>
    public int getInventorySlotForItem(ItemManager _item)
    {
        int _index = -1;
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (inventoryList[i] != null)
            {
                if (inventoryList[i].itemName == _item.itemName)
                {
                    if (!_item.isConsumable)
                    {
                        int _result = inventoryList[i].quantity + _item.quantity;
                        if (_result < MAX_SINGLE_ITEM_QUANTITY)
                        {
                            _index = i;
                        }
                        else
                        {
                            _index = -1;
                        }
                    }
                    else
                    {
                        _index = i;
                    }
                    break;
                }
            }
        }
        return _index;
    }

    /// <summary>
    /// A free slot always accepts; an occupied one accepts when the quantities add up to less than
    /// 999, without comparing names.
    /// </summary>
    public bool checkIfCanAddOnInventory(ItemManager _item, int _slot)
    {
        bool _check = false;
        if (inventoryList[_slot] == null)
        {
            _check = true;
        }
        else
        {
            int _result = inventoryList[_slot].quantity + _item.quantity;
            if (_result < MAX_SINGLE_ITEM_QUANTITY)
            {
                _check = true;
            }
            else
            {
                _check = false;
            }
        }
        return _check;
    }

    /// <summary>
    /// Counts occupied inventory slots whose item type is Weapon.
    /// </summary>
    public int howManyWeaponsOnInventory()
    {
        int _total = 0;
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (inventoryList[i] != null)
            {
                if (inventoryList[i].itemType == ItemManager.ItemType.Weapon)
                {
                    _total++;
                }
            }
        }
        return _total;
    }

    //For Potions/Food etc. [ consumable Items]
    public bool hasItem(ItemManager.ItemName _itemName)
    {
        bool _exists = false;
        for (int i = 0; i < inventoryList.Length; i++)
        {
            if (inventoryList[i] != null)
            {
                if (inventoryList[i].itemName == _itemName)
                {
                    _exists = true;
                    break;
                }
            }
        }
        return _exists;
    }

    /// <summary>
    /// Pages hold 16 inventory slots or 8 weapon slots. Example: with 16 slots there is 1 inventory
    /// page and there are 2 weapon pages; after resizing to 32, 2 and 4.
    /// </summary>
    public int getInventoryTotalPages()
    {
        return MAX_INVENTORY_SLOTS / 16;
    }

    public int getWeaponsTotalPages()
    {
        return MAX_INVENTORY_SLOTS / 8;
    }

    public int getCurrentInventoryPage()
    {
        return INVENTORY_PAGE;
    }

    public int getCurrentWeaponsPage()
    {
        return WEAPONS_PAGE;
    }

    /// <summary>
    /// The previous-page methods wrap from page 1 to the last page, and the next-page methods wrap
    /// from the last page back to 1.
    /// </summary>
    public void setPreviousWeaponsPage()
    {
        int _pages = getWeaponsTotalPages();
        if (WEAPONS_PAGE <= 1)
        {
            WEAPONS_PAGE = _pages;
        }
        else
        {
            WEAPONS_PAGE--;
        }
    }

    public void setNextWeaponsPage()
    {
        int _pages = getWeaponsTotalPages();
        if (WEAPONS_PAGE < _pages)
        {
            WEAPONS_PAGE++;
        }
        else
        {
            WEAPONS_PAGE = 1;
        }
    }

    public void setPreviousInventoryPage()
    {
        int _pages = getInventoryTotalPages();
        if (INVENTORY_PAGE <= 1)
        {
            INVENTORY_PAGE = _pages;
        }
        else
        {
            INVENTORY_PAGE--;
        }
    }

    public void setNextInventoryPage()
    {
        int _pages = getInventoryTotalPages();
        if (INVENTORY_PAGE < _pages)
        {
            INVENTORY_PAGE++;
        }
        else
        {
            INVENTORY_PAGE = 1;
        }
    }

    /// <summary>
    /// Grows both item arrays to _slots. A request that does not exceed the current size is
    /// ignored, so the inventory never shrinks. MAX_INVENTORY_SLOTS is updated first, so every
    /// later loop spans the new size.
    /// </summary>
    public void resizeInventory(int _slots)
    {
        if (_slots <= MAX_INVENTORY_SLOTS)
        {
            return;
        }
        MAX_INVENTORY_SLOTS = _slots;
        // Array.Resize creates a new ItemManager[] and copies the existing entries to the same
        // indices, so after a resize weaponsList is an ItemManager[] rather than a Weapon[].
        System.Array.Resize<ItemManager>(ref this.inventoryList, _slots);
        System.Array.Resize<ItemManager>(ref this.weaponsList, _slots);
        //	get starting slot for new slots
        int _startNewSlots = MAX_INVENTORY_SLOTS - 16;
        // Clears the last 16 slots; when the inventory grows by 16 at a time these are exactly the
        // new ones. Example: going from 16 to 32 clears slots 16 through 31.
        for (int i = _startNewSlots; i < MAX_INVENTORY_SLOTS; i++)
        {
            this.inventoryList[i] = null;
            this.weaponsList[i] = null;
        }
        //	update pagination
        if (GameManager.playerScript != null)
        {
            // Refreshes open menus so they show the larger capacity; the last check dismisses the
            // no-border error panel when it shows translation text 148.
            if (GameManager.playerScript.pauseMenuScript != null)
            {
                if (GameManager.playerScript.pauseMenuScript.isInventoryOpen())
                {
                    GameManager.playerScript.pauseMenuScript.showInventoryPagination();
                }
                if (GameManager.playerScript.pauseMenuScript.playerSettingsOpened && GameManager.playerScript.pauseMenuScript.currentPlayerTab == 2)
                {
                    GameManager.playerScript.pauseMenuScript.updateBuyButton(GameManager.playerScript.pauseMenuScript.storeCurrentItem);
                }
                //	uhhmm, this is a trick..workaround..something like that xD
                if (GameManager.playerScript.panelErrorTextNoBorder.CurrentPanel != null)
                {
                    if (GameManager.playerScript.spriteErrorTextNoBorder.Text == Translations.GetInstance().getText(148))
                    {
                        GameManager.playerScript.dissmisPanelErrorTextNoBorderNow();
                    }
                }
            }
        }
    }

    //For Potions/Food etc. [ consumable Items]
    public ItemManager getItemByName(ItemManager.ItemName _itemName)
    {
        ItemManager _item = null;
        for (int i = 0; i < inventoryList.Length; i++)
        {
            if (inventoryList[i] != null)
            {
                if (inventoryList[i].itemName == _itemName)
                {
                    _item = inventoryList[i];
                    break;
                }
            }
        }
        return _item;
    }

    /// <summary>
    /// The slot must already hold an item. It accepts when that quantity plus the new one is under
    /// 999, without comparing names.
    /// </summary>
    public bool canAddOnActionBarSlot(ItemManager _item, int _slot)
    {
        int _totalQuantity = actionBarSlots[_slot].currentItemSlot.currentItem.quantity + _item.quantity;
        if (_totalQuantity < MAX_SINGLE_ITEM_QUANTITY)
        {
            return true;
        }
        return false;
    }

    public void setColor(int _color)
    {
        gold = _color;
    }

    //Used when we have all items on a PLAYER Array[slots] in order
    public bool addItemOnInventoryArray(ItemManager _item, int _slot = -1)
    {
        // Places an item in the inventory and, for weapons, also in weaponsList. Without a slot it
        // prefers a stacking slot from getInventorySlotForItem, then the first free slot. With a
        // slot it checks only that slot through checkIfCanAddOnInventory. Returns whether the item
        // was placed.
        if (_item == null)
        {
            return false;
        }

        bool _ableToAdd = false;
        int _index = -1;

        if (_slot == -1)
        {
            _index = getInventorySlotForItem(_item);
            if (_index != -1)
            {
                _ableToAdd = true;
            }
            else
            {
                _index = getInventoryEmptySlot();
                if (_index != -1)
                {
                    _ableToAdd = true;
                }
                else
                {
                    _ableToAdd = false;
                }
            }
        }
        else
        {
            _ableToAdd = checkIfCanAddOnInventory(_item, _slot);
            _index = _slot;
        }
        if (_ableToAdd)
        {
            if (_item.itemType == ItemManager.ItemType.Weapon)
            {
                Weapon _weapon = (Weapon)_item;
                // Only offhand weapons merge quantities: the stored count is added to the incoming
                // object, which then replaces the stored one. Example: 20 stored and 15 incoming
                // leave one entry of 35. Any other item placed on an occupied slot replaces the
                // stored object without merging.
                if (_weapon.weaponType == Weapon.WeaponType.offhandWeapon)
                {
                    if (inventoryList[_index] != null)
                    {
                        if (inventoryList[_index].itemName == _item.itemName)
                        {
                            _item.quantity += inventoryList[_index].quantity;
                        }
                    }
                }
            }
            //	add on inventory array
            inventoryList[_index] = _item;

            //	search for add this weapon a weapon array
            //	if not adding this weapon at all
            if (_item.itemType == ItemManager.ItemType.Weapon)
            {
                // The weapon also needs a weaponsList slot; if getWeaponArraySlot returns -1, it
                // stays only in the inventory and the method still reports success.
                Weapon _weapon = (Weapon)_item;
                _index = this.getWeaponArraySlot(_weapon);
                if (_index != -1)
                {
                    weaponsList[_index] = _item;
                }
            }
        }
        return _ableToAdd;
    }

    /// <summary>
    /// Picks uniformly among occupied inventory slots. Random.Range with int bounds excludes the
    /// upper bound, so each occupied slot can be chosen. Returns -1 for an empty inventory.
    /// </summary>
    public int getRndInventoryItemPos()
    {
        System.Collections.Generic.List<int> _arrayPositions = new System.Collections.Generic.List<int>();
        int _return = -1;
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (inventoryList[i] != null)
            {
                _arrayPositions.Add(i);
            }
        }
        if (_arrayPositions.Count > 0)
        {
            int _pos = UnityEngine.Random.Range(0, _arrayPositions.Count);
            _return = _arrayPositions[_pos];
        }
        else
        {
            _return = -1;
        }
        return _return;
    }

    public void deleteWeaponArraySlot(ItemManager.ItemName _weaponName)
    {
        // Clears the first weaponsList entry with this name and the first inventory weapon with
        // this name; any further copies remain.
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (weaponsList[i] != null)
            {
                if (weaponsList[i].itemName == _weaponName)
                {
                    weaponsList[i] = null;
                    break;
                }
            }
        }
        //	delete from inventory, too
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (inventoryList[i] != null)
            {
                if (inventoryList[i].itemType == ItemManager.ItemType.Weapon)
                {
                    if (inventoryList[i].itemName == _weaponName)
                    {
                        inventoryList[i] = null;
                        break;
                    }
                }
            }
        }
    }

    public void deleteItem(ItemManager _item)
    {
        // A weapon is cleared from weaponsList only when checkIfWeaponExists finds it carried or
        // equipped; then the inventory slot that getInventorySlotForItem reports is cleared.
        if (_item.itemType == ItemManager.ItemType.Weapon)
        {
            Weapon _weapon = (Weapon)_item;
            if (this.checkIfWeaponExists(_weapon))
            {
                int _index = this.getWeaponArraySlotExistingWeapon(_weapon.itemName);
                if (_index != -1)
                {
                    weaponsList[_index] = null;
                }
            }
        }
        int index = getInventorySlotForItem(_item);
        if (index != -1)
        {
            inventoryList[index] = null;
        }
    }

    public int getInventorySlotExistingItem(ItemManager.ItemName _name)
    {
        // This method and getInventorySlotExistingWeapon both return the first inventory slot that
        // holds this name, or -1; neither checks the item type.
        int _index = -1;
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (inventoryList[i] != null)
            {
                if (inventoryList[i].itemName == _name)
                {
                    _index = i;
                    break;
                }
            }
        }
        return _index;
    }

    public int getInventorySlotExistingWeapon(ItemManager.ItemName _weapon)
    {
        int _index = -1;
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (inventoryList[i] != null)
            {
                if (inventoryList[i].itemName == _weapon)
                {
                    _index = i;
                    break;
                }
            }
        }
        return _index;
    }

    public int getWeaponArraySlotExistingWeapon(ItemManager.ItemName _weapon)
    {
        // First weaponsList slot with this name, or -1.
        int _index = -1;
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (weaponsList[i] != null)
            {
                if (weaponsList[i].itemName == _weapon)
                {
                    _index = i;
                    break;
                }
            }
        }
        return _index;
    }

    /// <summary>
    /// Chooses a weaponsList slot: the slot that already holds this name or, for a new name, the
    /// first null slot. A consumable whose combined quantity would exceed 999 gets -1, and so does
    /// a new weapon when the list is full. Example: 600 stored plus 400 gives 1000, so -1; 599 plus
    /// 400 gives 999 and is accepted.
    /// </summary>
    public int getWeaponArraySlot(Weapon _weapon)
    {
        int _index = -1;
        bool _exists = false;
        for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
        {
            if (weaponsList[i] != null)
            {
                if (weaponsList[i].itemName == _weapon.itemName)
                {
                    _index = i;
                    _exists = true;
                    break;
                }
            }
        }
        if (_exists)
        {
            if (_weapon.isConsumable)
            {
                int total = weaponsList[_index].quantity + _weapon.quantity;
                if (total > MAX_SINGLE_ITEM_QUANTITY)
                {
                    _index = -1;
                }
            }
        }
        else
        {
            _index = -1;
            for (int i = 0; i < MAX_INVENTORY_SLOTS; i++)
            {
                if (weaponsList[i] == null)
                {
                    _index = i;
                    break;
                }
            }
        }
        return _index;
    }

    public bool checkIfWeaponExists(Weapon _item)
    {
        // Reports whether this weapon name is carried in weaponsList or equipped; the branch below
        // picks which equipped weapon is compared.
        bool _exist = false;
        for (int i = 0; i < this.weaponsList.Length; i++)
        {
            if (this.weaponsList[i] != null)
            {
                if (this.weaponsList[i].itemName == _item.itemName)
                {
                    _exist = true;
                    break;
                }
            }
        }
        if (!_exist)
        {
            // Weapon type mainWeapon is checked against the main weapon, and any other type against the
            // offhand weapon.
            if (_item.weaponType == Weapon.WeaponType.mainWeapon)
            {
                if (this.mainWeapon != null)
                {
                    if (this.mainWeapon.itemName == _item.itemName)
                    {
                        _exist = true;
                    }
                }
            }
            else
            {
                if (this.offhandWeapon != null)
                {
                    if (this.offhandWeapon.itemName == _item.itemName)
                    {
                        _exist = true;
                    }
                }
            }
        }
        return _exist;
    }

    public bool checkIfCarryWeapon(Weapon _item)
    {
        // Unlike checkIfWeaponExists, equipped weapons are ignored and only weaponsList is
        // searched.
        bool _carry = false;
        for (int i = 0; i < this.weaponsList.Length; i++)
        {
            if (weaponsList[i] != null)
            {
                if (this.weaponsList[i].itemName == _item.itemName)
                {
                    _carry = true;
                    break;
                }
            }
        }
        return _carry;
    }

    public bool checkIfItemExists(Item _item)
    {
        // True if the item's name is on one of the first six action bar slots or anywhere in the
        // inventory.
        int _onBar = isOnActionBarSlot(_item);
        if (_onBar != -1)
        {
            return true;
        }
        return this.isItemOnInventory(_item.itemName);
    }

    //Used when pick up items from loot
    public ItemManager addItem(ItemManager _item)
    {
        // Spells (ItemType.Spell): a spell already known adds its quantity to the stored one, and
        // that stored object is returned. A new spell is added to currentSpells as the passed
        // object. Any other type is returned unchanged and is not stored here.
        int _position = 0;
        ItemManager _returnItem = null;
        if (_item.itemType == ItemManager.ItemType.Spell)
        {
            if (currentSpells.Exists(i => i.itemName == _item.itemName))
            {
                _position = currentSpells.FindIndex(i => i.itemName == _item.itemName);
                currentSpells[_position].quantity += _item.quantity;
                _returnItem = currentSpells[_position];
            }
            else
            {
                Spell _spell = _item as Spell;
                currentSpells.Add(_spell);
                _position = currentSpells.FindIndex(i => i.itemName == _item.itemName);
                _returnItem = currentSpells[_position];
            }
        }
        else
        {
            _returnItem = _item;
        }
        return _returnItem;
    }

    public ItemManager addItemByName(ItemManager.ItemName _name, ItemManager.ItemType _type)
    {
        // searchIndexByName gives the catalog index; the name must exist in the catalog for the
        // chosen type, since a missing name yields the array length.
        int _whichItem = this.searchIndexByName(_name, _type);
        // For types other than Spell and Item, this empty ItemManager is what the caller receives.
        ItemManager _addedItem = new ItemManager();
        if (_type == ItemManager.ItemType.Spell)
        {
            // An improvement spell upgrades its base spell in the catalog. The base is looked up
            // in allGameItems.spells, not in currentSpells, and receives the improvement's
            // cooldown, duration, damage, summon health and debuff values. Three improvements also
            // set character fields: VanishImproved sets assassinationDamage to 20, CurseResistance
            // copies debuffProbability truncated to int, and FastDeactivateTraps sets its flag.
            if (allGameItems.spells[_whichItem].isImprovement != ItemManager.ItemName.none)
            {
                Spell _improvedSpellToAdd = null;
                _improvedSpellToAdd = this.getSpellByName(allGameItems.spells[_whichItem].isImprovement);
                if (_improvedSpellToAdd != null)
                {
                    if (_name == ItemManager.ItemName.VanishImproved)
                    {
                        assassinationDamage = 20f;
                    }
                    else if (_name == ItemManager.ItemName.CurseResistance)
                    {
                        curseResistance = (int)allGameItems.spells[_whichItem].debuffProbability;
                    }
                    else if (_name == ItemManager.ItemName.FastDeactivateTraps)
                    {
                        fastDeactivateTraps = true;
                    }
                    _improvedSpellToAdd.improvedSpell = true;
                    _improvedSpellToAdd.coolDown = allGameItems.spells[_whichItem].coolDown;
                    _improvedSpellToAdd.duration = allGameItems.spells[_whichItem].duration;
                    _improvedSpellToAdd.spellDamage = allGameItems.spells[_whichItem].spellDamage;
                    _improvedSpellToAdd.summonedSpellMaxHealth = allGameItems.spells[_whichItem].summonedSpellMaxHealth;
                    _improvedSpellToAdd.summonedSpellHealth = allGameItems.spells[_whichItem].summonedSpellHealth;
                    _improvedSpellToAdd.spellDebuff = allGameItems.spells[_whichItem].spellDebuff;
                    _improvedSpellToAdd.debuffDamage = allGameItems.spells[_whichItem].debuffDamage;
                    _improvedSpellToAdd.debuffDuration = allGameItems.spells[_whichItem].debuffDuration;
                    _improvedSpellToAdd.debuffProbability = allGameItems.spells[_whichItem].debuffProbability;
                }
            }
            // The catalog spell object itself goes to addItem, so a newly learned spell in
            // currentSpells is the same object as the catalog entry.
            _addedItem = this.addItem(allGameItems.spells[_whichItem]);
        }
        else if (_type == ItemManager.ItemType.Item)
        {
            // addItem returns non-spell items unchanged, so the caller receives the catalog entry
            // itself.
            _addedItem = this.addItem(allGameItems.items[_whichItem]);
        }
        return _addedItem;
    }

    public int getColor()
    {
        return gold;
    }

    //Used for add items when we press Quick Add [CTRL KEY]
    public ItemManager addItemOnSlot(ItemManager _item, int _slotId)
    {
        // For a spell the slot receives the object held in currentSpells; other items go onto the
        // slot as passed.
        ItemManager _addedItem = this.addItem(_item);
        this.setSlot(_slotId, _addedItem);
        return _addedItem;
    }

    //Assign the given item to a slot
    public void setSlot(int _slotId, ItemManager _item)
    {
        //	is receiving an slot id
        bool _isValid = false;
        // Slot ids start at 1: id 1 is actionBarSlots[0], and an id of 0, a negative id or one
        // above the bar size is ignored. Example: id 3 on a six-slot bar selects the third slot.
        if (_slotId > 0)
        {
            if (_slotId <= this.totalActionBarSlots)
            {
                _isValid = true;
            }
        }

        if (_isValid)
        {
            int i = 1;
            foreach (SlotManager _slot in this.actionBarSlots)
            {
                if (i == _slotId)
                {
                    _slot.currentItemSlot.setItemByRef(ref _item);
                    break;
                }
                i++;
            }
        }
    }

    public bool iveThisSpellByName(ItemManager.ItemName _spellName)
    {
        if (currentSpells.Exists(i => i.itemName == _spellName))
        {
            return true;
        }
        return false;
    }

    public bool iveThisSpell(Spell _spell)
    {
        if (currentSpells.Exists(i => i.itemName == _spell.itemName))
        {
            return true;
        }
        return false;
    }

    public Spell getSpellByName(ItemManager.ItemName _name)
    {
        // Searches the catalog of all spells, not the learned ones in currentSpells, and returns
        // null when the name is absent.
        Spell _spell = null;
        foreach (var _eSpell in allGameItems.spells)
        {
            if (_eSpell.itemName == _name)
            {
                _spell = _eSpell;
                break;
            }
        }
        return _spell;
    }

    public void addItemOnSlotByName(ItemManager.ItemName _name, ItemManager.ItemType _type, int _slotId, int _quantity)
    {
        ItemManager _item = this.addItemByName(_name, _type);
        // The quantity is written only when it is above 1, so 0 or 1 leaves the item's own
        // quantity. The write goes to the object addItemByName returned, which for items is the
        // catalog entry.
        if (_quantity > 1)
        {
            _item.quantity = _quantity;
        }
        this.setSlot(_slotId, _item);
    }

    public int searchIndexByName(ItemManager.ItemName _name, ItemManager.ItemType _type)
    {
        // Returns the catalog index of the name for spells or items. When the name is absent the
        // loop ends at the array length, and for any other type the result is 0; callers index the
        // catalog with it directly.
        int i = 0;
        if (_type == ItemManager.ItemType.Spell)
        {
            for (i = 0; i < allGameItems.spells.Length; i++)
            {
                if (allGameItems.spells[i].itemName == _name)
                {
                    break;
                }
            }
        }
        else if (_type == ItemManager.ItemType.Item)
        {
            for (i = 0; i < allGameItems.items.Length; i++)
            {
                if (allGameItems.items[i].itemName == _name)
                {
                    break;
                }
            }
        }
        return i;
    }

    public void equipWeaponHand(Weapon.WeaponPosition _hand)
    {
        // Position leftHand is the left hand and anything else the right. This moves the current main
        // weapon object, which setMainWeapon creates.
        if (_hand == Weapon.WeaponPosition.leftHand)
        {
            this.mainWeaponTransform.position = this.leftHandPosition.position;
        }
        else
        {
            this.mainWeaponTransform.position = this.rightHandPosition.position;
        }
    }

    public void setMainWeapon(Weapon _newWeapon)
    {
        //	if we change our main weapon, first backup our previous one
        if (mainWeapon != null)
        {
            //	search for a empty slot
            int _emptySlot = this.getInventorySlotForItem(_newWeapon);
            // The old main weapon goes into the inventory slot that getInventorySlotForItem
            // reports for the new weapon, and its scene object is destroyed, only when such a slot
            // is found.
            if (_emptySlot != -1)
            {
                this.inventoryList[_emptySlot] = mainWeapon;
                GameManager.playerScript.destroyObject(mainWeaponTransform.gameObject);
                mainWeapon = null;
            }
        }
        //	we have a main weapon now!
        this.mainWeapon = new Weapon(_newWeapon);
        this.mainWeapon.weaponPosition = Weapon.WeaponPosition.rightHand;
        if (this.mainWeapon.weaponType == Weapon.WeaponType.mainWeapon)
        {
            Transform _hand = null;
            if (this.mainWeapon.weaponPosition == Weapon.WeaponPosition.leftHand)
            {
                _hand = this.leftHandPosition;
            }
            else
            {
                _hand = this.rightHandPosition;
            }
            // The prefab's WeaponPrefab component supplies the hit script. When that script asks
            // for a trail, a MeleeWeaponTrail is added, set up between the weapon's raycast start
            // and end points, and then Create is called.
            this.mainWeaponTransform = GameManager.playerScript.instantiateWeapon(this.mainWeapon.prefab, _hand);
            WeaponPrefab _weaponPrefab = mainWeaponTransform.GetComponent<WeaponPrefab>();
            this.playerWeaponScript = _weaponPrefab.playerWeaponScript;
            if (this.playerWeaponScript.showTrail)
            {
                this.mainWeaponTransform.gameObject.AddComponent<MeleeWeaponTrail>();
                this.meleeWeaponTrail = this.mainWeaponTransform.GetComponent<MeleeWeaponTrail>();
                this.meleeWeaponTrail._material = GameManager.playerScript.weaponTrailMaterial;
                // Specify the relative locations of the trail start and end in the local space of the gameObject the TraiRenderer is attached to.
                this.meleeWeaponTrail._base = _weaponPrefab.weapon.raycastStart;
                this.meleeWeaponTrail._tip = _weaponPrefab.weapon.raycastEnd;
                this.meleeWeaponTrail.Create();
            }
        }
    }

    public void activateWeapon(bool _activate)
    {
        // Turns the hit script and its collider on or off together; setMainWeapon must first have
        // set a main weapon.
        this.playerWeaponScript.enabled = _activate;
        this.playerWeaponScript.activateCollider(_activate);
    }

    public bool isWeaponTrailActivated()
    {
        // False when no trail exists, otherwise the trail's Emit state.
        if (this.meleeWeaponTrail != null)
        {
            return this.meleeWeaponTrail.Emit;
        }
        return false;
    }

    public void activateWeaponTrail(bool _activate)
    {
        // Weapons without a trail are skipped; when showTrail is set, the trail created in
        // setMainWeapon must exist.
        if (this.playerWeaponScript.showTrail)
        {
            this.meleeWeaponTrail.Emit = _activate;
        }
    }

    public void setOffhandWeapon(Weapon _newOffhandWeapon)
    {
        // _previousQuantity stays -1 unless the old and new offhand weapons share a name, which
        // marks that no ammo carries over.
        int _previousQuantity = -1;
        if (offhandWeapon != null)
        {
            //	if we have quantity remaining for our previous weapon, search an slot for store it
            if (offhandWeapon.quantity > 0)
            {
                // The slot comes from getInventorySlotForItem for the new weapon, so the old one
                // is stored only when that search returns a slot.
                int _emptySlot = this.getInventorySlotForItem(_newOffhandWeapon);
                if (_emptySlot != -1)
                {
                    this.inventoryList[_emptySlot] = offhandWeapon;
                }
            }
            //	we only want Q of previous offhandWeapon if at least they have the same name!
            if (offhandWeapon.itemName == _newOffhandWeapon.itemName)
            {
                _previousQuantity = this.offhandWeapon.quantity;
            }
            offhandWeapon = null;
        }
        //	we have an offhand weapon now!
        this.offhandWeapon = new Weapon(_newOffhandWeapon);
        // Ammo of the same weapon carries over, capped at 999. Example: 40 left and 970 in the new
        // stack give 1010, clamped to 999.
        if (_previousQuantity != -1)
        {
            offhandWeapon.quantity += _previousQuantity;
            if (offhandWeapon.quantity > MAX_SINGLE_ITEM_QUANTITY)
            {
                offhandWeapon.quantity = MAX_SINGLE_ITEM_QUANTITY;
            }
        }
        // The ammo icon and label are refreshed after every change of offhand weapon.
        GameManager.playerScript.setSlotTexture(GameManager.playerScript.ammoIcon, _newOffhandWeapon.iconId);
        this.updateAmmoTextValue();
    }

    public void delAmmo(int _amount)
    {
        // Removes ammo and clamps at zero. Example: 3 left and 5 used leave 0.
        int _result = offhandWeapon.quantity - _amount;
        if (_result <= 0)
        {
            offhandWeapon.quantity = 0;
        }
        else
        {
            offhandWeapon.quantity = _result;
        }

        this.updateAmmoTextValue();
    }

    public void updateAmmoTextValue()
    {
        // Reads offhandWeapon, so an offhand weapon must be set first.
        this.ammoText.Text = string.Empty;
        this.ammoText.Text = this.offhandWeapon.quantity.ToString();
    }

    public void addHealth(float _health)
    {
        // Adds health, capped at maxHealth. Example: 90 of 100 plus 25 gives 100.
        float _newHealth = this.health + _health;
        if (_newHealth >= this.maxHealth)
        {
            this.health = this.maxHealth;
        }
        else
        {
            this.health = _newHealth;
        }
    }

    public void restoreFullHealth()
    {
        this.health = this.maxHealth;
    }

    //Used when we consume an Item
    public int consumeItem(ref Item _item)
    {
        // _doesntConsume marks a refusal. When it is set, the item's quantity and slots are left
        // alone, a refusal sound plays, and the unchanged quantity is returned.
        bool _doesntConsume = false;
        // MagicAttribute.heal heals through playerScript.addHealth and is refused at full health, so
        // no item is used.
        if (_item.magicAttribute == Item.MagicAttribute.heal)
        {
            if (this.health < this.maxHealth)
            {
                GameManager.playerScript.addHealth(_item.magicAttributeValue);
            }
            else
            {
                GameManager.playerScript.showPanelTextNoBorder(76);
                _doesntConsume = true;
            }
        }
        else if (_item.magicAttribute == Item.MagicAttribute.cureFood)
        {
            if (this.health < this.maxHealth)
            {
                GameManager.playerScript.addHealthFood(_item.magicAttributeValue);
            }
            else
            {
                GameManager.playerScript.showPanelTextNoBorder(76);
                _doesntConsume = true;
            }
        }
        else if (_item.magicAttribute == Item.MagicAttribute.addStrengthToWeapon)
        {
            // A weapon bonus item is refused only when a bonus is already set and the new value is
            // not larger. Example: with a bonus of 5, a value of 3 or 5 is refused and 8 is
            // applied; with no bonus, any value is applied.
            if (mainWeapon.damageBonif > 0 && _item.magicAttributeValue <= mainWeapon.damageBonif)
            {
                _doesntConsume = true;
            }
            else
            {
                this.mainWeapon.damageBonif = _item.magicAttributeValue;
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(9);
            }
        }
        else if (_item.magicAttribute == Item.MagicAttribute.addDexterityToPlayer)
        {
            this.addDexterity((int)_item.magicAttributeValue);
        }
        else if (_item.magicAttribute == Item.MagicAttribute.curePoison)
        {
            if (!this.poisoned)
            {
                GameManager.playerScript.showPanelTextNoBorder(87);
                _doesntConsume = true;
            }
            else
            {
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(8);
                GameManager.playerScript.deactivatePoison();
            }
        }
        else if (_item.magicAttribute == Item.MagicAttribute.cureCurse)
        {
            if (!this.cursed)
            {
                GameManager.playerScript.showPanelTextNoBorder(88);
                _doesntConsume = true;
            }
            else
            {
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(8);
                GameManager.playerScript.deactivateCurse();
            }
        }
        else if (_item.magicAttribute == Item.MagicAttribute.iceBreaking)
        {
            if (!this.ice)
            {
                GameManager.playerScript.showPanelTextNoBorder(132);
                _doesntConsume = true;
            }
            else
            {
                GameManager.playerScript.effectManagerScript.playSpellEffect(19, GameManager.playerTransform.position);
                GameManager.playerScript.deactivateIce();
            }
        }
        else if (_item.magicAttribute == Item.MagicAttribute.curePoisonAndCurse)
        {
            // Used when either status is active; then both cures run.
            if (!this.poisoned && !this.cursed)
            {
                GameManager.playerScript.showPanelTextNoBorder(87);
                _doesntConsume = true;
            }
            else
            {
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(8);
                GameManager.playerScript.deactivatePoison();
                GameManager.playerScript.deactivateCurse();
            }
        }
        else if (_item.magicAttribute == Item.MagicAttribute.essencePower)
        {
            // An essence conversion costs COLLECTORS items: 24 are removed here and the shared
            // step below removes one more. Example: 30 essences become 6 here and 5 afterwards,
            // with strength +1. Fewer than 25 are refused.
            if (_item.quantity < Character.COLLECTORS)
            {
                _doesntConsume = true;
            }
            else
            {
                _item.quantity -= (Character.COLLECTORS - 1);
                addStrength(1);
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(24);
            }
        }
        else if (_item.magicAttribute == Item.MagicAttribute.essenceDext)
        {
            if (_item.quantity < Character.COLLECTORS)
            {
                _doesntConsume = true;
            }
            else
            {
                _item.quantity -= (Character.COLLECTORS - 1);
                addDexterity(1);
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(24);
            }
        }
        else if (_item.magicAttribute == Item.MagicAttribute.essenceDefense)
        {
            if (_item.quantity < Character.COLLECTORS)
            {
                _doesntConsume = true;
            }
            else
            {
                _item.quantity -= (Character.COLLECTORS - 1);
                addResistance(1);
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(24);
            }
        }
        else if (_item.magicAttribute == Item.MagicAttribute.leatherDefense)
        {
            // Leather works the same way with COLLECTORS_LEATHER: exactly 60 becomes 1 here, then
            // 0, and the emptied stack is then removed from the inventory.
            if (_item.quantity < Character.COLLECTORS_LEATHER)
            {
                _doesntConsume = true;
            }
            else
            {
                _item.quantity -= (Character.COLLECTORS_LEATHER - 1);
                addResistance(1);
                GameManager.playerScript.effectManagerScript.playInterfaceSFX(24);
            }
        }

        //	don't start coolDown or discount quantity if unable to add health due to full health
        if (_doesntConsume)
        {
            GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
            return _item.quantity;
        }

        // Finds the action bar slot that shows this same item, compared with ==, so its count can
        // be synced after the decrement.
        SlotManager _currentConsumed = null;
        //	search for the item action bar slot
        foreach (SlotManager slot in actionBarSlots)
        {
            if (slot.currentItemSlot.currentItem.itemType == ItemManager.ItemType.Item)
            {
                Item _asItem = (Item)slot.currentItemSlot.currentItem;
                if (_asItem == _item)
                {
                    _currentConsumed = slot;
                    break;
                }
            }
        }

        _item.quantity -= 1;
        // When the stack runs out, its inventory slot is cleared by name, deleteItem runs as well,
        // and the open inventory view is refreshed.
        if (_item.quantity < 1)
        {
            //	which row behalf invetory array?
            int _inventorySlot = getInventorySlotForItem(_item);
            if (_inventorySlot != -1)
            {
                inventoryList[_inventorySlot] = null;
            }
            _item.quantity = 0;
            deleteItem(_item);
            if (GameManager.playerScript.pauseMenuScript.isInventoryOpen())
            {
                GameManager.playerScript.pauseMenuScript.refreshInventory();
            }
        }

        // The action bar copy takes the new quantity. An emptied slot is cleared and, with a MOGA
        // controller available, the highlight moves on to the next filled slot.
        if (_currentConsumed != null)
        {
            _currentConsumed.currentItemSlot.currentItem.quantity = _item.quantity;
            _currentConsumed.currentItemSlot.refreshQuantity();
            if (_currentConsumed.currentItemSlot.currentItem.quantity < 1)
            {
                _currentConsumed.setEmptySlot();
                if (GameManager.GetInstance().IsMogaAvailable())
                    this.nextMOGAslot();
            }
        }

        return _item.quantity;
    }

    public float getMainWeaponDamageCursed()
    {
        // Halved weapon damage including the gem bonus, without strength. Example: damage 20 and
        // bonus 4 give 12.
        float _t = this.mainWeapon.damage + this.mainWeapon.damageBonif;
        _t /= 2;
        return _t;
    }

    public float getStrengthCursed()
    {
        // Example: strength 5 gives 2.5.
        return this.strength / 2f;
    }

    public float getOffhandDamageCursed()
    {
        float _t = this.offhandWeapon.damage + this.offhandWeapon.damageBonif;
        _t /= 2;
        return _t;
    }

    public float getMainWeaponDamageWithGem()
    {
        return this.mainWeapon.damage + this.mainWeapon.damageBonif;
    }

    public float getOffhandDamageWithGem()
    {
        return this.offhandWeapon.damage + this.offhandWeapon.damageBonif;
    }

    public float getTotalMainWeaponDamage()
    {
        // Adds strength, weapon damage and gem bonus. Cursed halves the total. Otherwise
        // Random.Range(0, 500) returns 0 to 499, and a roll at or below dexterity multiplies by
        // 1.5, a chance of (dexterity + 1) in 500. Example: strength 10, damage 20 and bonus 5
        // give 35, which is 52.5 on a critical roll and 17.5 when cursed.
        float _t = this.strength + this.mainWeapon.damage + this.mainWeapon.damageBonif;
        if (this.cursed)
        {
            _t /= 2;
        }
        else
        {
            int _r = UnityEngine.Random.Range(0, 500);
            if (_r <= this.dexterity)
            {
                _t *= 1.5f;
            }
        }
        return _t;
    }

    public float getTotalOffhandWeaponDamage()
    {
        // The offhand total is one lower than the same sum for the main weapon, and critical rolls
        // apply only from level 10. Example: strength 10, damage 8 and no bonus give 17, or 25.5
        // on a critical roll.
        float _t = this.strength + offhandWeapon.damage + offhandWeapon.damageBonif;
        _t -= 1;
        if (this.cursed)
        {
            _t /= 2;
        }
        else
        {
            if (this.level >= 10)
            {
                int _r = UnityEngine.Random.Range(0, 500);
                if (_r <= this.dexterity)
                {
                    _t *= 1.5f;
                }
            }
        }
        return _t;
    }

    public bool addStrength(int _amount)
    {
        // Rejects the whole amount when the result would pass MAX_ATTR and leaves the stat as it
        // is. Example: strength 98 plus 2 gives 100, so false and strength stays 98; plus 1 gives
        // 99 and is accepted. addDexterity and addResistance follow the same rule.
        int _r = this.strength + _amount;
        if (_r > Character.MAX_ATTR)
        {
            return false;
        }
        this.strength = _r;
        return true;
    }

    public bool addDexterity(int _amount)
    {
        int _r = this.dexterity + _amount;
        if (_r > Character.MAX_ATTR)
        {
            return false;
        }
        this.dexterity = _r;
        return true;
    }

    public bool addResistance(int _amount)
    {
        int _r = this.resistance + _amount;
        if (_r > Character.MAX_ATTR)
        {
            return false;
        }
        this.resistance = _r;
        return true;
    }
}
