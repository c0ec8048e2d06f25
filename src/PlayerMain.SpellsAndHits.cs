using System.Collections;
using UnityEngine;

public partial class PlayerMain : MonoBehaviour
{
    private IEnumerator startCrowStorm()
    {
        yield return new WaitForSeconds(1.7f);

        Vector3 pos = Vector3.zero;
        // When no enemy face is shown the effect is placed 5 units ahead; lastTarget is used only
        // while the face is shown.
        if(!enemyFace.IsHidden())
        {
            pos = lastTarget.position;
        }else
        {
            pos = thisTransform.TransformPoint(Vector3.forward * 5f);
        }

        // Casting down from 25 above the player's height snaps the effect onto the ground; without
        // a hit the unsnapped position is kept.
        Vector3 newPos = new Vector3(pos.x, thisTransform.position.y+25f, pos.z);

        if(Physics.Raycast(newPos, Vector3.down, out raycastHit, Mathf.Infinity, groundMask))
        {
            pos = raycastHit.point;
        }

        Transform crowstormTransform = (Transform)Instantiate(this.effectManagerScript.getEffectUnique(5), pos, Quaternion.identity);
        SpellTrigger spellScript = crowstormTransform.GetComponent<SpellTrigger>();
        if(spellScript != null)
        {
            spellScript.setSpellInfo(lastSpell);
        }

        // The storm follows a visible target by becoming its child at its origin, which overrides
        // the ground snap.
        if(!enemyFace.IsHidden() && lastTarget != null)
        {
            crowstormTransform.parent = lastTarget;
            crowstormTransform.localPosition = Vector3.zero;
        }

        // The instance lives exactly the spell duration.
        Destroy(crowstormTransform.gameObject, lastSpell.duration);
    }

    /** @brief Spell: Lightning */
    public void processLightning(Spell _spell)
    {
        if(playerBuff == buff.vanish)
                unVanish();

        animation.CrossFade(castingAnim[0].name);
        lastSpell = _spell;
        StartCoroutine("delayLightning");
    }

    private IEnumerator delayLightning()
    {
        yield return new WaitForSeconds(0.4f);

        Vector3 pos = Vector3.zero;
        if(!enemyFace.IsHidden())
        {
            pos = lastTarget.position;
        }else
        {
            //Get pos in front of me, a raycast from above finds the ground there
            pos = thisTransform.TransformPoint(Vector3.forward * 5f);
        }

        Vector3 newPos = new Vector3(pos.x, thisTransform.position.y+25f, pos.z);

        if(Physics.Raycast(newPos, Vector3.down, out raycastHit, Mathf.Infinity, groundMask))
        {
            pos = raycastHit.point;
        }

        Transform lightningTransform = (Transform)Instantiate(this.effectManagerScript.getEffectUnique(3), pos, Quaternion.identity);
        SpellTrigger spellScript = lightningTransform.GetComponent<SpellTrigger>();
        if(spellScript != null)
        {
            spellScript.setSpellInfo(lastSpell);
        }

        Destroy(lightningTransform.gameObject, lastSpell.duration);

        this.effectManagerScript.playSpellEffect(0, pos);
    }

    /** @brief Spell: Vanish */
    public void processVanish(Spell _spell)
    {
        //Cant vanish when: game paused, assasinating
        if(GameManager.gameIsPaused || imAssessinating())
            return;

        // Speed is cancelled first so the two buffs never overlap.
        if(iveSpeed)
            deactivateSpeedNow();

        this.vanishDuration = _spell.duration;
        // Vanish toggles: casting with no buff hides the player for the duration, casting while
        // vanished ends it, and any other buff makes it do nothing.
        if(playerBuff == buff.none)
        {
            Vanish();
            StartCoroutine("unVanishDelay");
        }else
        {
            if(playerBuff == buff.vanish)
                unVanish();
        }
    }

    private IEnumerator unVanishDelay()
    {
        // Runs even if Vanish was already ended by a hit or a cast; unVanish is then called again.
        yield return new WaitForSeconds(this.vanishDuration);

        unVanish();
    }

    private void parseTargetButton(ref POINTER_INFO ptr)
    {
        if(GameManager.gameIsPaused || playerState == state.death || pauseMenuScript.mapPanelOpened
              || touchedTrap || Character.GetInstance().ice == true)
            return;
        
        // Press fires the action; drag and no-change keep the button opaque, anything else such as
        // release fades it.
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            targetButton.SetColor(normalColor);
            processTarget();
        }else
        {
            if(ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
            {
                targetButton.SetColor(normalColor);
            }else
            {
                targetButton.SetColor(alphaColor);
            }
        }
    }

