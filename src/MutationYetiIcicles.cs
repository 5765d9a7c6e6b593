using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// BabyYeti-only perk. A frozen enemy that is hit shatters into an icicle that flies away from the
/// beast (Enemy.TakeDamage spawns the GizmoYetiIcicle, which reads this damage on Init).
/// </summary>
public class MutationYetiIcicles : Mutation 
{
   private const float Base_Damage = 60f;
   private const float Level_Damage = 12f;

   public MutationYetiIcicles()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.FreezeIcicles;
     name = "Icicle Shatter";
     maxLevel = 11;
     isStartingMutation = false;
     rarity = Rarity.Ultra;
     type = Type.Beast;
     beastRequired = BeastManager.BeastType.BabyYeti;
   }

   public override void PoolMutationAssets()
   {
       GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.YetiIcicle, 4);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Frozen enemies shatter when hit, launching an icicle that deals <c>" + GetDescValue(0, showLevelAdd) + " damage</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.FreezeIcicleDamage };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Damage };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Damage };
   }
}
