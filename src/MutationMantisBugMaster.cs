/*
 * Defines an ultra-rare beast mutation for ToxicMantis that adds damage to all flies, 30 plus 9
 * per level. It also shows a MantisBugMaster gizmo. The preview creates the gizmo under the
 * LowPreview loader and stores it in _gizmo, and confirm moves that same object to the Low loader
 * and then under the active beast, so confirm relies on a preview having run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class MutationMantisBugMaster : Mutation 
{
   private const float Base_Damage = 30f;
   private const float Level_Damage = 9f;
   /// <summary>
   /// Holds the gizmo from DoCustomPreviewActions until DoCustomConfirmActions reparents it, and is
   /// null before any preview.
   /// </summary>
   private GameObject _gizmo;

   public MutationMantisBugMaster()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.MantisBugMaster;
     name = "Swarm Queen";
     maxLevel = 11;
     isStartingMutation = false;
     rarity = Rarity.Ultra;
     type = Type.Beast;
     beastRequired = BeastManager.BeastType.ToxicMantis;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "All flies deal <c>+" + GetDescValue(0, showLevelAdd) + " damage</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.OrbiterMasteryDamage };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Damage};
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Damage };
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.MantisBugMaster, 1);
   }

   protected override void DoCustomPreviewActions()
   {
       base.DoCustomPreviewActions();
        // Takes a gizmo from the pool that PoolMutationAssets creates.
        _gizmo = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.MantisBugMaster);
        MapManager.instance.ParentObjectToLoaderAtBeast(_gizmo, MapManager.MapLoader.LowPreview);
   }

   protected override void DoCustomConfirmActions()
   {
       base.DoCustomConfirmActions();
        MapManager.instance.ParentObjectToLoaderAtBeast(_gizmo, MapManager.MapLoader.Low);
        // Passing true keeps the gizmo's world position, so it stays where the Low loader placed
        // it while becoming a child of the beast.
        _gizmo.transform.SetParent(GameManager.instance.activeBeastObject.transform, true);
   }
}
