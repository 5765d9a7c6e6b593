/*
 * Defines a common starting battle mutation that adds flat damage, with a base of 15 and a step of
 * 5 per level. It pools one DamageUp particle and spawns it on the beast at the High map loader
 * during preview.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationDamage : Mutation 
{
    private const float Base_Damage = 15f;
    private const float Level_Damage = 5f;

    public MutationDamage()
    {
        
    }

   protected override void InitMutationProperties()
    {
      mutId = MutId.Damage;
      name = "Strength Up";
      maxLevel = 11;
      isStartingMutation = true;
      rarity = Rarity.Common;
      type = Type.Battle;
    }

   public override void PoolMutationAssets()
   {
      // Pool size 1 matches the single particle that DoCustomPreviewActions creates.
      ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.DamageUp, 1);
   }

   protected override string GetRawDescription(bool showLevelAdd)
    {
        // No description lists are overridden here, and the text shows index 0 with no percent
        // sign because damage is a flat number.
        return "Damage <c>+" +  GetDescValue(0, showLevelAdd) + "</c>.";
                
    }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.IncreaseDamage };
   }

    protected override List<float> GetBaseValuesStatic()
    {
       return new List<float> { Base_Damage };
    }
   protected override List<float> GetLevelValuesStatic()
   {
      return new List<float> { Level_Damage};
   }
   protected override void DoCustomPreviewActions()
   {
       ParticleManager.instance.CreateParticleOnBeast(ParticleManager.ParticleType.DamageUp, MapManager.MapLoader.High);
   }
}
