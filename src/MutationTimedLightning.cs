using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lightning strikes on a timer. Beast.AddMutation arms the countdown from this value and
/// Beast.FixedUpdate re-arms it after each strike.
/// </summary>
public class MutationTimedLightning : Mutation 
{
   private const float Base_Cooldown = 10f;
   private const float Level_Cooldown = -0.5f;

   public MutationTimedLightning()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.TimedLightning;
     name = "Storm Cloud";
     maxLevel = 11;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.Lightning, 2);
      ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.EnergyHit, 2);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Every <c>" + GetDescValue(0, showLevelAdd) + " seconds</c>, lightning strikes the lanes.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.TimedLightningCooldown };
   }

   /// <summary>
   /// 10 seconds at base, 0.5 less each level: 5 seconds at level 11.
   /// </summary>
   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Cooldown };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Cooldown };
   }
}
