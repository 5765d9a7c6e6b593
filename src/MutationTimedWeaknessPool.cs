using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places a weakness pool for the rest of the run. GizmoWeaknessPool stays open for ten seconds,
/// weakening every enemy that enters, then closes for the cooldown read from this mutation.
/// </summary>
public class MutationTimedWeaknessPool : Mutation 
{
   private const float Base_Cooldown = 15f;
   private const float Level_Cooldown = -0.8f;
   private const int Pool_Count = 1;

   private List<GameObject> _pools;

   public MutationTimedWeaknessPool()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.TimedWeaknessPool;
     name = "Weakness Pool";
     maxLevel = 11;
     rarity = Rarity.Ultra;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.WeaknessPool, Pool_Count);
      StatusEffectManager.instance.CreateEffectPool(Enemy.StatusEffect.Weak, 4);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "A pool opens near you. Enemies that enter are Weakened and always take Critical hits. Reopens every <c>" + GetDescValue(0, showLevelAdd) + " seconds</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.WeaknessPoolCooldown };
   }

   /// <summary>
   /// 15 seconds closed at base, 0.8 less per level: 7 seconds at level 11.
   /// </summary>
   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Cooldown };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Cooldown };
   }

   /// <summary>
   /// Places the pool on the preview loader and keeps it in _pools for DoCustomConfirmActions.
   /// </summary>
   protected override void DoCustomPreviewActions()
   {
       _pools = beastClass.SpawnRandomWeaknessPools(Pool_Count, MapManager.MapLoader.LowPreview);
   }

   /// <summary>
   /// Keeps the previewed pool where it was shown, moved to the Lowest loader for the battle.
   /// </summary>
   protected override void DoCustomConfirmActions()
   {
       foreach (GameObject pool in _pools)
       {
           MapManager.instance.ParentObjectToLoader(pool, MapManager.MapLoader.Lowest, pool.transform.localPosition, Quaternion.identity, true);
       }
   }
}