    private Transform checkAssassinate()
    {
        Collider[] enemiesInRange = Physics.OverlapSphere(thisTransform.position, enemyCheckRadius, enemyMask);
        Transform assassinationTarget = null;
        if(enemiesInRange.Length > 0)
        {
            Transform transformToFocus = null;
            float minCreatureDistance = float.PositiveInfinity;
            foreach(Collider item in enemiesInRange)
            {
                Transform tempTransform = item.transform;
                Vector3 subtraction = tempTransform.position - thisTransform.position;
                float distance = subtraction.sqrMagnitude;
                // is the distance lower than the current minimum distance?    
                if ((minCreatureDistance > distance) && (!Physics.Linecast(thisTransform.TransformPoint(playerOffset), tempTransform.TransformPoint(playerOffset), wallMask)))
                {
                    minCreatureDistance = distance;
                    transformToFocus = tempTransform;
                }
            }
            // A target is returned only if the nearest unobstructed enemy is within that range;
            // the player is then turned to it on the horizontal plane only.
            if(transformToFocus != null && minCreatureDistance <= 3f)
            {
                assassinationTarget = transformToFocus;
                Vector3 temp = new Vector3(transformToFocus.position.x, thisTransform.position.y, transformToFocus.position.z);
                thisTransform.LookAt(temp);

                //Corrects thisTransform is still mixed with lookAt while assasinating
                thisTransform.forward = thisTransform.TransformDirection(Vector3.forward);
            }
        }
        return assassinationTarget;
    }

    /*
        Function:
            - Focus nearest visible enemy
        Called when:
            - Button: Target pressed
     *  Note: If player isn't running, stop moving    
     */
    private void processTarget()
    {
        if(GameManager.gameIsPaused || playerState == state.death || imAssessinating())
        {
            this.effectManagerScript.playInterfaceSFX(0);
            return;
        }

        // While standing in combat pose the sphere centre is moved 0.35 back on world z, but
        // distances are still measured from the player's own position.
        Vector3 point2Check = thisTransform.position;
        if(combatMode && animation.IsPlaying("combatMode"))
        {
            point2Check = new Vector3(thisTransform.position.x,
                                             thisTransform.position.y,
                                         thisTransform.position.z-(0.35f));
        }

        Collider[] enemiesInRange = Physics.OverlapSphere(point2Check, enemyCheckRadius, enemyMask);
        if(enemiesInRange.Length > 0)
        {
            Transform transformToFocus = null;
            float minCreatureDistance = float.PositiveInfinity;
            foreach(Collider item in enemiesInRange)
            {
                Transform tempTransform = item.transform;
                Vector3 subtraction = tempTransform.position - thisTransform.position;
                float distance = subtraction.sqrMagnitude;
                // is the distance lower than the current minimum distance?    
                if ((minCreatureDistance > distance) && (!Physics.Linecast(thisTransform.TransformPoint(playerOffset), tempTransform.TransformPoint(playerOffset), wallMask)))
                {
                    EnemyTrigger candidateTrigger = tempTransform.GetComponent<EnemyTrigger>();
                    if(candidateTrigger != null
                       && candidateTrigger.enabled
                       && candidateTrigger.getState() != EnemyAI.EnemyState.dead)
                    {
                        minCreatureDistance = distance;
                        transformToFocus = tempTransform;
                    }else
                    {
                        if(candidateTrigger == null)
                        {
                            WatchTower candidateTower = tempTransform.GetComponent<WatchTower>();
                            if(candidateTower != null
                               && candidateTower.enabled
                               && candidateTower.getState() != EnemyAI.EnemyState.dead)
                            {
                                minCreatureDistance = distance;
                                transformToFocus = tempTransform;
                            }
                        }
                    }
                }
            }

            if(transformToFocus != null)
            {
                this.effectManagerScript.playInterfaceSFX(26);
                hideTalkButton();
                // A running player keeps moving and facing; only the target focus changes.
                if(playerState != state.run)//don't stop player if he's running
                {
                    hideJoystick();
                    if(combatMode)
                    {
                        if(!animation.IsPlaying("combatMode"))
                            animation.CrossFade("combatMode");
                    }else
                    {
                        if(!animation.IsPlaying("idle1"))
                            animation.CrossFade("idle1");
                    }
                    this.processPlayerGravity();
                    
                    playerState = state.idle;
                    Vector3 temp = new Vector3(transformToFocus.position.x, thisTransform.position.y, transformToFocus.position.z);
                    Quaternion rotation = Quaternion.LookRotation(temp - thisTransform.position);
                    this.myRigidBody.rotation = rotation;

                    //Correct thisTransform, sometimes is mixed with lookRotation!
                    thisTransform.forward = thisTransform.TransformDirection(Vector3.forward);
                }

                // Exactly one object holds the focus flag: the old target is unfocused before the
                // new one is focused, and re-targeting the same object does nothing.
                if(lastTarget != transformToFocus)
                {
                    if(lastTarget != null)
                    {
                        //Powers will focus, triggers if and only if player is targetting 
                        //And deactivates if player has chosen another target
                        EnemyTrigger previousTargetTrigger = lastTarget.GetComponent<EnemyTrigger>();
                        if(previousTargetTrigger != null)
                        {
                            previousTargetTrigger.imFocus(false);
                        }else
                        {
                            WatchTower watchTowerTemp = lastTarget.GetComponent<WatchTower>();
                            if(watchTowerTemp != null)
                            {
                                watchTowerTemp.imFocus(false);
                            }
                        }
                    }
                    
                    //Powers will focus, triggers if and only if player is targetting 
                    EnemyTrigger tempScript = transformToFocus.GetComponent<EnemyTrigger>();
                    if(tempScript != null)
                    {
                        tempScript.imFocus(true);
                    }else
                    {
                        WatchTower watchTowerTemp = transformToFocus.GetComponent<WatchTower>();
                        if(watchTowerTemp != null)
                        {
                            watchTowerTemp.imFocus(true);
                        }
                    }

                    lastTarget = transformToFocus;
                }
            }else
                this.effectManagerScript.playInterfaceSFX(0);
        }else
            this.effectManagerScript.playInterfaceSFX(0);
    }

