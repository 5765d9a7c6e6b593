using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Starting perk: when the beast loses health, four thorns burst out around it
/// (Beast.DoDamageMutationActions and SpawnThornsAroundBeast); each GizmoThorns reads the damage
/// on every hit.
/// </summary>
public class MutationThornSkin : Mutation 
{
   private const float Base_Damage = 40f;
   private const float Level_Damage = 10f;

   public MutationThornSkin()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.ThornSkin;
     name = "Thorn Skin";
     maxLevel = 11;
     isStartingMutation = true;
     rarity = Rarity.Common;
     type = Type.Battle;
   }

   public override void PoolMutationAssets()
   {
      GizmoManager.instance.CreateGizmoPool(GizmoManager.GizmoType.Thorns, 4);
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "On Health Loss: Thorns burst out around you, dealing <c>" + GetDescValue(0, showLevelAdd) + " damage</c>.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.Thorns };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { Base_Damage };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { Level_Damage };
   }
}
