/*
 * Defines a rare battle mutation that, per its text, lowers power cooldown by a percentage each
 * time an enemy is destroyed. Its one value is 1.0 with a 0.2 step. It overrides no description
 * lists, pools nothing and has no preview.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationKillCooldown : Mutation 
{
   private const float Base_Cooldown_Percent_Per_Kill = 1.0f;
   private const float Level_Cooldown_Percent_Per_Kill = 0.2f;

   public MutationKillCooldown()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.KillCooldown;
     name = "Inner Beast";
     maxLevel = 11;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }


   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Power Cooldown <c>-" + GetDescValue(0, showLevelAdd) + "%</c> each time an enemy is destroyed.";
                
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       // CooldownOnKills is the only behavior, read as index 0 by the description.
       return new List<BehaviorType>
       {
           BehaviorType.CooldownOnKills
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
     return new List<float>
     {
         Base_Cooldown_Percent_Per_Kill
     };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float>
     {
        Level_Cooldown_Percent_Per_Kill
     };
   }


}
