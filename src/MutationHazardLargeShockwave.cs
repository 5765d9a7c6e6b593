/*
 * Defines an ultra-rare beast mutation, available only to the BioHazard beast, that turns on a
 * larger shockwave and sets its damage multiplier. Position 0 is an on-flag fixed at 1 with a step
 * of 0. Position 1 is the multiplier, 3 plus 0.1 per level, across at most 6 levels.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationHazardLargeShockwave : Mutation 
{
   private const float Base_Shockwave_Damage = 3f;
   private const float Level_Shockwave_Damage = 0.1f;

   public MutationHazardLargeShockwave()
   {
        
   }

   public override void PoolMutationAssets()
   {
       // Pools a single LargeShockwave gizmo for this mutation.
       GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.LargeShockwave, 1);
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.HazardLargeShockwave;
     name = "Earthquake";
     maxLevel = 6;
     isStartingMutation = false;
     rarity = Rarity.Ultra;
     type = Type.Beast;
     beastRequired = BeastManager.BeastType.BioHazard;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       // Reads index 1, the multiplier, and skips index 0 because the flag never changes.
       return "Create a larger earthquake shockwave that deals <c>" + GetDescValue(1, showLevelAdd) + "x normal damage</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> 
       { 
           BehaviorType.HazardLargeShockwave,
           BehaviorType.LargeShockwaveDamageMult
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       // Entry 0 pairs with HazardLargeShockwave and entry 1 pairs with LargeShockwaveDamageMult.
       return new List<float> { 
            1,
           Base_Shockwave_Damage
       };
   }
    protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> 
     { 
         0,
         Level_Shockwave_Damage
     };
   }

   
}
