using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fly perk: a fly orbits the beast and poisons the enemies it touches, dealing its damage over 1
/// second: 20 at base with a step of 6 per level.
/// </summary>
public class MutationOrbiterPoison : Mutation 
{
   private const float Base_Damage = 20f;
   private const float Level_Damage = 6f;
   private GameObject _gizmo;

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

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.OrbiterPoison, 1);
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

   /// <summary>
   /// Creates the fly on the HighPreview loader at a random angle around the beast and keeps it in
   /// _gizmo for DoCustomConfirmActions.
   /// </summary>
   protected override void DoCustomPreviewActions()
   {
       base.DoCustomPreviewActions();
       _gizmo = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.OrbiterPoison);
       if (_gizmo == null)
       {
           return;
       }
       Vector3 topSpawnPoint = MapManager.instance.GetSpawnLocalPosition(MapManager.Spawner.Top);
       MapManager.instance.ParentObjectToLoader(_gizmo, MapManager.MapLoader.HighPreview, topSpawnPoint, Quaternion.identity, true);
       _gizmo.PlaceAtAngleAroundBeast(EpicRandom.Range(0f, 360f));
   }

   /// <summary>
   /// Moves the previewed fly to the High loader, making a new one if the preview was recycled.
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
