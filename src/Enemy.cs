/*
 * Base behaviour for pooled enemies. Each frame it drives a small state machine: Move until in
 * range, then WaitToAttack, then repeated Attack, with Idle used for knockback, stuns, freezes and
 * a dead beast. Incoming hits go through TakeDamage, which adjusts damage for status effects,
 * crits and variance, gives feedback, and lowers health. The health setter calls Die on the first
 * drop to zero. Status effects live in one list that blocks movement and changes damage and speed;
 * timed ones run as coroutines, while poison and burning tick from Update. OnEnable resets all
 * per-use state in a fixed order, since instances are reused from the object pool.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class Enemy : MonoBehaviour
{
    /// <summary>
    /// Time over which a knockback covers its distance, and the base for knockbackStun. Speed is
    /// distance divided by 0.15, so a 3-unit knockback moves at 20 units per second.
    /// </summary>
    protected const float Knockback_Duration = 0.15f;
    protected const float Spawn_Invincibility_Time = 0.25f;
    /// <summary>
    /// Hit pause is 0.015 s for hits of 100 damage or less and rises to 0.05 s at 600 damage or
    /// more, before the kill multiplier.
    /// </summary>
    private const float Min_Hit_Pause_Duration = 0.015f;
    private const float Max_Added_Hit_Pause = 0.035f;
    /// <summary>
    /// Scales shake magnitude, shake duration and hit pause when a hit leaves health at or below
    /// zero.
    /// </summary>
    private const float Kill_Effect_Multiplier = 1.1f;
    /// <summary>
    /// Spread of the damage roll: 200 damage lands between 190 and 210.
    /// </summary>
    private const float Damage_Variance_Percent = 0.05f;
    /// <summary>
    /// A 2-second poison or burn is therefore 8 ticks.
    /// </summary>
    private const float Damage_Over_Time_Tick_Rate = 0.25f; //How often enemies take dot

    [Header("General")]
    public EnemyManager.EnemyType enemyType;
    public Animator mainAnimator;
    public EnemyManager.HealthBarType healthBarType;
    /// <summary>
    /// When true, Die leaves the object active and plays the Death animation instead of recycling
    /// it to the pool.
    /// </summary>
    public bool hasDeathState = false;
	public bool isKeptOnWaveOver = false;

    [Header("Weapon")]
    public WeaponManager.EnemyWeaponType weaponType;
	/// <summary>
	/// Parent used to place weapons made by FrameEventCreateWeapon and by the Rocket effect on
	/// death.
	/// </summary>
	public GameObject weaponLoader;

    [Header("Audio")]
    public AudioClip deathClip;
    public AudioClip selfDestructClip;

    [Header("Particles")]
    public ParticleManager.ParticleType hitParticleType;
    public ParticleManager.ParticleType deathParticleType;
    /// <summary>
    /// Degrees added to the enemy's own z rotation when hit, death and ice particles are spawned.
    /// </summary>
    public int particleZRotation;

    ///TUTORIAL VALUES
    private float _attackDelay = 0f;
    /// <summary>
    /// Difficulty scaling is applied on every read. Update waits this long in WaitToAttack before
    /// the first attack.
    /// </summary>
    public float attackDelay { get { return _attackDelay * DifficultyHelper.GetAttackDelayMultiplier(); } set { _attackDelay = value; } }

    ///VARIANCE VALUES
    public Vector2 laneOffset { set; get; }
    public MapManager.Spawner spawner { set; get; }

    ///BASE ATTRIBUTES
    private float _maxHealth = 100f;
    /// <summary>
    /// The setter stores an unscaled value and the getter applies the difficulty multiplier on each
    /// read. AddUpgrade multiplies the stored value, so upgrades compound: 100 × 2 × 1.5 gives 300
    /// before difficulty.
    /// </summary>
    public float maxHealth
    {
        get { return _maxHealth * DifficultyHelper.GetEnemyHealthMultiplier(); }
        set { _maxHealth = value; }
    }
    private float _attackRate = 1f;
    /// <summary>
    /// Seconds between attacks while in the Attack state, not attacks per second.
    /// </summary>
    public float attackRate { get { return _attackRate; } set { _attackRate = value; } }
    /// <summary>
    /// Distance to the beast at which Move switches to WaitToAttack.
    /// </summary>
    private float _attackRange = 2.85f;
    public float attackRange { get { return _attackRange; } set { _attackRange = value; } }
    private int _attackDamage = 1;
    public int attackDamage { get { return _attackDamage; } set { _attackDamage = value; } }
    private float _moveSpeed = 5.7f;
    /// <summary>
    /// Example: base 5.7 with a 30% slow and Fast's 0.5 gives 5.7 × 0.7 × 1.5 = 5.985. The clamp
    /// keeps a slow above 100% at zero instead of going negative.
    /// </summary>
    public float moveSpeed { get { return Mathf.Max(0f, _moveSpeed * (1f - _moveSlowPercent) * (1f + _moveFastPercent)); } set { _moveSpeed = value; } }
    private int _scrapValue = 10;
    public int scrapValue { get { return _scrapValue; } set { _scrapValue = value; } }
    private float _knockbackMultiplier = 1f;
    /// <summary>
    /// Multiplies incoming knockback distance before Lightweight, Heavy and the 0–10 clamp.
    /// </summary>
    public float knockbackMultiplier { get { return _knockbackMultiplier; } set { _knockbackMultiplier = value; } }
    private float _scale = 1f;
    private float _knockbackStun = Knockback_Duration;
    /// <summary>
    /// Wait added after the knockback motion, scaled by difficulty and by the hit-stun mutation.
    /// </summary>
    public float knockbackStun { get { return _knockbackStun * DifficultyHelper.GetKnockbackStunMultiplier(); } set { _knockbackStun = value; } }

    /// <summary>
    /// Both are applied at the end of OnEnable after InitStats, so a subclass can replace them in
    /// InitStats.
    /// </summary>
    protected AnimationTrigger _startingAnimation = AnimationTrigger.Move;
    protected LogicState _startingLogicState = LogicState.Move;

    private bool _doesIgnoreOffset = false;
    public bool doesIgnoreOffset { get { return _doesIgnoreOffset; } protected set { _doesIgnoreOffset = value; } }
    public bool isTutorialEnemy { get; protected set; }

    //Status effect fields
    private GameObject _statusEffectBar;
    private StatusEffectBar _statusEffectBarScript;
    private GameObject _healthBar;
    /// <summary>
    /// Stays null when the health bar type has no prefab; the health setter checks for that.
    /// </summary>
    private HealthBar _healthBarScript;

    //These object instantiations are here to fix a crash, as we cannot guarantee
    //the health setter will not execute before this object would have been initialized
    //as we cannot guarantee the order which object lifecycle methods will fire
    private float _health = 0f;
    /// <summary>
    /// Die runs only when health goes from positive to zero or below, so extra damage on a dead
    /// enemy does not repeat the death. Die runs before _health is stored, so inside Die health
    /// still reads positive. That lets TriggerAnimation(Death) pass its health check; later
    /// triggers are ignored. Raising health from 0 to max in OnEnable never calls Die.
    /// </summary>
    public float health
    {
        get { return _health; }
        protected set
        {
            if (value < _health && value <= 0f && _health > 0f)
            {
                Die();
            }
            _health = value;
            if (_healthBarScript != null)
            {
                _healthBarScript.UpdateHealth(health, maxHealth);
            }
        }
    }

    /// <summary>
    /// Holds no duplicates or None; it is cleared on each enable.
    /// </summary>
    private List<EnemyUpgrade> _upgrades;
    /// <summary>
    /// Read by Update's switch. It only changes through ChangeLogicState, which also resets the
    /// action timer.
    /// </summary>
    public LogicState logicState { get; private set; }

    public Depth startDepth { get; protected set; }

    /// <summary>
    /// Shared timer for WaitToAttack and Attack. It is reset whenever either state is entered.
    /// </summary>
    protected float _currentActionTime = 0f;

    public float scale { get { return _scale; } }

    //Logic Coroutines
    protected IEnumerator _knockbackRoutineReference;
    /// <summary>
    /// Inner motion coroutine. It is stopped along with the outer routine when a new knockback
    /// interrupts.
    /// </summary>
    private Coroutine _knockbackMotionReference;

    //Dot Fields
    private List<StatusEffect> _currentStatusEffects;
    public List<StatusEffect> currentStatusEffects { get { return _currentStatusEffects; } }
    /// <summary>
    /// An effect in the white list overrides both a matching immunity and the All wildcard.
    /// </summary>
    protected List<StatusEffect> _statusImmunities;
    protected List<StatusEffect> _statusWhiteList;
    private float _moveSlowPercent;
    private float _moveFastPercent;
    /// <summary>
    /// Poison and burning each keep damage per tick, remaining ticks, and seconds until the next
    /// tick.
    /// </summary>
    private float _poisonDamage;
    private int _poisonTickCount;
    private float _poisonTickTime;
    private float _burningDamage;
    private int _burningTickCount;
    private float _burningTickTime;
    /// <summary>
    /// Ice visual created when Freeze is added and recycled when Freeze is removed.
    /// </summary>
    private GameObject _freezeGizmo;

    //Events
    public delegate void DeathEvent(DelegateParams.EnemyDeath deathParams);
    /// <summary>
    /// Static and shared by all enemies. Die raises it with the scrap reward, the cause and the
    /// logic state at death.
    /// </summary>
    public static DeathEvent onDeath;
    public delegate void DamageEvent(DelegateParams.EnemyDamage damageParams);
    /// <summary>
    /// Raised on every hit with damage rounded to an int, before health is reduced.
    /// </summary>
    public static DamageEvent onTakeDamage;
    public delegate void CritEvent(Enemy enemy);
    public static CritEvent onGetCrit;
	public delegate void StatusEffectEvent(StatusEffect effect);
	/// <summary>
	/// Raised only for effects that are actually added, before the effect enters the list.
	/// </summary>
	public static StatusEffectEvent onAddStatusEffect;

    //The below floats are overwritten by the inheriting class to determine individual data

    protected abstract void InitStats();

    /// <summary>
    /// Runs once per instance and creates the collections that OnEnable then clears on every reuse
    /// from the pool.
    /// </summary>
    protected virtual void Awake()
    {
        laneOffset = new Vector3(0f, 0f);
        _upgrades = new List<EnemyUpgrade>();
        _currentStatusEffects = new List<StatusEffect>();
        _statusImmunities = new List<StatusEffect>();
        _statusWhiteList = new List<StatusEffect>();
    }

    /// <summary>
    /// Order matters. Effects are cleared while the status bar may still be null, which
    /// RemoveStatusEffect allows for. Stats must be set by InitStats before health is filled.
    /// Health must be positive before TriggerAnimation, which ignores calls at zero health. The
    /// Beast subscriptions are removed in OnDisable so a reused enemy does not gain duplicate
    /// handlers.
    /// </summary>
    protected virtual void OnEnable()
    {
        _knockbackRoutineReference = null;
        laneOffset = Vector3.zero;
        ResetStatusEffects();
        ClearUpgrades();
        CreateHealthBar();
        CreateStatusEffectBar();
        InitStats();
        health = maxHealth;
        ChangeLogicState(_startingLogicState);
        TriggerAnimation(_startingAnimation);
        Beast.onDeath += HandleBeastDeath;
        Beast.onRevive += HandleBeastRevive;
        Beast.onFinalDeath += HandleBeastFinalDeath;
        Beast.onRampageEnd += HandleRampage;
    }

    protected virtual void OnDisable()
    {
        // Cleared so a knockback after reuse does not try to stop a routine from the previous use.
        _knockbackRoutineReference = null;
        // Disabling stops the freeze timer, so the ice goes back to its pool here.
        RemoveStatusEffect(StatusEffect.Freeze);
        RecycleHealthBar();
        RecycleStatusEffectBar();
        Beast.onDeath -= HandleBeastDeath;
        Beast.onRevive -= HandleBeastRevive;
        Beast.onFinalDeath -= HandleBeastFinalDeath;
        Beast.onRampageEnd -= HandleRampage;
    }

    /// <summary>
    /// While the beast is dead, the enemy is forced Idle every frame and neither damage over time
    /// nor the state machine runs. Example with attackDelay 0.5 and attackRate 1: the first attack
    /// comes 0.5 s after reaching range, then one every second.
    /// </summary>
    protected virtual void Update()
    {
        //Dont run if the beast is dead
        if (!GameManager.instance.isActiveBeastAlive)
        {
            StopAllActions();
            return;
        }

        if (HasStatusEffect(StatusEffect.Poison))
        {
            UpdatePoison();
        }

        if (HasStatusEffect(StatusEffect.Burning))
        {
            UpdateBurning();
        }

        switch (logicState)
        {
            case LogicState.Move:
                Move();
                break;
            case LogicState.WaitToAttack:
                _currentActionTime += Time.deltaTime;
                if (_currentActionTime >= attackDelay)
                {
                    _currentActionTime = 0f;
                    // Entering Attack resets the timer again, so the next attack waits a full
                    // attackRate.
                    ChangeLogicState(LogicState.Attack);
                    Attack();
                }
                break;
            case LogicState.Attack:
                _currentActionTime += Time.deltaTime;
                if (_currentActionTime >= attackRate)
                {
                    _currentActionTime = 0f;
                    Attack();
                }
                break;
            case LogicState.Idle:
                break;
        }
    }

	///<summary>
	///Hook for additional logic for enemies with logic that dictates that they shouldnt be forced out of spawn state
	///Doesnt really belong on base, but used for a small number of classes and can be overridden where needed
	///Added for T.L.G. logic
	///</summary>
	public virtual void DoSpawnActions()
	{
	}

    /// <summary>
    /// Damage passes through, in order: Freeze doubles it and forces a crit, Weak forces a crit,
    /// the crit roll, floor of damage × critPower, then the ±5% variance. Example: 50 on a frozen
    /// enemy with critPower 1.5 gives 100, then 150, then 142–158. Health is lowered only after the
    /// damage event fires and Freeze is removed, and feedback is scaled from the final damage.
    /// </summary>
    public virtual void TakeDamage(float damage, float knockback, float critChanceWholeNumber,
        bool canShake, bool canPause, bool showDamagePopup,
        bool canCreateHitParticle, bool onlyPlaySoundOnDeath, AudioClip hitClip, AudioClip critClip)
    {
        AudioClip damageClip = hitClip;
        //Handle status effects
        if (HasStatusEffect(StatusEffect.Freeze) && damage > 0)
        {
            //Always crit while frozen
            critChanceWholeNumber = 100;
            damage *= 2;

            ///Spawn stat particle
            if (GameManager.instance.activeBeastClass.GetTotalMutationValue(Mutation.BehaviorType.FreezeIcicleDamage) > 0f)
            {
                GameObject gizmoToSpawn = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.YetiIcicle);
                MapManager.instance.ParentObjectToLoader(gizmoToSpawn, MapManager.MapLoader.Low, (Vector2)transform.localPosition - laneOffset, Quaternion.identity, true);
                gizmoToSpawn.FaceAwayFromBeast();

                GizmoYetiIcicle gizmoYetiIcicle = gizmoToSpawn.GetComponent<GizmoYetiIcicle>();
                gizmoYetiIcicle.Init();
            }
            else
            {
                float particleRotation = (transform.localRotation.eulerAngles.z + particleZRotation);
                ParticleManager.instance.CreateParticle(ParticleManager.ParticleType.IceExplosion, transform.localPosition, particleRotation, MapManager.MapLoader.High);
            }
            //Play sound
            AudioManager.instance.PlaySound(AudioManager.instance.iceShatterClip);
        }

        if (HasStatusEffect(StatusEffect.Weak))
        {
            critChanceWholeNumber = 100;
        }

        //Miss becomes a crit in the tutorial and when showing damage popup, so that it will do 1 damage and not display a red popup
        bool shouldCrit = EpicRandom.Range(1f, 100f) <= critChanceWholeNumber && !WaveManager.instance.isTutorialWave && damage > 0 && showDamagePopup;

        //Apply Crit
        if (shouldCrit)
        {
            // Floored to a whole number: 45 × 1.5 = 67.5 becomes 67.
            damage = Mathf.Floor(damage * GameManager.instance.activeBeastClass.critPower);
            damageClip = critClip;
            if (onGetCrit != null)
            {
                onGetCrit(this);
            }
        }

        //Apply damage variance
        damage = GetDamageAfterVariance(damage);

        // A hit rounded down to nothing plays the zero-damage sound and shows no popup.
        if (damage == 0f)
        {
            damageClip = AudioManager.instance.zeroDamageClip;
            showDamagePopup = false;
        }

        //Fire Events
        if (onTakeDamage != null)
        {
            onTakeDamage(new DelegateParams.EnemyDamage(Mathf.RoundToInt(damage), this, showDamagePopup));
        }

        //Remove status effects
        RemoveStatusEffect(StatusEffect.Freeze);

        // Checked before health is lowered: a nova bomb spawns only when a critical hit is lethal.
        if (health - damage <= 0f && shouldCrit && GameManager.instance.activeBeastClass.GetTotalMutationValue(Mutation.BehaviorType.NovaBombDamage) > 0f)
        {
            GameManager.instance.activeBeastClass.SpawnNovaBomb((Vector2)transform.localPosition - laneOffset);
        }

        // The setter may call Die from here, before any of the feedback below.
        health -= damage;
        // InverseLerp clamps to 0–1: 100 damage or less gives 0, 350 gives 0.5, 600 or more gives
        // 1. At 350, magnitude is 0.625, duration 0.3 s and pause 0.0325 s.
        float shakeMagnitude = Mathf.InverseLerp(100f, 600f, damage) * 0.75f + 0.25f;
        float shakeDuration = Mathf.InverseLerp(100f, 600f, damage) * 0.2f + 0.2f;
        float hitPause = Mathf.InverseLerp(100f, 600f, damage) * Max_Added_Hit_Pause + Min_Hit_Pause_Duration;
            
        //Create killing blow effect.
        //Done for all killing blows so player gets some positive feedback from all hits during the Finish Him! mutation phase.
        if (health <= 0)
        {
            shakeMagnitude *= Kill_Effect_Multiplier;
            shakeDuration *= Kill_Effect_Multiplier;
            hitPause *= Kill_Effect_Multiplier;
        }

        if (canCreateHitParticle)
        {
            ParticleManager.instance.CreateParticle(hitParticleType, transform.localPosition, transform.localRotation.eulerAngles.z + particleZRotation, MapManager.MapLoader.High);
        }
        // Only surviving enemies outside Stasis are knocked back.
        if (knockback > 0f && health > 0f
            && !HasStatusEffect(StatusEffect.Stasis))
        {
            GetKnockedBack(knockback);
        }

        // Killing blows always shake the map, even when canShake is false.
        if (canShake || health <= 0f)
        {
            MapManager.instance.Shake(shakeMagnitude, shakeDuration);
        }
        if (canPause)
        {
            GameManager.instance.PauseGameForSeconds(hitPause);
        }
        if (damageClip != null)
        {
            // Damage-over-time ticks set onlyPlaySoundOnDeath, so they stay silent until the
            // lethal tick.
            if (!onlyPlaySoundOnDeath || health <= 0f)
            {
                AudioManager.instance.PlaySound(damageClip, 0.6f, 0.9f, 0.75f, 1.1f);
            }
        }
    }

    /// <summary>
    /// Example: 37 damage gives bounds round(35.15) = 35 and round(38.85) = 39.
    /// </summary>
    private float GetDamageAfterVariance(float damage)
    {
        int min = Mathf.RoundToInt(damage - (damage * Damage_Variance_Percent));
        int max = Mathf.RoundToInt(damage + (damage * Damage_Variance_Percent));
        return EpicRandom.Range(min, max);
    }

    /// <summary>
    /// The range check runs every frame. Once in range, the enemy stops and waits for attackDelay.
    /// </summary>
    protected virtual void Move()
    {
        if (IsInAttackRange())
        {
            ChangeLogicState(LogicState.WaitToAttack);
            TriggerAnimation(AnimationTrigger.Idle);
        }
        else
        {
            MoveTowardsBeast();
        }
    }

    /// <summary>
    /// The base attack only sets the Attack trigger; no weapon is created here.
    /// </summary>
    protected virtual void Attack()
    {
        TriggerAnimation(AnimationTrigger.Attack);
    }

    public virtual void FrameEventCreateWeapon()
    {
        this.CreateWeapon(weaponType, weaponLoader);
    }

    /// <summary>
    /// The weapon is first parented to the loader without keeping world position, so it takes the
    /// loader's spot. Unless stayWithEnemy is set, it is then moved under the map's weapon loader,
    /// keeping world position, so it spawns at the enemy but does not follow it. Z and scale are
    /// then normalised.
    /// </summary>
    public GameObject CreateWeapon(WeaponManager.EnemyWeaponType newWeaponType, GameObject newWeaponLoader, bool stayWithEnemy = false, bool hasSpawnInvincibility = false)
    {
        GameObject newWeapon = WeaponManager.instance.CreateEnemyWeapon(newWeaponType);
        var newWeaponScript = newWeapon.GetComponent<EnemyWeapon>();
        newWeaponScript.LinkEnemy(gameObject);

        if (newWeaponLoader != null)
        {
            newWeapon.transform.SetParent(newWeaponLoader.transform, false);
        }

        if (!stayWithEnemy)
        {
            newWeapon.transform.SetParent(MapManager.instance.loaderWeapon.transform);
        }

        if (hasSpawnInvincibility)
        {
            newWeaponScript.StartSpawnInvincibility();
        }

        newWeapon.transform.localPosition = new Vector3(newWeapon.transform.localPosition.x, newWeapon.transform.localPosition.y, 0f);
        newWeapon.transform.localScale = Vector3.one;

        var weaponAnimator = newWeapon.GetComponent<Animator>();
        if (weaponAnimator != null)
        {
            weaponAnimator.SetTrigger("Fire");
        }

        //Set enemy weapon sounds here instead of in the enemy weapon subclass because some weapon types are shared among different enemy types
        var weaponSound = WeaponManager.instance.GetEnemyWeaponSound(newWeaponType);
        if (weaponSound != null)
        {
            AudioManager.instance.PlaySound(weaponSound, 1f, 1f, 0.8f, 1.2f);
        }

		// Custom spawn logic runs last, after parent, position, animation and sound are settled.
		newWeapon.GetComponent<EnemyWeapon>().CustomSpawnLogic();
        return newWeapon;
    }

    /// <summary>
    /// Die(false) gives no scrap, no death particle, and no Bomb or Rocket spawn. onDeath still
    /// fires, with killedByBeast false.
    /// </summary>
    public void SelfDestruct()
    {
        AudioManager.instance.PlaySound(selfDestructClip);
        Die(false);
    }

    void HandleBeastDeath()
    {
        StartCoroutine(StopActionsRoutine());
    }

    void HandleBeastRevive()
    {
        StartCoroutine(ResumeActionsRoutine());
    }

    void HandleBeastFinalDeath()
    {
        StartCoroutine(StopActionsRoutine());
    }

    public IEnumerator StopActionsRoutine()
    {
        // Waits 0.25 s before going idle.
        yield return new EpicUtils.WaitForRealSeconds(0.25f);
        StopAllActions();
    }

    protected virtual void StopAllActions()
    {
        ChangeLogicState(LogicState.Idle);
        TriggerAnimation(AnimationTrigger.Idle);
    }

    /// <summary>
    /// Resumes after 3 s. StartMoving does nothing while Freeze, Stasis or Stun holds the enemy.
    /// </summary>
    protected virtual IEnumerator ResumeActionsRoutine()
    {
        yield return new EpicUtils.WaitForRealSeconds(3f);

        StartMoving();
    }

    /// <summary>
    /// With the rampage slow mutation, slows the enemy for 3 s. An enemy that is already slowed
    /// keeps its current slow, because a second Slow is not added.
    /// </summary>
    void HandleRampage(int killCount, int scrapBonus)
    {
        float slowPercent = GameManager.instance.activeBeastClass.GetTotalMutationValue(Mutation.BehaviorType.RampageSlowPercent);
        if (slowPercent > 0f)
        {
            ApplySlow(slowPercent, 3f);
        }
    }

    /// <summary>
    /// Scrap example: base 10 with one upgrade adding 0.5 gives 15; a combo of 4 makes 19; a
    /// difficulty multiplier of 1.2 gives round(22.8) = 23. A zero reward gets no combo bonus.
    /// </summary>
    protected virtual void Die(bool killedByBeast = true)
    {
        Beast beast = GameManager.instance.activeBeastClass;
        int finalScrapValue = 0;
        if (killedByBeast)
        {
            ParticleManager.instance.CreateParticle(deathParticleType, transform.localPosition, transform.localRotation.eulerAngles.z + particleZRotation, MapManager.MapLoader.High);
            finalScrapValue = Mathf.RoundToInt(scrapValue * GetUpgradeScoreMultiplier());
            if (finalScrapValue > 0)
            {
                finalScrapValue += beast.comboCount;
            }
            finalScrapValue = Mathf.RoundToInt(finalScrapValue * DifficultyHelper.GetScrapMultiplier());
        }

        if (onDeath != null)
        {
            onDeath(new DelegateParams.EnemyDeath(finalScrapValue, this, killedByBeast, logicState));
        }

        // The Bomb effect leaves a bomb enemy with spawn invincibility where this one died.
        if (HasStatusEffect(StatusEffect.Bomb) && killedByBeast)
        {
            SpawnEnemyAtCurrentPosition(EnemyManager.EnemyType.Bomb, true);
            RemoveStatusEffect(StatusEffect.Bomb);
        }
        if (HasStatusEffect(StatusEffect.Rocket) && killedByBeast)
        {
            GameObject newWeapon = CreateWeapon(WeaponManager.EnemyWeaponType.TrackingMissile, weaponLoader, false, true);
            newWeapon.GetComponent<EnemyWeapon>().isCounterClockwise = EpicRandom.Range(0, 1) == 1;
        }

        // With a death state the enemy stays active and idle while the Death animation plays.
        // Otherwise it goes straight back to the pool, which runs OnDisable.
        if (hasDeathState)
        {
            ChangeLogicState(LogicState.Idle);
            TriggerAnimation(AnimationTrigger.Death);
        }
        else
        {
            ObjectPool.Recycle(gameObject);
        }
    }

    /// <summary>
    /// Measures to the beast's own position, without the lane offset.
    /// </summary>
    protected bool IsInAttackRange()
    {
        float dist = Vector2.Distance(transform.localPosition, MapManager.instance.beastLocalPosition);
        return dist <= attackRange;
    }

    void RecycleHealthBar()
    {
        if (_healthBar != null)
        {
            ObjectPool.Recycle(_healthBar);
            _healthBar = null;
            _healthBarScript = null;
        }
    }

    /// <summary>
    /// The bar is reset before pooling so its icons do not carry over to the next enemy that uses
    /// it.
    /// </summary>
    void RecycleStatusEffectBar()
    {
        if (_statusEffectBar != null && _statusEffectBarScript != null)
        {
            _statusEffectBarScript.Reset();
            ObjectPool.Recycle(_statusEffectBar);
            _statusEffectBar = null;
            _statusEffectBarScript = null;
        }
    }

    protected void MoveTowardsBeast()
    {
        gameObject.MoveTowardsBeast(laneOffset, moveSpeed);
    }

    /// <summary>
    /// Example: base 3 × multiplier 1.5 = 4.5. Lightweight doubles it to 9, Heavy quarters it to
    /// 1.125, and both give 2.25. The result is clamped to 0–10. A knockback in progress is stopped
    /// before its post action runs, and the new one replaces it.
    /// </summary>
    public void GetKnockedBack(float baseDistance)
    {
        float distance = baseDistance * knockbackMultiplier;

        //Applies lightweight and heavy here instead of knockback routine so that it doesnt mess up 
        //post knockback action like Starting the nagging routine again.
        if (HasStatusEffect(StatusEffect.Lightweight))
        {
            distance *= 2f;
        }
        if (HasStatusEffect(StatusEffect.Heavy))
        {
            distance *= 0.25f;
        }

		distance = Mathf.Clamp(distance, 0, 10);

        if (_knockbackRoutineReference != null)
        {
            StopCoroutine(_knockbackRoutineReference);
            // The motion runs as a coroutine of its own, so it is stopped too.
            StopCoroutine(_knockbackMotionReference);
        }
        _knockbackRoutineReference = DefaultKnockbackMotionRoutine(distance);
        StartCoroutine(_knockbackRoutineReference);
    }

    /// <summary>
    /// Subclasses override only the motion. The post action always runs once the motion finishes,
    /// unless the knockback is interrupted.
    /// </summary>
    IEnumerator DefaultKnockbackMotionRoutine(float knockbackDistance)
    {
        _knockbackMotionReference = StartCoroutine(CustomKnockbackMotionRoutine(knockbackDistance));
        yield return _knockbackMotionReference;
        DefaultPostKnockbackAction();
    }

    /// <summary>
    /// A zero distance ends at once, with no Idle state and no stun wait. The motion stops at the
    /// target, after 0.225 s, or when something moves the state out of Idle. Then it waits
    /// knockbackStun × (1 + mutation). Example: 0.15 × 1.5 = 0.225 s, with a Stun applied for the
    /// same time so CanMove stays false.
    /// </summary>
    protected virtual IEnumerator CustomKnockbackMotionRoutine(float knockbackDistance)
    {
        if (knockbackDistance <= 0f)
        {
            yield break;
        }
        ChangeLogicState(LogicState.Idle);
        TriggerAnimation(AnimationTrigger.Hurt);
        
        const float maxStun = 0.225f;
        float distanceFromBeast = Vector2.Distance(transform.localPosition, MapManager.instance.beastLocalPosition + (Vector3)laneOffset);
        Vector2 moveTo = gameObject.GetPointAtDistanceFromBeast(distanceFromBeast + knockbackDistance, laneOffset);
        float knockbackSpeed = knockbackDistance / Knockback_Duration;
        float currentKnockbackTime = 0f;
        while ((Vector2)transform.localPosition != moveTo && currentKnockbackTime < maxStun && logicState == LogicState.Idle)
        {
            gameObject.MoveTowardsPosition(moveTo, Vector2.zero, knockbackSpeed);
            yield return null;
            currentKnockbackTime += Time.deltaTime;
        }

        float hitStunIncrease = GameManager.instance.activeBeastClass.GetTotalMutationValue(Mutation.BehaviorType.HitStunIncreasePercent);
        float totalDuration = knockbackStun * (1f + hitStunIncrease);
        if (hitStunIncrease > 0)
        {
            ApplyStun(totalDuration);
        }
        yield return new WaitForSeconds(totalDuration);
    }

    /// <summary>
    /// Movement resumes only if no blocking effect remains. The handle is cleared either way, so
    /// the next knockback starts clean.
    /// </summary>
    void DefaultPostKnockbackAction()
    {
        if (CanMove())
        {
            CustomPostKnockbackAction();
        }
        _knockbackRoutineReference = null;
    }

    protected virtual void CustomPostKnockbackAction()
    {
        StartMoving();
    }

    /// <summary>
    /// The spawned enemy inherits this one's spawner and lane offset, so it follows the same path.
    /// </summary>
    protected GameObject SpawnEnemyAtCurrentPosition(EnemyManager.EnemyType spawnedEnemyType, bool hasSpawnInvincibility = false)
    {
        Vector3 spawnPosition = transform.localPosition;
        GameObject spawnedEnemy = WaveManager.instance.SpawnEnemy(spawnedEnemyType, spawnPosition, false, hasSpawnInvincibility);
        Enemy enemyScript = spawnedEnemy.GetComponent<Enemy>();
        enemyScript.spawner = this.spawner;
        enemyScript.laneOffset = laneOffset;
        return spawnedEnemy;
    }

    /// <summary>
    /// With the freeze-from-damage mutation, this enemy freezes after hitting the beast; the
    /// mutation value is passed to ApplyFreeze as the duration.
    /// </summary>
    public void HitBeast(Beast beast)
    {
        beast.ApplyDamage(attackDamage);
        float freezeChance = beast.GetTotalMutationValue(Mutation.BehaviorType.FreezeFromDamage);
        if (freezeChance > 0)
        {
            ApplyFreeze(freezeChance);
        }
    }

    /// <summary>
    /// Does nothing without an animator or at zero health. Every trigger named in the enum is reset
    /// first, so only one request is pending. Attack is suppressed during Suck, but
    /// DoCustomAnimations still receives it.
    /// </summary>
    public void TriggerAnimation(AnimationTrigger trigger)
    {
        if (mainAnimator == null || health <= 0)
        {
            return;
        }

        //Clear any existing triggers, we only need one enemy state at a time
        foreach (AnimationTrigger eachTrigger in Enum.GetValues(typeof(AnimationTrigger)))
        {
            mainAnimator.ResetTrigger(eachTrigger.ToString());
        }

        switch (trigger)
        {
            case AnimationTrigger.Attack:
                if (!HasStatusEffect(StatusEffect.Suck))
                {
                    mainAnimator.SetTrigger(trigger.ToString());
                }
                break;
            default:
                mainAnimator.SetTrigger(trigger.ToString());
                break;
        }

        DoCustomAnimations(trigger);
    }

    protected virtual void DoCustomAnimations(AnimationTrigger trigger)
    {
    }

    /// <summary>
    /// Does nothing while Freeze, Stasis or Stun is active, so the enemy stays in whatever state it
    /// had.
    /// </summary>
    protected void StartMoving()
    {
        if (CanMove())
        {
            ChangeLogicState(LogicState.Move);
            TriggerAnimation(AnimationTrigger.Move);
        }
    }

    protected void ChangeLogicState(LogicState newState)
    {
        logicState = newState;

        //Reset delays if necessary
        if (newState == LogicState.Attack || newState == LogicState.WaitToAttack)
        {
            _currentActionTime = 0f;
        }
    }

    //Mutations and Upgrades
    public void AddRandomUpgrade()
    {
        if (EpicDebug.Force_EnemyUpgrade != null)
        {
            AddUpgrade(EpicDebug.Force_EnemyUpgrade);
            return;
        }

        EnemyUpgrade newUpgrade = EnemyUpgrade.None;

        int chance = Mathf.CeilToInt(WaveManager.instance.GetEnemyUpgradeChanceThisWave() * DifficultyHelper.GetUpgradeChanceMultiplier());
        int randomRoll = EpicRandom.Range(1, 1000);

        if (randomRoll <= chance)
        {
            List<EnemyUpgrade> allowedUpgrades = new List<EnemyUpgrade>() { EnemyUpgrade.None };
            newUpgrade = EpicRandom.GetRandomElementOfList(EnemyUpgrade.allUpgrades, allowedUpgrades);
        }

        AddUpgrade(newUpgrade);
    }

    public void StartSpawnInvincibility()
    {
        StartCoroutine(StartSpawnInvincibilityRoutine());
    }

    /// <summary>
    /// With the collider off, nothing can hit the enemy for Spawn_Invincibility_Time.
    /// </summary>
    public IEnumerator StartSpawnInvincibilityRoutine()
    {
        //Turn off collider for spawn invincibility
        gameObject.GetComponent<Collider2D>().enabled = false;
        yield return new WaitForSeconds(Spawn_Invincibility_Time);
        gameObject.GetComponent<Collider2D>().enabled = true;
    }

    /// <summary>
    /// Ignores duplicates and None. Health is refilled to the new maximum: base 100 with a 1.5
    /// multiple gives 150 before difficulty. The upgrade's status effect is then added through the
    /// normal immunity checks.
    /// </summary>
    public void AddUpgrade(EnemyUpgrade upgrade)
    {
        if (_upgrades.Contains(upgrade) || upgrade == EnemyUpgrade.None)
        {
            return;
        }
        _upgrades.Add(upgrade);
        maxHealth = _maxHealth * upgrade.healthMultiple;
        health = maxHealth;

        AddStatusEffect(upgrade.statusEffect);
    }

    public bool HasUpgrade(EnemyUpgrade upgrade)
    {
        return _upgrades.Contains(upgrade);
    }

    public void ClearUpgrades()
    {
        _upgrades.Clear();
    }

    /// <summary>
    /// Increases add up: upgrades of +0.5 and +0.25 give 1.75.
    /// </summary>
    public float GetUpgradeScoreMultiplier()
    {
        float multiplier = 1f;
        foreach (var upgrade in _upgrades)
        {
            multiplier += upgrade.scoreIncrease;
        }
        return multiplier;
    }

    /// <summary>
    /// Kept if it already exists, and skipped when the type has no prefab. It spawns at (0, 30, 0),
    /// is reparented under the map's health bar loader, and its z is set to zero.
    /// </summary>
    public void CreateHealthBar()
    {
        if (_healthBar != null)
        {
            return;
        }

        GameObject healthBarPrefab = EnemyManager.instance.GetEnemyHealthBar(healthBarType);
        if (healthBarPrefab == null)
        {
            return;
        }
        _healthBar = ObjectPool.Spawn(healthBarPrefab, new Vector3(0f, 30f, 0f));
        _healthBarScript = _healthBar.GetComponent<HealthBar>();
        _healthBarScript.Init(gameObject);
        _healthBar.transform.SetParent(MapManager.instance.loaderHealthBar.transform);
        _healthBar.transform.localScale = new Vector3(1f, 1f, 1f);
        _healthBar.transform.localPosition = new Vector3(_healthBar.transform.localPosition.x, _healthBar.transform.localPosition.y, 0f);

    }

    //This does not connect a script to the object, as we don't know which one it needs connected yet
    public void CreateStatusEffectBar()
    {
        // An existing bar is reused, but it is re-initialised and reparented on every call.
        if (_statusEffectBar == null)
        {
            _statusEffectBar = ObjectPool.Spawn(StatusEffectManager.instance.statusEffectBar, new Vector3(0f, 30f, 0f));
        }
        _statusEffectBarScript = _statusEffectBar.GetComponent<StatusEffectBar>();
        _statusEffectBarScript.Init(gameObject);
        _statusEffectBar.transform.SetParent(MapManager.instance.loaderStatusEffectBar.transform);
        _statusEffectBar.transform.localScale = new Vector3(1f, 1f, 1f);
        _statusEffectBar.transform.localPosition = new Vector3(_statusEffectBar.transform.localPosition.x, _statusEffectBar.transform.localPosition.y, 0f);
    }

    public void UpdateZ(float localZ)
    {
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, localZ);
    }

    //Dots//
    public void ResetStatusEffects()
    {
        for (int i = _currentStatusEffects.Count - 1; i >= 0; i--)
        {
            RemoveStatusEffect(_currentStatusEffects[i]);
        }
        _currentStatusEffects.Clear();
    }

    public void ApplySlow(float slowPercent, float duration)
    {
        // A coroutine cannot start on an inactive object, so slows on pooled-out enemies are
        // dropped.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ApplySlowRoutine(slowPercent, duration));
        }
    }

    IEnumerator ApplySlowRoutine(float slowPercent, float duration)
    {
        // Only the first slow takes effect. While Slow is present, new slows neither change the
        // percent nor extend the time.
        if (AddStatusEffect(StatusEffect.Slow))
        {
            _moveSlowPercent = slowPercent;
            yield return new WaitForSeconds(duration);
            RemoveStatusEffect(StatusEffect.Slow);
        }
    }

    public void ApplyWeakness(float durationSeconds)
    {
        StartCoroutine(ApplyStatusEffectRoutine(StatusEffect.Weak, durationSeconds));
    }

    /// <summary>
    /// Damage per tick and tick count are each kept at the larger value separately. Example: 40
    /// over 2 s gives 8 ticks of 5. Adding 30 over 4 s gives 16 ticks of 1.875, so the result is 16
    /// ticks of 5. A longer duration resets the tick timer, so the next tick lands on the next
    /// frame.
    /// </summary>
    public void ApplyPoison(float poisonTotalDamage, float durationSeconds)
    {
        AddStatusEffect(StatusEffect.Poison);

        //Strongest poison wins, whether that means higher tick damage or more total tick duration
        int poisonTickRate = Mathf.RoundToInt(durationSeconds / Damage_Over_Time_Tick_Rate);
        float damagePerTick = poisonTotalDamage / poisonTickRate;

        //Replace old poison damage only if stronger dps
        if (damagePerTick > _poisonDamage)
        {
            _poisonDamage = damagePerTick;
        }

        //Replace old tick total duration if its greater
        if (poisonTickRate > _poisonTickCount)
        {
            _poisonTickCount = Mathf.RoundToInt(durationSeconds / Damage_Over_Time_Tick_Rate);
            _poisonTickTime = 0f;
        }
    }

    /// <summary>
    /// Ticks as a normal hit with no knockback and no crit chance. The popup shows and sound plays
    /// only on the lethal tick. Poison is removed after the last tick, which clears its fields.
    /// </summary>
    void UpdatePoison()
    {
        _poisonTickTime -= Time.deltaTime;
        if (_poisonTickTime <= 0f && _poisonTickCount > 0)
        {
            TakeDamage(_poisonDamage, 0f, 0f, false, false, true, false, true, AudioManager.instance.poisonDeathClip, AudioManager.instance.poisonDeathClip);
            _poisonTickCount--;
            _poisonTickTime = Damage_Over_Time_Tick_Rate;

            if (_poisonTickCount <= 0)
            {
                RemoveStatusEffect(StatusEffect.Poison);
            }
        }
    }

    /// <summary>
    /// Same merge rule as poison, with separate fields, so poison and burning can run together.
    /// </summary>
    public void ApplyBurning(float burningTotalDamage, float durationSeconds)
    {
        AddStatusEffect(StatusEffect.Burning);

        //Strongest burning wins, whether that means higher tick damage or more total tick duration
        int burningTickRate = Mathf.RoundToInt(durationSeconds / Damage_Over_Time_Tick_Rate);
        float damagePerTick = burningTotalDamage / burningTickRate;

        //Replace old burning damage only if stronger dps
        if (damagePerTick > _burningDamage)
        {
            _burningDamage = damagePerTick;
        }

        //Replace old tick total duration if its greater
        if (burningTickRate > _burningTickCount)
        {
            _burningTickCount = Mathf.RoundToInt(durationSeconds / Damage_Over_Time_Tick_Rate);
            _burningTickTime = 0f;
        }
    }

    /// <summary>
    /// Uses random hit sounds instead of poison sounds. As with poison, these play only on a lethal
    /// tick.
    /// </summary>
    void UpdateBurning()
    {
        _burningTickTime -= Time.deltaTime;
        if (_burningTickTime <= 0f && _burningTickCount > 0)
        {
            TakeDamage(_burningDamage, 0f, 0f, false, false, true, false, true, AudioManager.instance.GetRandomEnemyHitClip(), AudioManager.instance.genericEnemyCritClip);
            _burningTickCount--;
            _burningTickTime = Damage_Over_Time_Tick_Rate;

            if (_burningTickCount <= 0)
            {
                RemoveStatusEffect(StatusEffect.Burning);
            }
        }
    }

    public void ApplyFreeze(float duration)
    {
        StartCoroutine(ApplyStatusEffectRoutine(StatusEffect.Freeze, duration));
    }

    /// <summary>
    /// Interrupts the enemy immediately, even if the routine then finds Suck already present and
    /// does nothing more.
    /// </summary>
    public void ApplySuck()
    {
        if (IsImmuneToEffect(StatusEffect.Suck))
        {
            return;
        }

        //Suck trumps all other applied logic.
        //Clear animation state trigger, add suck triggers
        TriggerAnimation(AnimationTrigger.Hurt);
        ChangeLogicState(LogicState.Idle);
        CustomPrepareForSuck();
        StartCoroutine(ApplySuckRoutine());
    }

    public void ApplyStasis(float duration)
    {
        StartCoroutine(ApplyStatusEffectRoutine(StatusEffect.Stasis, duration));
    }

    protected virtual void CustomPrepareForSuck()
    {
    }

    /// <summary>
    /// The speed covers the whole distance in 0.25 s whatever the start. The enemy stops at a point
    /// 2 units from the beast along its lane, then waits 0.75 s. Removing Suck does not restart
    /// movement, so the enemy stays Idle.
    /// </summary>
    IEnumerator ApplySuckRoutine()
    {
        if (AddStatusEffect(StatusEffect.Suck))
        {
            //Move to beast
            float distanceToBeast = Vector2.Distance(transform.localPosition, GameManager.instance.activeBeastObject.transform.localPosition);
            float suckSpeed = distanceToBeast / 0.25f;

            //Stop at a point just after the lip of the lip, the lip is at 2 units from the beast
            Vector2 moveTo = this.gameObject.GetPointAtDistanceFromBeast(2f, laneOffset);
            while ((Vector2)transform.localPosition != moveTo)
            {
                this.gameObject.MoveTowardsPosition(moveTo, Vector2.zero, suckSpeed);
                yield return null;
            }

            //Grab it, then hold it for just a second after it's off screen to let the particle effect play
            yield return new WaitForSeconds(0.75f);
            RemoveStatusEffect(StatusEffect.Suck);
        }
    }

    public void ApplyLightweight(float duration)
    {
        StartCoroutine(ApplyStatusEffectRoutine(StatusEffect.Lightweight, duration));
    }

    public void ApplyHeavy(float duration)
    {
        StartCoroutine(ApplyStatusEffectRoutine(StatusEffect.Heavy, duration));
    }

    public void ApplyStun(float duration)
    {
        StartCoroutine(ApplyStatusEffectRoutine(StatusEffect.Stun, duration));
    }

    IEnumerator ApplyStatusEffectRoutine(StatusEffect effect, float duration)
    {
        // Runs only if the effect was actually added, so reapplying an active effect does not
        // extend it.
        if (AddStatusEffect(effect))
        {
            //Some effects last forever (-1), just add to the list and never remove
            if (duration == -1f)
            {
                yield break;
            }
            yield return new WaitForSeconds(duration);
            RemoveStatusEffect(effect);
        }
    }

    /// <summary>
    /// Example: immunities containing All with Freeze white-listed gives false for Freeze and true
    /// for everything else.
    /// </summary>
    public bool IsImmuneToEffect(StatusEffect effect)
    {
        bool isWhitelisted = _statusWhiteList.Contains(effect);
        bool isInImmunities = !isWhitelisted && (_statusImmunities.Contains(StatusEffect.All) || _statusImmunities.Contains(effect));
        return isInImmunities;
    }

    //Return boolean for cutting off coroutines
    public bool HasStatusEffect(StatusEffect effect)
    {
        return _currentStatusEffects.Contains(effect);
    }

    /// <summary>
    /// Returns false for effects already present, effects the enemy is immune to, and None; the
    /// timed coroutines rely on this. Freeze also idles the enemy, places the ice gizmo and cancels
    /// poison. Fast adds 50% speed, so 5.7 becomes 8.55. Expects the status bar from
    /// CreateStatusEffectBar to exist.
    /// </summary>
    public bool AddStatusEffect(StatusEffect effect)
    {
        if (HasStatusEffect(effect) || IsImmuneToEffect(effect) || effect == StatusEffect.None)
        {
            return false;
        }

		if(onAddStatusEffect != null)
		{
			onAddStatusEffect(effect);
		}

        _currentStatusEffects.Add(effect);

        switch (effect)
        {
            case StatusEffect.Freeze:
                ChangeLogicState(LogicState.Idle);
                TriggerAnimation(AnimationTrigger.Hurt);
                _freezeGizmo = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.FrozenIce);
                MapManager.instance.ParentObjectToLoader(_freezeGizmo, MapManager.MapLoader.High, transform.localPosition, transform.localRotation, true);

                RemoveStatusEffect(StatusEffect.Poison);
                break;
            case StatusEffect.Fast:
                _moveFastPercent = 0.5f;
                break;
            case StatusEffect.Stasis:
                TriggerAnimation(AnimationTrigger.Idle);
                ChangeLogicState(LogicState.Idle);
                break;
            case StatusEffect.Stun:
                TriggerAnimation(AnimationTrigger.Hurt);
                ChangeLogicState(LogicState.Idle);
                break;
        }

        _statusEffectBarScript.DrawIcons();
        return true;
    }

    /// <summary>
    /// Freeze, Stasis and Stun call StartMoving, which still checks CanMove, so another blocking
    /// effect keeps the enemy still. The null check on the bar covers removals made while the enemy
    /// has no bar, such as at the start of OnEnable.
    /// </summary>
    public void RemoveStatusEffect(StatusEffect effect)
    {
        if (!HasStatusEffect(effect) || effect == StatusEffect.None)
        {
            return;
        }

        _currentStatusEffects.Remove(effect);

        switch (effect)
        {
            case Enemy.StatusEffect.Freeze:
                StartMoving();

                ObjectPool.Recycle(_freezeGizmo);
                break;
            case Enemy.StatusEffect.Slow:
                _moveSlowPercent = 0f;
                break;
            case Enemy.StatusEffect.Poison:
                _poisonTickCount = 0;
                _poisonDamage = 0f;
                _poisonTickTime = 0;
                break;
            case Enemy.StatusEffect.Burning:
                _burningDamage = 0f;
                _burningTickCount = 0;
                _burningTickTime = 0;
                break;
            case Enemy.StatusEffect.Fast:
                _moveFastPercent = 0f;
                break;
            case Enemy.StatusEffect.Stasis:
                StartMoving();
                break;
            case Enemy.StatusEffect.Stun:
                StartMoving();
                break;
        }

        if (_statusEffectBarScript != null)
        {
            _statusEffectBarScript.DrawIcons();
        }
    }

    protected bool CanMove()
    {
        // Freeze, Stasis and Stun are the only effects that block movement.
        return (!HasStatusEffect(StatusEffect.Freeze) && !HasStatusEffect(StatusEffect.Stasis) && !HasStatusEffect(StatusEffect.Stun));
    }

    /// <summary>
    /// None is ignored by add and remove; All is only used as an immunity wildcard. Healthy,
    /// HealthBot and Treasure have no special handling here.
    /// </summary>
    public enum StatusEffect
    {
        None,
        All,
        Slow,
        Fast,
        Bomb,
        Poison,
        Weak,
        Healthy,
        HealthBot,
        Treasure,
        Stun,
        Freeze,
        Suck,
        Lightweight,
        Heavy,
        Rocket,
        Burning,
        Stasis
    }

    /// <summary>
    /// Each name is used as an animator trigger parameter name through ToString.
    /// </summary>
    public enum AnimationTrigger
    {
        Attack = 1,
        Move,
        Idle,
        Hurt,
        TransitionToMove,
        CustomState,
        CustomState2,
        Death
    }

    public enum Depth
    {
        AirHighest = -150,
        AirHigher = -120,
        AirHigh = -90,
        GroundHigher = -60,
        GroundHigh = -30,
        Neutral = 0,
        Low = 30
    }

    /// <summary>
    /// The four states handled by Update's switch; Idle does nothing there.
    /// </summary>
    public enum LogicState
    {
        Move = 1,
        WaitToAttack,
        Attack,
        Idle
    }
}
