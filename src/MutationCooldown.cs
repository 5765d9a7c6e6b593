/*
 * Defines the starting Recharge mutation, which reduces power cooldown by a share of the active
 * beast's base cooldown. Its static values are 0, so it yields nothing until DoConfirmActions
 * replaces them with amounts scaled from the beast.
 */
using System.Collections.Generic;
using UnityEngine;

public class MutationCooldown : Mutation
{
    #region CONSTANTS
    private const float Base_Cooldown = 0.1f; // 10%
    private const float Level_Cooldown = 0.02f; // 2%
    #endregion

    public MutationCooldown() { }

    protected override void InitMutationProperties()
    {
        mutId = MutId.Cooldown;
        name = "Recharge";
        maxLevel = 11;
        // As a starting mutation it begins at level 1 and never shows an unseen badge.
        isStartingMutation = true;
        rarity = Rarity.Common;
        type = Type.Battle;
    }

    protected override string GetRawDescription( bool showLevelAdd )
    {
        return "Power Cooldown <c>-" + GetDescValue( 0, showLevelAdd ) + "%</c>.";
    }

    protected override List<BehaviorType> GetBehaviors()
    {
        var behaviorList = new List<BehaviorType>
        {
            BehaviorType.CooldownReduction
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

    protected override List<float> GetBaseValuesOnBeastAdd()
    {
        // The beast's base cooldown is read once, at confirm. With a 20-second base, level 1 gives
        // 2 s and level 6 gives 2 + 0.4 × 5 = 4 s.
        var valueList = new List<float>
        {
            Base_Cooldown * beastClass.basePowerCooldown
        };
        return valueList;
    }

    protected override List<float> GetLevelValuesOnBeastAdd()
    {
        var valueList = new List<float>
        {
            Level_Cooldown * beastClass.basePowerCooldown
        };
        return valueList;
    }

    protected override List<float> GetBaseValuesDescription()
    {
        // The text uses fixed percentages: 10% at level 1 plus 2% per level, reaching 30% at level
        // 11.
        var valueList = new List<float>
        {
            10f
        };
        return valueList;
    }

    protected override List<float> GetLevelValuesDescription()
    {
        var valueList = new List<float>
        {
            2f
        };
        return valueList;
    }
    
    protected override void DoCustomPreviewActions()
    {
        const ParticleManager.ParticleType particle = ParticleManager.ParticleType.CooldownUp;
        ParticleManager.instance.CreateParticleOnBeast( particle , MapManager.MapLoader.High );
    }
}
