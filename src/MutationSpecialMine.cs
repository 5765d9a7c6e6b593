using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starting perk: on power use, mines are laid in the lanes (Beast.DoDelayedBeastPowerActions);
/// each GizmoMine reads the damage when it blows. The count is floored, so it grows by one every
/// five levels.
/// </summary>
public class MutationSpecialMine : Mutation 
{
   private const float Base_Count = 2f;
   private const float Level_Count = 0.2f;
   private const float Base_Damage = 80f;
   private const float Level_Damage = 15f;
   private const int Max_Mines = 4;

   public MutationSpecialMine()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.SpecialMines;
     name = "Minefield";
     maxLevel = 11;
     isStartingMutation = true;
     rarity = Rarity.Common;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.Mine, Max_Mines);
      ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.BombExplode, 1);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "On Power: Lay <c>" + GetDescValue(0, showLevelAdd) + " mines</c> that deal <c>" + GetDescValue(1, showLevelAdd) + " damage</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> 
       { 
           BehaviorType.SpecialMinesCount,
           BehaviorType.SpecialMinesDamage
       };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Count, Base_Damage };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Count, Level_Damage };
   }

   protected override List<bool> GetIsFlooredValues()
   {
       return new List<bool> { true, false };
   }

   /// <summary>
   /// Shows the mines in the preview loader; the real ones are laid on each power use.
   /// </summary>
   protected override void DoCustomPreviewActions()
   {
       beastClass.SpawnRandomMines((int)GetBehaviorValue(BehaviorType.SpecialMinesCount), MapManager.MapLoader.LowPreview);
   }

   protected override void DoCustomConfirmActions()
   {
       MapManager.instance.RecyclePreviewLoaders();
   }
}
