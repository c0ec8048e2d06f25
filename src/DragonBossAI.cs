using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Boss fire dragon AI.
/// </summary>
public class DragonBossAI : EnemyAI
{
    private class Shuffler
    {
        private System.Random _rng;
        public Shuffler()
        {
            _rng = new System.Random();
        }

        /// <summary>
        /// In-place Fisher-Yates shuffle. Next(_n) runs before the decrement, so the slot being
        /// filled can also swap with itself. Lists with 0 or 1 item are left unchanged.
        /// </summary>
        public void Shuffle<T>(IList<T> array)
        {
            int _n = array.Count;
            while (_n > 1)
            {
                int _k = _rng.Next(_n);
                _n--;
                T _value = array[_n];
                array[_n] = array[_k];
                array[_k] = _value;
            }
        }
    }

    /// <summary>
    /// Flips the order of the wrapped comparer. dragonLand uses it so the furthest landing spot
    /// comes first.
    /// </summary>
    class ReverseComparer<T> : Comparer<T>
    {
        private Comparer<T> mComparer;

        public ReverseComparer(Comparer<T> _comparer)
        {
            mComparer = _comparer;
        }

        // Call the wrapped comparer with the parameters reversed.
        public override int Compare(T _x, T _y)
        {
            return (mComparer.Compare(_y, _x));
        }
    }

    public Transform dragonMouth;
    public Transform[] dragonLandPos;
    private CapsuleCollider capsuleTrigger;
    public GameObject rockDragon;
    private AudioSource wingFlap;
    private int groundAttacks = 0;
    public BreathTrigger breathScript;
    public float offsetFireball = 0.5f;
    public float explosionDamage = 30.0f;
    private DragonRune[] dragonRune;
    private List<int> randomRunes = new List<int>();
    private Shuffler shuffler = new Shuffler();
    private DragonRune playerDragonRune;
    private int landPosIndex;
    private bool objectsSet = false;
    private bool canAttack = true;
    private SortedDictionary<float, int> landSpotsByDistance = new SortedDictionary<float, int>();

    private LayerMask obstaclesMask = (1 << 8) | (1 << 12) | (1 << 26);
    int projectiles = 6;

    /// <summary>
    /// OnEnable runs before Start, so dragonRune is filled here before Start sizes randomRunes from
    /// it. Once objectsSet is true, later re-enables skip both the lookups and startBattle.
    /// </summary>
    public void OnEnable()
    {
        // Allow the other dragon to do this to him/herself.
        if (objectsSet)
            return;

        GameObject _helperObject = GameObject.Find("DragonHelper");

        if (_helperObject != null)
        {
            DragonHelper _helper = _helperObject.GetComponent<DragonHelper>();

            rockDragon = _helper.rockDragon;
            dragonLandPos = _helper.dragonLandPos.GetComponentsInChildren<Transform>();
            dragonRune = _helper.dragonMagicRunes.GetComponentsInChildren<DragonRune>();
            playerDragonRune = _helper.playerMagicRune.GetComponent<DragonRune>();
        }

        objectsSet = true;       

        startBattle();
    }

    /// <summary>
    /// Raises the start event.
    /// </summary>
    public override void Start()
    {
        wingFlap = GetComponent<AudioSource>();

        target = GameManager.playerTransform;

        animationComponent.enabled = true;

        randomRunes = new List<int>(dragonRune.Length);

        for (int i = 0; i < dragonRune.Length; i++)
        {
            randomRunes.Add(i);
        }

        // Higher layers take precedence. The flight clips on 7 play over the fly loop on 6, land
        // on 8 overrides them, and die on 12 overrides everything.
        animation["fly"].layer = 6;
        animation["flyBegin"].layer = 7;
        animation["fly_breath"].layer = 7;
        animation["idle_stretch"].layer = 7;
        animation["groundStomp"].layer = 7;
        animation["land"].layer = 8;
        animation["die"].layer = 12;

        capsuleTrigger = enemyTrigger.GetComponent<CapsuleCollider>();
    }

    /// <summary>
    /// Starts the battle.
    /// </summary>
    public override void startBattle()
    {
        // Music changes only on the first start. battleStarted is cleared when the player dies, so
        // a restarted fight switches the music again.
        if (!battleStarted)
        {
            GameManager.playerScript.musicManagerScript.pendingMusic = MusicManager.TypeMusic.Graveyard;
            GameManager.playerScript.musicManagerScript.fadeTo(MusicManager.TypeMusic.Graveyard);
        }

        rockDragon.active = true;
        breathScript.activated = false;
        enabled = true;    
        battleStarted = true;
    }

