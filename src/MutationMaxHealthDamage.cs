/*
 * Defines a common starting battle mutation that adds flat damage and max health. Positions 0 and
 * 2 are max and current health at 1 with no step. Position 1 is damage, 10 plus 3 per level. A
 * DamageUp particle is pooled once and shown on the beast at the High loader during preview.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationMaxHealthDamage : Mutation 
{

   private const float Base_Damage = 10f;
   private const float Level_Damage = 3f;

   public MutationMaxHealthDamage()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.MaxHealthDamage;
     name = "Meat Pie";
     maxLevel = 11;
     isStartingMutation = true;
     rarity = Rarity.Common;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.DamageUp, 1);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       // Damage comes from index 1 and max health from index 0, so reordering GetBehaviors would
       // require changing these indexes too.
       return  "Damage <c>+" +    GetDescValue(1, showLevelAdd) + "</c>." +
                 "\nMax Health +" + GetDescValue(0, showLevelAdd) + ".";
                
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType>
       {
           BehaviorType.IncreaseMaxHealth,
           BehaviorType.IncreaseDamage,
           BehaviorType.IncreaseCurrentHealth
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
     // Keep this order in step with GetBehaviors and GetLevelValuesStatic.
     return new List<float>
     {
        1,
        Base_Damage,
        1
     };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float>
     {
         0,
         Level_Damage,
         0
     };
   }
   protected override void DoCustomPreviewActions()
   {
       ParticleManager.instance.CreateParticleOnBeast(ParticleManager.ParticleType.DamageUp, MapManager.MapLoader.High);
   }
}
