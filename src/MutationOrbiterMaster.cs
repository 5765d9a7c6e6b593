using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adds 10 damage, with a step of 3, to every fly: each orbiter gizmo adds OrbiterMasteryDamage to
/// its own damage. Its aura carries over from the preview into the confirmed state.
/// </summary>
public class MutationOrbiterMaster : Mutation 
{
   private const float Base_Damage = 10f;
   private const float Level_Damage = 3f;
   private GameObject _gizmo;

   public MutationOrbiterMaster()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.OrbiterMaster;
     name = "Lord of the Flies";
     maxLevel = 11;
     isStartingMutation = false;
     rarity = Rarity.Ultra;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.AuraOrbiterMaster, 1);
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
       return new List<float> { Base_Damage };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Damage };
   }

   /// <summary>
   /// Creates the aura on the LowPreview loader and keeps it in _gizmo for DoCustomConfirmActions.
   /// </summary>
   protected override void DoCustomPreviewActions()
   {
       base.DoCustomPreviewActions();
       _gizmo = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.AuraOrbiterMaster);
       MapManager.instance.ParentObjectToLoaderAtBeast(_gizmo, MapManager.MapLoader.LowPreview);
   }

   /// <summary>
   /// Moves the aura to the Low loader, then parents it to the active beast with its world position
   /// kept, so it follows the beast. A recycled preview aura is made anew first.
   /// </summary>
   protected override void DoCustomConfirmActions()
   {
       base.DoCustomConfirmActions();
       if (_gizmo == null || !_gizmo.activeSelf)
       {
           _gizmo = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.AuraOrbiterMaster);
       }
       if (_gizmo == null)
       {
           return;
       }
       MapManager.instance.ParentObjectToLoaderAtBeast(_gizmo, MapManager.MapLoader.Low);
       _gizmo.transform.SetParent(GameManager.instance.activeBeastObject.transform, true);
   }
}
