using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Opens wormholes in the lanes for the rest of the run. Each GizmoWormhole strikes the first enemy
/// that enters, then rests for the cooldown read from this mutation.
/// </summary>
public class MutationWormhole : Mutation 
{
   private const float Base_Cooldown = 8f;
   private const float Level_Cooldown = -0.4f;
   private const float Base_Count = 1f;
   private const float Level_Count = 0.3f;
   private const int Max_Wormholes = 4;
   private const float Distance_From_Beast = 6f;

   private List<GameObject> _wormholes;

   public MutationWormhole()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.Wormhole;
     name = "Wormhole";
     maxLevel = 11;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.Wormhole, Max_Wormholes);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Open <c>" + GetDescValue(1, showLevelAdd) + " wormholes</c> that blast the first enemy to enter, recharging every <c>" + GetDescValue(0, showLevelAdd) + " seconds</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> 
       { 
           BehaviorType.WormholeCooldown,
           BehaviorType.WormholeCount
       };
   }

   /// <summary>
   /// Cooldown is 8 seconds, 0.4 less per level. Count starts at 1 and is floored, reaching 4 at
   /// level 11.
   /// </summary>
   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Cooldown, Base_Count };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Cooldown, Level_Count };
   }

   protected override List<bool> GetIsFlooredValues()
   {
       return new List<bool> { false, true };
   }

   /// <summary>
   /// Opens the wormholes on the preview loader and keeps them in _wormholes for
   /// DoCustomConfirmActions.
   /// </summary>
   protected override void DoCustomPreviewActions()
   {
       _wormholes = SpawnWormholes((int)GetBehaviorValue(BehaviorType.WormholeCount), MapManager.MapLoader.LowPreview);
   }

   /// <summary>
   /// Keeps the previewed wormholes where they were shown, moved to the Low loader for the battle.
   /// </summary>
   protected override void DoCustomConfirmActions()
   {
       foreach (GameObject wormhole in _wormholes)
       {
           MapManager.instance.ParentObjectToLoader(wormhole, MapManager.MapLoader.Low, wormhole.transform.localPosition, Quaternion.identity, true);
       }
   }

   /// <summary>
   /// One wormhole per lane, starting from a random lane.
   /// </summary>
   private List<GameObject> SpawnWormholes(int count, MapManager.MapLoader mapLoader)
   {
       List<GameObject> wormholes = new List<GameObject>();
       MapManager.Spawner spawner = MapManager.instance.GetRandomLaneSpawner();
       for (int i = 0; i < count; i++)
       {
           GameObject wormhole = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.Wormhole);
           wormholes.Add(wormhole);
           Vector2 spawnPoint = MapManager.instance.GetSpawnLocalPosition(spawner);
           MapManager.instance.ParentObjectToLoader(wormhole, mapLoader, spawnPoint, Quaternion.identity, true);
           wormhole.PlaceAtDistanceFromBeast(Distance_From_Beast, MapManager.instance.GetRandomLaneOffset(spawner));
           spawner = MapManager.instance.GetNextLaneSpawner(spawner);
       }
       return wormholes;
   }
}
