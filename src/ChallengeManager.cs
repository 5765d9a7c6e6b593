/*
 * Tracks the player's active challenges, advances their progress from gameplay events, and turns
 * finished challenges into stars, ranks and replacement challenges. Awake builds the fixed
 * challenge and title tables and subscribes to static events from many game classes. The active
 * list stays null until the save-blob handler fills it from saved ids, so that handler must run
 * before any other handler or query touches it. Each gameplay handler keeps only the active
 * challenges whose required difficulty is at or below the current one, then calls
 * UpdateChallengeProgress, which fires onChallengeProgressFull once when a challenge fills.
 * CompleteChallenge is called from outside; it awards stars, may raise the rank, swaps in the next
 * beginner or a random challenge, and saves. Challenges loaded or handed out by id are the table's
 * own objects, so progress and difficulty live on those shared entries.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// Singleton MonoBehaviour whose rank math treats challengeRank as 1-based and splits it into
/// cycles of Ranks_Per_Prestige ranks.
/// </summary>
public class ChallengeManager : MonoBehaviour
{
    public const int BioBits_To_Replace_Challenge = 100;
    public const int BioBits_Per_Rank_Up = 250;

    /// <summary>
    /// Each block of 5 display ranks adds one star to starsPerRank, starting at 3 for ranks 1-5 and
    /// stopping at the cap of 7.
    /// </summary>
    private const int Ranks_Per_Extra_Star = 5;
    /// <summary>
    /// Length of a prestige cycle: displayRank and GetTitleByRank wrap every 100 ranks, and
    /// prestigeRank counts completed cycles.
    /// </summary>
    private const int Ranks_Per_Prestige = 100;

    /// <summary>
    /// Ids 0 to 9 form the beginner set. CompleteChallenge hands them out in order, and
    /// GetNewRandomChallenge rules them out once challengeRank exceeds this count.
    /// </summary>
    private const int Beginner_Challenge_Count = 10;
    /// <summary>
    /// Percent roll that marks a difficulty-free random challenge as Hard. It is tried only when
    /// Hard is unlocked and the Insane roll did not already succeed.
    /// </summary>
    private const int Percent_Chance_For_Hard_Challenge = 35;
    /// <summary>
    /// Percent roll that is tried first when Insane is unlocked. If it fails, the Hard roll still
    /// gets its own separate chance.
    /// </summary>
    private const int Percent_Chance_For_Insane_Challenge = 15;

    /// <summary>
    /// Ranks that are multiples of 5 award Elite crates unless a higher tier claims them first.
    /// </summary>
    public const int Ranks_Per_EliteCrate_Prize = 5;
    /// <summary>
    /// Multiples of 25 award Nuclear crates. They are checked before Elite because every multiple
    /// of 25 is also a multiple of 5.
    /// </summary>
    public const int Ranks_Per_NuclearCrate_Prize = 25;

    // Static access
    public static ChallengeManager instance { get { return _instance; } }
    /// <summary>
    /// Set in Awake; if more than one component wakes, the last to wake wins. `instance` is null
    /// until then.
    /// </summary>
    private static ChallengeManager _instance = null;

    // Events
    public delegate void ChallengeCompleteEvent(Challenge challenge);
    /// <summary>
    /// Raised by UpdateChallengeProgress only on the step that takes a challenge from below its
    /// required count to at or above it. The event fires before the new progress value is stored.
    /// </summary>
    public static ChallengeCompleteEvent onChallengeProgressFull;

    // Private reference lookups
    private List<Challenge> _challengeLookup = new List<Challenge>();
    /// <summary>
    /// GetTitleByRank indexes this list with (rank - 1) % 100, so it must hold 100 titles in rank
    /// order.
    /// </summary>
    private List<string> _titleLookup = new List<string>();

    // Private savestate data
    private List<Challenge> _currentChallenges { get; set; }
    /// <summary>
    /// Id of the latest beginner challenge handed out. CompleteChallenge advances it while it is
    /// below 9; after that, replacements are random. Restored from the save blob.
    /// </summary>
    public int newestChallengeId { get; set; }
    /// <summary>
    /// Stars earned toward the next rank. CompleteChallenge keeps this below the cost by storing
    /// only the remainder after a rank-up.
    /// </summary>
    public int challengeStars { get; set; }
    /// <summary>
    /// Overall 1-based rank across all prestige cycles. The derived properties below assume it is
    /// at least 1.
    /// </summary>
    public int challengeRank { get; set; }

    // Private logic variables
    public int prestigeRank { get { return Mathf.FloorToInt((challengeRank - 1) / (float)Ranks_Per_Prestige); } }
    /// <summary>
    /// Rank within the current cycle, from 1 to 100: rank 100 shows 100, rank 101 shows 1, and rank
    /// 257 shows 57.
    /// </summary>
    public int displayRank { get { return ((challengeRank - 1) % Ranks_Per_Prestige) + 1; } }
    /// <summary>
    /// Display rank after one more rank-up: rank 99 gives 100, and rank 100 wraps to 1.
    /// </summary>
    public int nextDisplayRank { get { return (challengeRank % Ranks_Per_Prestige) + 1; } }
    public string activeTitle { get { return GetTitleByRank(challengeRank); } }

    /// <summary>
    /// Stars needed to rank up, computed as 2 + ceil(displayRank / 5). Display rank 1 gives 3, rank
    /// 6 gives 4, rank 21 gives 7, and rank 100 gives 22, which the clamp cuts to 7. Since it uses
    /// displayRank, the cost drops back to 3 at the start of each prestige cycle.
    /// </summary>
    public int starsPerRank
    {
        get
        {
            int stars = 2 + Mathf.CeilToInt(displayRank / (float)Ranks_Per_Extra_Star);
            // The floor of 3 only matters when challengeRank is 0 or below, which makes
            // displayRank 0 or less. The ceiling caps display ranks 21 to 100 at 7.
            stars = Mathf.Clamp(stars, 3, 7);
            return stars;
        }
    }

    /// <summary>
    /// Crate awarded at the current rank. Checks run from the highest tier down and the first match
    /// wins. Ranks 1 and 101 give Quantum; 25, 50 and 100 give Nuclear, since 100 % 100 is 0, not
    /// 1; 5 and 10 give Elite; 7 gives None.
    /// </summary>
    public Crate.Tier currentPrize
    {
        get
        {
            if (challengeRank % Ranks_Per_Prestige == 1) return Crate.Tier.Quantum;
            if (challengeRank % Ranks_Per_NuclearCrate_Prize == 0) return Crate.Tier.Nuclear;
            if (challengeRank % Ranks_Per_EliteCrate_Prize == 0) return Crate.Tier.Elite;
            return Crate.Tier.None;
        }
    }

    /// <summary>
    /// Applies the currentPrize rules to challengeRank + 1. For example, rank 100 previews the
    /// Quantum crate of rank 101, and rank 24 previews Nuclear.
    /// </summary>
    public Crate.Tier nextPrize
    {
        get
        {
            if ((challengeRank + 1) % Ranks_Per_Prestige == 1) return Crate.Tier.Quantum;
            if ((challengeRank + 1) % Ranks_Per_NuclearCrate_Prize == 0) return Crate.Tier.Nuclear;
            if ((challengeRank + 1) % Ranks_Per_EliteCrate_Prize == 0) return Crate.Tier.Elite;
            return Crate.Tier.None;
        }
    }

    /// <summary>
    /// Builds both lookups and hooks every event this class scores. The active list is not created
    /// here; it arrives through HandleEvent_SaveManager_SaveBlobPrepared, so any gameplay event
    /// raised before that handler runs meets a null list.
    /// </summary>
    void Awake()
    {
        _instance = this;
        InitializeChallenges();
        InitializeTitles();

        // The game-over, new-game, save-load and wave-end hooks handle resets and saving. The
        // other subscriptions feed progress into matching active challenges.
        GameManager.onGameOver += HandleEvent_GameManager_GameOver;
        GameManager.onStartNewGame += HandleEvent_GameManager_StartNewGame;
        SaveManager.onSaveBlobPrepared += HandleEvent_SaveManager_SaveBlobPrepared;
        WaveManager.onLastEnemyKilled += HandleEvent_WaveManager_LastEnemyKilled;
        WaveManager.onWaveStart += HandleEvent_WaveStart;

        Serum.onSerumUse += HandleEvent_SerumUse;

        Beast.onBeastPower += HandleEvent_BeastPower;
        Beast.onComboChange += HandleEvent_ComboChange;
        Beast.onHealthChange += HandleEvent_Beast_HealthChange;
        Beast.onHealthIncrease += HandleEvent_Beast_HealthIncrease;
        Beast.onRampageEnd += HandleEvent_Beast_RampageEnd;
        Beast.onScrapChange += HandleEvent_Beast_ScrapChange;

        Enemy.onDeath += HandleEvent_EnemyDeath;
        Enemy.onGetCrit += HandleEvent_Enemy_Crit;
        Enemy.onTakeDamage += HandleEvent_Enemy_TakeDamage;
        Enemy.onAddStatusEffect += HandleEvent_Event_AddStatusEffect;

        EnemyChopper.onEarlyDeath += HandleEvent_Chopper_EarlyDeath;
        EnemyReanimator.onEarlyDeath += HandleEvent_Reanimator_EarlyDeath;

        EnemyWeapon.onDestroyProjectile += HandleEvent_EnemyWeapon_Destroy;
        EnemyWeaponStraightMissile.onHitBoss += HandleEvent_Missile_HitBoss;

        WaveOverUIManager.onSelectMutation += HandleEvent_MutationSelect;

        GizmoLightning.onLightningHit += HandleEvent_LightningHit;
    }

    private void InitializeChallenges()
    {
        // New entries must be appended with the next id. The check below and GetChallengeById need
        // id to equal list position, and saved challenge ids are resolved through those positions.
        _challengeLookup = new List<Challenge>
        {
            new Challenge(0, Challenge.Category.Destroy, Challenge.Behavior.DestroyAnyEnemy, 0, 1, 300, 1, false, false),
            new Challenge(1, Challenge.Category.Technical, Challenge.Behavior.UseBeastPower, 0, 1, 5, 1, false, false),
            new Challenge(2, Challenge.Category.Progress, Challenge.Behavior.EscapeAttempts, 0, 1, 3, 1, false, false),
            new Challenge(3, Challenge.Category.Progress, Challenge.Behavior.TotalScrap, 0, 1, 4000, 1, false, false),

            new Challenge(4, Challenge.Category.Destroy, Challenge.Behavior.DestroySpecificEnemy, 7, 1, 10, 1, false, false),
            new Challenge(5, Challenge.Category.Technical, Challenge.Behavior.Combo, 20, 1, 1, 1, false, false),
            new Challenge(6, Challenge.Category.Mutation, Challenge.Behavior.UpgradedMutation, 0, 1, 1, 1, false, false),
            new Challenge(7, Challenge.Category.Progress, Challenge.Behavior.ReachWave, 4, 1, 1, 1, false, false),
            new Challenge(8, Challenge.Category.Tutorial, Challenge.Behavior.UseSerum, 0, 1, 3, 1, false, false),
            new Challenge(9, Challenge.Category.Progress, Challenge.Behavior.Escape, 0, 2, 1, 0, false, false, EpicConstants.Difficulty.Normal),

            new Challenge(10, Challenge.Category.Enemy, Challenge.Behavior.HitBombs, 0, 1, 5, 1, false, false),
            new Challenge(11, Challenge.Category.Stats, Challenge.Behavior.GainHealth, 0, 1, 15, 1, false, false),
            new Challenge(12, Challenge.Category.Stats, Challenge.Behavior.GainHealth, 0, 2, 10, 6, true, false),
            new Challenge(13, Challenge.Category.Stats, Challenge.Behavior.GainHealth, 0, 2, 30, 11, false, false),
            new Challenge(14, Challenge.Category.Destroy, Challenge.Behavior.DamageSingleHit, 450, 1, 1, 1, false, false),
            new Challenge(15, Challenge.Category.Destroy, Challenge.Behavior.DamageSingleHit, 500, 2, 1, 6, false, false),
            new Challenge(16, Challenge.Category.Destroy, Challenge.Behavior.DamageSingleHit, 600, 3, 1, 11, false, false),

            new Challenge(17, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificEnemy, 18, 1, 10, 1, false, false),
            new Challenge(18, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificEnemy, 18, 2, 5, 6, true, false),
            new Challenge(19, Challenge.Category.Mutation, Challenge.Behavior.LightningHits, 0, 2, 20, 6, false, false),
            new Challenge(20, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificEnemy, 18, 2, 25, 6, false, false),

            new Challenge(21, Challenge.Category.Destroy, Challenge.Behavior.DamageTotal, 0, 1, 50000, 1, false, false),
            new Challenge(22, Challenge.Category.Destroy, Challenge.Behavior.DamageTotal, 0, 2, 75000, 6, true, false),
            new Challenge(23, Challenge.Category.Destroy, Challenge.Behavior.DamageTotal, 0, 2, 100000, 6, false, false),
            new Challenge(24, Challenge.Category.Destroy, Challenge.Behavior.DamageTotal, 0, 3, 100000, 11, true, false, EpicConstants.Difficulty.Hard),
            new Challenge(25, Challenge.Category.Destroy, Challenge.Behavior.DamageTotal, 0, 3, 20000, 11, false, true),

            new Challenge(26, Challenge.Category.Stats, Challenge.Behavior.StatMaxHealth, 6, 1, 1, 1, false, false),
            new Challenge(27, Challenge.Category.Stats, Challenge.Behavior.CriticalHits, 0, 2, 25, 6, true, false),
            new Challenge(28, Challenge.Category.Stats, Challenge.Behavior.CriticalHits, 0, 2, 50, 6, false, false),
            new Challenge(29, Challenge.Category.Destroy, Challenge.Behavior.DestroyAnyEnemy, 0, 2, 750, 6, false, false),
            new Challenge(30, Challenge.Category.Destroy, Challenge.Behavior.DestroyAnyEnemy, 0, 3, 2000, 11, false, false),

            new Challenge(31, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificEnemy, 21, 1, 10, 1, false, false),
            new Challenge(32, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificEnemy, 25, 2, 10, 6, false, false, EpicConstants.Difficulty.Hard),
            new Challenge(33, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificEnemy, 26, 2, 2, 16, false, false, EpicConstants.Difficulty.Insane),

            new Challenge(34, Challenge.Category.Technical, Challenge.Behavior.Rampage, 5, 1, 1, 1, false, false),
            new Challenge(35, Challenge.Category.Technical, Challenge.Behavior.Rampage, 8, 2, 1, 6, false, false),
            new Challenge(36, Challenge.Category.Technical, Challenge.Behavior.Rampage, 5, 3, 5, 11, true, false),
            new Challenge(37, Challenge.Category.Technical, Challenge.Behavior.UseBeastPower, 0, 2, 4, 6, false, true),
            new Challenge(38, Challenge.Category.Technical, Challenge.Behavior.UseBeastPower, 0, 2, 25, 6, false, false),

            new Challenge(39, Challenge.Category.Progress, Challenge.Behavior.TotalScrap, 0, 2, 40000, 6, false, false),
            new Challenge(40, Challenge.Category.Progress, Challenge.Behavior.TotalScrap, 0, 2, 30000, 11, true, false, EpicConstants.Difficulty.Hard),
            new Challenge(41, Challenge.Category.Progress, Challenge.Behavior.TotalScrap, 0, 3, 150000, 11, false, false),
            new Challenge(42, Challenge.Category.Progress, Challenge.Behavior.TotalScrap, 0, 3, 50000, 16, true, false, EpicConstants.Difficulty.Hard),
            new Challenge(43, Challenge.Category.Progress, Challenge.Behavior.ReachWave, 8, 2, 1, 6, false, false),
            new Challenge(44, Challenge.Category.Progress, Challenge.Behavior.ReachWave, 6, 2, 3, 6, false, false),

            new Challenge(45, Challenge.Category.Tutorial, Challenge.Behavior.UseSerum, 0, 2, 5, 6, false, false),
            new Challenge(46, Challenge.Category.Tutorial, Challenge.Behavior.UseSerum, 0, 2, 5, 6, true, false),
            new Challenge(47, Challenge.Category.Tutorial, Challenge.Behavior.UseSerum, 0, 1, 3, 0, false, true),

            new Challenge(48, Challenge.Category.Progress, Challenge.Behavior.Escape, 0, 2, 1, 11, false, false, EpicConstants.Difficulty.Hard),
            new Challenge(49, Challenge.Category.Progress, Challenge.Behavior.Escape, 0, 3, 2, 11, false, false, EpicConstants.Difficulty.Normal),
            new Challenge(50, Challenge.Category.Progress, Challenge.Behavior.Escape, 0, 3, 2, 16, false, false, EpicConstants.Difficulty.Hard),

            new Challenge(51, Challenge.Category.Technical, Challenge.Behavior.Combo, 30, 2, 1, 6, false, false),
            new Challenge(52, Challenge.Category.Technical, Challenge.Behavior.Combo, 45, 3, 1, 11, false, false),
            new Challenge(53, Challenge.Category.Technical, Challenge.Behavior.Combo, 25, 2, 3, 6, false, false),
            new Challenge(54, Challenge.Category.Technical, Challenge.Behavior.Combo, 25, 3, 3, 11, true, false),

            new Challenge(55, Challenge.Category.Mutation, Challenge.Behavior.UpgradedMutation, 0, 2, 5, 11, false, false),
            new Challenge(56, Challenge.Category.Mutation, Challenge.Behavior.MaxedMutation, 0, 3, 1, 21, false, false),
            new Challenge(57, Challenge.Category.Mutation, Challenge.Behavior.ApplyStatusEffect, 2, 1, 10, 6, false, false),

            new Challenge(58, Challenge.Category.Tutorial, Challenge.Behavior.UseSpecificSerum, 1, 2, 5, 6, true, false),
            new Challenge(59, Challenge.Category.Tutorial, Challenge.Behavior.UseSpecificSerum, 2, 2, 5, 6, true, false),
            new Challenge(60, Challenge.Category.Mutation, Challenge.Behavior.FlyMutation, 0, 2, 2, 6, true, false),

            new Challenge(61, Challenge.Category.Technical, Challenge.Behavior.FullCombo, 0, 2, 1, 11, false, false, EpicConstants.Difficulty.Normal),
            new Challenge(62, Challenge.Category.Technical, Challenge.Behavior.FullCombo, 0, 3, 2, 16, false, false, EpicConstants.Difficulty.Normal),
            new Challenge(63, Challenge.Category.Technical, Challenge.Behavior.FullCombo, 0, 3, 1, 16, false, false, EpicConstants.Difficulty.Hard),

            new Challenge(64, Challenge.Category.Technical, Challenge.Behavior.WaveNoPower, 0, 1, 1, 6, false, false),
            new Challenge(65, Challenge.Category.Technical, Challenge.Behavior.WaveNoPower, 0, 2, 2, 6, true, false),
            new Challenge(66, Challenge.Category.Technical, Challenge.Behavior.WaveNoPower, 0, 2, 3, 6, false, false),
            new Challenge(67, Challenge.Category.Technical, Challenge.Behavior.WaveLowCombo, 5, 2, 1, 6, false, false),
            new Challenge(68, Challenge.Category.Technical, Challenge.Behavior.WaveLowCombo, 5, 3, 2, 11, false, false),
            new Challenge(69, Challenge.Category.Technical, Challenge.Behavior.WaveNoDamage, 0, 1, 1, 1, false, false),
            new Challenge(70, Challenge.Category.Technical, Challenge.Behavior.WaveNoDamage, 0, 2, 5, 6, false, false),
            new Challenge(71, Challenge.Category.Technical, Challenge.Behavior.WaveNoDamage, 0, 3, 3, 11, true, false),

            new Challenge(72, Challenge.Category.Stats, Challenge.Behavior.StatMaxHealth, 8, 2, 1, 6, false, false),

            new Challenge(73, Challenge.Category.Enemy, Challenge.Behavior.ScrapSingleEnemy, 60, 1, 1, 1, false, false),
            new Challenge(74, Challenge.Category.Enemy, Challenge.Behavior.ScrapSingleEnemy, 60, 2, 10, 6, false, false),
            new Challenge(75, Challenge.Category.Stats, Challenge.Behavior.CriticalHits, 0, 1, 10, 1, false, false),

            new Challenge(76, Challenge.Category.Stats, Challenge.Behavior.GainHealth, 0, 1, 6, 0, true, false),
            new Challenge(77, Challenge.Category.Technical, Challenge.Behavior.UseBeastPower, 0, 1, 10, 0, true, false),

            new Challenge(78, Challenge.Category.Progress, Challenge.Behavior.ReachWave, 6, 1, 1, 1, false, false),
            new Challenge(79, Challenge.Category.Progress, Challenge.Behavior.Escape, 0, 3, 1, 26, false, false, EpicConstants.Difficulty.Insane),
            new Challenge(80, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificEnemy, 5, 1, 75, 1, false, false),
            new Challenge(81, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificEnemy, 11, 1, 10, 11, false, false, EpicConstants.Difficulty.Hard),
            new Challenge(82, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificEnemy, 14, 1, 10, 11, false, false, EpicConstants.Difficulty.Hard),

            new Challenge(83, Challenge.Category.Progress, Challenge.Behavior.WaveMaxHealth, 0, 1, 1, 0, false, false),
            new Challenge(84, Challenge.Category.Progress, Challenge.Behavior.WaveMaxHealth, 0, 2, 2, 6, true, false),
            new Challenge(85, Challenge.Category.Progress, Challenge.Behavior.WaveLowHealth, 0, 2, 1, 6, false, false),

            new Challenge(86, Challenge.Category.Mutation, Challenge.Behavior.ApplyStatusEffect, 16, 1, 10, 6, false, false),

            new Challenge(87, Challenge.Category.Destroy, Challenge.Behavior.DestroyEnemyProjectile, 0, 1, 5, 6, false, false),
            new Challenge(88, Challenge.Category.Destroy, Challenge.Behavior.DestroyEnemyProjectile, 0, 2, 20, 11, false, false),
            new Challenge(89, Challenge.Category.Destroy, Challenge.Behavior.DestroyEnemyProjectile, 0, 2, 10, 11, true, false),
            new Challenge(90, Challenge.Category.Destroy, Challenge.Behavior.DestroyEnemyProjectile, 0, 3, 35, 16, false, false),

            new Challenge(91, Challenge.Category.Enemy, Challenge.Behavior.ReflectMissileAtBoss, 0, 2, 1, 6, false, false),
            new Challenge(92, Challenge.Category.Enemy, Challenge.Behavior.ReflectMissileAtBoss, 0, 3, 5, 11, false, false),
            new Challenge(93, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificUpgrade, (int)EnemyUpgrade.Bomb, 2, 1, 6, false, false, EpicConstants.Difficulty.Hard),
            new Challenge(94, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificUpgrade, (int)EnemyUpgrade.Fast, 2, 1, 6, false, false, EpicConstants.Difficulty.Hard),
            new Challenge(95, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificUpgrade, (int)EnemyUpgrade.Heavy, 2, 1, 6, false, false, EpicConstants.Difficulty.Hard),
            new Challenge(96, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificUpgrade, (int)EnemyUpgrade.Lightweight, 2, 1, 6, false, false, EpicConstants.Difficulty.Hard),
            new Challenge(97, Challenge.Category.Enemy, Challenge.Behavior.DestroySpecificUpgrade, (int)EnemyUpgrade.Rocket, 2, 1, 6, false, false, EpicConstants.Difficulty.Hard),
            new Challenge(98, Challenge.Category.Technical, Challenge.Behavior.DestroyEnemyDuringAttack, 0, 1, 10, 0, false, false),
            new Challenge(99, Challenge.Category.Technical, Challenge.Behavior.DestroyEnemyDuringAttack, 0, 2, 30, 0, false, false),
            new Challenge(100, Challenge.Category.Technical, Challenge.Behavior.DestroyEnemyDuringAttack, 0, 3, 50, 0, true, false),
            new Challenge(101, Challenge.Category.Technical, Challenge.Behavior.DestroyEnemyDuringAttack, 0, 3, 100, 0, false, false),
            new Challenge(102, Challenge.Category.Enemy, Challenge.Behavior.DestroyReanimatorEarly, 0, 2, 1, 6, false, false),
            new Challenge(103, Challenge.Category.Enemy, Challenge.Behavior.DestroyReanimatorEarly, 0, 3, 10, 11, false, false),
            new Challenge(104, Challenge.Category.Enemy, Challenge.Behavior.DestroyChopperEarly, 0, 1, 1, 6, false, false),
            new Challenge(105, Challenge.Category.Enemy, Challenge.Behavior.DestroyChopperEarly, 0, 2, 10, 11, false, false)
        };

        // GetChallengeById indexes this list by id, so every id must equal its position. Only the
        // first mismatch is logged.
        for (int i = 0; i < _challengeLookup.Count; i++)
        {
            if (i != _challengeLookup[i].id)
            {
                Debug.LogError("Error in challenge initialization! Challenge " + _challengeLookup[i].id + " at incorrect index: " + i + "!");
                break;
            }
        }
    }

    /// <summary>
    /// Out-of-range ids, such as a stale id from a save, log a warning and fall back to challenge 0
    /// instead of throwing. Valid ids rely on each id matching its list position, which is checked
    /// at start-up.
    /// </summary>
    public Challenge GetChallengeById(int challengeId)
    {
        if (challengeId >= _challengeLookup.Count || challengeId < 0)
        {
            Debug.LogWarning("Attempting to find challenge outside valid range: " + challengeId);
            return _challengeLookup[0];
        }
        return _challengeLookup[challengeId];
    }

    /// <summary>
    /// Returns the live list rather than a copy, so callers see and can change the same list the
    /// handlers update. It is null until save data has loaded.
    /// </summary>
    public List<Challenge> GetActiveChallenges()
    {
        return _currentChallenges;
    }

    public bool IsChallengeActive(int challengeId)
    {
        // An out-of-range id resolves to challenge 0, so the answer in that case is whether
        // challenge 0 is active.
        return GetActiveChallenges().Contains(GetChallengeById(challengeId));
    }

    /// <summary>
    /// UpdateChallengeProgress clamps progress to requiredCount, so this test is met exactly when a
    /// challenge is full. Throws if called before the active list is loaded.
    /// </summary>
    public bool AreAnyChallengesComplete()
    {
        foreach (Challenge c in _currentChallenges)
        {
            if (c.progress >= c.requiredCount)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Finishes one active challenge: it may add stars and rank up, then refills the same slot and
    /// saves. The challenge must be in the active list; otherwise FindIndex returns -1 and the slot
    /// assignment below throws.
    /// </summary>
    public void CompleteChallenge(Challenge challenge, bool awardStars)
    {
        // The slot index is found before anything changes, so the replacement lands where the
        // finished challenge was.
        int index = _currentChallenges.FindIndex(x => x.id == challenge.id);
        // With awardStars false, the challenge is simply replaced: no stars are added and the rank
        // does not change.
        if (awardStars)
        {
            challengeStars += challenge.stars;
            // Both reads of starsPerRank happen before challengeRank increments, so both use the
            // old rank's cost. Worked: at rank 7 the cost is 4; holding 3 stars and gaining 2
            // gives 5, which leaves 1 star at rank 8. At most one rank is gained per call.
            if (challengeStars >= starsPerRank)
            {
                challengeStars = challengeStars % starsPerRank;
                // The higher challengeRank changes displayRank, starsPerRank, currentPrize and
                // activeTitle on their next read.
                challengeRank++;
                // This is the point at which they are eligible for new prizes, so submit the new score to the leaderboard
                if (PlatformServicesManager.instance.IsPlatformAuthenticated())
                {
                    // Uses Unity's Social.ReportScore and is only called when
                    // IsPlatformAuthenticated returns true. The log inside the callback reads
                    // challengeRank when the callback runs, not when the report was sent.
                    Social.ReportScore(challengeRank, PlatformServicesManager.instance.challengeLeaderboard, success =>
                    {
                        if (success)
                        {
                            Debug.Log("Challenge rank reported to leaderboard: " + challengeRank);
                        }
                    });
                }
            }
        }

        // Progress is cleared on the shared table entry, so if this challenge is handed out again
        // it starts from zero.
        challenge.progress = 0;
        // Beginner path: each completion refills the slot with the next id, from 1 up to 9. For
        // example, newestChallengeId 4 becomes 5 and challenge 5 takes the slot. From 9 on,
        // replacements are random.
        if (newestChallengeId < 9)
        {
            newestChallengeId++;
            _currentChallenges[index] = GetChallengeById(newestChallengeId);
        }
        else
        {
            _currentChallenges[index] = GetNewRandomChallenge();
        }

        // Saves the new rank, stars and slot contents immediately.
        SaveManager.instance.SaveChallengeData();
    }

    /// <summary>
    /// Chooses a replacement challenge. A debug id takes priority if it is in range and not already
    /// active, and it skips the difficulty roll. Otherwise the method builds a list of challenges
    /// that break a rule and passes it, with the full table, to EpicRandom.GetRandomElementOfList.
    /// </summary>
    private Challenge GetNewRandomChallenge()
    {
        if (EpicDebug.Next_Challenge_Id >= 0 && EpicDebug.Next_Challenge_Id < _challengeLookup.Count && !IsChallengeActive(EpicDebug.Next_Challenge_Id))
        {
            return _challengeLookup[EpicDebug.Next_Challenge_Id];
        }

        // Each table entry is added here at the first rule it breaks, tested in this order: not
        // yet unlocked by rank, a beginner id after rank 10, or sharing a behavior with an active
        // challenge.
        List<Challenge> possibleChallenges = new List<Challenge>();
        for (int i = 0; i < _challengeLookup.Count; i++)
        {
            // Worked: at rank 6, an entry needing rank 11 is added by this test, while an entry
            // needing rank 6 moves on to the next checks.
            if (_challengeLookup[i].requiredRank > challengeRank)
            {
                // Can't give them a challenge they haven't unlocked yet
                possibleChallenges.Add(_challengeLookup[i]);
            }
            else if (challengeRank > Beginner_Challenge_Count && _challengeLookup[i].id < Beginner_Challenge_Count)
            {
                // Once they have cleared the beginner 10 challenges, stop giving them those particular ones
                possibleChallenges.Add(_challengeLookup[i]);
            }
            else
            {
                // The slot being replaced still holds the finished challenge at this point, so its
                // behavior counts here too. An entry is added once for each active challenge that
                // shares its behavior, so it can appear more than once.
                for (int j = 0; j < _currentChallenges.Count; j++)
                {
                    if (_currentChallenges[j].behavior == _challengeLookup[i].behavior)
                    {
                        // Can't have multiple active challenges of the same type
                        possibleChallenges.Add(_challengeLookup[i]);
                    }
                }
            }
        }

        Challenge randomChallenge = EpicRandom.GetRandomElementOfList(_challengeLookup, possibleChallenges);
        // Only entries without a fixed lowest difficulty get a rolled difficulty. If neither roll
        // succeeds, difficultyRequired stays as it already was on that shared entry.
        if (randomChallenge.lowestDifficulty == EpicConstants.Difficulty.None)
        {
            // Assign a computed difficulty based on what the user has
            EpicConstants.Difficulty highestUnlockedDifficulty = BeastDataManager.instance.GetHighestDifficultyUnlocked();
            // The two rolls are separate. With Insane unlocked, a roll of 15 or less gives Insane;
            // if that fails, or only Hard is unlocked, a second roll of 35 or less gives Hard. The
            // >= tests rely on Difficulty values rising with difficulty.
            if (highestUnlockedDifficulty >= EpicConstants.Difficulty.Insane && EpicRandom.Range(1, 100) <= Percent_Chance_For_Insane_Challenge)
            {
                randomChallenge.difficultyRequired = EpicConstants.Difficulty.Insane;
            }
            else if (highestUnlockedDifficulty >= EpicConstants.Difficulty.Hard && EpicRandom.Range(1, 100) <= Percent_Chance_For_Hard_Challenge)
            {
                randomChallenge.difficultyRequired = EpicConstants.Difficulty.Hard;
            }
        }

        return randomChallenge;
    }

    public string GetTitleByRank(int rank)
    {
        // Ranks 1 and 101 both map to index 0, and rank 100 to index 99. A rank of 0 or below
        // gives a negative index and throws.
        int prestigeResetRank = (rank - 1) % Ranks_Per_Prestige;
        return _titleLookup[prestigeResetRank];
    }

    /// <summary>
    /// Every handler advances progress through this method. The fill check uses the unclamped sum,
    /// so overshoot still counts: progress 8 of 10 plus 5 fires the event and stores 10.
    /// </summary>
    public void UpdateChallengeProgress(Challenge challenge, int progressIncrease)
    {
        if (PlayerManager.instance.completedRuns == 0)
        {
            // Don't count progress during the beginner challenges at the start
            return;
        }

        // Listeners still see the old progress value because the event fires before progress is
        // stored. A challenge that is already full never fires again, and a negative increase
        // cannot fire it.
        if (challenge.progress < challenge.requiredCount && (challenge.progress + progressIncrease) >= challenge.requiredCount && onChallengeProgressFull != null)
        {
            // Just filled, fire event
            onChallengeProgressFull(challenge);
        }
        // Progress is clamped to the range 0 to requiredCount, so it never passes the target and
        // never drops below zero.
        challenge.progress = Mathf.Clamp(challenge.progress + progressIncrease, 0, challenge.requiredCount);
    }

    /// <summary>
    /// Zeroes unfinished single-wave challenges. Full ones keep their progress, so a completion
    /// reached within the wave survives the reset.
    /// </summary>
    private void ResetSingleWaveChallenges()
    {
        for (int i = 0; i < _currentChallenges.Count; i++)
        {
            Challenge challenge = _currentChallenges[i];
            if (challenge.inSingleWave && challenge.progress < challenge.requiredCount)
            {
                challenge.progress = 0;
            }
        }
    }

    /// <summary>
    /// Applies the same rule to single-run challenges: unfinished ones are zeroed and full ones are
    /// kept. Called at game over and at the start of a new game.
    /// </summary>
    private void ResetSingleRunChallenges()
    {
        for (int i = 0; i < _currentChallenges.Count; i++)
        {
            Challenge challenge = _currentChallenges[i];
            if (challenge.inSingleRun && challenge.progress < challenge.requiredCount)
            {
                challenge.progress = 0;
            }
        }
    }

    private bool ChallengeMatchesDifficulty(Challenge challenge)
    {
        // Relies on Difficulty values rising with difficulty, so a challenge that needs Hard
        // counts on Hard and on any harder level, but not on an easier one.
        return challenge.difficultyRequired <= GameManager.instance.currentDifficulty;
    }


    // Event Handling ---------------------------------

    private void HandleEvent_SaveManager_SaveBlobPrepared(SaveBlob saveBlob)
    {
        // Rebuilds the active list from the saved ids. Each element is the shared table object, so
        // the loop below writes saved difficulty and progress onto the table entries. If the same
        // id is saved twice, both elements point to one object and the later write wins.
        _currentChallenges = saveBlob.currentChallengeIds.Select(GetChallengeById).ToList();
        newestChallengeId = saveBlob.newChallengeId;
        challengeRank = saveBlob.challengeRank;
        challengeStars = saveBlob.challengeStars;

        // The saved arrays are read in parallel. challengeDifficulties and challengesProgress must
        // have at least as many entries as currentChallengeIds, or this loop throws.
        for (int i = 0; i < _currentChallenges.Count; i++)
        {
            Challenge challenge = _currentChallenges[i];
            challenge.difficultyRequired = (EpicConstants.Difficulty)saveBlob.challengeDifficulties[i];
            challenge.progress = saveBlob.challengesProgress[i];
        }

        // Any unfinished single-wave progress that was loaded is zeroed, so a save taken mid-wave
        // does not resume a partial wave.
        ResetSingleWaveChallenges();
    }

    /// <summary>
    /// Scores the end-of-wave conditions from the beast's per-wave flags, then clears unfinished
    /// single-wave challenges and saves. Progress has to come before the reset: a challenge filled
    /// here is full and survives it.
    /// </summary>
    private void HandleEvent_WaveManager_LastEnemyKilled(bool forcedWaveOver)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.WaveLowHealth:
                    // Counts only if health is exactly 1 when the wave ends.
                    if (GameManager.instance.activeBeastClass.health == 1)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.WaveMaxHealth:
                    if (GameManager.instance.activeBeastClass.health == GameManager.instance.activeBeastClass.maxHealth)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.FullCombo:
                    if (GameManager.instance.activeBeastClass.hasKeptComboThisWave)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.WaveNoPower:
                    if (!GameManager.instance.activeBeastClass.hasUsedPowerThisWave)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.WaveLowCombo:
                    // Counts when the wave's best combo stayed at or below behaviorValue. With a
                    // value of 5, a best combo of 5 counts and a best combo of 6 does not.
                    if (GameManager.instance.activeBeastClass.bestComboThisWave <= challenge.behaviorValue)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.WaveNoDamage:
                    if (!GameManager.instance.activeBeastClass.hasTakenDamageThisWave)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
            }
        }

        ResetSingleWaveChallenges();
        SaveManager.instance.SaveChallengeData();
    }

    /// <summary>
    /// Returns the active challenges whose difficultyRequired does not exceed the current
    /// difficulty. ToList makes a copy, so changes to _currentChallenges while a handler loops do
    /// not break its enumeration.
    /// </summary>
    private List<Challenge> GetValidActiveChallenges()
    {
        return _currentChallenges.Where(ChallengeMatchesDifficulty).ToList();
    }

    /// <summary>
    /// ReachWave counts once each time the starting wave equals behaviorValue exactly.
    /// EscapeAttempts counts each start of wave 1 in which the beast has not repeated a wave.
    /// </summary>
    private void HandleEvent_WaveStart(int wave)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.ReachWave:
                    if (wave == challenge.behaviorValue)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.EscapeAttempts:
                    if (wave == 1 && !GameManager.instance.activeBeastClass.hasRepeatedWave)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Public hook for the end of a run; each winning run adds 1 to every Escape challenge. It only
    /// adds progress. The game-over handler does the resets and leaves full challenges untouched.
    /// </summary>
    public void CheckForChallengesCompletedBeforeGameOver(bool didPlayerWin)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.Escape:
                    if (didPlayerWin)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Clears unfinished per-run and per-wave progress so a failed attempt does not carry into the
    /// next run. Challenges that are already full stay full.
    /// </summary>
    private void HandleEvent_GameManager_GameOver(bool didPlayerWin)
    {
        ResetSingleRunChallenges();
        ResetSingleWaveChallenges();
    }

    /// <summary>
    /// Repeats the resets at the start of a game, so every run-based and wave-based challenge
    /// begins the run either at zero or full.
    /// </summary>
    private void HandleEvent_GameManager_StartNewGame()
    {
        ResetSingleRunChallenges();
        ResetSingleWaveChallenges();
    }

    /// <summary>
    /// One death can advance several different active challenges in a single pass. For example, an
    /// enemy with a matching upgrade counts toward both DestroyAnyEnemy and DestroySpecificUpgrade.
    /// </summary>
    private void HandleEvent_EnemyDeath(DelegateParams.EnemyDeath deathParams)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.DestroySpecificUpgrade:
                    // behaviorValue is cast to an EnemyUpgrade and tested against the dying
                    // enemy's upgrades.
                    if (deathParams.enemy.HasUpgrade((EnemyUpgrade)challenge.behaviorValue))
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.DestroyAnyEnemy:
                    // Tutorial enemies are excluded only in this case; the other death cases still
                    // count them.
                    if (!deathParams.enemy.isTutorialEnemy)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.DestroySpecificEnemy:
                    // The enemy type is compared as an int against behaviorValue.
                    if ((int)deathParams.enemy.enemyType == challenge.behaviorValue)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.ScrapSingleEnemy:
                    // A kill counts once if it drops at least behaviorValue scrap. Larger amounts
                    // do not add extra progress.
                    if (deathParams.scrap >= challenge.behaviorValue)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.DestroyEnemyDuringAttack:
                    // Counts kills where the enemy's logic state at the moment of death was
                    // Attack.
                    if (deathParams.stateOfDeath == Enemy.LogicState.Attack)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Each early chopper death adds 1 to every valid DestroyChopperEarly challenge.
    /// </summary>
    private void HandleEvent_Chopper_EarlyDeath()
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.DestroyChopperEarly:
                    UpdateChallengeProgress(challenge, 1);
                    break;
            }
        }
    }

    /// <summary>
    /// Each early reanimator death adds 1 to every valid DestroyReanimatorEarly challenge.
    /// </summary>
    private void HandleEvent_Reanimator_EarlyDeath()
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.DestroyReanimatorEarly:
                    UpdateChallengeProgress(challenge, 1);
                    break;
            }
        }
    }

    /// <summary>
    /// Each destroyed enemy projectile adds 1 to every valid DestroyEnemyProjectile challenge.
    /// </summary>
    private void HandleEvent_EnemyWeapon_Destroy()
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.DestroyEnemyProjectile:
                    UpdateChallengeProgress(challenge, 1);
                    break;
            }
        }
    }

    /// <summary>
    /// Each boss hit reported by the straight missile adds 1 to every valid ReflectMissileAtBoss
    /// challenge.
    /// </summary>
    private void HandleEvent_Missile_HitBoss()
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.ReflectMissileAtBoss:
                    UpdateChallengeProgress(challenge, 1);
                    break;
            }
        }
    }

    /// <summary>
    /// Each critical hit adds 1 to every valid CriticalHits challenge, whichever enemy was hit.
    /// </summary>
    private void HandleEvent_Enemy_Crit(Enemy enemy)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.CriticalHits:
                    UpdateChallengeProgress(challenge, 1);
                    break;
            }
        }
    }

    /// <summary>
    /// DamageTotal adds the raw damage of every hit, so a hit of 450 adds 450. DamageSingleHit adds
    /// 1 for each hit that reaches behaviorValue. HitBombs counts hits rather than bombs, so three
    /// hits on one bomb add 3.
    /// </summary>
    private void HandleEvent_Enemy_TakeDamage(DelegateParams.EnemyDamage damageParams)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.DamageTotal:
                    UpdateChallengeProgress(challenge, damageParams.damage);
                    break;
                case Challenge.Behavior.DamageSingleHit:
                    if (damageParams.damage >= challenge.behaviorValue)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.HitBombs:
                    if (damageParams.enemy.enemyType == EnemyManager.EnemyType.Bomb)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
            }
        }
    }

    private void HandleEvent_Event_AddStatusEffect(Enemy.StatusEffect effect)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.ApplyStatusEffect:
                    // The status effect enum is compared as an int against behaviorValue.
                    if ((int)effect == challenge.behaviorValue)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Judges the mutation after it is selected: currentLevel 2 or more counts as upgraded, and
    /// reaching maxLevel counts as maxed. One selection that maxes a mutation at level 2 or above
    /// advances both behaviors.
    /// </summary>
    private void HandleEvent_MutationSelect(Mutation newMutation)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.FlyMutation:
                    if (newMutation.isFlyMutation)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.UpgradedMutation:
                    if (newMutation.currentLevel >= 2)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
                case Challenge.Behavior.MaxedMutation:
                    if (newMutation.currentLevel == newMutation.maxLevel)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Each use of the beast power adds 1 to every valid UseBeastPower challenge.
    /// </summary>
    private void HandleEvent_BeastPower()
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.UseBeastPower:
                    UpdateChallengeProgress(challenge, 1);
                    break;
            }
        }
    }

    /// <summary>
    /// The test is equality, so the combo counter must land exactly on behaviorValue. With 20,
    /// going from 19 to 20 counts but a jump from 19 to 21 does not. Each later return to 20 counts
    /// again.
    /// </summary>
    private void HandleEvent_ComboChange(int comboCount)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.Combo:
                    if (comboCount == challenge.behaviorValue)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Counts every health change while maxHealth is at or above behaviorValue. Once past the
    /// threshold, each later change adds 1 until the challenge fills.
    /// </summary>
    private void HandleEvent_Beast_HealthChange(int health, int maxHealth)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.StatMaxHealth:
                    if (maxHealth >= challenge.behaviorValue)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Adds the amount healed rather than the number of heals, so a gain of 3 health adds 3.
    /// </summary>
    private void HandleEvent_Beast_HealthIncrease(int healthIncrease)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.GainHealth:
                    UpdateChallengeProgress(challenge, healthIncrease);
                    break;
            }
        }
    }

    /// <summary>
    /// Counts each rampage whose kill total reaches behaviorValue; bigger rampages still add only
    /// 1.
    /// </summary>
    private void HandleEvent_Beast_RampageEnd(int killCount, int scrapBonus)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.Rampage:
                    if (killCount >= challenge.behaviorValue)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Only gains count, and they count by size: scrap going from 100 to 160 adds 60. Spending
    /// scrap adds nothing and never lowers progress.
    /// </summary>
    private void HandleEvent_Beast_ScrapChange(int newScrap, int oldScrap)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.TotalScrap:
                    if (newScrap > oldScrap)
                    {
                        UpdateChallengeProgress(challenge, (newScrap - oldScrap));
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// A single serum use can advance both a UseSerum challenge and a UseSpecificSerum challenge
    /// whose behaviorValue matches the serum id.
    /// </summary>
    private void HandleEvent_SerumUse(Serum serum)
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.UseSerum:
                    UpdateChallengeProgress(challenge, 1);
                    break;
                case Challenge.Behavior.UseSpecificSerum:
                    if ((int)serum.serumId == challenge.behaviorValue)
                    {
                        UpdateChallengeProgress(challenge, 1);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Each lightning hit adds 1 to every valid LightningHits challenge.
    /// </summary>
    private void HandleEvent_LightningHit()
    {
        foreach (Challenge challenge in GetValidActiveChallenges())
        {
            switch (challenge.behavior)
            {
                case Challenge.Behavior.LightningHits:
                    UpdateChallengeProgress(challenge, 1);
                    break;
            }
        }
    }

    /// <summary>
    /// Public, and also called from Awake. The list index is (rank - 1) % 100, so the first title
    /// belongs to display rank 1 and the hundredth to display rank 100. Adding or removing a title
    /// shifts the title of every later rank.
    /// </summary>
    public void InitializeTitles()
    {
        _titleLookup = new List<string>
        {
            // 1-10
            "Protoplasm",
            "Bacterium",
            "Mitochondria",
            "Cell",
            "Alga",
            "Organism",
            "Protozoa ",
            "Amoeba",
            "Plankton",
            "Tardigrade",

            // 11-20
            "Invertebrate",
            "Mollusk",
            "Larva",
            "Parasite",
            "Worm",
            "Specimen",
            "Pest",
            "Roach",
            "Bottom Feeder",
            "Trilobite",

            // 21-30
            "Vertebrate",
            "Vermin",
            "Whelp",
            "Prey",
            "Juvenile",
            "Creature",
            "Mutant",
            "Experiment",
            "Grunt",
            "Brute",

            // 31-40
            "Monster",
            "Chimera",
            "Predator",
            "Jabberwocky",
            "Maneater",
            "Proto Beast",
            "Juvenile Beast",
            "Primal Beast",
            "Brutal Beast",
            "Frenzied Beast",

            // 41-50
            "Manticore",
            "Savage Beast",
            "Ferocious Beast",
            "Ravenous Beast",
            "Monstrous Beast",
            "Colossal Beast",
            "Evolved Beast",
            "Advanced Beast",
            "Sentient Beast",
            "Nightmare Beast",

            // 51-60
            "Hellbeast",
            "Barghest",
            "Beast Overlord",
            "Beast Master",
            "Beast Expert",
            "Beast Mastermind",
            "Invinci-Beast",
            "Unstoppa-Beast",
            "Apex Predator",
            "Juggernaut",

            // 61-70
            "Hecatonchir",
            "Gargantuan",
            "Behemoth",
            "Kraken",
            "Leviathan",
            "Kaiju",
            "Bahamut",
            "Gigantic Beast",
            "Tyrannic Beast",
            "Atlassian Beast",

            // 71-80
            "Mega Beast",
            "Titan",
            "Alpha Beast",
            "Giga Beast",
            "Majestic Beast",
            "Magnificent Beast",
            "Resplendent Beast",
            "Omega Beast",
            "Epic Beast",
            "Mythic Beast",

            // 81-90
            "Legendary Beast",
            "Eternal Beast",
            "Cosmic Creature",
            "Eldritch Beast",
            "Ultimate Beast",
            "Invincible Beast",
            "Seismic Beast",
            "Titanium Beast",
            "Tungsten Beast",
            "Gilded Beast",

            // 91-100
            "Platinum Beast",
            "Plutonium Beast",
            "Diamond Beast",
            "Unbreaki-Beast",
            "Arcane Beast",
            "Elder Beast",
            "Supreme Beast",
            "Heroic Beast",
            "Superior Beast",
            "Deific Beast",
        };
    }
}
