using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starting fly perk: a fly orbits the beast, slowing the enemies it touches for 3 seconds and
/// dealing damage. The slow is stored as a fraction and shown as a percent.
/// </summary>
public class MutationOrbiterSlow : MutationOrbiter 
{
   private const float Base_Damage = 12f;
   private const float Level_Damage = 3f;
   private const float Base_Slow_Percent = 0.3f;
   private const float Level_Slow_Percent = 0.02f;

   public MutationOrbiterSlow()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.OrbiterSlow;
     name = "Frost Fly";
     maxLevel = 11;
     isStartingMutation = true;
     isFlyMutation = true;
     rarity = Rarity.Common;
     type = Type.Battle;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Gain a fly that orbits you, slows enemies it touches by <c>" + GetDescValue(1, showLevelAdd) + "%</c> and deals <c>" + GetDescValue(0, showLevelAdd) + " damage</c>.";
   }

   /// <summary>
   /// Index 0 is damage and index 1 the slow fraction, matching both value lists.
   /// </summary>
   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType>
       {
           BehaviorType.OrbiterSlowDamage,
           BehaviorType.OrbiterSlowPercent
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float>
       {
           Base_Damage,
           Base_Slow_Percent
       };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float>
     {
         Level_Damage,
         Level_Slow_Percent
     };
   }

   /// <summary>
   /// The slow is scaled by 100 for the text: 0.3 shows as 30 and 0.02 as 2.
   /// </summary>
   protected override List<float> GetBaseValuesDescription()
   {
       return new List<float> { Base_Damage, Base_Slow_Percent * 100f };
   }
   protected override List<float> GetLevelValuesDescription()
   {
       return new List<float> { Level_Damage, Level_Slow_Percent * 100f };
   }

   protected override GizmoManager.GizmoType orbiterType
   {
       get { return GizmoManager.GizmoType.OrbiterSlow; }
   }
}
