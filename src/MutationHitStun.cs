/*
 * Defines a common starting battle mutation that raises knockback stun by a percentage. Play uses
 * fractions (0.50 base, 0.1 step), and the description lists show them times 100 as 50 and 10.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationHitStun : Mutation 
{
   private const float Base_Stun_Increase_Percent = 0.50f;
   private const float Level_Stun_Increase_Percent = 0.1f;

   public MutationHitStun()
   {
        
   }

   protected override void InitMutationProperties()
    {
      mutId = MutId.HitStun;
      name = "Stunlock";
      maxLevel = 11;
      isStartingMutation = true;
      rarity = Rarity.Common;
      type = Type.Battle;
    }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       // The "%" in the text belongs with the scaled display values, not with the fractions.
       return "Knockback Stun <c>+" + GetDescValue(0, showLevelAdd) + "%</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       // HitStunIncreasePercent is the single behavior, at index 0 in all four value lists.
       return new List<BehaviorType> { BehaviorType.HitStunIncreasePercent };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Stun_Increase_Percent };
   }
    protected override List<float> GetLevelValuesStatic()
   {
      return new List<float> { Level_Stun_Increase_Percent };
   }
   protected override List<float> GetBaseValuesDescription()
   {
       return new List<float> { 50 };
   }
   protected override List<float> GetLevelValuesDescription()
   {
       return new List<float> { 10 };
   }

   
}
