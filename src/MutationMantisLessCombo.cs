/*
 * Defines an epic beast mutation for ToxicMantis that lowers the combo needed per egg and
 * lengthens power cooldown in exchange. Position 0 is the combo cut, 1 with no step. Position 1
 * feeds CooldownReduction with -5 and a +0.5 step, so the reduction is negative.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationMantisLessCombo : Mutation 
{
   /// <summary>
   /// Negative because CooldownReduction is shared with MutationMaxHealthCooldown, whose text
   /// treats a positive value as a shorter cooldown.
   /// </summary>
   private const float Base_Cooldown = -5;
   private const float Level_Cooldown = 0.5f;

   public MutationMantisLessCombo()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.MantisLessCombo;
     name = "Hatchery";
     maxLevel = 11;
     isStartingMutation = false;
     rarity = Rarity.Epic;
     type = Type.Beast;
     beastRequired = BeastManager.BeastType.ToxicMantis;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Combo needed per egg -" + GetDescValue(0, showLevelAdd) + ".\nPower Cooldown <c>+" + GetDescValue(1, showLevelAdd) + " seconds</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> 
       { 
           BehaviorType.MantisLessCombo,
           BehaviorType.CooldownReduction
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { 1, Base_Cooldown };
   }
    protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { 0, Level_Cooldown};
   }
   protected override List<float> GetLevelValuesDescription()
   {
     // The description values negate the static ones, showing +5 seconds with a -0.5 step so the
     // text reads as added cooldown.
     return new List<float> { 0, -Level_Cooldown};
   }
   protected override List<float> GetBaseValuesDescription()
   {
     return new List<float> { 1, 5};
   }
}
