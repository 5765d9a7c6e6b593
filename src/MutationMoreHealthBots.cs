using System.Collections.Generic;
using UnityEngine;

public class MutationMoreHealthBots : Mutation
{
    public MutationMoreHealthBots()
    { }

    protected override void InitMutationProperties()
    {
        mutId = MutId.MoreHealthBots;
        // maxLevel 1 makes the base class triple the unlock price and extra-copy value.
        name = "Med Bay";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Rare;
        type = Type.Battle;
    }

    protected override string GetRawDescription( bool showLevelAdd )
    {
        return "<c>+" + GetDescValue( 0, showLevelAdd ) + " Health Bot</c> every wave.";
    }

    protected override List<BehaviorType> GetBehaviors()
    {
        var behaviorList = new List<BehaviorType>
        {
            BehaviorType.MoreHealthBots
        };
        return behaviorList;
    }

    /// <summary>
    /// One extra bot: Beast adds it to the current wave when the mutation is taken, and WaveManager
    /// adds one to every later wave while the total is not 0.
    /// </summary>
    protected override List<float> GetBaseValuesStatic()
    {
        var valueList = new List<float>
        {
            1f
        };
        return valueList;
    }

    protected override List<float> GetLevelValuesStatic()
    {
        var valueList = new List<float>
        {
            0f
        };
        return valueList;
    }
}