    private void parseKnifeButton(ref POINTER_INFO ptr)
    {
        if(GameManager.gameIsPaused || playerState == state.death || pauseMenuScript.mapPanelOpened
              || touchedTrap || Character.GetInstance().ice == true)
            return;

        if(ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            knifeButton.SetColor(normalColor);
            processThrowKnife();
        }else
        {
            if(ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG || ptr.evt == POINTER_INFO.INPUT_EVENT.NO_CHANGE)
            {
                knifeButton.SetColor(normalColor);
            }else
            {
                knifeButton.SetColor(alphaColor);
            }
        }
    }

    /** @brief Called by a spell: Fan Of Daggers */
    public void processFanOfDaggersSpell(Spell _spell)
    {
        if(playerBuff == buff.vanish)
            unVanish();

        animation.CrossFade(castingAnim[1].name);

        //Last set spell to spell script
        lastSpell = _spell;

        effectManagerScript.playInterfaceSFX(31);

        StartCoroutine("delayFanOfDaggers");
    }

    private IEnumerator delayFanOfDaggers()
    {
        // Waits 1.7 s for the raised hand before spawning.
        yield return new WaitForSeconds(1.7f);  //-> Wait until hand is up!

        //Spawn position effect
        Transform posEffect = PoolManager.Pools["Effects"].Spawn(effectManagerScript.getEffect("HolyRing"), thisTransform.position, thisTransform.rotation);
        posEffect.parent = thisTransform;
        posEffect.localPosition = new Vector3(0.5f, 2f, 0.7f);

        //Cache new position
        Vector3 newPos = posEffect.position;

        //Every time this spell is called, removes 5 daggers by default
        Character.GetInstance().delAmmo(5);

        // The fan is spawned at the ring's world position, cached before any further movement of
        // the player.
        Transform fanOfDaggers = PoolManager.Pools["Weapons"].Spawn(effectManagerScript.getWeapon("FanOfDaggers"), newPos, Quaternion.identity);
        ThrowDaggers spellScript = fanOfDaggers.GetComponent<ThrowDaggers>();
        if(spellScript != null)
        {
            spellScript.shootKnives(lastSpell);
        }

        this.effectManagerScript.playSpellEffect(11, newPos);
    }

    /* Casts a spell: DarkServant */
    public void processDarkServant(Spell _spell)
    {
        if(imAttackingAnim() || imAssessinating() || imGettingDamage() || imCasting())
            return;

        hideTalkButton();

        //Get out player is in vanish mode
        if(playerBuff == buff.vanish)
            unVanish();

        //Increment one and shows weapon to throw!
        this.lastOffhandWeaponAnim++;
        // Incremented before use, so the first throw uses index 0, the left hand.
        animation.CrossFade(offhandWeaponAnim[lastOffhandWeaponAnim].name);
        
        //Obey array length specifications
        if(lastOffhandWeaponAnim >= offhandWeaponAnim.Length-1)
        {
            lastOffhandWeaponAnim = -1;     //-1 because than line of code increments by 1
        }

        StartCoroutine(throwDarkServant(_spell));
    }

