using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Salamancer-only perk. The power opens with an explosion that knocks enemies back before the fire
/// aura starts. Knockback is 2 at base with a step of 0.2 per level.
/// </summary>
public class MutationSalamancerPowerExplode : Mutation 
{
   private const float Base_Knockback = 2f;
   private const float Level_Knockback = 0.2f;

   public MutationSalamancerPowerExplode()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.SalamancerPowerExplode;
     name = "Flashpoint";
     maxLevel = 11;
     isStartingMutation = false;
     rarity = Rarity.Rare;
     type = Type.Beast;
     beastRequired = BeastManager.BeastType.Salamancer;
   }

   public override void PoolMutationAssets()
   {
       GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.SalamancerPowerExplode, 1);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Your power starts with an explosion that knocks enemies back with <c>" + GetDescValue(0, showLevelAdd) + " force</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.SalamancerPowerKnockback };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Knockback };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Knockback };
   }
}
