/*
 * Defines a Rare CarnaxJr mutation that adds power duration in seconds, growing by a fixed step
 * each level up to level 11.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MutationCarnaxPowerDuration : Mutation
{
    
    /// <summary>
    /// GetBehaviorValue returns 0.25 + 0.25 × (level − 1): 0.25 s at level 1, 1.5 s at level 6 and
    /// 2.75 s at level 11.
    /// </summary>
    private const float Base_Duration = 0.25f;
    private const float Level_Duration = 0.25f;

    public MutationCarnaxPowerDuration()
    { }

    protected override void InitMutationProperties()
    {
        mutId = MutId.CarnaxPowerDuration;
        name = "Extended Stasis";
        // Eleven levels of a Rare use all eleven entries of the rare item table, from 1 through
        // 75, for 330 items in total to reach max.
        maxLevel = 11;
        isStartingMutation = false;
        rarity = Rarity.Rare;
        type = Type.Beast;
        beastRequired = BeastManager.BeastType.CarnaxJr;
    }

    protected override string GetRawDescription( bool showLevelAdd )
    {
        return "Power duration <c>+" + GetDescValue( 0, showLevelAdd ) + " seconds</c>.";
    }
    
    protected override List<BehaviorType> GetBehaviors()
    {
        var behaviorList = new List<BehaviorType>
        {
            BehaviorType.CarnaxPowerDuration
        };
        return behaviorList;
    }
    
    protected override List<float> GetBaseValuesStatic()
    {
        var valueList = new List<float>
        {
            Base_Duration
        };
        return valueList;
    }

    protected override List<float> GetLevelValuesStatic()
    {
        var valueList = new List<float>
        {
            Level_Duration
        };
        return valueList;
    }
}
