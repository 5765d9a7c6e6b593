/*
 * Keeps one BeastData record per beast type, keyed by the type's int value, and converts between
 * these records and the per-type dictionaries a save blob carries. InitializeAllBeastData must run
 * before the lookups, the getters or the save-load handler. Until then the dictionary is empty, so
 * getters return empty results and loading throws on its first key. Each Get method walks every
 * record and returns a new dictionary from beast type to one stat, with -1 for an empty mutation
 * slot. The save handler writes those same stats back. Awake publishes the object through a static
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BeastDataManager : MonoBehaviour
{
    private static BeastDataManager _instance;
    /// <summary>
    /// Keyed by (int)beastType; InitializeAllBeastData replaces the whole dictionary.
    /// </summary>
    private Dictionary<int, BeastData> _allBeastData = new Dictionary<int, BeastData>();
    /// <summary>
    /// One avatar button prefab per record, in the dictionary's enumeration order.
    /// </summary>
    private List<GameObject> _avatarPrefabList = new List<GameObject>();

    public Dictionary<int, BeastData> allBeastData { get { return _allBeastData; } }
    public List<GameObject> avatarPrefabList { get { return _avatarPrefabList; } }
    public int beastsUnlocked
    {
        get
        {
            // Builds a new unlock dictionary on each read and counts its true values; for example,
            // 3 unlocked out of 8 gives 3.
            return GetBeastUnlocks().Values.Count(unlocked => unlocked);
        } 
    }

    public static BeastDataManager instance { get { return _instance; } }

    void Awake()
    {
        _instance = this;

        SaveManager.onSaveBlobPrepared += HandleEvent_SaveManager_SaveBlobPrepared;
    }

    /// <summary>
    /// Calling this again creates new BeastData objects, which drops any stats already loaded into
    /// the old ones.
    /// </summary>
    public void InitializeAllBeastData()
    {
        // ADD NEW BEAST DATA HERE
        List<BeastData> unsortedData = new List<BeastData>()
        {
            new BeastDataBioHazard(),
            new BeastDataSalamancer(),
            new BeastDataBionicBunny(),
            new BeastDataBabyYeti(),
            new BeastDataKartherax(),
            new BeastDataMantis(),
            new BeastDataCarnaxJr(),
            new BeastDataFrogzard()
        };

        // Turn list into a dictionary lookup
        _allBeastData = CreateBeastDataLookup(unsortedData);

        // Build an ordered list of avatar prefabs
        BuildAvatarPrefabList();
    }

    Dictionary<int, BeastData> CreateBeastDataLookup(List<BeastData> unsortedData)
    {
        Dictionary<int, BeastData> result = new Dictionary<int, BeastData>();

        foreach (BeastData bd in unsortedData)
        {
            // A duplicate beastType overwrites the earlier entry, so the last record in the list
            // wins.
            result[(int)bd.beastType] = bd;
        }

        return result;
    }

    void BuildAvatarPrefabList()
    {
        // Cleared first so that running initialization again does not append a second set of
        // prefabs.
        avatarPrefabList.Clear();

        foreach (var beastData in allBeastData.Values)
        {
            string avatarResourcePath = "Buttons/Avatars/BtnAvatar" + beastData.avatarLink;
            // Resources.Load returns null when no prefab exists at the path. The null is still
            // added, so the list keeps one entry per record.
            GameObject buttonPrefab = Resources.Load<GameObject>(avatarResourcePath);
            avatarPrefabList.Add(buttonPrefab);
        }
    }

    public BeastData GetBeastDataByType(BeastManager.BeastType beastType)
    {
        // Throws KeyNotFoundException for a type that was never registered, unlike
        // RecordFinalScore, which returns false.
        return _allBeastData[(int)beastType];
    }

    public Dictionary<int, bool> GetBeastUnlocks()
    {
        Dictionary<int, bool> result = new Dictionary<int, bool>();

        foreach (BeastData beastData in allBeastData.Values)
        {
            // Add cannot hit a duplicate here, because the beast types come from the keys of a
            // dictionary.
            result.Add((int)beastData.beastType, beastData.isUnlocked);
        }

        return result;
    }

    public Dictionary<int, int> GetBeastHighScores()
    {
        Dictionary<int, int> result = new Dictionary<int, int>();

        foreach (BeastData beastData in allBeastData.Values)
        {
            result.Add((int)beastData.beastType, beastData.highScore);
        }

        return result;
    }

    public Dictionary<int, int> GetDifficultyCompletion()
    {
        Dictionary<int, int> result = new Dictionary<int, int>();

        foreach (BeastData beastData in allBeastData.Values)
        {
            // The enum is stored as an int; the save handler casts it back to
            // EpicConstants.Difficulty.
            result.Add((int)beastData.beastType, (int)beastData.difficultyComplete);
        }

        return result;
    }

    public EpicConstants.Difficulty GetHighestDifficultyUnlocked()
    {
        // Starting at Normal means the result is never below Normal, even with no records. The
        // comparison uses the enum's underlying values.
        EpicConstants.Difficulty highest = EpicConstants.Difficulty.Normal;

        foreach (BeastData beastData in allBeastData.Values)
        {
            if (beastData.difficultyUnlocked > highest)
            {
                highest = beastData.difficultyUnlocked;
            }
        }

        return highest;
    }

    public Dictionary<int, int> GetWins()
    {
        Dictionary<int, int> result = new Dictionary<int, int>();

        foreach (BeastData beastData in allBeastData.Values)
        {
            result.Add((int)beastData.beastType, beastData.wins);
        }

        return result;
    }

    public Dictionary<int, int> GetEnemiesKilled()
    {
        Dictionary<int, int> result = new Dictionary<int, int>();

        foreach (BeastData beastData in allBeastData.Values)
        {
            result.Add((int)beastData.beastType, beastData.enemiesKilled);
        }

        return result;
    }

    public Dictionary<int, int> GetBestCombos()
    {
        Dictionary<int, int> result = new Dictionary<int, int>();

        foreach (BeastData beastData in allBeastData.Values)
        {
            result.Add((int)beastData.beastType, beastData.bestCombo);
        }

        return result;
    }

    public Dictionary<int, int> GetBestWaves()
    {
        Dictionary<int, int> result = new Dictionary<int, int>();

        foreach (BeastData beastData in allBeastData.Values)
        {
            result.Add((int)beastData.beastType, beastData.bestWave);
        }

        return result;
    }

    public Dictionary<int, int> GetEquippedBattleMutations()
    {
        Dictionary<int, int> result = new Dictionary<int, int>();

        foreach (BeastData beastData in allBeastData.Values)
        {
            // -1 marks an empty slot, in this getter and in the two getters below.
            if (beastData.battleMutation != null)
            {
                result.Add((int)beastData.beastType, (int)beastData.battleMutation.mutId);
            }
            else
            {
                result.Add((int)beastData.beastType, -1);
            }
        }

        return result;
    }

    public Dictionary<int, int> GetEquippedBeastMutations()
    {
        Dictionary<int, int> result = new Dictionary<int, int>();

        foreach (BeastData beastData in allBeastData.Values)
        {
            if (beastData.beastMutation != null)
            {
                result.Add((int)beastData.beastType, (int)beastData.beastMutation.mutId);
            }
            else
            {
                result.Add((int)beastData.beastType, -1);
            }
        }

        return result;
    }

    public Dictionary<int, int> GetEquippedSkinMutations()
    {
        Dictionary<int, int> result = new Dictionary<int, int>();

        foreach (BeastData beastData in allBeastData.Values)
        {
            if (beastData.skinMutation != null)
            {
                result.Add((int)beastData.beastType, (int)beastData.skinMutation.mutId);
            }
            else
            {
                result.Add((int)beastData.beastType, -1);
            }
        }

        return result;
    }

    void HandleEvent_SaveManager_SaveBlobPrepared(SaveBlob saveBlob)
    {
        // A blob key missing from allBeastData throws on the indexer, and the stats that follow
        // are not applied.
        foreach (var item in saveBlob.beastHighScores)
        {
            allBeastData[item.Key].highScore = item.Value;
        }

        foreach (var item in saveBlob.beastUnlocks)
        {
            allBeastData[item.Key].isUnlocked = item.Value;
        }

        foreach (var item in saveBlob.difficultyCompletion)
        {
            allBeastData[item.Key].difficultyComplete = (EpicConstants.Difficulty)item.Value;
        }

        foreach (var item in saveBlob.beastWins)
        {
            allBeastData[item.Key].wins = item.Value;
        }

        foreach (var item in saveBlob.enemiesKilled)
        {
            allBeastData[item.Key].enemiesKilled = item.Value;
        }

        foreach (var item in saveBlob.bestCombos)
        {
            allBeastData[item.Key].bestCombo = item.Value;
        }

        foreach (var item in saveBlob.bestWaves)
        {
            allBeastData[item.Key].bestWave = item.Value;
        }

        // Mutations must be added after MutationManager is created
        foreach (var item in saveBlob.battleSlotMutations)
        {
            // Needs MutationManager.instance to exist. A -1 written for an empty slot is cast to
            // MutId and passed on as is; what comes back depends on GetMutationById.
            allBeastData[item.Key].battleMutation = MutationManager.instance.GetMutationById((Mutation.MutId)item.Value);
        }

        foreach (var item in saveBlob.beastSlotMutations)
        {
            allBeastData[item.Key].beastMutation = MutationManager.instance.GetMutationById((Mutation.MutId)item.Value);
        }

        foreach (var item in saveBlob.skinSlotMutations)
        {
            allBeastData[item.Key].skinMutation = MutationManager.instance.GetMutationById((Mutation.MutId)item.Value);
        }
    }

    /// <summary>
    /// Returns true only when the score is strictly higher. For example, a high score of 1200 and a
    /// final score of 1500 stores 1500 and returns true; an equal score, or a type that is not
    /// registered, returns false without throwing.
    /// </summary>
    public bool RecordFinalScore(BeastManager.BeastType beastType, int finalScore)
    {
        BeastData bd;
        int beastKey = (int)beastType;

        if (allBeastData.TryGetValue(beastKey, out bd))
        {
            if (finalScore > bd.highScore)
            {
                bd.highScore = finalScore;
                return true;
            }
        }

        return false;
    }
}
