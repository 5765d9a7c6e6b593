using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// At full health, a weapon's first hit on an enemy sends a blast outward from that enemy. Blast
/// damage is 60 at base with a step of 15 per level.
/// </summary>
public class MutationMaxHpBlast : Mutation 
{
   private const float Base_Damage = 60f;
   private const float Level_Damage = 15f;

   public MutationMaxHpBlast()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.MaxHpBlast;
     name = "Overload";
     maxLevel = 11;
     isStartingMutation = false;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   /// <summary>
   /// Each attack can start one blast, and a blast lives about a third of a second, so three are
   /// pooled for quick attacks.
   /// </summary>
   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.MaxHpBlast, 3);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "At Max Health: Attacks send out a blast that deals <c>" + GetDescValue(0, showLevelAdd) + " damage</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.MaxHpBlastDamage };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Damage };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Damage };
   }
}
