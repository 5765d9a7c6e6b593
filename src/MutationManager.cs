/*
 * Keeps one registry of every mutation, keyed by the integer value of its id.
 * InitializeAllMutations builds the registry, and the query, statistics and icon methods then read
 * it. When save data is prepared, the handler copies saved levels, counts and seen flags into
 * those registered objects, redraws the mutation UI and raises onMutationLoadComplete.
 * InitializeAllMutations must therefore run before that save event, or the lookup is still empty
 * and every saved id is logged as unknown. GetMutationChoices draws up to three random level-up
 * offers, putting any debug-forced mutation first, and icon prefabs are loaded from Resources on
 * first request and cached per id.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class MutationManager : MonoBehaviour {
    public delegate void LoadEvent(); 

    /// <summary>
    /// Raised at the very end of the save-load handler, after the saved state is applied and the UI
    /// redrawn; the handler skips it when nothing is subscribed.
    /// </summary>
    public static LoadEvent onMutationLoadComplete;

    /// <summary>
    /// Picks which sprite of an icon prefab's _MutationIcon component GetIconById returns.
    /// </summary>
    public enum IconStyle {
        Unlocked, Locked
    }

    /// <summary>
    /// Keyed by (int)mutId and replaced as a whole by InitializeAllMutations, so a dictionary
    /// obtained earlier through GetAllMutations stays the old one.
    /// </summary>
    private Dictionary<int, Mutation> _mutationLookup = new Dictionary<int, Mutation>();
    /// <summary>
    /// Cache of loaded icon prefabs; a failed load is stored as null, so Resources.Load is not
    /// retried for that id.
    /// </summary>
    private Dictionary<Mutation.MutId, GameObject> _iconLookup = new Dictionary<Mutation.MutId, GameObject>();

    private static MutationManager _instance;

    /// <summary>
    /// Set in Awake; null until some MutationManager has woken.
    /// </summary>
    public static MutationManager instance {
        get { return _instance; }
    }


    public int totalMutationLevels {
        get {
            // Sum of currentLevel over the registered mutations, e.g. levels 1, 0 and 3 give 4; 0
            // while the registry is empty.
            return _mutationLookup.Values.Sum(mut => mut.currentLevel);
        }
    }


    #region System Methods

    /// <summary>
    /// Subscribing here means saves and end-of-game cleanup reach the registry without being called
    /// directly.
    /// </summary>
    void Awake() {
        _instance = this;

        SaveManager.onSaveBlobPrepared += HandleEvent_SaveManager_SaveBlobPrepared;
        GameManager.onEndGameCleanup += HandleEvent_GameManager_EndGameCleanup;
    }


    #endregion System Methods


    #region Factory Methods 

    // Call this first when initializing the game
    public void InitializeAllMutations() {
        // Order here does not matter because CreateMutationLookup keys each instance by its own
        // mutId, and a later instance with the same id replaces an earlier one.
        List<Mutation> unsortedMutations = new List<Mutation>{
            new MutationDamage(),
            new MutationCooldown(),
            new MutationOrbiter(),
            new MutationOrbiterSlow(),
            new MutationMaxHealthDamage(),
            new MutationMaxHealthCooldown(),
            new MutationCurrentHealth(),
            new MutationKnockback(),
            new MutationSpecialMine(),
            new MutationTimedLightning(),
            new MutationThornSkin(),
            new MutationSpecialScuttlebug(),
            new MutationHitStun(),
            new MutationMaxHealthCrit(),
            new MutationSpecialLightning(),
            new MutationOrbiterPoison(),
            new MutationOrbiterBomb(),
            new MutationTimedWeaknessPool(),
            new MutationComboCrit(),
            new MutationLowHpDamage(),
            new MutationCritMaster(),
            new MutationKillCooldown(),
            new MutationOrbiterSpeed(),
            new MutationOrbiterBouncer(),
            new MutationWormhole(),
            new MutationLowHpShield(),
            new MutationNoComboBreak(),
            new MutationMoreHealthBots(),
            new MutationDamageFromDamage(),
            new MutationSkipWave(),
            new MutationBillOfHealth(),
            new MutationOrbiterMaster(),
            new MutationRampageMaster(),
            new MutationWaveStartShield(),
            new MutationRepeatWave(),
            new MutationCooldownFromDamage(),
            new MutationHitInvincibility(),
            new MutationMaxHpBlast(),
            new MutationNovaBomb(),
            new MutationTwoMaxHealth(),
            new MutationMantisLessCombo(),
            new MutationYetiFreezeFromDamage(),
            new MutationMantisBugMaster(),
            new MutationCarnaxExtraBeam(),
            new MutationBunnyPowerDuration(),
            new MutationSalamancerExplodeFromDamage(),
            new MutationSalamancerPowerExplode(),
            new MutationSkinBabyYeti_Downton(),
            new MutationHazardLargeShockwave(),
            new MutationYetiIcicles(),
            new MutationSkinBioHazard_HauntedHazard(),
            new MutationHazardStunwave(),
            new MutationCarnaxPowerDuration(),
            new MutationKartheraxSquidlings(),
            new MutationSkinBabyYeti_DarkYeti(),
            new MutationSkinCarnaxJr_ShadowCarnax(),
            new MutationSkinBabyYeti_BotanicalYeti(),
            new MutationSkinToxicMantis_MagmaMantis(),
            new MutationFrogzardCritQuake(),
            new MutationSkinSalamancer_ShadowSalamancer(),
            new MutationSkinSalamancer_VenomousSalamancer(),
            new MutationSkinKartherax_ShadowKartherax(),
            new MutationSkinToxicMantis_VenomousMantis(),
            new MutationSkinBioHazard_RadioactiveHazard(),
            new MutationSkinBioHazard_GoldHazard(),
            new MutationSkinKartherax_CursedKartherax(),
            new MutationSkinBionicBunny_SpeedFiend(),
            new MutationSkinSalamancer_UndeadSalamancer(),
            new MutationSkinFrogzard_Magmazard(),
            new MutationSkinBioHazard_FrostKing()
        };             

        _mutationLookup = CreateMutationLookup(unsortedMutations);
    }

    /// <summary>
    /// Returns the live registry rather than a copy, so a caller that edits it changes what every
    /// other method sees.
    /// </summary>
    public Dictionary<int, Mutation> GetAllMutations() {
        return _mutationLookup;
    }

    public Mutation GetMutationById(Mutation.MutId mutationId) {
        // Default counts as no mutation. Ids with no registered instance also yield null, because
        // TryGetValue leaves mut at null.
        if (mutationId == Mutation.MutId.Default) return null;

        Mutation mut;
        _mutationLookup.TryGetValue((int)mutationId, out mut);
        return mut;
    }
            
            
    #endregion Factory Methods


    #region Query Methods

    private Dictionary<int, Mutation> CreateMutationLookup(List<Mutation> unsortedMutations) {
        Dictionary<int, Mutation> mutationDict = new Dictionary<int, Mutation>();

        for (int i = 0; i < unsortedMutations.Count; i++) {
            Mutation mut = unsortedMutations[i];
            mutationDict[(int)mut.mutId] = mut;
        }

        // The check only logs warnings; the dictionary is returned unchanged either way.
        PrintMissingMutations(mutationDict); // warning message
        return mutationDict;
    }

    private void PrintMissingMutations(Dictionary<int, Mutation> mutations) {
        // Enum.GetValues yields every declared MutId value, so each one is checked against the
        // dictionary.
        Array allMutationTypes = Enum.GetValues(typeof(Mutation.MutId));

        for (int i = 0; i < allMutationTypes.Length; i++) {
            object mutationTypeObject = allMutationTypes.GetValue(i);

            // ignore default cast
            if ((int)mutationTypeObject == (int)Mutation.MutId.Default) continue;

            // The indexer throws KeyNotFoundException for an id that is not in the dictionary, and
            // the catch turns that into one warning per id that lacks a registered instance.
            try {
                Mutation mut = mutations[(int)mutationTypeObject];
            } catch (KeyNotFoundException) {
                // Casting back to MutId makes the warning print the enum name rather than the
                // number.
                Debug.LogWarning("WARNING: Possible missing Mutation definition for '" + (Mutation.MutId)(int)mutationTypeObject + "'");
            }
        }
    }


    public List<Mutation> GetMutationsByRarity(Mutation.Rarity rarity) {
        // Builds a new list on each call; it is empty when nothing has that rarity.
        return _mutationLookup.Values.Where(mut => mut.rarity == rarity).ToList();
    }

    public List<Mutation> GetMutationsByType(Mutation.Type type) {
        return _mutationLookup.Values.Where(mut => mut.type == type).ToList();
    }

    public List<Mutation> GetMutationChoices() {
        return GetMutationChoices(new List<Mutation>());
    }

    /// <summary>
    /// Empty once WaveManager reports the choice phase is over. On the final wave, SkipWave and
    /// RepeatWave are appended to the caller's own exclusion list, so that list is changed by the
    /// call.
    /// </summary>
    public List<Mutation> GetMutationChoices(List<Mutation> exclusionList) {
        if (WaveManager.instance.isPastMutationChoices) {
            return new List<Mutation>();
        }

        // The number of offers drawn; each draw takes either a forced mutation or a random one.
        int iterations = 3;
        List<Mutation> mutOptions = new List<Mutation>();
        List<Mutation> preSortedMuts = new List<Mutation>();
        List<Mutation> mutsToReturn = new List<Mutation>();

        // Dont let player level up SkipWave or RepeatWave
        if (WaveManager.instance.isFinalWave) {
            exclusionList.Add(GetMutationById(Mutation.MutId.SkipWave));
            exclusionList.Add(GetMutationById(Mutation.MutId.RepeatWave));
        }

        foreach (Mutation mut in _mutationLookup.Values) {
            // Override with forced mutation from debug tools
            if ((EpicDebug.Force_Mutation != null)
                && (mut.mutId == EpicDebug.Force_Mutation)
                && !mut.isActive) {
                // A forced, inactive mutation skips the regular filters, and the continue keeps it
                // out of mutOptions so it cannot be drawn twice.
                preSortedMuts.Add(mut);
                continue;
            }

            // Any other filters we think are necessary before generating mut options
            if (mut.IsValidForBeast()
                && !exclusionList.Contains(mut)
                && (mut.beastRequired == BeastManager.BeastType.None)) {
                // The random pool holds only mutations that are valid for the beast, not excluded
                // and not tied to a specific beast.
                mutOptions.Add(mut);
            }
        }

        // create list of choices
        for (int i = 1; i <= iterations; i++) {
            if (preSortedMuts.Count > 0) {
                // When the mutation debug is enabled, we want to be able to see that mutation in game
                mutsToReturn.Add(preSortedMuts[0]);
                // Forced mutations fill the first slots in order, e.g. one forced mutation takes
                // slot one and slots two and three are random.
                preSortedMuts.RemoveAt(0);
                continue;
            }

            int pickIndex = EpicRandom.Range(0, mutOptions.Count - 1);

            mutsToReturn.Add(mutOptions[pickIndex]);
            // Removing each pick keeps one call from offering the same mutation twice.
            mutOptions.RemoveAt(pickIndex);
        }

        // Pool the assets in all the chosen mutations
        for (int i = 0; i < mutsToReturn.Count; i++) {
            // Choosing also pools each offered mutation's assets, so this method has effects
            // beyond returning a list.
            mutsToReturn[i].PoolMutationAssets();
        }

        return mutsToReturn;
    }

    public List<Mutation> GetEquippableMutations(BeastManager.BeastType beastType, Mutation.Type mutationType) {
        List<Mutation> allMuts = GetAllMutations().Values.ToList();
        // Only owned mutations (level above 0) of the asked type that can be equipped and are
        // beast-neutral or made for this beast. Unlike the random offers, beast-specific mutations
        // are kept here.
        return allMuts.Where(mut => mut.currentLevel > 0
                                    && mut.type == mutationType
                                    && mut.canBeEquipped
                                    && (mut.beastRequired == BeastManager.BeastType.None || mut.beastRequired == beastType))
                            .ToList();
    }

    public int GetMutationChoicePoolCount() {
        // Counts only IsValidForBeast, without the exclusion and beast-requirement filters that
        // GetMutationChoices applies, so it can be larger than that method's pool.
        return _mutationLookup.Values.Where(x => x.IsValidForBeast()).ToList().Count;
    }

    #endregion Query Methods


    #region Statistics Methods 

    /// <summary>
    /// One entry per registered mutation, keyed by integer id like the save blob's dictionaries.
    /// Add cannot collide because the registry has one entry per id.
    /// </summary>
    public Dictionary<int, int> GetMutationLevelDict() {
        Dictionary<int, int> mutationLevels = new Dictionary<int, int>();

        foreach (Mutation mut in GetAllMutations().Values) {
            mutationLevels.Add((int)mut.mutId, mut.currentLevel);
        }

        return mutationLevels;
    }

    /// <summary>
    /// Same shape as the level dictionary, holding each mutation's count.
    /// </summary>
    public Dictionary<int, int> GetMutationCountDict() {
        Dictionary<int, int> mutationCounts = new Dictionary<int, int>();

        foreach (Mutation mut in GetAllMutations().Values) {
            mutationCounts.Add((int)mut.mutId, mut.count);
        }

        return mutationCounts;
    }

    /// <summary>
    /// Same shape again, holding each mutation's seen flag.
    /// </summary>
    public Dictionary<int, bool> GetMutationsSeenDict() {
        Dictionary<int, bool> mutationsSeen = new Dictionary<int, bool>();

        foreach (Mutation mut in GetAllMutations().Values) {
            mutationsSeen.Add((int)mut.mutId, mut.hasSeen);
        }

        return mutationsSeen;
    }

    public bool AreAnyMutationsUnseen() {
        // True as soon as one mutation wants the unseen mark in its list.
        return GetAllMutations().Values.Any(mut => mut.shouldShowUnseenMarkInList);
    }


    #endregion Statistics Methods 

    #region Mutation State Methods

    /// <summary>
    /// GetMutationChoices reads isActive when deciding whether a debug-forced mutation may be
    /// offered.
    /// </summary>
    private void MarkAllMutationsAsInactive() {
        foreach (Mutation mutation in _mutationLookup.Values) {
            mutation.isActive = false;
        }
    }


    #endregion Mutation State Methods


    #region Event Handlers 

    /// <summary>
    /// Ending a game clears every mutation's active flag.
    /// </summary>
    private void HandleEvent_GameManager_EndGameCleanup() {
        MarkAllMutationsAsInactive();
    }

    /// <summary>
    /// Walks only the ids in the saved level dictionary; registered mutations missing from it keep
    /// their current values. Saved ids with no registered mutation are skipped with a warning.
    /// Counts fall back to 0 and seen flags to false when the save lacks them.
    /// </summary>
    private void HandleEvent_SaveManager_SaveBlobPrepared(SaveBlob saveBlob) {        
        foreach (int mutIdKey in saveBlob.mutationLevels.Keys) {
            Mutation mut = GetMutationById((Mutation.MutId)mutIdKey);
            if (mut == null) {
                Debug.LogWarning("Unknown Mutation ID found in save file: " + mutIdKey + ". Possibly deleted mutation.");
                continue;
            }

            int playerMutationLevel;
            if (saveBlob.mutationLevels.TryGetValue(mutIdKey, out playerMutationLevel)) {
                mut.currentLevel = playerMutationLevel;
            } else {
                mut.currentLevel = (mut.isStartingMutation ? 1 : 0);
            }

            int count;
            if (saveBlob.mutationCounts.TryGetValue(mutIdKey, out count)) {
                mut.count = count;
            } else {
                mut.count = 0;
            }

            bool hasSeen;
            if (saveBlob.mutationSeen.TryGetValue(mutIdKey, out hasSeen)) {
                mut.hasSeen = hasSeen;
            } else {
                mut.hasSeen = false;
            }
        }

        // The UI is redrawn before listeners hear that loading finished, so they can rely on both
        // the loaded state and the redrawn list.
        MutationsUIManager.instance.DrawMutations();

        if (onMutationLoadComplete != null) {
            onMutationLoadComplete();
        }
    }
            

    #endregion Event Handlers 


    #region Icon Methods 

    /// <summary>
    /// The prefab path is the enum name appended to the folder prefix, e.g. MutId.SkipWave loads
    /// "MutationIcons/MutationIconSkipWave". The first lookup of an id caches the result.
    /// </summary>
    public Sprite GetIconById(Mutation.MutId mutationId, IconStyle style) {
        GameObject templateObject;
        if (!_iconLookup.TryGetValue(mutationId, out templateObject)) {            
            templateObject = Resources.Load<GameObject>("MutationIcons/MutationIcon" + mutationId);
            _iconLookup[mutationId] = templateObject;
        }

        // Because a missing prefab is cached as null, this error is logged on every later request
        // for that id.
        if (templateObject == null) {
            Debug.LogError("Mutation icon missing: " + mutationId);
            return null;
        }

        _MutationIcon mutationIcon = templateObject.GetComponent<_MutationIcon>();

        // An IconStyle outside the two cases gives null.
        switch (style) {
            case IconStyle.Unlocked:
                return mutationIcon.icon;
            case IconStyle.Locked:
                return mutationIcon.iconLocked;
            default:
                return null;
        }
    }
                   

    #endregion Icon Methods 
}
