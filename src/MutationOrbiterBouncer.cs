using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fly perk: every Nth combo releases two bouncing bombs that fly from wall to wall and explode on
/// the first enemy they hit. N starts at 15 and drops by 0.5 per level, floored, down to 10.
/// </summary>
public class MutationOrbiterBouncer : Mutation 
{
   private const int Bombs_Per_Spawn = 2;
   private const float Base_Damage = 40f;
   private const float Level_Damage = 10f;
   private const float Base_Combo = 15f;
   private const float Level_Combo = -0.5f;

   public MutationOrbiterBouncer()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.OrbiterBouncer;
     name = "Ricochet";
     maxLevel = 11;
     isStartingMutation = false;
     isFlyMutation = true;
     rarity = Rarity.Ultra;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.OrbiterBouncer, Bombs_Per_Spawn * 2);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Every <c>" + GetDescValue(1, showLevelAdd) + "th Combo</c>, release " + Bombs_Per_Spawn + " bouncing bombs that explode for <c>" + GetDescValue(0, showLevelAdd) + " damage</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType>
       {
           BehaviorType.OrbiterBouncerDamage,
           BehaviorType.OrbiterBouncerCombo
       };
   }

   /// <summary>
   /// The combo count (index 1) is floored: Beast tests combo % count == 0, which a fraction such
   /// as 14.5 would never meet.
   /// </summary>
   protected override List<bool> GetIsFlooredValues()
   {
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

   /// <summary>
   /// Shows one release of bouncing bombs on the HighPreview loader.
   /// </summary>
   protected override void DoCustomPreviewActions()
   {
       base.DoCustomPreviewActions();
       beastClass.SpawnBouncyBombs(Bombs_Per_Spawn, MapManager.MapLoader.HighPreview);
   }

   /// <summary>
   /// The preview bombs are only for show: the preview loaders are recycled, and the
   /// beast releases real ones as the combo grows.
   /// </summary>
   protected override void DoCustomConfirmActions()
   {
       base.DoCustomConfirmActions();
       MapManager.instance.RecyclePreviewLoaders();
   }
}
