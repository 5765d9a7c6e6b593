/*
 * Defines a Rare CarnaxJr mutation with two behaviors: one extra Chaos Beam that does not scale,
 * and a power cooldown penalty that shrinks with each level. The gameplay values and the
 * description lists carry opposite signs for the cooldown.
 */
using System.Collections.Generic;
using UnityEngine;

public class MutationCarnaxExtraBeam : Mutation
{
    
    #region CONSTANTS
    
    /// <summary>
    /// Stored as a negative CooldownReduction, -3 + 0.3 × (level − 1) gives -3 at level 1 and 0 at
    /// level 11.
    /// </summary>
    private const float Base_Cooldown = -3f;
    private const float Level_Cooldown = 0.3f;
    
    #endregion
    
    public MutationCarnaxExtraBeam()
    { }

    protected override void InitMutationProperties()
    {
        mutId = MutId.CarnaxExtraBeams;
        name = "Beam Splitter";
        maxLevel = 11;
        isStartingMutation = false;
        rarity = Rarity.Rare;
        type = Type.Beast;
        beastRequired = BeastManager.BeastType.CarnaxJr;
    }

    protected override string GetRawDescription( bool showLevelAdd )
    {
        return "Chaos Beams +" + GetDescValue( 0, showLevelAdd ) + ".\nPower Cooldown <c>+" + GetDescValue( 1, showLevelAdd ) + " seconds</c>.";
    }
    
    protected override List<BehaviorType> GetBehaviors()
    {
        var behaviorList = new List<BehaviorType>
        {
            BehaviorType.CarnaxExtraBeams,
            BehaviorType.CooldownReduction
        };
        return behaviorList;
    }
    
    protected override List<float> GetBaseValuesStatic()
    {
        var valueList = new List<float>
        {
            1f,
            Base_Cooldown
        };
        return valueList;
    }

    protected override List<float> GetLevelValuesStatic()
    {
        var valueList = new List<float>
        {
            0f,
            Level_Cooldown
        };
        return valueList;
    }

    /// <summary>
    /// The description lists flip the cooldown sign so the text's leading plus reads as seconds
    /// added: 3 at level 1 with an arrow to 2.7, down to 0 at level 11.
    /// </summary>
    protected override List<float> GetBaseValuesDescription()
    {
        var valueList = new List<float>
        {
            1f,
            Mathf.Abs( Base_Cooldown )
        };
        return valueList;
    }

    protected override List<float> GetLevelValuesDescription()
    {
        var valueList = new List<float>
        {
            0f,
            Level_Cooldown * -1f
        };
        return valueList;
    }
}
