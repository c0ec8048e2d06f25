/*
 * Handles the player's respawn after death, the touch and MOGA controller input, melee attacks,
 * blocking, assassination from vanish, the on-screen movement joystick and timed trap or
 * interaction progress bars. In processInput, MOGA buttons go through parseAttackButton and
 * parseBlockButton, which gate input and then call processAttack or processBlocking; movement goes
 * through processPlayerMovement, or through processPlayerGravity when standing still. In
 * parseJoystick, a new touch either starts the deactivateTrap coroutine on a nearby trap or claims
 * that finger for the joystick. The methods share playerState, touchedTrap, movementFingerId, the
 * combo counters and currentTrap. Coroutines are started by string name so that StopCoroutine with
 * the same name can cancel them from other methods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public partial class PlayerMain : MonoBehaviour {
	/// <summary>
	/// Restores health, picks a respawn spot, clears debuffs and resets combat, action bar and
	/// audio state, then re-enables this component.
	/// </summary>
	public void continueAfterDie() { // Called by the "continue button" of GameOver window.
		// ------------- SFX ----------
		effectManagerScript.playClickSFX();
		// -----------------------------
		
		panelGameOverManager.Dismiss();
		
		closeTranslucidScreen();
		Character.GetInstance().restoreFullHealth();
		healthBar.Value = 1f;
		
		animation.Stop();
		animation.Play("idle1");

		// The checkpoint path is used only when the level uses checkpoints and one has been
		// recorded; otherwise the player goes straight to the spawn point.
		if(checkpointsOnThisLevel && GameManager.lastCheckpoint != null) {
			Vector3 checkpointPosition = new Vector3();
			checkpointPosition = GameManager.lastCheckpoint.position;
			
			Quaternion checkpointRotation = new Quaternion();
			checkpointRotation = GameManager.lastCheckpoint.rotation;
			
			RaycastHit groundHit = new RaycastHit();
			
			// passed stays false only when the last checkpoint is blocked and every stored
			// checkpoint also has obstacles within 5 units; with an empty checkpoint list that
			// means falling back to the spawn point.
			bool passed = false;
			// When anything on the obstaclesMask layers lies within 2 units of the last
			// checkpoint, the stored checkpoints are walked newest first and the first one with
			// nothing on those layers within 5 units is used instead.
			Collider[] colliders = Physics.OverlapSphere(checkpointPosition, 2.0f, obstaclesMask);
			if(colliders.Length > 0) {
				for(int i = Character.GetInstance().checkpoints.Count - 1; i >= 0; i--) {
					Vector3 onlyPosition = Character.GetInstance().checkpoints[i].Key;
					
					colliders = Physics.OverlapSphere(onlyPosition, 5.0f, obstaclesMask);
					if(colliders.Length == 0) {
						passed = true;
						checkpointPosition = onlyPosition;
						checkpointRotation = Character.GetInstance().checkpoints[i].Value;
						break;
					}
				}
			} else {
				passed = true;
			}
			
			if(!passed) { 
				// The spawn point is found by its scene object name once and cached in spawnPoint
				// for later respawns.
				if(spawnPoint == null) {
					GameObject tempLevelObj = GameObject.Find("Spawn Point");
					if(tempLevelObj != null) {
						spawnPoint = tempLevelObj.GetComponent<Transform>();
					}
				}

				checkpointPosition = spawnPoint.position;
				checkpointRotation = spawnPoint.rotation;
			}
			
			// The player is snapped onto groundMask ground directly below the chosen spot; if
			// nothing lies below, ground above is tried, and failing both the raw spot is used.
			if(Physics.Raycast(checkpointPosition, Vector3.down, out groundHit, Mathf.Infinity, groundMask)) {
				thisTransform.position = groundHit.point;
			} else {
				if(Physics.Raycast(checkpointPosition, Vector3.up, out groundHit, Mathf.Infinity, groundMask)) {
					thisTransform.position = groundHit.point;
				} else {
					thisTransform.position = checkpointPosition;
				}
			}
			thisTransform.rotation = checkpointRotation;
		} else {
			if(spawnPoint == null) {
				GameObject tempLevelObj = GameObject.Find("Spawn Point");
				if(tempLevelObj != null) {
					spawnPoint = tempLevelObj.GetComponent<Transform>();
				}
			}

			thisTransform.position = spawnPoint.position;
			thisTransform.rotation = spawnPoint.rotation;
		}

		// Each active debuff is removed through its own deactivate method, so the player respawns
		// without ice, poison or curse.
		if(Character.GetInstance().ice) {
			deactivateIce();
		}
		
		if(Character.GetInstance().poisoned) {
			deactivatePoison();
		}
		
		if(Character.GetInstance().cursed) {
			deactivateCurse();
		}
		
		blobShadowProjector.enabled = useShadow;
		
		// 6 is the base speed that processPlayerMovement scales by joystick deflection when no
		// buff is active.
		speed = 6f;
	
		hideJoystick();

		combatMode = false; //we need a disable combat mode.
		if(musicManagerScript != null) {
			// loadingStage is held true only for the duration of reloadMusic, so any code that
			// checks it sees the reload as stage loading.
			GameManager.loadingStage = true;
			musicManagerScript.reloadMusic();
			GameManager.loadingStage = false;
			musicManagerScript.enableAllTriggerArea(true);
		}
		//idle
		playerState = state.idle;
		
		//resetting all actionslad
		for(int j = Character.GetInstance().actionBarSlots.Length, i = 0; i < j; i++) {
			Character.GetInstance().actionBarSlots[i].currentItemSlot.activateGlow(false);
			Character.GetInstance().actionBarSlots[i].resetCooldown();
		}
		SpellToPlace = spellToPlace.none;
		
		enemiesKilledInInterval = 0;
		
		poisoningDeath = false;
		
		// Setting enabled to true lets Unity resume calling this component's update methods.
		this.enabled = true;
		
		// The string overload of StopCoroutine only stops coroutines that were started with the
		// same name string.
		StopCoroutine("playSFXWhenDeath");
		effectManagerScript.stopUniqueAudioSource();
	}
	
	public void closeGameOverPanel() {
		panelGameOverManager.Dismiss();
	}

	/// <summary>
	/// Input is ignored while paused, dead, with the map open, during a trap interaction
	/// (touchedTrap) or while frozen by ice. A PRESS attacks; DRAG and NO_CHANGE keep the button
	/// opaque, and any other event, such as a release, dims it to alphaColor.
	/// </summary>
	private void parseAttackButton(ref POINTER_INFO ptr) {
		if(GameManager.gameIsPaused || playerState == state.death || pauseMenuScript.mapPanelOpened || touchedTrap || Character.GetInstance().ice) {
			return;
		}
		
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) { 
			attackButton.SetColor(normalColor);
			processAttack();
		} else {
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE) {
				attackButton.SetColor(normalColor);
			} else {
				attackButton.SetColor(alphaColor);
			}
		}
	}

	/// <summary>
	/// Same gating and colouring as parseAttackButton, but a PRESS calls processBlocking.
	/// </summary>
	private void parseBlockButton(ref POINTER_INFO ptr) {
		if(GameManager.gameIsPaused || playerState == state.death || pauseMenuScript.mapPanelOpened || touchedTrap || Character.GetInstance().ice) {
			return;
		}
		
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS) { 
			blockButton.SetColor(normalColor);
			processBlocking();
		} else {
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE) {
				blockButton.SetColor(normalColor);
			} else {
				blockButton.SetColor(alphaColor);
			}
		}
	}

	private bool imBlockingAnim() {
		return animation.IsPlaying("blocking");
	}

	/// <summary>
	/// Ignored while already blocking, assassinating, casting or dead. A block can interrupt an
	/// attack, so the weapon trail and the delayed swing sounds are cancelled first so they don't
	/// fire during the block.
	/// </summary>
	private void processBlocking() {
		if(GameManager.gameIsPaused || imBlockingAnim() || imAssessinating() || imCasting() || playerState == state.death) {
			return;
		}

		hideTalkButton();
		
		StopCoroutine("activateWeaponTrail");
		Character.GetInstance().activateWeaponTrail(false);
		
		StopCoroutine("playSFXDelay1");
		StopCoroutine("playSFXDelay2");

			float fade = 0.15f;

			// A knife throw in progress is cancelled so the knife doesn't launch while blocking.
			if(imThrowingKnifes() || imOffhandAnim()) {
				StopCoroutine("throwKnife");
			}
		
			// Interrupting an attack uses a longer 0.25 s blend instead of 0.15 s. PlayNow with
			// StopAll starts the block at once and stops every other clip.
			if(imAttackingAnim()) {
				fade = 0.25f;
			}
			
			animation.CrossFadeQueued("blocking", fade, QueueMode.PlayNow, PlayMode.StopAll);
		
		effectManagerScript.playInterfaceSFX(19);
	}
	
	/// <summary>
	/// Shows the knife and tells the enemy it is being assassinated at assassinationPoint, then
	/// applies the damage 0.75 s later. The damage is assassinationDamage + total main weapon
	/// damage + character level, so 50 + 20 + 5 gives 75. The hit point is one unit up in the
	/// enemy's local space.
	/// </summary>
	private IEnumerator delayAssassinate() {
		assassinationKnife.renderer.enabled = true;

		EnemyTrigger assEnemyTrigger = lastAssassinate.GetComponent<EnemyTrigger>();
		if(assEnemyTrigger != null) {
			assEnemyTrigger.beingAssessinated(assassinationPoint.position);
		}

		yield return new WaitForSeconds(0.75f);

		if(assEnemyTrigger != null) {
			assEnemyTrigger.getHit(Character.GetInstance().assassinationDamage + Character.GetInstance().getTotalMainWeaponDamage() + Character.GetInstance().level, lastAssassinate.TransformPoint(new Vector3(0,1,0)), thisTransform, ItemManager.ItemName.ThrowKnife, EnemyAI.DeBuff.none, Weapon.WeaponType.mainWeapon, 0, 0, 0);
		}

		// The knife stays visible for another 0.75 s, 1.5 s in all from the start of the
		// assassination.
		StartCoroutine("disableAssassinationKnife");
	}

	private IEnumerator disableAssassinationKnife() {
		yield return new WaitForSeconds(0.75f);
		assassinationKnife.renderer.enabled = false;
	}

	/// <summary>
	/// Ignored while any attack, assassination, damage or cast animation is playing, so a press
	/// can't restart a swing mid-animation.
	/// </summary>
	private void processAttack() {
		if(GameManager.gameIsPaused || imAttackingAnim() || imAttackingRunning() || imAssessinating() || imGettingDamage() || imCasting()) {
			return;
		}

		hideTalkButton();

		// Attacking from vanish always ends vanish. The checker's result and target are read
		// first, and an assassination follows only if the enemy trigger is enabled, can be
		// assassinated and isn't dead; otherwise a normal attack is played.
		if(playerBuff == buff.vanish) {
			bool isAssassinationPossible = assassinationChecker.canAssassinate;
			
			lastAssassinate = assassinationChecker.enemyTransform;//for the knife.

			unVanish();
				
			if(isAssassinationPossible) {
				if(lastAssassinate != null) {
					EnemyTrigger assEnemyTrigger = assassinationChecker.enemyTriggerScript;
					if(assEnemyTrigger != null) {
						if(assEnemyTrigger.enabled && assEnemyTrigger.canBeAssassinated() && assEnemyTrigger.getState() != EnemyAI.EnemyState.dead) {
							// The enemy's height is replaced with the player's, so LookAt only
							// turns the player around the vertical axis.
							Vector3 lookatpos = new Vector3(lastAssassinate.position.x, thisTransform.position.y, lastAssassinate.position.z);
							thisTransform.LookAt(lookatpos);
							thisTransform.forward = thisTransform.TransformDirection(Vector3.forward);
							
							effectManagerScript.playVoiceSFXAssassination();
							
							animation.CrossFade("assassination");
						
							StartCoroutine("delayAssassinate");

							return;
						}
					}
				}
			} 
		}
		
		// The running attack is used only with a right-hand weapon that isn't heavy; every other
		// case plays the next clip of the standing combo.
		if(imRunning() && Character.GetInstance().mainWeapon.weaponPosition == Weapon.WeaponPosition.rightHand && Character.GetInstance().mainWeapon.weaponDebuff != EnemyAI.DeBuff.heavyweapon) {
			playerState = state.attack;
			animation.CrossFade("runattack1");
		} else {
			playerState = state.attack;
			// The counter is advanced before playing and reset to -1 after the last clip, so with
			// 3 clips the presses play indices 0, 1, 2, 0, and so on. This assumes the counter
			// starts at -1 or inside the array.
			if(Character.GetInstance().mainWeapon.weaponPosition == Weapon.WeaponPosition.leftHand) {
				lastAttackLeft++;
				animation.CrossFade(lefthandWeaponAnim[lastAttackLeft].name);
				if(lastAttackLeft >= lefthandWeaponAnim.Length - 1) {
					lastAttackLeft = -1;
				}
			} else {
				lastAttackRight++;
				animation.CrossFade(righthandWeaponAnim[lastAttackRight].name);
				if(lastAttackRight >= righthandWeaponAnim.Length - 1) {
					lastAttackRight = -1;
				}
			}
		}

		// Voice plays after 0.15 s, the swing sound after 0.45 s and the trail after 0.2 s. They
		// are named coroutines so processBlocking can cancel the trail and the swing sound.
		StartCoroutine("playSFXVoiceAttack");

		StartCoroutine("playSFXDelay1");
		
		if(!imGettingDamage()) {
			StartCoroutine("activateWeaponTrail");
		} else {
			StopCoroutine("activateWeaponTrail");
			Character.GetInstance().activateWeaponTrail(false);
		}
	}

	/// <summary>
	/// After 0.2 s, enables the weapon and its trail for a window that depends on the hand and the
	/// combo position, then disables both. For a right-hand standing swing the window is 0.66 s, or
	/// 0.65 s when lastAttackRight has just wrapped to -1. Left-hand swings get 0.6 s or 0.65 s,
	/// and running attacks 0.3 s. The counters are read after the first wait.
	/// </summary>
	private IEnumerator activateWeaponTrail() {
		yield return new WaitForSeconds(0.2f);
				
		Character.GetInstance().activateWeaponTrail(true);
		Character.GetInstance().activateWeapon(true);

		if(Character.GetInstance().mainWeapon.weaponPosition == Weapon.WeaponPosition.rightHand) {
			if(imAttackingRunning()) {
				yield return new WaitForSeconds(0.3f);
			} else {
				if(lastAttackRight == -1) {
					yield return new WaitForSeconds(0.65f);
				} else {
					yield return new WaitForSeconds(0.66f);
				}
			}
		} else {
			if(imAttackingRunning()) {
				yield return new WaitForSeconds(0.3f);
			} else {
				if(lastAttackLeft == -1) {
					yield return new WaitForSeconds(0.65f);
				} else {
					yield return new WaitForSeconds(0.6f);
				}
			}
		}
		
		Character.GetInstance().activateWeapon(false);
		Character.GetInstance().activateWeaponTrail(false);
	}
	
	/// <summary>
	/// The attack voice lags the button press by 0.15 s.
	/// </summary>
	private IEnumerator playSFXVoiceAttack() {
		yield return new WaitForSeconds(0.15f);
		effectManagerScript.playVoiceSFXAttack();
	}
	

	
	/// <summary>
	/// Plays interface sound 28 0.45 s after being started.
	/// </summary>
	private IEnumerator playSFXDelay1() {
		yield return new WaitForSeconds(0.45f);
		effectManagerScript.playInterfaceSFX(28);
	}
	
	/// <summary>
	/// Plays interface sound 29 after the same 0.45 s delay.
	/// </summary>
	private IEnumerator playSFXDelay2() {
		yield return new WaitForSeconds(0.45f);
		effectManagerScript.playInterfaceSFX(29);
	}

	/// <summary>
	/// With MOGA movement, each axis whose magnitude is at least 0.5 snaps to ±1 and the z axis is
	/// inverted. So (0.7, -0.3) becomes (1, 0, 0.3).
	/// </summary>
	private void processPlayerMovement(Vector2 joystick) {
		if(GameManager.GetInstance().IsMogaAvailable() && mogaMovement) {
			float x = joystick.x;
			float y = joystick.y;
			
			if(x < 0) {
				if(x <= -0.5f) {
					x = -1;
				}
			} else if(x > 0) {
				if(x >= 0.5f) {
					x = 1;
				}
			}
			if(y < 0) {
				if(y <= -0.5f) {
					y = -1;
				}
			} else if(y > 0) {
				if(y >= 0.5f) {
					y = 1;
				}
			}
			
			moveDirection = new Vector3(x, 0, y*-1);
		} else {
			moveDirection = new Vector3(joystick.x, 0, joystick.y);
		}
		
		// The speed factor is the larger absolute raw axis: speed 6 with (0.7, -0.3) scales by 6 ×
		// 0.7 = 4.2. Buffs other than none and vanish leave the vector unscaled.
		Vector2 joyAbs = new Vector2(((joystick.x > 0) ? joystick.x : -joystick.x), ((joystick.y > 0) ? joystick.y : -joystick.y));
		
		if(playerBuff == buff.none) {
			moveDirection *= speed * ((joyAbs.x > joyAbs.y) ? joyAbs.x : joyAbs.y);
		} else if(playerBuff == buff.vanish) {
			moveDirection *= vanishSpeed * ((joyAbs.x > joyAbs.y) ? joyAbs.x : joyAbs.y);
		}
		
		// moveDirection is rebuilt each call, so its vertical part is just one frame of gravity,
		// and zero before that while grounded.
		if(character.isGrounded) {
			moveDirection.y = 0;
		}
		
		moveDirection.y -= gravity * Time.deltaTime;	
		character.Move(moveDirection * Time.deltaTime);

		Vector3 normalizedMoveDirection = character.velocity;
		normalizedMoveDirection.y = 0;
		
		// Facing is updated only when horizontal speed exceeds about 0.32 units per second
		// (squared 0.1), so tiny residual motion doesn't turn the player.
		if(normalizedMoveDirection.sqrMagnitude > 0.1f) {
			thisTransform.forward = normalizedMoveDirection;

			Quaternion newPlayerRotation = Quaternion.LookRotation(thisTransform.forward);
			if(thisTransform.rotation != newPlayerRotation) {
				if(GameManager.GetInstance().IsMogaAvailable() && mogaMovement) {
					myRigidBody.rotation = Quaternion.Slerp(thisTransform.rotation, newPlayerRotation, Time.deltaTime);
				} else {
					myRigidBody.rotation = Quaternion.Lerp(thisTransform.rotation, newPlayerRotation, Time.deltaTime);
				}
			}
		}
	}
	
	// PUBLIC FUNCTIONS:
	public void showActionButtons() {
		// Returns early when attackButton isn't assigned. All four action buttons are hidden when
		// a MOGA controller is available or while talking, and shown otherwise.
		if(attackButton == null) {
			return;
		}
		
		bool hideButtons = false;
		if(GameManager.GetInstance().IsMogaAvailable()) {
			hideButtons = true;
		} else if(imTalking) {
			hideButtons = true;
		} else {
			hideButtons = false;
		}
		
		attackButton.Hide(hideButtons);
		knifeButton.Hide(hideButtons);
		targetButton.Hide(hideButtons);
		blockButton.Hide(hideButtons);
	}

	private void processInput()
	{
		// *************************
		// --------- MOGA ---------- PARALLEL INPUT DISABLING ONTOUCH
		// *************************
		if(Character.GetInstance().ice) {
			// A player frozen by ice gets no controller or movement input at all.
			return;
		}


		if(GameManager.GetInstance().IsMogaAvailable() && Application.loadedLevel != 2) { // DONT USE ON WORLDMAP[2] LEVEL.
			checkMOGAMovement();
			
			if(MogaInput.GetKeyDown("joystick button 0")) {
				if(pauseMenuScript.lootPanelOpened) {
					pauseMenuScript.LootAll();
					return; // return so we don't call the attack
				}
				
				// With the talk panel up, button 0 calls the talk button's method name by
				// reflection on this component, with no arguments. GetMethod(string) only finds
				// public methods, and the call happens only when a method is found.
				if((panelTalkButtonManager.CurrentPanel != null) && (talkButton.methodToInvoke != null)) {
					MethodInfo info = this.GetType().GetMethod(talkButton.methodToInvoke);
					if(info != null)
						info.Invoke(this, null);
					hideTalkButton();
					return;
				} else {
					parseAttackButton(ref pressEvt);
				}
			} else if(MogaInput.GetKeyUp("joystick button 0")) {
				parseAttackButton(ref releaseEvt);
			}
			
			if(MogaInput.GetKeyDown("joystick button 1")) {
				// A block press returns at once, skipping knife, slot, targeting and movement
				// handling for this frame.
				parseBlockButton(ref pressEvt);
				return;
			} else if(MogaInput.GetKeyUp("joystick button 1")) {
				parseBlockButton(ref releaseEvt);
			}
			
			if(MogaInput.GetKeyDown("joystick button 2")) {
				parseKnifeButton(ref pressEvt);
			} else if(MogaInput.GetKeyUp("joystick button 2")) {
				parseKnifeButton(ref releaseEvt);
			}
			
			if(MogaInput.GetKeyDown("joystick button 3")) {
				// Button 3 acts on whichever action bar slot MOGAactionBarSlot selects; the
				// shoulder keys below cycle that selection.
				Character.GetInstance().actionBarSlots[Character.GetInstance().MOGAactionBarSlot].parseSlotButton(ref pressEvt);
			} else if(MogaInput.GetKeyUp("joystick button 3")) {
				Character.GetInstance().actionBarSlots[Character.GetInstance().MOGAactionBarSlot].parseSlotButton(ref releaseEvt);
			}
			
			//----- buttons to target enemies
			if(MogaInput.GetKeyDown(KeyCode.Pause) || MogaInput.GetKeyDown(KeyCode.Alpha0) || MogaInput.GetKeyDown(KeyCode.Alpha1)) {
				parseTargetButton(ref pressEvt);
			} else if(MogaInput.GetKeyUp(KeyCode.Pause) || MogaInput.GetKeyUp(KeyCode.Alpha0) || MogaInput.GetKeyUp(KeyCode.Alpha1)) {
				parseTargetButton(ref releaseEvt);
			}
			
			if(MogaInput.GetKeyDown(KeyCode.RightAlt) || MogaInput.GetKeyDown(KeyCode.RightShift)) {
				Character.GetInstance().nextMOGAslot();
			}
			if(MogaInput.GetKeyDown(KeyCode.LeftAlt) || MogaInput.GetKeyDown(KeyCode.LeftShift)) {
				Character.GetInstance().prevMOGAslot();
			}
		} else {
			// Without MOGA, or on that scene, MOGA movement is switched off so the checks below
			// depend on the touch joystick alone.
			mogaMovement = false;
		}
	
		// Moving is allowed during a running attack, when no attack is playing, or when running
		// while throwing a knife. It is blocked by assassination, damage, casting, blocking, a
		// standing knife throw, or a running attack with a heavy weapon. Touch movement also needs
		// the joystick background to be visible.
		if(moveJoystick.tapCount > 0 || (GameManager.GetInstance().IsMogaAvailable() && mogaMovement)) {
			bool imThrowingKnife = imThrowingKnifes();
			if(imAttackingRunning() || (!imAttackingAnim() || (playerState == state.run && imThrowingKnife))) {
				if(!imAssessinating() && !imGettingDamage()) {
					if((moveJoystick.tapCount > 0 && !joystickBackground.IsHidden()) || (GameManager.GetInstance().IsMogaAvailable() && mogaMovement)) {
						if(!imCasting() && !imBlockingAnim()) {
							if(imThrowingKnife && !imAttackingRunning() && (playerState == state.attack || playerState == state.idle)) {
							  	return;
							}
							if(imAttackingAnim() && imAttackingRunning() && Character.GetInstance().mainWeapon.weaponDebuff == EnemyAI.DeBuff.heavyweapon) {
								return;
							}
							
							// Touch needs at least 0.5 on either absolute axis to start running,
							// so (0.3, 0.4) doesn't move and (0.6, 0.1) does. MOGA movement always
							// passes this check.
							Vector2 moveJoyPosition = new Vector2(((moveJoystick.position.x > 0) ? moveJoystick.position.x : -moveJoystick.position.x), 
								((moveJoystick.position.y > 0) ? moveJoystick.position.y : -moveJoystick.position.y));

							if(GameManager.GetInstance().IsMogaAvailable() && mogaMovement) {
								moveJoyPosition = mogaJoyPos;
							}
	
							if(moveJoyPosition.x >= 0.5f || moveJoyPosition.y >= 0.5f || (GameManager.GetInstance().IsMogaAvailable() && mogaMovement)) {
								playerState = state.run;
								// Vanish runs use the crouch clip; a clip is cross-faded only if
								// it isn't already playing, so it doesn't restart every frame.
								if(playerBuff == buff.none) {
									if(!animation.IsPlaying("run")) {
										animation.CrossFade("run");
									}
								} else if(playerBuff == buff.vanish) {
									if(!animation.IsPlaying("crouch")) {
										animation.CrossFade("crouch");
									}
								}
								
								if(moveJoystick.tapCount > 0) {
									processPlayerMovement(new Vector2(moveJoystick.position.x, moveJoystick.position.y));
								} else if(GameManager.GetInstance().IsMogaAvailable() && mogaMovement) {
									processPlayerMovement(new Vector2(mogaVector.x, mogaVector.y)); 
								}
							}
						}
					}
				}
			}
		} else{
			// With no movement input the player idles, in the combat stance if combatMode is set.
			// The curse effect sits 0.35 units further back in that stance, and gravity still
			// applies.
			playerState = state.idle;
			if(combatMode) {
				if(!animation.IsPlaying("combatMode")) {
					animation.CrossFade("combatMode");
				}
				
				if(Character.GetInstance().cursed) {
					cursedEffect.localPosition = new Vector3(0, 1, -0.35f);
				}
			} else {
				if(!animation.IsPlaying("idle1")) { 
					animation.CrossFade("idle1");
				}
				
				if(Character.GetInstance().cursed) {
					cursedEffect.localPosition = new Vector3(0, 1, 0f);
				}
			}

			processPlayerGravity();
		}
	}

	// Used for attack and combat mode animation(where is no movejoystickbackground drawn);
	private void processPlayerGravity() {
		// Horizontal motion is dropped and only the vertical part is kept, so gravity pulls the
		// player down without sliding.
		moveDirection = new Vector3(0, moveDirection.y, 0);

		if(character.isGrounded) {
			moveDirection.y = 0;
		}
		
		moveDirection.y -= gravity * Time.deltaTime;	
		character.Move(moveDirection * Time.deltaTime);
	}

	private void drawJoystick(Vector2 touchPosition)
	{
		// The background is centred on the touch, and the 100×100 texture is offset by 50 pixels.
		// So a touch at (300, 200) gives the rect (250, 150, 100, 100).
		joystickBackgroundScreen.screenPos = new Vector3(touchPosition.x, touchPosition.y, 1.0f);
		joystickBackgroundScreen.PositionOnScreen();
		joystickBackground.Hide(false);
		
		float xOffSet = touchPosition.x - 50;
		float yOffSet = touchPosition.y - 50;
		
		joystickTexture.enabled = true;
		
		joystickTexture.pixelInset = new Rect(xOffSet, yOffSet, 100, 100);
		moveJoystick.reAssignPixelInset();
		
		// With the joystick option off, the joystick is still positioned and works, but both its
		// parts are invisible.
		if(GameManager.optionsJoystick == false) {
			joystickBackground.renderer.enabled = false;
			joystickTexture.enabled = false;
		}
	}

	public void hideJoystick() 
	{
		// Releasing movementFingerId (-1) lets the next new touch open the joystick again.
		if(joystickTexture != null ) {
			joystickTexture.enabled = false;
			joystickBackground.Hide(true);
		}

		movementFingerId = -1;
	}

	public void hideJoystick(bool _keepFingerId) 
	{
		if(joystickTexture != null ) {
			joystickTexture.enabled = false;
			joystickBackground.Hide(true);
		}
		
		// Passing true keeps the finger, which is how deactivateTrap hides the joystick without
		// releasing the touch that started it.
		if(_keepFingerId == false) {
			movementFingerId = -1;
		}	
	}

	public void startEating()
	{
		// ------------- SFX ----------
		effectManagerScript.playClickSFX();
		// -----------------------------
		if(playerBuff == buff.vanish) {
			unVanish();
		}
		panelTalkButtonManager.DismissImmediate();
		// touchedTrap makes the attack and block parsers ignore input until deactivateTrap
		// finishes or is cancelled. The coroutine fills the eat bar shown here.
		touchedTrap = true;
		eatProgressBar.Value = 0;
		eatProgressBar.Hide(false);
		StartCoroutine("deactivateTrap");
	}

	public void startPraying()
	{
		// ------------- SFX ----------
		effectManagerScript.playClickSFX();
		// -----------------------------
		if(!canDoItWithDebuff()) {
			panelTalkButtonManager.DismissImmediate();
			return;
		}
		
		if(playerBuff == buff.vanish) {
			unVanish();
		}
		panelTalkButtonManager.DismissImmediate();
		touchedTrap = true;
		prayProgressBar.Value = 0;
		prayProgressBar.Hide(false);
		StartCoroutine("deactivateTrap");
	}

	public void startOpenTrap()
	{
		// ------------- SFX ----------
		effectManagerScript.playClickSFX();
		// -----------------------------
		if(!canDoItWithDebuff()) {
			panelTalkButtonManager.DismissImmediate();
			return;
		}
		
		if(playerBuff == buff.vanish) {
			unVanish();
		}
		panelTalkButtonManager.DismissImmediate();
		touchedTrap = true;
		deactivateTrapProgressBar.Value = 0;
		
		Vector3 screenPosFromWorld = mainCamera.camera.WorldToScreenPoint(thisTransform.position);
		// The bar is placed 100 pixels above the player's screen position.
		deactivateTrapScreenPlacement.screenPos = new Vector3(screenPosFromWorld.x, screenPosFromWorld.y + 100, screenPosFromWorld.z);
		deactivateTrapScreenPlacement.PositionOnScreen();
		deactivateTrapProgressBar.Hide(false);
		StartCoroutine("deactivateTrap");
	}

	public void startLooking()
	{
		// ------------- SFX ----------
		effectManagerScript.playClickSFX();
		// -----------------------------
		if(!canDoItWithDebuff()) {
			panelTalkButtonManager.DismissImmediate();	
			return;
		}
		
		if(playerBuff == buff.vanish) {
			unVanish();
		}
		panelTalkButtonManager.DismissImmediate();
		touchedTrap = true;
		lookProgressBar.Value = 0;
		lookProgressBar.Hide(false);
		StartCoroutine("deactivateTrap");
	}

	private IEnumerator deactivateTrap()
	{	
		playerState = state.idle;

		hideJoystick(true);
		
		animation.CrossFadeQueued("disarmtrap", 0.3f, QueueMode.PlayNow);
		
		float timeStarted = Time.time;
		// Starting the clock early gives a head start: 1 s for hazard traps and none, 1.5 s for
		// the other types. A 4 s damage trap starts at 25% and finishes after 3 s.
		if(currentTrap.typeTrap == Trap.TypeTrap.damage || currentTrap.typeTrap == Trap.TypeTrap.poison || currentTrap.typeTrap == Trap.TypeTrap.curse || currentTrap.typeTrap == Trap.TypeTrap.ice || currentTrap.typeTrap == Trap.TypeTrap.randomDebuff || currentTrap.typeTrap == Trap.TypeTrap.none) {
			timeStarted = Time.time - 1;
		} else {
			timeStarted = Time.time - 1.5f;
		}

		float secondsToDeactivateTrap = currentTrap.secondsForDeactivate;
		// With fastDeactivateTraps, hazard traps (not none) take half the time, so a 4 s trap
		// finishes after 1 s from 50%. Anything at or under the head start completes on the first
		// frame.
		if(Character.GetInstance().fastDeactivateTraps) {
			if(currentTrap.typeTrap == Trap.TypeTrap.damage || currentTrap.typeTrap == Trap.TypeTrap.poison || currentTrap.typeTrap == Trap.TypeTrap.curse || currentTrap.typeTrap == Trap.TypeTrap.ice || currentTrap.typeTrap == Trap.TypeTrap.randomDebuff) { 
				secondsToDeactivateTrap = secondsToDeactivateTrap / 2;
			}
		} 

		// The loop ends when time runs out or when touchedTrap is cleared elsewhere;
		// cancelDeactivateTrap also stops this coroutine.
		while(touchedTrap) {
			float timeElapsed = Time.time - timeStarted;
			if(timeElapsed >= secondsToDeactivateTrap) {
				touchedTrap = false;
			} else {
				if(currentTrap.typeTrap == Trap.TypeTrap.damage || currentTrap.typeTrap == Trap.TypeTrap.poison || currentTrap.typeTrap == Trap.TypeTrap.curse || currentTrap.typeTrap == Trap.TypeTrap.ice || currentTrap.typeTrap == Trap.TypeTrap.randomDebuff || currentTrap.typeTrap == Trap.TypeTrap.none) {
					deactivateTrapProgressBar.Value = timeElapsed/secondsToDeactivateTrap;
				} else if(currentTrap.typeTrap == Trap.TypeTrap.pray) {
					prayProgressBar.Value = timeElapsed/secondsToDeactivateTrap;
				} else if(currentTrap.typeTrap == Trap.TypeTrap.eat) {
					eatProgressBar.Value = timeElapsed/secondsToDeactivateTrap;
				} else if(currentTrap.typeTrap == Trap.TypeTrap.look) {
					lookProgressBar.Value = timeElapsed/secondsToDeactivateTrap;
				}
			}
			
			yield return null;
		}

		if(currentTrap.typeTrap == Trap.TypeTrap.damage || currentTrap.typeTrap == Trap.TypeTrap.poison || currentTrap.typeTrap == Trap.TypeTrap.curse || currentTrap.typeTrap == Trap.TypeTrap.ice || currentTrap.typeTrap == Trap.TypeTrap.randomDebuff || currentTrap.typeTrap == Trap.TypeTrap.none) {
			deactivateTrapProgressBar.Hide(true);
		} else if(currentTrap.typeTrap == Trap.TypeTrap.pray) {
			prayProgressBar.Hide(true);
		} else if(currentTrap.typeTrap == Trap.TypeTrap.eat) {
			eatProgressBar.Hide(true);
			// Finishing an eat interaction heals the player by the trap's damage value.
			addHealth(currentTrap.damage);
		} else if(currentTrap.typeTrap == Trap.TypeTrap.look) {
			lookProgressBar.Hide(true);
		}
		
		// The trap is deactivated only on completion; a cancelled attempt leaves it active.
		currentTrapScript.deactivateTrap();
	
		animation.CrossFade("idle1");
	}

	public void cancelDeactivateTrap()
	{
		// Whichever bars are visible get hidden, the coroutine is stopped and the trap flag
		// cleared.
		if(!deactivateTrapProgressBar.IsHidden()) {
			deactivateTrapProgressBar.Hide(true);
		}
		
		if(!prayProgressBar.IsHidden()) {
			prayProgressBar.Hide(true);
		}
		
		if(!eatProgressBar.IsHidden()) {
			eatProgressBar.Hide(true);
		}
		
		if(!lookProgressBar.IsHidden()) {
			lookProgressBar.Hide(true);
		}
		
		StopCoroutine("deactivateTrap");
		
		touchedTrap = false;
	}
	
	private void parseJoystick() 
	{
		int touchCount = MogaInput.touchCount;
		
		if(touchCount > 0) {
			for(int i = 0; i < touchCount; i++) {
				TouchPhase touchPhase = MogaInput.GetTouch(i).phase;
				Vector2 touchPosition = MogaInput.GetTouch(i).position;
				int fingerId = MogaInput.GetTouch(i).fingerId;
				
				if(touchPhase == TouchPhase.Began) {
					RaycastHit hit;

					Vector3 touchCoordinate = new Vector3(touchPosition.x, touchPosition.y, 0);
					Ray touchRay = cameraUI.ScreenPointToRay(touchCoordinate);

					// A new touch is considered only when no finger owns the joystick and the UI
					// ray (5 units, UIMask) hits nothing.
					if(movementFingerId == -1 && Physics.Raycast(touchRay, out hit, 5.0f, UIMask) == false) {
						Ray trapRay = mainCamera.camera.ScreenPointToRay(touchCoordinate);
						if(Physics.Raycast(trapRay, out hit, Mathf.Infinity, trapMask)) {
							RaycastHit groundHit;
		
							// Distance is measured from the ground beneath the touched trap point
							// to the player; the Cave level uses wallMask as its ground. A squared
							// distance of 15 or less means within about 3.87 units.
							float distance; // if we touch on a trap: 50% of times we will touch the trap mesh, so we need to check 
							LayerMask groundToCheck;
							
							if(GameManager.levelToLoad == (int)GameManager.Scenes.Cave) {
								groundToCheck = wallMask;
							} else {
								groundToCheck = groundMask;
							}
							
							if(Physics.Raycast(hit.point, Vector3.down, out groundHit, Mathf.Infinity, groundToCheck)) {
								distance = (groundHit.point - thisTransform.position).sqrMagnitude;
							} else {
								distance = (hit.point - thisTransform.position).sqrMagnitude;
							}
							
							if(distance <= 15.0f) {
								currentTrapScript = null;
								currentTrapScript = hit.transform.GetComponent<TrapInfo>();
								if(currentTrapScript != null && currentTrapScript.info.isActive()) {
									// Only active hazard traps start a disarm, and only while
									// their bar is hidden, so repeated touches don't start a
									// second coroutine. Other active trap types ignore the touch.
									if(currentTrapScript.info.typeTrap == Trap.TypeTrap.damage || currentTrapScript.info.typeTrap == Trap.TypeTrap.poison || currentTrapScript.info.typeTrap == Trap.TypeTrap.curse || currentTrapScript.info.typeTrap == Trap.TypeTrap.ice || currentTrapScript.info.typeTrap == Trap.TypeTrap.randomDebuff) { // check visibility of the progresbat, we don't want double actions when touching more than once.
										if(deactivateTrapProgressBar.IsHidden()) {
											deactivateTrapProgressBar.Value = 0;
											
											Vector3 screenTrapPosition = new Vector3(touchCoordinate.x + 100, touchCoordinate.y + 100, 0);
											
											// The bar goes 100 pixels right of and above the
											// touch, or 50 pixels below it when it would come
											// within 25 pixels of the top edge.
											if(screenTrapPosition.y + 25 >= Screen.height) { // Special ScreenHeight, no a constant.
												screenTrapPosition = new Vector3(touchCoordinate.x + 100, touchCoordinate.y - 50, 0);
											}
											
											deactivateTrapScreenPlacement.screenPos = screenTrapPosition; 
											deactivateTrapScreenPlacement.PositionOnScreen();
											
											// The touching finger becomes the tracked finger, so
											// lifting it cancels the disarm.
											movementFingerId = fingerId;
											
											currentTrap = null;
											currentTrap = currentTrapScript.info;
											
											deactivateTrapProgressBar.Hide(false);
											
											touchedTrap = true;
											
											StartCoroutine("deactivateTrap");
										}
									}
								} else {
									cancelDeactivateTrap();
								}
							} else {
								cancelDeactivateTrap();
								
								// Screen y starts at the bottom, so a touch in the lower half and
								// right third closes the joystick instead of opening it.
								if(touchPosition.y <= screenHeight/2 && touchPosition.x >= screenWidth - (screenWidth/3)) {
									// Close joystic.
									hideJoystick();
								} else {
									movementFingerId = fingerId;
									drawJoystick(touchPosition);
								}
							}
						} else {
							cancelDeactivateTrap();
							
							if(touchPosition.y <= screenHeight/2 && touchPosition.x >= screenWidth - (screenWidth/3)) {
								// Close joystic.
								hideJoystick();
							} else {
								movementFingerId = fingerId;
								drawJoystick(touchPosition);
							}
						}
					}
				} else if(touchPhase == TouchPhase.Ended) { // If touch ended when I had the joystick opened.
					// Lifting the tracked finger cancels any disarm it started and releases the
					// joystick.
					if(movementFingerId != -1 && fingerId == movementFingerId) {
						cancelDeactivateTrap();
						
						hideJoystick();
					}
				}
			}	
		}
	}

	private void OnApplicationPause(bool isPaused) {
		// A touch lost while the app is paused won't keep owning the joystick.
		hideJoystick();
	}

	private IEnumerator checkNearEnemiesEndOfFrame() {
		// Waits one frame, then the end of the next frame, before running checkNearEnemies with 0.
		yield return null;

		yield return new WaitForEndOfFrame();
		StartCoroutine(checkNearEnemies(0));
	}
}
