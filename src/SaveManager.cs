/*
 * Saves the player's progress to a JSON file of tagged entries, and exchanges that progress with a
 * web service as a cloud save. At start, LoadAll reads the file into the _entries dictionary,
 * builds a SaveBlob from it and hands that blob to the other managers through onSaveBlobPrepared.
 * Once loaded, manager change events go through the Save* helpers, which replace one tag with Put*
 * and rewrite the whole file. While a blob is being handed out, the _isLoaded flag blocks those
 * writes. The cloud routines post JSON requests through PostRoutine and then ask the player to
 * confirm before either side is replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using BioWebApi;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Keeps the player's progress in one file under Application.persistentDataPath, one entry per
/// EpicConstants.SaveFileTag, rewritten whenever the matching change event fires. The same file
/// holds the between-wave battle save (the battle tags). The progress part is copied to and from
/// the web service for cloud saves.
/// </summary>
public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Signature of onSaveBlobPrepared; each listener copies its own part of the blob.
    /// </summary>
    public delegate void SaveBlobEvent(SaveBlob blob);
    /// <summary>
    /// Signature of onFileLoadComplete, a signal that carries no data.
    /// </summary>
    public delegate void SaveEvent();

    /// <summary>
    /// Raised with the loaded (or new) blob; every manager takes its part from it.
    /// </summary>
    public static SaveBlobEvent onSaveBlobPrepared;
    /// <summary>
    /// Raised after the managers have their state, at start and after a cloud load.
    /// </summary>
    public static SaveEvent onFileLoadComplete;

    /// <summary>
    /// Name of the file under Application.persistentDataPath that holds every tag, battle tags
    /// included.
    /// </summary>
    private const string Save_File_Name = "save.json";
    /// <summary>
    /// PlayerPrefs key kept outside the save file, so it survives a cloud load and the removal of
    /// battle tags.
    /// </summary>
    private const string Cloud_Save_Exists_Key = "cloudSaveExists";
    /// <summary>
    /// Measured with Time.realtimeSinceStartup in PostRoutine, so a request still times out while
    /// the game is paused.
    /// </summary>
    private const float Request_Timeout_Seconds = 10f;

    /// <summary>
    /// ResponseID values of the web service. No_Save_Data answers a load for an FBID that never
    /// saved.
    /// </summary>
    private const int Response_Success = 0;
    /// <summary>
    /// RequestCloudDataRoutine treats this the same as a success with empty GameData: a valid
    /// answer for an account with no cloud save.
    /// </summary>
    private const int Response_No_Save_Data = 1;

    /// <summary>
    /// One stored tag. Every value kind goes into these lists: a single int, float or string is
    /// a list of one, a bool is an int 0 or 1, and a dictionary keeps its keys in the parallel
    /// keys list, since JsonUtility cannot write dictionaries.
    /// </summary>
    [Serializable]
    public class SaveEntry
    {
        /// <summary>
        /// Key of the entry in _entries, and the value IsBattleTag compares against the battle tag
        /// names.
        /// </summary>
        public string tag;
        /// <summary>
        /// Only dictionaries fill this list; it runs parallel to ints, so keys[i] pairs with
        /// ints[i].
        /// </summary>
        public List<int> keys = new List<int>();
        /// <summary>
        /// Holds ints, bools stored as 0/1, int lists and dictionary values.
        /// </summary>
        public List<int> ints = new List<int>();
        /// <summary>
        /// Only PutFloat fills this, and only the battle cooldown uses it.
        /// </summary>
        public List<float> floats = new List<float>();
        /// <summary>
        /// Holds single strings and string lists, such as the crate start times in round-trip "O"
        /// format.
        /// </summary>
        public List<string> strings = new List<string>();
    }

    /// <summary>
    /// JsonUtility writes objects, not bare lists, so the entries are wrapped in this class. The
    /// same shape is used for the file on disk and for the cloud's GameData.
    /// </summary>
    [Serializable]
    public class SaveFile
    {
        /// <summary>
        /// The order follows the enumeration of _entries at write time; ReadEntries does not depend
        /// on it.
        /// </summary>
        public List<SaveEntry> entries = new List<SaveEntry>();
    }

    /// <summary>
    /// Set in Awake; if a second instance wakes, it takes over.
    /// </summary>
    private static SaveManager _instance;
    public static SaveManager instance { get { return _instance; } }

    /// <summary>
    /// In-memory copy of the file, keyed by tag. Put* replaces entries here, and only WriteSaveFile
    /// puts them on disk.
    /// </summary>
    private Dictionary<string, SaveEntry> _entries = new Dictionary<string, SaveEntry>();

    /// <summary>
    /// False while the managers take their state from a blob: their setters raise the change
    /// events then, and those only echo what is already stored.
    /// </summary>
    private bool _isLoaded = false;

    /// <summary>
    /// The result of the most recent cloud request. ConfirmLoadFromCloud reads it later, when the
    /// player answers the dialog.
    /// </summary>
    private BioBeastsLoadDataResponse _cloudData;

    /// <summary>
    /// Built on every access from Unity's per-platform persistent folder.
    /// </summary>
    private string savePath { get { return Path.Combine(Application.persistentDataPath, Save_File_Name); } }

    /// <summary>
    /// The subscriptions are made here so they exist before LoadAll raises onSaveBlobPrepared. The
    /// _isLoaded checks in the handlers keep the events raised during that handoff from writing.
    /// </summary>
    void Awake()
    {
        // Other managers reach this instance through the static instance property.
        _instance = this;

        // Handlers for values that PlayerManager passes directly, along with ones that take no
        // argument and read PlayerManager.instance back.
        PlayerManager.onBioBitsUpdate += HandleEvent_PlayerManager_BioBitsUpdate;
        PlayerManager.onBioBitsMultiplierUpdate += HandleEvent_PlayerManager_BioBitsMultiplierUpdate;
        PlayerManager.onCompletedRun += HandleEvent_PlayerManager_CompletedRun;
        PlayerManager.onBatteryChange += HandleEvent_PlayerManager_BatteryChange;
        PlayerManager.onCrateChange += HandleEvent_PlayerManager_CrateChange;
        PlayerManager.onNextCrateChange += HandleEvent_PlayerManager_NextCrateChange;
        PlayerManager.onCrateIndexChange += HandleEvent_PlayerManager_CrateIndexChange;
        PlayerManager.onBundlePurchased += HandleEvent_PlayerManager_BundlePurchased;
        PlayerManager.onAdWatchTimeChange += HandleEvent_PlayerManager_AdWatchTimeChange;
        PlayerManager.onFirstIronCrate += HandleEvent_PlayerManager_FirstIronCrate;
        PlayerManager.onNuclearCodeSet += HandleEvent_PlayerManager_NuclearCodeSet;

        // The BeastData handlers re-read whole dictionaries from BeastDataManager, so the events
        // themselves carry no data.
        BeastData.onHighScoreUpdate += HandleEvent_BeastData_HighScoreUpdate;
        BeastData.onWinUpdate += HandleEvent_BeastData_WinUpdate;
        BeastData.onBestComboUpdate += HandleEvent_BeastData_BestComboUpdate;
        BeastData.onBestWaveUpdate += HandleEvent_BeastData_BestWaveUpdate;
        BeastData.onEnemiesKilledUpdate += HandleEvent_BeastData_EnemiesKilledUpdate;
        BeastData.onBeastUnlock += HandleEvent_BeastData_BeastUnlock;
        BeastData.onDifficultyComplete += HandleEvent_BeastData_DifficultyComplete;
        BeastData.onStartMutationChange += HandleEvent_BeastData_StartMutationChange;

        // Mutation levels, counts and seen flags are each stored as their own dictionary tag.
        Mutation.onMutationLevelUp += HandleEvent_Mutation_LevelUp;
        Mutation.onMutationCountChange += HandleEvent_Mutation_CountChange;
        Mutation.onMutationSeen += HandleEvent_Mutation_Seen;

        // Serums have no inventory event: they are bought and used on the wave-over screen, which
        // ends with the next wave's start or with a battle save.
        Serum.onSerumUse += HandleEvent_Serum_Use;
        // A new wave closes the wave-over screen, so the serum inventory is saved here as well.
        WaveManager.onWaveStart += HandleEvent_WaveManager_WaveStart;

        // Tutorial flags and the last rating-popup run are also kept as progress tags.
        TutorialManager.onTutorialShownEvent += HandleEvent_TutorialManager_TutorialShown;
        TutorialManager.onSaveRateGame += HandleEvent_TutorialManager_SaveRateGame;

        // Settings are stored with the progress, so a cloud load brings them along too.
        AudioManager.onSoundEnabledChange += HandleEvent_AudioManager_SoundEnabledChange;
        AudioManager.onMusicEnabledChange += HandleEvent_AudioManager_MusicEnabledChange;
        NotificationManager.onNotificationSettingChange += HandleEvent_NotificationManager_SettingChange;
        EveryplayManager.onHighlightSettingChange += HandleEvent_EveryplayManager_HighlightSettingChange;
    }

    /// <summary>
    /// Mobile platforms may end the app without calling OnApplicationQuit, so serums are also saved
    /// when the app goes to the background.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        // Only on entering pause; resuming changes nothing.
        if (isPaused)
        {
            // SaveSerumInventory does nothing until the first load has finished.
            SaveSerumInventory();
        }
    }

    /// <summary>
    /// The last chance to store serums bought or used since the previous wave start or serum use.
    /// </summary>
    void OnApplicationQuit()
    {
        // Same path as the pause save, so it is also ignored before loading.
        SaveSerumInventory();
    }

    #region Load

    /// <summary>
    /// Reads the save file (none yet means a new game), fills a new SaveBlob from the stored tags
    /// and hands it to the managers. Their data (beasts, mutations, serums) must be initialized
    /// first, since the SaveBlob constructor reads it.
    /// </summary>
    public IEnumerator LoadAll()
    {
        // Blocks the Save* writes from here until PrepareSaveBlob has handed out the blob.
        _isLoaded = false;
        // A fresh dictionary, so running this a second time drops entries from any earlier load.
        _entries = new Dictionary<string, SaveEntry>();

        // With no file, _entries stays empty and every Get* returns its default: a new game.
        if (File.Exists(savePath))
        {
            // Covers both reading the file and parsing the JSON.
            try
            {
                // Duplicate tags in the file keep the last one read.
                ReadEntries(File.ReadAllText(savePath), _entries);
            }
            catch (Exception e)
            {
                // An unreadable file starts a new game rather than stopping the load.
                Debug.LogError("Save file could not be read, starting a new save: " + e.Message);
                // ReadEntries may have added some entries before it threw, so the partial set is
                // discarded.
                _entries.Clear();
            }
        }

        // Waits one frame between reading the file and building the blob.
        yield return null;

        // Sets _isLoaded to true when it finishes, so the version write below goes through.
        PrepareSaveBlob();

        // A null default means "no version stored", which happens for a new game or a file without
        // the tag.
        string savedVersion = GetString(EpicConstants.SaveFileTag.GameVersion, null);
        // On a first launch this is true because savedVersion is null, so the file gets created
        // here, holding just the version tag.
        if (savedVersion != GameManager.Version_String)
        {
            // The log is skipped for a new save; an older file is only restamped, and its entries
            // are kept as they are.
            if (savedVersion != null)
            {
                Debug.Log("Save file from version " + savedVersion + " now kept by version " + GameManager.Version_String);
            }
            // Written only when the version changed, so an ordinary start does not write the file.
            PutString(EpicConstants.SaveFileTag.GameVersion, GameManager.Version_String);
            // Puts the new version stamp on disk now rather than waiting for the next change
            // event.
            WriteSaveFile();
        }

        // Raised after onSaveBlobPrepared, so listeners can rely on the managers already having
        // their state.
        if (onFileLoadComplete != null)
        {
            onFileLoadComplete();
        }
    }

    /// <summary>
    /// Builds the blob from the stored tags and raises onSaveBlobPrepared. A tag that was never
    /// stored keeps the SaveBlob's default; stored dictionary entries replace the default ones.
    /// </summary>
    private void PrepareSaveBlob()
    {
        // The blob's fields start at defaults, which serve as fallbacks for tags that were never
        // stored.
        SaveBlob blob = new SaveBlob();

        // Each scalar GetX returns the stored value, or the blob's current default when the tag is
        // missing or empty.
        blob.totalBioBits = GetInt(EpicConstants.SaveFileTag.BioBits, blob.totalBioBits);
        // Stored as 0/1 ints; any nonzero value reads back as true.
        blob.biobitsMultiplier = GetBool(EpicConstants.SaveFileTag.BioBitsMultiplier, blob.biobitsMultiplier);
        blob.isMusicEnabled = GetBool(EpicConstants.SaveFileTag.MusicEnabled, blob.isMusicEnabled);
        blob.isSoundEnabled = GetBool(EpicConstants.SaveFileTag.SoundEnabled, blob.isSoundEnabled);
        blob.completedRuns = GetInt(EpicConstants.SaveFileTag.CompletedRuns, blob.completedRuns);

        // Dictionaries are filled in place, so default keys without a stored value stay. For
        // example, a default {1:0, 2:0} with stored {2:50} becomes {1:0, 2:50}.
        GetIntDict(EpicConstants.SaveFileTag.BeastHighScores, blob.beastHighScores);
        GetBoolDict(EpicConstants.SaveFileTag.BeastUnlocks, blob.beastUnlocks);
        GetIntDict(EpicConstants.SaveFileTag.DifficultyCompletion, blob.difficultyCompletion);
        GetIntDict(EpicConstants.SaveFileTag.BeastWins, blob.beastWins);
        GetIntDict(EpicConstants.SaveFileTag.EnemiesKilled, blob.enemiesKilled);
        GetIntDict(EpicConstants.SaveFileTag.BestCombo, blob.bestCombos);
        GetIntDict(EpicConstants.SaveFileTag.BestWaves, blob.bestWaves);
        // The three equipped-mutation dictionaries are written together by
        // HandleEvent_BeastData_StartMutationChange.
        GetIntDict(EpicConstants.SaveFileTag.BattleSlotMutations, blob.battleSlotMutations);
        GetIntDict(EpicConstants.SaveFileTag.BeastSlotMutations, blob.beastSlotMutations);
        GetIntDict(EpicConstants.SaveFileTag.SkinSlotMutations, blob.skinSlotMutations);

        // A stored entry overwrites a default key and adds any key the default lacks.
        GetIntDict(EpicConstants.SaveFileTag.MutationLevels, blob.mutationLevels);
        GetIntDict(EpicConstants.SaveFileTag.MutationCounts, blob.mutationCounts);
        GetBoolDict(EpicConstants.SaveFileTag.MutationSeen, blob.mutationSeen);
        // Also written by SaveBattleBlob, since serums change on the wave-over screen.
        GetIntDict(EpicConstants.SaveFileTag.SerumInventory, blob.serumInventory);
        GetBoolDict(EpicConstants.SaveFileTag.TutorialStatus, blob.tutorialStatus);

        // Lists replace the default outright when the tag exists, even if the stored list is
        // empty. An empty scalar entry, by contrast, falls back to its default.
        blob.currentChallengeIds = GetIntList(EpicConstants.SaveFileTag.CurrentChallengeIds, blob.currentChallengeIds);
        // Read index by index together with the ids and progress, in the order SaveChallengeData
        // wrote them.
        blob.challengeDifficulties = GetIntList(EpicConstants.SaveFileTag.ChallengeDifficulties, blob.challengeDifficulties);
        blob.challengesProgress = GetIntList(EpicConstants.SaveFileTag.ChallengesProgress, blob.challengesProgress);
        blob.newChallengeId = GetInt(EpicConstants.SaveFileTag.NewestChallengeId, blob.newChallengeId);
        blob.challengeRank = GetInt(EpicConstants.SaveFileTag.ChallengeRank, blob.challengeRank);
        blob.challengeStars = GetInt(EpicConstants.SaveFileTag.ChallengeStars, blob.challengeStars);
        // Written by the rating-popup handler as a run count.
        blob.lastRunRatingPopup = GetInt(EpicConstants.SaveFileTag.LastRunRate, blob.lastRunRatingPopup);

        // Battery and crate drop index are single ints written by their own handlers.
        blob.batteries = GetInt(EpicConstants.SaveFileTag.Batteries, blob.batteries);
        blob.crateDropIndex = GetInt(EpicConstants.SaveFileTag.CrateDropIndex, blob.crateDropIndex);
        GetBoolDict(EpicConstants.SaveFileTag.BundlesPurchased, blob.bundlesPurchased);

        // These lists use the flat -1-terminated layout that AddCrateToLists writes.
        blob.crateTiers = GetIntList(EpicConstants.SaveFileTag.CrateTiers, blob.crateTiers);
        blob.crateMutations = GetIntList(EpicConstants.SaveFileTag.CrateMutations, blob.crateMutations);
        blob.crateMutationCounts = GetIntList(EpicConstants.SaveFileTag.CrateMutationCounts, blob.crateMutationCounts);
        // Round-trip "O" strings, with DateTime.MaxValue for an empty slot; parsing them is left
        // to the blob's readers.
        blob.crateStartUnlockTimes = GetStringList(EpicConstants.SaveFileTag.CrateStartUnlockTimes, blob.crateStartUnlockTimes);
        // The queued crates use the same layout, just without start times.
        blob.nextCrateTiers = GetIntList(EpicConstants.SaveFileTag.NextCrateTiers, blob.nextCrateTiers);
        blob.nextCrateMutations = GetIntList(EpicConstants.SaveFileTag.NextCrateMutations, blob.nextCrateMutations);
        blob.nextCrateMutationCounts = GetIntList(EpicConstants.SaveFileTag.NextCrateMutationCounts, blob.nextCrateMutationCounts);
        // Stored in "O" format by HandleEvent_PlayerManager_AdWatchTimeChange.
        blob.lastAdWatchTime = GetString(EpicConstants.SaveFileTag.LastAdWatchTime, blob.lastAdWatchTime);

        blob.hasWarpedFirstIronCrate = GetBool(EpicConstants.SaveFileTag.FirstIronCrate, blob.hasWarpedFirstIronCrate);
        // Stored as an empty string when the code is null.
        blob.nuclearCode = GetString(EpicConstants.SaveFileTag.NuclearCode, blob.nuclearCode);
        blob.notificationsOn = GetBool(EpicConstants.SaveFileTag.NotificationsOn, blob.notificationsOn);
        blob.areHighlightsOn = GetBool(EpicConstants.SaveFileTag.HighlightsOn, blob.areHighlightsOn);

        // Set again here because ConfirmLoadFromCloud calls this while already loaded. Without it,
        // managers taking their state would rewrite tags during the handoff.
        _isLoaded = false;
        // No listeners means no manager receives the state, though _isLoaded still becomes true.
        if (onSaveBlobPrepared != null)
        {
            onSaveBlobPrepared(blob);
        }
        // Only from here on do change events store and write.
        _isLoaded = true;
    }

    #endregion Load


    #region Battle Save

    /// <summary>
    /// Called directly rather than through an event, so it ignores _isLoaded and always writes.
    /// Every battle tag is set, which DoesBattleSaveExist requires.
    /// </summary>
    public void SaveBattleBlob(BattleSaveBlob blob)
    {
        // Enums are stored as their int values, and LoadBattleBlob casts them back.
        PutInt(EpicConstants.SaveFileTag.BattleWave, blob.wave);
        PutInt(EpicConstants.SaveFileTag.BattleCurrentArea, (int)blob.currentAreaId);
        PutInt(EpicConstants.SaveFileTag.BattleScrap, blob.scrap);
        PutInt(EpicConstants.SaveFileTag.BattleBestCombo, blob.bestCombo);
        // The only use of floats in the file.
        PutFloat(EpicConstants.SaveFileTag.BattleCooldown, blob.cooldown);
        PutInt(EpicConstants.SaveFileTag.BattleDifficulty, (int)blob.difficulty);
        PutInt(EpicConstants.SaveFileTag.BattleBeastType, (int)blob.beastType);
        PutInt(EpicConstants.SaveFileTag.BattleBotsDestroyed, blob.botsDestroyed);
        PutInt(EpicConstants.SaveFileTag.BattleHealth, blob.currentHealth);
        // Stored as 0/1.
        PutBool(EpicConstants.SaveFileTag.BattleHasRevived, blob.hasRevived);
        // Lists replace the entry whole, so a shorter list leaves nothing over from the last save.
        PutIntList(EpicConstants.SaveFileTag.BattleBeastMuts, blob.currentMutations);
        PutIntList(EpicConstants.SaveFileTag.BattleMutChoices, blob.mutationChoices);
        // Stored as parallel keys and ints, and merged into the blob's default dictionary on load.
        PutIntDict(EpicConstants.SaveFileTag.BattleSerumUses, blob.serumUseCount);

        // The battle is saved from the wave-over screen, where serums are bought and used.
        PutIntDict(EpicConstants.SaveFileTag.SerumInventory, SerumManager.instance.GetSerumInventoryDict());
        // One file write covers all battle tags plus the serum inventory.
        WriteSaveFile();
    }

    /// <summary>
    /// True only when every battle tag is present; a partial set counts as no save.
    /// </summary>
    public bool DoesBattleSaveExist()
    {
        // Matches tag objects against _entries' string keys, the same way the Get* calls in
        // LoadBattleBlob use them.
        return EpicConstants.SaveFileTag.allBattleTags.All(tag => _entries.ContainsKey(tag));
    }

    /// <summary>
    /// With no battle saved, the blob keeps its defaults (IsBlobLoaded is false).
    /// </summary>
    public BattleSaveBlob LoadBattleBlob()
    {
        // Holds the defaults returned when no save exists; the caller tells them apart using
        // IsBlobLoaded.
        BattleSaveBlob blob = new BattleSaveBlob();

        // Guarantees every Get* below finds its tag, so the defaults only cover empty entries.
        if (!DoesBattleSaveExist())
        {
            // Returned untouched, so IsBlobLoaded stays false.
            return blob;
        }

        blob.wave = GetInt(EpicConstants.SaveFileTag.BattleWave, blob.wave);
        // A stored int outside the enum's range is cast without a check.
        blob.currentAreaId = (Area.AreaId)GetInt(EpicConstants.SaveFileTag.BattleCurrentArea, (int)blob.currentAreaId);
        blob.scrap = GetInt(EpicConstants.SaveFileTag.BattleScrap, blob.scrap);
        blob.bestCombo = GetInt(EpicConstants.SaveFileTag.BattleBestCombo, blob.bestCombo);
        blob.cooldown = GetFloat(EpicConstants.SaveFileTag.BattleCooldown, blob.cooldown);
        blob.difficulty = (EpicConstants.Difficulty)GetInt(EpicConstants.SaveFileTag.BattleDifficulty, (int)blob.difficulty);
        blob.beastType = (BeastManager.BeastType)GetInt(EpicConstants.SaveFileTag.BattleBeastType, (int)blob.beastType);
        blob.botsDestroyed = GetInt(EpicConstants.SaveFileTag.BattleBotsDestroyed, blob.botsDestroyed);
        blob.currentHealth = GetInt(EpicConstants.SaveFileTag.BattleHealth, blob.currentHealth);
        blob.hasRevived = GetBool(EpicConstants.SaveFileTag.BattleHasRevived, blob.hasRevived);
        // The lists are copies, so changing the blob does not touch _entries.
        blob.currentMutations = GetIntList(EpicConstants.SaveFileTag.BattleBeastMuts, blob.currentMutations);
        blob.mutationChoices = GetIntList(EpicConstants.SaveFileTag.BattleMutChoices, blob.mutationChoices);
        // Merged into the blob's dictionary the same way as the progress dictionaries.
        GetIntDict(EpicConstants.SaveFileTag.BattleSerumUses, blob.serumUseCount);

        return blob;
    }

    /// <summary>
    /// Removes only the battle tags; progress tags stay.
    /// </summary>
    public void DeleteBattleBlobData()
    {
        // Removing a tag that is missing has no effect, so this runs safely with no battle saved.
        foreach (EpicConstants.SaveFileTag tag in EpicConstants.SaveFileTag.allBattleTags)
        {
            _entries.Remove(tag);
        }
        // The file is written even when nothing was removed.
        WriteSaveFile();
    }

    /// <summary>
    /// The challenge slots, their progress and difficulties, and the rank. ChallengeManager calls
    /// this itself, since challenges change without events.
    /// </summary>
    public void SaveChallengeData()
    {
        // The order here fixes the index order shared by the three parallel lists below.
        List<Challenge> challenges = ChallengeManager.instance.GetActiveChallenges();

        // Entry i of the ids, progress and difficulties lists all describe the same challenge.
        PutIntList(EpicConstants.SaveFileTag.CurrentChallengeIds, challenges.Select(challenge => challenge.id).ToList());
        PutIntList(EpicConstants.SaveFileTag.ChallengesProgress, challenges.Select(challenge => challenge.progress).ToList());
        // Difficulty is stored as its enum int.
        PutIntList(EpicConstants.SaveFileTag.ChallengeDifficulties, challenges.Select(challenge => (int)challenge.difficultyRequired).ToList());
        // Scalar challenge counters go beside the lists, and the whole set is written once.
        PutInt(EpicConstants.SaveFileTag.NewestChallengeId, ChallengeManager.instance.newestChallengeId);
        PutInt(EpicConstants.SaveFileTag.ChallengeStars, ChallengeManager.instance.challengeStars);
        PutInt(EpicConstants.SaveFileTag.ChallengeRank, ChallengeManager.instance.challengeRank);
        // Not gated by _isLoaded, so a call before loading would still write.
        WriteSaveFile();
    }

    #endregion Battle Save


    #region Cloud Save

    /// <summary>
    /// Known after a cloud save or a cloud request of this device, and kept across restarts.
    /// </summary>
    public bool DoesCloudSaveExist()
    {
        // Defaults to 0 (false) before any cloud request has recorded an answer.
        return PlayerPrefs.GetInt(Cloud_Save_Exists_Key, 0) == 1;
    }

    /// <summary>
    /// Fetches the cloud's summary, shows it beside the device's, and on yes stores the device's
    /// progress in the cloud.
    /// </summary>
    public IEnumerator SaveToCloudRoutine()
    {
        // RequestCloudDataRoutine leaves _cloudData null on failure, after already showing the
        // error.
        yield return StartCoroutine(RequestCloudDataRoutine());
        // Unlike loading, saving continues even when the cloud holds no save; the cloud summary is
        // then all zeros.
        if (_cloudData == null)
        {
            yield break;
        }

        // A snapshot from the live managers, not the file, plus the file's write time.
        SavedGameMetaData deviceSave = GetDeviceMetaData();
        SavedGameMetaData cloudSave = GetCloudMetaData(_cloudData);
        // The callback runs only if the player confirms.
        ConfirmLayout_CloudSave.ConfirmFunction function = new ConfirmLayout_CloudSave.ConfirmFunction(ConfirmSaveToCloud);

        // Warns when the cloud beats the device on any one count. For example, cloud 500 BioBits
        // against device 300 warns even if the device has more beasts.
        if (IsAnyPartBetter(cloudSave, deviceSave))
        {
            // The warning variant, for a save that would lose something.
            ConfirmUIManager.instance.OpenConfirm_SaveToCloudWarning(deviceSave, cloudSave, function);
        }
        else
        {
            // The plain dialog, used when the device is at least equal in every count.
            ConfirmUIManager.instance.OpenConfirm_SaveToCloud(deviceSave, cloudSave, function);
        }
    }

    /// <summary>
    /// Fetches the cloud's save, shows its summary beside the device's, and on yes replaces the
    /// device's progress with it.
    /// </summary>
    public IEnumerator LoadFromCloudRoutine()
    {
        // Waits for the request; a failure has already shown its error.
        yield return StartCoroutine(RequestCloudDataRoutine());
        if (_cloudData == null)
        {
            yield break;
        }

        // A missing cloud save comes back as null GameData, and there is nothing to load.
        if (string.IsNullOrEmpty(_cloudData.GameData))
        {
            ShowRequestError("No Cloud data was found for this Facebook account.");
            yield break;
        }

        // Both summaries are shown side by side in the dialog.
        SavedGameMetaData deviceSave = GetDeviceMetaData();
        SavedGameMetaData cloudSave = GetCloudMetaData(_cloudData);
        ConfirmLayout_CloudSave.ConfirmFunction function = new ConfirmLayout_CloudSave.ConfirmFunction(ConfirmLoadFromCloud);

        // The reverse of the save check: warns when the device has more of anything the load would
        // replace.
        if (IsAnyPartBetter(deviceSave, cloudSave))
        {
            ConfirmUIManager.instance.OpenConfirm_LoadFromCloudWarning(deviceSave, cloudSave, function);
        }
        else
        {
            ConfirmUIManager.instance.OpenConfirm_LoadFromCloud(deviceSave, cloudSave, function);
        }
    }

    /// <summary>
    /// The dialog's yes; the upload itself runs as a coroutine.
    /// </summary>
    private void ConfirmSaveToCloud()
    {
        StartCoroutine(SendCloudSaveRoutine());
    }

    /// <summary>
    /// The cloud's progress replaces every progress tag of the device; a battle saved on this
    /// device is kept. The managers then take the new state as at start.
    /// </summary>
    private void ConfirmLoadFromCloud()
    {
        // Parsed into a separate dictionary, so a bad payload leaves the device's entries
        // untouched.
        Dictionary<string, SaveEntry> cloudEntries = new Dictionary<string, SaveEntry>();
        try
        {
            // Uses _cloudData from the request that opened this dialog.
            ReadEntries(_cloudData.GameData, cloudEntries);
        }
        catch (Exception e)
        {
            Debug.LogError("Cloud data could not be read: " + e.Message);
            // The device's progress stays as it was.
            ShowRequestError("Cloud data could not be read. Please try again later.");
            return;
        }

        // The keys are copied first, because removing from a dictionary while enumerating its Keys
        // throws.
        foreach (string tag in _entries.Keys.ToList())
        {
            // Battle tags are kept, so a battle in progress on this device survives the load.
            if (!IsBattleTag(tag))
            {
                _entries.Remove(tag);
            }
        }
        // Cloud battle tags are skipped; GetProgressJson never sends them anyway.
        foreach (SaveEntry entry in cloudEntries.Values)
        {
            if (!IsBattleTag(entry.tag))
            {
                // Replaces by tag; a duplicate tag in the cloud data keeps the last one.
                _entries[entry.tag] = entry;
            }
        }
        // The cloud data may come from another build, so the device's version is stamped again.
        PutString(EpicConstants.SaveFileTag.GameVersion, GameManager.Version_String);
        // Written before the managers reload, so the file's write time marks the load.
        WriteSaveFile();

        // Clears _isLoaded while the managers take the cloud state, then sets it again.
        PrepareSaveBlob();

        // Listeners run again, as at start.
        if (onFileLoadComplete != null)
        {
            onFileLoadComplete();
        }
    }

    /// <summary>
    /// Runs only after the player confirms in SaveToCloudRoutine.
    /// </summary>
    private IEnumerator SendCloudSaveRoutine()
    {
        // Checked again, because the login can end while the dialog is open.
        if (!FB.IsLoggedIn)
        {
            ShowRequestError("Please log in to Facebook to use the Cloud.");
            yield break;
        }

        // The same summary the dialog showed, taken again at send time.
        SavedGameMetaData deviceSave = GetDeviceMetaData();
        // The counts are sent beside the data, so a later load can build the cloud summary without
        // parsing GameData.
        BioBeastsSaveDataRequest request = new BioBeastsSaveDataRequest
        {
            FBID = AccessToken.CurrentAccessToken.UserId,
            AccessToken = AccessToken.CurrentAccessToken.TokenString,
            BuildNumber = GameManager.Build_Version,
            LocalTimeStamp = deviceSave.localTimeStamp.Ticks,
            GameData = GetProgressJson(),
            BeastCount = deviceSave.beastCount,
            MutationCount = deviceSave.mutationCount,
            BioBits = deviceSave.biobits
        };

        // Stays null unless PostRoutine succeeds, because the callback is the only thing that sets
        // it.
        string responseText = null;
        // PostRoutine has already shown an error when it returns without calling the callback.
        yield return StartCoroutine(PostRoutine(WebService.Save_Data_Request_Url, JsonUtility.ToJson(request), text => responseText = text));
        // Timeout or transport error; the notice is already on screen.
        if (responseText == null)
        {
            yield break;
        }

        // The body is parsed here; a null response or response code is handled just below.
        BioBeastsSaveDataResponse response = JsonUtility.FromJson<BioBeastsSaveDataResponse>(responseText);
        // Any ResponseID other than success counts as a failure, and the server's message is shown
        // when it sent one.
        if (response == null || response.ResponseData == null || response.ResponseData.ResponseID != Response_Success)
        {
            ShowRequestError(GetResponseMessage(response == null ? null : response.ResponseData));
            yield break;
        }

        // Recorded so DoesCloudSaveExist answers true without a new request.
        SetCloudSaveExists(true);
        Debug.Log("Saved to Cloud for " + request.FBID);
    }

    /// <summary>
    /// Leaves the answer in _cloudData, or null after a failed request (the error is shown).
    /// </summary>
    private IEnumerator RequestCloudDataRoutine()
    {
        // Cleared first, so every early exit below leaves it null.
        _cloudData = null;

        // Without a Facebook login there is no id or token to send.
        if (!FB.IsLoggedIn)
        {
            ShowRequestError("Please log in to Facebook to use the Cloud.");
            yield break;
        }

        // The load request carries only identity and build, with no game data.
        BioBeastsLoadDataRequest request = new BioBeastsLoadDataRequest
        {
            FBID = AccessToken.CurrentAccessToken.UserId,
            AccessToken = AccessToken.CurrentAccessToken.TokenString,
            BuildNumber = GameManager.Build_Version
        };

        // Set only by PostRoutine's success callback.
        string responseText = null;
        // Waits for the post to finish or time out.
        yield return StartCoroutine(PostRoutine(WebService.Load_Data_Request_Url, JsonUtility.ToJson(request), text => responseText = text));
        if (responseText == null)
        {
            yield break;
        }

        // The response text is parsed into the load response type.
        BioBeastsLoadDataResponse response = JsonUtility.FromJson<BioBeastsLoadDataResponse>(responseText);
        // A missing response code cannot be sorted, so it is shown as a generic error.
        if (response == null || response.ResponseData == null)
        {
            ShowRequestError(GetResponseMessage(null));
            yield break;
        }

        // Three outcomes: no save, a save, or an error.
        int responseId = response.ResponseData.ResponseID;
        // Both forms of "nothing stored" are made the same: null GameData and no cloud save
        // recorded.
        if (responseId == Response_No_Save_Data || (responseId == Response_Success && string.IsNullOrEmpty(response.GameData)))
        {
            // Set to null so callers can test with IsNullOrEmpty.
            response.GameData = null;
            SetCloudSaveExists(false);
        }
        else if (responseId == Response_Success)
        {
            // Records that a save exists even if the player goes on to cancel.
            SetCloudSaveExists(true);
        }
        else
        {
            // Shows the server's message, or a generic one when it is empty.
            ShowRequestError(GetResponseMessage(response.ResponseData));
            yield break;
        }

        // Set only here, so a non-null _cloudData always means a valid answer, possibly with no
        // save in it.
        _cloudData = response;
    }

    /// <summary>
    /// Posts the JSON body and hands the answer's text to onSuccess. A timeout or error shows the
    /// error notice instead, and onSuccess is not called.
    /// </summary>
    private IEnumerator PostRoutine(string url, string json, Action<string> onSuccess)
    {
        // Headers go with the body below.
        Dictionary<string, string> headers = new Dictionary<string, string>();
        // The services expect JSON.
        headers["Content-Type"] = "application/json";

        // Keeps the UI from taking input while the request is pending; it is closed again on every
        // path.
        DisablerGlobalUIManager.instance.Open();
        // Giving WWW a body makes it send a POST.
        WWW www = new WWW(url, Encoding.UTF8.GetBytes(json), headers);
        float startTime = Time.realtimeSinceStartup;
        // Polls once per frame until the request finishes or 10 real seconds pass, even with
        // timeScale at 0.
        while (!www.isDone && Time.realtimeSinceStartup - startTime < Request_Timeout_Seconds)
        {
            yield return null;
        }
        // Closed before the result is checked, so an error notice can be used.
        DisablerGlobalUIManager.instance.Close();

        // Still not done means the loop ended on the timeout.
        if (!www.isDone)
        {
            ShowRequestError("Server response timed out. Please check your connection or try again later.");
        }
        else if (!string.IsNullOrEmpty(www.error))
        {
            // The detailed error goes to the log; the player sees a general message.
            Debug.LogWarning("Request to " + url + " failed: " + www.error);
            ShowRequestError("Server response encountered an error. Please try again later.");
        }
        else
        {
            // Called only on success; the callers read a null result as failure.
            onSuccess(www.text);
        }
    }

    /// <summary>
    /// Every cloud failure goes through this one error notice.
    /// </summary>
    private void ShowRequestError(string message)
    {
        // Shown as an error-styled notice with the title "Error".
        NotificationUIManager.instance.ShowTitleDescNotification("Error", message, Layout_TitleDesc.BackgroundStyle.Error);
    }

    /// <summary>
    /// Returns the server's own message when it has one, otherwise a general error text.
    /// </summary>
    private string GetResponseMessage(BioBeastsResponseCode responseCode)
    {
        if (responseCode == null || string.IsNullOrEmpty(responseCode.ResponseMessage))
        {
            return "Server response encountered an error. Please try again later.";
        }
        return responseCode.ResponseMessage;
    }

    /// <summary>
    /// Changes the value PlayerPrefs returns to DoesCloudSaveExist.
    /// </summary>
    private void SetCloudSaveExists(bool exists)
    {
        // Stored as 1 or 0, matching the default checked there.
        PlayerPrefs.SetInt(Cloud_Save_Exists_Key, exists ? 1 : 0);
        // Saved to disk at once, so the flag survives a crash.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// True if a has more of anything than b: BioBits, beasts or mutation levels.
    /// </summary>
    private bool IsAnyPartBetter(SavedGameMetaData a, SavedGameMetaData b)
    {
        // Strictly greater, so equal counts never warn. For example, a has 10 beasts and b has 10:
        // not better on that count.
        return a.biobits > b.biobits || a.beastCount > b.beastCount || a.mutationCount > b.mutationCount;
    }

    /// <summary>
    /// Live values come from the managers and the time from the save file.
    /// </summary>
    private SavedGameMetaData GetDeviceMetaData()
    {
        SavedGameMetaData metaData = new SavedGameMetaData();
        metaData.biobits = PlayerManager.instance.totalBioBits;
        metaData.beastCount = BeastDataManager.instance.beastsUnlocked;
        // A total of mutation levels, not the number of kinds.
        metaData.mutationCount = MutationManager.instance.totalMutationLevels;
        // The device's save time is when its file was last written, in device time.
        metaData.localTimeStamp = File.Exists(savePath) ? File.GetLastWriteTime(savePath) : DateTime.Now;
        // Uses local device time, the same value SendCloudSaveRoutine sends as ticks.
        return metaData;
    }

    /// <summary>
    /// A cloud with no save gives zero counts and DateTime.MinValue.
    /// </summary>
    private SavedGameMetaData GetCloudMetaData(BioBeastsLoadDataResponse response)
    {
        // Counts start at zero for an empty cloud.
        SavedGameMetaData metaData = new SavedGameMetaData();
        // An empty cloud gets the smallest time, so any device save is newer.
        if (string.IsNullOrEmpty(response.GameData))
        {
            metaData.localTimeStamp = DateTime.MinValue;
            return metaData;
        }
        // Taken from the response fields, so GameData is not parsed.
        metaData.biobits = response.BioBits;
        metaData.beastCount = response.BeastCount;
        metaData.mutationCount = response.MutationCount;
        // Clamped to the range the DateTime constructor accepts. For example, a negative value
        // becomes 0 (DateTime.MinValue) instead of throwing.
        metaData.localTimeStamp = new DateTime(Math.Max(0, Math.Min(response.LocalTimeStamp, DateTime.MaxValue.Ticks)));
        return metaData;
    }

    /// <summary>
    /// The save file's progress tags as the cloud's GameData; battle tags stay on the device.
    /// </summary>
    private string GetProgressJson()
    {
        // The same wrapper as the file on disk, so ConfirmLoadFromCloud can read it with
        // ReadEntries.
        SaveFile file = new SaveFile();
        // Filtered by tag name, so a battle saved on this device is never sent.
        file.entries = _entries.Values.Where(entry => !IsBattleTag(entry.tag)).ToList();
        // The whole progress is sent as one JSON string inside the request's JSON.
        return JsonUtility.ToJson(file);
    }

    /// <summary>
    /// Compares string tags from _entries or the cloud data against the battle tag names.
    /// </summary>
    private bool IsBattleTag(string tag)
    {
        // A linear scan over the battle tags for each call.
        return EpicConstants.SaveFileTag.allBattleTags.Any(battleTag => battleTag.name == tag);
    }

    #endregion Cloud Save


    #region Event Handlers

    /// <summary>
    /// Each simple handler goes through a Save* helper, so it does nothing before the first load.
    /// </summary>
    void HandleEvent_PlayerManager_BioBitsUpdate(int newCurrency)
    {
        SaveInt(EpicConstants.SaveFileTag.BioBits, newCurrency);
    }

    void HandleEvent_PlayerManager_BioBitsMultiplierUpdate(bool hasMultiplier)
    {
        SaveBool(EpicConstants.SaveFileTag.BioBitsMultiplier, hasMultiplier);
    }

    void HandleEvent_PlayerManager_CompletedRun(int completedRuns)
    {
        SaveInt(EpicConstants.SaveFileTag.CompletedRuns, completedRuns);
    }

    void HandleEvent_PlayerManager_BatteryChange(int batteries)
    {
        SaveInt(EpicConstants.SaveFileTag.Batteries, batteries);
    }

    void HandleEvent_PlayerManager_CrateIndexChange(int newIndex)
    {
        SaveInt(EpicConstants.SaveFileTag.CrateDropIndex, newIndex);
    }

    void HandleEvent_PlayerManager_BundlePurchased()
    {
        // The getter is passed, not called, so it is not read before loading.
        SaveBoolDict(EpicConstants.SaveFileTag.BundlesPurchased, PlayerManager.instance.GetSavablePurchasedBundles);
    }

    void HandleEvent_PlayerManager_AdWatchTimeChange()
    {
        // "O" is the round-trip format, which keeps the exact time and kind.
        SaveString(EpicConstants.SaveFileTag.LastAdWatchTime, PlayerManager.instance.lastAdWatchTime.ToString("O"));
    }

    void HandleEvent_PlayerManager_FirstIronCrate()
    {
        SaveBool(EpicConstants.SaveFileTag.FirstIronCrate, PlayerManager.instance.hasWarpedFirstIronCrate);
    }

    void HandleEvent_PlayerManager_NuclearCodeSet()
    {
        // A null code is stored as an empty string; GetString then returns "" instead of the
        // default.
        SaveString(EpicConstants.SaveFileTag.NuclearCode, PlayerManager.instance.nuclearBundlePrizeCode ?? string.Empty);
    }

    /// <summary>
    /// Writes the crate slots in the layout that PlayerManager reads back: per slot one tier and
    /// one start time; the mutation ids of all crates in one flat list, each crate's ids closed by
    /// -1, and one -1 for an open (Empty) slot. The counts list runs parallel to the ids.
    /// </summary>
    void HandleEvent_PlayerManager_CrateChange(List<Crate> crates)
    {
        // Checked here because this handler uses Put* directly instead of a Save* helper.
        if (!_isLoaded) return;

        List<int> tiers = new List<int>();
        List<int> mutations = new List<int>();
        List<int> counts = new List<int>();
        List<string> startTimes = new List<string>();

        // One pass adds each slot to all four lists. For example, [crate of tier T with drops 3×2
        // and 5×1, null] gives tiers [T, Empty], mutations [3, 5, -1, -1], counts [2, 1, 0, 0].
        foreach (Crate crate in crates)
        {
            AddCrateToLists(crate, tiers, mutations, counts);
            // An empty slot gets DateTime.MaxValue, so the start-time list keeps one entry per
            // slot.
            startTimes.Add((crate == null ? DateTime.MaxValue : crate.startUnlockTime).ToString("O"));
        }

        // The four tags are replaced together and written once.
        PutIntList(EpicConstants.SaveFileTag.CrateTiers, tiers);
        PutIntList(EpicConstants.SaveFileTag.CrateMutations, mutations);
        PutIntList(EpicConstants.SaveFileTag.CrateMutationCounts, counts);
        PutStringList(EpicConstants.SaveFileTag.CrateStartUnlockTimes, startTimes);
        WriteSaveFile();
    }

    /// <summary>
    /// The queued crates, in the same layout as the slots but without start times.
    /// </summary>
    void HandleEvent_PlayerManager_NextCrateChange(List<Crate> crates)
    {
        // Same gate as the slot handler.
        if (!_isLoaded) return;

        List<int> tiers = new List<int>();
        List<int> mutations = new List<int>();
        List<int> counts = new List<int>();

        foreach (Crate crate in crates)
        {
            AddCrateToLists(crate, tiers, mutations, counts);
        }

        PutIntList(EpicConstants.SaveFileTag.NextCrateTiers, tiers);
        PutIntList(EpicConstants.SaveFileTag.NextCrateMutations, mutations);
        PutIntList(EpicConstants.SaveFileTag.NextCrateMutationCounts, counts);
        // One file write for all three tags.
        WriteSaveFile();
    }

    /// <summary>
    /// Shared by the slot and queue handlers, so both lists use one layout.
    /// </summary>
    void AddCrateToLists(Crate crate, List<int> tiers, List<int> mutations, List<int> counts)
    {
        // A null crate adds only the Empty tier and the -1 terminator.
        if (crate == null)
        {
            tiers.Add((int)Crate.Tier.Empty);
        }
        else
        {
            tiers.Add((int)crate.tier);
            // Reads mutationDropCounts at the same index, so it must be at least as long as
            // mutationDrops.
            for (int i = 0; i < crate.mutationDrops.Count; i++)
            {
                mutations.Add((int)crate.mutationDrops[i].mutId);
                counts.Add(crate.mutationDropCounts[i]);
            }
        }
        // Every crate closes its run with -1, so a reader can split the flat list back into
        // crates.
        mutations.Add(-1);
        // A 0 beside each terminator keeps counts the same length as mutations.
        counts.Add(0);
    }

    void HandleEvent_BeastData_HighScoreUpdate()
    {
        // A whole dictionary is rewritten for each change.
        SaveIntDict(EpicConstants.SaveFileTag.BeastHighScores, BeastDataManager.instance.GetBeastHighScores);
    }

    void HandleEvent_BeastData_WinUpdate()
    {
        SaveIntDict(EpicConstants.SaveFileTag.BeastWins, BeastDataManager.instance.GetWins);
    }

    void HandleEvent_BeastData_BestComboUpdate()
    {
        SaveIntDict(EpicConstants.SaveFileTag.BestCombo, BeastDataManager.instance.GetBestCombos);
    }

    void HandleEvent_BeastData_BestWaveUpdate()
    {
        SaveIntDict(EpicConstants.SaveFileTag.BestWaves, BeastDataManager.instance.GetBestWaves);
    }

    void HandleEvent_BeastData_EnemiesKilledUpdate()
    {
        SaveIntDict(EpicConstants.SaveFileTag.EnemiesKilled, BeastDataManager.instance.GetEnemiesKilled);
    }

    void HandleEvent_BeastData_BeastUnlock()
    {
        // Bools are stored as 0/1 in ints, with the keys kept alongside.
        SaveBoolDict(EpicConstants.SaveFileTag.BeastUnlocks, BeastDataManager.instance.GetBeastUnlocks);
    }

    void HandleEvent_BeastData_DifficultyComplete()
    {
        SaveIntDict(EpicConstants.SaveFileTag.DifficultyCompletion, BeastDataManager.instance.GetDifficultyCompletion);
    }

    void HandleEvent_BeastData_StartMutationChange()
    {
        // This handler checks the gate itself, since it writes three tags with one file write.
        if (!_isLoaded) return;
        // The three equip dictionaries are taken from BeastDataManager at the same moment.
        PutIntDict(EpicConstants.SaveFileTag.BattleSlotMutations, BeastDataManager.instance.GetEquippedBattleMutations());
        PutIntDict(EpicConstants.SaveFileTag.BeastSlotMutations, BeastDataManager.instance.GetEquippedBeastMutations());
        PutIntDict(EpicConstants.SaveFileTag.SkinSlotMutations, BeastDataManager.instance.GetEquippedSkinMutations());
        WriteSaveFile();
    }

    void HandleEvent_Mutation_LevelUp()
    {
        SaveIntDict(EpicConstants.SaveFileTag.MutationLevels, MutationManager.instance.GetMutationLevelDict);
    }

    void HandleEvent_Mutation_CountChange()
    {
        SaveIntDict(EpicConstants.SaveFileTag.MutationCounts, MutationManager.instance.GetMutationCountDict);
    }

    void HandleEvent_Mutation_Seen()
    {
        SaveBoolDict(EpicConstants.SaveFileTag.MutationSeen, MutationManager.instance.GetMutationsSeenDict);
    }

    /// <summary>
    /// Using a serum also saves the inventory, even though no inventory event exists.
    /// </summary>
    void HandleEvent_Serum_Use(Serum serum)
    {
        SaveSerumInventory();
    }

    /// <summary>
    /// The wave number is not stored; the event only marks a save point.
    /// </summary>
    void HandleEvent_WaveManager_WaveStart(int wave)
    {
        SaveSerumInventory();
    }

    /// <summary>
    /// Shared by serum use, wave start, pause and quit.
    /// </summary>
    void SaveSerumInventory()
    {
        // Ignored until loaded, like the other Save* calls.
        SaveIntDict(EpicConstants.SaveFileTag.SerumInventory, SerumManager.instance.GetSerumInventoryDict);
    }

    void HandleEvent_TutorialManager_TutorialShown()
    {
        // The whole tutorial status dictionary is stored again each time.
        SaveBoolDict(EpicConstants.SaveFileTag.TutorialStatus, TutorialManager.instance.GetTutorialStatus);
    }

    void HandleEvent_TutorialManager_SaveRateGame()
    {
        // A run count, read back as lastRunRatingPopup.
        SaveInt(EpicConstants.SaveFileTag.LastRunRate, TutorialManager.instance.lastRunRatingPopup);
    }

    void HandleEvent_AudioManager_SoundEnabledChange(bool newValue)
    {
        // Stored as 0/1 in the progress, so it travels with cloud saves.
        SaveBool(EpicConstants.SaveFileTag.SoundEnabled, newValue);
    }

    void HandleEvent_AudioManager_MusicEnabledChange(bool newValue)
    {
        SaveBool(EpicConstants.SaveFileTag.MusicEnabled, newValue);
    }

    void HandleEvent_NotificationManager_SettingChange(bool notificationsEnabled)
    {
        // Stored as 0/1 and read back into notificationsOn.
        SaveBool(EpicConstants.SaveFileTag.NotificationsOn, notificationsEnabled);
    }

    void HandleEvent_EveryplayManager_HighlightSettingChange(bool areHighlightsEnabled)
    {
        // Stored as 0/1 and read back into areHighlightsOn.
        SaveBool(EpicConstants.SaveFileTag.HighlightsOn, areHighlightsEnabled);
    }

    #endregion Event Handlers


    #region Stored Values

    // Save*: store one tag from a change event and write the file; ignored until loaded.

    void SaveInt(string tag, int value)
    {
        // Events raised while managers take their state are ignored here.
        if (!_isLoaded) return;
        PutInt(tag, value);
        WriteSaveFile();
    }

    void SaveBool(string tag, bool value)
    {
        // Same gate as SaveInt.
        if (!_isLoaded) return;
        PutBool(tag, value);
        WriteSaveFile();
    }

    void SaveString(string tag, string value)
    {
        // Same gate; the value can be empty but must not be null, since PutString stores it as is.
        if (!_isLoaded) return;
        PutString(tag, value);
        WriteSaveFile();
    }

    /// <summary>
    /// Takes the getter rather than its result, so nothing is gathered while loading.
    /// </summary>
    void SaveIntDict(string tag, Func<Dictionary<int, int>> getDict)
    {
        // The getter is called only after the gate, so no manager data is read during a load.
        if (!_isLoaded) return;
        PutIntDict(tag, getDict());
        WriteSaveFile();
    }

    void SaveBoolDict(string tag, Func<Dictionary<int, bool>> getDict)
    {
        // Same gate as SaveIntDict.
        if (!_isLoaded) return;
        PutBoolDict(tag, getDict());
        WriteSaveFile();
    }

    /// <summary>
    /// Always a new entry that replaces the old one, so every Put* overwrites and never appends to
    /// an earlier value.
    /// </summary>
    SaveEntry NewEntry(string tag)
    {
        SaveEntry entry = new SaveEntry();
        entry.tag = tag;
        // The indexer adds or replaces without throwing.
        _entries[tag] = entry;
        return entry;
    }

    void PutInt(string tag, int value)
    {
        // A list of one, which GetInt reads at index 0.
        NewEntry(tag).ints.Add(value);
    }

    void PutBool(string tag, bool value)
    {
        // 1 for true and 0 for false.
        NewEntry(tag).ints.Add(value ? 1 : 0);
    }

    void PutFloat(string tag, float value)
    {
        // Only the battle cooldown is stored this way.
        NewEntry(tag).floats.Add(value);
    }

    void PutString(string tag, string value)
    {
        // A list of one, which GetString reads at index 0.
        NewEntry(tag).strings.Add(value);
    }

    void PutIntList(string tag, List<int> values)
    {
        // The values are copied into the entry, so later changes to the caller's list do not reach
        // it.
        NewEntry(tag).ints.AddRange(values);
    }

    void PutStringList(string tag, List<string> values)
    {
        // Copied the same way as the int list.
        NewEntry(tag).strings.AddRange(values);
    }

    /// <summary>
    /// Keys and values are added at the same index, keeping the lists parallel for GetIntDict.
    /// </summary>
    void PutIntDict(string tag, Dictionary<int, int> dict)
    {
        SaveEntry entry = NewEntry(tag);
        foreach (KeyValuePair<int, int> pair in dict)
        {
            entry.keys.Add(pair.Key);
            entry.ints.Add(pair.Value);
        }
    }

    /// <summary>
    /// Values become 0/1, and the keys stay parallel.
    /// </summary>
    void PutBoolDict(string tag, Dictionary<int, bool> dict)
    {
        SaveEntry entry = NewEntry(tag);
        foreach (KeyValuePair<int, bool> pair in dict)
        {
            entry.keys.Add(pair.Key);
            entry.ints.Add(pair.Value ? 1 : 0);
        }
    }

    // Get*: the stored value, or defaultValue for a tag never stored.

    int GetInt(string tag, int defaultValue)
    {
        // Out variable for the lookup below.
        SaveEntry entry;
        // A missing tag or an empty ints list gives the default; otherwise only the first value
        // counts.
        return _entries.TryGetValue(tag, out entry) && entry.ints.Count > 0 ? entry.ints[0] : defaultValue;
    }

    bool GetBool(string tag, bool defaultValue)
    {
        // The default goes in as 0/1, and any nonzero stored value reads back as true.
        return GetInt(tag, defaultValue ? 1 : 0) != 0;
    }

    float GetFloat(string tag, float defaultValue)
    {
        SaveEntry entry;
        // Same rule as GetInt, applied to floats.
        return _entries.TryGetValue(tag, out entry) && entry.floats.Count > 0 ? entry.floats[0] : defaultValue;
    }

    string GetString(string tag, string defaultValue)
    {
        SaveEntry entry;
        // Same rule; a stored empty string is returned as is, not replaced by the default.
        return _entries.TryGetValue(tag, out entry) && entry.strings.Count > 0 ? entry.strings[0] : defaultValue;
    }

    List<int> GetIntList(string tag, List<int> defaultValue)
    {
        SaveEntry entry;
        // A copy, so callers cannot change the stored entry. An existing but empty entry gives an
        // empty list, not the default.
        return _entries.TryGetValue(tag, out entry) ? new List<int>(entry.ints) : defaultValue;
    }

    List<string> GetStringList(string tag, List<string> defaultValue)
    {
        SaveEntry entry;
        // Copied in the same way as GetIntList.
        return _entries.TryGetValue(tag, out entry) ? new List<string>(entry.strings) : defaultValue;
    }

    /// <summary>
    /// Stored entries replace or join the dictionary's defaults.
    /// </summary>
    void GetIntDict(string tag, Dictionary<int, int> dict)
    {
        SaveEntry entry;
        if (!_entries.TryGetValue(tag, out entry)) return;
        // Stops at the shorter of keys and ints, so a mismatched entry cannot index past either
        // list.
        for (int i = 0; i < entry.keys.Count && i < entry.ints.Count; i++)
        {
            // The indexer overwrites a default key or adds a new one.
            dict[entry.keys[i]] = entry.ints[i];
        }
    }

    void GetBoolDict(string tag, Dictionary<int, bool> dict)
    {
        SaveEntry entry;
        // A missing tag leaves the caller's dictionary untouched.
        if (!_entries.TryGetValue(tag, out entry)) return;
        for (int i = 0; i < entry.keys.Count && i < entry.ints.Count; i++)
        {
            // Any nonzero value reads back as true.
            dict[entry.keys[i]] = entry.ints[i] != 0;
        }
    }

    /// <summary>
    /// Fills the given dictionary, so the cloud load can parse into a separate one.
    /// </summary>
    void ReadEntries(string json, Dictionary<string, SaveEntry> entries)
    {
        // Parsing failures throw, and LoadAll and ConfirmLoadFromCloud catch them.
        SaveFile file = JsonUtility.FromJson<SaveFile>(json);
        foreach (SaveEntry entry in file.entries)
        {
            // A later entry with the same tag replaces an earlier one.
            entries[entry.tag] = entry;
        }
    }

    /// <summary>
    /// Each call rewrites the whole file from _entries, however few tags changed.
    /// </summary>
    void WriteSaveFile()
    {
        SaveFile file = new SaveFile();
        // Battle and progress tags are written together into the same file.
        file.entries = _entries.Values.ToList();
        // Does nothing when the folder already exists.
        Directory.CreateDirectory(Application.persistentDataPath);
        // Replaces the file in a single write, which also updates the write time GetDeviceMetaData
        // reports.
        File.WriteAllText(savePath, JsonUtility.ToJson(file));
    }

    #endregion Stored Values
}
