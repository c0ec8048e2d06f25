using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;

/// <summary>
/// Serializable quest state; one instance is stored per entry in the character's current quest
/// list, and the completion flow reads and rewrites that list.
/// </summary>
[Serializable]
public class Quest 
{
	public NPCScript linkedNPC;
	
	public int questSceneLevel;
	public int questNPCSceneLevel;
	
	// this is to group all the quests of the same NPC
	public QuestGroup questGroup;
	
	public QuestName questName;
	public bool showQuestUpdatedOrCompleted = true;
	
	public QuestManager nextQuest;
	public int questObjectives = 1;	// number of mini-quests
	public int playerLevelRequired;
	public bool silentQuest;
	public bool cantBeDeleted;
	
	public ItemManager.ItemName questReward;
	public int questRewardValue;
	
	[HideInInspector]
	public int questObjectiveAccomplished;
	public System.Collections.Generic.List<KeyValuePair<int,bool>> objectiveAccomplishedId = new System.Collections.Generic.List<KeyValuePair<int, bool>>();
	public Animation triggerAnimationWhenCompleted;
	public AudioClip triggerSoundWhenCompleted;
	public bool triggerDefaultSoundWhenCompleted;
	public QuestManager targetQuest;
	protected bool insideQuestArea;
	
	// this is to check later for quests with multiple-objectives
	private bool questActive;
	private bool questCompleted;
	
	// actions when quest completed
	public NPCConversation conversationWhenCompleted;		// used to trigger converstation when quest is completed and start talking with this eg. The Assistant
	public NPCScript NPCConversationWhenCompleted;		// normal conversation
	public bool keepActivatorsEnabled;	// used to keep quest objects active, default is deactivate them when quest is completed
	
	//Required for serialization
	public Quest()
	{
		
	}
	
	// used for the attack auto-quest when we add a killed enemy to the current quest list, the only info we store is the questName
	public Quest(QuestInfo _questInfo)
	{
		questName = _questInfo.questName;
		questSceneLevel = _questInfo.questSceneLevel;
	}
	
