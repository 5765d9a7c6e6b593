/*
 * Holds static test switches as public fields. PrintActiveDebugSettings checks each switch against
 * its off value and logs one line for every switch that is set, adding its value where it has one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Debug switches for testing. Every switch here is off: false, 0, null, an empty list, and a
/// negative Next_Challenge_Id.
/// </summary>
public static class EpicDebug
{
    // Spawning
    public static EnemyManager.EnemyType? Test_Enemy = null;
    public static EnemyUpgrade Force_EnemyUpgrade = null;
    /// <summary>
    /// Only counts above 0 are treated as set, both here and in the log check, so a negative count
    /// is treated the same as 0.
    /// </summary>
    public static int Wave_One_Unit_Count_Override = 0;
    public static int All_Waves_Unit_Count_Override = 0;

    // Mutations
    public static List<Mutation.MutId> Starting_Mutations = new List<Mutation.MutId>();
    /// <summary>
    /// Because this is nullable, null means off, while any MutId value, including the enum's first
    /// one, counts as set.
    /// </summary>
    public static Mutation.MutId? Force_Mutation = null;
    public static bool Unlock_All_Mutations = false;
    public static bool Unlock_All_Equip_Slots = false;

    // Progress
    public static bool Unlock_All_Difficulties = false;
    public static bool Allow_Unlimited_Free_Revives = false;
    public static bool Auto_Complete_Challenges = false;
    /// <summary>
    /// 0 or more forces the next challenge to the one with this id.
    /// </summary>
    public static int Next_Challenge_Id = -1;

    // Tutorial and app
    public static bool Skip_Breakout_Tutorial = false;
    public static bool Disable_Tutorial_Notifications = false;
    public static bool Skip_Pause_On_Focus_Loss = false;

    public static void PrintActiveDebugSettings()
    {
        // The nullable's Value is concatenated, so the log shows the enum name of the forced type.
        if (Test_Enemy != null) Debug.Log("DEBUG SETTING ACTIVE: Test_Enemy = " + Test_Enemy.Value);
        if (Force_EnemyUpgrade != null) Debug.Log("DEBUG SETTING ACTIVE: Force_EnemyUpgrade = " + Force_EnemyUpgrade);
        if (Wave_One_Unit_Count_Override > 0) Debug.Log("DEBUG SETTING ACTIVE: Wave_One_Unit_Count_Override = " + Wave_One_Unit_Count_Override);
        if (All_Waves_Unit_Count_Override > 0) Debug.Log("DEBUG SETTING ACTIVE: All_Waves_Unit_Count_Override = " + All_Waves_Unit_Count_Override);
        // A null list and an empty list both count as off. Otherwise the ids are turned into their
        // enum names and joined with ", ".
        if (Starting_Mutations != null && Starting_Mutations.Count > 0) Debug.Log("DEBUG SETTING ACTIVE: Starting_Mutations = " + string.Join(", ", Starting_Mutations.ConvertAll(mutId => mutId.ToString()).ToArray()));
        if (Force_Mutation != null) Debug.Log("DEBUG SETTING ACTIVE: Force_Mutation = " + Force_Mutation.Value);
        if (Unlock_All_Mutations) Debug.Log("DEBUG SETTING ACTIVE: Unlock_All_Mutations");
        if (Unlock_All_Equip_Slots) Debug.Log("DEBUG SETTING ACTIVE: Unlock_All_Equip_Slots");
        if (Unlock_All_Difficulties) Debug.Log("DEBUG SETTING ACTIVE: Unlock_All_Difficulties");
        if (Allow_Unlimited_Free_Revives) Debug.Log("DEBUG SETTING ACTIVE: Allow_Unlimited_Free_Revives");
        if (Auto_Complete_Challenges) Debug.Log("DEBUG SETTING ACTIVE: Auto_Complete_Challenges");
        // The check is >= 0 because 0 is a usable id, so only negative values are off. This
        // differs from the unit count overrides, where 0 is off.
        if (Next_Challenge_Id >= 0) Debug.Log("DEBUG SETTING ACTIVE: Next_Challenge_Id = " + Next_Challenge_Id);
        if (Skip_Breakout_Tutorial) Debug.Log("DEBUG SETTING ACTIVE: Skip_Breakout_Tutorial");
        if (Disable_Tutorial_Notifications) Debug.Log("DEBUG SETTING ACTIVE: Disable_Tutorial_Notifications");
        if (Skip_Pause_On_Focus_Loss) Debug.Log("DEBUG SETTING ACTIVE: Skip_Pause_On_Focus_Loss");
    }
}
