using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fly perk: a fly orbits the beast faster as the combo grows and hits every enemy it touches for
/// 15 damage, with a step of 4 per level.
/// </summary>
public class MutationOrbiterSpeed : MutationOrbiter 
{
   private const float Base_Damage = 15f;
   private const float Level_Damage = 4f;

   public MutationOrbiterSpeed()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.OrbiterSpeed;
     name = "Turbo Fly";
     maxLevel = 11;
     isStartingMutation = false;
     isFlyMutation = true;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Gain a fly that orbits faster as your Combo grows and deals <c>" + GetDescValue(0, showLevelAdd) + " damage</c> to enemies it touches.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.OrbiterSpeedDamage };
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
       get { return GizmoManager.GizmoType.OrbiterSpeed; }
   }
}