    private IEnumerator throwDarkServant(Spell _spell)
    {
        yield return new WaitForSeconds(0.25f);

        this.effectManagerScript.playSpellEffect(14, thisTransform.position);
        Vector3 newPos = Vector3.zero;
        // Index 0 throws from the left hand and others from the right; the right hand waits an
        // extra 0.1 s.
        if(lastOffhandWeaponAnim == 0)
        {
            newPos = knifeThrowLeft.position + thisTransform.TransformDirection(Vector3.forward * 1.5f);
        }else
        {
            newPos = knifeThrowRight.position + thisTransform.TransformDirection(Vector3.forward * 1.5f);
            yield return new WaitForSeconds(0.1f);  //Just to adjust animation properly
        }

        //Create new Worm Object
        Transform darkServant = PoolManager.Pools["Weapons"].Spawn(effectManagerScript.getWeapon("mDarknessWorm"), newPos, thisTransform.rotation);
        KnifeCollision darkServantScript = darkServant.GetComponent<KnifeCollision>();
        darkServantScript.setDamage(_spell.spellDamage);
        darkServantScript.setSpell(_spell);

        //Adjust it to face last target
        if(thereIsEnemyOnFocus() && lastTargetEnemyTrigger != null && lastTarget != null && !lastTargetEnemyTrigger.isEnemySpirit())
        {
            Vector3 forward = thisTransform.TransformDirection(Vector3.forward);
            Vector3 enemyPos = lastTarget.position - thisTransform.position;
            // Same rule as knives: a target behind the player is ignored and the servant keeps the
            // player's heading.
            if(Vector3.Dot(forward, enemyPos) < 0f)
            {
                darkServant.rotation = thisTransform.rotation;
            }else
            {
                Vector3 offsetPos = new Vector3(this.lastTarget.position.x,
                                                this.lastTarget.position.y + lastTargetEnemyTrigger.getProjectileOffset(),
                                                this.lastTarget.position.z);
                darkServant.LookAt(offsetPos);
            }
        }else
        {
            darkServant.rotation = thisTransform.rotation;
        }
    }

    /* Casts a spell: Whirl Disk */
    public void processWhirlDisk(Spell _spell)
    {
        if(imAttackingAnim() || imAssessinating() || imGettingDamage() || imCasting())
            return;

        hideTalkButton();

        //Get out player is in vanish mode
        if(playerBuff == buff.vanish)
            unVanish();

        animation.CrossFade(castingAnim[1].name);
        this.effectManagerScript.playSpellEffect(16, thisTransform.position);

        StartCoroutine(throwWhirlDisk(_spell));
    }

    private IEnumerator throwWhirlDisk(Spell _spell)
    {
        yield return new WaitForSeconds(1.7f);

        this.effectManagerScript.playSpellEffect(17, thisTransform.position);
        Vector3 newPos = thisTransform.TransformPoint(Vector3.forward * 1.5f);
        // The disk is spawned 1.5 units ahead and 1.5 above the player's feet.
        newPos = new Vector3(newPos.x, thisTransform.position.y+1.5f, newPos.z);

        //Create new Whirl Disk Object
        Transform whirlDisk = PoolManager.Pools["Weapons"].Spawn(effectManagerScript.getWeapon("whirlDiskBase"), newPos, thisTransform.rotation);
        KnifeCollision whirlDiskScript = whirlDisk.GetComponent<KnifeCollision>();
        whirlDiskScript.setDamage(_spell.spellDamage);
        whirlDiskScript.setSpell(_spell);

        
        //Adjust it to face last target
        if(thereIsEnemyOnFocus() && lastTargetEnemyTrigger != null && lastTarget != null && !lastTargetEnemyTrigger.isEnemySpirit())
        {
            Vector3 forward = thisTransform.TransformDirection(Vector3.forward);
            Vector3 enemyPos = lastTarget.position - thisTransform.position;
            if(Vector3.Dot(forward, enemyPos) < 0f)
            {
                whirlDisk.rotation = thisTransform.rotation;
            }else
            {
                Vector3 offsetPos = new Vector3(this.lastTarget.position.x,
                                                this.lastTarget.position.y + lastTargetEnemyTrigger.getProjectileOffset(),
                                                this.lastTarget.position.z);
                whirlDisk.LookAt(offsetPos);
            }
        }else
        {
            whirlDisk.rotation = thisTransform.rotation;
        }
    }

