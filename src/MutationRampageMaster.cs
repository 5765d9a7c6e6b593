using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rampage perk: a longer window to keep a rampage going, more scrap per rampage kill, and a slow
/// on every enemy when a rewarded rampage ends. Values are stored as fractions and shown as
/// percents.
/// </summary>
public class MutationRampageMaster : Mutation 
{
   private const float Base_Timer_Percent = 0.5f;
   private const float Level_Timer_Percent = 0.05f;
   private const float Base_Scrap_Percent = 0.2f;
   private const float Level_Scrap_Percent = 0.05f;
   private const float Base_Slow_Percent = 0.2f;
   private const float Level_Slow_Percent = 0.02f;

   public MutationRampageMaster()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.RampageMaster;
     name = "Rampage Master";
     maxLevel = 11;
     isStartingMutation = false;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Rampage Time <c>+" + GetDescValue(0, showLevelAdd) + "%</c>." +
              "\nRampage Scrap <c>+" + GetDescValue(1, showLevelAdd) + "%</c>." +
              "\nRampage End: Slow enemies by <c>" + GetDescValue(2, showLevelAdd) + "%</c>.";
   }

   /// <summary>
   /// Order is timer, scrap, slow, matching both value lists and the description indexes.
   /// </summary>
   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType>
       {
           BehaviorType.IncreaseRampageTimer,
           BehaviorType.IncreaseRampageScrap,
           BehaviorType.RampageSlowPercent
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float>
       {
           Base_Timer_Percent,
           Base_Scrap_Percent,
           Base_Slow_Percent
       };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float>
     {
         Level_Timer_Percent,
         Level_Scrap_Percent,
         Level_Slow_Percent
     };
   }

   /// <summary>
   /// The text values are the static values times 100: 0.5 shows as 50, 0.2 as 20, and so on.
   /// Change them together with the constants.
   /// </summary>
   protected override List<float> GetBaseValuesDescription()
   {
       return new List<float> { 50f, 20f, 20f };
   }
   protected override List<float> GetLevelValuesDescription()
   {
       return new List<float> { 5f, 5f, 2f };
   }
}
