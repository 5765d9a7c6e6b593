/*
 * Defines an ultra-rare beast mutation for Kartherax that spawns a squidling every so many combo
 * hits to rush and deal damage. Position 0 is damage, 100 plus 15 per level. Position 1 is the
 * combo interval: 10 with a negative step of 0.4, and it is the only entry marked as floored.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationKartheraxSquidlings : Mutation 
{
   private const float Base_Damage = 100f;
   private const float Level_Damage = 15f;
   private const float Base_Combo = 10f;
   /// <summary>
   /// This is the only negative per-level step in this class, applied to the combo interval rather
   /// than to damage.
   /// </summary>
   private const float Level_Combo = -0.4f;

   public MutationKartheraxSquidlings()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.KartheraxSquidling;
     name = "Squidling Spawn";
     maxLevel = 11;
     isStartingMutation = false;
     rarity = Rarity.Ultra;
     type = Type.Beast;
     beastRequired = BeastManager.BeastType.Kartherax;
   }

   public override void PoolMutationAssets()
   {
       // Pools one KartheraxSquidling gizmo.
       GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.KartheraxSquidling, 1);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
      // Index 1 fills the combo count and index 0 fills the damage, the reverse of the list order.
      return "Every <c>" +  GetDescValue(1, showLevelAdd) + "th Combo</c>, spawn a squidling to rush and deal <c>" +  GetDescValue(0, showLevelAdd) + " damage</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> 
       { 
           BehaviorType.SquidlingDamage,
           BehaviorType.SquidlingCombo
       };
   }

   protected override List<bool> GetIsFlooredValues()
   {
       // The flags line up with the value lists: damage at index 0 is not floored, and the combo
       // interval at index 1 is.
       return new List<bool>
       {
           false,
           true
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
     return new List<float>
     {
        Base_Damage,
        Base_Combo
     };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float>
     {
       Level_Damage,
       Level_Combo
     };
   }
}
