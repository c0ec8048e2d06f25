/*
 * Handles the player's per-frame input and the placing of spells. While a conversation is open,
 * Update maps controller buttons to the dialogue actions. Otherwise it reads input and either
 * keeps the player facing the focused enemy or, while a placeable spell is armed, calls
 * placeSpell. placeSpell relies on groundWasTouched to fill positionToPlace and
 * positionToPlaceNormal from a touch raycast, then on canIPlaceHere to check the spot before
 * spawning a pooled crossbow, totem or trap. Each placement clears SpellToPlace and starts the
 * cooldown of action-bar slot slotToRestore-1. checkNearEnemies sets combatMode, which
 * changeToIdleOrCombatState reads to choose the idle animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class PlayerMain : MonoBehaviour
{	
	/// <summary>
	/// Kinds of interaction passed to showTalkButton; PrayTrigger passes Pray.
	/// </summary>
	public enum TypeAction
	{
		Talk,
		Pray,
		Read,
		Eat,
		Hang,
		Open,
		Look,
		Prompt,
		OpenTrap,
		ClearPest
	}
	
	/// <summary>
	/// The spell the player is aiming to place. While SpellToPlace is none, Update never calls
	/// placeSpell. The four trap values share one placement branch.
	/// </summary>
	public enum spellToPlace
	{
		none,
		CrossbowWeapon,
		TotemSlowDown,
		DamageTrap,
		PoisonTrap,
		CurseTrap,
		IceTrap
	}	
	
	/// <summary>
	/// Waits _sec seconds (no wait for zero or less), then sets combatMode from an overlap sphere
	/// of radius enemyCheckRadius on enemyMask. An enemy or watch tower counts only if its script
	/// is enabled and its state is neither guard nor dead. A sphere holding only guarding or dead
	/// enemies turns combat mode off but keeps the focus. An empty sphere also defocuses the
	/// current target.
	/// </summary>
	IEnumerator checkNearEnemies(float _sec)
	{	
		if(_sec > 0)
			yield return new WaitForSeconds(_sec);
		
		//busca si hay enemigos en el rango del radio enemyCheckRadius, y activa o desactiva el modo combate
		Collider[] enemiesColliders = Physics.OverlapSphere(thisTransform.position, enemyCheckRadius, enemyMask);
		if(enemiesColliders.Length > 0)
		{
			bool enemyFound = false;
			foreach(Collider _coli in enemiesColliders)
			{	
				// The WatchTower lookup runs only when this collider has no EnemyTrigger that
				// qualifies, so the first qualifying collider of either kind ends the scan.
				EnemyTrigger enemyTrigger 		= _coli.GetComponent<EnemyTrigger>();
				if(enemyTrigger != null && enemyTrigger.enabled && enemyTrigger.getState() != EnemyAI.EnemyState.guard && enemyTrigger.getState() != EnemyAI.EnemyState.dead)
				{
					enemyFound = true;
					break;
				}
				else
				{
					WatchTower watchTowerScript 	= _coli.GetComponent<WatchTower>();
					if(watchTowerScript != null && watchTowerScript.enabled && watchTowerScript.getState() != EnemyAI.EnemyState.guard && watchTowerScript.getState() != EnemyAI.EnemyState.dead)
					{
						enemyFound = true;
						break;
					}
				}
			}
			
			combatMode = enemyFound;
		}
		else
		{
			combatMode = false;
			
			//si no hay enemigos dentro del rango y si existe un enemigo en foco lo desenfocamos
			if(thereIsEnemyOnFocus())
				defocusEnemy();
		}
	}
	
	/// <summary>
	/// Sets mogaMovement when the controller stick is off centre on either axis. mogaJoyPos holds
	/// the absolute axis values, so a stick at (-0.4, 0) gives (0.4, 0) and counts as movement.
	/// With no controller, mogaMovement is forced false.
	/// </summary>
	private void checkMOGAMovement()
	{	
		if(!GameManager.GetInstance().IsMogaAvailable())
		{
			mogaMovement = false;
			return;
		}
		
		//guarda el vector en el que esta siendo pulsado el joystick [left, right] value -1.0 => 0 => 1.0
		mogaVector 	= new Vector2(MogaInput.GetAxis("Joystick X"),MogaInput.GetAxis("Joystick Y"));
		mogaJoyPos 	= new Vector2(mogaVector.x>0?mogaVector.x:-mogaVector.x, mogaVector.y>0?mogaVector.y:-mogaVector.y);
		
		if(mogaJoyPos.x > 0 || mogaJoyPos.y > 0)
		{
			mogaMovement 	= true;
		}
		else
			mogaMovement 	= false;
	}
	
	void Update()
	{
		// During a conversation only controller buttons are handled. Button 0 accepts while the
		// accept button is shown; otherwise it completes partly revealed text, and on full text it
		// advances. Button 2 declines, but only while the accept button is visible.
		if(imTalking)
		{
			if(GameManager.GetInstance().IsMogaAvailable())
			{
				if(MogaInput.GetKeyDown("joystick button 0")) //accept
				{
					if(!acceptNewQuestTalkingButton.IsHidden())
					{
						// promptConversation picks the accept handler: null means a new quest
						// offer, anything else means a prompt.
						if(promptConversation == null)
							acceptNewQuest();
						else
							promptAccept();
					}
					else if(talkingContent.Text != talkingDestText)
						showAllTalkingText();
					else
						talkingNext();
				}
				
				if(MogaInput.GetKeyDown("joystick button 2") && !acceptNewQuestTalkingButton.IsHidden()) //decline quest
					declineNewQuest();
			}
		}
		else
		{
			// Disabling the component stops Update from running until something enables it again.
			if(GameManager.gameIsPaused || playerState == state.death) //death = 3
			{
				this.enabled = false;
				return;
			}
			
			if(!pauseMenuScript.mapPanelOpened)
			{	
				parseJoystick();
				
				// While touchedTrap is set, moving the controller stick cancels the trap disarm,
				// and processInput is skipped for the frame.
				if(GameManager.GetInstance().IsMogaAvailable() && touchedTrap)
				{
					checkMOGAMovement();
					if(mogaMovement)
						cancelDeactivateTrap();
				}
				
				if(!touchedTrap)
					processInput();
				
				if(SpellToPlace == PlayerMain.spellToPlace.none)
				{				
					//hace que el pj mire al enemigo seleccionado hasta que mueras, o pulses otro le orejes, y el enemigo muera
					if(playerState == PlayerMain.state.idle && lastTarget != null && !enemyHealthProgressbar.IsHidden() && !imAssessinating() && !Character.GetInstance().ice)
					{
						// The target point uses the player's own height, so LookAt turns only
						// around the vertical axis and the player never tilts toward a higher or
						// lower enemy.
						Vector3 posToLookAt 	= new Vector3(lastTarget.position.x,thisTransform.position.y, lastTarget.position.z);
						thisTransform.LookAt(posToLookAt);
					}
				}else{
					// Controller button 3 press and release go to the action-bar slot chosen by
					// MOGAactionBarSlot as press and release events. This happens before the touch
					// placement check in placeSpell.
					if(GameManager.GetInstance().IsMogaAvailable() && MogaInput.GetKeyDown("joystick button 3"))
						Character.GetInstance().actionBarSlots[Character.GetInstance().MOGAactionBarSlot].parseSlotButton(ref pressEvt);
					else if(GameManager.GetInstance().IsMogaAvailable() && MogaInput.GetKeyUp("joystick button 3"))
						Character.GetInstance().actionBarSlots[Character.GetInstance().MOGAactionBarSlot].parseSlotButton(ref releaseEvt);
					
					placeSpell();
				}
				
				//chequea los enemigos dentro del radio "enemyCheckRadius", si se encuentra alguno en modo idle, la funcion indica que no hay enemigos cerca
				StartCoroutine(checkNearEnemies(8));
			}
			else if(GameManager.GetInstance().IsMogaAvailable() && MogaInput.GetKeyDown(KeyCode.DownArrow))
				pauseMenuScript.openMap();
		}
	}
	
	//quita la aureola de foco a un enemigo, y lo desinforma a el enemigo que ya no esta focuseado
	public void defocusEnemy()
	{
		// Does nothing when no enemy is focused. lastTarget is cleared only at the end because the
		// EnemyTrigger and WatchTower lookups need it; the WatchTower is told only when no
		// EnemyTrigger is present.
		if(thereIsEnemyOnFocus())
		{	
			effectManagerScript.playClickSFX();
			hideEnemyProgressBar();
			EnemyTrigger enemyTriggerScript 		= lastTarget.GetComponent<EnemyTrigger>();
			if(enemyTriggerScript != null)
				enemyTriggerScript.imFocus(false);
			else
			{
				WatchTower watchTowerScript 	= lastTarget.GetComponent<WatchTower>();
				if(watchTowerScript != null)
					watchTowerScript.imFocus(false);
			}
			
			lastTarget = null;
		}
	}
	
	/// <summary>
	/// Returns early while the character is frozen (ice), leaving both the animation and
	/// playerState as they were.
	/// </summary>
	public void changeToIdleOrCombatState()
	{
		if(Character.GetInstance().ice)
			return;
			
		if(combatMode)
			animation.CrossFade("combatMode");
		else
			animation.CrossFade("idle1");
			
		playerState = state.idle;
	}
	
	/// <summary>
	/// Runs every frame while a spell is armed. Nothing happens until groundWasTouched reports a
	/// hit. A blocked spot shows message 41 and leaves the spell armed, so the player can try
	/// again.
	/// </summary>
	private void placeSpell()
	{
		if(SpellToPlace == PlayerMain.spellToPlace.CrossbowWeapon) //1
		{
			if(groundWasTouched())
			{
				if(canIPlaceHere())
				{	
					// The crossbow costs 5 offhand ammo. With fewer than 5, placement is
					// cancelled, the slot glow goes off and message 118 is shown; no cooldown
					// starts and no ammo is spent.
					if(Character.GetInstance().offhandWeapon.quantity < 5)
					{
						SpellToPlace = PlayerMain.spellToPlace.none;
						Character.GetInstance().actionBarSlots[this.slotToRestore-1].currentItemSlot.activateGlow(false);
						
						GameManager.playerScript.effectManagerScript.playInterfaceSFX(0);
						GameManager.playerScript.showPanelTextNoBorder(118);
					}
					else
					{
						dissmisPanelErrorTextNoBorderNow();
						Character.GetInstance().delAmmo(5);
						
						effectManagerScript.playInterfaceSFX(15); //magic hit sound
	
						// The impact effect sits one unit above the hit point; a hit at y 0 shows
						// the effect at y 1.
						Vector3 affectPosition		= new Vector3 (positionToPlace.x, positionToPlace.y+1, positionToPlace.z);
						PoolManager.Pools["Effects"].Spawn(effectManagerScript.getEffect("groundImpact"),affectPosition,thisTransform.rotation);
						                                                              
						Transform newWeapon 		= PoolManager.Pools["Weapons"].Spawn(effectManagerScript.getWeapon("Crossbow_Weapon"),positionToPlace,thisTransform.rotation);
						
						if(newWeapon != null)
						{
							// In the OverWorld scene the spawned object is rotated so its up axis
							// follows the ground normal while keeping the player's heading. In
							// other scenes it keeps its spawn rotation.
							if(GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld) //Background
							{
								newWeapon.rotation = Quaternion.FromToRotation(thisTransform.up,positionToPlaceNormal)*thisTransform.rotation;
							}
							
							CrossbowWeapon crossbowWeaponScript = newWeapon.GetComponent<CrossbowWeapon>();
							if(crossbowWeaponScript != null)
								crossbowWeaponScript.setSpellInfo(spellToPlaceInfo);
						}
							
						crossbowPlaced = true;
						Character.GetInstance().actionBarSlots[this.slotToRestore-1].currentItemSlot.activateGlow(false);
						// slotToRestore is one-based, hence the -1. Copying coolDown into
						// currentCooldown and calling updateCooldown(true) starts the slot's
						// cooldown.
						Character.GetInstance().actionBarSlots[this.slotToRestore-1].currentItemSlot.currentItem.currentCooldown = Character.GetInstance().actionBarSlots[this.slotToRestore-1].currentItemSlot.currentItem.coolDown;
						Character.GetInstance().actionBarSlots[this.slotToRestore-1].updateCooldown(true);
						
						SpellToPlace = PlayerMain.spellToPlace.none;
					}
				}
				else
					showPanelTextNoBorder(41); //no puedes poner aqui
			}
		}
		else if(SpellToPlace == PlayerMain.spellToPlace.TotemSlowDown) //2
		{
			if(groundWasTouched())
			{
				if(canIPlaceHere())
				{	
					// Unlike the crossbow, the totem costs no ammo and also shakes the camera.
					dissmisPanelErrorTextNoBorderNow();
					
					effectManagerScript.playInterfaceSFX(17); //totem slow sound
					
					Vector3 affectPosition		= new Vector3 (positionToPlace.x, positionToPlace.y+0.25f, positionToPlace.z);
					PoolManager.Pools["Effects"].Spawn(effectManagerScript.getEffect("GroundExplosion"),affectPosition,thisTransform.rotation);
	
					attachCameraScript.Shake();
					
					Transform newWeapon 		= PoolManager.Pools["Weapons"].Spawn(effectManagerScript.getWeapon("SlowDownTotem"),positionToPlace,Quaternion.identity);
	
					if(newWeapon != null)
					{
						if(GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld) //Background
						{
							newWeapon.rotation = Quaternion.FromToRotation(thisTransform.up,positionToPlaceNormal)*thisTransform.rotation;
						}
							
						SlowDownTotem slowDownScript = newWeapon.GetComponent<SlowDownTotem>();
						if(slowDownScript != null)
							slowDownScript.setSpellInfo(spellToPlaceInfo);
					}
					
					totemPlaced = true;
					Character.GetInstance().actionBarSlots[this.slotToRestore-1].currentItemSlot.activateGlow(false);
					Character.GetInstance().actionBarSlots[this.slotToRestore-1].currentItemSlot.currentItem.currentCooldown = Character.GetInstance().actionBarSlots[this.slotToRestore-1].currentItemSlot.currentItem.coolDown;
					Character.GetInstance().actionBarSlots[this.slotToRestore-1].updateCooldown(true);
					
					SpellToPlace = PlayerMain.spellToPlace.none;
				}
				else
					showPanelTextNoBorder(41); //no puedes poner aqui
			}
		}
		else if(SpellToPlace == PlayerMain.spellToPlace.DamageTrap || SpellToPlace == PlayerMain.spellToPlace.PoisonTrap || SpellToPlace == PlayerMain.spellToPlace.CurseTrap || SpellToPlace == PlayerMain.spellToPlace.IceTrap)
		{
			if(groundWasTouched())
			{
				if(canIPlaceHere())
				{	
					dissmisPanelErrorTextNoBorderNow();
					
					effectManagerScript.playInterfaceSFX(17); //totem slow sound
					
					// All four trap kinds spawn the same Animated_Trap object; only
					// spellToPlaceInfo tells MyTrap which kind it is. No placed flag is set here,
					// unlike crossbowPlaced and totemPlaced.
					Transform newWeapon 										= PoolManager.Pools["Weapons"].Spawn(effectManagerScript.getWeapon("Animated_Trap"),positionToPlace,Quaternion.identity);
					if(newWeapon != null)
					{
						if(GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld) //Background
						{
							newWeapon.rotation = Quaternion.FromToRotation(thisTransform.up,positionToPlaceNormal)*thisTransform.rotation;
						}
							
						MyTrap myTrapScript = newWeapon.GetComponent<MyTrap>();
						if(myTrapScript != null)
							myTrapScript.setSpellInfo(spellToPlaceInfo);
					}
							
					Character.GetInstance().actionBarSlots[this.slotToRestore-1].currentItemSlot.activateGlow(false);
					Character.GetInstance().actionBarSlots[this.slotToRestore-1].currentItemSlot.currentItem.currentCooldown = Character.GetInstance().actionBarSlots[this.slotToRestore-1].currentItemSlot.currentItem.coolDown;
					Character.GetInstance().actionBarSlots[this.slotToRestore-1].updateCooldown(true);
					
					SpellToPlace = PlayerMain.spellToPlace.none;
				}
				else
					showPanelTextNoBorder(41); //no puedes poner aqui
			}
		}
	}
	
	/// <summary>
	/// Returns true when a touch that began this frame hit ground, and writes positionToPlace and
	/// positionToPlaceNormal from the hit. A touch that hits UIMask through the UI camera returns
	/// false at once, even if an earlier touch already hit ground. In the Cave scene the ray tests
	/// wallMask and only hits at or below y 0 count, so a hit at y 2 is ignored. Elsewhere any
	/// groundMask hit counts. When several touches hit, the last one sets the position.
	/// </summary>
	private bool groundWasTouched()
	{
		int	 			fingerTouches = MogaInput.touchCount;
		if(fingerTouches > 0)
		{
			bool touchDone = false;
			//guarda el touch que se necesita gestionar
			for (int i = 0; i < fingerTouches; i++)
			{
				
				TouchPhase touchPhase 	= MogaInput.GetTouch(i).phase;
				Vector2 touchPos 		= MogaInput.GetTouch(i).position;
				
				if(touchPhase == TouchPhase.Began)
				{
					//Buscamos si tocamos el UI
				 	Ray ray 			= cameraUI.ScreenPointToRay(touchPos);
			    	if(Physics.Raycast(ray,Mathf.Infinity,UIMask))
					{
						return false;
					}
					else //si no ha tocado el UI miramos si ha tocado el suelo
					{	
						Ray worldRay 			= mainCamera.camera.ScreenPointToRay(touchPos);
						if(GameManager.levelToLoad == (int)GameManager.Scenes.Cave) //chiquos
						{
							RaycastHit groundHit;
							if(Physics.Raycast(worldRay,out groundHit,Mathf.Infinity,wallMask))
							{
								if(groundHit.point.y <= 0)
								{
									positionToPlace 		= groundHit.point;
									positionToPlaceNormal 	= groundHit.normal;
									touchDone = true;
								}
							}
						}
						else
						{
							RaycastHit groundHit;
							if(Physics.Raycast(worldRay,out groundHit,Mathf.Infinity,groundMask))
							{
								positionToPlace 		= groundHit.point;
								positionToPlaceNormal 	= groundHit.normal;
								touchDone 	= true;
							}
						}
				    }
				}
			}
			return touchDone;
		}
		
		return false;
	}
	
	/// <summary>
	/// Rejects the spot when any collider on the chosen layers lies within 1.5 units of
	/// positionToPlace, and plays sound 0. The Cave scene, where groundWasTouched hits wall-layer
	/// surfaces, uses affectedLayersNoWall instead.
	/// </summary>
	private bool canIPlaceHere()
	{
		//devuelve false si hay algo parecido en algun radio
		LayerMask affectedLayersForSpell; //todos los layers
		if(GameManager.levelToLoad == (int)GameManager.Scenes.Cave) //sin el listado de walls
			affectedLayersForSpell 		= affectedLayersNoWall;
		else
			affectedLayersForSpell 		= affectedLayers;
		
		Collider[] cols = Physics.OverlapSphere(positionToPlace, 1.5f, affectedLayersForSpell);
		
		if(cols.Length > 0)
		{
			effectManagerScript.playInterfaceSFX(0);
			return false;
		}
		
		return true;
	}
}
