using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starting fly perk: a fly orbits the beast, slowing the enemies it touches for 3 seconds and
/// dealing damage. The slow is stored as a fraction and shown as a percent.
/// </summary>
public class MutationOrbiterSlow : Mutation 
{
   private const float Base_Damage = 12f;
   private const float Level_Damage = 3f;
   private const float Base_Slow_Percent = 0.3f;
   private const float Level_Slow_Percent = 0.02f;
   private GameObject _gizmo;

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

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.OrbiterSlow, 1);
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
       return new List<float> { Base_Damage, 30f };
   }
   protected override List<float> GetLevelValuesDescription()
   {
       return new List<float> { Level_Damage, 2f };
   }

   /// <summary>
   /// Creates the fly on the HighPreview loader at a random angle around the beast and keeps it in
   /// _gizmo for DoCustomConfirmActions.
   /// </summary>
   protected override void DoCustomPreviewActions()
   {
       base.DoCustomPreviewActions();
       _gizmo = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.OrbiterSlow);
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