    /*
        Function:
            - Throw offhand weapon (thrown and dagger)
     */
	private void processThrowKnife()
	{
        //Wait until stop throwing daggers
        if(imAttackingAnim() || imAssessinating() || imGettingDamage() || imCasting() || imThrowingKnifes())
            return;

        //Cant use throwing knives without ammo left
        if(Character.GetInstance().offhandWeapon.quantity <= 0)
        {
            Weapon item = Character.GetInstance().getNextOffhandWeapon();

            //You don't have any throwing weapons to use!
            if(item == null)
            {
                this.effectManagerScript.playInterfaceSFX(0);

                //Player clicked weapon button, but he hasn't any weapon
                showPanelTextNoBorder(93, null);

                return;
            }

            //Delete current one
            Character.GetInstance().deleteItem(Character.GetInstance().offhandWeapon);
            //This ones is left there, before changing it!
            ItemManager tempMove = item;
            
            //Check if weapon is in weapons List too! (aka Shurikens, Thrown Knifes, etc) -> If delete both, if not, delete just left array
            int slotInInventory = Character.GetInstance().getInventorySlotExistingWeapon(tempMove.itemName);
            if(slotInInventory != -1)
            {
                Character.GetInstance().inventoryList[slotInInventory] = null;
            }
            
            //If weapon is left|right hand weapon (catalogue|Weapons), then search in weapon list too!
            int slotInList = Character.GetInstance().getWeaponArraySlotExistingWeapon(tempMove.itemName);
            if(slotInList != -1)
            {
                Character.GetInstance().weaponsList[slotInList] = null;
            }

            Character.GetInstance().offhandWeapon = item;

            //Update texture and value for offhand Weapon
            this.setSlotTexture(ammoIcon, item.iconId);
            Character.GetInstance().updateAmmoTextValue();
        }

        hideTalkButton();

        //Substract last through weapon from inventory
        Character.GetInstance().delAmmo(1);

        //Get out if player is in vanish mode
        if(playerBuff == buff.vanish)
            unVanish();

        //Increment one and shows weapon to throw!
        this.lastOffhandWeaponAnim++;

        //Run throwing daggers is different from standing throw
        if(imRunning())
        {
            if(!mixingRight)
            {
                animation[offhandWeaponAnim[1].name].AddMixingTransform(mixingTransform);
                mixingRight = true;
            }
            lastOffhandWeaponAnim = 1;
        }else
        {
            if(mixingRight)
            {
                animation[offhandWeaponAnim[1].name].RemoveMixingTransform(mixingTransform);
                mixingRight = false;
            }
            playerState = state.attack;
        }
        animation.CrossFade(offhandWeaponAnim[lastOffhandWeaponAnim].name);

        //Obey array length specifications
        if(lastOffhandWeaponAnim >= offhandWeaponAnim.Length-1)
        {
            lastOffhandWeaponAnim = -1;     //-1 because than line of code increments by 1
        }

        StartCoroutine("playSFXVoiceAttack");
        StartCoroutine("throwKnife");
	}

    public bool imRunning()
    {
        if(playerState == state.run)
        {
            // Running needs the run state, an active movement touch or controller input, the run
            // clip playing and nonzero velocity; all must hold.
            if(movementFingerId != -1 || (GameManager.GetInstance().IsMogaAvailable() && mogaMovement))
            {
                if(animation.IsPlaying("run"))
                {
                    if(character.velocity.sqrMagnitude > 0)
                        return true;
                }
            }
        }
        return false;
    }

