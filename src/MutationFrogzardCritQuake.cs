/*
 * Defines a Frogzard-only beast mutation that creates stunning, damaging tremors on critical hits,
 * with its damage, stun and cooldown values held in three lists that line up by position.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MutationFrogzardCritQuake : Mutation {
    private const float Base_Stun = 0.5f;
    private const float Base_Cooldown = 1f;
    private const float Base_Damage = 50f;
    private const float Level_Damage = 10f;
    
    
    public MutationFrogzardCritQuake() {
       
    }

    protected override void InitMutationProperties() {
        mutId = MutId.FrogzardCritQuake;
        name = "Epicenter";
        maxLevel = 11;

        isStartingMutation = false;

        rarity = Rarity.Ultra;
        type = Type.Beast;
        beastRequired = BeastManager.BeastType.Frogzard;
    }

    public override void PoolMutationAssets() {
        GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.FrogzardCritQuake, 1);
    }

    /// <summary>
    /// Index 0 fills in the damage and index 1 the stun seconds, following the order of the
    /// behavior and value lists below.
    /// </summary>
    protected override string GetRawDescription(bool showLevelAdd) {
        return "On Critical: Create tremors that stun enemies for <c>" + GetDescValue(1, showLevelAdd) + "s</c> and deal <c>" + GetDescValue(0, showLevelAdd) + " damage</c>. Can happen once per second.";
    }

    /// <summary>
    /// The order here must match the base and level value lists, because entries are paired by
    /// position.
    /// </summary>
    protected override List<BehaviorType> GetBehaviors() {
        return new List<BehaviorType>() {
            BehaviorType.CritQuakeDamage,
            BehaviorType.CritQuakeStun,
            BehaviorType.CritQuakeCooldown
        };
    }

    protected override List<float> GetBaseValuesStatic() {
        return new List<float>() {
            Base_Damage,
            Base_Stun,
            Base_Cooldown
        };
    }

    /// <summary>
    /// Only damage gets a per-level increment of 10; the stun and cooldown entries add nothing per
    /// level.
    /// </summary>
    protected override List<float> GetLevelValuesStatic() {
        return new List<float>() {
            Level_Damage,
            0f,
            0f
        };
    }

}
