/*
 * Defines a starting battle mutation that raises current health by a flat amount, with a base of
 * 2, a step of 1 and at most 4 levels. It sets canBeEquipped to false and has no pooled assets or
 * preview effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationCurrentHealth : Mutation 
{
    public MutationCurrentHealth()
    {
        
    }

    protected override void InitMutationProperties()
    {
        mutId = MutId.CurrentHealth;
        name = "Beast Feast";
        maxLevel = 4;
        isStartingMutation = true;
        rarity = Rarity.Rare;
        type = Type.Battle;
        canBeEquipped = false;
    }

    protected override string GetRawDescription(bool showLevelAdd)
    {
        return "Current Health <c>+" +  GetDescValue(0, showLevelAdd) + "</c>.";
                
    }

    protected override List<BehaviorType> GetBehaviors()
    {
        // There is a single behavior, so index 0 is the only value the description can read.
        return new List<BehaviorType> { BehaviorType.IncreaseCurrentHealth };
    }

    protected override List<float> GetBaseValuesStatic()
    {
        return new List<float> { 2 };
    }
    protected override List<float> GetLevelValuesStatic()
    {
        return new List<float> { 1 };
    }



}
