/*
 * Maps the current difficulty to tuning values for wave length, burst size and delay, scrap,
 * upgrade chance, attack delay, knockback stun, enemy health and a health-spawn decrease. Every
 * getter reads GameManager.instance.currentDifficulty on each call and switches over
 * EpicConstants.Difficulty with one constant per level. Any other value, including None and
 * EightStar, falls to the default branch and gets the Normal constant. In Survival three getters
 * also add a per-wave term from WaveManager.instance.currentWave, so that manager must exist
 * whenever Survival is active. Nothing is cached, so results follow difficulty and wave changes at
 * once.
 */
using UnityEngine;

public static class DifficultyHelper
{
    /// <summary>
    /// Values returned by GetWaveLengthMultiplier; Normal is 1, so a caller that multiplies by it
    /// keeps the base value there.
    /// </summary>
    private const float Wave_Length_Normal = 1f;
    private const float Wave_Length_Hard = 1.2f;
    private const float Wave_Length_Insane = 1.5f;
    private const float Wave_Length_Survival = 1.5f;

    private const float Burst_Size_Normal = 1f;
    private const float Burst_Size_Hard = 1.1f;
    private const float Burst_Size_Insane = 1.2f;
    private const float Burst_Size_Survival = 1.2f;

    /// <summary>
    /// Burst delay stays at 1 on Hard; only Insane and Survival drop it to 0.85.
    /// </summary>
    private const float Burst_Delay_Normal = 1f;
    private const float Burst_Delay_Hard = 1f;
    private const float Burst_Delay_Insane = 0.85f;
    private const float Burst_Delay_Survival = 0.85f;

    /// <summary>
    /// Unlike the other constants these are public, so other code can read a level's scrap value
    /// directly without going through the switch.
    /// </summary>
    public const float Scrap_Normal = 1f;
    public const float Scrap_Hard = 1.5f;
    public const float Scrap_Insane = 2f;
    public const float Scrap_Survival = 2f;

    /// <summary>
    /// Normal is 0 here, not 1, so a caller that multiplies by it gets zero on Normal rather than
    /// the base value.
    /// </summary>
    private const float Upgrade_Chance_Normal = 0f;
    private const float Upgrade_Chance_Hard = 1f;
    private const float Upgrade_Chance_Insane = 3f;
    private const float Upgrade_Chance_Survival = 3f;

    private const float Attack_Delay_Normal = 1f;
    private const float Attack_Delay_Hard = 0.95f;
    private const float Attack_Delay_Insane = 0.9f;
    private const float Attack_Delay_Survival = 0.9f;
    /// <summary>
    /// Applies only in Survival, where it is multiplied by the current wave and added to the base;
    /// being negative, it shrinks the result as waves advance.
    /// </summary>
    private const float Attack_Delay_Per_Wave_Survival = -0.003f;

    private const float Knockback_Stun_Normal = 1f;
    private const float Knockback_Stun_Hard = 0.95f;
    private const float Knockback_Stun_Insane = 0.9f;
    private const float Knockback_Stun_Survival = 0.9f;
    private const float Knockback_Stun_Per_Wave_Survival = -0.003f;

    private const float Enemy_Health_Normal = 1f;
    private const float Enemy_Health_Hard = 1.05f;
    private const float Enemy_Health_Insane = 1.15f;
    private const float Enemy_Health_Survival = 1.1f;
    /// <summary>
    /// Positive per-wave term, so Survival enemy health grows by 0.01 each wave on top of 1.1.
    /// </summary>
    private const float Enemy_Health_Per_Wave_Survival = 0.01f;

    /// <summary>
    /// Integer counts returned unchanged by GetHealthSpawnDecrease, not multipliers; Survival
    /// matches Insane at 2.
    /// </summary>
    private const int Health_Spawn_Decrease_Normal = 0;
    private const int Health_Spawn_Decrease_Hard = 1;
    private const int Health_Spawn_Decrease_Insane = 2;
    private const int Health_Spawn_Decrease_Survival = 2;



    public static float GetWaveLengthMultiplier()
    {
        switch(GameManager.instance.currentDifficulty)
        {
            case EpicConstants.Difficulty.Normal:
                return Wave_Length_Normal;
            case EpicConstants.Difficulty.Hard:
                return Wave_Length_Hard;
            case EpicConstants.Difficulty.Insane:
                return Wave_Length_Insane;
            case EpicConstants.Difficulty.Survival:
                return Wave_Length_Survival;
            // The default branch covers None, EightStar and any unlisted enum value.
            default:
                return Wave_Length_Normal;
        }
    }

    public static float GetBurstSizeMultiplier()
    {
        switch (GameManager.instance.currentDifficulty)
        {
            case EpicConstants.Difficulty.Normal:
                return Burst_Size_Normal;
            case EpicConstants.Difficulty.Hard:
                return Burst_Size_Hard;
            case EpicConstants.Difficulty.Insane:
                return Burst_Size_Insane;
            case EpicConstants.Difficulty.Survival:
                return Burst_Size_Survival;
            default:
                return Burst_Size_Normal;
        }
    }

