/*
 * Holds the player's saved progress as a singleton: currency, the 2x multiplier flag, completed
 * runs, batteries, the crate drop index, owned crates, a queue of upcoming crates, bundle
 * purchases, the last ad-watch time and a prize code. Most setters clamp or wrap their value and
 * then raise a static event so listeners can refresh. Awake sets the instance, subscribes to save,
 * wave and crate events and creates the crate slots. When a save blob is prepared, its handler
 * pushes every stored value through these setters and rebuilds both crate lists from flat,
 * -1-terminated mutation arrays. Wave wins add batteries, and GetNextCrateDrop rotates the
 * upcoming-crate queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class PlayerManager : MonoBehaviour {
    /// <summary>
    /// Ceiling enforced by the batteries setter; canTeleportCrate needs 10 of these.
    /// </summary>
    public const int Max_Batteries = 20;
    /// <summary>
    /// Slots 0..2 are teleporter slots; _currentCrates keeps one more entry, index 3
    /// (Free_Crate_Slot), for the free crate.
    /// </summary>
    public const int Teleporter_Slots = 3;
    /// <summary>
    /// Length of the upcoming-crate queue; GetNextCrateDrop and the save loader index it 0..4.
    /// </summary>
    public const int Next_Crate_Slots = 5;
    public const int Free_Crate_Slot = 3;

    /// <summary>
    /// Set in Awake, so instance is null until this component has woken.
    /// </summary>
    static PlayerManager _instance;
    public static PlayerManager instance {
        get { return _instance; }
    }

    public delegate void CurrencyEvent(int newCurrency);
    
    public delegate void MultiplierEvent(bool hasMultiplier);

    public delegate void CompleteRunEvent(int completedRuns);

    public delegate void BatteryChangeEvent(int batteries);

    public delegate void CrateChangeEvent(List<Crate> crates);
    public delegate void CrateIndexEvent(int newIndex);

    public delegate void BundleEvent();

    public delegate void AdWatchTimeEvent();

    public delegate void FirstIronCrateEvent();

    public delegate void PromoCodeEvent();

    /// <summary>
    /// Each setter checks its event for null before raising it, so having no subscribers is
    /// allowed.
    /// </summary>
    public static CurrencyEvent onBioBitsUpdate;
    public static MultiplierEvent onBioBitsMultiplierUpdate;
    public static CompleteRunEvent onCompletedRun;
    public static BatteryChangeEvent onBatteryChange;
    public static CrateChangeEvent onCrateChange;
    public static CrateChangeEvent onNextCrateChange;
    public static CrateIndexEvent onCrateIndexChange;
    public static BundleEvent onBundlePurchased;
    public static AdWatchTimeEvent onAdWatchTimeChange;
    public static FirstIronCrateEvent onFirstIronCrate;
    public static PromoCodeEvent onNuclearCodeSet;

    int _totalBioBits = 0;

    public int totalBioBits {
        get { return _totalBioBits; }
        set {
            // Negative results are floored at 0, e.g. 5 minus 8 stores 0 and raises the event with
            // 0.
            _totalBioBits = Mathf.Max(0, value);
            if (onBioBitsUpdate != null) { onBioBitsUpdate(_totalBioBits); }
        }
    }

    bool _has2xBioBitsMultiplier = false; 

    public bool has2xBioBitsMultiplier
    {
        get { return _has2xBioBitsMultiplier; }
        set {
            // Unlike the other setters, assigning the current value raises no event.
            if (value == _has2xBioBitsMultiplier) return;
            _has2xBioBitsMultiplier = value;
            if (onBioBitsMultiplierUpdate != null) { onBioBitsMultiplierUpdate(value); }
        }
    }

    int _completedRuns = 0;

    public int completedRuns {
        get { return _completedRuns; }
        set {
            // No clamp here; every assignment raises onCompletedRun, even with an unchanged value.
            _completedRuns = value;
            if (onCompletedRun != null) { onCompletedRun(_completedRuns); }
        }
    }

    int _batteries = 0;

    public int batteries {
        get { return _batteries; }
        set {
            // Clamped to 0..20, e.g. 19 plus 2 stores 20.
            _batteries = Mathf.Clamp(value, 0, Max_Batteries);
            if (onBatteryChange != null) { onBatteryChange(_batteries); }
        }
    }

    int _crateDropIndex = 0;

    public int crateDropIndex {
        get { return _crateDropIndex; }
        set {
            // Wraps into the drop cycle, so assigning exactly Crate.Drop_Cycle_Length stores 0.
            _crateDropIndex = value % Crate.Drop_Cycle_Length;
            if (onCrateIndexChange != null) { onCrateIndexChange(_crateDropIndex); }
        }
    }

    /// <summary>
    /// Fixed at Teleporter_Slots + 1 entries with null marking an empty slot; AddCrate and
    /// RemoveCrate replace entries but never change the count.
    /// </summary>
    List<Crate> _currentCrates = new List<Crate>();
    /// <summary>
    /// Holds Next_Crate_Slots entries once ClearNextCrates or the save loader has run.
    /// </summary>
    List<Crate> _nextCrates = new List<Crate>();

    public Crate GetCrateInSlot(int slot) {
        // Accepts 0..3, the three teleporter slots plus the free slot, and returns null outside
        // that instead of throwing.
        if (slot < 0 || slot > Teleporter_Slots) {
            return null;
        }

        return _currentCrates[slot];
    }

    public Crate GetNextCrateDrop() {
        // The very first drop is always an Iron crate and leaves the queue untouched; setting the
        // flag also raises onFirstIronCrate.
        if (!hasWarpedFirstIronCrate) {
            hasWarpedFirstIronCrate = true;
            return new Crate(Crate.Tier.Iron);
        }
        // Indexes the queue directly, so it must already hold five entries; null entries get a new
        // Crate(false) so the head is never null.
        for (int i = 0; i < Next_Crate_Slots; i++) {
            if (_nextCrates[i] == null) {
                _nextCrates[i] = new Crate(false);
            }
        }
        Crate firstCrate = _nextCrates[0];
        // The returned crate is built from the head's tier, mutations, counts and start time; the
        // head is then dropped and a new Crate(true) appended, keeping the queue at five.
        Crate newCrateQueued = new Crate(firstCrate.tier, firstCrate.mutationDrops, firstCrate.mutationDropCounts, firstCrate.startUnlockTime);
        _nextCrates.RemoveAt(0);
        _nextCrates.Add(new Crate(true));
        if (onNextCrateChange != null) { onNextCrateChange(_nextCrates); }
        return newCrateQueued;
    }

    /// <summary>
    /// If any crate is unlocking, then return true.
    /// </summary>
    public bool isAnyCrateUnlocking {
        get {
            // Free-tier crates are ignored, so a running free crate does not block another unlock.
            return _currentCrates.Any(crate => crate != null && crate.tier != Crate.Tier.Free && crate.hasStartedUnlock);
        }
    }

    /// <summary>
    /// If no crate is unlocking and any crate has not started unlocking, then return true. 
    /// </summary>
    public bool canStartUnlockingAnyCrate {
        get {
            // Allows one non-free unlock at a time: true only when none is unlocking and at least
            // one non-free crate has not started.
            return !isAnyCrateUnlocking && _currentCrates.Any(crate => crate != null && crate.tier != Crate.Tier.Free && !crate.hasStartedUnlock);
        }
    }

    /// <summary>
    /// True if the player has enough batteries and a teleporter slot is open.
    /// </summary>
    public bool canTeleportCrate {
        get {
            // Only checks the cost; no batteries are spent here.
            return batteries >= 10 && isTeleporterSlotOpen;
        }
    }

    public bool isTeleporterSlotOpen {
        get {
            // Only the first three slots count, so an empty free slot at index 3 never opens the
            // teleporter.
            return _currentCrates.Take(Teleporter_Slots).Any(crate => crate == null);
        }
    }

    public bool isAnyCrateUnlocked {
        get {
            // Unlike the unlocking checks, free crates count here; a crate is unlocked once its
            // time left against the synced server time is zero or negative.
            return _currentCrates.Any(crate => crate != null && crate.GetTimeLeft(GameManager.instance.syncedUtcNow).TotalMinutes <= 0);
        }
    }

    Dictionary<PurchaseManager.Bundle, bool> _isBundlePurchased;

    public bool HasBundle(PurchaseManager.Bundle bundle) {
        bool purchased;
        // A bundle with no entry counts as not purchased.
        if (_isBundlePurchased.TryGetValue(bundle, out purchased)) {
            return purchased;
        }
        return false;
    }

    public bool HasAnyBundle() {
        // Checks every value of the Bundle enum and stops at the first purchased one.
        foreach (PurchaseManager.Bundle bundle in EpicUtils.GetEnumValues<PurchaseManager.Bundle>()) {
            if (HasBundle(bundle)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Stays at DateTime.MinValue until a save is loaded or an ad time is set.
    /// </summary>
    DateTime _lastAdWatchTime = new DateTime();

    public DateTime lastAdWatchTime {
        get { return _lastAdWatchTime; }
        set {
            _lastAdWatchTime = value;
            if (onAdWatchTimeChange != null) { onAdWatchTimeChange(); }
        }
    }

    bool _hasWarpedFirstIronCrate = false;

    public bool hasWarpedFirstIronCrate {
        get { return _hasWarpedFirstIronCrate; }
        set {
            _hasWarpedFirstIronCrate = value;
            if (onFirstIronCrate != null) { onFirstIronCrate(); }
        }
    }

    string _nuclearBundlePrizeCode = null;

    public string nuclearBundlePrizeCode {
        get { return _nuclearBundlePrizeCode; }
        set {
            _nuclearBundlePrizeCode = value;
            if (onNuclearCodeSet != null) { onNuclearCodeSet(); }
        }
    }

    public void SetBundleAsPurchased(PurchaseManager.Bundle bundle) {
        // Indexer assignment, so marking the same bundle twice just stores true again and still
        // raises the event.
        _isBundlePurchased[bundle] = true;
        if (onBundlePurchased != null) { onBundlePurchased(); }
    }

    public Dictionary<int, bool> GetSavablePurchasedBundles() {
        Dictionary<int, bool> bundles = new Dictionary<int, bool>();
        foreach (var bundle in _isBundlePurchased) {
            // Enum keys are stored as ints for the save; the loader casts them back.
            bundles.Add((int)bundle.Key, bundle.Value);
        }
        return bundles;
    }

    void Awake() {
        _instance = this;
        SaveManager.onSaveBlobPrepared += HandleEvent_SaveManager_SaveBlobPrepared;
        WaveManager.onLastEnemyKilled += HandleEvent_Wave_LastEnemyKilled;
        Crate.onCrateStartUnlock += HandleEvent_Crate_StartUnlock;

        // Creates the four null slots before any AddCrate or GetCrateInSlot call indexes the list.
        ClearCurrentCrates();
        _isBundlePurchased = new Dictionary<PurchaseManager.Bundle, bool>();
    }

    /// <summary>
    /// Puts the crate into the given slot. Logs an error if the slot is invalid.
    /// </summary>
    /// <param name="newCrate"></param>
    /// <param name="slot"></param>
    public void AddCrate(Crate newCrate, int slot) {
        // Same valid range as GetCrateInSlot: 0..3.
        if (slot < 0 || slot >= Teleporter_Slots + 1) {
            Debug.LogError("Invalid crate slot: " + slot);
            return;
        }
        _currentCrates[slot] = newCrate;
        if (onCrateChange != null) { onCrateChange(_currentCrates); }
    }

    public IEnumerator AddFreeCrate() {
        // The crate occupies slot 3 at once, but its unlock only starts when the server time
        // callback fires; this must run through StartCoroutine.
        Crate newCrate = new Crate(Crate.Tier.Free);
        AddCrate(newCrate, Free_Crate_Slot);
        yield return StartCoroutine(GameManager.instance.GetServerTimeRoutine((time) => {
            newCrate.StartUnlock(time);
        }));
    }

    public void RemoveCrate(int slot) {
        // No range check; an index outside 0..3 throws from the list indexer.
        _currentCrates[slot] = null;
        if (onCrateChange != null) { onCrateChange(_currentCrates); }
    }

    void ClearCurrentCrates() {
        _currentCrates.Clear();
        for (int i = 0; i < Teleporter_Slots + 1; i++) {
            _currentCrates.Add(null);
        }
    }

    void ClearNextCrates() {
        _nextCrates.Clear();
        for (int i = 0; i < Next_Crate_Slots; i++) {
            _nextCrates.Add(null);
        }
    }

    void HandleEvent_Wave_LastEnemyKilled(bool forcedWaveOver) {
        // A forced end of wave awards nothing; the final wave awards 2 batteries and other waves
        // 1, capped by the setter at 20.
        if (!forcedWaveOver) {
            var batteriesToAdd = WaveManager.instance.isFinalWave ? 2 : 1;
            batteries += batteriesToAdd;
            PopupUIManager.instance.CreateBatteryPopup(batteriesToAdd);
            
        }
    }

    void HandleEvent_Crate_StartUnlock() {
        // Rebroadcasts the same list so listeners redraw after a crate begins unlocking.
        if (onCrateChange != null) {
            onCrateChange(_currentCrates);
        }
    }

    void HandleEvent_SaveManager_SaveBlobPrepared(SaveBlob saveBlob) {
        // Every value goes through its setter, so clamping applies and each change event fires
        // during loading.
        totalBioBits = saveBlob.totalBioBits;
        has2xBioBitsMultiplier = saveBlob.biobitsMultiplier;
        completedRuns = saveBlob.completedRuns;
        batteries = saveBlob.batteries;
        crateDropIndex = saveBlob.crateDropIndex;
        // Throws if the stored time is not in round-trip "O" format.
        // RoundtripKind reads a UTC time ("Z") back as UTC, not as the device's local time.
        lastAdWatchTime = DateTime.ParseExact(saveBlob.lastAdWatchTime, "O", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        hasWarpedFirstIronCrate = saveBlob.hasWarpedFirstIronCrate;
        nuclearBundlePrizeCode = saveBlob.nuclearCode;

        // Cleared first so bundles absent from the save read as not purchased.
        _isBundlePurchased.Clear();
        foreach(var bundle in saveBlob.bundlesPurchased) {
            _isBundlePurchased.Add((PurchaseManager.Bundle)bundle.Key, bundle.Value);
        }

        // Resets to four null slots; any slot not rebuilt below stays empty.
        ClearCurrentCrates();

        // crateMutations is one flat list: each non-empty slot's mutation ids followed by -1, plus
        // one entry per empty slot, with crateMutationCounts running in parallel. E.g. tiers
        // [Iron, Empty, Iron] with mutations [a, b, -1, -1, c, -1]: slot 0 reads a and b and ends
        // at index 2, slot 1 skips index 3, slot 2 reads c and ends at index 5.
        var savedMutations = new List<List<Mutation>>();
        var savedMutationCounts = new List<List<int>>();
        int mutationIndex = 0;
        for (int i = 0; i < saveBlob.crateTiers.Count; i++) {
            savedMutations.Add(new List<Mutation>());
            savedMutationCounts.Add(new List<int>());
            // An empty slot skips one entry and leaves its slot null.
            if (saveBlob.crateTiers[i] == (int)Crate.Tier.Empty) {
                mutationIndex++;
                continue;
            }
            for (; mutationIndex < saveBlob.crateMutations.Count; mutationIndex++) {
                //If the save slot we are looking at is -1 then that means we have reached the end of our mutations
                if (saveBlob.crateMutations[mutationIndex] != -1) {
                    Mutation mut = MutationManager.instance.GetMutationById((Mutation.MutId)saveBlob.crateMutations[mutationIndex]);
                    int count = saveBlob.crateMutationCounts[mutationIndex];

                    savedMutations[i].Add(mut);
                    savedMutationCounts[i].Add(count);
                }
                else {
                    // A crate is built only on reaching its -1 terminator; if the list ends first,
                    // the slot stays null. The start time is read by slot index, not mutation
                    // index.
                    DateTime startUnlockTime = DateTime.ParseExact(saveBlob.crateStartUnlockTimes[i], "O", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                    Crate newCrate = new Crate((Crate.Tier)saveBlob.crateTiers[i], savedMutations[i], savedMutationCounts[i], startUnlockTime);
                    // AddCrate raises onCrateChange once per restored crate and logs an error for
                    // a slot above 3.
                    AddCrate(newCrate, i);
                    mutationIndex++;
                    break;
                }
            }    
        }

        // Runs once the current crates are rebuilt, before the upcoming queue is.
        MutationsUIManager.instance.UpdateCrates();
        MutationsUIManager.instance.DrawMutations();

        ClearNextCrates();

        var savedNextMutations = new List<List<Mutation>>();
        var savedNextMutationCounts = new List<List<int>>();
        int nextMutationIndex = 0;
        // Always reads five tiers, so nextCrateTiers needs at least Next_Crate_Slots entries.
        for (int i = 0; i < Next_Crate_Slots; i++) {
            Crate.Tier newTier = (Crate.Tier)saveBlob.nextCrateTiers[i];
            savedNextMutations.Add(new List<Mutation>());
            savedNextMutationCounts.Add(new List<int>());
            if (newTier == Crate.Tier.Empty) {
                // An empty entry becomes a new Crate(false) and still consumes one mutation entry.
                _nextCrates[i] = new Crate(false);
                nextMutationIndex++;
                continue;
            }
            for (; nextMutationIndex < saveBlob.nextCrateMutations.Count; nextMutationIndex++) {
                if (saveBlob.nextCrateMutations[nextMutationIndex] != -1) {
                    Mutation mut = MutationManager.instance.GetMutationById((Mutation.MutId)saveBlob.nextCrateMutations[nextMutationIndex]);
                    int count = saveBlob.nextCrateMutationCounts[nextMutationIndex];

                    savedNextMutations[i].Add(mut);
                    savedNextMutationCounts[i].Add(count);
                } 
                else {
                    // Queued crates get DateTime.MaxValue as start time; a slot whose terminator
                    // is never reached stays null until GetNextCrateDrop fills it.
                    Crate newCrate = new Crate(newTier, savedNextMutations[i], savedNextMutationCounts[i], DateTime.MaxValue);
                    _nextCrates[i] = newCrate;
                    nextMutationIndex++;
                    break;
                }
            } 
        }
    }
}
