/*
 * Defines a Common battle mutation whose crit chance bonus is recomputed from the active beast's
 * current combo on every GetBehaviorValue call. Its static values are 0. The request overrides
 * derive the base and per-level amounts from completed 10-combo tiers, capped at 5 tiers, while
 * the description lists show the per-tier rates.
 */
using System.Collections.Generic;
using UnityEngine;

public class MutationComboCrit : Mutation
{
    private float _maxBaseCrit;
    private float _maxCritPerLevel;

    private const int Max_Combo = 50;
    private const float Base_Crit_From_Combo = 5f;
    private const float Level_Crit_From_Combo = 1f;

    public MutationComboCrit()
    { }

    protected override void InitMutationProperties()
    {
        mutId = MutId.ComboCrit;
        name = "Fury";
        maxLevel = 11;
        rarity = Rarity.Common;
        type = Type.Battle;
        
        // These caps equal 5 tiers × 5 and 5 tiers × 1, so the bonus stops growing at 50 combo,
        // which matches Max_Combo in the text.
        _maxBaseCrit = 25f;
        _maxCritPerLevel = 5f;
    }

    protected override string GetRawDescription( bool showLevelAdd )
    {
        return "Critical Chance <c>+" + GetDescValue( 0, showLevelAdd ) + "%</c> every 10th Combo. Max " + Max_Combo + " Combo.";
    }

    protected override List<BehaviorType> GetBehaviors()
    {
        var behaviorList = new List<BehaviorType>
        {
            BehaviorType.IncreaseCritChance
        };
        return behaviorList;
    }

    protected override List<float> GetBaseValuesStatic()
    {
        var valueList = new List<float>
        {
            0f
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

    protected override List<float> GetBaseValuesOnRequest()
    {
        // For combo 37 at level 4 there are 3 tiers, so the base is min(25, 15) = 15 and the
        // per-level amount is min(5, 3) = 3. GetBehaviorValue then returns 15 + 3 × 3 = 24.
        float value = Mathf.Min( _maxBaseCrit,
                                             Mathf.FloorToInt( beastClass.comboCount / 10.0f ) *
                                             Base_Crit_From_Combo );
        var valueList = new List<float>
        {
            value
        };
        return valueList;
    }

    protected override List<float> GetLevelValuesOnRequest()
    {
        float value = Mathf.Min( _maxCritPerLevel, 
                                             Mathf.FloorToInt( beastClass.comboCount / 10.0f ) * Level_Crit_From_Combo );
        var valueList = new List<float>
        {
            value
        };
        return valueList;
    }

    protected override List<float> GetBaseValuesDescription()
    {
        // Per tier this shows 5 + (level − 1), which matches the runtime rate below 50 combo:
        // level 3 reads 7% per tier.
        var valueList = new List<float>
        {
            Base_Crit_From_Combo
        };
        return valueList;
    }

    protected override List<float> GetLevelValuesDescription()
    {
        var valueList = new List<float>
        {
            Level_Crit_From_Combo
        };
        return valueList;
    }

    protected override void DoCustomPreviewActions()
    {
        ParticleManager.instance.CreateParticleOnBeast( ParticleManager.ParticleType.CritUp, MapManager.MapLoader.High );
    }
}