    /*
        Function:
            - Throw offhand weapon thread
        Notes:
            - Can't throw knifes while attacking animations or if player is dying
     */
    private IEnumerator throwKnife()
    {
        StartCoroutine("playSFXDelay2");

        yield return new WaitForSeconds(0.25f);

        Vector3 newPos = Vector3.zero;

        // Index 0 is the left hand; any other index is the right hand after an extra 0.1 s.
        if(lastOffhandWeaponAnim == 0)
        {
            newPos = knifeThrowLeft.position;
        }else
        {
            yield return new WaitForSeconds(0.1f);  //Just to adjust animation properly
            newPos = knifeThrowRight.position;
        }

            //If player is running and throws weapon, it has different origin position
            if(playerState == state.run)
            {
                newPos = knifeThrowRight.TransformPoint(Vector3.forward * 1.25f);
            }

        //Name used to get the weapon prefab
        string weaponName = Character.GetInstance().offhandWeapon.itemName.ToString();

        //Create new Weapon instance and launch it!
        Transform knife = PoolManager.Pools["Weapons"].Spawn(effectManagerScript.getWeapon(weaponName), newPos, thisTransform.rotation);

        //Get collision script so you can setup the information
        KnifeCollision knifeScript = knife.GetComponent<KnifeCollision>();
        knifeScript.setDamage(Character.GetInstance().getTotalOffhandWeaponDamage());
        
        //Adjust it to face last enemy focus!
        if(thereIsEnemyOnFocus() && lastTargetEnemyTrigger != null && lastTarget != null && !lastTargetEnemyTrigger.isEnemySpirit())
        {
            Vector3 forward = thisTransform.TransformDirection(Vector3.forward);
            Vector3 enemyPos = lastTarget.position - thisTransform.position;
            
            //Don't use target-related trajectory but self-forward sending
            if(Vector3.Dot(forward, enemyPos) < 0f)
            {
                // ThrowKnife is turned to look one unit ahead instead of copying the player
                // rotation, presumably for its model axis; the force is always along the player's
                // forward.
                if(Character.GetInstance().offhandWeapon.itemName == ItemManager.ItemName.ThrowKnife)
                {
                    knife.LookAt(thisTransform.TransformPoint(Vector3.forward));
                }else
                {
                    knife.rotation = thisTransform.rotation;
                }

                knife.rigidbody.AddForce(thisTransform.forward * 900f);
            }else
            {
                //Use target-related trajectory AND MODIFY Y VALUE TO MAKE SOME OFFSET (WRAITHS ARE BIG)
                Vector3 offsetPos = new Vector3(this.lastTarget.position.x,
                                                this.lastTarget.position.y + lastTargetEnemyTrigger.getProjectileOffset(),
                                                this.lastTarget.position.z);

                knife.LookAt(offsetPos);
                knife.rigidbody.AddForce(knife.forward * 900f);
            }
        }else
        {
            //Setup trajectory properly to throw knives
            if(Character.GetInstance().offhandWeapon.itemName == ItemManager.ItemName.ThrowKnife)
            {
                knife.LookAt(thisTransform.TransformPoint(Vector3.forward));
            }else
            {
                knife.rotation = thisTransform.rotation;
            }

            knife.rigidbody.AddForce(thisTransform.forward * 900f);
        }
	}

    //Both getting hit animations
    public bool imGettingDamage()
    {
        if(animation.IsPlaying("gethit1") || animation.IsPlaying("gethit2"))
            return true;
        else
            return false;
    }
      
    /** @brief Player doesn't get hit again by the same origin and weapon until canReceiveDamageAfter passes */
    private bool canIReceiveDamage(Transform _origin, ItemManager.ItemName _nameOfWeapon)
    {
        // Only one origin is remembered. A hit from a new origin is always accepted and replaces
        // it, so two enemies hitting in turn are never throttled against each other.
        float currentTime = Time.time;
        if(lastTransformHitMe != _origin)
        {
            lastTransformHitMe = _origin;
            lastTimeReceivedDamage = currentTime;
            lastNameOfWeaponDamage = _nameOfWeapon;

            return true;
        }else
        {
            float diff = currentTime - lastTimeReceivedDamage;
            
            //If name of weapon has changed then don't wait!
            if(_nameOfWeapon != lastNameOfWeaponDamage)
            {
                lastNameOfWeaponDamage = _nameOfWeapon;
                lastTimeReceivedDamage = currentTime;

                return true;
            }

            if(diff >= canReceiveDamageAfter)
            {
                lastNameOfWeaponDamage = _nameOfWeapon;
                lastTimeReceivedDamage = currentTime;

                return true;
            }
        }
        return false;
    }

