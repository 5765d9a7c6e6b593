/*
 * Defines a rare battle mutation with two effects: critical chance at position 0 and critical hit
 * damage at position 1. Those positions hold in every list and in the GetDescValue calls of the
 * description. The static values drive play, and the description lists supply the numbers shown
 * before the "%".
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationCritMaster : Mutation 
{
   /// <summary>
   /// Crit chance is already held in percent points, so its display values are the same 5 and 1.
   /// </summary>
   private const float Base_Crit_Chance = 5f;
   private const float Level_Crit_Chance = 1f;
   /// <summary>
   /// Crit power is a fraction, so 0.2 shows as 20 and the 0.08 step shows as 8.
   /// </summary>
   private const float Base_Crit_Power = 0.2f;
   private const float Level_Crit_Power = 0.08f;

   public MutationCritMaster()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.CritMaster;
     name = "Critical Master";
     maxLevel = 11;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.CritUp, 1);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       // Index 0 fills the chance line and index 1 fills the damage line, matching the order in
       // GetBehaviors.
       return  "Critical Chance <c>+" +    GetDescValue(0, showLevelAdd) + "%</c>." +
               "\nCritical Hit damage <c>+" +  GetDescValue(1, showLevelAdd) + "%</c>.";
                
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType>
       {
           BehaviorType.IncreaseCritChance,
           BehaviorType.IncreaseCritPower
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
     return new List<float>
     {
        Base_Crit_Chance,
        Base_Crit_Power
     };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float>
     {
         Level_Crit_Chance,
         Level_Crit_Power
     };
   }
   protected override List<float> GetBaseValuesDescription()
   {
     // Only the power entry is rescaled by 100; the chance entry repeats its static numbers
     // unchanged.
     return new List<float>
     {
        5,
        20
     };
   }
   protected override List<float> GetLevelValuesDescription()
   {
     return new List<float>
     {
         1,
         8
     };
   }
   protected override void DoCustomPreviewActions()
   {
       ParticleManager.instance.CreateParticleOnBeast(ParticleManager.ParticleType.CritUp, MapManager.MapLoader.High);
   }
}
