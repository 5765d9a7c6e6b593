/*
 * Defines a rare battle mutation that adds damage only while the beast is at 1 health. The static
 * lists give IncreaseDamage 0 and LowHpDamage 1, so the bonus is not in them. The OnRequest lists
 * compute the damage from beastClass.health when called, and the description lists show the full
 * 50 and 15.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationLowHpDamage : Mutation 
{
   /// <summary>
   /// Used only by the description and on-request lists, never by the static ones.
   /// </summary>
   private const float Base_Damage = 50f;
   private const float Level_Damage = 15f;

   public MutationLowHpDamage()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.LowHpDamage;
     name = "Last Stand";
     maxLevel = 11;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "At 1 Health: Damage <c>+" + GetDescValue(0, showLevelAdd) + "</c>.";
                
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> 
       { 
           BehaviorType.IncreaseDamage,
           BehaviorType.LowHpDamage
       };
   }

   /// <summary>
   /// Damage is 0 here and LowHpDamage is a fixed 1, and neither has a per-level step.
   /// </summary>
   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> {  
            0f,     
            1f
       };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { 
         0,
         0
     };
   }
   protected override List<float> GetBaseValuesDescription()
   {
       return new List<float> { Base_Damage, 1f };
   }
   protected override List<float> GetLevelValuesDescription()
   {
       return new List<float> { Level_Damage, 0 };
   }
   protected override List<float> GetBaseValuesOnRequest()
   {
       // Entry 0 follows the beast's current health through GetBaseDamageIncrease, while entry 1
       // stays at 1.
       return new List<float> { GetBaseDamageIncrease(), 1f };
   }
   protected override List<float> GetLevelValuesOnRequest()
   {
       return new List<float> { GetLevelDamageIncrease(), 0 };
   }

   private float GetBaseDamageIncrease()
   {
       // Returns 0 above 1 health and 50 at 1 or below. For example, health 3 gives 0 and health 1
       // gives 50.
       return beastClass.health > 1 ? 0 : Base_Damage;
   }

   private float GetLevelDamageIncrease()
   {
       // Applies the same health test to the step: 0 above 1 health, otherwise 15.
       return beastClass.health > 1 ? 0 : Level_Damage;
   }
}
