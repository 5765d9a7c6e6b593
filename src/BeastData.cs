/*
 * Holds one beast's fixed stats along with its saved progress and equipment, and announces changes
 * through static events. Each concrete subclass fills in the stats from InitProperties, which the
 * base constructor calls, using protected setters, so other code can only read them. Progress,
 * unlock and mutation properties have public setters that store the value and then raise a
 * matching static event. Because the events are static and carry no arguments, one subscription
 * covers every beast, and a listener must read back whichever beast it cares about.
 * canEquipMutations and difficultyUnlocked are worked out from stored progress on each read.
 */
using System;
using UnityEngine;

public abstract class BeastData
{
    /// <summary>
    /// A beast's bestWave must reach this value before its mutation slots open; see
    /// canEquipMutations.
    /// </summary>
    public const int Wave_To_Unlock_Equip_Slots = 5;

    public abstract BeastManager.BeastType beastType { get; }

    /// <summary>
    /// These defaults stay in effect for any stat that a subclass's InitProperties leaves unset.
    /// </summary>
    private string _beastName = "Placeholder";
    private string _description = "Placeholder";
    private string _avatarLink = "Placeholder";
    private BeastSkin.Type _defaultSkin;
    private int _maxHealth = 5;
    private int _startingDamage = 100;
    private float _basePowerCooldown = 20f;
    private float _knockback = 2f;
    private float _range = 2f;

    public delegate void BeastDataUpdateEvent();
    /// <summary>
    /// Static, so every BeastData instance raises the same delegates; each setter checks for null
    /// first because a delegate with no subscribers is null.
    /// </summary>
    public static BeastDataUpdateEvent onHighScoreUpdate;
    public static BeastDataUpdateEvent onWinUpdate;
    public static BeastDataUpdateEvent onBestComboUpdate;
    public static BeastDataUpdateEvent onBestWaveUpdate;
    public static BeastDataUpdateEvent onEnemiesKilledUpdate;
    public delegate void BeastUnlockEvent();
    public static BeastUnlockEvent onBeastUnlock;
    public delegate void DifficultyCompleteEvent();
    public static DifficultyCompleteEvent onDifficultyComplete;
    public delegate void MutationSlotEvent();
    public static MutationSlotEvent onStartMutationChange;

    // Other data
    private bool _isUnlocked;
    /// <summary>
    /// Has no initializer, so powerDuration is 0 unless a subclass sets it.
    /// </summary>
    private float _powerDuration;

    // Progress data
    private int _highScore;
    private int _wins;
    private int _bestCombo;
    private int _bestWave;
    private int _enemiesKilled;
    /// <summary>
    /// None means no difficulty has been finished yet, and difficultyUnlocked maps it to Normal.
    /// </summary>
    private EpicConstants.Difficulty _difficultyComplete = EpicConstants.Difficulty.None;

    // Equipment Data
    private Mutation _battleMutation;
    private Mutation _beastMutation;
    private Mutation _skinMutation;

	protected BeastData()
	{
        // This virtual call runs the subclass override before the derived constructor body, so an
        // override must not rely on anything that body would set.
        InitProperties();
	}

    /// <summary>
    /// Sets the display and gameplay properties through their protected setters; it runs once per
    /// instance, from the base constructor.
    /// </summary>
    protected abstract void InitProperties();

    // Display Data
    public string beastName
    {
        get
        {
            return _beastName;
        }
        protected set
        {
            _beastName = value;
        }
    }

    public string description
    {
        get
        {
            return _description;
        }
        protected set
        {
            _description = value;
        }
    }

    public string avatarLink
    {
        get
        {
            return _avatarLink;
        }
        protected set
        {
            _avatarLink = value;
        }
    }

    public BeastSkin.Type defaultSkin
    {
        get 
        {
            return _defaultSkin;
        }
        protected set
        {
            _defaultSkin = value;
        }
    }

    // Other data
    public bool isUnlockedByDefault { get; protected set; }
    /// <summary>
    /// Stays 0 unless the subclass assigns it.
    /// </summary>
    public int price { get; protected set; }

    // Actual gameplay data
    public int maxHealth
    {
        get
        {
            return _maxHealth;
        }
        protected set
        {
            _maxHealth = value;
        }
    }

