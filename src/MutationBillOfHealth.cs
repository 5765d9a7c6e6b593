/*
 * Defines a single-level Ultra battle mutation whose only behavior, DoubleHealthGains, carries the
 * value 1. Its description is fixed text and reads no values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MutationBillOfHealth : Mutation
{
    public MutationBillOfHealth()
    { }

    protected override void InitMutationProperties()
    {
        mutId = MutId.BillOfHealth;
        name = "Bill of Health";
        // With maxLevel 1 the level step never applies, and the base pricing triples the cost, so
        // unlocking costs 8000 × 3 = 24000.
        maxLevel = 1;
        rarity = Rarity.Ultra;
        type = Type.Battle;
    }

    protected override string GetRawDescription( bool showLevelAdd )
    {
        return "Gain 2 Health from Health Bots.";
    }

    protected override List<BehaviorType> GetBehaviors()
    {
        var behaviorList = new List<BehaviorType>
        {
            BehaviorType.DoubleHealthGains
        };
        return behaviorList;
    }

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