    /// <summary>
    /// Makes this enemy immune based on boolean value.
    /// </summary>
    public void makeImmune(bool _immune)
    {
        // A zero-sized trigger capsule cannot be hit. The non-zero values restore its normal size.
        if (_immune == true)
        {
            capsuleTrigger.height = 0.0f;
            capsuleTrigger.radius = 0.0f;
        }
        else
        {
            capsuleTrigger.height = 3.0f;
            capsuleTrigger.radius = 3.1f;
        }
    }

    /// <summary>
    /// Decides which ground attack to use.
    /// </summary>
    private void decideGroundAttack(float rnd)
    {
        // Claws are used only between 12 (exclusive) and 20 (inclusive). Anything closer or
        // further uses the fireball. The passed rnd is replaced in the claw range and ignored
        // otherwise.
        float _distanceToTarget = distanceToTarget();

        // The dragon will use his claws if we are within a certain range.
        if (_distanceToTarget <= 20.0f && _distanceToTarget > 12.0f) 
        {
            // Let's add more randomness between the two possible ground attacks.
            // To negate any possible recognizable pattern.
            rnd = UnityEngine.Random.Range(0, 100);

            // The value runs from 0 to 99, so the claw attack is chosen 76 times in 100.
            if (rnd <= 75)
            {
                StartCoroutine("prepareClawAttack");
            }
            else
            {
                StartCoroutine("prepareGroundFireball");
            }            
        }
        else  // let's do a ground attack if we are far away from our target.
        {
            StartCoroutine("prepareGroundFireball");
        }

        groundAttacks++;
    }

