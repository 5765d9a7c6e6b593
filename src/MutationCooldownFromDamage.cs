/*
 * Defines a rare battle mutation whose description says cooldown drops by a percentage on each
 * health loss. Its value lists line up by position with GetBehaviors. The static lists hold the
 * fractions used in play, and the description lists hold the same numbers scaled for display.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationCooldownFromDamage : Mutation 
{
   /// <summary>
   /// Stored as a fraction. The 0.50 base matches the 50 in GetBaseValuesDescription, and the 0.05
   /// step matches the 5 in GetLevelValuesDescription.
   /// </summary>
   private const float Base_Cooldown = 0.50f;
   private const float Level_Cooldown = 0.05f;

   public MutationCooldownFromDamage()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.CooldownFromDamage;
     name = "Win Button";
     maxLevel = 11;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      // Pools one CooldownUp particle, the same type that DoCustomPreviewActions spawns on the
      // beast.
      ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.CooldownUp, 1);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "On Health Loss: Cooldown <c>-" + GetDescValue(0, showLevelAdd) + "%</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType>
       {
           BehaviorType.CooldownFromDamage
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
     return new List<float>
     {
         Base_Cooldown
     };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float>
     {
         Level_Cooldown
     };
   }

   protected override List<float> GetBaseValuesDescription()
   {
       // Display values are the static ones times 100 (0.50 → 50, 0.05 → 5), so the text can show
       // a whole percent.
       return new List<float>
       {
           50
       };
   }
   protected override List<float> GetLevelValuesDescription()
   {
       return new List<float>
       {
           5
       };
   }
   protected override void DoCustomPreviewActions()
   {
       ParticleManager.instance.CreateParticleOnBeast(ParticleManager.ParticleType.CooldownUp, MapManager.MapLoader.High);
   }
}
