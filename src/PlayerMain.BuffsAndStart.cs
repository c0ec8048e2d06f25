/*
 * Handles player progression, timed status effects and scene start-up for the player object.
 * addExperience turns gained experience into levels, stat points and level-up feedback.
 * processSpeed and the startIce/startCurse/startPoison methods each set a Character flag, add to
 * the playerDebuff list, spawn a pooled effect and start a coroutine by its string name; the
 * matching deactivate method stops that coroutine by the same name, removes the effect and
 * recomputes speed from whatever other effects remain. Awake caches scene references, and Start
 * calls setBasicObjects and then builds a fresh loadout or loads saved state.
 * updatePlayerIconDebuff depends on the slot positions captured by setDebuffIconsPosition.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class PlayerMain : MonoBehaviour
{	
    /// <summary>
    /// Adds experience and resolves any level-ups it causes, writing level, skill points, health
    /// and stats to the Character singleton. Example, with made-up costs: experience 80, next-level
    /// cost 100, gain 150 gives 230, so 130 is left after the first level. If the cost looked up
    /// next is 120, the 130 pays for a second level and 10 remains. If the cost after that is 140,
    /// the loop stops, so 2 levels are gained and 10 becomes the new experience.
    /// </summary>
    public void addExperience(float _experience)
    {
        // Once the player is at the cap, further experience is dropped without being stored.
        if (Character.GetInstance().level >= Character.MAX_PLAYER_LEVEL)
        {
            return;
        }

        float newExperience = Character.GetInstance().experience + _experience;

        if (newExperience >= Character.GetInstance().getExperienceNextLevel())
        {
            int remainExperience = 0;
            int level = Character.GetInstance().level;
            int levelsGained = 0;

            // Both values are cast to int before subtracting, so any fractional experience is lost
            // when a level-up happens.
            remainExperience = ((int)newExperience) - ((int)Character.GetInstance().getExperienceNextLevel());

            // Each pass adds one level and spends the next one's cost while enough is left. The cap
            // check keeps the loop from running past MAX_PLAYER_LEVEL.
            for (;;)
            {
                level++;
                levelsGained++;

                int experienceForNextLevel = Character.GetInstance().getExperienceForLevel(level + 1);

                // The comparison is strict, so a remainder exactly equal to the next cost does not
                // buy that level and is carried over as experience instead.
                if (remainExperience > experienceForNextLevel && level < Character.MAX_PLAYER_LEVEL)
                {
                    remainExperience -= experienceForNextLevel;
                }

                else
                {
                    break;
                }
            }

            if (remainExperience < 0)
            {
                remainExperience = 0;
            }

            // The sound and particle play once per call, no matter how many levels were gained;
            // the particle follows the player and is destroyed after 4 seconds.
            effectManagerScript.playInterfaceSFX(25);
            Transform levelUpParticle = Instantiate(effectManagerScript.getEffectUnique(2), thisTransform.position, Quaternion.identity) as Transform;
            levelUpParticle.parent = thisTransform;
            levelUpParticle.localPosition = Vector3.zero;
            Destroy(levelUpParticle.gameObject, 4.0f);

            // Limits the levels gained so the new level cannot pass the cap; for example, level 48
            // with a cap of 50 and 3 levels gained is cut to 2.
            int newFinalLevel = (Character.GetInstance().level + levelsGained);

            if (newFinalLevel > Character.MAX_PLAYER_LEVEL)
            {
                levelsGained = (Character.MAX_PLAYER_LEVEL - Character.GetInstance().level);
            }

            Character.GetInstance().level += levelsGained;
            // Each level gained grants one skill point, and the level-up icon is shown until those
            // points are handled elsewhere.
            Character.GetInstance().skillPoints += levelsGained;
            playerLevelUpIcon.Hide(false);
            levelUpSpriteText.Text = Character.GetInstance().level.ToString();
            showPanelTextNoBorder(53, levelUpSpriteText.Text);
            // The voice line plays 2.5 seconds after the interface sound so the two do not
            // overlap.
            StartCoroutine(delayPlaySFXLevelUp(2.5f));

            // The leftover amount replaces the summed experience; it is only stored in the else
            // branch below, which runs when the cap has not been reached.
            newExperience = remainExperience;
            // Each level adds 5 to both maxHealth and current health, so the amount of health
            // already missing stays the same.
            Character.GetInstance().maxHealth += 5 * levelsGained;
            Character.GetInstance().health += 5 * levelsGained;
            Character.GetInstance().addStrength(levelsGained);

            // Dexterity and resistance go up by 1 for every even level reached. A single level
            // qualifies only when the new level is even; for several levels, each reached level is
            // checked in turn.
            if (levelsGained > 1 || Character.GetInstance().level % 2 == 0)
            {
                if (levelsGained >= 2)
                {
                    for (int i = 0; i < levelsGained; i++)
                    {
                        // Rebuilds each level passed through; for example, ending at level 6 after
                        // gaining 3 gives 4, 5 and 6, so two of them are even and each stat gains
                        // 2.
                        int levelReached = (Character.GetInstance().level - levelsGained) + (i + 1);

                        if (levelReached % 2 == 0)
                        {
                            Character.GetInstance().addDexterity(1);
                            Character.GetInstance().addResistance(1);
                        }
                    }
                }

                else
                {
                    Character.GetInstance().addDexterity(1);
                    Character.GetInstance().addResistance(1);
                }
            }
        }

        // At the cap, the bar is pinned full and experience keeps its old value. Otherwise the bar
        // shows the fraction of the new level's cost, because getExperienceNextLevel is read after
        // the level has changed.
        if (Character.GetInstance().level >= Character.MAX_PLAYER_LEVEL)
        {
            Character.GetInstance().level = Character.MAX_PLAYER_LEVEL;
            experienceBar.Value = 1.0f;
        }

        else
        {
            Character.GetInstance().experience = newExperience;
            experienceBar.Value = Character.GetInstance().experience / Character.GetInstance().getExperienceNextLevel();
        }
    }

    /// <summary>
    /// Waits the given seconds before the level-up voice plays; zero or a negative value plays it
    /// at once.
    /// </summary>
    private IEnumerator delayPlaySFXLevelUp(float _sec)
    {
        if (_sec > 0)
        {
            yield return new WaitForSeconds(_sec);
        }

        effectManagerScript.playVoiceSFXLevelUp();
    }

    /// <summary>
    /// Starts the timed speed boost. While the boost is active, repeated calls are ignored, so the
    /// duration is not refreshed. Vanish ends first. Speed becomes 9, or 6 while poisoned or
    /// cursed, which is 3 above the matching base speed used by deactivateSpeedNow.
    /// </summary>
    public void processSpeed(Spell _spell)
    {
        if (iveSpeed)
        {
            return;
        }

        if (playerBuff == buff.vanish)
        {
            unVanish();
        }

        effectManagerScript.playInterfaceSFX(13);
        PoolManager.Pools["Effects"].Spawn(effectManagerScript.getEffect("VanishSmoke"), thisTransform.position, thisTransform.rotation);
        // The duration is kept in a field because the coroutine is started by name with no
        // argument; it reads this value when it starts.
        deactivateSpeedAfter = _spell.duration;
        speedTrail.renderer.enabled = true;

        if (Character.GetInstance().poisoned || Character.GetInstance().cursed)
        {
            speed = 6.0f;
        }

        else
        {
            speed = 9.0f;
        }

        iveSpeed = true;
        // The coroutine is started by its string name so that StopCoroutine with the same name in
        // deactivateSpeedNow can cancel it.
        StartCoroutine("deactivateSpeed");
    }

    private IEnumerator deactivateSpeed()
    {
        yield return new WaitForSeconds(deactivateSpeedAfter);
        deactivateSpeedNow();
    }

    /// <summary>
    /// Ends the boost at once or when the timer fires. It stops any pending timer so an early end
    /// is not followed by a second one, then restores the base speed: 3 while poisoned or cursed,
    /// otherwise 6.
    /// </summary>
    public void deactivateSpeedNow()
    {
        StopCoroutine("deactivateSpeed");
        speedTrail.renderer.enabled = false;

        if (Character.GetInstance().poisoned || Character.GetInstance().cursed)
        {
            speed = 3.0f;
        }

        else
        {
            speed = 6.0f;
        }

        iveSpeed = false;
    }

    /// <summary>
    /// Each of these six panel helpers does something only when its manager reference is set. The
    /// Now variants close the panel with DismissImmediate rather than Dismiss.
    /// </summary>
    public void showAssassinatePanel()
    {
        if (panelAssassinate != null)
        {
            panelAssassinate.BringIn("Assassinate Panel");
        }
    }

    public void hideAssassinatePanel()
    {
        if (panelAssassinate != null)
        {
            panelAssassinate.Dismiss();
        }
    }

    public void hideAssassinatePanelNow()
    {
        if (panelAssassinate != null)
        {
            panelAssassinate.DismissImmediate();
        }
    }

    public void showDangerPlace()
    {
        if (panelDangerPlace != null)
        {
            panelDangerPlace.BringIn("Danger Circle Panel");
        }
    }

    public void hideDangerPlace()
    {
        if (panelDangerPlace != null)
        {
            panelDangerPlace.Dismiss();
        }
    }

    public void hideDangerPlaceNow()
    {
        if (panelDangerPlace != null)
        {
            panelDangerPlace.DismissImmediate();
        }
    }

    /// <summary>
    /// Freezes the player for 10 seconds unless the player is already frozen or dead. A non-silent
    /// call can be resisted by a protect weapon and shows the effect and the message; a silent call
    /// skips the roll, the effect sound and the message but applies the same state.
    /// </summary>
    public void startIce(bool _startSilent)
    {
        if (Character.GetInstance().ice || playerState == state.death)
        {
            return;
        }

        if (Character.GetInstance().mainWeapon.weaponDebuff == EnemyAI.DeBuff.protect && !_startSilent)
        {
            // Range(0, 100) with ints returns 0 to 99, and the check uses <=, so a
            // debuffProbability of 30 resists on 31 of the 100 rolls.
            int rand = UnityEngine.Random.Range(0, 100);

            if (rand <= Character.GetInstance().mainWeapon.debuffProbability)
            {
                return;
            }
        }

        if (!_startSilent)
        {
            effectManagerScript.playSpellEffect(6, thisTransform.position);
        }

        // Vanish ends first, as it does for the speed boost.
        if (playerBuff == buff.vanish)
        {
            unVanish();
        }

        Character.GetInstance().ice = true;
        Character.GetInstance().playerDebuff.Add(EnemyAI.DeBuff.ice);
        updatePlayerIconDebuff();
        // Stops animation and the weapon trail, parents the ice block to the player and hides the
        // joystick, so the player cannot act while frozen.
        animation.Stop();
        StopCoroutine("activateWeaponTrail");
        Character.GetInstance().activateWeaponTrail(false);
        iceEffect = PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("iceBlockBase"), thisTransform.position, thisTransform.rotation);
        iceEffect.parent = thisTransform;
        hideJoystick();

        if (!_startSilent)
        {
            showPanelTextNoBorder(131, null);
        }

        // The coroutine is named and takes its delay as an argument, so deactivateIce can cancel
        // it by name if the ice ends early.
        StartCoroutine("deactivateIceAfter", 10.0f);
    }

    /// <summary>
    /// Curses the player for 30 seconds. A non-silent curse can be avoided by two separate rolls,
    /// one for a protect weapon and one for curseResistance, using the same 0 to 99 and &lt;= rule
    /// as ice.
    /// </summary>
    public void startCurse(bool _startSilent)
    {
        if (Character.GetInstance().cursed || playerState == state.death)
        {
            return;
        }

        if (Character.GetInstance().mainWeapon.weaponDebuff == EnemyAI.DeBuff.protect && !_startSilent)
        {
            int rand = UnityEngine.Random.Range(0, 100);

            if (rand <= Character.GetInstance().mainWeapon.debuffProbability)
            {
                return;
            }
        }

        if (Character.GetInstance().curseResistance > 0 && !_startSilent)
        {
            int rand = UnityEngine.Random.Range(0, 100);

            if (rand <= Character.GetInstance().curseResistance)
            {
                return;
            }
        }

        if (!_startSilent)
        {
            effectManagerScript.playInterfaceSFX(20);
        }

        Character.GetInstance().cursed = true;
        Character.GetInstance().playerDebuff.Add(EnemyAI.DeBuff.curse);
        updatePlayerIconDebuff();
        // Speed is set to 3 whatever else is active, so the curse overrides a running speed boost
        // while it lasts.
        speed = 3.0f;
        cursedEffect = PoolManager.Pools["Effects"].Spawn(effectManagerScript.getEffect("NightmareVomit"), thisTransform.position, thisTransform.rotation);
        cursedEffect.parent = thisTransform;

        // In combat mode, the effect sits 0.35 further back on the local z axis than out of
        // combat.
        if (combatMode)
        {
            cursedEffect.localPosition = new Vector3(0, 1, -0.35f);
        }

        else
        {
            cursedEffect.localPosition = new Vector3(0, 1, 0);
        }

        if (!_startSilent)
        {
            showPanelTextNoBorder(86, null);
        }

        StartCoroutine("deactivateCurseAfter", 30.0f);
    }

    /// <summary>
    /// Timer for the ice; once the delay passes, it ends the ice through the same path as an early
    /// end.
    /// </summary>
    private IEnumerator deactivateIceAfter(float _sec)
    {
        if (_sec > 0)
        {
            yield return new WaitForSeconds(_sec);
        }

        deactivateIce();
    }

    /// <summary>
    /// Ends the freeze. It cancels the pending timer first so the timer cannot fire again later. If
    /// the ice block is still spawned, its IceEffect script handles the disappearance; when that
    /// script is missing, the block is despawned directly.
    /// </summary>
    public void deactivateIce()
    {
        StopCoroutine("deactivateIceAfter");

        if (PoolManager.Pools["Effects"].IsSpawned(iceEffect))
        {
            IceEffect iceScript = iceEffect.GetComponent<IceEffect>();

            if (iceScript != null)
            {
                iceScript.processDisappear();
            }

            else
            {
                PoolManager.Pools["Effects"].Despawn(iceEffect);
            }
        }

        // Clears the flag and removes the ice entry from the list, then lays the debuff icons out
        // again so the remaining ones close the gap.
        Character.GetInstance().ice = false;
        Character.GetInstance().playerDebuff.Remove(EnemyAI.DeBuff.ice);
        updatePlayerIconDebuff();

        // Closes the message panel only when it is still showing the freeze text (131), so an
        // unrelated message shown later stays on screen.
        if (panelErrorTextNoBorder.CurrentPanel != null && spriteErrorTextNoBorder.Text == Translations.GetInstance().getText(131))
        {
            dissmisPanelErrorTextNoBorderNow();
        }

        // A dead player keeps the death state; otherwise the player returns to idle or combat.
        if (playerState == state.death)
        {
            return;
        }

        changeToIdleOrCombatState();
    }

    /// <summary>
    /// Timer for the curse; once the delay passes, it ends the curse through deactivateCurse.
    /// </summary>
    private IEnumerator deactivateCurseAfter(float _sec)
    {
        if (_sec > 0)
        {
            yield return new WaitForSeconds(_sec);
        }

        deactivateCurse();
    }

    /// <summary>
    /// Ends the curse. It cancels the timer, despawns the effect if it is still spawned, and moves
    /// the instance back under the pool manager's transform, because startCurse parented it to the
    /// player. The reference is then dropped.
    /// </summary>
    public void deactivateCurse()
    {
        StopCoroutine("deactivateCurseAfter");

        if (PoolManager.Pools["Effects"].IsSpawned(cursedEffect))
        {
            PoolManager.Pools["Effects"].Despawn(cursedEffect);
        }

        if (cursedEffect != null)
        {
            cursedEffect.parent = getPoolManagerTransform();
            cursedEffect.localPosition = Vector3.zero;
            cursedEffect = null;
        }

        Character.GetInstance().cursed = false;
        Character.GetInstance().playerDebuff.Remove(EnemyAI.DeBuff.curse);
        updatePlayerIconDebuff();

        // Picks the speed from what remains, in this order: poison gives 3, then an active speed
        // boost gives 9, otherwise 6.
        if (Character.GetInstance().poisoned)
        {
            speed = 3.0f;
        }

        else if (iveSpeed)
        {
            speed = 9.0f;
        }

        else
        {
            speed = 6.0f;
        }

        // Closes the message panel only when it still shows the curse text (86).
        if (panelErrorTextNoBorder.CurrentPanel != null && spriteErrorTextNoBorder.Text == Translations.GetInstance().getText(86))
        {
            dissmisPanelErrorTextNoBorderNow();
        }
    }

    /// <summary>
    /// Poisons the player for 20 seconds. The player loses 2 health per second, with the first tick
    /// at once because InvokeRepeating starts at delay 0. A non-silent call can be resisted by a
    /// protect weapon with the same roll as ice.
    /// </summary>
    public void startPoison(bool _startSilent)
    {
        if (Character.GetInstance().poisoned || playerState == state.death)
        {
            return;
        }

        if (Character.GetInstance().mainWeapon.weaponDebuff == EnemyAI.DeBuff.protect && !_startSilent)
        {
            int rand = UnityEngine.Random.Range(0, 100);

            if (rand <= Character.GetInstance().mainWeapon.debuffProbability)
            {
                return;
            }
        }

        if (!_startSilent)
        {
            effectManagerScript.playInterfaceSFX(20);
        }

        Character.GetInstance().poisoned = true;
        Character.GetInstance().playerDebuff.Add(EnemyAI.DeBuff.poison);
        updatePlayerIconDebuff();
        // Sets speed to 3 outright, as the curse does, overriding any speed boost.
        speed = 3.0f;

        if (!_startSilent)
        {
            showPanelTextNoBorder(85, null);
        }

        InvokeRepeating("poisonedEffect", 0.0f, 1.0f);
        StartCoroutine("deactivatePoisonAfter", 20.0f);
        poisonEffect = PoolManager.Pools["Effects"].Spawn(effectManagerScript.getEffect("poisonFumeBase"), thisTransform.position, thisTransform.rotation);
        poisonEffect.parent = thisTransform;
    }

    /// <summary>
    /// Called once per second by InvokeRepeating. It stops the poison if the player has already
    /// died, so ticks do not continue on a dead player.
    /// </summary>
    private void poisonedEffect()
    {
        if (playerState == state.death)
        {
            deactivatePoison();
            return;
        }

        Character.GetInstance().health -= 2;

        // When a tick brings health to zero or below, the death is marked as a poisoning death
        // before onDie runs; the health bar is only updated while the player is still alive.
        if (Character.GetInstance().health <= 0)
        {
            poisoningDeath = true;
            onDie(null);
        }

        else
        {
            healthBar.Value = Character.GetInstance().health / Character.GetInstance().maxHealth;
        }
    }

    /// <summary>
    /// Timer for the poison; once the delay passes, it ends the poison through deactivatePoison.
    /// </summary>
    private IEnumerator deactivatePoisonAfter(float _sec)
    {
        if (_sec > 0)
        {
            yield return new WaitForSeconds(_sec);
        }

        deactivatePoison();
    }

    /// <summary>
    /// Ends the poison. It cancels both the timer and the repeating damage tick, returns the fume
    /// effect under the pool manager's transform, and drops the reference.
    /// </summary>
    public void deactivatePoison()
    {
        StopCoroutine("deactivatePoisonAfter");

        if (PoolManager.Pools["Effects"].IsSpawned(poisonEffect))
        {
            PoolManager.Pools["Effects"].Despawn(poisonEffect);
        }

        if (poisonEffect != null)
        {
            poisonEffect.parent = getPoolManagerTransform();
            poisonEffect.localPosition = Vector3.zero;
            poisonEffect = null;
        }

        Character.GetInstance().poisoned = false;
        Character.GetInstance().playerDebuff.Remove(EnemyAI.DeBuff.poison);
        CancelInvoke("poisonedEffect");
        updatePlayerIconDebuff();

        // Speed follows the same order as in deactivateCurse, with the curse in poison's place:
        // the curse gives 3, then the speed boost gives 9, otherwise 6.
        if (Character.GetInstance().cursed)
        {
            speed = 3.0f;
        }

        else if (iveSpeed)
        {
            speed = 9.0f;
        }

        else
        {
            speed = 6.0f;
        }

        // Closes the message panel only when it still shows the poison text (85).
        if (panelErrorTextNoBorder.CurrentPanel != null && spriteErrorTextNoBorder.Text == Translations.GetInstance().getText(85))
        {
            dissmisPanelErrorTextNoBorderNow();
        }
    }

	/// <summary>
	/// Caches references to scene objects and components by name. Each GameObject.Find result is
	/// used straight away, so a missing object throws NullReferenceException here; only Item
	/// Preview is checked for null. setBasicObjects and Start rely on these fields, so Awake has to
	/// run before them.
	/// </summary>
	void Awake()
	{
        readIconsAtlas();
        GameManager.initValues();
        thisTransform = GetComponent<Transform>();
        attachCameraScript = mainCamera.GetComponent<AttachCamera>();
        mobileBloom = attachCameraScript.GetComponent<MobileBloom>();
        grayEffect = attachCameraScript.GetComponent<GrayscaleEffect>();
        assassinationPoint = thisTransform.Find("Assassination Point");
        mobileBumpedDiffuse = Shader.Find("Mobile/Diffuse");
        transparentBumpedDiffuse = Shader.Find("Transparent/Diffuse");
        enemyFace = GameObject.Find("EnemyAvatar").GetComponent<UIButton>();
        enemyPoisonGuard = GameObject.Find("PoisonGuard").GetComponent<UIButton>();
        enemyCurseGuard = GameObject.Find("CurseGuard").GetComponent<UIButton>();
        enemyIceGuard = GameObject.Find("FreezeGuard").GetComponent<UIButton>();
        actionBarSprite = GameObject.Find("ActionBar").GetComponent<Transform>();
        // Reading renderer.material gives this renderer its own material instance, so changes to
        // enemyFaceMat do not affect other objects that share the asset.
        enemyFaceMat = enemyFace.renderer.material;
        enemyHealthProgressbar = GameObject.Find("EnemyHealthBar").GetComponent<UIProgressBar>();
        experienceBar = GameObject.Find("Experience").GetComponent<UIProgressBar>();
        enemyLevel = GameObject.Find("Enemy Level").GetComponent<SpriteText>();
        enemyLevelBackground = GameObject.Find("Enemy Level Background").GetComponent<UIButton>();
        enemySkull = GameObject.Find("Enemy Skull").GetComponent<UIButton>();
        pauseMenuScript = GameObject.Find("PauseMenu").GetComponent<PauseMenu>();
        ammoIcon = GameObject.Find("Ammo icon").GetComponent<UIButton>();
        playerLevelUpIcon = GameObject.Find("Player Level Up Icon").GetComponent<UIButton>();
        poisonedIcon = GameObject.Find("Poisoned").GetComponent<UIButton>();
        cursedIcon = GameObject.Find("Cursed").GetComponent<UIButton>();
        iceIcon = GameObject.Find("Freeze").GetComponent<UIButton>();
        targetCircle = thisTransform.Find("Target Circle").GetComponent<Transform>();
        targetCircleScript = targetCircle.GetComponent<BuildCircleMesh>();
        targetCircleRenderer = targetCircle.GetComponent<Renderer>();
        panelDangerPlace = GameObject.Find("Danger Circle Panel Manager").GetComponent<UIPanelManager>();
        panelAssassinate = GameObject.Find("Assassinate Panel Manager").GetComponent<UIPanelManager>();
        deactivateTrapProgressBar = GameObject.Find("Deactivate Trap Progress Bar").GetComponent<UIProgressBar>();
        deactivateTrapScreenPlacement = GameObject.Find("Deactivate Trap Progress Bar").GetComponent<EZScreenPlacement>();
        prayProgressBar = GameObject.Find("Pray Progress Bar").GetComponent<UIProgressBar>();
        eatProgressBar = GameObject.Find("Eat Progress Bar").GetComponent<UIProgressBar>();
        lookProgressBar = GameObject.Find("Look Progress Bar").GetComponent<UIProgressBar>();
        panelDoubleKillManager = GameObject.Find("Panel Double Kill Manager").GetComponent<UIPanelManager>();
        doubleKillSpriteText = GameObject.Find("Double Kill Text").GetComponent<SpriteText>();
        panelGameOverManager = GameObject.Find("Panel Game Over Manager").GetComponent<UIPanelManager>();
        panelBlackScreenManager = GameObject.Find("Panel Black Screen Manager").GetComponent<UIPanelManager>();
        panelErrorTextNoBorder = GameObject.Find("Panel Error No Border Manager").GetComponent<UIPanelManager>();
        spriteErrorTextNoBorder = GameObject.Find("Error Text No Border").GetComponent<SpriteText>();
        panelTalkButtonManager = GameObject.Find("Panel Talk Button Manager").GetComponent<UIPanelManager>();
        talkButton = GameObject.Find("Talk Button").GetComponent<UIButton>();
        talkIconButton = GameObject.Find("Icon Talk Button").GetComponent<UIButton>();
        // The talk icon button gets its own new material rather than a shared one.
        Material talkIconButtonMat = new Material(Shader.Find("Sprite/Vertex Colored, Fast"));
        talkIconButton.SetMaterial(talkIconButtonMat);
        panelTalkManager = GameObject.Find("Panel Talk Manager").GetComponent<UIPanelManager>();
        panelTalkManagerFrame = GameObject.Find("Panel Talk Manager Frame").GetComponent<UIPanelManager>();
        talkingName = GameObject.Find("Talking Name").GetComponent<SpriteText>();
        talkingContent = GameObject.Find("Talking Content").GetComponent<SpriteText>();
        talkingAvatar = GameObject.Find("Talking Avatar").GetComponent<UIButton>();
        acceptNewQuestTalkingButton = GameObject.Find("Accept Quest Talking Button").GetComponent<UIButton>();
        declineNewQuestTalkingButton = GameObject.Find("Decline Quest Talking Button").GetComponent<UIButton>();
        nextTalkingButton = GameObject.Find("Next Talking Button").GetComponent<UIButton>();
        tickTalkingAcceptQuest = GameObject.Find("Accept Talking Tick").GetComponent<UIButton>();
        tickTalkingDeclineQuest = GameObject.Find("Decline Talking Tick").GetComponent<UIButton>();
        character = GetComponent<CharacterController>();
        // Keeps the controller's starting stepOffset and slopeLimit; restoreSlopeLimits later
        // overwrites both with fixed values.
        stepOffset = character.stepOffset;
        slopeLimit = character.slopeLimit;
        moveJoystick = GameObject.Find("JoystickController").GetComponent<Joystick>();
        joystickTexture = GameObject.Find("JoystickController").GetComponent<GUITexture>();
        joystickBackground = GameObject.Find("Joystick Background").GetComponent<UIButton>();
        joystickBackgroundScreen = GameObject.Find("Joystick Background").GetComponent<EZScreenPlacement>();
        cameraUI = GameObject.Find("CameraUI").GetComponent<Camera>();
        healthBar = GameObject.Find("HealthBar").GetComponent<UIProgressBar>();
        effectManagerScript = GameObject.Find("PoolManager").GetComponent<EffectsManager>();
        levelUpSpriteText = GameObject.Find("Player Level").GetComponent<SpriteText>();
        speedTrail = thisTransform.Find("Speed Trail").GetComponent<TrailRenderer>();
        questItemsCollectedText = GameObject.Find("Quest Items Collected").GetComponent<SpriteText>();
        textGameOver = GameObject.Find("Text Game Over").GetComponent<SpriteText>();
        GameObject itemPreview = GameObject.Find("Item Preview");

        // The item preview object is deactivated when the scene starts if it is active.
        if (itemPreview != null && itemPreview.active)
        {
            itemPreview.SetActiveRecursively(false);
        }

        // In Unity's legacy animation, a higher layer takes priority over lower ones. Attacks use
        // layer 1, casting 2, assassination 3, hit reactions 5 and deaths 10, so a death clip
        // overrides everything else, and swing plays 1.3 times faster.
        animation["attack1"].layer = 1;
        animation["attack2"].layer = 1;
        animation["attack3"].layer = 1;
        animation["swing"].layer = 1;
        animation["swing"].speed = 1.3f;
        animation["runattack1"].layer = 1;
        animation["blocking"].layer = 1;
        animation["spell1"].layer = 2;
        animation["newCasting"].layer = 2;
        animation["assassination"].layer = 3;
        animation["gethit1"].layer = 5;
        animation["gethit2"].layer = 5;
        animation["death1"].layer = 10;
        animation["death2"].layer = 10;
        animation["death3"].layer = 10;
        mixingTransform = thisTransform.Find("Bip01/Bip01 Pelvis/Bip01 Spine/Bip01 Spine1");
        myRigidBody = rigidbody;
	}

    /// <summary>
    /// Shows or hides the action bar by moving it on y. Hiding moves it to 7.762, and showing
    /// restores toggleActionBarY, so setDebuffIconsPosition must capture that value before the
    /// first show. The call is ignored while talking.
    /// </summary>
    public void toggleActionBar()
    {
        if (!imTalking)
        {
            effectManagerScript.playInterfaceSFX(2);

            if (!actionBarHidden)
            {
                actionBarSprite.localPosition = new Vector3(actionBarSprite.localPosition.x, 7.762f, actionBarSprite.localPosition.z);
            }

            else
            {
                actionBarSprite.localPosition = new Vector3(actionBarSprite.localPosition.x, toggleActionBarY, actionBarSprite.localPosition.z);
            }

            actionBarHidden = !actionBarHidden;
        }
    }

    /// <summary>
    /// Sets both the fields and the CharacterController to a slope limit of 40 and a step offset of
    /// 0.3. The controller is fetched here if the field is still unset.
    /// </summary>
    public void restoreSlopeLimits()
    {
        if (character == null)
        {
            character = GetComponent<CharacterController>();
        }

        slopeLimit = 40;
        stepOffset = 0.3f;
        
        character.slopeLimit = slopeLimit;
        character.stepOffset = stepOffset;
    }

    /// <summary>
    /// One-time setup guarded by setupComplete. The guard also keeps the four button input
    /// delegates from being added twice. It uses the guard and icon references from Awake, so Awake
    /// must run first.
    /// </summary>
    void setBasicObjects()
    {
        if (setupComplete)
        {
            return;
        }

        uiManager = GameObject.Find("EZGUI UIManager").GetComponent<UIManager>();
        playerState = state.loading;
        moveDirection = Vector3.zero;
        attackButton = GameObject.Find("Attack button").GetComponent<UIButton>();
        blockButton = GameObject.Find("Block button").GetComponent<UIButton>();
        targetButton = GameObject.Find("Target button").GetComponent<UIButton>();
        knifeButton = GameObject.Find("Knife button").GetComponent<UIButton>();
        enemyPoisonGuardTransform = enemyPoisonGuard.GetComponent<Transform>();
        enemyCurseGuardTransform = enemyCurseGuard.GetComponent<Transform>();
        enemyIceGuardTransform = enemyIceGuard.GetComponent<Transform>();
        poisonedIconTransform = poisonedIcon.GetComponent<Transform>();
        cursedIconTransform = cursedIcon.GetComponent<Transform>();
        iceIconTransform = iceIcon.GetComponent<Transform>();
        levelUpSpriteText.Text = Character.GetInstance().level.ToString();
        attackButton.AddInputDelegate(parseAttackButton);
        attackButton.SetColor(alphaColor);
        blockButton.AddInputDelegate(parseBlockButton);
        blockButton.SetColor(alphaColor);
        targetButton.AddInputDelegate(parseTargetButton);
        targetButton.SetColor(alphaColor);
        knifeButton.AddInputDelegate(parseKnifeButton);
        knifeButton.SetColor(alphaColor);
        playerBuff = buff.normal;
        playerMaterial.shader = mobileBumpedDiffuse;
        playerHead.active = true;
        hideJoystick();
        // Prebuilt press and release pointer events, kept in fields.
        pressEvt = new POINTER_INFO();
        pressEvt.evt = POINTER_INFO.INPUT_EVENT.PRESS;
        releaseEvt = new POINTER_INFO();
        releaseEvt.evt = POINTER_INFO.INPUT_EVENT.RELEASE_OFF;
        setupComplete = true;
    }

    /// <summary>
    /// Start runs setBasicObjects before Character.init and then fills the bars; at the level cap,
    /// the experience bar is shown full.
    /// </summary>
    void Start()
    {
        setBasicObjects();
        Character.GetInstance().init();
        healthBar.Value = (Character.GetInstance().health / Character.GetInstance().maxHealth);
        experienceBar.Value = (Character.GetInstance().experience / Character.GetInstance().getExperienceNextLevel());

        if (Character.GetInstance().level == Character.MAX_PLAYER_LEVEL)
        {
            experienceBar.Value = 1.0f;
        }

        // Empties the first six action bar slots before either a new loadout or saved data fills
        // them.
        for (int i = 0; i < 6; i++)
        {
            Character.GetInstance().actionBarSlots[i].setEmptySlot();
        }

        // A new game gets the starting loadout. If no discipline was chosen, it defaults to Vanish
        // in slot 1, and slot 2 gets 3 MinorHeal. The default main and offhand weapons are loaded
        // at quality 0, added to the inventory and equipped.
        if (!GameManager.loadSaveGame)
        {
            updateEryn();

            if (GameManager.initialDiscipline == ItemManager.ItemName.none)
            {
                GameManager.initialDiscipline = ItemManager.ItemName.Vanish;
            }

            Character.GetInstance().addItemOnSlotByName(GameManager.initialDiscipline, ItemManager.ItemType.Spell, Character.SLOT_1, 1);
            Character.GetInstance().addItemOnSlotByName(ItemManager.ItemName.MinorHeal, ItemManager.ItemType.Item, Character.SLOT_2, 3);
            int defaultWeaponId = (int)defaultWeapon;
            int defaultOffhandId = (int)defaultOffhand;
            int defaultQuality = 0;
            Weapon weaponLoad = (Weapon)Character.GetInstance().getWeaponByLoad(defaultWeaponId, defaultQuality);
            Weapon newWeaponLoad = (Weapon)Character.GetInstance().addItem(weaponLoad);
            Character.GetInstance().setMainWeapon(newWeaponLoad);
            Weapon offhandLoad = (Weapon)Character.GetInstance().getWeaponByLoad(defaultOffhandId, defaultQuality);
            Weapon newOffhandLoad = (Weapon)Character.GetInstance().addItem(offhandLoad);
            Character.GetInstance().setOffhandWeapon(newOffhandLoad);
            int maxInv = Character.GetInstance().getMaxInv();

            // Grows the inventory only when getMaxInv reports more than the base slot count.
            if (maxInv > Character.MAX_INVENTORY_SLOTS)
            {
                Character.GetInstance().resizeInventory(maxInv);
            }
        }

        else
        {
            // A saved game restores the action bar, spells, inventory, weapons and debuffs in this
            // order after making sure Character is initialised.
            if (!Character.GetInstance().inited)
            {
                Character.GetInstance().init();
            }

            loadActionBar();
            loadSpells();
            loadPendingSpells();
            loadInventory();
            loadWeaponsArray();
            loadEquippedWeapons();
            loadDebuffs();
        }

        pauseMenuScript.fullMapCamera.centerMinimapIcon();
        mobileBloom.enabled = GameManager.optionsBloom;

        // The level-up icon is shown only while unspent skill points remain.
        if (Character.GetInstance().skillPoints > 0)
        {
            playerLevelUpIcon.Hide(false);
        }

        else
        {
            playerLevelUpIcon.Hide(true);
        }

        if (GameManager.GetInstance().IsMogaAvailable())
        {
            Character.GetInstance().showMOGAslot(true);
            pauseMenuScript.checkMOGAInput.enabled = true;
        }

        // Disables this component, so Unity stops calling its Update; coroutines that are already
        // running keep going.
        enabled = false;
        showActionButtons();
    }

    /// <summary>
    /// Captures the current positions of the three enemy guard icons and the three player debuff
    /// icons as fixed slots 0 to 2, plus the action bar's shown y. The transforms are fetched first
    /// if setBasicObjects has not set them yet.
    /// </summary>
    public void setDebuffIconsPosition()
    {
        if (enemyPoisonGuardTransform == null)
        {
            enemyPoisonGuardTransform = enemyPoisonGuard.GetComponent<Transform>();
            enemyCurseGuardTransform = enemyCurseGuard.GetComponent<Transform>();
            enemyIceGuardTransform = enemyIceGuard.GetComponent<Transform>();
            poisonedIconTransform = poisonedIcon.GetComponent<Transform>();
            cursedIconTransform = cursedIcon.GetComponent<Transform>();
            iceIconTransform = iceIcon.GetComponent<Transform>();
        }

        enemyDebuffIconPos[0] = enemyPoisonGuardTransform.localPosition;
        enemyDebuffIconPos[1] = enemyCurseGuardTransform.localPosition;
        enemyDebuffIconPos[2] = enemyIceGuardTransform.localPosition;
        playerDebuffIconPos[0] = poisonedIconTransform.localPosition;
        playerDebuffIconPos[1] = cursedIconTransform.localPosition;
        playerDebuffIconPos[2] = iceIconTransform.localPosition;
        toggleActionBarY = actionBarSprite.localPosition.y;
    }

    /// <summary>
    /// Restores the scene's saved state; findAllQuests refreshes allQuests before loadQuests runs.
    /// </summary>
    void loadSceneInfo()
    {
        loadCheckpoints();
        loadTraps();
        findAllQuests();
        loadNPCInfo();
        loadQuests();
        loadPermanentEnemiesKilleds();
        loadLootDropped();
        loadChests();
    }

    /// <summary>
    /// Rebuilds allQuests from every QuestManager under the Quests object; if that object is
    /// absent, the list is left as it was.
    /// </summary>
    void findAllQuests()
    {
        GameObject questsGameobject = GameObject.Find("Quests");

        if (questsGameobject != null)
        {
            allQuests.Clear();
            QuestManager[] _quests = questsGameobject.GetComponentsInChildren<QuestManager>();

            for (int i = 0, max = _quests.Length; i < max; i++)
            {
                allQuests.Add(_quests[i]);
            }

            _quests = null;
        }
    }

    /// <summary>
    /// Deactivates Eryn, but only when the scene being loaded is the overworld and Eryn is present
    /// and active.
    /// </summary>
    void updateEryn()
    {
        if (GameManager.levelToLoad == (int)GameManager.Scenes.OverWorld)
        {
            GameObject eryn = GameObject.Find("Eryn");

            if (eryn != null && eryn.active)
            {
                eryn.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Packs the player's debuff icons into the slots in playerDebuff order. For example, a list
    /// holding curse then ice puts the curse icon in slot 0 and the ice icon in slot 1. An icon not
    /// in the list keeps its old position and is hidden by the flag checks below.
    /// </summary>
    public void updatePlayerIconDebuff()
    {
        int i = -1;

        foreach (EnemyAI.DeBuff d in Character.GetInstance().playerDebuff)
        {
            if (d == EnemyAI.DeBuff.poison)
            {
                i++;
                poisonedIconTransform.localPosition = playerDebuffIconPos[i];
            }

            if (d == EnemyAI.DeBuff.curse)
            {
                i++;
                cursedIconTransform.localPosition = playerDebuffIconPos[i];
            }

            if (d == EnemyAI.DeBuff.ice)
            {
                i++;
                iceIconTransform.localPosition = playerDebuffIconPos[i];
            }
        }

        // Visibility comes from the Character flags rather than the list, so an icon is shown only
        // while its flag is set.
        poisonedIcon.Hide(!Character.GetInstance().poisoned);
        cursedIcon.Hide(!Character.GetInstance().cursed);
        iceIcon.Hide(!Character.GetInstance().ice);
    }
}
