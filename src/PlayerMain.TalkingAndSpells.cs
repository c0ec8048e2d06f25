/*
 * Runs the player's dialogue panel and a set of animation, buff, healing and spell helpers on
 * PlayerMain. A dialogue has one of four sources: the nearby NPC (lastNPC), an auto-talk
 * conversation, reading mode, or a prompt conversation. startTalking picks the source and fills
 * the first page. talkingNext moves currentTalkId through the conversation's parallel orderTalking
 * and conversationId arrays, and the talkingTextAnim coroutine types each page out of
 * talkingDestText. stopTalkingBehaviour applies the end-of-conversation effects and must run
 * before stopTalking, because stopTalking clears lastNPC. Spell casts store the spell in
 * lastSpell, wait in a coroutine, then raycast down to place the effect on the ground.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ProtoBuf.Meta;
using protosave;

/// <summary>
/// PlayerMain. Character's selected and main behaviour script
/// </summary>
public partial class PlayerMain : MonoBehaviour {
	/// <summary>
	/// Starts the talking.
	/// </summary>
	public void startTalking(){
		// && binds tighter than ||, so a dead player returns at once even when a dialogue source
		// is set; otherwise it returns only when all four sources are absent.
		if(lastNPC == null && autoTalkConversation == null && readingMode == false && promptConversation == null || playerState == state.death)
			return;
		
		// Auto-talk conversations open without a button press, so only the other sources play the
		// click and remove the talk button.
		if( autoTalkConversation == null ) {
		 	effectManagerScript.playClickSFX();
			panelTalkButtonManager.DismissImmediate();
		}
		
		//Comprobar si el NPC tiene una Quest requerida con nivel
		if( lastNPC != null ){
			if(lastNPC.getNPCConversation() != null ){
				Conversation currentConversation = lastNPC.getNPCConversation().getCurrentConversation();
				
				// Level gate for conversations that complete a quest objective when they finish.
				// For example, a required level of 5 against character level 3 closes the panel,
				// shows popup 32 with "5" and forgets the NPC. stopTalkingNoHide is used because
				// the HUD has not been hidden yet at this point.
				if( currentConversation.containsQuest() && currentConversation.addObjectiveCompletedWhenFinished )
				{
					if( currentConversation.questId.playerLevelRequired > Character.GetInstance().level ){
						 stopTalkingNoHide();
						 effectManagerScript.playInterfaceSFX(0);
						 pauseMenuScript.showPopup(32, currentConversation.questId.playerLevelRequired.ToString());
						currentConversation = null;
						 lastNPC = null;
						return;
					}
				}
			}
		}
		
		hideJoystick();
		
		// Forcing idle stops any movement or combat state while the dialogue is open.
		playerState = state.idle;
	
		animation.CrossFade("idle1");
	     
	    if(autoTalkConversation == null && readingMode == false && promptConversation == null  ) {
			// The NPC's x and z are used with the player's own y, so the look rotation turns the
			// player only horizontally toward the NPC and never tilts them.
			Vector3 targetPos = new Vector3(lastNPC.getTransform().position.x, thisTransform.position.y, lastNPC.getTransform().position.z ); 
	                thisTransform.rotation = Quaternion.LookRotation(targetPos - thisTransform.position );
			lastNPC.startTalkingAnim(thisTransform);
		}
		
		// Hides the HUD and records which restorable buttons were visible, so stopTalking can put
		// them back.
		hideButtonsForTalking(true);
	
		talkingName.Text = string.Empty;
		talkingContent.Text = string.Empty;
	
		// Index 0 selects the first entry in both orderTalking and conversationId; talkingNext
		// increments it for each later page.
		currentTalkId = 0;
		
		// All page controls start hidden; talkingTextAnim shows the next button once the text has
		// been typed out.
		nextTalkingButton.Hide(true);
		acceptNewQuestTalkingButton.Hide(true);
		tickTalkingAcceptQuest.Hide(true);
		declineNewQuestTalkingButton.Hide(true);
		tickTalkingDeclineQuest.Hide(true);
		
		// The prompt branch below rebinds this button to promptAccept, so it is reset on every
		// start; otherwise a later NPC quest prompt would call promptAccept.
		acceptNewQuestTalkingButton.methodToInvoke = "acceptNewQuest";
		
		if(autoTalkConversation == null && readingMode == false && promptConversation == null){
			talkingAvatar.Hide(false);
			talkingName.Hide(false);
			
			lastNPC.playRndVoice();
			
			// The first speaker decides the page style. An NPC gets its avatar,
			// GameManager.talkingColor and its translated name when translatedName is above -1, or
			// its raw name otherwise. The player gets playerFace, white text and the character
			// name.
			if( lastNPC.getNPCConversation().getCurrentConversation().orderTalking[0] == Conversation.OrderTalking.NPC ){
				talkingContent.SetColor(GameManager.talkingColor);
				talkingAvatar.SetTexture(lastNPC.npcInfo.avatar);
				if( lastNPC.npcInfo.translatedName > -1 )
					talkingName.Text = Translations.GetInstance().getNPCName(lastNPC.npcInfo.translatedName);
				else
					talkingName.Text = lastNPC.npcInfo.name;
			}
			else{  
				talkingContent.SetColor(Color.white);
				talkingAvatar.SetTexture( playerFace );
				talkingName.Text =  Character.GetInstance().name;
			}
			
			startTalkingTextAnimation( Translations.GetInstance().getConversation( lastNPC.getNPCConversation().getCurrentConversation().conversationId[0] ) );
		} else if(readingMode == true ){
			talkingContent.SetColor(Color.white);
			talkingAvatar.Hide(true);
			talkingName.Hide(true);
			startTalkingTextAnimation( Translations.GetInstance().getText(translationToRead));
		}else{
			talkingAvatar.Hide(false);
			talkingName.Hide(false);
			if( autoTalkConversation != null && autoTalkConversation.getCurrentConversation().orderTalking[0] == Conversation.OrderTalking.Player ){
				talkingContent.SetColor(Color.white);
				talkingAvatar.SetTexture( playerFace );
				talkingName.Text =  Character.GetInstance().name;
				startTalkingTextAnimation(  Translations.GetInstance().getConversation( autoTalkConversation.getCurrentConversation().conversationId[0] ) );
			}else if( promptConversation != null ){
				talkingContent.SetColor(Color.white);
				talkingAvatar.SetTexture( playerFace );
				talkingName.Text =  Character.GetInstance().name;
				
				nextTalkingButton.Hide(true);
				talkingDestText = Translations.GetInstance().getConversation( promptConversation.getCurrentConversation().conversationId[0] );
				
				talkingContent.SetColor(Color.white);
				talkingContent.Text = talkingDestText;
				
				acceptNewQuestTalkingButton.Hide(false);
				tickTalkingAcceptQuest.Hide(false);
				declineNewQuestTalkingButton.Hide(false);
				tickTalkingDeclineQuest.Hide(false);
				
				acceptNewQuestTalkingButton.methodToInvoke = "promptAccept";
			}
		}
		// The panels are brought in only after their content is set. imTalking then stays true
		// until stopTalking or stopTalkingNoHide clears it.
		panelTalkManagerFrame.BringIn("Panel Talk Frame");
		panelTalkManager.BringIn("Panel Talk Content");
	
		imTalking = true;
	}
	
	/// <summary>
	/// PlayerMain. Gets the pool manager transform.
	/// </summary>
	public Transform getPoolManagerTransform(){
		// Only a found "PoolManager" object is cached. The root fallbacks are not cached, so the
		// Find lookup runs again on later calls until a PoolManager exists.
		if( poolManagerTransform  == null ){
			GameObject poolManagerObject = GameObject.Find("PoolManager");
			if( poolManagerObject != null ){
				poolManagerTransform = poolManagerObject.GetComponent<Transform>();
				return  poolManagerTransform ;
			}else if( thisTransform != null ){
				return thisTransform.root;
			}else{
				return transform.root;
			}
		}else{
			return  poolManagerTransform ;
		}
	}
	
	/// <summary>
	/// Empties the Enemies, Effects and Weapons pools, then moves every EnemyAI under "EnemyPool"
	/// and every TouchLoot under "LootPool" to the pool manager transform, or to the root fallback
	/// when there is none.
	/// </summary>
	public void reParentPools(){
		hideTargetCircle();
		PoolManager.Pools["Enemies"].DespawnAll();
		PoolManager.Pools["Effects"].DespawnAll();
		PoolManager.Pools["Weapons"].DespawnAll();
		
		GameObject enemiesObject = GameObject.Find("EnemyPool");
		if( enemiesObject != null ){
			// Passing true includes inactive children, so despawned, deactivated objects are moved
			// as well.
			EnemyAI[] scripts = enemiesObject.GetComponentsInChildren<EnemyAI>(true);
			foreach(EnemyAI s in scripts){
				s.transform.parent = getPoolManagerTransform();
			}
		}
		
		GameObject lootObject = GameObject.Find("LootPool");
		if( lootObject != null ){
			TouchLoot[] scripts = lootObject.GetComponentsInChildren<TouchLoot>(true);
			foreach(TouchLoot s in scripts){
				s.transform.parent = getPoolManagerTransform();
			}
		}
	}
	
	/// <summary>
	/// PlayerMain method to accept a npc request (like sell a item). Valid for npcs with conversation 
	/// with no quests
	/// </summary>
	public void promptAccept(){
		// stopTalkingBehaviour runs first because it reads lastNPC, which stopTalking clears.
		stopTalkingBehaviour();
		stopTalking();
		
		// A local copy is kept because the field is cleared before the gold action reads the
		// conversation.
		NPCConversation currentPrompt = promptConversation;
		promptConversation = null;
		
		// Requested actions when the npc has conversations with no quests
		if( promptActions == NPCPrompt.PromptActions.requestGold ){
			// If player has not enough gold
			if( Character.GetInstance().getGold() < promptQuantity){
				// The check is strict, so gold equal to promptQuantity is enough. For example, 40
				// gold against a request of 50 shows promptTranslationUnable and leaves the gold
				// unchanged.
				showPanelTextNoBorder( promptTranslationUnable ,null );
				effectManagerScript.playInterfaceSFX(0);
			}else{
				// Quit gold
				Character.GetInstance().delGold(promptQuantity);
				effectManagerScript.playClickSFX();
				// If the conversation has a quest linked, update the quest objective
				if( currentPrompt.getCurrentConversation().containsQuest() ){
					// Update objective completed, disable npc for more conversations and set the next conversation
					currentPrompt.getCurrentConversation().questId.addObjectiveCompleted();
					// Once paid, the quest's linked NPC can no longer be talked to, and its
					// conversation moves to the next one.
					currentPrompt.getCurrentConversation().questId.linkedNPC.canTalk = false;
					currentPrompt.getCurrentConversation().questId.linkedNPC.getNPCConversation().setNextConversation();
				}
			}
		}
		
		// Reset whatever the outcome, so a later accept does nothing until a new prompt sets an
		// action.
		promptActions = NPCPrompt.PromptActions.none;
	}
	
	/// <summary>
	/// PlayerMain. Start animation text for NPC talk.
	/// </summary>
	/// <param name='_text'>
	/// _text.
	/// </param>
	public void startTalkingTextAnimation( string _text){
	 // The coroutine is started by its string name because StopCoroutine("talkingTextAnim")
	 // elsewhere can only stop coroutines that were started that way.
	 nextTalkingButton.Hide(true);
		talkingContent.Text = string.Empty;
		talkingDestText = string.Empty;
		talkingDestText = _text;
		StartCoroutine( "talkingTextAnim" );
	}
	
	/// <summary>
	/// Waits 0.25 s, then adds one character every 0.045 s, with extra pauses after punctuation.
	/// For example, "Hi, you." takes 0.25 + 8 × 0.045 + 0.4 for the comma, about 1.01 s; the final
	/// period adds nothing because no character follows it.
	/// </summary>
	IEnumerator talkingTextAnim(){
		yield return new WaitForSeconds(0.25f);//show temporal speak
		
		// Text Animation
		int i = 0;
		// Stops when the shown text is as long as the target text. i always indexes the next
		// character, because only this loop appends to talkingContent while the coroutine runs.
		while( talkingDestText.Length > talkingContent.Text.Length )
		{
			yield return new WaitForSeconds(0.045f);//Animation delay, the lower more quickly
			string nextChar = talkingDestText.Substring(i, 1);
			talkingContent.Text = talkingContent.Text + nextChar;
			
			// Get next text FX
			if( nextChar == "," ){
				yield return new WaitForSeconds(0.4f);// Long delay in a natural coma conversation
			}else if( nextChar == "." ){
				// A period pauses only when another character follows that is not '.' or '!'. In
				// "...a" only the third dot pauses, and a period at the end of the text never
				// pauses.
				int nextCharIndex = i+1;
				if( nextCharIndex < talkingDestText.Length ){
					if(  talkingDestText.Substring(nextCharIndex, 1) != "." && talkingDestText.Substring(nextCharIndex, 1) != "!"  )
						yield return new WaitForSeconds(0.5f);// Long delay in a natural dot conversation
				}
			}else if( nextChar == "!" ){
					yield return new WaitForSeconds(0.4f);// Long delay in a natural exclamation
			}else if( nextChar == ";" ){
					yield return new WaitForSeconds(0.6f);// Long delay in a natural comma
			}else if( nextChar == "?" ){
					yield return new WaitForSeconds(0.4f);// Long delay in a natural interrogation
			}
			i++;
		}
		
		nextTalkingButton.Text = string.Empty;
		
		// Picks the button label. Text 8 is used in reading mode or on the last line
		// (currentTalkId >= Length-1); text 47 is used otherwise. With three lines, ids 0 and 1
		// get 47 and id 2 gets 8.
		if(readingMode == true || (lastNPC != null && currentTalkId >= lastNPC.getNPCConversation().getCurrentConversation().orderTalking.Length-1) || (autoTalkConversation != null && currentTalkId >= autoTalkConversation.getCurrentConversation().orderTalking.Length-1)  )
			nextTalkingButton.Text = Translations.GetInstance().getText(8);
		else
			nextTalkingButton.Text = Translations.GetInstance().getText(47);//Next Name
		
		nextTalkingButton.Hide(false);
	}
	

	/// <summary>
	/// PlayerMain. Show all talking text
	/// </summary>
	public void showAllTalkingText(){
		// Prompt pages also show the accept button, so skipping is blocked for them as well as for
		// quest offers.
		if( acceptNewQuestTalkingButton.IsHidden() == false )//If is talking a newquest hide this option
			return;
		
			StopCoroutine( "talkingTextAnim" );
		// The skip sound plays only when the text was actually cut short.
		if( talkingContent.Text.Length < talkingDestText.Length )
			 effectManagerScript.playInterfaceSFX(2);	//Play if the text was not compleat 
		talkingContent.Text = string.Empty;
		talkingContent.Text = talkingDestText;
		
		nextTalkingButton.Text = string.Empty;
		
		// Uses the same label rule as the end of talkingTextAnim, so the label is the same whether
		// the text finished typing or was skipped.
		if(readingMode == true || (lastNPC != null && currentTalkId >= lastNPC.getNPCConversation().getCurrentConversation().orderTalking.Length-1) || (autoTalkConversation != null && currentTalkId >= autoTalkConversation.getCurrentConversation().orderTalking.Length-1)  )
			nextTalkingButton.Text = Translations.GetInstance().getText(8);
		else
			nextTalkingButton.Text = Translations.GetInstance().getText(47);
		
		nextTalkingButton.Hide(false);
	}
	
	/// <summary>
	/// PlayerMain. Behaviour to accept a new quest from a NPC
	/// </summary>
	public void acceptNewQuest(){
		effectManagerScript.playClickSFX();
		
		if( lastNPC == null )
			return;
			
		// The offered quest is the one attached to the NPC's current conversation.
		Quest q = lastNPC.getNPCConversation().getCurrentConversation().questId;
		
		//Comprobar que el player tiene el nivel necesario
		if(q.playerLevelRequired > Character.GetInstance().level || (q.targetQuest != null && q.targetQuest.currentQuest.playerLevelRequired > Character.GetInstance().level) ){
			stopTalking();
			effectManagerScript.playInterfaceSFX(0);
			pauseMenuScript.showPopup(32, q.playerLevelRequired.ToString());
			lastNPC = null;
			q = null;
			return;
		}

		// addQuest returns whether the quest was added. On success the quest's objects are
		// activated, the NPC is disabled and its conversation advances. The title index is the
		// questName value minus 1, so a value of 3 reads title 2.
		if( Character.GetInstance().addQuest(q) ){
			effectManagerScript.playInterfaceSFX(18);//New Quest acquired sound
			q.activateObjects(true);
			lastNPC.canTalk = false;
			lastNPC.getNPCConversation().setNextConversation();
			// The panel is closed in both cases. stopTalkingBehaviour is not called on this path,
			// so the NPC state save and finish script it runs do not happen here.
			showPanelTextNoBorder( 52, Translations.GetInstance().getQuestTitle((int)q.questName-1) );//Quest acquired
		}else
			effectManagerScript.playInterfaceSFX(0);

		//Stop Talking
		stopTalking();
	}
	
	/// <summary>
	/// PlayerMain. Behaviour to decline a new quest from a NPC
	/// </summary>
	public void declineNewQuest(){
		effectManagerScript.playClickSFX();
		stopTalking();

		// stopTalking does not clear promptConversation, so declining clears it here.
		if( promptConversation  != null ){
			promptConversation = null;
		}
	}
	
	/// <summary>
	/// PlayerMain. Completes the pending read objective when closing the reading mode
	/// </summary>
	public void readingModeCloseBehaviour(){
		// Completes one objective of the pending read quest and unlinks the read trigger from it.
		// pendingQuest is cleared unconditionally, so repeated calls add at most one objective.
		if( pendingQuest != null ){
			pendingQuest.currentQuest.addObjectiveCompleted();
			if( readTriggerScript != null ){
				readTriggerScript.linkedQuest = null;
				readTriggerScript = null;
			}
		}
		
		pendingQuest = null;
	}
	
	/// <summary>
	/// PlayerMain. Get the next Talking NPC text
	/// </summary>
	public void talkingNext(){
		effectManagerScript.playClickSFX();
		
		// Stops any typing still running so it cannot append to the page that is about to be
		// shown.
		StopCoroutine( "talkingTextAnim" );
		
		talkingName.Text = string.Empty;
		talkingContent.Text = string.Empty;
		
		// A reading page has only one page, so "next" closes it at once.
		if(readingMode == true ){
			readingModeCloseBehaviour();
			stopTalking();
			return;
		}
		
		// The id is incremented before the bounds check. With two lines, the first call shows id 1
		// and the second reaches 2 >= 2, which ends the dialogue.
		currentTalkId++;
		
		if( autoTalkConversation == null ){
			if( lastNPC == null )
				return;
		
			// Past the last line there are three outcomes: no quest ends the dialogue, a quest
			// with a prompt shows the quest offer page, and a quest with dontShowPromptQuest ends
			// the dialogue without an offer.
			if(currentTalkId >= lastNPC.getNPCConversation().getCurrentConversation().orderTalking.Length){
				
				if(lastNPC.getNPCConversation().getCurrentConversation().containsQuest() == false){
					//End Dialog without quest, stop behaviour function called
					stopTalkingBehaviour();
					stopTalking();
					return;
				}else{
					// The offer page returns without closing, so the session stays open until
					// acceptNewQuest or declineNewQuest is pressed. Its text is set at once, not
					// typed.
					if( lastNPC.getNPCConversation().getCurrentConversation().dontShowPromptQuest == false){
						//Has quest, then ask to accept
						nextTalkingButton.Hide(true);
						talkingAvatar.SetTexture( questFace );
						talkingName.Text =  Translations.GetInstance().getText(46) + " - " + Translations.GetInstance().getQuestTitle( ((int)lastNPC.getNPCConversation().getCurrentConversation().questId.questName-1) );
						
						talkingDestText = Translations.GetInstance().getText(45);
						
						talkingContent.SetColor(Color.white);
						talkingContent.Text = talkingDestText;
						
						acceptNewQuestTalkingButton.Hide(false);
						tickTalkingAcceptQuest.Hide(false);
						declineNewQuestTalkingButton.Hide(false);
						tickTalkingDeclineQuest.Hide(false);
						return;
					}else{
						//End Dialog without showing quest, stop behaviour function called
						stopTalkingBehaviour();
						stopTalking();
						return;
					}
				}
			}
		
			// Each line's avatar, name and colour follow that line's orderTalking entry, using the
			// same styling as startTalking.
			if( lastNPC.getNPCConversation().getCurrentConversation().orderTalking[ currentTalkId ] == Conversation.OrderTalking.NPC ){
				talkingAvatar.SetTexture(lastNPC.npcInfo.avatar);
				if( lastNPC.npcInfo.translatedName > -1 )
					talkingName.Text = Translations.GetInstance().getNPCName(lastNPC.npcInfo.translatedName);
				else
					talkingName.Text = lastNPC.npcInfo.name ;
				talkingContent.SetColor(GameManager.talkingColor);
			}
			else{  
				talkingAvatar.SetTexture( playerFace );
				talkingName.Text =  Character.GetInstance().name;
				talkingContent.SetColor(Color.white);
			}
		
			startTalkingTextAnimation( Translations.GetInstance().getConversation( lastNPC.getNPCConversation().getCurrentConversation().conversationId[ currentTalkId ] ) );
			
		}else{
			
			// Mirrors the NPC branch, but every auto-talk line is shown as spoken by the player,
			// whatever its orderTalking entry.
			if(currentTalkId >= autoTalkConversation.getCurrentConversation().orderTalking.Length ){

				if(autoTalkConversation.getCurrentConversation().containsQuest() == false){
					//End Dialog without quest, stop behaviour function called
					stopTalkingBehaviour();
					stopTalking();
					return;
				}else{
					if(autoTalkConversation.getCurrentConversation().dontShowPromptQuest == false ){
						//Has quest, then ask to accept
						nextTalkingButton.Hide(true);
						talkingAvatar.SetTexture( questFace );
						talkingName.Text =  Translations.GetInstance().getText(46) + " - " + Translations.GetInstance().getQuestTitle( ((int)autoTalkConversation.getCurrentConversation().questId.questName-1) );
						
						talkingDestText = Translations.GetInstance().getText(45);
						
						talkingContent.SetColor(Color.white);
						talkingContent.Text = talkingDestText;
						
						acceptNewQuestTalkingButton.Hide(false);
						tickTalkingAcceptQuest.Hide(false);
						declineNewQuestTalkingButton.Hide(false);
						tickTalkingDeclineQuest.Hide(false);
						return;
					}else{
						//End Dialog without showing quest, stop behaviour function called
						stopTalkingBehaviour();
						stopTalking();
						return;
					}
				}
			}
			
			// Player talking
			talkingAvatar.SetTexture( playerFace );
			talkingName.Text =  Character.GetInstance().name;
			talkingContent.SetColor(Color.white);
							
			startTalkingTextAnimation( Translations.GetInstance().getConversation( autoTalkConversation.getCurrentConversation().conversationId[ currentTalkId ] ) );
		}
	}
	

	/// <summary>
	/// PlayerMain. Hide buttons while talking to a NPC
	/// </summary>
	/// <param name='_hide'>
	/// _hide. True to Hide False to Restore
	/// </param>
	public void hideButtonsForTalking(bool _hide){
		// Always Hide
		foreach( UIButton b in hideWhenTalkingButton)
			b.Hide(_hide);
		// The listed buttons, bars and texts are simply hidden or shown. The restorable buttons
		// below keep the visibility they had before the dialogue.
		foreach( UIProgressBar p in hideWhenTalkingProgressBar)
			p.Hide(_hide);
		foreach( SpriteText s in hideWhenTalkingSpriteText)
			s.Hide(_hide);
		
		// Depends
		int sizeToRestore = talkingRestoreStateButton.Length;
		
		// On hide, a new snapshot records each restorable button's visibility before it is hidden;
		// on restore, the snapshot is applied. Calls must alternate hide then restore, because a
		// second hide would record the already hidden state.
		if( _hide == true )
			talkingPreviousStateButton = new bool[sizeToRestore];
		
		for(int i = 0; i < sizeToRestore; i++){
			if( _hide ){
				talkingPreviousStateButton[i] = talkingRestoreStateButton[i].IsHidden();
				talkingRestoreStateButton[i].Hide( true );
			}else{
				talkingRestoreStateButton[i].Hide( talkingPreviousStateButton[i] );
			}
		}
		
		// After restoring, each filled action slot gets its cooldown tag back, and the cooldown
		// display is hidden for items whose cooldown is 0.
		if( _hide == false ){
			// Restore black tag if the item has cooldown
			int slotSize = Character.GetInstance().actionBarSlots.Length;
			for(int i = 0; i < slotSize; i++){
				if( Character.GetInstance().actionBarSlots[i] != null ){
					Character.GetInstance().actionBarSlots[i].restoreBlackTag();
					 
					// This fix problems when hidding the cooldown and the item has not been slotted
					if( Character.GetInstance().actionBarSlots[i].currentItemSlot.currentItem.currentCooldown == 0 )
						Character.GetInstance().actionBarSlots[i].hideCooldown(true);
				}
			}
			
			showActionButtons();
		}
	}

	/// <summary>
	/// Applies end-of-conversation effects for lastNPC, in order: finish message, quest objective,
	/// NPC state save, finish script and optional disable. It then clears lastNPC in every case.
	/// </summary>
	public void stopTalkingBehaviour(){
		if( lastNPC != null ){
			if(lastNPC.getNPCConversation().getCurrentConversation() != null ){
				Conversation currentConversation = lastNPC.getNPCConversation().getCurrentConversation();
				
				if( currentConversation.showMessageWhenFinished > 0 )
					showPanelTextNoBorder( currentConversation.showMessageWhenFinished, null);
				
				// canTalk is set to false before the save call below, so the disabled state is
				// included in the stored NPC info.
				if( currentConversation.containsQuest() && currentConversation.addObjectiveCompletedWhenFinished ){
					lastNPC.canTalk = false;
					currentConversation.questId.targetQuest.currentQuest.addObjectiveCompleted();
				}
				
				//Stop talk behaviour, save character NPC pos and rot
				Character.GetInstance().addOrUpdateNPCInfo(lastNPC.getNPCConversation().transformName, lastNPC.getNPCConversation().currentConversation,lastNPC.canTalk, lastNPC.getNPCConversation().getNPCPos(), lastNPC.getNPCConversation().getNPCRot() );
				
				// Perform a Conversations NPC Script After finished
				if( currentConversation.npcActionsScriptWhenFinished != null)
					currentConversation.npcActionsScriptWhenFinished.WhatToDo();
				
				if( currentConversation.disableConversationWhenFinished  == true ){
					lastNPC.canTalk = false;
				}
			}
		}
		
		lastNPC = null;
	}
	
	/// <summary>
	/// PlayerMain. Stop talking to a NPC
	/// </summary>
	public void stopTalking(){
		// Full teardown: clears the auto-talk and reading sources, stops typing, dismisses both
		// panels and restores the HUD. promptConversation is left to callers.
		lastNPC = null;
		imTalking = false;
		StopCoroutine("talkingTextAnim");
		panelTalkManager.Dismiss();
		panelTalkManagerFrame.Dismiss();
		hideButtonsForTalking(false);
		autoTalkConversation = null;
		readingMode = false;
		
		//Popup rename player
		if(  GameManager.loadSaveGame == false && GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld ){
			if( pauseMenuScript.showInitialPopup()  ){
				pauseMenuScript.saveInitialPopup();
				pauseMenuScript.showPanelHelp(0);
			}
		}
		
	}
	
	/// <summary>
	/// Same teardown as stopTalking, but without restoring the HUD or the initial popup, for exits
	/// that happen before hideButtonsForTalking(true) has run.
	/// </summary>
	public void stopTalkingNoHide(){
		lastNPC = null;
		imTalking = false;
		StopCoroutine("talkingTextAnim");
		panelTalkManager.Dismiss();
		panelTalkManagerFrame.Dismiss();
		
		autoTalkConversation = null;
		readingMode = false;
	}
	
	/// <summary>
	/// PlayerMain. Method to Instantiate a player Weapon
	/// </summary>
	/// <returns>
	/// Weapon transform.
	/// </returns>
	/// <param name='_prefab'>
	/// Prefab transform.
	/// </param>
	/// <param name='_parent'>
	/// Parent transform
	/// </param>
	public Transform instantiateWeapon(Transform _prefab, Transform _parent) {
		Quaternion rotation = _prefab.rotation;
 		// The weapon spawns at the parent's position. The prefab's own rotation is then applied as
 		// a local rotation, so its angle relative to the hand matches the prefab whatever the
 		// parent's world rotation is.
 		Transform t  = (Transform)Instantiate(_prefab, _parent.position, Quaternion.identity);
		t.parent = _parent;
		t.localRotation = rotation;
		return t;
	}
	
	/// <summary>
	/// PlayerMain. Destroys gameObject
	/// </summary>
	/// <param name='_object'>
	/// _object for destructon
	/// </param>
	public void destroyObject(GameObject _object){
		if( _object != null )
			Destroy(_object);
	}

	public bool imAssessinating(){
		 return animation.IsPlaying("assassination");
	}

	//------ Animation Functions -------
	
	//Player attacking locomotion
	public bool imAttackingAnim(){
		bool attacking = false;
		
		// The clip list is chosen by the main weapon's hand; any one playing clip counts as
		// attacking.
		if( Character.GetInstance().mainWeapon.weaponPosition == Weapon.WeaponPosition.leftHand ){
  			foreach(AnimationClip a in lefthandWeaponAnim)
			{
     			if (animation.IsPlaying(a.name))
				{
				    attacking = true;
       				break;
				}
			}
		}else{
			foreach(AnimationClip a in righthandWeaponAnim)
			{
     			if (animation.IsPlaying(a.name))
				{
      				attacking = true;
       				break;
				}
			}
		}
		
      	return attacking;
	}
	
	//Player attacking locomotion
	public bool imThrowingKnifes(){
		bool attacking = false;
		
								foreach(AnimationClip a in offhandWeaponAnim)
			{
     			if (animation.IsPlaying(a.name))
				{
      				attacking = true;
       				break;
				}
			}
	
		return attacking;
	}
	
	//Player attacking locomotion
	public bool imAttackingRunning(){
			bool attacking = false;
		
		foreach(AnimationClip a in runattackAnim)
	      {
	         if (animation.IsPlaying(a.name))
	          {
	               attacking = true;
	               break;
	          }
	      }
	      
	      return attacking;
	}
	

	/// <summary>
	/// Narrower than imAttackingAnim. Right-hand clips count only inside set windows of
	/// AnimationState.time, which is in seconds: "swing" from 0.8 to 1.0 and "attack3" from 0.5 to
	/// 1.0. Any other right-hand clip counts as not attacking. For example, a swing at 0.9 s is
	/// true and at 1.2 s is false.
	/// </summary>
	public bool imAttacking(){
		bool attacking = false;
		
		if( Character.GetInstance().mainWeapon.weaponPosition == Weapon.WeaponPosition.leftHand ){
			foreach(AnimationClip a in lefthandWeaponAnim)
	      {
	         if (animation.IsPlaying(a.name))
	         {
	            attacking = true;
	            break;
	         }
	      }
		}else{
			foreach(AnimationClip a in righthandWeaponAnim)
	      {
	         if (animation.IsPlaying(a.name))
	          {
	         	if( a.name == "swing")
	         	{
	         		if(  animation[ a.name ].time >= 0.8f && animation[ a.name ].time <= 1.0f ) //un 20% al final del golpe 
	         		{
	         			attacking = true;
	         		}
	         		else
	         		{
	         			attacking = false;
	         		}
	         	}
	         	else if( a.name == "attack3"){
	         		
	         		if(  animation[ a.name ].time >= 0.5f && animation[ a.name ].time <= 1.0f )
	         		{
	         			attacking = true;
	         		}
	         		else
	         		{
	         			attacking = false;
	         		}
	         	}
	         	else
	         	{
	         		attacking = false;
	         	}
	         	// Only the first playing right-hand clip is checked.
	         	break;
	         }
	      }
		}
		
		// Fallbacks: any playing off-hand clip counts. Otherwise "runattack1" counts only during
		// its first 0.5 s, and other running attack clips do not count.
		if( attacking == false ){
			foreach(AnimationClip a in offhandWeaponAnim)
	      {
	         if (animation.IsPlaying(a.name))
	         {
	            attacking = true;
	            break;
	         }
	      }
			
			// Player attacking walk animation
			//Player not attacking running but running attack produced sometimes
			if(attacking == false && imAttackingRunning()) 
			{
				
				if( animation.IsPlaying("runattack1")  ) 
				{
					if( animation["runattack1"].time >= 0.0f && animation["runattack1"].time <= 0.5f)
					{
						attacking = true;
					}
					else
					{
						attacking = false;
					}
				}
				else
				{
					attacking = false;
				}
			}
		}
		
		return attacking;
	}
	/// <summary>
	/// Returns true while any off-hand clip plays, the same test as imThrowingKnifes.
	/// </summary>
	public bool imOffhandAnim(){
				bool attacking = false;
		
								foreach(AnimationClip a in offhandWeaponAnim)
			{
     			if (animation.IsPlaying(a.name))
				{
      				attacking = true;
       				break;
				}
			}
		return attacking;
}
	
	/// <summary>
	/// Returns true while any clip in castingAnim is playing.
	/// </summary>
	public bool imCasting(){
		bool casting = false;
		
		foreach(AnimationClip a in castingAnim)
	      {
	         if (animation.IsPlaying(a.name))
	         {
	            casting = true;
	            break;
	         }
	      }
		return casting;
	}
	
	//****  Buffs  ****
	
	public void unVanish(){
		grayEffect.enabled = false;
		
		// Fog is turned back on only if Vanish found it enabled.
		if( hasFog == true)
			RenderSettings.fog = true;
		
		assassinationChecker.deactivateCheck();
		hideAssassinatePanelNow();
		
		// Stops the timed un-vanish coroutine, so ending vanish early does not run it again later.
		StopCoroutine("unVanishDelay");
		
		playerBuff = buff.normal;
		animation.CrossFade("idle1");
		
		playerHead.active = true;
		playerMaterial.shader = mobileBumpedDiffuse;
		playerMaterial.SetColor("_Color", normalColor);
		// 2000 is Unity's geometry queue. Vanish moves the body to 3002, just after the
		// transparent queue, while it uses the see-through shader.
		playerMaterial.renderQueue = 2000;
		blobShadowProjector.enabled = useShadow;
		
		animation.CrossFade("idle1");
		
		effectManagerScript.playInterfaceSFX(27);
	}
	
	private void Vanish(){
		// Records the fog state so unVanish can restore it.
		hasFog = RenderSettings.fog;
		if(  hasFog == true)
			RenderSettings.fog = false;
		grayEffect.enabled = true;
		
		assassinationChecker.activateCheck();
		
		// Speed buffs are removed when entering vanish.
		deactivateSpeedNow(); // Deactivate character speed buffs now, if it has any
		
		if( combatMode == true ){
			effectManagerScript.playVoiceSFXEnterVanishInCombat();
		}else{
			effectManagerScript.playVoiceSFXEnterVanish();
		}
		
		playerBuff = buff.vanish;
		playerHead.active = false;
		blobShadowProjector.enabled = false;
		playerMaterial.shader = transparentBumpedDiffuse;
		// An alpha of 0.6 on the transparent shader makes the body partly see-through.
		playerMaterial.SetColor("_Color", new Color(1.0f,1.0f,1.0f,0.6f));
		playerMaterial.renderQueue = 3002;
		
		effectManagerScript.playInterfaceSFX(27);
	}
	//****  Buffs  ****
	
	public void addHealth(float _health){
		Character.GetInstance().addHealth(_health);
		// The healing effect is parented to the player so it follows them. The bar shows a 0–1
		// ratio: for example, 75 health of 100 gives 0.75.
		Transform healingEffect = PoolManager.Pools["Effects"].Spawn(effectManagerScript.getEffect("heailngRitual"), thisTransform.position, thisTransform.rotation );
		healingEffect.parent = thisTransform;
		effectManagerScript.playInterfaceSFX(8);
		healthBar.Value = Character.GetInstance().health / Character.GetInstance().maxHealth;
	}
	
	//Food addition
	public void addHealthFood(float _health){
		Character.GetInstance().addHealth(_health);
		effectManagerScript.playInterfaceSFX(33);
		healthBar.Value = Character.GetInstance().health / Character.GetInstance().maxHealth;
	}
	
	//Vampiric Addition
	public void addHealthVampiric(float _health){
		
		// Vampiric healing does nothing at full health, with no sound or effect.
		if(  Character.GetInstance().health <  Character.GetInstance().maxHealth  ){
	 		effectManagerScript.playInterfaceSFX(34);//Vampirism sound
			Character.GetInstance().addHealth(_health);
			Transform healingEffect = PoolManager.Pools["Effects"].Spawn(effectManagerScript.getEffect("heailngRitual"), thisTransform.position, thisTransform.rotation );
			healingEffect.parent = thisTransform;
			healthBar.Value = Character.GetInstance().health / Character.GetInstance().maxHealth;
		}
	}
	
	/// <summary>
	/// Spells Animations
	/// </summary>
	/// <param name='_spell'>
	/// _spell.
	/// </param>
	/////////// Spells animations
	public void processArrowSpell(Spell _spell){
		// Casting breaks vanish. lastSpell is shared with the delayed coroutine, so a second cast
		// within its wait replaces the spell it will use.
		if(playerBuff == buff.vanish )
				unVanish();
		
		animation.CrossFade( castingAnim[1].name );
		lastSpell = _spell ;
		effectManagerScript.playInterfaceSFX(31); // Cast with runes fx
		StartCoroutine("startArrowSpell");
	}
	
	IEnumerator startArrowSpell(){
		// The 1.7 s wait lets the casting animation play before the arrows land.
		yield return new WaitForSeconds(1.7f);
		
		Transform posEffect = PoolManager.Pools["Effects"].Spawn(effectManagerScript.getEffect("HolyRing"), thisTransform.position, thisTransform.rotation );
		posEffect.parent = thisTransform;
		posEffect.localPosition = new Vector3( 0.5f , 2f , 0.7f );
		
		Vector3 pos = Vector3.zero;
		// A visible enemy face means lastTarget is the aim point; otherwise the point is 6 units
		// ahead of the player.
		if( enemyFace.IsHidden() == false ){
			pos = lastTarget.position ;
		}else{
			pos = thisTransform.TransformPoint( Vector3.forward * 6 );
		}
		
		Vector3 newPos = new Vector3(pos.x, thisTransform.position.y+25, pos.z);
		// Casts from 25 units above the aim point straight down onto groundMask, so the spell sits
		// on the ground. On a miss, the unraycast point is used.
		if( Physics.Raycast( newPos, Vector3.down, out raycastHit, Mathf.Infinity, groundMask.value) 	){
			pos = raycastHit.point;
		}
		
		Character.GetInstance().delAmmo(5);
		
		Transform arrowSpellTransform = (Transform)Instantiate( effectManagerScript.getEffectUnique( 4 ), pos, Quaternion.identity);
		
		SpellTrigger spellScript = arrowSpellTransform.GetComponent<SpellTrigger>();
		
		if( spellScript != null ) {
			spellScript.setSpellInfo(lastSpell);
		}
			
		// The spawned spell is destroyed after lastSpell.duration seconds.
		Destroy(arrowSpellTransform.gameObject, lastSpell.duration);
		
		effectManagerScript.playSpellEffect(12, pos ); // Spell sound
	}
	
	//Dark Discharge
	public void processDarkDisruption(Spell _spell){
		if(playerBuff == buff.vanish )
				unVanish();
		
		animation.CrossFade( castingAnim[0].name );
		lastSpell = _spell ;
		StartCoroutine("startDarkDisruption");
	}
	
	IEnumerator startDarkDisruption(){
		yield return new WaitForSeconds(0.4f);
		
		Vector3 pos = Vector3.zero;
		// Same targeting as the arrow spell, but 5 units ahead when there is no visible target.
		if( enemyFace.IsHidden() == false ){
			pos = lastTarget.position;
		}else{
			pos = thisTransform.TransformPoint( Vector3.forward * 5 );
		}
		
		Vector3 newPos = new Vector3(pos.x, thisTransform.position.y+25, pos.z);
		if( Physics.Raycast( newPos, Vector3.down, out raycastHit, Mathf.Infinity, groundMask.value) 	){
			pos = raycastHit.point;
		}
		
		Transform darkDischargeTransform = (Transform)Instantiate( effectManagerScript.getEffect("BoneWhirlwind"), pos, Quaternion.identity);
		SpellTrigger spellScript = darkDischargeTransform.GetComponent<SpellTrigger>();
		
		if( spellScript != null ) {
			spellScript.setSpellInfo(lastSpell);
		}	

		// Adding the Whirlwind spell to the Enemy as a child
		// Enemy is Alive and Visible
		if( enemyFace.IsHidden() == false && lastTarget != null){
			// With a live, visible target, the whirlwind becomes its child at local zero so it
			// follows the enemy; this replaces the grounded position.
			darkDischargeTransform.parent = lastTarget;
			darkDischargeTransform.localPosition = Vector3.zero;
		}
		
		Destroy(darkDischargeTransform.gameObject, lastSpell.duration);
		
		effectManagerScript.playSpellEffect(13, pos ); // Spell sound
	}
	
	//CrowStorm
	public void processCrowStorm(Spell _spell){
		if(playerBuff == buff.vanish )
				unVanish();
		
		animation.CrossFade( castingAnim[1].name );
		lastSpell = _spell ;
		
		// The spell sound plays at cast time, before the delayed startCrowStorm coroutine, which
		// is started by name.
		effectManagerScript.playSpellEffect(16, thisTransform.position ); // Spell sound
		
		StartCoroutine("startCrowStorm");
	}
}