    /*
        Function:
			- Player is getting hit
		Notes:
            - This function is called when player gets hit by either enemies or enemies' projectiles (e.g: Magic Orb)
            - If its origin is enemy projectilem then _enemyScript param must be of Type Enemy AI
     */
    public void getHit(float damage, Vector3 hitPoint, EnemyAI _enemyScript, Transform origin, ItemManager.ItemName nameOfWeapon, bool showEffect)
    {
        // Hits are ignored entirely while saving, including blocking effects and status rolls.
        if(GameManager.savingGame)
            return;

        if(touchedTrap)
            cancelDeactivateTrap();

        if(imTalking)
        {
            stopTalkingBehaviour();
            stopTalking();
        }

        hideTalkButton();

        //Focus on enemy if player hasn't any targets
        if(enemyFace.IsHidden() && _enemyScript != null && _enemyScript.state != EnemyAI.EnemyState.dead)
        {
            _enemyScript.imFocus(true);
        }

        //Get out player is in Vanish Mode if spell is not advanced!
        if(playerBuff == buff.vanish)
        {
            Spell vanishSpell = Character.GetInstance().getSpellByName(ItemManager.ItemName.Vanish);
            if(vanishSpell == null || !vanishSpell.improvedSpell)
                unVanish();
        }

        /*
            if they hit you in frontal while you're blocking, don't take damage
            Note: traps can't be blocked
         */
        if(imBlockingAnim() && (nameOfWeapon != ItemManager.ItemName.Trap))
        {
            Vector3 forward = thisTransform.TransformDirection(Vector3.forward);
            Vector3 subtract = hitPoint - thisTransform.position;
            if(Vector3.Dot(forward, subtract) > 0)
            {
                effectManagerScript.playRndBlocking(hitPoint);

                //Spawn random blood from pool.
                PoolManager.Pools["Effects"].Spawn(effectManagerScript.getRandomHitEffect(), hitPoint, thisTransform.rotation);
                
                return;
            }
        }

        //If player gets hit, stop attacking someone and cancel weapon trail!
        if(imAttackingAnim() || imGettingDamage())
        {
            StopCoroutine("activateWeaponTrail");
            Character.GetInstance().activateWeaponTrail(false);
        }

        //Player doesn't get hit if time to respawn hasnt passed
        if(!imAssessinating() && canIReceiveDamage(origin, nameOfWeapon))
        {
            //Check near enemies when not in combat
            if(!combatMode && (nameOfWeapon != ItemManager.ItemName.Trap))
                StartCoroutine(checkNearEnemies(0f));

            //Resistance only reduces damage while not cursed
            if(Character.GetInstance().cursed == false)
            {
                // Resistance is subtracted flatly, and any hit that passes the checks still costs
                // at least 0.5 health; e.g. damage 3 against resistance 5 becomes 0.5, not 0.
                damage -= Character.GetInstance().resistance;
                if(damage <= 0f)
                {
                    damage = 0.5f;
                }
            }

            //Get me hit
            Character.GetInstance().health -= damage;

            // On death the hit animation, health bar update and status rolls are skipped; onDie
            // sets the bar to zero itself.
            if(Character.GetInstance().health <= 0f)
            {    
                onDie(_enemyScript);
            }else
            {
                //Play animation hit1 or 2 randomly
                if(!Character.GetInstance().ice)
                {
                    // Unity's integer Random.Range excludes the upper bound, so this yields 1 or
                    // 2, matching the two clips "gethit1" and "gethit2".
                    int hitAnimIndex = UnityEngine.Random.Range(1, 3);
                    animation.CrossFade("gethit" + hitAnimIndex);
                }
                
                //Play SFX when get hit!
                this.effectManagerScript.playVoiceSFXGetHit();

                //Update Progress bar
                this.healthBar.Value = (Character.GetInstance().health/Character.GetInstance().maxHealth);

                if(_enemyScript != null)
                {
                    //Chance to poison player
                    if(_enemyScript.chanceToPoison > 0)
                    {
                        // Range(0, 100) gives 0..99 and the test is inclusive, so a chance of 10
                        // succeeds on 11 of 100 values, and a chance of 99 or more always
                        // succeeds.
                        int _value = UnityEngine.Random.Range(0, 100);
                        if(_value <= _enemyScript.chanceToPoison)
                            startPoison(false);
                    }

                    //Chance to curse player
                    if(_enemyScript.chanceToCurse > 0)
                    {
                        int _value = UnityEngine.Random.Range(0, 100);
                        if(_value <= _enemyScript.chanceToCurse)
                            startCurse(false);
                    }
                    
                    if(_enemyScript.chanceToIce > 0)
                    {
                        int _value = UnityEngine.Random.Range(0, 100);
                        if(_value <= _enemyScript.chanceToIce)
                            startIce(false);
                    }
                }
            }
            
            if(showEffect)
            {
                //Spawn blood from pool(GameManager keep clean and no allocs)
                PoolManager.Pools["Effects"].Spawn(effectManagerScript.getRandomHitEffect(), hitPoint, thisTransform.rotation);
            }

            lastHitPoint = hitPoint;
            // Hit animation and delayed red blood are both skipped while frozen; the blood burst
            // from showEffect still spawns.
            if(!Character.GetInstance().ice)
            {
                StartCoroutine("showBlood");
            }
        }
    }

    private IEnumerator showBlood()
    {
        yield return new WaitForSeconds(0.25f);
        
        PoolManager.Pools["Effects"].Spawn(effectManagerScript.getRedBlood(), lastHitPoint, thisTransform.rotation);
    }

