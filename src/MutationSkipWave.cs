using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Skips the next wave, once per run: Beast sets skipThisWave at wave start and WaveManager ends
/// that wave at once. MutationManager keeps it out of the choices on the final wave.
/// </summary>
public class MutationSkipWave : Mutation 
{
   public MutationSkipWave()
   {
        
   }

   protected override void InitMutationProperties()
   {
     mutId = MutId.SkipWave;
     name = "Fast Forward";
     maxLevel = 1;
     rarity = Rarity.Rare;
     type = Type.Battle;
   }

   protected override string GetRawDescription(bool showLevelAdd)
   {
       return "Skip the next wave. Works once per run.";
   }

   protected override List<BehaviorType> GetBehaviors()
   {
       return new List<BehaviorType> { BehaviorType.SkipWave };
   }

   protected override List<float> GetBaseValuesStatic()
   {
       return new List<float> { 1 };
   }
   protected override List<float> GetLevelValuesStatic()
   {
     return new List<float> { 0 };
   }
}
