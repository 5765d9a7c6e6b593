/*
 * Defines an ultra-rare battle mutation whose DamageUpFromDamage behavior grants damage for each
 * point of missing health, per its text. The base is 10 with a step of 3. It pools nothing and has
 * no preview effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationDamageFromDamage : Mutation 
{
    private const float Base_Damage = 10f;
    private const float Level_Damage = 3f;

    public MutationDamageFromDamage()
    {
        
    }

   protected override void InitMutationProperties()
    {
      mutId = MutId.DamageFromDamage;
      name = "Blood Boil";
      maxLevel = 11;
      rarity = Rarity.Ultra;
      type = Type.Battle;
    }


   protected override string GetRawDescription(bool showLevelAdd)
    {
        // Index 0 is the per-point amount, shown as a plain number ahead of the per-point wording.
        return "Damage <c>+" +  GetDescValue(0, showLevelAdd) + "</c> for each point of Health you are missing.";
                
    }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.DamageUpFromDamage };
   }

    protected override List<float> GetBaseValuesStatic()
    {
       return new List<float> { Base_Damage };
    }
   protected override List<float> GetLevelValuesStatic()
   {
      return new List<float> { Level_Damage};
   }
}