	/// <summary>
	/// Copy constructor by reflection: every instance field, public and private, is copied
	/// shallowly, so lists and scene references end up shared with the source quest.
	/// </summary>
	public Quest(Quest _sourceQuest)
	{
		FieldInfo[] fields = GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance |
                                              BindingFlags.Public);
		foreach (FieldInfo info in fields)
		{
	        info.SetValue(this, info.GetValue(_sourceQuest)); 
		}
	}

	public void activateObjects(bool _activate)
	{
		// Precedence makes this (keepActivatorsEnabled && !_activate) || targetQuest == null, so a
		// null target always returns early, and kept activators are only skipped when
		// deactivating.
		if (keepActivatorsEnabled && !_activate || targetQuest == null)
			return;
		
		// quest objects to activate or deactivate
		if (targetQuest.activators.Length > 0)
		{
			foreach (GameObject activate in targetQuest.activators)
			{
				// Only toggles objects whose state differs, so calling this twice with the same
				// value does nothing the second time.
				if (activate != null && activate.active == !_activate)
				{
					activate.SetActiveRecursively(_activate);
				}
			}
		}
		
		// other objects to enable and disable spawners, info boards, etc.. only if the quest is accomplished
		if (_activate && targetQuest.otherActivatorsAlwaysEnabled.Length > 0)
		{
			foreach (GameObject otherActivate in targetQuest.otherActivatorsAlwaysEnabled)
			{
				if (otherActivate != null && otherActivate.active == false)
				{
					otherActivate.SetActiveRecursively(true);
				}
			}
		}
		
		if (_activate && targetQuest.otherActivatorsAlwaysDisabled.Length > 0)
		{
			foreach (GameObject otherActivate in targetQuest.otherActivatorsAlwaysDisabled)
			{
				if (otherActivate != null && otherActivate.active == true)
				{
					otherActivate.SetActiveRecursively(false);
				}
			}
		}
	}
	
	// change quest state, eg initial quest: active is changed to completed
	public void setQuestActive(bool _activate)
	{
		questActive = _activate;
		
		// set quest active in savegame
		if (targetQuest != null && targetQuest.currentQuest != null)
			targetQuest.currentQuest.questActive = _activate;
		
		// Any quest marked active or inactive becomes the character's current quest, even when
		// _activate is false.
		Character.GetInstance().currentQuest = this;
	}
	
	public void setQuestCompleted(bool _completed)
	{
		questCompleted = _completed;
	}
	
	public bool isQuestActive()
	{
		return questActive;
	}
	
	// called only from QuestObjects (gameplay objects that need to be touched and give quest reward after that)
	public void addObjectiveCompleted(int _objAccomplishedId, bool _activate)
	{
		// An id of -1 means the object name gave no reference id; duplicate ids are ignored, but
		// the objective count still advances.
		if (_objAccomplishedId != -1 && !objectiveAccomplishedId.Exists(id => id.Key == _objAccomplishedId))
		{
			objectiveAccomplishedId.Add(new KeyValuePair<int, bool>(_objAccomplishedId, _activate));
		}
		
		addObjectiveCompleted();
	}
	
	public void addObjectiveCompleted()
	{
		// Quests not in the character's current list never progress, so touching objects of an
		// inactive quest has no effect.
		if (Character.GetInstance().findQuestId(this) == -1)
			return;
		
		// The count is computed one ahead: with 3 objectives, touches 1 and 2 raise the counter to
		// 1 and 2, and touch 3 makes 3 == 3 and completes without incrementing.
		int objectivesAccomplished = questObjectiveAccomplished+1;
		if (objectivesAccomplished < questObjectives)
		{
			// this if here is because when we load a savegame the quest status doesn't update the questObjectiveAccomplished
			questObjectiveAccomplished++;
			if (!silentQuest)
				GameManager.playerScript.showQuestItemsCollectedText(questObjectiveAccomplished, questObjectives);
		}
		
		// This compares for equality, so it is reached once per quest; later touches give 4 != 3
		// and change nothing.
		if (objectivesAccomplished == questObjectives)		// all miniquests completed
		{
			activateObjects(false);
			
			// text "new quest found" or "quest updated"
            if (showQuestUpdatedOrCompleted)
                if (questGroup == QuestGroup.MainQuest)
                    GameManager.playerScript.showPanelTextNoBorder(96, null);	// use the "quest updated" text
                else
                    GameManager.playerScript.showPanelTextNoBorder(71, Translations.GetInstance().getQuestTitle((int)questName-1));
			
			// if quest is active then give reward
            if (!questCompleted)
			{
                Vector3 rewardSpawnPosition;
				// reward chosen
				switch (questReward)
				{
				case ItemManager.ItemName.Experience:
					rewardSpawnPosition = new Vector3(GameManager.playerTransform.position.x, GameManager.playerTransform.position.y + 1.5f, GameManager.playerTransform.position.z);
					GameManager.playerScript.spawnExperience(questRewardValue, rewardSpawnPosition);
					break;
				case ItemManager.ItemName.Gold:
					Character.GetInstance().addGold(questRewardValue);
					GameManager.playerScript.effectManagerScript.playInterfaceSFX(14);
					break;
				}
				
				Character.GetInstance().addQuestCompleted((int)questName, questSceneLevel);
			}
			
			// add next quest to active ones
			int currentQuestId = Character.GetInstance().findQuestId(this);
			
			// temporary quest was active, so enable one of the other main quests
			if (isQuestActive())
			{
				// Slot 0 is assumed to hold a main quest to fall back to; this throws if the list
				// is empty.
				Character.GetInstance().currentQuest = Character.GetInstance().currentQuests[0];
				if (Character.GetInstance().currentQuest != null)
					Character.GetInstance().currentQuest.setQuestActive(true);
			}
			
			questCompleted = true;
			// The slot is nulled before the next quest is placed, so without a nextQuest the entry
			// stays empty rather than shifting the list.
			Character.GetInstance().currentQuests[currentQuestId] = null;
			if (nextQuest != null)
			{
				// next quest from npc quests, this is to activate the right quest before changing the old one
				if (isQuestActive())
					Character.GetInstance().currentQuest = nextQuest.currentQuest;
					
				Character.GetInstance().currentQuests[currentQuestId] = null;
				Character.GetInstance().currentQuests[currentQuestId] = nextQuest.currentQuest;
				
				nextQuest.currentQuest.setQuestActive(true);
				
                nextQuest.currentQuest.activateObjects(true);
				
				GameManager.playerScript.effectManagerScript.playInterfaceSFX(18);
				
                // show quest text
                if (showQuestUpdatedOrCompleted)
                    if (questGroup == QuestGroup.MainQuest)
                        GameManager.playerScript.showPanelTextNoBorder(96, null);	// use the "quest updated" text
                    else
                        GameManager.playerScript.showPanelTextNoBorder(95, Translations.GetInstance().getQuestTitle((int)nextQuest.currentQuest.questName-1));
			}
            else if (linkedNPC != null)
            {
                linkedNPC.activateConversation();
            }
			
			// Cleared after the fallback above so isQuestActive still reports the old state while
			// the next quest is chosen.
			questActive = false;

			actionsWhenQuestCompleted(false);
		}
	}
	
	public int getCurrentObjectivesAccomplished()
	{
		return questObjectiveAccomplished;
	}
	
	public bool isQuestCompleted()
	{
		// Stays false after a normal completion because the counter stops at questObjectives - 1;
		// the questCompleted flag tracks that case.
		if (questObjectiveAccomplished >= questObjectives)
			return true;
		else
			return false;
	}
	
	public void setInsideQuestArea(bool _inside)
	{
		insideQuestArea = _inside;
	}
	
	public bool getInsideQuestArea()
	{
		return insideQuestArea;
	}
	
	/// <summary>
	/// _silence suppresses conversations and sounds, while visual state such as staffs, swords and
	/// spirits is still restored, which makes it suitable when replaying completed quests on load.
	/// </summary>
	public void actionsWhenQuestCompleted(bool _silence)
	{
		if (NPCConversationWhenCompleted != null && !_silence)
		{
			GameManager.playerScript.setLastNPC(NPCConversationWhenCompleted);
			GameManager.playerScript.startTalking();
		}
		
		if (questName == QuestName.Graveyard)
		{
			if (triggerAnimationWhenCompleted != null)
				triggerAnimationWhenCompleted.Play();
		}
		else if (questGroup == QuestGroup.TheAssistant)
		{
			// conversation with NPCs
			if (conversationWhenCompleted != null)
			{
				if (!_silence)
				{
					GameManager.playerScript.autoTalkConversation = conversationWhenCompleted;
					GameManager.playerScript.startTalking();
				}
			}
		}
		else if (questGroup == QuestGroup.SpiritKenzie)
		{
			// Looked up by exact scene object name; renaming the object makes this step quietly do
			// nothing.
			GameObject kenzieSpirit = GameObject.Find("NPC Spirit Kenzie");
			if (kenzieSpirit != null && kenzieSpirit.active)
				kenzieSpirit.SetActiveRecursively(false);
		}
		else if (questGroup == QuestGroup.MainQuest)
		{
			if (questName == QuestName.FindErynStaff || questName == QuestName.Necromancer)
			{
				GameObject eryn = GameObject.Find("Eryn");
				if (eryn != null)
				{
					// this is Eryn in the Battle scene
					NPCActions erynNpcActions = eryn.GetComponent<NPCActions>();
					if (erynNpcActions != null)
					{
						erynNpcActions.showWeaponStaff(true);
						
						if (!_silence)
							erynNpcActions.setNextQuest();
					}
				}
			}
			else
			{ 
                // conversation with NPCs
                if (conversationWhenCompleted != null)
                {
				    if (!_silence)
				    {
					    GameManager.playerScript.autoTalkConversation = conversationWhenCompleted;
					    GameManager.playerScript.startTalking();
				    }
                }
			}
		}
		else if (questGroup == QuestGroup.KaAlStatue && questName == QuestName.FindKaAlSword)
		{
			GameObject ka_alSword = GameObject.Find("KaAl Sword");		// Ka-Al final boss' sword
			if (ka_alSword != null)
			{
				MeshRenderer renderer = ka_alSword.GetComponent<MeshRenderer>();
				if (renderer != null)
					renderer.enabled = true;
			}
		}
		
		// play specific sound
		if (!_silence)
		{
			if (triggerSoundWhenCompleted != null)
                AudioSource.PlayClipAtPoint(triggerSoundWhenCompleted, GameManager.playerTransform.position, GameManager.calcVolume(0.8f));
			
			// play default finish sfx
			if (triggerDefaultSoundWhenCompleted)
				GameManager.playerScript.effectManagerScript.playDefaultQuestFinishedSFX();
		}
	}
    
    #region Enums
    // Note: this is to group the quest in different npcs so in the XML is easier to read for example all quest from The Assistant are in the 4 group
    public enum QuestGroup
    {
	    MainQuest = 0,
	    KerganRing,
	    Graveyard,
	    Blacksmith, // Sigrid Fang
	    TheAssistant,
	    StolenBanners,
	    SpiritKenzie,
	    Undeads,
	    Tormus,
	    TrapsGoblins,
	    WatchTowers,
	    FindResources,	// Old Georges
	    KaAlStatue,
	    Spiders,
	    Zcuk,
	    Plants,
	    Lizards,
	    Scriptures,
	    Crusader,	// Maruuk
	    Innocent,	// detective
	    Korgan,	// Siara
	    Tutorial,
    }
    
    /// <summary>
    /// Stored as integers and used as title indices minus one; appending only, or saves and
    /// translations shift.
    /// </summary>
    public enum QuestName
    {
	    none = 0,
	    InitialQuest,
	    InitialGoToPortal,
	    KerganRing,
	    Graveyard,
	    WoodForBlacksmith,
	    TheAssistantGoHouse,
	    TheAssistantCorpse,
	    StolenBanners,
	    SpiritKenzie,
	    Undeads,
	    TormusBelongings,
	    TormusGold,
	    TrapsGoblins,
	    TriggerHabringdour,
	    TalkHabringdour,
	    GoToTheVoice,
	    FindTheVoice,
	    MeetErynHabringdour,
	    FindErynStaff,
	    MeetErynHabringdour2,
	    Necromancer,
	    MeetErynHabringdour3,
	    Watchtowers,
	    GoToAncestors,
	    SacrificeForAncestors,
	    FindResources,
	    FindKaAlSword,
	    KillSpiders,
	    ZcukFindGunpowder,
	    TalkAncestors,
	    GoToTheCave,
	    FindCrystalStone,
	    TalkAncestorsWithCrystal,
	    TalkWithErynToTellProgress,
	    Doppelgangers,
	    TalkErynAfterDopplegangers,
	    TheSummoner,
	    TalkErynAfterKillSummoner,
	    NewSilverdourTalkCaptain,
	    WoodenDummy,
	    TalkCaptainAfterDummy,
	    KillEnemiesNearWalls,
	    TalkCaptainAfterEnemyWalls,
	    RenegadesTraps,
	    TalkCaptainAfterTraps,
	    CollectBelladonna,
	    KillLizards,
	    FindScriptures,
	    SwordsCrusaders,
	    InvestigateCatacombs,
	    FindMoreCorpses,
	    BringMapToCaptain,
	    KillRenegades,
	    TalkCaptainAfterRenegades,
	    KillDragon,
	    SearchMushrooms,
	    AfterKillDragon,
	    FindEssenceMagicTemple,
	    BlackPest1,
	    BlackPest2,
	    BlackPest3,
	    TalkToElroy,
	    InfectedTrees,
	    KillLichFinal,
	    TalkErynAfterKillLich,
	    TheWatchers,
	    KillKaAlWarriors,
	    TheInnocent,
	    KorganSpirits,
	    KillKaAl,
	    TalkWatchersAfterKaAl,
	    TheSanctuary,
        KillFinalBoss,
        QuestsDone,
        TalkWatchersAfterMinions,
    }
    #endregion
}
