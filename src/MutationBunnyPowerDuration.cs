/*
 * Defines a Rare mutation for the BionicBunny beast that adds power duration in seconds, rising by
 * a fixed step each level up to level 6.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MutationBunnyPowerDuration : Mutation
{
    
    /// <summary>
    /// GetBehaviorValue returns 0.25 + 0.25 × (level − 1), which equals 0.25 × level: 0.25 s at
    /// level 1 and 1.5 s at level 6.
    /// </summary>
    private const float Base_Duration = 0.25f;
    private const float Level_Duration = 0.25f;

    public MutationBunnyPowerDuration()
    { }

    protected override void InitMutationProperties()
    {
        mutId = MutId.BunnyPowerDuration;
        name = "Prize Fighter";
        maxLevel = 6;
        isStartingMutation = false;
        rarity = Rarity.Rare;
        type = Type.Beast;
        beastRequired = BeastManager.BeastType.BionicBunny;
    }

    protected override string GetRawDescription( bool showLevelAdd )
    {
        // At level 2 with showLevelAdd, the text shows 0.5 followed by a green arrow and 0.75.
        return "Power duration <c>+" + GetDescValue( 0, showLevelAdd ) + " seconds</c>.";
    }
    
    protected override List<BehaviorType> GetBehaviors()
    {
        var behaviorList = new List<BehaviorType>
        {
            BehaviorType.BunnyPowerDuration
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
