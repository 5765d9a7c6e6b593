using System.Collections.Generic;
using UnityEngine;

public class MutationRepeatWave : Mutation
{
    public MutationRepeatWave()
    { }

    protected override void InitMutationProperties()
    {
        mutId = MutId.RepeatWave;
        // maxLevel 1 makes the base class triple the unlock price and extra-copy value. It is
        // never offered on the final wave (MutationManager.GetMutationChoices).
        name = "Deja Vu";
        maxLevel = 1;
        isStartingMutation = false;
        rarity = Rarity.Rare;
        type = Type.Battle;
    }

    protected override string GetRawDescription( bool showLevelAdd )
    {
        // Fixed text: the single flag value below has nothing to show.
        return "Repeat the next wave once, in the same area, for more <c>Scrap</c> and another Mutation.";
    }

    protected override List<BehaviorType> GetBehaviors()
    {
        var behaviorList = new List<BehaviorType>
        {
            BehaviorType.RepeatWave
        };
        return behaviorList;
    }

    /// <summary>
    /// An on flag: when the next wave's last enemy dies, Beast sets repeatThisWave once per run and
    /// WaveManager.UpdateNextWave then keeps the wave number and area.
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
