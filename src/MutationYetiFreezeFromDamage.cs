using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// BabyYeti-only perk. An enemy that hits the beast is frozen for this many seconds
/// (Enemy.HitBeast); the FrozenIce gizmo and Freeze effect pools come with the BabyYeti.
/// </summary>
public class MutationYetiFreezeFromDamage : Mutation 
{
   private const float Base_Duration = 2f;
   private const float Level_Duration = 0.3f;

   public MutationYetiFreezeFromDamage()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.YetiFreezeFromDamage;
     name = "Cold Shoulder";
     maxLevel = 11;
     isStartingMutation = false;
     rarity = Rarity.Rare;
     type = Type.Beast;
     beastRequired = BeastManager.BeastType.BabyYeti;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Enemies that hit you are frozen for <c>" + GetDescValue(0, showLevelAdd) + " seconds</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.FreezeFromDamage };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Duration };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Duration };
   }
}
