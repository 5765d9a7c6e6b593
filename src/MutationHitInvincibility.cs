/*
 * Defines a common battle mutation that, per its text, grants invincibility after health loss: 0.5
 * seconds base and 0.05 per level. The values are already in seconds, no description lists are
 * overridden, and nothing is pooled or previewed.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationHitInvincibility : Mutation 
{
   private const float Base_Invincibility = 0.5f;
   private const float Level_Invincibility = 0.05f;

   public MutationHitInvincibility()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.HitInvincibility;
     name = "Iron Will";
     maxLevel = 11;
     rarity = Rarity.Common;
     type = Type.Battle;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "On Health Loss: Invincibility <c>+" + GetDescValue(0, showLevelAdd) + " seconds</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.HitInvincibility };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Invincibility };
   }
    protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Invincibility };
   }

   
}