    /// <summary>
    /// Safe the landing and initilizes values for ground attack.
    /// </summary>
    private void safeLanding()
    {
        animation.CrossFadeQueued("land", 0.3f, QueueMode.PlayNow, PlayMode.StopAll);
        enemyAltitude = Altitude.ground;
        target = GameManager.playerTransform;
        wingFlap.Stop();
        capsuleCollider.isTrigger = false;
        makeImmune(false);

        // landPosIndex may refer to a spot from an earlier flight, so the collider is looked up
        // defensively.
        if (dragonLandPos[landPosIndex] != null)
        {
            SphereCollider _sphereCollider = dragonLandPos[landPosIndex].GetComponent<SphereCollider>();

            if (_sphereCollider != null)
            {
                _sphereCollider.enabled = false;
            }
        }

        animation.CrossFadeQueued(guardAnimation.name, 0.3f, QueueMode.CompleteOthers, PlayMode.StopAll);
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public override void Update()
    {       
        // Do nothing at all if our target or am dead.
        if (target == null || state == EnemyState.dead || GameManager.savingGame)
        {
            return;
        }

        // Reset the fight if our target is dead.
        if (GameManager.playerScript.playerState == PlayerMain.state.death)
        {
            breathScript.activated = false;
            rockDragon.active = false;
            state = EnemyState.guard;

            // Set back to guard animation if we are not already doing it.
            if (!animation.IsPlaying(guardAnimation.name))
            {
                animation.CrossFade(guardAnimation.name);
            }

            if (imBeingFocus == true)
            {
                imBeingFocus = false;
                GameManager.playerScript.hideEnemyProgressBar();
            }

            clearDebuff();

            // Set our healts back to full.
            health = maxHealth;
            enableTargetRunes(false);
            // This stops any flight or attack mid-way. The coroutines that would restore canAttack
            // and lastTimeAttack never finish, so those values are reset below.
            StopAllCoroutines();

            // The dragon may be stopped in the air, so it is put back on the ground at once,
            // without dragonLand's waits.
            if (enemyAltitude == Altitude.air || animation.IsPlaying("fly") || animation.IsPlaying("flyBegin") || animation.IsPlaying("fly_breath"))
            {
                safeLanding();
            }

            battleStarted = false;
            canAttack = true;
            lastTimeAttack = Time.time;
            // Update stops until startBattle enables the script again.
            enabled = false;
            return;
        }

        // This fires if the player isn't invisible and we are not doing some animation.
        // No point looking at the player if he is invisible.
        if (GameManager.playerScript.playerBuff != PlayerMain.buff.vanish && !imAttackingAnim())
        {
            lookTarget();
        }

        if (canAttack)
        {       
            float _timeAttack = (Time.time - lastTimeAttack);

            if (_timeAttack >= attackRate)
            {
                // To prevent two or more ground attack at a time.
                canAttack = false;

                lastTimeAttack = Time.time;

                // Range with int arguments returns 0 to 99, so "<= 50" picks a ground attack 51
                // times in 100 once three ground attacks have been made.
                int _rnd = UnityEngine.Random.Range(0, 100);

                // After doing 3 ground attacks, we gotta do a air attack to make it unpredictable.
                if (groundAttacks >= 3)
                {
                    // This branch does not reset groundAttacks. The 50/50 roll repeats every
                    // attack until an air attack happens.
                    if (_rnd <= 50)
                    {
                        decideGroundAttack(_rnd);
                    }
                    else // do air attack
                    {
                        StartCoroutine("prepareAirAttack");
                        groundAttacks = 0;
                    }
                }
                else
                {
                    decideGroundAttack(_rnd);
                }              
            }
        }

        // Set back to guard animation.
        animation.CrossFade(guardAnimation.name);
    }

   
    /// <summary>
    /// Prepares the claw attack.
    /// </summary>
    private IEnumerator prepareClawAttack()
    {
        // 4 = dragon boss claw attack, for calculating damage.
        rndAttack = 4;

        animation.CrossFade("groundStomp");
        // Wait for animation to execute before inflicting damage.
        yield return new WaitForSeconds(0.75f);
        // SFX
        playSFX(swingWeaponSFX[1]);

        // Timer reset.
        lastTimeAttack = Time.time;
        canAttack = true;
    }

    /// <summary>
    /// Prepares the ground fireball.
    /// </summary>
    private IEnumerator prepareGroundFireball()
    {
        // 3 = dragon boss ground fireball, for calculating damage.
        rndAttack = 3;

        animation.CrossFade("idle_stretch");

        // Wait for animation to finish for throwing the fireball.
        yield return new WaitForSeconds(1.75f);

        // Fireballs's holy direction.
        Vector3 fireballPos = dragonMouth.position + offsetFireball * thisTransform.forward;

        GameManager.playerScript.effectManagerScript.playSpellEffect(22, fireballPos);

        Transform _fireballTransform = PoolManager.Pools["Weapons"].Spawn(PoolManager.Pools["Weapons"].prefabs["MyFireball"], fireballPos, thisTransform.rotation);
        GoblinArrowCollision _fireballScript = _fireballTransform.GetComponent<GoblinArrowCollision>();

        _fireballScript.defineParams(ArcherArrowType.fire, explosionDamage, this);
        
        // Calculate the projectile power based on our remaining health.
        _fireballScript.velocity = calculateProjectileVelocity();

        // Pass on null as we opted to just use the regular "collider" based detection in the projectile.
        _fireballScript.shoot(null);        

        // Timer reset.
        lastTimeAttack = Time.time;
        canAttack = true;
    }

    /// <summary>
    /// Stops all animations by layer priority.
    /// </summary>
    /// <param name="_layer">Layer priority, 0 = lowest with the idle.</param>
    private void stopAnimationsByLayer(int _layer)
    {
        foreach (AnimationState _state in animation)
        {
            if (_state.layer == _layer)
            {
                animation.Blend(_state.name, 0.0f, 0.01f);
            }
        }
    }

    /// <summary>
    /// Handles the death of this enemy.
    /// </summary>
    public override void die()
    {
        // Guards against running death twice, which would give rewards and quest progress again.
        if (state == EnemyState.dead)
        {
            return;
        }
       
        if (originalAttackRate > 0.0f)
        {
            attackRate = originalAttackRate;
        }

        deactivateWeaponTrail();
        clearDebuff();

        StopAllCoroutines();
        capsuleCollider.enabled = false;

        if (linkedQuest != null)
        {
            linkedQuest.currentQuest.addObjectiveCompleted();
        }

        // Cleared so the quest objective is counted only once.
        linkedQuest = null;

        if (imBeingFocus == true)
        {
            if (singleSpawner != null)
            {
                GameManager.playerScript.lastTarget = null;
            }

            imBeingFocus = false;
            GameManager.playerScript.hideEnemyProgressBar();
        }

        enemyTrigger.gameObject.layer = 15;

        // Pick a random death sound.
        int _rnd = 0;

        // With one sound or none, index 0 is used.
        if (totalDeathSFX > 1)
        {
            _rnd = UnityEngine.Random.Range(0, totalDeathSFX);
        }

        playSFX(deathSFX[_rnd]);

        // Set the state to dead so we can disable AI.
        state = EnemyState.dead;
        AIAgent.enabled = false;

        // Tell the spawner that this enemy died. Spawner will handle what we do next.
        if (wasSpawned && enemySpawner != null)
        {
            enemySpawner.enemyWasDead();
        }

        // Animation
        // Only play a death animation if any are set.        
        int _deathIndex = 0;

        if (totalDeathAnimations > 1)
        {
            _deathIndex = UnityEngine.Random.Range(0, totalDeathAnimations);
        }
        // We need this check so that we can have 'nothing' for our death animation.
        if (deathAnimation.Length > 0)
        {
            animation.CrossFade(deathAnimation[_deathIndex].name);
        }
        else // do some particle effect
        {
            skinnedMeshRenderer.enabled = false;
            PoolManager.Pools["Effects"].Spawn(GameManager.playerScript.effectManagerScript.getEffect("GroundExplosion"), 
                thisTransform.position, thisTransform.rotation);

            if (enemyType == EnemyType.Golem)
            {
                GameManager.playerScript.attachCameraScript.Shake();
            }
        }
        
        StopCoroutine("playSwingWeaponSFX");
        capsuleCollider.enabled = false;
        enabled = false;

        Character.GetInstance().addEnemyKilledCounter();

        // When there is no death animation, the explosion effect above stands in for it and
        // destroyEnemy is not started.
        if (deathAnimation.Length > 0)
        {
            StartCoroutine("destroyEnemy");
        }

        // Check for bonus experience points.
        bool createLoot = true;

        // dropExperience is an int, so the division truncates before RoundToInt. For example, 100
        // with the player 6 levels above gives 16.
        if (dropExperience > 0)
        {
            int _bonusDifference = 0;
            int _playerLevel = Character.GetInstance().level;
            int _expReward = dropExperience;

            if (enemyLevel < _playerLevel)
            {
                _bonusDifference = (_playerLevel - enemyLevel);

                // We don't want to chance the common spawn's rate in loots.
                if (_bonusDifference >= 5)
                {
                    _expReward = Mathf.RoundToInt((dropExperience / _bonusDifference));
                    createLoot = false;
                }
            }
            // Check if we are a higher level then the player, so we manually just take the difference and calculate bonus.
            else
            {
                _bonusDifference = (enemyLevel - _playerLevel);

                // For example, 100 experience from an enemy 3 levels above the player gives 100 +
                // 40 * 3 = 220. Differences of 0 to 2 keep the base value.
                if (_bonusDifference >= 3)
                {
                    _expReward = dropExperience + 40 * _bonusDifference;                   
                }
            }

            // The height at which the bonus points will rise.
            Vector3 expPosition = new Vector3(thisTransform.position.x, thisTransform.position.y + 1.5f, thisTransform.position.z);

            // Create the new bonus points instance.
            GameManager.playerScript.spawnExperience(_expReward, expPosition);
        }

        // See if the enemy dropped anything.
        // (Except if you killed a higher-level enemy, we just wanna give experience at that point.)
        if (createLoot == true)
        {
            generateLoot();
        }

        // We don't need any more shadow
        if (shadow != null)
        {
            shadow.enabled = false;
        }

        GameManager.playerScript.musicManagerScript.pendingMusic = MusicManager.TypeMusic.Background;
        GameManager.playerScript.musicManagerScript.fadeTo(MusicManager.TypeMusic.Background);
    }

    /// <summary>
    /// Both bounds are inclusive and the first match wins. For example, 0.9 gives 8 and 0.45 gives
    /// 13. Values outside 0 to 1 fall through to 8. The rune list is indexed up to this count, so
    /// at least 17 dragon runes are needed at low health.
    /// </summary>
    private void calculateProjectiles()
    {
        float _health = (health / maxHealth);

        if (_health >= 0.9f && _health <= 1.0f)
        {
            projectiles = 8;
        }
        else if (_health >= 0.8f && _health <= 0.9f)
        {
            projectiles = 9;
        }
        else if (_health >= 0.7f && _health <= 0.8f)
        {
            projectiles = 10;
        }
        else if (_health >= 0.6f && _health <= 0.7f)
        {
            projectiles = 11;
        }
        else if (_health >= 0.5f && _health <= 0.6f)
        {
            projectiles = 12;
        }
        else if (_health >= 0.4f && _health <= 0.5f)
        {
            projectiles = 13;
        }
        else if (_health >= 0.3f && _health <= 0.4f)
        {
            projectiles = 14;
        }
        else if (_health >= 0.2f && _health <= 0.3f)
        {
            projectiles = 15;
        }
        else if (_health >= 0.1f && _health <= 0.2f)
        {
            projectiles = 16;
        }
        else if (_health >= 0.0f && _health <= 0.1f)
        {
            projectiles = 17;
        }
        else
        {
            projectiles = 8;
        }
    }

    /// <summary>
    /// Calculates the projectile power based on our remaining health.
    /// </summary>
    private int calculateProjectileVelocity()
    {
        // Same bands as calculateProjectiles, so lower health means faster fireballs. For example,
        // 0.95 gives 700, 0.45 gives 850, and 0.05 gives 1000.
        float _health = (health / maxHealth);

        if (_health >= 0.9f && _health <= 1.0f)
        {
            return 700;
        }

        if (_health >= 0.8f && _health <= 0.9f)
        {
            return 725;
        }

        if (_health >= 0.7f && _health <= 0.8f)
        {
            return 750;
        }

        if (_health >= 0.6f && _health <= 0.7f)
        {
            return 775;
        }

        if (_health >= 0.5f && _health <= 0.6f)
        {
            return 800;
        }

        if (_health >= 0.4f && _health <= 0.5f)
        {
            return 850;
        }

        if (_health >= 0.3f && _health <= 0.4f)
        {
            return 900;
        }

        if (_health >= 0.2f && _health <= 0.3f)
        {
            return 950;
        }

        if (_health >= 0.1f && _health <= 0.2f)
        {
            return 1000;
        }

        if (_health >= 0.0f && _health <= 0.1f)
        {
            return 1000;
        }

        return 700;
    }

    private IEnumerator prepareAirAttack()
    {
        calculateProjectiles();

        // Don't let anyone attack and damage us while we are airborne.
        capsuleCollider.isTrigger = true;

        animation.CrossFade("flyBegin");
        animation.CrossFade("fly");

        enemyAltitude = Altitude.air;

        yield return new WaitForSeconds(2.0f);

        wingFlap.Play();
        makeImmune(true);

        // Mimic player position so the projectiles don't lag behind.
        playerDragonRune.thisTransform.position = new Vector3(GameManager.playerTransform.position.x, 
                                                              0.1f, 
                                                              GameManager.playerTransform.position.z);

        shuffler.Shuffle(randomRunes);

        // Make all of the runes visible after our target has moved.
        enableTargetRunes(true);

        yield return new WaitForSeconds(4.0f);

        // Hide all magic runes from the player.
        enableTargetRunes(false);

        // Runs alongside this coroutine. Its breath is active from 2.5 to 3.5 seconds after this
        // point, overlapping the blast at 3 seconds.
        StartCoroutine(doFireBreath());
        yield return new WaitForSeconds(3.0f);

        // Build the main circular magic rune.
        PoolManager.Pools["Effects"].Spawn(PoolManager.Pools["Effects"].prefabs["FireExplosion"],
            playerDragonRune.thisTransform.position, playerDragonRune.thisTransform.rotation);

        GameManager.playerScript.effectManagerScript.playSpellEffect(21, playerDragonRune.thisTransform.position);

        if (Physics.CheckSphere(playerDragonRune.thisTransform.position, 2.0f, playerMask))
        {
            GameManager.playerScript.getHit(explosionDamage, GameManager.playerTransform.position, this, thisTransform, ItemManager.ItemName.BlackHoleSpell, true);
        }

        for (int i = 0; i < projectiles; i++)
        {
            PoolManager.Pools["Effects"].Spawn(PoolManager.Pools["Effects"].prefabs["FireExplosion"],
                dragonRune[randomRunes[i]].thisTransform.position, dragonRune[randomRunes[i]].thisTransform.rotation);

            GameManager.playerScript.effectManagerScript.playSpellEffect(21, dragonRune[randomRunes[i]].thisTransform.position);

            // Each rune within 2 units of the player deals damage on its own, so overlapping runes
            // hit more than once.
            if (Physics.CheckSphere(dragonRune[randomRunes[i]].thisTransform.position, 2.0f, playerMask))
            {
                GameManager.playerScript.getHit(explosionDamage, GameManager.playerTransform.position, this, thisTransform, ItemManager.ItemName.BlackHoleSpell, true);
            }
        }

        GameManager.playerScript.attachCameraScript.Shake();
        yield return new WaitForSeconds(2.0f);        

        StartCoroutine(dragonLand());
    }

    private IEnumerator doFireBreath()
    {
        yield return new WaitForSeconds(1.0f);

        animation.CrossFade("fly_breath");
        yield return new WaitForSeconds(0.5f);
        playSFX(swingWeaponSFX[0]);
        
        Transform fireBreath = PoolManager.Pools["Effects"].Spawn(PoolManager.Pools["Effects"].prefabs["undead_breath_long"], 
                                                                dragonMouth.position, 
                                                                dragonMouth.rotation);

        // Parenting the breath to the mouth makes it follow the head while flying.
        fireBreath.parent = dragonMouth;
        fireBreath.localPosition = Vector3.zero; // cleanly parent by resetting local position to zero

        yield return new WaitForSeconds(1.0f);

        breathScript.activated = true;

        yield return new WaitForSeconds(1.0f);

        breathScript.activated = false;
    }

    
    private IEnumerator dragonLand()
    {
        yield return new WaitForSeconds(0.5f);

        // If every spot is blocked by an obstacle, this stays 0. GetComponentsInChildren also
        // returns the container's own transform, so index 0 is the container.
        landPosIndex = 0;
        // The comparer sorts this table by descending key, so iterating it visits the landing
        // spots from furthest to nearest. Keys are squared distances, which keep the same order as
        // real distances without a square root.
        landSpotsByDistance = new SortedDictionary<float, int>(new ReverseComparer<float>(Comparer<float>.Default));

        Vector3 playerPosition = GameManager.playerTransform.position;

        for (int i = 0; i < dragonLandPos.Length; i++)
        {
            // Measure how far each landing spot is from the player.
            Vector3 direction = dragonLandPos[i].position - playerPosition;
            float distance = direction.sqrMagnitude;

            // Spots at exactly the same distance share a key, so only the first index with that
            // distance is kept.
            if (!landSpotsByDistance.ContainsKey(distance))
            {
                landSpotsByDistance.Add(distance, i);
            }
        }

        // Pick a point that is the furthest position away from the player and also doesn't check any obstacle [tree, object, etc.].
        foreach (KeyValuePair<float, int> _position in landSpotsByDistance)
        {
            if (!Physics.CheckSphere(dragonLandPos[_position.Value].position, 2.0f, obstaclesMask))
            {
                landPosIndex = _position.Value;
                break;
            }
        }       

        SphereCollider _landCollider = dragonLandPos[landPosIndex].GetComponent<SphereCollider>();

        if (_landCollider != null)
        {
            _landCollider.enabled = true;
        }

        target = dragonLandPos[landPosIndex];
       
        // Fly towards the target location.
        animation.CrossFade("fly");

        // lookTarget in Update turns the dragon toward the new target while it is not in an attack
        // animation, so moving straight forward here steers it to the spot. The loop ends only
        // once it is within 1 unit.
        while (distanceToTarget() > 1.0f)
        {
            thisTransform.Translate(Vector3.forward * speed * Time.deltaTime);
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        animation.CrossFadeQueued("land", 0.3f, QueueMode.PlayNow, PlayMode.StopAll);
        enemyAltitude = Altitude.ground;
        target = GameManager.playerTransform;

        yield return new WaitForSeconds(1.5f);

        wingFlap.Stop();
        capsuleCollider.isTrigger = false;
        makeImmune(false);

        if (_landCollider != null)
        {
            _landCollider.enabled = false;
        }
        animation.CrossFadeQueued(guardAnimation.name, 0.3f, QueueMode.CompleteOthers, PlayMode.StopAll);
        
        yield return new WaitForSeconds(1.5f);

        // Cooldown once we land back down.
        lastTimeAttack = Time.time;
        canAttack = true;
    }

    /// <summary>
    /// Shows or hides the first projectiles entries of the shuffled order. The shuffle and the
    /// count change only at the start of an air attack, so hiding later covers exactly the runes
    /// that were shown.
    /// </summary>
    private void enableTargetRunes(bool _enable)
    {
        playerDragonRune.activateRune(_enable);

        for (int i = 0; i < projectiles; i++)
        {
            dragonRune[randomRunes[i]].activateRune(_enable);
        }
    }
}
