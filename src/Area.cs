using System;
using System.Collections.Generic;
using UnityEngine;

public class Area
{
    public enum AreaId
    {
        None = 0,
        Tutorial = 1,
        BeastBinEasy = 2,
        Dorms1Easy = 3,
        Dorms2Easy = 4,
        Foundry1Hard = 5,
        Foundry2Hard = 6,
        Reactor1Easy = 7,
        Reactor2Easy = 8,
        Hive1Hard = 9,
        Hive2Hard = 10,
        Crates1Hard = 11,
        Crates2Hard = 12,
        Garden1Easy = 13,
        Garden2Easy = 14,
        Command1Hard = 15,
        Command2Hard = 16,
        Roof1Easy = 17,
        Roof2All = 18,
        Roof1Hard = 19,
        BeastBinHard = 20,
        BeastBinInsane = 21,
        Dorms1Hard = 22,
        Dorms2Hard = 23,
        Garden1Hard = 24,
        Garden2Hard = 25,
        Reactor1Hard = 26,
        Reactor2Hard = 27,
        Survival = 28,
    }

    public AreaId areaId;
    public MapManager.MapId mapId;
    /// <summary>
    /// -1 marks the wave as unset; VerifyData reports it.
    /// </summary>
    public int wave = -1;
    public string name = "Name missing!";

    // Enemies
    public List<EnemyManager.EnemyType> enemyTypes = new List<EnemyManager.EnemyType>{EnemyManager.EnemyType.Guard};

    // Weights to increase the likelihood of spawning an enemy type
    // Each index represent the enemy index, and the value of the index represents the weight value
    public List<int> spawnWeights = new List<int>{1};

    public int minBurstSize = 5;     // Minimum enemies in a burst
    public int maxBurstSize = 10;    // Maximum enemies in a burst
    public float minBurstDelay = 0.5f; // Minimum delay between bursts
    public float maxBurstDelay = 2f;   // Maximum delay between bursts

    // Possible next maps
    public List<AreaId> nextPossibleAreaIds = new List<AreaId>{AreaId.None};
    /// <summary>
    /// Reads minBurstSize and maxBurstSize as stored; VerifyData is what flags a reversed pair.
    /// </summary>
    public int GetNextBurstSize()
    {
        return EpicRandom.Range(minBurstSize, maxBurstSize);
    }

    public float GetNextBurstDelay()
    {
        return EpicRandom.Range(minBurstDelay, maxBurstDelay);
    }

    /// <summary>
    /// Problems are only logged. Nothing is corrected or thrown, so bad data still reaches
    /// spawning.
    /// </summary>
    public void VerifyData()
    {
        // Check the next possible wave
        if (areaId == AreaId.None)
        {
            Debug.LogError("WaveId has not been set for wave " + name);
        }
        if (wave == -1)
        {
            Debug.LogError("Wave not defined for " + areaId);
        }
        if (enemyTypes.Count < 1)
        {
            Debug.LogError("Wave enemies not defined for " + areaId);
        }
        // spawnWeights is read by index against enemyTypes, so the two lists must stay the same
        // length. The defaults pair one Guard with weight 1.
        if (enemyTypes.Count != spawnWeights.Count)
        {
            Debug.LogError("Wave enemy list length mismatch for " + areaId);
        }
        // Equal minimum and maximum values are allowed and give a fixed burst size or delay.
        if(minBurstSize > maxBurstSize)
        {
            Debug.LogError("Invalid burstSize values for "+areaId);
        }
            if(minBurstDelay > maxBurstDelay)
        {
            Debug.LogError("Invalid burstDelay values for "+areaId);
        }
    }
}
