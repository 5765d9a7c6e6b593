/*
 * Defines a common starting battle mutation with two effects: knockback percent at position 0 and
 * flat damage at position 1. Knockback is a fraction in play and shown times 100. Damage uses the
 * same number in both the static and description lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationKnockback : Mutation 
{
   /// <summary>
   /// Through the description lists, 0.25 shows as 25 and the 0.1 step shows as 10.
   /// </summary>
   private const float Base_Knockback_Percent = 0.25f;
   private const float Level_Knockback_Percent = 0.1f;
   /// <summary>
   /// The description lists reuse these damage constants directly, so changing them changes play
   /// and text together.
   /// </summary>
   private const float Base_Damage = 5f;
   private const float Level_Damage = 2f;

   public MutationKnockback()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.Knockback;
     name = "Rubber Fists";
     maxLevel = 11;
     isStartingMutation = true;
     rarity = Rarity.Common;
     type = Type.Battle;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return  "Knockback <c>+" +  GetDescValue(0, showLevelAdd) + "%</c>."  + 
               "\nDamage <c>+" +  GetDescValue(1, showLevelAdd) + "</c>.";
                
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       // Shares the IncreaseDamage behavior type with MutationDamage.
       return new List<BehaviorType>
       {
           BehaviorType.KnockbackPercent,
           BehaviorType.IncreaseDamage
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
     return new List<float>
     {
        Base_Knockback_Percent,
        Base_Damage
     };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float>
     {
         Level_Knockback_Percent,
         Level_Damage
     };
   }
   protected override List<float> GetBaseValuesDescription()
   {
     return new List<float>
     {
         25f,
         Base_Damage
     };
   }
   protected override List<float> GetLevelValuesDescription()
   {
     return new List<float>
     {
         10,
         Level_Damage
     };
   }



}
