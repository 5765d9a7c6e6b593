/*
 * Defines a rare beast mutation, restricted to BioHazard, that makes the shockwave pulse and stun
 * enemies. Its one value is the stun duration in seconds: 0.5 base with a 0.1 step, shown unscaled
 * in the description.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationHazardStunwave : Mutation 
{
   private const float Base_Duration = 0.5f;
   private const float Level_Duration = 0.1f;

   public MutationHazardStunwave()
   {
        
   }

   public override void PoolMutationAssets()
   {
       // Pool size 4 sets how many HazardStunwave gizmos are prepared ahead of use, unlike the
       // single-instance pools in the other mutations.
       GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.HazardStunwave, 4);
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.HazardStunWave;
     name = "Pulse Waves";
     maxLevel = 11;
     isStartingMutation = false;
     rarity = Rarity.Rare;
     type = Type.Beast;
     beastRequired = BeastManager.BeastType.BioHazard;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Your shockwave pulses out, dealing damage and stunning enemies for <c>" + GetDescValue(0, showLevelAdd) + " seconds</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       // HazardStunWaveDuration is the only behavior and matches index 0, which the description
       // reads.
       return new List<BehaviorType> { BehaviorType.HazardStunWaveDuration };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Duration };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Duration };
   }

}
