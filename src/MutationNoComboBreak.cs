using System.Collections.Generic;
using UnityEngine;

public class MutationNoComboBreak : Mutation
{
    public MutationNoComboBreak()
    { }

    protected override void InitMutationProperties()
    {
        mutId = MutId.NoComboBreak;
        // maxLevel 1 makes the base class triple the unlock price and extra-copy value.
        name = "Unbreakable";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Ultra;
        type = Type.Battle;
    }

    protected override string GetRawDescription( bool showLevelAdd )
    {
        // Fixed text: the single flag value below has nothing to show.
        return "Taking damage no longer breaks your <c>Combo</c>.";
    }

    protected override List<BehaviorType> GetBehaviors()
    {
        var behaviorList = new List<BehaviorType>
        {
            BehaviorType.NoComboBreak
        };
        return behaviorList;
    }

    /// <summary>
    /// An on flag: Beast keeps the combo on damage whenever the NoComboBreak total is not 0.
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
