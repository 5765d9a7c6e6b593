/*
 * Defines the Scuttle Swarm battle mutation, which on power use releases scuttlebugs along the
 * lanes. Damage grows by Level_Damage per level and is not floored, while the count grows by
 * Level_Count and is floored. The preview spawns bugs on the LowPreview loader, and confirming
 * recycles the preview loaders instead of keeping them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On power use, scuttlebugs rush out along the lanes (Beast.DoDelayedBeastPowerActions and
/// SpawnRandomScuttlebugs, which hands each GizmoScuttlebug the damage).
/// </summary>
public class MutationSpecialScuttlebug : Mutation 
{
   private const float Base_Count = 3f;
   private const float Level_Count = 0.2f;
   private const float Base_Damage = 60f;
   private const float Level_Damage = 12f;
   /// <summary>
   /// This is the size of the gizmo pool; the floored count reaches 5 at level 11 (3 + 10 × 0.2),
   /// so every bug has a pooled gizmo.
   /// </summary>
   private const int Max_Scuttlebugs = 5;

   public MutationSpecialScuttlebug()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.SpecialScuttlebug;
     name = "Scuttle Swarm";
     maxLevel = 11;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.Scuttlebug, Max_Scuttlebugs);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       // Index 1 is the count and index 0 is the damage, so the description reads the values out
       // of list order.
       return "On Power: Release <c>" + GetDescValue(1, showLevelAdd) + " scuttlebugs</c> that deal <c>" + GetDescValue(0, showLevelAdd) + " damage</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> 
       { 
           BehaviorType.SpecialScuttlebugDamage,
           BehaviorType.SpecialScuttleBugCount
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       // Damage comes first here, unlike MutationSpecialMine, and this order must match
       // GetBehaviors and GetIsFlooredValues.
       return new List<float> { Base_Damage, Base_Count };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Damage, Level_Count };
   }

   protected override List<bool> GetIsFlooredValues()
   {
       // Only the count is floored, so level 2 gives 3.2, shown as 3, while damage keeps fractions
       // such as 72 at level 2.
       return new List<bool> { false, true };
   }

   /// <summary>
   /// Shows the bugs in the preview loader; the real ones rush out on each power use.
   /// </summary>
   protected override void DoCustomPreviewActions()
   {
       // The count is read by behavior type, not by index, so the damage-first list order does not
       // matter here.
       beastClass.SpawnRandomScuttlebugs((int)GetBehaviorValue(BehaviorType.SpecialScuttleBugCount), MapManager.MapLoader.LowPreview);
   }

   protected override void DoCustomConfirmActions()
   {
       // Nothing from the preview is kept: the preview loaders are recycled, whereas the wormholes
       // and weakness pool move their previewed objects to battle loaders.
       MapManager.instance.RecyclePreviewLoaders();
   }
}
