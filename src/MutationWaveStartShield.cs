using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each wave starts with a shield that bursts when hit (Beast.HandleEvent_WaveManager_WaveStart
/// and ActivateShield). Both the Shield and ShieldBurst gizmos are pooled for it.
/// </summary>
public class MutationWaveStartShield : Mutation 
{
   private const float Base_Duration = 6f;
   private const float Level_Duration = 1f;

   public MutationWaveStartShield()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.WaveStartShield;
     name = "Opening Guard";
     maxLevel = 11;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.Shield, 1);
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.ShieldBurst, 1);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Wave Start: Gain a shield that explodes when hit. Lasts <c>" + GetDescValue(1, showLevelAdd) + " seconds</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> 
       { 
           BehaviorType.WaveStartShield,
           BehaviorType.WaveStartShieldDuration
       };
   }

   /// <summary>
   /// Index 0 is an on flag fixed at 1. Index 1 is the duration: 6 seconds, 1 more per level.
   /// </summary>
   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { 1, Base_Duration };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { 0, Level_Duration };
   }
}
