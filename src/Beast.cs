/*
 * Runs the player's beast in battle. It holds health, scrap, combo, rampage, power cooldown and
 * shield state, and broadcasts changes to them through static events. Combat stats are base values
 * plus the summed values of every active mutation. Input and game events arrive through handlers
 * subscribed in OnEnable: an attack click turns the beast and then aims a waiting directed power
 * or starts an attack, and enemy deaths feed combo, rampage and scrap. Property setters carry the
 * side effects such as damage reactions, death and UI refresh, while coroutines run invincibility
 * windows, delayed power effects, revive and the walk between waves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Derived beasts supply beastType, which selects their BeastData, and may override CustomInit,
/// BeastPower, StartAttack, Die and the animation frame events; this base class owns the shared
/// state, timers and event wiring.
/// </summary>
public abstract class Beast : MonoBehaviour
{
    // Constants
    public const float Base_Critical_Power = 2;
    /// <summary>
    /// With a base of zero, crit chance comes only from IncreaseCritChance mutations and strength
    /// serum stacks, and critChance floors the sum at 0.
    /// </summary>
    public const float Base_Critical_Chance = 0.0f;
    /// <summary>
    /// Also used as the time of each half-swing in WalkWobbleRoutine.
    /// </summary>
    public const float Attack_Delay = 0.06f;
    /// <summary>
    /// Scrap paid per kill of a qualifying rampage before the IncreaseRampageScrap and difficulty
    /// multipliers are applied in EndRampage.
    /// </summary>
    private const float Scrap_Per_Rampage_Kill = 250;
    /// <summary>
    /// Seconds a rampage stays open after a hit, kill or power; ResetRampageTimer scales it and
    /// Update ends the rampage when it runs out.
    /// </summary>
    private const float Rampage_Time_Limit = 0.3f;
    /// <summary>
    /// A rampage with fewer kills than this ends without paying any scrap.
    /// </summary>
    private const int Minimum_Rampage_For_Bonus = 5;
    private const float Revive_Invincibility_Duration = 4;

    // Stats
    private int _maxHealth = 5;
    /// <summary>
    /// Defaults for stats that InitStats overwrites from BeastData on a new game;
    /// _hitInvincibilityTime is not loaded there and keeps this value, with HitInvincibility
    /// mutations added on top.
    /// </summary>
    private float _startingDamage = 100;
    private float _basePowerCooldown = 20;
    private float _knockback = 2;
    private float _hitInvincibilityTime = 0.5f;

    // Current Game Values
    private WeaponManager.BeastWeaponType _currentWeaponType;
    private PowerType _powerType;
    private int _health;
    private float _currentPowerCooldown;
    private float _currentPowerDuration;
    private int _scrap;
    private float _powerCooldown;
    private int _comboCount;
    /// <summary>
    /// Counts down in Update; a value at or below zero means no rampage window is open.
    /// </summary>
    private float _rampageTimer;
    /// <summary>
    /// Three separate invincibility sources, combined by isInvincible, so one routine clearing its
    /// own flag does not end another's protection; a hit window ending during revive invincibility
    /// leaves the beast protected.
    /// </summary>
    private bool _isInvincibleFromHit;
    private bool _isInvincibleFromPower;
    private bool _isInvincibleFromRevive;
    /// <summary>
    /// Set when a Directed power has been triggered and waits for the next attack click to give it
    /// a direction; while set, FixedUpdate does not tick the power cooldown.
    /// </summary>
    protected bool _isWaitingForPowerDirection;
    /// <summary>
    /// While set, attack clicks are ignored; FrameEventPowerEndOfTimeline clears it together with
    /// power invincibility.
    /// </summary>
    protected bool _isPowerUninterruptable;
    /// <summary>
    /// The damage and crit fields below are derived from the stack count in the strengthSerumStacks
    /// setter and feed damage and critChance.
    /// </summary>
    private int _strengthSerumStacks;
    private float _strengthSerumDamage;
    private float _strengthSerumCrit;
    private bool _isShielded;
    private GameObject _shieldObject;
    /// <summary>
    /// Remembered from LastEnemyKilledRoutine so WaveInitRoutine brings the beast in from the lower
    /// corner opposite the upper corner it left by, continuing along the same diagonal.
    /// </summary>
    private bool _isWalkingOutOnRight;
    /// <summary>
    /// Aura from the LowHpDamage mutation, created when health reaches 1 and recycled by the health
    /// setter when health rises above 1.
    /// </summary>
    private GameObject _lowHpAuraGizmo;
    /// <summary>
    /// Once-per-run guards for the RepeatWave and SkipWave mutations, kept apart from the per-wave
    /// repeatThisWave and skipThisWave requests.
    /// </summary>
    private bool _hasRepeatedWave;
    private bool _hasSkippedWave;

    /// <summary>
    /// Kept in order of addition; a mutation added twice appears twice, so its values count twice
    /// in GetTotalMutationValue.
    /// </summary>
    private List<Mutation> _activeMutations = new List<Mutation>();

    // Animation Triggers
    public enum AnimationTrigger
    {
        Attack = 1,
        Idle = 2,
        Power = 3,
        Hurt = 4,
        Death = 5,
        PowerIdle = 6,
        PowerAttack = 7
    }
    private bool _isLeftAttack;

    // Events
    public delegate void HealthEvent(int newHealth, int newMaxHealth);
    /// <summary>
    /// All events are static, so listeners hear whichever beast raises them; each is null-checked
    /// before it is raised, so having no listeners is allowed.
    /// </summary>
    public static HealthEvent onHealthChange;
    public delegate void HealthIncreaseEvent(int healthIncrease);
    public static HealthIncreaseEvent onHealthIncrease;
    public delegate void DeathEvent();
    public static DeathEvent onDeath;
    public static DeathEvent onFinalDeath;
    public delegate void ReviveEvent();
    public static ReviveEvent onRevive;
    public delegate void ScrapEvent(int newScrap, int oldScrap);
    public static ScrapEvent onScrapChange;
    public delegate void ComboEvent(int comboCount);
    public static ComboEvent onComboChange;
    public delegate void RampageEvent(int killCount, int scrapBonus);
    public static RampageEvent onRampageEnd;
    public delegate void BeastPowerEvent();
    public static BeastPowerEvent onBeastPower;

    // Gizmos
    private float _timedLightningCountdown;
    private float _shieldDuration;
    private float _critQuakeCooldown;
    private float _novaBombCooldown;

    // Beast Init Abstracts
    public abstract BeastManager.BeastType beastType { get; }

    // Timer
    private IEnumerator _wobbleRoutine;

    /// <summary>
    /// Normal fires at once; Directed waits for a direction from the next attack click;
    /// Uninterruptable fires at once but blocks attacks and keeps power invincibility until the
    /// power timeline ends.
    /// </summary>
    public enum PowerType
    {
        Normal,
        Directed,
        Uninterruptable
    }

    #region Properties
    /// <summary>
    /// Per-wave requests raised by the RepeatWave and SkipWave mutations; LoadDataFromBattleBlob
    /// clears them when their once-per-run guard is restored.
    /// </summary>
    public bool repeatThisWave { get; set; }
    public bool skipThisWave { get; set; }
    public MapManager.Spawner currentlyFacingSpawner { get; protected set; }
    /// <summary>
    /// When true, FixedUpdate holds the power cooldown and gizmo timers; set on new game, death,
    /// victory, tutorial powers and wave end, and cleared at wave start, revive and the tutorial
    /// step at four kills.
    /// </summary>
    public bool areBeastTimersStopped { get; private set; }
    public bool isPowerActive { get; protected set; }
    public int bestComboThisRun { get; private set; }
    public int botsDestroyedThisRun { get; private set; }
    public int rampageCount { get; protected set; }
    public float bonusDamage { get; protected set; }
    public bool isBerserk { get; protected set; }
    public bool isMissPreventActive { get; set; }
    public bool hasRevivedThisEscape { get; private set; }

    /// <summary>
    /// Attacks alternate sides through StartAttack, and ChangeDirection picks a random side when
    /// the faced spawner changes.
    /// </summary>
    public bool isLeftAttack
    {
        get { return _isLeftAttack; }
        protected set
        {
            // Swapping the runtime controller selects the left or right attack animations; if
            // either override controller is unassigned, only the flag changes.
            if (animatorLeft != null && animatorRight != null)
            {
                this.mainAnimator.runtimeAnimatorController = value ? animatorLeft : animatorRight;
            }
            _isLeftAttack = value;
        }
    }

    public bool hasRepeatedWave
    {
        get { return _hasRepeatedWave; }
    }
    public bool hasKeptComboThisWave { get; private set; }
    public bool hasUsedPowerThisWave { get; private set; }
    public int bestComboThisWave { get; private set; }
    public bool hasTakenDamageThisWave { get; private set; }

    public PowerType powerType
    {
        get { return this._powerType; }
        protected set { this._powerType = value; }
    }

    public int maxHealth
    {
        // Total is the base value plus summed IncreaseMaxHealth mutations cast to int, so adding
        // such a mutation raises the maximum without touching _maxHealth.
        get { return this._maxHealth + (int)GetTotalMutationValue(Mutation.BehaviorType.IncreaseMaxHealth); }
        protected set
        {
            this._maxHealth = value;
            // Setting stores only the base, then lowers current health through the health setter
            // if it is above the new value, so the drop takes the damage path and has no effect
            // while invincible.
            if (this.health > value)
            {
                this.health = value;
            }
        }
    }

    public float startingDamage
    {
        get { return this._startingDamage; }
        protected set { this._startingDamage = value; }
    }

    public float damage
    {
        get {
            // Only the DamageUpFromDamage total is multiplied by missing health; e.g. starting
            // 100, IncreaseDamage 20, DamageUpFromDamage 10, max 5 and health 2 give 100 + 20 +
            // 10*3 = 150, plus serum and bonus damage, with a floor of 1.
            return Mathf.Max(1,startingDamage + GetTotalMutationValue(Mutation.BehaviorType.IncreaseDamage)
                + GetTotalMutationValue(Mutation.BehaviorType.DamageUpFromDamage)
                * (this.maxHealth - this.health) + this._strengthSerumDamage + bonusDamage); }
    }

    public float basePowerCooldown
    {
        get { return this._basePowerCooldown; }
        protected set { this._basePowerCooldown = value; }
    }

    public float powerDuration { get; protected set; }

    public float critChance
    {
        // Base chance is 0, so e.g. two serum stacks (20) plus 5 from mutations give 25, and
        // negative mutation totals cannot push it below 0.
        get { return Mathf.Max(0.0f,Base_Critical_Chance + GetTotalMutationValue(Mutation.BehaviorType.IncreaseCritChance) + this._strengthSerumCrit); }
    }

    public float critPower
    {
        // Base power of 2 plus IncreaseCritPower mutations, floored at 1 so negative totals never
        // make a crit weaker than a normal hit.
        get { return Mathf.Max(1,Base_Critical_Power + GetTotalMutationValue(Mutation.BehaviorType.IncreaseCritPower)); }
    }

    public float powerCooldown
    {
        // Reduction is subtracted from the stored cooldown with a floor of 1 second; e.g. 20 minus
        // 25 of CooldownReduction gives 1, which also keeps the division in currentPowerCooldown
        // defined.
        get { return Mathf.Max(1,_powerCooldown - GetTotalMutationValue(Mutation.BehaviorType.CooldownReduction)); }
        protected set { this._powerCooldown = value; }
    }

    public float knockback
    {
        // KnockbackPercent is a fraction added to 1; e.g. base 2 with 0.5 from mutations gives 2 *
        // 1.5 = 3, floored at 0.
        get { return Mathf.Max(0,_knockback * (1 + GetTotalMutationValue(Mutation.BehaviorType.KnockbackPercent))); }
        protected set { this._knockback = value; }
    }

    public float hitInvincibilityTime
    {
        // Read once per hit by HitInvincibilityRoutine, so mutations added during a window take
        // effect on the next hit.
        get { return this._hitInvincibilityTime + GetTotalMutationValue(Mutation.BehaviorType.HitInvincibility); }
    }

    public float currentPowerCooldown
    {
        get
        {
            return this._currentPowerCooldown;
        }

        protected set
        {
            // The ready sound and particle play only on the crossing from cooling down to ready,
            // tested on the raw value before the clamp, so repeated sets at 0 stay silent.
            if (this._currentPowerCooldown > 0 && value <= 0)
            {
                AudioManager.instance.PlaySound(AudioManager.instance.beastPowerReady);
                ParticleManager.instance.CreateParticleOnBeast(ParticleManager.ParticleType.PowerReady, MapManager.MapLoader.High);
            }
            this._currentPowerCooldown = value;
            // Clamped to 0..powerCooldown, then the power button mask shows the remaining
            // fraction; e.g. 5 of 20 seconds left shows 0.25.
            this._currentPowerCooldown = Mathf.Clamp(this._currentPowerCooldown, 0, this.powerCooldown);

            float percentDone = this._currentPowerCooldown / this.powerCooldown;
            BattleControlsUIManager.instance.UpdateBeastPowerButtonMask(percentDone, this._currentPowerCooldown);
        }
    }

    protected float currentPowerDuration
    {
        get
        {
            return this._currentPowerDuration;
        }

        set
        {
            this._currentPowerDuration = value;
            // Only the lower bound is clamped, so the duration never goes negative.
            this._currentPowerDuration = Mathf.Clamp(this._currentPowerDuration, 0, float.MaxValue);

            // Update the UI cooldown
            if (isPowerActive && this.powerDuration > 0)
            {
                // Fraction of the power already used; e.g. duration 5 with 2 left shows 0.6; the
                // powerDuration check keeps the division away from 0.
                float percentDone = 1 - (this._currentPowerDuration / this.powerDuration);
                BattleControlsUIManager.instance.UpdateBeastPowerButtonMask(percentDone, this._currentPowerDuration);
            }
        }
    }

    public int health
    {
        get { return this._health; }
        set
        {
            bool valueChanged = false;
            // Damage path, taken only for a lower value while not invincible; while invincible a
            // lower value matches neither branch, so health and events stay unchanged.
            if (value < this._health && !isInvincible)
            {
                // A shield takes the whole hit: it detonates and the setter returns with health,
                // combo and rampage untouched and no event raised.
                if (isShielded)
                {
                    DetonateShield();
                    return;
                }
                hasTakenDamageThisWave = true;
                MapManager.instance.ShowDamage();
                MapManager.instance.Shake(1, 0.35f);
                // Any accepted damage breaks the combo, unless NoComboBreak applies, and ends the
                // rampage, which can still pay its bonus.
                ResetComboOnDamage();

                EndRampage();

                // For a surviving hit, reaching exactly 1 hp runs the low-hp mutations first; then
                // sound, damage mutations, and the hurt animation with its invincibility window
                // follow.
                if (value > 0)
                {
                    if (value == 1)
                    {
                        DoOneHpActions();
                    }

                    AudioManager.instance.PlaySound(takeDamageClip, 1, 1, 0.9f, 1.1f);

                    DoDamageMutationActions();

                    ShowBeastTakingDamage();
                }
                else if (this._health > 0 && value <= 0)
                {
                    // Die runs only on the crossing from alive to not alive, so further damage at
                    // 0 hp changes nothing but the stored value, which is clamped back to 0.
                    Die();
                }
                valueChanged = true;
            }
            else if (value > this._health)
            {
                // Any rise above 1 hp removes the low-hp aura.
                if (value > 1)
                {
                    ObjectPool.Recycle(this._lowHpAuraGizmo);
                }
                // onHealthIncrease reports the raw difference before clamping and only when the
                // beast was alive; e.g. 3 to 10 with max 5 reports 7 and stores 5, while a revive
                // from 0 raises only onHealthChange.
                if (this._health > 0)
                {
                    if (Beast.onHealthIncrease != null)
                    {
                        Beast.onHealthIncrease(value - this._health);
                    }
                }
                valueChanged = true;
            }

            if (valueChanged)
            {
                // Overkill stores 0 and overheal stores maxHealth, and listeners receive the
                // clamped value with the current maximum.
                this._health = Mathf.Clamp(value, 0, maxHealth);
                if (Beast.onHealthChange != null)
                {
                    Beast.onHealthChange(this._health, maxHealth);
                }
            }
        }
    }

    public int scrap
    {
        get { return this._scrap; }
        protected set
        {
            // The event is raised on every set, even when the value is unchanged, with the new
            // value first and the old one second.
            int originalScrap = this._scrap;
            this._scrap = value;
            if (Beast.onScrapChange != null)
            {
                Beast.onScrapChange(value, originalScrap);
            }
        }
    }

    public int comboCount
    {
        get { return this._comboCount; }
        private set
        {
            // onComboChange and the bouncy-bomb check run only when the value actually changes, so
            // resetting an already-zero combo is silent.
            if (this._comboCount != value)
            {
                if (Beast.onComboChange != null)
                {
                    Beast.onComboChange(value);
                }
                // Remainder uses the summed OrbiterBouncerCombo value; with 10, combos 10, 20 and
                // 30 each spawn two bouncy bombs. With no such mutation the divisor is 0, the
                // float remainder is NaN and the test fails, so nothing spawns.
                if (value != 0 && value % GetTotalMutationValue(Mutation.BehaviorType.OrbiterBouncerCombo) == 0)
                {
                    SpawnBouncyBombs(2, MapManager.MapLoader.High);
                }
            }
            this._comboCount = value;

            // Check for Combo Records
            if (value > this.bestComboThisRun)
            {
                this.bestComboThisRun = value;
            }
            if (value > this.bestComboThisWave)
            {
                this.bestComboThisWave = value;
            }
        }
    }

    public bool isAlive
    {
        get { return this._health > 0; }
    }

    public int strengthSerumStacks
    {
        get { return this._strengthSerumStacks; }
        // Each stack adds 30 damage and 10 crit chance; e.g. 2 stacks give +60 damage and +20 crit
        // chance. Setting 0, as at the end of each wave, removes both.
        set
        {
            this._strengthSerumStacks = value;
            this._strengthSerumDamage = 30 * value;
            this._strengthSerumCrit = 10 * value;
        }
    }

    public AudioClip GetRandomHitClip()
    {
        return EpicRandom.GetRandomElementOfList<AudioClip>(this.hitClips);
    }

    public AudioClip GetCritClip()
    {
        return this.critClip;
    }

    public bool isShielded
    {
        get { return this._isShielded; }
        set { this._isShielded = value; }
    }

    public BeastData beastData
    {
        // Looked up from BeastDataManager on every access rather than cached.
        get { return BeastDataManager.instance.GetBeastDataByType(this.beastType); }
    }

    protected bool isInvincible
    {
        get { return this._isInvincibleFromHit || this._isInvincibleFromPower || this._isInvincibleFromRevive; }
    }

    /// <summary>
    /// Called before the give-up death so the forced drop to 0 hp is not blocked by any
    /// invincibility source.
    /// </summary>
    protected void ResetInvincibility()
    {
        this._isInvincibleFromHit = false;
        this._isInvincibleFromPower = false;
        this._isInvincibleFromRevive = false;
    }
    #endregion

    #region Mutation
    /// <summary>
    /// Mutation ids in order of addition, duplicates included, for LoadDataFromBattleBlob to
    /// replay.
    /// </summary>
    public List<int> GetActiveMutationsForSave()
    {
        List<int> activeMutations = new List<int>();
        foreach (Mutation mutation in this._activeMutations)
        {
            activeMutations.Add((int)mutation.mutId);
        }
        return activeMutations;
    }

    public int GetActiveMutationCount()
    {
        return this._activeMutations.Count;
    }
    #endregion

    #region MonoBehaviours
    protected virtual void Awake()
    {
        // Starts with the weapon type set in the inspector; FrameEventCreateWeapon fires whatever
        // SetWeapon last stored.
        this.SetWeapon(this.weaponType);
    }

    // Handle Events Here
    protected virtual void OnEnable()
    {
        // Every subscription here is removed in OnDisable, so a disabled or destroyed beast stops
        // receiving clicks and game events.
        BattleControlsUIManager.onAttackClick += HandleClick_BattleControls_Attack;
        BattleControlsUIManager.onBeastPowerClick += HandleClick_BattleControls_BeastPower;
        PauseUIManager.onClickGiveUp += HandleClick_Settings_Quit;
        LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;
        Enemy.onGetCrit += HandleEvent_Enemy_GetCrit;
        Enemy.onDeath += HandleEvent_Enemy_Death;
        Mutation.onMutationSelect += HandleEvent_MutationSelect;
        GameManager.onEndGameCleanup += HandleEvent_GameManager_EndGameCleanup;
        WaveManager.onWaveStart += HandleEvent_WaveManager_WaveStart;
        WaveManager.onLastEnemyKilled += HandleEvent_WaveManager_LastEnemyKilled;
        WaveManager.onTutorialProgressChange += HandleEvent_WaveManager_TutorialProgressChange;
        ReviveUIManager.onRevive += HandleEvent_ReviveManager_Revive;
        ReviveUIManager.onReviveCancel += HandleEvent_ReviveManager_ReviveCancel;
    }

    protected virtual void OnDisable()
    {
        BattleControlsUIManager.onAttackClick -= HandleClick_BattleControls_Attack;
        BattleControlsUIManager.onBeastPowerClick -= HandleClick_BattleControls_BeastPower;
        PauseUIManager.onClickGiveUp -= HandleClick_Settings_Quit;
        LoadingDoorsUIManager.onLoadNewGame -= HandleLoad_NewGame;
        Enemy.onGetCrit -= HandleEvent_Enemy_GetCrit;
        Enemy.onDeath -= HandleEvent_Enemy_Death;
        Mutation.onMutationSelect -= HandleEvent_MutationSelect;
        GameManager.onEndGameCleanup -= HandleEvent_GameManager_EndGameCleanup;
        WaveManager.onWaveStart -= this.HandleEvent_WaveManager_WaveStart;
        WaveManager.onLastEnemyKilled -= this.HandleEvent_WaveManager_LastEnemyKilled;
        WaveManager.onTutorialProgressChange -= this.HandleEvent_WaveManager_TutorialProgressChange;
        ReviveUIManager.onRevive -= HandleEvent_ReviveManager_Revive;
        ReviveUIManager.onReviveCancel -= HandleEvent_ReviveManager_ReviveCancel;
    }

    protected virtual void Update()
    {
        // The rampage window runs on frame time and keeps counting even while beast timers are
        // stopped.
        if (this._rampageTimer > 0)
        {
            this._rampageTimer -= Time.deltaTime;
            if (this._rampageTimer <= 0)
            {
                EndRampage();
            }
        }
    }

    protected virtual void FixedUpdate()
    {
        // Handle Beast Power Timer
        if (this.isPowerActive && this.currentPowerDuration > 0)
        {
            // Power duration counts down only while a power is active, and also while beast timers
            // are stopped.
            this.currentPowerDuration -= Time.fixedDeltaTime;
        }

        // Normal Timers
        if (!this.areBeastTimersStopped)
        {
            // Cooldown holds while a directed power waits for aim and while a power is active, so
            // it restarts only once the power has ended.
            if (!this._isWaitingForPowerDirection && !this.isPowerActive && this.currentPowerCooldown > 0)
            {
                this.currentPowerCooldown -= Time.fixedDeltaTime;
            }

            if (this._timedLightningCountdown > 0)
            {
                // Each expiry spawns two lightning bolts and reloads from the summed
                // TimedLightningCooldown; if that sum is 0, the countdown stays at 0 and the
                // strikes stop.
                this._timedLightningCountdown -= Time.fixedDeltaTime;
                if (this._timedLightningCountdown <= 0)
                {
                    this.SpawnRandomLightning(2);
                    this._timedLightningCountdown = GetTotalMutationValue(Mutation.BehaviorType.TimedLightningCooldown);
                }
            }

            if (this.isShielded)
            {
                // The shield expires by timer only while beast timers run; a hit ends it earlier
                // through DetonateShield.
                this._shieldDuration -= Time.fixedDeltaTime;
                if (this._shieldDuration <= 0)
                {
                    this.DestroyShield();
                }
            }

            if (this._critQuakeCooldown > 0)
            {
                this._critQuakeCooldown -= Time.fixedDeltaTime;
            }

            if (this._novaBombCooldown > 0)
            {
                this._novaBombCooldown -= Time.fixedDeltaTime;
            }
        }
    }
    #endregion

    #region Init
    private void InitStats()
    {
        BeastData beastData = BeastDataManager.instance.GetBeastDataByType(this.beastType);

        // These setters run in order: maxHealth can pull current health down, and CustomInit runs
        // last so subclasses can adjust the loaded stats.
        this.maxHealth = beastData.maxHealth;
        this.startingDamage = beastData.startingDamage;
        this.basePowerCooldown = beastData.basePowerCooldown;
        this.powerDuration = beastData.powerDuration;
        this.knockback = beastData.knockback;

        this.CustomInit();
    }

    protected virtual void CustomInit()
    {
    }
    #endregion

    #region Mutations
    public void AddMutation(Mutation newMutation)
    {
        // The mutation joins the list before its behaviors run, so derived stats such as maxHealth
        // already include it.
        this._activeMutations.Add(newMutation);

        // Handle Mutations that need to be triggered right away
        foreach (Mutation.BehaviorType behavior in newMutation.behaviors)
        {
            switch (behavior)
            {
                case Mutation.BehaviorType.IncreaseMaxHealth:
                    // Max health is derived from the list, so only listeners need telling.
                    if (Beast.onHealthChange != null) { Beast.onHealthChange(this.health, this.maxHealth); }
                    break;
                case Mutation.BehaviorType.IncreaseCurrentHealth:
                    // Goes through the health setter, so healing is clamped at maxHealth and
                    // removes the low-hp aura.
                    this.health += (int)newMutation.GetBehaviorValue(Mutation.BehaviorType.IncreaseCurrentHealth);
                    break;
                case Mutation.BehaviorType.IncreaseHealthToMax:
                    this.health = maxHealth;
                    break;
                case Mutation.BehaviorType.TimedLightningCooldown:
                    // Restarts the countdown from this mutation's own value, so the first strike
                    // comes after that delay.
                    _timedLightningCountdown = newMutation.GetBehaviorValue(Mutation.BehaviorType.TimedLightningCooldown);
                    break;
                case Mutation.BehaviorType.MoreHealthBots:
                    WaveManager.instance.healthBotsLeftThisWave++;
                    WaveManager.instance.SetNumSpawnsTilHealthBot();
                    break;
                // Low-hp mutations taken while already at 1 hp apply at once; otherwise
                // DoOneHpActions applies them when health next drops to 1.
                case Mutation.BehaviorType.LowHpShield:
                    if (health == 1)
                    {
                        ActivateShield(GetTotalMutationValue(Mutation.BehaviorType.LowHpShieldDuration));
                    }
                    break;
                case Mutation.BehaviorType.LowHpDamage:
                    if (health == 1)
                    {
                        CreateLowHpAura();
                    }
                    break;
            }
        }
    }

    public float GetTotalMutationValue(Mutation.BehaviorType behavior)
    {
        // Sums the behavior's value over all active mutations; it returns 0 when none has it,
        // which many callers use as an off switch.
        float totalValue = 0;
        for (int i = 0; i < this._activeMutations.Count; i++)
        {
            totalValue += this._activeMutations[i].GetBehaviorValue(behavior);
        }
        return totalValue;
    }

    /// <summary>
    /// True if any active mutation has the behavior, even one whose value is 0.
    /// </summary>
    public bool HasMutationWithBehavior(Mutation.BehaviorType behavior)
    {
        return _activeMutations.Any(mutation => mutation.HasBehavior(behavior));
    }

    /// <summary>
    /// Only pools assets for the debug starting mutations and the beast's battle and beast
    /// mutations; EquipStartingMutations applies them when wave 1 starts.
    /// </summary>
    private void LoadStartingMutations()
    {
        if (EpicDebug.Starting_Mutations != null)
        {
            for (int i = 0; i < EpicDebug.Starting_Mutations.Count; i++)
            {
                Mutation currentMutation = MutationManager.instance.GetMutationById(EpicDebug.Starting_Mutations[i]);
                currentMutation.PoolMutationAssets();
            }
        }

        if (this.beastData.battleMutation != null)
        {
            this.beastData.battleMutation.PoolMutationAssets();
        }
        if (this.beastData.beastMutation != null)
        {
            this.beastData.beastMutation.PoolMutationAssets();
        }
    }

    /// <summary>
    /// Runs each mutation's preview then confirm actions, the same pair LoadDataFromBattleBlob uses
    /// to restore saved mutations.
    /// </summary>
    private void EquipStartingMutations()
    {
        if (EpicDebug.Starting_Mutations != null)
        {
            for (int i = 0; i < EpicDebug.Starting_Mutations.Count; i++)
            {
                Mutation currentMutation = MutationManager.instance.GetMutationById(EpicDebug.Starting_Mutations[i]);
                currentMutation.DoPreviewActions();
                currentMutation.DoConfirmActions();
            }
        }

        if (this.beastData.battleMutation != null)
        {
            this.beastData.battleMutation.DoPreviewActions();
            this.beastData.battleMutation.DoConfirmActions();
        }
        if (this.beastData.beastMutation != null)
        {
            this.beastData.beastMutation.DoPreviewActions();
            this.beastData.beastMutation.DoConfirmActions();
        }
    }
    #endregion

    #region Beast Gizmos
    /* Gizmo creators and spawning */
    public void SpawnRandomLightning(int lightningCount)
    {
        // Each bolt picks its own random lane, then sits 5 to 9 units from the beast with a random
        // lane offset.
        for (int i = 0; i < lightningCount; i++)
        {
            MapManager.Spawner spawner = MapManager.instance.GetRandomLaneSpawner();
            GameObject gizmoLightning = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.Lightning);
            Vector2 spawnPoint = MapManager.instance.GetSpawnLocalPosition(spawner);
            MapManager.instance.ParentObjectToLoader(gizmoLightning, MapManager.MapLoader.Low, spawnPoint, Quaternion.identity);
            gizmoLightning.PlaceAtDistanceFromBeast(EpicRandom.Range(5f, 9f), MapManager.instance.GetRandomLaneOffset(spawner));
        }
    }

    /// <summary>
    /// Starts at a random lane and steps to the next lane after each mine, so mines spread around
    /// the beast; all sit 8 units out.
    /// </summary>
    public List<GameObject> SpawnRandomMines(int mineCount, MapManager.MapLoader mapLoader = MapManager.MapLoader.Low)
    {
        List<GameObject> mines = new List<GameObject>();
        MapManager.Spawner spawner = MapManager.instance.GetRandomLaneSpawner();
        for (int i = 0; i < mineCount; i++)
        {
            GameObject gizmoMine = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.Mine);
            mines.Add(gizmoMine);
            Vector2 spawnPoint = MapManager.instance.GetSpawnLocalPosition(spawner);
            MapManager.instance.ParentObjectToLoader(gizmoMine, mapLoader, spawnPoint, Quaternion.identity);
            gizmoMine.PlaceAtDistanceFromBeast(8, MapManager.instance.GetRandomLaneOffset(spawner));
            spawner = MapManager.instance.GetNextLaneSpawner(spawner);
        }
        return mines;
    }

    public List<GameObject> SpawnRandomScuttlebugs(int bugCount, MapManager.MapLoader mapLoader = MapManager.MapLoader.Low)
    {
        List<GameObject> scuttlebugs = new List<GameObject>();
        MapManager.Spawner spawner = MapManager.instance.GetRandomLaneSpawner();
        for (int i = 0; i < bugCount; i++)
        {
            GameObject gizmoScuttlebug = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.Scuttlebug);
            scuttlebugs.Add(gizmoScuttlebug);
            Vector2 spawnPoint = MapManager.instance.GetSpawnLocalPosition(spawner);
            MapManager.instance.ParentObjectToLoader(gizmoScuttlebug, mapLoader, spawnPoint, Quaternion.identity);
            // Bugs sit 2.5 units from the beast facing outward, each carrying the summed
            // SpecialScuttlebugDamage and its spawn point.
            gizmoScuttlebug.PlaceAtDistanceFromBeast(2.5f, new Vector2());
            gizmoScuttlebug.FaceAwayFromBeast(new Vector2());
            GizmoScuttlebug gizmoScuttlebugScript = gizmoScuttlebug.GetComponent<GizmoScuttlebug>();
            gizmoScuttlebugScript.Init(GetTotalMutationValue(Mutation.BehaviorType.SpecialScuttlebugDamage), spawnPoint);
            spawner = MapManager.instance.GetNextLaneSpawner(spawner);
        }
        return scuttlebugs;
    }

    public List<GameObject> SpawnRandomBombOrbiters(int orbiterCount, MapManager.MapLoader mapLoader = MapManager.MapLoader.High)
    {
        List<GameObject> bombOrbiters = new List<GameObject>();
        // Orbiters are placed 90 degrees apart starting at 0, so four fill the circle and a fifth
        // lands back at 0.
        int angle = 0;
        Vector3 topSpawnPoint = MapManager.instance.GetSpawnLocalPosition(MapManager.Spawner.Top);
        for (int i = 0; i < orbiterCount; i++)
        {
            GameObject gizmoOrbiterBomb = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.OrbiterBomb);
            bombOrbiters.Add(gizmoOrbiterBomb);
            MapManager.instance.ParentObjectToLoader(gizmoOrbiterBomb, mapLoader, topSpawnPoint, Quaternion.identity);
            gizmoOrbiterBomb.PlaceAtAngleAroundBeast(angle);
            angle = angle + 90;
        }
        return bombOrbiters;
    }

    public List<GameObject> SpawnBouncyBombs(int bombCount, MapManager.MapLoader mapLoader = MapManager.MapLoader.High)
    {
        List<GameObject> bouncyBombs = new List<GameObject>();
        for (int i = 0; i < bombCount; i++)
        {
            GameObject gizmo = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.OrbiterBouncer);
            bouncyBombs.Add(gizmo);
            // Each bomb keeps its own local position when parented to the loader.
            MapManager.instance.ParentObjectToLoader(gizmo, mapLoader, gizmo.transform.localPosition, Quaternion.identity);
        }
        return bouncyBombs;
    }

    public void SpawnThornsAroundBeast()
    {
        // Four thorns, one per lane starting at upper left, each 3.5 units from the beast and
        // facing it.
        MapManager.Spawner spawner = MapManager.Spawner.UpperLeft;
        for (int i = 0; i < 4; i++)
        {
            GameObject gizmoThorns = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.Thorns);
            gizmoThorns.transform.localPosition = MapManager.instance.GetSpawnLocalPosition(spawner);
            gizmoThorns.PlaceAtDistanceFromBeast(3.5f, new Vector2());
            MapManager.instance.ParentObjectToLoader(gizmoThorns, MapManager.MapLoader.Low, gizmoThorns.transform.localPosition, Quaternion.identity, true, true);
            gizmoThorns.FaceBeast(new Vector2());
            spawner = MapManager.instance.GetNextLaneSpawner(spawner);
        }
    }

    public void SpawnExplosionAroundBeast()
    {
        // Explosion placed at the beast on the low loader.
        GameObject gizmoExplosion = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.SalamancerExplode);
        MapManager.instance.ParentObjectToLoaderAtBeast(gizmoExplosion, MapManager.MapLoader.Low);
    }

    public List<GameObject> SpawnRandomWeaknessPools(int poolCount, MapManager.MapLoader mapLoader = MapManager.MapLoader.Lowest)
    {
        List<GameObject> pools = new List<GameObject>();
        MapManager.Spawner spawner = MapManager.instance.GetRandomLaneSpawner();
        for (int i = 0; i < poolCount; i++)
        {
            GameObject gizmoWeaknessPool = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.WeaknessPool);
            pools.Add(gizmoWeaknessPool);
            Vector2 spawnPoint = MapManager.instance.GetSpawnLocalPosition(spawner);
            MapManager.instance.ParentObjectToLoader(gizmoWeaknessPool, mapLoader, spawnPoint, Quaternion.identity);
            gizmoWeaknessPool.PlaceAtDistanceFromBeast(7, new Vector2());
            spawner = MapManager.instance.GetNextLaneSpawner(spawner);
        }
        return pools;
    }

    public void CreateLowHpAura()
    {
        // Parented to the active beast object so it follows the beast; the health setter recycles
        // it once health rises above 1.
        this._lowHpAuraGizmo = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.AuraLowHpDamage);
        MapManager.instance.ParentObjectToLoaderAtBeast(this._lowHpAuraGizmo, MapManager.MapLoader.Low);
        this._lowHpAuraGizmo.transform.SetParent(GameManager.instance.activeBeastObject.transform, true);
    }

    public void SpawnMaxHpBlast(Vector2 spawnLocation)
    {
        GameObject gizmo = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.MaxHpBlast);
        MapManager.instance.ParentObjectToLoader(gizmo, MapManager.MapLoader.Gizmo, spawnLocation, Quaternion.identity, false, false);
        GizmoMaxHpBlast gizmoScript = gizmo.GetComponent<GizmoMaxHpBlast>();
        // Blast damage is the summed MaxHpBlastDamage at the moment of spawning.
        gizmoScript.Init(GetTotalMutationValue(Mutation.BehaviorType.MaxHpBlastDamage));
    }

    public void SpawnNovaBomb(Vector2 enemyPosition)
    {
        // Gated by its own cooldown, which restarts from the summed NovaBombCooldown and is
        // lowered by FixedUpdate; calls during the cooldown do nothing.
        if (this._novaBombCooldown <= 0)
        {
            this._novaBombCooldown = GetTotalMutationValue(Mutation.BehaviorType.NovaBombCooldown);

            GameObject gizmo = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.NovaBomb);
            MapManager.instance.ParentObjectToLoader(gizmo, MapManager.MapLoader.Gizmo, enemyPosition, Quaternion.identity, false, false);
            gizmo.PlaceAtDistanceFromBeast(6, new Vector2());
        }
    }
    #endregion

    #region Combat Methods
    protected virtual void AttackMiss()
    {
        // With miss prevention active, a miss keeps combo and rampage and only plays the sound.
        if (!isMissPreventActive)
        {
            this.comboCount = 0;
            this.hasKeptComboThisWave = false;
            this.EndRampage();
        }
        AudioManager.instance.PlaySound(missClip, 1, 1, 0.9f, 1.3f);
    }

    private void AttemptBeastPower()
    {
        // Only fires when the cooldown has fully run out.
        if (this.currentPowerCooldown <= 0)
        {
            if (WaveManager.instance.isTutorialWave)
            {
                // In tutorial waves the cooldown is reset to the base value and popups are
                // cleared.
                this.powerCooldown = this.basePowerCooldown;
                PopupUIManager.instance.DestroyPopups();
            }
            if (this.powerType == PowerType.Directed)
            {
                // A directed power starts its cooldown now but fires only on the next attack
                // click, which supplies the direction.
                this.currentPowerCooldown = this.powerCooldown;
                this._isWaitingForPowerDirection = true;
            }
            else
            {
                if (this.powerType == PowerType.Uninterruptable)
                {
                    this._isPowerUninterruptable = true;
                }
                this.BeastPower();
            }
        }
    }

    protected virtual void BeastPower()
    {
        // Restarts cooldown and duration, refreshes the rampage window and starts power
        // invincibility, while the mutation gizmos come one second later.
        currentPowerCooldown = powerCooldown;
        currentPowerDuration = powerDuration;
        hasUsedPowerThisWave = true;
        ResetRampageTimer();
        TriggerAnimation(AnimationTrigger.Power);
        AudioManager.instance.PlaySound(this.usePowerClip);
        StartCoroutine(BeastPowerInvincibilityRoutine());
        StartCoroutine(DoDelayedBeastPowerActions());
        if (WaveManager.instance.isTutorialWave)
        {
            // Tutorial powers freeze beast timers until the tutorial step at four kills restarts
            // them.
            this.areBeastTimersStopped = true;
        }

        if (Beast.onBeastPower != null)
        {
            Beast.onBeastPower();
        }
    }

    public void CompleteAttack(bool didWeaponHit)
    {
        // A hit refreshes the rampage window; a miss goes through AttackMiss.
        if (didWeaponHit)
        {
            this.ResetRampageTimer();
        }
        else
        {
            this.AttackMiss();
        }
    }

    private void ResetRampageTimer()
    {
        // Scaled by the summed IncreaseRampageTimer; e.g. 0.5 gives 0.3 * 1.5 = 0.45 seconds.
        this._rampageTimer = Rampage_Time_Limit * (1 + GetTotalMutationValue(Mutation.BehaviorType.IncreaseRampageTimer));
    }
    #endregion

    #region Victory
    public void DoVictoryActions()
    {
        // Stops timers, clears the combo and turns the beast to face down over 0.3 seconds.
        this.areBeastTimersStopped = true;
        this.comboCount = 0;
        StartCoroutine(RotateDownRoutine(0.3f));
    }

    public void DoLastEnemyKilledActions()
    {
        StartCoroutine(LastEnemyKilledRoutine());
    }

    public void DoWaveInitActions()
    {
        StartCoroutine(WaveInitRoutine());
    }

    protected void ResetComboOnDamage()
    {
        // With any NoComboBreak value, damage keeps the combo and the wave's kept-combo flag.
        if (GetTotalMutationValue(Mutation.BehaviorType.NoComboBreak) == 0)
        {
            this.comboCount = 0;
            this.hasKeptComboThisWave = false;
        }
    }
    #endregion

    #region Rampage
    protected void EndRampage()
    {
        // The count is cleared before the threshold check, so every end closes the rampage whether
        // or not it pays.
        int rampageCountToUse = rampageCount;
        rampageCount = 0;

        if (rampageCountToUse < Minimum_Rampage_For_Bonus)
        {
            return;
        }

        // E.g. 6 kills with IncreaseRampageScrap 0.2: floor(250 * 1.2) = 300 per kill, 1800 in
        // total, then scaled by the difficulty multiplier and rounded before being added.
        int bonusScrap = Mathf.FloorToInt(Scrap_Per_Rampage_Kill * (1 + GetTotalMutationValue(Mutation.BehaviorType.IncreaseRampageScrap)));
        int totalBonus = bonusScrap * rampageCountToUse;
        totalBonus = Mathf.RoundToInt(totalBonus * DifficultyHelper.GetScrapMultiplier());
        scrap += totalBonus;

        if (Beast.onRampageEnd != null)
        {
            Beast.onRampageEnd(rampageCountToUse, totalBonus);
        }
    }
    #endregion

    #region Attacking and Collision
    public virtual void FrameEventPowerEndOfTimeline()
    {
        TriggerAnimation(AnimationTrigger.Idle);

        // Ends an uninterruptable power's invincibility and lets attacks through again.
        if (this.powerType == PowerType.Uninterruptable)
        {
            this._isInvincibleFromPower = false;
            this._isPowerUninterruptable = false;
        }
    }

    public virtual void FrameEventPowerAttackEndOfTimeLine()
    {
        TriggerAnimation(AnimationTrigger.Idle);
    }

    #region Weapon
    public void FrameEventCreateWeapon()
    {
        this.FireWeapon(this._currentWeaponType);
    }

    public void FireWeapon(WeaponManager.BeastWeaponType newWeaponType)
    {
        GameObject weapon = WeaponManager.instance.CreateBeastWeapon(newWeaponType);
        // The weapon spawns where the beast's weapon loader is, converted into the weapon loader's
        // local space, with the beast's local rotation.
        Vector3 weaponSpawnPosition = EpicUtils.ConvertWorldPositionToLocal(this.weaponLoader.transform.position, MapManager.instance.loaderWeapon.transform);
        MapManager.instance.ParentObjectToLoader(weapon, MapManager.MapLoader.Weapon, weaponSpawnPosition, transform.localRotation);

        Animator weaponAnimator = weapon.GetComponent<Animator>();
        if (weaponAnimator != null)
        {
            // The Fire trigger is set only on weapons that have an Animator.
            weaponAnimator.SetTrigger("Fire");
        }
        weapon.GetComponent<BeastWeapon>().CustomSpawnLogic();
    }

    public virtual void FrameEventPower1()
    {
    }

    public virtual void FrameEventPower2()
    {
    }

    protected void SetWeapon(WeaponManager.BeastWeaponType newWeaponType)
    {
        this._currentWeaponType = newWeaponType;
    }
    #endregion

    #region Attack
    protected virtual void StartAttack()
    {
        // Flipping the side each time makes consecutive attacks alternate left and right.
        this.isLeftAttack = !this.isLeftAttack;
        TriggerAnimation(AnimationTrigger.Attack);
    }
    #endregion
    #endregion

    #region Shield
    private void ActivateShield(float duration)
    {
        // An active shield is not stacked: it only takes the longer duration; e.g. 2 seconds left
        // and a new 5 leave 5.
        if (isShielded)
        {
            if (duration > this._shieldDuration)
            {
                this._shieldDuration = duration;
            }
            return;
        }
        isShielded = true;
        this._shieldObject = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.Shield);
        MapManager.instance.ParentObjectToLoaderAtBeast(this._shieldObject, MapManager.MapLoader.High);
        this._shieldObject.transform.SetParent(gameObject.transform, true);
        this._shieldDuration = duration;
        AudioManager.instance.PlaySound(AudioManager.instance.shieldClip);
    }

    private void DetonateShield()
    {
        if (isShielded)
        {
            // Clears the flag and plays the shield's attack animation with a burst gizmo; the
            // shield object itself is not recycled here.
            isShielded = false;
            this._shieldObject.GetComponent<Animator>().SetTrigger("Attack");
            GameObject explode = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.ShieldBurst);
            MapManager.instance.ParentObjectToLoaderAtBeast(explode, MapManager.MapLoader.Gizmo);
        }
    }

    private void DestroyShield()
    {
        // Expiry path: recycles the shield object without a burst.
        if (isShielded)
        {
            isShielded = false;
            ObjectPool.Recycle(this._shieldObject);
        }
    }
    #endregion

    #region Direction
    public void TriggerAnimation(AnimationTrigger trigger)
    {
        if (this.mainAnimator == null)
        {
            return;
        }

        // We can skip all this if our beast just died
        if (this.health <= 0 && trigger != AnimationTrigger.Death)
        {
            return;
        }

        // This is ugly, but currently parameters are resetting and triggering unexpectedly
        this.mainAnimator.ResetTrigger("Attack");
        this.mainAnimator.ResetTrigger("Idle");
        this.mainAnimator.ResetTrigger("Power");
        this.mainAnimator.ResetTrigger("Hurt");
        this.mainAnimator.ResetTrigger("Death");
        this.mainAnimator.ResetTrigger("PowerIdle");
        this.mainAnimator.ResetTrigger("PowerAttack");
        switch (trigger)
        {
            case AnimationTrigger.Attack:
                this.mainAnimator.SetTrigger("Attack");
                break;
            case AnimationTrigger.Idle:
                this.mainAnimator.SetTrigger("Idle");
                break;
            case AnimationTrigger.Power:
                this.mainAnimator.SetTrigger("Power");
                break;
            case AnimationTrigger.Hurt:
                this.mainAnimator.SetTrigger("Hurt");
                break;
            case AnimationTrigger.Death:
                this.mainAnimator.SetTrigger("Death");
                break;
            case AnimationTrigger.PowerIdle:
                this.mainAnimator.SetTrigger("PowerIdle");
                break;
            case AnimationTrigger.PowerAttack:
                this.mainAnimator.SetTrigger("PowerAttack");
                break;
        }
    }

    protected void ChangeDirection(EpicConstants.BeastDirection direction)
    {
        MapManager.Spawner spawner = MapManager.Spawner.Central;
        switch (direction)
        {
            case EpicConstants.BeastDirection.UpperLeft:
                spawner = MapManager.Spawner.UpperLeft;
                // Each direction maps to a spawner and a z rotation; Down faces the central
                // spawner at 0 degrees.
                this.transform.eulerAngles = new Vector3(0, 0, -135);
                break;
            case EpicConstants.BeastDirection.UpperRight:
                spawner = MapManager.Spawner.UpperRight;
                this.transform.eulerAngles = new Vector3(0, 0, 135);
                break;
            case EpicConstants.BeastDirection.LowerLeft:
                spawner = MapManager.Spawner.LowerLeft;
                this.transform.eulerAngles = new Vector3(0, 0, -45);
                break;
            case EpicConstants.BeastDirection.LowerRight:
                spawner = MapManager.Spawner.LowerRight;
                this.transform.eulerAngles = new Vector3(0, 0, 45);
                break;
            case EpicConstants.BeastDirection.Down:
                spawner = MapManager.Spawner.Central;
                this.transform.eulerAngles = new Vector3(0, 0, 0);
                break;
        }

        // Pick a new attack side when facing a different spawner
        if (this.currentlyFacingSpawner != spawner)
        {
            // A random attack side is chosen only when the faced spawner changes.
            this.isLeftAttack = (EpicRandom.Range(0, 1) == 1);
        }

        this.currentlyFacingSpawner = spawner;
    }

    protected void ResetDirection()
    {
        // Only the rotation is reset; currentlyFacingSpawner keeps its old value.
        this.transform.eulerAngles = new Vector3(0, 0, 0);
    }
    #endregion

    #region Handle Events
    // Handle Events Here
    private void HandleClick_BattleControls_BeastPower()
    {
        AttemptBeastPower();
    }

    private void HandleClick_BattleControls_Attack(EpicConstants.BeastDirection direction)
    {
        // Can't attack if dead
        if (!isAlive)
        {
            return;
        }

        // Can't attack if using an uninterruptable power
        if (_isPowerUninterruptable)
        {
            return;
        }
        
        // The beast turns first, so a waiting directed power fires toward the clicked direction.
        ChangeDirection(direction);
        if (this._isWaitingForPowerDirection)
        {
            // The click aims the directed power instead of attacking, and a berserk beast ignores
            // ordinary attack clicks.
            BeastPower();
            this._isWaitingForPowerDirection = false;
        }
        else if (!isBerserk)
        {
            StartAttack();
        }
    }

    private void HandleEvent_Enemy_GetCrit(Enemy enemy)
    {
        // Needs a CritQuakeDamage mutation and an expired cooldown; each quake restarts the
        // cooldown from the summed CritQuakeCooldown.
        if (GetTotalMutationValue(Mutation.BehaviorType.CritQuakeDamage) > 0 && this._critQuakeCooldown <= 0)
        {
            this._critQuakeCooldown = GetTotalMutationValue(Mutation.BehaviorType.CritQuakeCooldown);

            GameObject explode = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.FrogzardCritQuake);
            MapManager.instance.ParentObjectToLoaderAtBeast(explode, MapManager.MapLoader.Gizmo);
        }
    }

    private void HandleEvent_Enemy_Death(DelegateParams.EnemyDeath deathParams)
    {
        // Only deaths that pay scrap count.
        if (deathParams.scrap > 0)
        {
            // Scientist kills pay scrap and count as bots destroyed, but add nothing to combo or
            // rampage.
            if (deathParams.enemy.enemyType != EnemyManager.EnemyType.Scientist)
            {
                this.comboCount += 1;
                this.ResetRampageTimer();
                this.rampageCount += 1;
            }
            this.botsDestroyedThisRun++;
            this.scrap += deathParams.scrap;

            float increaseCooldownPercent = GetTotalMutationValue(Mutation.BehaviorType.CooldownOnKills);
            if (increaseCooldownPercent > 0)
            {
                // CooldownOnKills is a percentage of the full cooldown; e.g. 5 with a 20 second
                // cooldown takes 1 second off per kill.
                this.currentPowerCooldown -= this.powerCooldown * (increaseCooldownPercent / 100);
            }
        }
    }

    public void ApplyDamage(int damageTaken)
    {
        // Goes through the health setter, so shields, invincibility and death apply.
        this.health -= damageTaken;
    }

    private void HandleEvent_MutationSelect(Mutation mutation)
    {
        this.AddMutation(mutation);
    }

    private void HandleLoad_NewGame()
    {
        // Stats load before health is set, so health starts at this beast's own maximum.
        this.InitStats();
        mainAnimator.Play("Idle");
        this.health = maxHealth;
        this.powerCooldown = basePowerCooldown;
        // The power starts on a full cooldown, and timers stay stopped until the first wave
        // starts.
        this.currentPowerCooldown = powerCooldown;
        this.areBeastTimersStopped = true;
        this.isPowerActive = false;
        this.scrap = 0;
        this.bestComboThisRun = 0;
        this.botsDestroyedThisRun = 0;
        this._isWaitingForPowerDirection = false;
        this._timedLightningCountdown = 0;
        this._shieldDuration = 0;
        this._critQuakeCooldown = 0;
        this._novaBombCooldown = 0;
        this.isShielded = false;
        this.hasRevivedThisEscape = false;
        LoadStartingMutations();
        ResetDirection();
        ResetForNextWave();
    }

    protected virtual void HandleEvent_GameManager_EndGameCleanup()
    {
        // Mutations are cleared before the beast object is destroyed.
        this._activeMutations.Clear();
        Destroy(this.gameObject);
    }

    private void HandleEvent_WaveManager_WaveStart(int wave)
    {
        if (wave == 1)
        {
            // Starting mutations are equipped only at the start of wave 1.
            EquipStartingMutations();
        }
        // A SkipWave mutation requests a skip once per run.
        if (!this._hasSkippedWave && GetTotalMutationValue(Mutation.BehaviorType.SkipWave) > 0)
        {
            this._hasSkippedWave = true;
            this.skipThisWave = true;
        }
        this.areBeastTimersStopped = false;
        if (GetTotalMutationValue(Mutation.BehaviorType.WaveStartShield) > 0)
        {
            // WaveStartShield grants a shield with the summed WaveStartShieldDuration.
            ActivateShield(GetTotalMutationValue(Mutation.BehaviorType.WaveStartShieldDuration));
        }
        this.ResetForNextWave();
    }

    private void HandleEvent_WaveManager_LastEnemyKilled(bool forcedWaveOver)
    {
        // Strength serum lasts one wave.
        this.strengthSerumStacks = 0;
    }

    protected void ResetForNextWave()
    {
        this.comboCount = 0;
        // Kept-combo starts true each wave, and only a combo break clears it.
        this.hasKeptComboThisWave = true;
        this.hasTakenDamageThisWave = false;
        this.hasUsedPowerThisWave = false;
        this.bestComboThisWave = 0;
    }

    private void HandleEvent_WaveManager_TutorialProgressChange(int deadEnemies)
    {
        // At the fourth tutorial kill the power gets a 0.75 second cooldown and timers restart.
        if (deadEnemies == 4)
        {
            this.powerCooldown = 0.75f;
            this.currentPowerCooldown = this.powerCooldown;
            this.areBeastTimersStopped = false;
        }
    }

    private void HandleClick_Settings_Quit()
    {
        // Invincibility and the shield are cleared first so setting health to 0 cannot be blocked
        // or absorbed, and the revive flag sends Die to final death unless the debug free-revive
        // flag is set.
        ResetInvincibility();
        this.hasRevivedThisEscape = true;
        this.DestroyShield();
        this.health = 0;
    }

    private void HandleEvent_ReviveManager_Revive()
    {
        StartCoroutine(ReviveRoutine());
    }

    private void HandleEvent_ReviveManager_ReviveCancel()
    {
        // Declining a revive ends the run through onFinalDeath.
        if (onFinalDeath != null)
        {
            onFinalDeath();
        }
    }
    #endregion

    #region Mechanics
    protected void ShowBeastTakingDamage()
    {
        // Starts the hit invincibility window along with the hurt animation.
        StartCoroutine(HitInvincibilityRoutine());
        TriggerAnimation(AnimationTrigger.Hurt);
    }

    protected void DoDamageMutationActions()
    {
        // Cooldown from Damage
        float increaseCooldownPercent = GetTotalMutationValue(Mutation.BehaviorType.CooldownFromDamage);
        if (increaseCooldownPercent > 0)
        {
            // CooldownFromDamage is a fraction of the full cooldown; e.g. 0.1 with a 20 second
            // cooldown takes 2 seconds off per hit.
            this.currentPowerCooldown -= this.powerCooldown * increaseCooldownPercent;
            ParticleManager.instance.CreateParticleOnBeast(ParticleManager.ParticleType.CooldownUp, MapManager.MapLoader.High);
        }

        // Thorns
        if (GetTotalMutationValue(Mutation.BehaviorType.Thorns) > 0)
        {
            SpawnThornsAroundBeast();
        }

        // Explode
        if (GetTotalMutationValue(Mutation.BehaviorType.HealthLossExplodeDamage) > 0)
        {
            SpawnExplosionAroundBeast();
        }
    }

    protected void DoOneHpActions()
    {
        // Shielded
        if (GetTotalMutationValue(Mutation.BehaviorType.LowHpShield) > 0)
        {
            ActivateShield(GetTotalMutationValue(Mutation.BehaviorType.LowHpShieldDuration));
        }

        // Berserk
        if (HasMutationWithBehavior(Mutation.BehaviorType.LowHpDamage))
        {
            CreateLowHpAura();
        }
    }

    protected virtual void Die()
    {
        this.areBeastTimersStopped = true;
        TriggerAnimation(AnimationTrigger.Death);

        // Reads as (not revived and not survival) or the debug free-revive flag; only that case
        // offers a revive through onDeath.
        if (!hasRevivedThisEscape && !GameManager.instance.isSurvivalMode || EpicDebug.Allow_Unlimited_Free_Revives)
        {
            if (onDeath != null)
            {
                onDeath();
            }
        }
        else
        {
            if (onFinalDeath != null)
            {
                onFinalDeath();
            }
        }
    }
    #endregion

    #region Coroutines
    private IEnumerator BeastPowerInvincibilityRoutine()
    {
        this._isInvincibleFromPower = true;

        // Uninterruptable invincibility is turned off after the power is finished
        if (this.powerType != PowerType.Uninterruptable)
        {
            yield return new WaitForSeconds(1);
            this._isInvincibleFromPower = false;
        }
    }

    private IEnumerator DoDelayedBeastPowerActions()
    {
        // Mutation gizmos spawn one second after the power, each count truncated to an int; a
        // count of 0 spawns nothing.
        yield return new WaitForSeconds(1);

        int orbiterCount = (int)GetTotalMutationValue(Mutation.BehaviorType.OrbiterBombCount);
        if (orbiterCount > 0)
        {
            SpawnRandomBombOrbiters(orbiterCount);
        }

        int mineCount = (int)GetTotalMutationValue(Mutation.BehaviorType.SpecialMinesCount);
        if (mineCount > 0)
        {
            SpawnRandomMines(mineCount);
        }

        int lightningCount = (int)GetTotalMutationValue(Mutation.BehaviorType.SpecialLightningCount);
        if (lightningCount > 0)
        {
            SpawnRandomLightning(lightningCount);
        }

        int bugCount = (int)GetTotalMutationValue(Mutation.BehaviorType.SpecialScuttleBugCount);
        if (bugCount > 0)
        {
            SpawnRandomScuttlebugs(bugCount);
        }
    }

    protected IEnumerator HitInvincibilityRoutine()
    {
        this._isInvincibleFromHit = true;
        // The window length is read when the hit lands.
        yield return new WaitForSeconds(hitInvincibilityTime);
        this._isInvincibleFromHit = false;
    }

    private IEnumerator ReviveRoutine()
    {
        // Marked at once, and revive invincibility starts before the two-second wait, leaving
        // about two seconds of protection after health returns.
        this.hasRevivedThisEscape = true;
        StartCoroutine(ReviveInvincibilityRoutine());
        ParticleManager.instance.CreateParticleOnBeast(ParticleManager.ParticleType.BeastRevive, MapManager.MapLoader.High);
        yield return new EpicUtils.WaitForRealSeconds(2);
        this.areBeastTimersStopped = false;
        this.health = maxHealth;
        // The power is ready right after revive.
        this.currentPowerCooldown = 0;
        TriggerAnimation(AnimationTrigger.Idle);
        PopupUIManager.instance.CreateRevivePopup();
        if (Beast.onRevive != null)
        {
            Beast.onRevive();
        }
    }

    private IEnumerator ReviveInvincibilityRoutine()
    {
        this._isInvincibleFromRevive = true;
        yield return new EpicUtils.WaitForRealSeconds(Revive_Invincibility_Duration);
        this._isInvincibleFromRevive = false;
    }

    private IEnumerator LastEnemyKilledRoutine()
    {
        // After a one-second wait, timers stop and the combo resets.
        yield return new EpicUtils.WaitForRealSeconds(1);

        this.areBeastTimersStopped = true;
        this.comboCount = 0;

        // Check for repeats and skips first
        if (!this._hasRepeatedWave && GetTotalMutationValue(Mutation.BehaviorType.RepeatWave) > 0)
        {
            this._hasRepeatedWave = true;
            this.repeatThisWave = true;
        }
        
        // When the next wave is on a different map, the beast wobbles out to a random upper
        // corner.
        if (WaveManager.instance.currentArea.mapId != WaveManager.instance.nextArea.mapId && !this.repeatThisWave)
        {
            this._isWalkingOutOnRight = EpicRandom.Range(0, 1) == 1;
            Vector3 cornerPosition;
            if (this._isWalkingOutOnRight)
            {
                cornerPosition = MapManager.instance.GetExtendedSpawnLocalPosition(MapManager.Spawner.UpperRight);
                ChangeDirection(EpicConstants.BeastDirection.UpperRight);
                this._wobbleRoutine = WalkWobbleRoutine(EpicConstants.BeastDirection.UpperRight);
            }
            else
            {
                cornerPosition = MapManager.instance.GetExtendedSpawnLocalPosition(MapManager.Spawner.UpperLeft);
                ChangeDirection(EpicConstants.BeastDirection.UpperLeft);
                this._wobbleRoutine = WalkWobbleRoutine(EpicConstants.BeastDirection.UpperLeft);
            }
            if (this._wobbleRoutine != null)
            {
                StartCoroutine(this._wobbleRoutine);
            }

            // move it move it
            float speed = 5;
            while (transform.localPosition != cornerPosition)
            {
                Vector2 beastPosition = new Vector2(transform.localPosition.x, transform.localPosition.y);
                Vector3 newBeastPosition2D = Vector2.MoveTowards(beastPosition, cornerPosition, Time.deltaTime * speed);
                transform.localPosition = new Vector3(newBeastPosition2D.x, newBeastPosition2D.y, transform.localPosition.z);
                // Speed starts at 5 units per second and grows by 10 each second, so the walk-out
                // speeds up.
                speed += 10 * Time.deltaTime;
                yield return null;
            }
        }
        else
        {
            // On the same map, or when repeating, the beast only turns down and waits.
            StartCoroutine(RotateDownRoutine(0.35f));
            yield return new EpicUtils.WaitForRealSeconds(1.1f);
        }

        // Stop wobbling
        if (this._wobbleRoutine != null)
        {
            // The wobble stops before the next wave loads.
            StopCoroutine(this._wobbleRoutine);
            this._wobbleRoutine = null;
        }

        // Crash Out
        LoadingDoorsUIManager.instance.LoadNextWave();
    }

    /// <summary>
    /// Uses real time, so the turn runs at its set speed whatever the time scale.
    /// </summary>
    protected IEnumerator RotateDownRoutine(float duration)
    {
        Quaternion fromAngle = transform.rotation;
        Quaternion toAngle = Quaternion.Euler(Vector3.zero);

        float startTime = Time.realtimeSinceStartup;
        float percentComplete = 0;

        if (duration > 0)
        {
            while (percentComplete < 1)
            {
                transform.rotation = Quaternion.Lerp(fromAngle, toAngle, percentComplete);

                percentComplete = (Time.realtimeSinceStartup - startTime) / duration;
                percentComplete = Mathf.Clamp01(percentComplete);

                yield return null;
            }
        }

        // ChangeDirection sets 0 degrees exactly and faces the central spawner.
        this.ChangeDirection(EpicConstants.BeastDirection.Down);
    }

    /// <summary>
    /// Runs only when the map changed.
    /// </summary>
    private IEnumerator WaveInitRoutine()
    {
        if (WaveManager.instance.previousArea.mapId != WaveManager.instance.currentArea.mapId)
        {
            // Start us at the corner position and begin wobbling
            Vector3 cornerPosition;
            // The entry corner is the lower one opposite the exit corner.
            if (this._isWalkingOutOnRight)
            {
                cornerPosition = MapManager.instance.GetExtendedSpawnLocalPosition(MapManager.Spawner.LowerLeft);
                ChangeDirection(EpicConstants.BeastDirection.UpperRight);
                this._wobbleRoutine = WalkWobbleRoutine(EpicConstants.BeastDirection.UpperRight);
            }
            else
            {
                cornerPosition = MapManager.instance.GetExtendedSpawnLocalPosition(MapManager.Spawner.LowerRight);
                ChangeDirection(EpicConstants.BeastDirection.UpperLeft);
                this._wobbleRoutine = WalkWobbleRoutine(EpicConstants.BeastDirection.UpperLeft);
            }
            StartCoroutine(this._wobbleRoutine);
            transform.localPosition = new Vector3(cornerPosition.x,cornerPosition.y,transform.localPosition.z);

            // Walk in
            Vector3 centralPosition = MapManager.instance.GetSpawnLocalPosition(MapManager.Spawner.Central);
            // Walk-in starts at 18 units per second and slows by 8 each second until below 12.
            float speed = 18;
            while (transform.localPosition != centralPosition)
            {
                Vector2 beastPosition = new Vector2(transform.localPosition.x,transform.localPosition.y);
                Vector2 newBeastPosition2D = Vector2.MoveTowards(beastPosition, centralPosition, Time.deltaTime * speed);
                transform.localPosition = new Vector3(newBeastPosition2D.x, newBeastPosition2D.y, transform.localPosition.z);
                if (speed > 12)
                {
                    speed -= 8 * Time.deltaTime;
                }
                yield return null;
            }
            // Frames pass before the wobble stops and before the turn down starts.
            yield return null;
            StopCoroutine(this._wobbleRoutine);
            this._wobbleRoutine = null;
            yield return null;
            this.StartCoroutine(this.RotateDownRoutine(0.35f));
        }
    }

    private IEnumerator WalkWobbleRoutine(EpicConstants.BeastDirection direction)
    {
        // Swings between two angles about the heading, each swing taking Attack_Delay of real
        // time.
        int angleMax = 0;
        int angleMin = 0;
        float wobbleSpeed = Beast.Attack_Delay;
        if (direction == EpicConstants.BeastDirection.UpperLeft)
        {
            angleMax = -142;
            angleMin = -128;
        }
        else if (direction == EpicConstants.BeastDirection.UpperRight)
        {
            angleMax = 142;
            angleMin = 128;
        }
        else
        {
            // Other directions keep both angles at 0 and log a warning.
            Debug.LogWarning("Beast should not wobble in direction: " + direction.ToString());
        }

        // Twenty cycles of two swings last about 2.4 seconds; walk routines stop it earlier.
        for (int i = 0; i < 20; i++)
        {
            // To max angle
            Quaternion fromAngle = transform.rotation;
            Quaternion toAngle = Quaternion.Euler(new Vector3(0, 0, angleMax));
            float startTime = Time.realtimeSinceStartup;
            float percentComplete = 0;
            while (percentComplete < 1)
            {
                transform.rotation = Quaternion.Lerp(fromAngle, toAngle, percentComplete);

                percentComplete = (Time.realtimeSinceStartup - startTime) / wobbleSpeed;
                percentComplete = Mathf.Clamp01(percentComplete);

                yield return null;
            }

            // To min angle
            fromAngle = transform.rotation;
            toAngle = Quaternion.Euler(new Vector3(0, 0, angleMin));
            startTime = Time.realtimeSinceStartup;
            percentComplete = 0;
            while (percentComplete < 1)
            {
                transform.rotation = Quaternion.Lerp(fromAngle, toAngle, percentComplete);

                percentComplete = (Time.realtimeSinceStartup - startTime) / wobbleSpeed;
                percentComplete = Mathf.Clamp01(percentComplete);

                yield return null;
            }
        }
    }
    #endregion

    #region User Data
    public void IncreaseScrap(int increase)
    {
        this.scrap += increase;
    }

    public void LoadDataFromBattleBlob(BattleSaveBlob battleBlob)
    {
        // Mutations
        foreach (int battleMutation in battleBlob.currentMutations)
        {
            Mutation mutationToAdd = MutationManager.instance.GetMutationById((Mutation.MutId)battleMutation);
            mutationToAdd.DoPreviewActions();
            mutationToAdd.DoConfirmActions();
        }

        // Check for repeats/skips
        if (this.HasMutationWithBehavior(Mutation.BehaviorType.RepeatWave))
        {
            this._hasRepeatedWave = true;
            this.repeatThisWave = false;
        }
        if (this.HasMutationWithBehavior(Mutation.BehaviorType.SkipWave))
        {
            this._hasSkippedWave = true;
            this.skipThisWave = false;
        }

        // Normal Vars
        this.health = battleBlob.currentHealth;
        this.scrap = battleBlob.scrap;
        this.botsDestroyedThisRun = battleBlob.botsDestroyed;
        this.bestComboThisRun = battleBlob.bestCombo;
        this.currentPowerCooldown = battleBlob.cooldown;
        this.hasRevivedThisEscape = battleBlob.hasRevived;
    }
    #endregion

    #region Objects
    /// <summary>
    /// Inspector-assigned references.
    /// </summary>
    [Header("Loaders/Animators")]
    public GameObject weaponLoader;
    public Animator mainAnimator;
    
    // Clips
    [Header("SFX")]
    public AudioClip takeDamageClip;
    public AudioClip missClip;
    public List<AudioClip> hitClips;
    public AudioClip critClip;
    public AudioClip usePowerClip;

    // Weapon
    [Header("Weapon")]
    public WeaponManager.BeastWeaponType weaponType;
    /// <summary>
    /// Both override controllers are needed for isLeftAttack to switch animations.
    /// </summary>
    public AnimatorOverrideController animatorRight;
    public AnimatorOverrideController animatorLeft;
    #endregion
}
