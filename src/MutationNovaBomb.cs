using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A critical killing blow sets off a nova bomb where the enemy stood: it burns and slows the
/// enemies inside. Burn damage is 40 with a step of 12; one nova at most every 2 seconds.
/// </summary>
public class MutationNovaBomb : Mutation 
{
   private const float Base_Damage = 40f;
   private const float Level_Damage = 12f;
   private const float Base_Cooldown = 2f;

   public MutationNovaBomb()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.NovaBomb;
     name = "Supernova";
     maxLevel = 11;
     isStartingMutation = false;
     rarity = Rarity.Ultra;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.NovaBomb, 2);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "On Critical Kill: Create a nova that slows enemies and burns them for <c>" + GetDescValue(0, showLevelAdd) + " damage</c>. Can happen once every " + GetDescValue(1, showLevelAdd) + " seconds.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType>
       {
           BehaviorType.NovaBombDamage,
           BehaviorType.NovaBombCooldown
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float>
       {
           Base_Damage,
           Base_Cooldown
       };
   }

   /// <summary>
   /// Only the damage grows with level; the cooldown stays fixed.
   /// </summary>
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float>
     {
         Level_Damage,
         0f
     };
   }
}