    public int startingDamage
    {
        get
        {
            return _startingDamage;
        }
        protected set
        {
            _startingDamage = value;
        }
    }

    public float basePowerCooldown
    {
        get
        {
            return _basePowerCooldown;
        }
        protected set
        {
            _basePowerCooldown = value;
        }
    }

    public float powerDuration
    {
        get
        {
            return _powerDuration;
        }
        protected set
        {
            _powerDuration = value;
        }
    }

    public float knockback
    {
        get
        {
            return _knockback;
        }
        protected set
        {
            _knockback = value;
        }
    }

    public float range
    {
        get
        {
            return _range;
        }
        protected set
        {
            _range = value;
        }
    }

    public bool isUnlocked
    {
        get
        {
            return _isUnlocked;
        }
        // Raises onBeastUnlock on every assignment, including locking again or writing the same
        // value.
        set
        {
            _isUnlocked = value;
            if (onBeastUnlock != null)
                onBeastUnlock();
        }
    }

    public bool canEquipMutations
    {
        get
        {
            // For example, bestWave 4 gives false and bestWave 5 gives true; the debug flag opens
            // the slots regardless of progress.
            return bestWave >= Wave_To_Unlock_Equip_Slots || EpicDebug.Unlock_All_Equip_Slots;
        }
    }

    // Progress data
    public int highScore
    {
        get
        {
            return _highScore;
        }
        // Stores the value as given without comparing it to the old score, so the caller decides
        // whether it is a new best; the event fires even when nothing changed.
        set
        {
            _highScore = value;

            if (onHighScoreUpdate != null)
                onHighScoreUpdate();
        }
    }

    public int wins
    {
        get
        {
            return _wins;
        }
        set
        {
            _wins = value;
            if (onWinUpdate != null)
                onWinUpdate();
        }
    }

    public int enemiesKilled
    {
        get
        {
            return _enemiesKilled;
        }
        set
        {
            _enemiesKilled = value;
            if (onEnemiesKilledUpdate != null)
                onEnemiesKilledUpdate();
        }
    }

    public int bestCombo
    {
        get
        {
            return _bestCombo;
        }
        set
        {
            _bestCombo = value;
            if (onBestComboUpdate != null)
                onBestComboUpdate();
        }
    }

    public int bestWave
    {
        get
        {
            return _bestWave;
        }
        set
        {
            _bestWave = value;
            if (onBestWaveUpdate != null)
                onBestWaveUpdate();
        }
    }

    public EpicConstants.Difficulty difficultyComplete
    {
        get
        {
            return _difficultyComplete;
        }
        set
        {
            _difficultyComplete = value;
            if (onDifficultyComplete != null)
                onDifficultyComplete();
        }
    }

    public EpicConstants.Difficulty difficultyUnlocked
    {
        get
        {
            // Each completed difficulty opens the next one: None gives Normal, Normal gives Hard,
            // and Hard, Insane or Survival all give Survival, so Insane is never returned here.
            switch(difficultyComplete)
            {
                case EpicConstants.Difficulty.Normal:
                    return EpicConstants.Difficulty.Hard;
                case EpicConstants.Difficulty.Hard:
                case EpicConstants.Difficulty.Insane:
                case EpicConstants.Difficulty.Survival:
                    return EpicConstants.Difficulty.Survival;
                case EpicConstants.Difficulty.None:
                    return EpicConstants.Difficulty.Normal;
            }
            // Any other enum value falls back to Normal.
            return EpicConstants.Difficulty.Normal;
        }
    }

    // Equipment
    public Mutation battleMutation
    {
        get
        {
            return _battleMutation;
        }
        // All three mutation slots share onStartMutationChange, so a listener cannot tell which
        // slot or which beast changed.
        set
        {
            _battleMutation = value;
            if (onStartMutationChange != null)
                onStartMutationChange();
        }
    }
    public Mutation beastMutation
    {
        get
        {
            return _beastMutation;
        }
        set
        {
            _beastMutation = value;
            if (onStartMutationChange != null)
                onStartMutationChange();
        }
    }

    public Mutation skinMutation
    {
        get
        {
            return _skinMutation;
        }
        set
        {
            _skinMutation = value;
            if (onStartMutationChange != null)
                onStartMutationChange();
        }
    }
}
