/*
 * Defines a common battle mutation that adds crit chance and max health. Positions 0 and 2 give
 * max and current health 1 with no step. Position 1 gives crit chance of 5 plus 1 per level, in
 * percent points. It pools one CritUp particle and spawns it at the High loader during preview.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationMaxHealthCrit : Mutation 
{
   private const float Base_Crit_Chance = 5f;
   private const float Level_Crit_Chance = 1f;

   public MutationMaxHealthCrit()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.MaxHealthCrit;
     name = "Caffeine Pill";
     maxLevel = 11;
     rarity = Rarity.Common;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.CritUp, 1);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       // Index 1 is crit chance and index 0 is max health; index 2 is not shown.
       return  "Critical Chance <c>+" +    GetDescValue(1, showLevelAdd) + "%</c>." +
                "\nMax Health +" + GetDescValue(0, showLevelAdd) + ".";
                
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       // Current health comes last here but second in MutationMaxHealthCooldown, so its index
       // differs between the two classes.
       return new List<BehaviorType>
       {
           BehaviorType.IncreaseMaxHealth,
           BehaviorType.IncreaseCritChance,
           BehaviorType.IncreaseCurrentHealth
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
     return new List<float>
     {
        1,
        Base_Crit_Chance,
        1
     };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float>
     {
         0,
         Level_Crit_Chance,
         0
     };
   }
    protected override void DoCustomPreviewActions()
    {
        ParticleManager.instance.CreateParticleOnBeast(ParticleManager.ParticleType.CritUp, MapManager.MapLoader.High);
    }
}
