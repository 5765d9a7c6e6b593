using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starting fly perk: a fly orbits the beast and hits every enemy it touches for 15 damage, with a
/// step of 4 per level. Its gizmo carries over from the preview into the confirmed state.
/// </summary>
public class MutationOrbiter : Mutation 
{
   private const float Base_Damage = 15f;
   private const float Level_Damage = 4f;
   private GameObject _gizmo;

   public MutationOrbiter()
   {
        
   }

   /// <summary>
   /// The fly this perk brings; the other fly perks name theirs and share the preview and confirm
   /// below.
   /// </summary>
   protected virtual GizmoManager.GizmoType orbiterType
   {
       get { return GizmoManager.GizmoType.OrbiterNormal; }
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.OrbiterNormal;
     name = "Buzz Fly";
     maxLevel = 11;
     isStartingMutation = true;
     isFlyMutation = true;
     rarity = Rarity.Common;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(orbiterType, 1);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Gain a fly that orbits you and deals <c>" + GetDescValue(0, showLevelAdd) + " damage</c> to enemies it touches.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.OrbiterNormalDamage };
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
   /// Creates the fly on the HighPreview loader, above the top spawner and turned to a random angle
   /// around the beast, and keeps it in _gizmo for DoCustomConfirmActions.
   /// </summary>
   protected override void DoCustomPreviewActions()
   {
       base.DoCustomPreviewActions();
       _gizmo = GizmoManager.instance.CreateGizmo(orbiterType);
       if (_gizmo == null)
       {
           return;
       }
       Vector3 topSpawnPoint = MapManager.instance.GetSpawnLocalPosition(MapManager.Spawner.Top);
       MapManager.instance.ParentObjectToLoader(_gizmo, MapManager.MapLoader.HighPreview, topSpawnPoint, Quaternion.identity, true);
       _gizmo.PlaceAtAngleAroundBeast(EpicRandom.Range(0f, 360f));
   }

   /// <summary>
   /// Moves the previewed fly to the High loader where it stays for the rest of the run. If the
   /// preview fly was recycled meanwhile, a new one is made first.
   /// </summary>
   protected override void DoCustomConfirmActions()
   {
       base.DoCustomConfirmActions();
       if (_gizmo == null || !_gizmo.activeSelf)
       {
           DoCustomPreviewActions();
       }
       if (_gizmo != null)
       {
           MapManager.instance.ParentObjectToLoader(_gizmo, MapManager.MapLoader.High, _gizmo.transform.localPosition, _gizmo.transform.localRotation, true);
       }
   }
}