    /*
        Function:
            - OnDie!
    */
    private void onDie(EnemyAI _enemyScript)
    {
        // Guards against dying twice, since several hits can arrive in one frame, and against
        // dying during loading.
        if(playerState == state.death || playerState == state.loading)
            return;

        //Stop Powers and Spells
        if(playerBuff == buff.vanish)
            unVanish();

        if(imTalking)
        {
            stopTalkingBehaviour();
            stopTalking();
        }

        playerState = state.death;

        //Stop listening music enabler boxes before player dies if MusicManager is Alive!
        if(musicManagerScript != null)
            musicManagerScript.enableAllTriggerArea(false);

        //Set progress bar
        this.healthBar.Value = 0f;

        this.effectManagerScript.playVoiceSFXDeath();

        //Deactivate poison, curse and ice!
        if(Character.GetInstance().poisoned)
            deactivatePoison();

        if(Character.GetInstance().cursed)
            deactivateCurse();

        if(Character.GetInstance().ice)
            deactivateIce();
        
        // Iterates backwards so it stays valid if stopSpawning removes the spawner from this list.
        for(int i = Character.GetInstance().enemySpawners.Count-1; i >= 0; i--)
        {
            Character.GetInstance().enemySpawners[i].stopSpawning();
        }

        deactivateSpeedNow();

        /** Use 3 different deaths */
        int deathAnimIndex = UnityEngine.Random.Range(1, 4);
        animation.CrossFade("death" + deathAnimIndex);
        // Disabling this component stops its Update, but coroutines on an enabled-false
        // MonoBehaviour keep running, hence StopAllCoroutines below.
        this.enabled = false;

        //Hide joystick, user can't move player anymore
        hideJoystick();

        //Hide talk button if player is showing it
        hideTalkButton();

        //Alpha Controller Buttons
		attackButton.SetColor(this.alphaColor);
        blockButton.SetColor(this.alphaColor);
        knifeButton.SetColor(this.alphaColor);
        targetButton.SetColor(this.alphaColor);

        //Stop music and play gameover music
        if(musicManagerScript != null)
        {
            musicManagerScript.stopMusic();
            musicManagerScript.playGameoverMusic();
        }

        //Hide Enemy progress bar
        hideEnemyProgressBar();

        //Restore last target
        this.lastTarget = null;

        // StopAllCoroutines comes next and would also cancel playSFXWhenDeath, so that coroutine
        // is started only after it at the end.
        this.enemiesKilledInInterval = 0;

        //Stop any coroutine in script - Remember Arrows will explode inside you !
        StopAllCoroutines();

        //By safe cancel weapon trail if it is visible
        Character.GetInstance().activateWeaponTrail(false);

        //By safe dismiss panel No Border Error message
        dissmisPanelErrorTextNoBorderNow();

        //By safe dismiss panel: Show Alpha Item Panel
        disableShowQuestsItemsCollectedNow();

        //Dismiss double kill panel
        dismissDoubleKillPanelNow();

        //By safe deactivate deadly trap
        cancelDeactivateTrap();

        //Set gameover panel text and bring it
        textGameOver.Text = string.Empty;
        // Poison death takes priority over the enemy type; a null enemy and any enemy other than
        // GoldenKnight share text 66.
        if(poisoningDeath)
        {
            //Translations: You died, a deadly poison killed you!
            textGameOver.Text = Translations.GetInstance().getText(134);
        }else
        {
            //EnemyAI parameter is null if origin of damage is poison!
            if(_enemyScript == null)
            {
                //Translations: Your blood tainted the tomb of the Forlorn Dead, forever...
                textGameOver.Text = Translations.GetInstance().getText(66);
            }else
            {
                if(_enemyScript.enemyType == EnemyAI.EnemyType.GoldenKnight)
                {
                    //Translations: Our story still continues, but fear not friend, we will honor you if you let us know your hideout...
                    textGameOver.Text = Translations.GetInstance().getText(137);
                }else
                {
                    //Translations: Your blood tainted the tomb of the Forlorn Dead, forever...
                    textGameOver.Text = Translations.GetInstance().getText(66);
                }
            }
        }

        showTranslucidScreen();
        panelGameOverManager.BringIn("Panel Game Over");

        //Play extra SFX Voice when player dies after short period of time
        StartCoroutine(playSFXWhenDeath(1.05f));    //-> 1sec panel fade in, wait until is toally showed
        blobShadowProjector.enabled = false;
    }

    public IEnumerator playSFXWhenDeath(float _sec)
    {
        yield return new WaitForSeconds(_sec);
        //Play voice wheezy death when gameover panel is gloss
        if(playerState == state.death)
            this.effectManagerScript.playVoiceSFXWhenDeath();
    }

	public void showTranslucidScreen()
	{
        this.panelBlackScreenManager.BringIn("Panel Black Screen");
	}

	public void closeTranslucidScreen()
	{
        // The black screen stays up while the user manual is open; with help panel 3 showing, a
        // panel is restored instead.
        if(!pauseMenuScript.userManualOpened)
        {
            this.panelBlackScreenManager.Dismiss();
        }
        if(pauseMenuScript.userManualOpened && pauseMenuScript.currentHelpPanelContent == 3)
        {
            pauseMenuScript.restoreAPanel();
        }
	}
}
