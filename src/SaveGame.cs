/*
 * Writes the game to an encrypted save file and reads it back. GetInstance hands out one shared
 * object whose loadedData holds the decoded save. SaveData either rebuilds loadedData from the
 * live Character, GameManager and scene objects through assignValues and getSceneValues, or
 * reloads the existing file and overwrites one named int field through changeFieldValue. Each
 * write goes to a temporary file that is then moved over the real save, and a static mutex keeps
 * saves from overlapping. LoadData accepts a file only when its stored did equals the string that
 * getR3 fetched.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;
using System.Threading;
using ProtoBuf;
using ProtoBuf.Meta;
using protosave;

public class SaveGame
{
    /// <summary>
    /// Created lazily by GetInstance. Reset sets it back to null, so the next GetInstance builds a
    /// fresh object whose loadedData starts as an empty SaveData.
    /// </summary>
    private static SaveGame instance; // A instância da classe singleton
    /// <summary>
    /// Decoded save contents. LoadData replaces this object as a whole, while assignValues fills it
    /// in place before each write.
    /// </summary>
    public SaveData loadedData = new SaveData(); //dados do jogo
    /// <summary>
    /// Static, so it outlives Reset. It is fetched at most once while it is non-null, stamped into
    /// did on every save and compared with did on every load.
    /// </summary>
    private static string r3;
    /// <summary>
    /// Held for the whole of SaveData so that two saves cannot interleave their temp-file writes
    /// and moves. The finally block releases it on every exit path, early returns included.
    /// </summary>
    private static Mutex mutex = new Mutex();

    //criptografia, mudei os dados para que fetch files sejam inúteis
    static byte[] _iv = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    /// <summary>
    /// Both CreateEncryptor in SaveData and CreateDecryptor in LoadData use this key and the IV
    /// above, so they must stay unchanged for earlier save files to remain readable.
    /// </summary>
    static byte[] _key = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

    /// <summary>
    /// Retorna a instância da classe
    /// </summary>
    public static SaveGame GetInstance()
    {
        // r3 is fetched only when a new instance is built and r3 is still null, so after a Reset
        // the already fetched value is reused.
        if (instance == null) //caso seja a primeira vez ou de tenha resetado = construa
        {
            instance = new SaveGame(); //cria a instância
            if (r3 == null)
                r3 = getR3();//carrega r3
        }
     
        return instance; //retorna a instância
    }

    /// <summary>
    /// Looks up the public field named _compareField on loadedData and stores _newValue in it,
    /// while every other field keeps its value. A name that matches no field changes nothing. A
    /// matching field that is not an int makes SetValue throw, and SaveData catches this and
    /// reports the save as failed.
    /// </summary>
    public void changeFieldValue(string _compareField, int _newValue)
    {
        FieldInfo[] fields = loadedData.GetType().GetFields(System.Reflection.BindingFlags.NonPublic|System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public);
        FieldInfo fieldToCompare = loadedData.GetType().GetField(_compareField);
        foreach(FieldInfo field in fields)
        {
            if(field == fieldToCompare)
                field.SetValue(loadedData, _newValue);
            else    
                field.SetValue(loadedData, field.GetValue(loadedData));
        }
    }

    public void Reset()
    {
        // Any caller still holding the old instance is left with a SaveGame whose loadedData is
        // null.
        loadedData = null;
        instance = null;
    }

    /// <summary>
    /// Calls the static Java method r3 on a class of the Android app and returns its string. The
    /// using block disposes the Java class handle once the call is done.
    /// </summary>
    public static string getR3()
    {
        string r3FromDevice = null;
        using (AndroidJavaClass cls = new AndroidJavaClass("com.melvofen.rogue.RogueMain"))
        {
            r3FromDevice = cls.CallStatic<string>("r3");
        }
        return r3FromDevice;
    }

    /// <summary>
    /// Fills loadedData from the save file and returns true only when the file exists, reads
    /// without error, decodes to a non-null SaveData and carries a did equal to r3. Every false
    /// result leaves its reason in GameManager.lastSaveError: translated text 151 for a missing
    /// file, the reader's error, translated text 152 for a did mismatch, or the exception message.
    /// After a did mismatch, loadedData still holds the decoded data.
    /// </summary>
    public bool LoadData()
    {
        if(!File.Exists(GameManager.getSaveFilePath()))
        {
            GameManager.lastSaveError = Translations.GetInstance().getText(151);
            return false;
        }

        WWW www = null;
        // In the editor the save path is prefixed with a drive root to form the file URL; on a
        // device it is used as returned.
        if(Application.isEditor)
            www = new WWW ("file://C:/" + GameManager.getSaveFilePath());
        else
            www = new WWW ("file://" + GameManager.getSaveFilePath());

        www.threadPriority = UnityEngine.ThreadPriority.High;

        while(!www.isDone);

        if(!string.IsNullOrEmpty(www.error))
        {
            GameManager.lastSaveError = www.error;
            return false;
        }

        try
        {
            // A fresh SaveData is assigned before decoding starts, so if decrypting or
            // deserializing throws, loadedData is left empty rather than holding the previous
            // contents.
            loadedData = null;
            loadedData = new SaveData();

            // Bytes flow from the file buffer through the decryptor into the deserializer, so the
            // deserializer only sees plaintext. The default mode and padding of Rijndael.Create
            // must match the encryptor used in SaveData.
            using (Rijndael rijndael = Rijndael.Create())
                using (MemoryStream fs = new MemoryStream(www.bytes))
                    using (CryptoStream cs = new CryptoStream(fs, rijndael.CreateDecryptor(_key, _iv), CryptoStreamMode.Read)) {
                        MySerializer formatter = new MySerializer();
                        loadedData = (SaveData)formatter.Deserialize(cs, null, typeof(SaveData));
                    }

            if(loadedData == null)
                return false;

            GameManager.lastSaveError = null;
            // The two strings are compared with ==, so a null r3 matches only a save whose did is
            // also null.
            if (loadedData.did == r3) //carrega apenas se for o mesmo
            {                
                return true;
            }      
            else
            {
                GameManager.lastSaveError = Translations.GetInstance().getText(152);
                return false;
            }
        }
        catch(System.Exception e)
        {
            GameManager.lastSaveError = e.Message;
            Debug.LogError(e.Message + "\n" + e.StackTrace);
            return false;
        }
    }

    /// <summary>
    /// Encrypts loadedData to disk and returns whether that worked. With a null _compareField the
    /// whole state is rebuilt from the live game. Otherwise an existing save is first loaded and
    /// only the named int field changes; with no save on disk the state is rebuilt from the live
    /// game before the field is set. For example, SaveData("x", 5) with a readable save reloads it,
    /// sets x to 5 and writes everything else back as it was on disk.
    /// </summary>
    public bool SaveData(string _compareField, int _newValue) //compareField serve para salvar os dados alterados, caso passada NULL ele ignora o loadData e sobrepõe os existentes
    {
        mutex.WaitOne(); // wait for access to the shared resource.

        try
        {
            // Checked once, before anything is written. It decides whether a named-field save
            // reloads from disk or rebuilds the state from the live game.
            bool hadSaveFilePreviously = File.Exists(GameManager.getSaveFilePath()); //guarda se o arquvio de save existe ou não

            if(_compareField == null)
            {
                assignValues();
            }
            else
            {
                if(hadSaveFilePreviously) //caso save existia anteriormente
                {
                    // On this early return the finally block still releases the mutex, and
                    // lastSaveError already holds the reason that LoadData set.
                    if(!LoadData()) //carrega esses dados, importante para que usuario não possa sobrepor o savegame caso arquivo esteja corrompido
                    {
                        Debug.LogError(GameManager.lastSaveError);
                        return false;
                    }
                }
                else
                    assignValues();

                changeFieldValue(_compareField, _newValue);
            }

            if(hadSaveFilePreviously) //caso arquivo de save existia anteriormente
            {
                if(File.Exists(GameManager.getSaveFileTemp())) //se existir arquivo temporário, quer dizer que tivemos problema e ele estava ali, mas já temos o dado carregado em loadedData
                    File.Delete(GameManager.getSaveFileTemp()); //logo podemos deletar o temporário com segurança, pois vamos criar um novo

                hadSaveFilePreviously= false; //agora salvando em arquivo temporário, ou seja, não existe ainda o save
            }
            
            // The full encrypted stream is written to the temporary file before the real save is
            // touched. FlushFinalBlock emits the last padded block while the file stream is still
            // open.
            using (Rijndael rijndael = Rijndael.Create())
                using (FileStream fs = File.Create(GameManager.getSaveFileTemp()))
                    using (CryptoStream cs = new CryptoStream(fs, rijndael.CreateEncryptor(_key, _iv), CryptoStreamMode.Write)) {
                        MySerializer formatter = new MySerializer();
                        formatter.Serialize(cs, loadedData);
                        cs.FlushFinalBlock();
                    }
                    
            GameManager.lastSaveError = null;
            // The old save is deleted first because File.Move throws when the destination already
            // exists.
            if(File.Exists(GameManager.getSaveFilePath())) //caso arquivo de save exista, os dados já foram salvos em arquivo temporário
                File.Delete(GameManager.getSaveFilePath());
            
            File.Move(GameManager.getSaveFileTemp(), GameManager.getSaveFilePath()); //renomeia e apaga o temp, caso existisse o save ele está preservado na pasta de backup, caso contrario apenas salvamos no real

            return true;
        }
        catch(System.UnauthorizedAccessException e)
        {
            // Both catch blocks record the message with its stack trace and remove any partly
            // written temporary file, so the next save starts without it.
            GameManager.lastSaveError = e.Message + "\n" + e.StackTrace;
            if(File.Exists(GameManager.getSaveFileTemp())) //caso tenha criado um temp mas ocorreu outro problema qualquer
                File.Delete(GameManager.getSaveFileTemp()); //deleta temp

            return false;
        }
        catch(System.Exception e)
        {
            GameManager.lastSaveError = e.Message + "\n" + e.StackTrace;
            if(File.Exists(GameManager.getSaveFileTemp())) //caso tenha criado um temp mas ocorreu outro problema qualquer
                File.Delete(GameManager.getSaveFileTemp()); //deleta temp
            return false;
        }
        finally
        {
            mutex.ReleaseMutex();//liberando.
        }
    }

    /// <summary>
    /// Empties every list that assignValues refills, so entries from an earlier load or save are
    /// not duplicated. It also clears currentQuests, which is why assignValues copies the old
    /// quests before calling it.
    /// </summary>
    private void resetLists()
    {
        loadedData.currentItems.Clear();
        loadedData.currentSpells.Clear();
        loadedData.currentWeapons.Clear();
        loadedData.inventoryList.Clear();
        loadedData.weaponsList.Clear();
        loadedData.currentQuests.Clear();
        loadedData.bottomSlots.Clear();
        loadedData.questCompleted.Clear();
        loadedData.pendingSpells.Clear();
    }

    /// <summary>
    /// Copies the live character, quest, inventory and scene state into loadedData, converting
    /// enums to ints for storage. Only the scene slot that matches GameManager.levelToLoad is
    /// rebuilt; the other scene slots keep whatever loadedData already held, whether from an
    /// earlier LoadData or an empty SaveData.
    /// </summary>
    private void assignValues()
    {
        // A levelToSave of 0 falls back to levelToLoad. For example, levelToSave 0 and levelToLoad
        // 2 store a currentLevel of 2.
        if(GameManager.levelToSave == 0)
            GameManager.levelToSave = GameManager.levelToLoad;

        loadedData.currentLevel = GameManager.levelToSave;

        loadedData.name = Character.GetInstance().name;
        loadedData.experience = Character.GetInstance().experience;
        loadedData.level = Character.GetInstance().level;
        loadedData.skillPoints = Character.GetInstance().skillPoints;
        
        loadedData.fastDeactivateTraps = Character.GetInstance().fastDeactivateTraps;

        loadedData.maxHealth = Character.GetInstance().maxHealth;
        loadedData.health = Character.GetInstance().health;
        // Health at or below zero is saved as full health. For example, health -3 with maxHealth
        // 100 is stored as 100.
        if(loadedData.health <= 0)
            loadedData.health = loadedData.maxHealth;

        loadedData.strength = Character.GetInstance().strength;
        loadedData.dexterity = Character.GetInstance().dexterity;
        loadedData.resistance = Character.GetInstance().resistance;
        loadedData.curseResistance = Character.GetInstance().curseResistance;

        //body coloring
        loadedData.color = Character.GetInstance().getColor();

        //player
        loadedData.currentQuest = (int)Character.GetInstance().currentQuest.questName;
        int currentQuestsLength = Character.GetInstance().currentQuests.Length;

        // Quest entries from the prior load are copied out here because resetLists, below, clears
        // loadedData.currentQuests. Quests of other scenes are restored from this copy.
        List<MyCurrentQuests> oldQuests = new List<MyCurrentQuests>();
        if(loadedData.currentQuests != null && loadedData.currentQuests.Count > 0)
            oldQuests = new List<MyCurrentQuests>(loadedData.currentQuests);
            
        resetLists();        

        // Writes one entry per currentQuests slot and marks empty slots with isNull, so slot
        // positions survive a save and reload.
        for(int i = 0; i < currentQuestsLength; i++)
        {          
            MyCurrentQuests sq = new MyCurrentQuests();
            if(Character.GetInstance().currentQuests[i] == null)
            {
                sq.isNull = true;
                loadedData.currentQuests.Add(sq);
                continue;
            }

            sq.questSceneLevel = Character.GetInstance().currentQuests[i].questSceneLevel;
            sq.questName = (int)Character.GetInstance().currentQuests[i].questName;
            sq.isNull = false;

            // Quests of the scene being played read their objective state live from targetQuest.
            // The objectiveAccomplishedId dictionary is split into two lists that hold each key
            // and its value at the same index. When targetQuest or its currentQuest is null, only
            // the name, scene level and isNull are stored.
            if(sq.questSceneLevel == GameManager.levelToLoad) //caso currentQuest pertence a scene atual pegamos os dados atualizados
            {
                if(Character.GetInstance().currentQuests[i].targetQuest != null && Character.GetInstance().currentQuests[i].targetQuest.currentQuest != null)
                {
                    sq.questObjectiveAccomplished = Character.GetInstance().currentQuests[i].targetQuest.currentQuest.questObjectiveAccomplished;
                    foreach(KeyValuePair<int, bool> pair in Character.GetInstance().currentQuests[i].targetQuest.currentQuest.objectiveAccomplishedId)
                    {
                        sq.questObjectiveAccomplishedId.Add(pair.Key);
                        sq.questObjectiveAccomplishedActive.Add(pair.Value);
                    }
                }
            }
            else if(oldQuests != null && oldQuests.Count > 0) //caso currentQuest não pertença a scene atual e oldQuests esteja carregada...
            {
                // A quest from another scene reuses its whole previous entry, matched by quest
                // name. With no match, the entry carries only the name and scene level and no
                // objective data.
                MyCurrentQuests fetchedQuest = oldQuests.Find(x => x.questName == (int)Character.GetInstance().currentQuests[i].questName); //pegamos os dados antigos do currentQuest
                if(fetchedQuest != null)
                    sq = fetchedQuest;
            }

             loadedData.currentQuests.Add(sq);
        }

        oldQuests = null;

        // Each completed quest is stored as a record of its quest name key and its scene level
        // value.
        foreach (KeyValuePair<int, int> pair in Character.GetInstance().questCompleted)
        {
            MyQuestCompleted qc = new MyQuestCompleted();
            qc.questName = pair.Key; //quests names
            qc.questSceneLevel = pair.Value; //world / cave / dungeon / temple / finalBoss

            loadedData.questCompleted.Add(qc);
        }

        // The main and offhand weapons keep their damageBonif, while the spell, inventory and
        // weapon-list entries below store 0 for it.
        MyItem wepMain = new MyItem();
        wepMain.itemName = (int)Character.GetInstance().mainWeapon.itemName; //name
        wepMain.itemType = (int)Character.GetInstance().mainWeapon.itemType; //type
        wepMain.itemQuality = (int)Character.GetInstance().mainWeapon.lootType; //quality
        wepMain.itemProcedence = (int)Character.GetInstance().mainWeapon.itemProcedence; //procedence
        wepMain.damageBonif = Character.GetInstance().mainWeapon.damageBonif; //damageBonif
        wepMain.quantity = Character.GetInstance().mainWeapon.quantity; //quantity
        loadedData.mainWeapon = wepMain;

        MyItem wepOff = new MyItem();
        wepOff.itemName = (int)Character.GetInstance().offhandWeapon.itemName; //name
        wepOff.itemType = (int)Character.GetInstance().offhandWeapon.itemType; //type
        wepOff.itemQuality = (int)Character.GetInstance().offhandWeapon.lootType; //quality
        wepOff.itemProcedence = (int)Character.GetInstance().offhandWeapon.itemProcedence; //procedence
        wepOff.damageBonif = Character.GetInstance().offhandWeapon.damageBonif; //damageBonif
        wepOff.quantity = Character.GetInstance().offhandWeapon.quantity; //quantity
        loadedData.offhandWeapon = wepOff;

        foreach (Spell spell in Character.GetInstance().currentSpells) //pegar magias do player
        {
            MyItem item = new MyItem();
            item.itemName = (int)spell.itemName; //name
            item.itemType = (int)spell.itemType; //type
            // For spells, the quality slot holds the spell discipline rather than a loot type, so
            // reading it back means casting it to Spell.Discipline.
            item.itemQuality = (int)spell.spellDiscipline; //quality
            item.itemProcedence = (int)spell.itemProcedence; //procedence
            item.damageBonif = 0; //damageBonif
            item.quantity = spell.quantity; //quantity

            loadedData.currentSpells.Add(item);
        }

        // Both inventoryList and weaponsList are read for MAX_INVENTORY_SLOTS entries, so each
        // must have at least that many slots. Null slots are saved with isNull so that their index
        // is kept.
        int inventorySize = Character.MAX_INVENTORY_SLOTS;
        for (int i = 0; i < inventorySize; i++) //pegar itens do inventário do player
        {            
            MyItem fromList = new MyItem();
            if(Character.GetInstance().inventoryList[i] == null)
            {
                fromList.isNull = true;
                loadedData.inventoryList.Add(fromList);
                continue;
            }
            fromList.itemName = (int)Character.GetInstance().inventoryList[i].itemName; //name
            fromList.itemType = (int)Character.GetInstance().inventoryList[i].itemType; //type
            fromList.itemQuality = (int)Character.GetInstance().inventoryList[i].lootType; //quality
            fromList.itemProcedence = (int)Character.GetInstance().inventoryList[i].itemProcedence; //procedence
            fromList.damageBonif = 0; //damageBonif
            fromList.quantity = Character.GetInstance().inventoryList[i].quantity; //quantity
            fromList.isNull = false;

            loadedData.inventoryList.Add(fromList);
        }

        for(int i = 0; i < inventorySize; i++) //pegar armas do player
        {            
            MyItem fromList = new MyItem();
            if(Character.GetInstance().weaponsList[i] == null)
            {
                fromList.isNull = true;
                loadedData.weaponsList.Add(fromList);
                continue;
            }
            
            fromList.itemName = (int)Character.GetInstance().weaponsList[i].itemName; //name
            fromList.itemType = (int)Character.GetInstance().weaponsList[i].itemType; //type
            fromList.itemQuality = (int)Character.GetInstance().weaponsList[i].lootType; //quality
            fromList.itemProcedence = (int)Character.GetInstance().weaponsList[i].itemProcedence; //procedence
            fromList.damageBonif = 0; //damageBonif
            fromList.quantity = Character.GetInstance().weaponsList[i].quantity; //quantity
            fromList.isNull = false;
            loadedData.weaponsList.Add(fromList);
        }

        loadedData.totalEnemiesKilled = Character.GetInstance().totalEnemiesKilled;
        loadedData.lastLevelStrengthUp = Character.GetInstance().lastLevelStrengthUp;
        loadedData.lastLevelResistanceUp = Character.GetInstance().lastLevelResistanceUp;
        loadedData.lastLevelDexterityUp = Character.GetInstance().lastLevelDexterityUp;

        // Stamps the save with r3, so LoadData accepts this file only while getR3 returns the same
        // string.
        loadedData.did = r3;

        //debufs
        loadedData.poisoned = Character.GetInstance().poisoned;
        loadedData.cursed = Character.GetInstance().cursed;
        loadedData.ice = Character.GetInstance().ice;

        inventorySize = Character.GetInstance().actionBarSlots.Length;
        for (int i = 0; i < inventorySize; i++) //pegar itens do ActionBar
        {     
            MyItem fromList = new MyItem();
            // A slot counts as empty when it is null or its item's name is ItemName.none. Action
            // bar items are the only saved items that keep their currentCooldown.
            if(Character.GetInstance().actionBarSlots[i] == null || Character.GetInstance().actionBarSlots[i].currentItemSlot.currentItem.itemName == ItemManager.ItemName.none)
            {
                fromList.isNull = true;
                loadedData.bottomSlots.Add(fromList);
                continue;
            }

            fromList.itemName = (int)Character.GetInstance().actionBarSlots[i].currentItemSlot.currentItem.itemName; //name
            fromList.itemType = (int)Character.GetInstance().actionBarSlots[i].currentItemSlot.currentItem.itemType; //type
            fromList.quantity = Character.GetInstance().actionBarSlots[i].currentItemSlot.currentItem.quantity; //quantity
            fromList.itemProcedence = (int)Character.GetInstance().actionBarSlots[i].currentItemSlot.currentItem.itemProcedence; //procedence
            fromList.itemQuality = (int)Character.GetInstance().actionBarSlots[i].currentItemSlot.currentItem.lootType; //quality
            fromList.currentCooldown = Character.GetInstance().actionBarSlots[i].currentItemSlot.currentItem.currentCooldown; //current cooldown
            fromList.isNull = false;

            loadedData.bottomSlots.Add(fromList);
        }

        // Only the scene being played is captured. For example, when levelToLoad equals
        // Scenes.Cave, only caveScene is replaced; a levelToLoad that matches none of the five
        // scenes leaves every scene slot unchanged.
        if(GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld) //world
            loadedData.world = getSceneValues();
        else if(GameManager.levelToLoad == (int)GameManager.Scenes.Cave) //cave
                loadedData.caveScene = getSceneValues();
            else if(GameManager.levelToLoad == (int)GameManager.Scenes.Dungeon) //dungeon
                    loadedData.dungeonScene = getSceneValues();
                else if(GameManager.levelToLoad == (int)GameManager.Scenes.Temple) //temple
                        loadedData.templeScene = getSceneValues();
                    else if(GameManager.levelToLoad == (int)GameManager.Scenes.FinalBoss) //finalBoss
                        loadedData.finalScene = getSceneValues();

        // Each pending spell is stored as its name key and the value from the pendingSpells
        // dictionary as requiredPoints.
        foreach(KeyValuePair<int, int> pair in Character.GetInstance().pendingSpells)
        {
            PendingSpell pSpell = new PendingSpell();
            pSpell.name = pair.Key;
            pSpell.requiredPoints = pair.Value;
            loadedData.pendingSpells.Add(pSpell);
        }
    }

    /// <summary>
    /// Builds a snapshot of the current scene from the Character's lists and dictionaries, the
    /// player and last checkpoint transforms, and the loot objects present in the scene.
    /// assignValues calls it once per save, for the scene in levelToLoad only.
    /// </summary>
    private SceneWorld getSceneValues()
    {
        SceneWorld returnValue = new SceneWorld();

        returnValue.checkpointsPos.Clear();
        returnValue.checkpointsRot.Clear();
        // Checkpoint entries become two lists that hold each position and its rotation at the same
        // index.
        foreach(KeyValuePair<Vector3, Quaternion> pair in Character.GetInstance().checkpoints)
        {
            returnValue.checkpointsPos.Add((MyVector3)pair.Key);
            returnValue.checkpointsRot.Add((MyQuaternion)pair.Value);
        }

        returnValue.trapDeactivated.Clear();
        foreach(int idx in Character.GetInstance().trapDeactivated)
        {
            returnValue.trapDeactivated.Add(idx);
        }

        returnValue.eatDeactivated.Clear();
        foreach(int _eat in Character.GetInstance().eatDeactivated)
        {
            returnValue.eatDeactivated.Add(_eat);
        }

        returnValue.myNPCInfo.Clear();
        foreach(Character.NPCInfo sNPC in Character.GetInstance().npcInfo)
        {
            MyNPCInfo m = new MyNPCInfo(sNPC.name, sNPC.currentConversation, sNPC.canTalk, (MyVector3)sNPC.npcPos, (MyQuaternion)sNPC.npcRot);

            returnValue.myNPCInfo.Add(m);
        }

        returnValue.permanentEnemyKilled.Clear();
        foreach(KeyValuePair<int, int> pair in Character.GetInstance().permanentEnemiesKilled)
        {
            PermanentEnemyKilled enemy = new PermanentEnemyKilled(pair.Key, pair.Value);
            returnValue.permanentEnemyKilled.Add(enemy);
        }

        returnValue.playerTransformPos = (MyVector3)GameManager.playerTransform.position;
        returnValue.playerTransformRot = (MyQuaternion)GameManager.playerTransform.rotation;
        // Without a last checkpoint, the lastCheckpoint fields keep SceneWorld's default values.
        if(GameManager.lastCheckpoint != null)
        {
            returnValue.lastCheckpointPos = (MyVector3)GameManager.lastCheckpoint.position;
            returnValue.lastCheckpointRot = (MyQuaternion)GameManager.lastCheckpoint.rotation;
        }

        returnValue.lootDropped.Clear();
        // Loot comes from the TouchLoot components under lootParentTransform. Called with no
        // argument, GetComponentsInChildren skips inactive objects, so their loot is not saved.
        TouchLoot[] loots = GameManager.playerScript.lootParentTransform.GetComponentsInChildren<TouchLoot>();
        foreach(TouchLoot lootScript in loots)
        {
            MyLoot m = new MyLoot();
            m.lootName = lootScript.getName();

            foreach(ItemManager item in lootScript.itemLoot)
            {
                MyItem mi = new MyItem();
                mi.itemName = (int)item.itemName; //name
                mi.itemType = (int)item.itemType; //type
                mi.itemQuality = (int)item.lootType; //quality
                mi.itemProcedence = (int)item.itemProcedence; //procedence
                // The amount of Gold lives in the Item's magicAttributeValue and is stored in
                // damageBonif. If a Gold entry is not an Item at runtime, the cast throws and
                // SaveData reports the save as failed.
                if(mi.itemName == (int)ItemManager.ItemName.Gold) //ouro só tem magic attribute value setado
                {
                    Item itemToApply = (Item) item;
                    mi.damageBonif = itemToApply.magicAttributeValue; //magic attribute value
                }
                else
                    mi.damageBonif = 0;

                mi.quantity = item.quantity; //quantity
                mi.isNull = false;
                    
                m.lootItems.Add(mi);
            }

            m.position = (MyVector3)lootScript.getPosition();
            m.lootQuality = (int)lootScript.lootQuality;

            returnValue.lootDropped.Add(m);
        }

        returnValue.chest.Clear();
        foreach(Character.MyChestInfo _chest in Character.GetInstance().myChests)
        {
            MyChest ms;

            // A looted chest stores only its id and flag. An unlooted one also stores its
            // contents, converted like loose loot with Gold's amount kept in damageBonif.
            if(_chest.wasLooted)
                ms = new MyChest(_chest.chestId, _chest.wasLooted); //apenas guardamos se foi looted 
            else
            {
                List<MyItem> itens = new List<MyItem>();
                foreach(ItemManager _item in _chest.chestContent)
                {
                    MyItem mi = new MyItem();
                    mi.itemName = (int)_item.itemName; //name
                    mi.itemType = (int)_item.itemType; //type
                    mi.itemQuality = (int)_item.lootType; //quality
                    mi.itemProcedence = (int)_item.itemProcedence; //procedence
                    if(mi.itemName == (int)ItemManager.ItemName.Gold) //ouro só tem magic attribute value setado
                    {
                        Item itemToApply = (Item) _item;
                        mi.damageBonif = itemToApply.magicAttributeValue; //magic attribute value
                    }
                    else
                        mi.damageBonif = 0;
                            
                    mi.quantity = _item.quantity; //quantity
                    mi.isNull = false;
                                
                    itens.Add(mi);
                }
                ms = new MyChest(_chest.chestId, _chest.wasLooted, itens);
            }
            returnValue.chest.Add(ms);
        }

        return returnValue;
    }
}
