/*
 * Defines an ultra-rare battle mutation that, at 1 health, grants a shield that explodes when hit.
 * Position 0 is an on-flag, 1 with no step. Position 1 is the shield duration, 20 seconds with a
 * 2.5 step, and it is flagged as floored. One Shield and one ShieldBurst gizmo are pooled.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationLowHpShield : Mutation 
{
   private const float Base_Duration = 20f;
   private const float Level_Duration = 2.5f;

   public MutationLowHpShield()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.LowHpShield;
     name = "Bulwark";
     maxLevel = 11;
     rarity = Rarity.Ultra;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.Shield, 1);
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.ShieldBurst, 1);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       // Reads only index 1, the duration, because the flag at index 0 is constant.
       return "At 1 Health: Gain a shield that explodes when hit. Lasts <c>" + GetDescValue(1, showLevelAdd) + " seconds</c>.";
                
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> 
       { 
           BehaviorType.LowHpShield,
           BehaviorType.LowHpShieldDuration
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> {  
            1,     
            Base_Duration
       };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { 
         0,
         Level_Duration
     };
   }

   protected override List<bool> GetIsFlooredValues()
   {
       // Only the duration at index 1 is flagged as floored; the on-flag at index 0 is not.
       return new List<bool>
       {
           false,
           true
       };
   }
}
