using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Removed from play (see MutId.TwoMaxHealth); kept so saved levels and counts still load. Adds 2
/// max health and heals the same 2.
/// </summary>
public class MutationTwoMaxHealth : Mutation 
{
   private const float Base_Health = 2f;

   public MutationTwoMaxHealth()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.TwoMaxHealth;
     name = "Second Heart";
     maxLevel = 1;
     rarity = Rarity.Epic;
     type = Type.Battle;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Max Health <c>+" + GetDescValue(0, showLevelAdd) + "</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType>
       {
           BehaviorType.IncreaseMaxHealth,
           BehaviorType.IncreaseCurrentHealth
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Health, Base_Health };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { 0, 0 };
   }
}
