using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fly perk: a fly orbits the beast and poisons the enemies it touches, dealing its damage over 1
/// second: 20 at base with a step of 6 per level.
/// </summary>
public class MutationOrbiterPoison : MutationOrbiter 
{
   private const float Base_Damage = 20f;
   private const float Level_Damage = 6f;

   public MutationOrbiterPoison()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.OrbiterPoison;
     name = "Venom Fly";
     maxLevel = 11;
     isStartingMutation = false;
     isFlyMutation = true;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Gain a fly that orbits you and poisons enemies it touches for <c>" + GetDescValue(0, showLevelAdd) + " damage</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.OrbiterPoisonDamage };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Damage };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Damage };
   }

   protected override GizmoManager.GizmoType orbiterType
   {
       get { return GizmoManager.GizmoType.OrbiterPoison; }
   }
}
