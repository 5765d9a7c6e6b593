/*
 * Keeps one instance of each serum in a lookup keyed by the integer value of its id. Other code
 * reaches it through the static instance set in Awake. Awake also subscribes to save and wave
 * events. The save-blob handler copies inventory counts into the serum objects, and the last-enemy
 * handler clears each serum's per-wave usage. InitializeAllSerums must run before any lookup,
 * because the dictionary starts empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SerumManager : MonoBehaviour {
    private static SerumManager _instance;
    public static SerumManager instance {
        get { return _instance; }
    }

    /// <summary>
    /// Empty until InitializeAllSerums runs, so GetSerumById called before then throws.
    /// </summary>
    private Dictionary<int, Serum> _serumLookup = new Dictionary<int, Serum>();

    void Awake() {
        _instance = this;

        // register events
        SaveManager.onSaveBlobPrepared += HandleEvent_SaveManager_SaveBlobPrepared;
        WaveManager.onLastEnemyKilled += HandleEvent_WaveManager_LastEnemyKilled;
    }

    public void InitializeAllSerums() {
        List<Serum> unsortedSerums = new List<Serum> {
            new SerumHeal(),
            new SerumStrength(),
            new SerumReroll(),
        };
        // Replaces the whole lookup, so calling this again creates new serum objects and drops the
        // counts held by the old ones.
        _serumLookup = CreateSerumLookup(unsortedSerums);
    }

    public Dictionary<int, Serum> GetAllSerums() {
        return _serumLookup;
    }

    public Serum GetSerumById(Serum.SerumId serumId) {
        // Throws KeyNotFoundException for an id that has no registered serum.
        return _serumLookup[(int)serumId];
    }

    private Dictionary<int, Serum> CreateSerumLookup(List<Serum> unsortedSerums) {
        Dictionary<int, Serum> serumDict = new Dictionary<int, Serum>();

        // add to dictionary by id
        foreach (Serum serum in unsortedSerums) {
            // Uses indexer assignment, so a duplicate id keeps the later serum instead of
            // throwing.
            serumDict[(int)serum.serumId] = serum;
        }

        // DEBUG: print any missing serums
        PrintMissingSerums(serumDict);

        return serumDict;
    }

    private void PrintMissingSerums(Dictionary<int, Serum> serums) {
        Array allIds = Enum.GetValues(typeof(Serum.SerumId));
        for (int i = 0; i < allIds.Length; ++i) {
            object key = allIds.GetValue(i);
            // A missing id only logs a warning here; the same id still throws later in
            // GetSerumById.
            try {
                // if missing, KeyNotFoundException
                Serum temp = serums[(int)key];
            } catch (KeyNotFoundException) {
                Debug.LogWarning("WARNING: Possible missing Serum definition for '" + (Serum.SerumId)(int)key + "'");
            }
        }
    }

    //-----------------------------------------------
    // SERUM INVENTORY
    //-----------------------------------------------

    public Dictionary<int, int> GetSerumInventoryDict() {
        Dictionary<int, int> result = new Dictionary<int, int>();

        // serum counts are stored as ids in a dict
        foreach (Serum serum in GetAllSerums().Values) {
            // Each key is unique because the source dictionary is keyed the same way, so Add
            // cannot hit a duplicate.
            result.Add((int)serum.serumId, serum.inventoryCount);
        }

        return result;
    }

    private void ResetSerumUsage() {
        // NOTE: Only affects the per-level-usage
        foreach (Serum serum in GetAllSerums().Values) {
            serum.usedCountThisWave = 0;
        }
    }

    public void LoadDataFromBattleBlob(BattleSaveBlob battleBlob) {
        foreach (KeyValuePair<int, int> entry in battleBlob.serumUseCount) {
            Serum serum = GetSerumById((Serum.SerumId)entry.Key);
            // Ids in the blob must all be registered, or GetSerumById throws partway through the
            // restore.
            serum.usedCountThisWave = entry.Value;

            // special case
            if (serum.serumId == Serum.SerumId.Strength) {
                // Restores Strength's effect by replaying it, so a saved count of 2 calls
                // CustomUse twice; other serums only get their counter back.
                for (int i = 0; i < serum.usedCountThisWave; ++i) {
                    // NOTE: No SFX
                    serum.CustomUse();
                }
            }
        }
    }

    //-----------------------------------------------
    // EVENT HANDLING
    //-----------------------------------------------

    private void HandleEvent_SaveManager_SaveBlobPrepared(SaveBlob saveBlob) {
        foreach (int serumId in saveBlob.serumInventory.Keys) {
            // Overwrites the in-memory inventory count with the blob's value for each id present;
            // serums the blob does not list keep their current count.
            GetSerumById((Serum.SerumId)serumId).inventoryCount = saveBlob.serumInventory[serumId];
        }
    }

    void HandleEvent_WaveManager_LastEnemyKilled(bool forcedWaveOver) {
        ResetSerumUsage();
    }
}
