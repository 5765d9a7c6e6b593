using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fly perk: one second after each power, bomb flies orbit the beast and explode on the first enemy
/// they hit. The count is floored, so it goes 2 at base to 4 at level 11.
/// </summary>
public class MutationOrbiterBomb : Mutation 
{
   private const float Base_Damage = 30f;
   private const float Level_Damage = 8f;
   private const float Base_Count = 2f;
   private const float Level_Count = 0.2f;

   public MutationOrbiterBomb()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.OrbiterBomb;
     name = "Bomb Flies";
     maxLevel = 11;
     isStartingMutation = false;
     isFlyMutation = true;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   /// <summary>
   /// Pools as many bombs as the largest count can spawn at once.
   /// </summary>
   public override void PoolMutationAssets()
   {
      int maxCount = Mathf.FloorToInt(Base_Count + Level_Count * (maxLevel - 1));
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.OrbiterBomb, maxCount);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "On Power: Spawn <c>" + GetDescValue(1, showLevelAdd) + " bomb flies</c> that orbit you and explode for <c>" + GetDescValue(0, showLevelAdd) + " damage</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType>
       {
           BehaviorType.OrbiterBombDamage,
           BehaviorType.OrbiterBombCount
       };
   }

   /// <summary>
   /// Only the count (index 1) is floored, so 2.6 bombs become 2.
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
           Base_Count
       };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float>
     {
         Level_Damage,
         Level_Count
     };
   }

   /// <summary>
   /// Shows the bombs of the current level orbiting on the HighPreview loader.
   /// </summary>
   protected override void DoCustomPreviewActions()
   {
       base.DoCustomPreviewActions();
       int count = (int)GetBehaviorValue(BehaviorType.OrbiterBombCount);
       beastClass.SpawnRandomBombOrbiters(count, MapManager.MapLoader.HighPreview);
   }

   /// <summary>
   /// The preview bombs are only for show: the preview loaders are recycled, and the
   /// beast spawns real ones on each power.
   /// </summary>
   protected override void DoCustomConfirmActions()
   {
       base.DoCustomConfirmActions();
       MapManager.instance.RecyclePreviewLoaders();
   }
}
