/*
 * Defines a common starting battle mutation that shortens power cooldown and adds max health. Max
 * and current health each get 1 with no step. The cooldown entry, at position 2, is 1 second plus
 * 0.4 per level. The preview shows a CooldownUp particle on the beast at the High loader.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationMaxHealthCooldown : Mutation 
{
   private const float Base_Cooldown = 1f;
   private const float Level_Cooldown = 0.4f;

   public MutationMaxHealthCooldown()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.MaxHealthCooldown;
     name = "Energy Drink";
     maxLevel = 11;
     isStartingMutation = true;
     rarity = Rarity.Common;
     type = Type.Battle;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       // Index 2 fills the cooldown line and index 0 fills the health line; index 1, current
       // health, is not shown.
       return  "Power Cooldown <c>-" +  GetDescValue(2, showLevelAdd) + " seconds</c>."  + 
               "\nMax Health +" + GetDescValue(0, showLevelAdd) + ".";
                
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       // IncreaseCurrentHealth has the same value of 1 as IncreaseMaxHealth, so current health
       // rises alongside max health.
       return new List<BehaviorType>
       {
           BehaviorType.IncreaseMaxHealth,
           BehaviorType.IncreaseCurrentHealth,
           BehaviorType.CooldownReduction
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
     return new List<float>
     {
        1,
        1,
        Base_Cooldown
     };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float>
     {
         0,
         0, 
         Level_Cooldown
     };
   }
    protected override void DoCustomPreviewActions()
    {
        ParticleManager.instance.CreateParticleOnBeast(ParticleManager.ParticleType.CooldownUp, MapManager.MapLoader.High);
    }

}
