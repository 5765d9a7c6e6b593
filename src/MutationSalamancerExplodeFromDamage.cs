using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Salamancer-only perk. Each health loss sets off an explosion around the beast that deals 100
/// damage, with a step of 20 per level, to the enemies it reaches.
/// </summary>
public class MutationSalamancerExplodeFromDamage : Mutation 
{
   private const float Base_Damage = 100f;
   private const float Level_Damage = 20f;

   public MutationSalamancerExplodeFromDamage()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.SalamancerExplodeFromDamage;
     name = "Combustion";
     maxLevel = 11;
     isStartingMutation = false;
     rarity = Rarity.Ultra;
     type = Type.Beast;
     beastRequired = BeastManager.BeastType.Salamancer;
   }

   public override void PoolMutationAssets()
   {
       GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.SalamancerExplode, 1);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "On Health Loss: Explode, dealing <c>" + GetDescValue(0, showLevelAdd) + " damage</c> to nearby enemies.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.HealthLossExplodeDamage };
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