    public static float GetBurstDelayMultiplier()
    {
        switch (GameManager.instance.currentDifficulty)
        {
            case EpicConstants.Difficulty.Normal:
                return Burst_Delay_Normal;
            case EpicConstants.Difficulty.Hard:
                return Burst_Delay_Hard;
            case EpicConstants.Difficulty.Insane:
                return Burst_Delay_Insane;
            case EpicConstants.Difficulty.Survival:
                return Burst_Delay_Survival;
            default:
                return Burst_Delay_Normal;
        }
    }

    /// <summary>
    /// Hard returns 1.5 and Insane and Survival both return 2.
    /// </summary>
    public static float GetScrapMultiplier()
    {
        switch (GameManager.instance.currentDifficulty)
        {
            case EpicConstants.Difficulty.Normal:
                return Scrap_Normal;
            case EpicConstants.Difficulty.Hard:
                return Scrap_Hard;
            case EpicConstants.Difficulty.Insane:
                return Scrap_Insane;
            case EpicConstants.Difficulty.Survival:
                return Scrap_Survival;
            default:
                return Scrap_Normal;
        }
    }

    public static float GetUpgradeChanceMultiplier()
    {
        switch (GameManager.instance.currentDifficulty)
        {
            case EpicConstants.Difficulty.Normal:
                return Upgrade_Chance_Normal;
            case EpicConstants.Difficulty.Hard:
                return Upgrade_Chance_Hard;
            case EpicConstants.Difficulty.Insane:
                return Upgrade_Chance_Insane;
            case EpicConstants.Difficulty.Survival:
                return Upgrade_Chance_Survival;
            default:
                return Upgrade_Chance_Normal;
        }
    }

    /// <summary>
    /// Internal rather than public like the other getters, so only code in the same assembly can
    /// call it.
    /// </summary>
    internal static float GetAttackDelayMultiplier()
    {
        switch (GameManager.instance.currentDifficulty)
        {
            case EpicConstants.Difficulty.Normal:
                return Attack_Delay_Normal;
            case EpicConstants.Difficulty.Hard:
                return Attack_Delay_Hard;
            case EpicConstants.Difficulty.Insane:
                return Attack_Delay_Insane;
            case EpicConstants.Difficulty.Survival:
                // Linear in the wave number with no clamp: wave 10 gives 0.9 + (-0.003 × 10) =
                // 0.87, and each further wave lowers it by 0.003.
                return Attack_Delay_Survival + Attack_Delay_Per_Wave_Survival * WaveManager.instance.currentWave;
            default:
                return Attack_Delay_Normal;
        }
    }

    public static float GetKnockbackStunMultiplier()
    {
        switch (GameManager.instance.currentDifficulty)
        {
            case EpicConstants.Difficulty.Normal:
                return Knockback_Stun_Normal;
            case EpicConstants.Difficulty.Hard:
                return Knockback_Stun_Hard;
            case EpicConstants.Difficulty.Insane:
                return Knockback_Stun_Insane;
            case EpicConstants.Difficulty.Survival:
                // Same linear Survival formula as attack delay: wave 20 gives 0.9 - 0.06 = 0.84.
                return Knockback_Stun_Survival + Knockback_Stun_Per_Wave_Survival * WaveManager.instance.currentWave;
            default:
                return Knockback_Stun_Normal;
        }
    }

    public static float GetEnemyHealthMultiplier()
    {
        switch (GameManager.instance.currentDifficulty)
        {
            case EpicConstants.Difficulty.Normal:
                return Enemy_Health_Normal;
            case EpicConstants.Difficulty.Hard:
                return Enemy_Health_Hard;
            case EpicConstants.Difficulty.Insane:
                return Enemy_Health_Insane;
            case EpicConstants.Difficulty.Survival:
                // Wave 0 gives 1.1 and wave 50 gives 1.1 + 0.5 = 1.6, so Survival health overtakes
                // Insane's fixed 1.15 from wave 6 onward.
                return Enemy_Health_Survival + Enemy_Health_Per_Wave_Survival * WaveManager.instance.currentWave;
            default:
                return Enemy_Health_Normal;
        }
    }

    public static int GetHealthSpawnDecrease()
    {
        switch (GameManager.instance.currentDifficulty)
        {
            case EpicConstants.Difficulty.Normal:
                return Health_Spawn_Decrease_Normal;
            case EpicConstants.Difficulty.Hard:
                return Health_Spawn_Decrease_Hard;
            case EpicConstants.Difficulty.Insane:
                return Health_Spawn_Decrease_Insane;
            case EpicConstants.Difficulty.Survival:
                return Health_Spawn_Decrease_Survival;
            default:
                return Health_Spawn_Decrease_Normal;
        }
    }
}
