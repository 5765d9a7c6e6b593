/*
 * Defines the Thunderclap battle mutation, which on power use calls down lightning strikes on the
 * lanes. The strike count is Base_Count plus Level_Count for each level after the first, floored,
 * and it is the only value, filling the description. PoolMutationAssets readies lightning gizmos
 * and EnergyHit particles up front, both sized to Max_Bolts.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On power use, lightning strikes the lanes (Beast.DoDelayedBeastPowerActions and
/// SpawnRandomLightning; each GizmoLightning draws its bolt through LightningManager).
/// </summary>
public class MutationSpecialLightning : Mutation 
{
   private const float Base_Count = 2f;
   private const float Level_Count = 0.4f;
   /// <summary>
   /// This sizes both pools; the count tops out at 6 at level 11 (2 + 10 × 0.4), so one gizmo and
   /// one particle are ready for each strike.
   /// </summary>
   private const int Max_Bolts = 6;

   public MutationSpecialLightning()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.SpecialLightning;
     name = "Thunderclap";
     maxLevel = 11;
     rarity = Rarity.Common;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.Lightning, Max_Bolts);
      ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.EnergyHit, Max_Bolts);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "On Power: Call down <c>" + GetDescValue(0, showLevelAdd) + " lightning strikes</c> on the lanes.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.SpecialLightningCount };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Count };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Count };
   }

   protected override List<bool> GetIsFlooredValues()
   {
       // With flooring, levels 1 to 3 give 2 strikes (2.0, 2.4, 2.8), and level 4 gives 3 (2 + 3 ×
       // 0.4 = 3.2).
       return new List<bool> { true };
   }
}
