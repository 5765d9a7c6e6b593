using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A crate of mutation drops. The drops are rolled when the crate is made, so a queued or saved
/// crate always opens to the same contents. A crate that has not started unlocking keeps
/// DateTime.MaxValue as its start time.
/// </summary>
public class Crate {
    public enum Tier {
        None,
        Empty,
        Free,
        Iron,
        Steel,
        Reinforced,
        Elite,
        Nuclear,
        Quantum
    }

    public delegate void CrateEvent();
    public static CrateEvent onCrateStartUnlock;

    /// <summary>
    /// Warped crates follow a fixed cycle of this many drops; PlayerManager wraps crateDropIndex at
    /// the same length.
    /// </summary>
    public const int Drop_Cycle_Length = 240;
    private const int Quantum_Every_Drops = 240;
    private const int Nuclear_Every_Drops = 120;
    private const int Elite_Every_Drops = 40;
    private const int Reinforced_Every_Drops = 10;
    private const int Steel_Every_Drops = 3;

    /// <summary>
    /// Unlocking early costs this many BioBits per hour still left, rounded up.
    /// </summary>
    private const int BioBits_Per_Hour_To_Unlock = 120;

    /// <summary>
    /// Drops of one rarity are split into stacks of about this size, at most Max_Stacks_Per_Rarity
    /// different mutations.
    /// </summary>
    private const int Drops_Per_Stack = 5;
    private const int Max_Stacks_Per_Rarity = 4;

    public Tier tier;
    public List<Mutation> mutationDrops;
    public List<int> mutationDropCounts;
    public DateTime startUnlockTime;

    public Crate(Tier tier) : this(tier, new List<Mutation>(), new List<int>(), DateTime.MaxValue) {
        RollDrops();
    }

    public Crate(Tier tier, List<Mutation> mutationDrops, List<int> mutationDropCounts, DateTime startUnlockTime) {
        this.tier = tier;
        this.mutationDrops = mutationDrops;
        this.mutationDropCounts = mutationDropCounts;
        this.startUnlockTime = startUnlockTime;
    }

    /// <summary>
    /// A queued crate. The next crate takes its tier from the drop cycle and advances the player's
    /// crateDropIndex; a crate that only fills an empty queue slot takes the tier of a random
    /// place in the cycle and leaves the index alone.
    /// </summary>
    public Crate(bool isNextCrate) : this(GetQueuedTier(isNextCrate)) {
    }

    public bool hasStartedUnlock {
        get { return startUnlockTime != DateTime.MaxValue; }
    }

    /// <summary>
    /// Only one crate unlocks at a time.
    /// </summary>
    public bool canStartUnlock {
        get { return !hasStartedUnlock && !PlayerManager.instance.isAnyCrateUnlocking; }
    }

    public void StartUnlock(DateTime serverTime) {
        if (hasStartedUnlock) {
            return;
        }

        startUnlockTime = serverTime;
        NotificationManager.instance.ScheduleCrateReadyNotification(this, serverTime);

        if (onCrateStartUnlock != null) { onCrateStartUnlock(); }
    }

    /// <summary>
    /// Moves the start back by the whole unlock time, so the crate is ready at once.
    /// </summary>
    public void UnlockNow() {
        startUnlockTime = GameManager.instance.syncedUtcNow - GetUnlockDuration(tier);

        if (onCrateStartUnlock != null) { onCrateStartUnlock(); }
    }

    /// <summary>
    /// The whole unlock time until the unlock starts, then the time until it ends, never below zero.
    /// </summary>
    public TimeSpan GetTimeLeft(DateTime utcNow) {
        TimeSpan duration = GetUnlockDuration(tier);
        if (!hasStartedUnlock) {
            return duration;
        }

        TimeSpan timeLeft = startUnlockTime.Add(duration) - utcNow;
        return timeLeft > TimeSpan.Zero ? timeLeft : TimeSpan.Zero;
    }

    /// <summary>
    /// For example "5h 12m", "12m 30s" or "30s".
    /// </summary>
    public string GetTimeLeftString() {
        TimeSpan timeLeft = GetTimeLeft(GameManager.instance.syncedUtcNow);
        if (timeLeft.TotalHours >= 1) {
            return (int)timeLeft.TotalHours + "h " + timeLeft.Minutes + "m";
        }
        if (timeLeft.TotalMinutes >= 1) {
            return timeLeft.Minutes + "m " + timeLeft.Seconds + "s";
        }
        return timeLeft.Seconds + "s";
    }

    public int GetCostToUnlock(DateTime utcNow) {
        return Mathf.CeilToInt((float)GetTimeLeft(utcNow).TotalHours * BioBits_Per_Hour_To_Unlock);
    }

    /// <summary>
    /// Pays the cost left at serverTime, opens the crate and clears its slot.
    /// </summary>
    public void OpenForBiobits(DateTime serverTime, int slot) {
        int cost = GetCostToUnlock(serverTime);
        if (PlayerManager.instance.totalBioBits < cost) {
            ConfirmUIManager.instance.OpenConfirm_NotEnoughBioBits(cost);
            return;
        }

        PlayerManager.instance.totalBioBits -= cost;
        Open(true);
        PlayerManager.instance.RemoveCrate(slot);
        MutationsUIManager.instance.UpdateCrates();
    }

    /// <summary>
    /// Adds every drop to its mutation's count. Drops past a mutation's max do not raise the count
    /// and are paid out in BioBits instead, as OpenCrateUIManager shows them.
    /// </summary>
    public void Open(bool showAnimation) {
        int extraBioBits = 0;
        for (int i = 0; i < mutationDrops.Count; i++) {
            Mutation mutation = mutationDrops[i];
            int drops = mutationDropCounts[i];

            mutation.count += drops;
            int dropsCounted = mutation.count - mutation.previousCount;
            extraBioBits += Mathf.Max(0, drops - dropsCounted) * mutation.biobitsPerExtraMutation;
        }

        if (extraBioBits > 0) {
            PlayerManager.instance.totalBioBits += extraBioBits;
        }

        if (showAnimation) {
            OpenCrateUIManager.instance.Open(this);
            TutorialManager.instance.ShowCrateOpenTutorial();
        }
    }

    public static int GetTotalDrops(Tier tier) {
        return PickByTier(tier, 5, 10, 20, 40, 80, 160, 300);
    }

    /// <summary>
    /// Drops of this rarity the crate always holds; further drops roll their rarity.
    /// </summary>
    public static int GetGuaranteedRareDrops(Tier tier, Mutation.Rarity rarity) {
        switch (rarity) {
            case Mutation.Rarity.Rare:
                return PickByTier(tier, 0, 1, 2, 5, 10, 20, 40);
            case Mutation.Rarity.Ultra:
                return PickByTier(tier, 0, 0, 0, 1, 2, 5, 10);
            case Mutation.Rarity.Epic:
                return PickByTier(tier, 0, 0, 0, 0, 0, 1, 3);
            default:
                return 0;
        }
    }

    public static TimeSpan GetUnlockDuration(Tier tier) {
        return TimeSpan.FromHours(PickByTier(tier, 4, 3, 6, 8, 12, 24, 24));
    }

    static int PickByTier(Tier tier, int free, int iron, int steel, int reinforced, int elite, int nuclear, int quantum) {
        switch (tier) {
            case Tier.Free:
                return free;
            case Tier.Iron:
                return iron;
            case Tier.Steel:
                return steel;
            case Tier.Reinforced:
                return reinforced;
            case Tier.Elite:
                return elite;
            case Tier.Nuclear:
                return nuclear;
            case Tier.Quantum:
                return quantum;
            default:
                return 0;
        }
    }

    static Tier GetQueuedTier(bool isNextCrate) {
        int dropIndex;
        if (isNextCrate) {
            dropIndex = PlayerManager.instance.crateDropIndex;
            PlayerManager.instance.crateDropIndex++;
        } else {
            dropIndex = EpicRandom.Range(0, Drop_Cycle_Length - 1);
        }
        return GetCycleTier(dropIndex);
    }

    /// <summary>
    /// Drop number n (from 1) of the cycle: every 240th is Quantum, every 120th Nuclear, every 40th
    /// Elite, every 10th Reinforced, every 3rd Steel and the rest Iron.
    /// </summary>
    static Tier GetCycleTier(int dropIndex) {
        int dropNumber = (dropIndex % Drop_Cycle_Length) + 1;
        if (dropNumber % Quantum_Every_Drops == 0) return Tier.Quantum;
        if (dropNumber % Nuclear_Every_Drops == 0) return Tier.Nuclear;
        if (dropNumber % Elite_Every_Drops == 0) return Tier.Elite;
        if (dropNumber % Reinforced_Every_Drops == 0) return Tier.Reinforced;
        if (dropNumber % Steel_Every_Drops == 0) return Tier.Steel;
        return Tier.Iron;
    }

    /// <summary>
    /// Guaranteed drops first, then each remaining drop rolls its rarity by Mutation's drop rates.
    /// Drops are listed from Common to Epic, so the rarest are revealed last.
    /// </summary>
    void RollDrops() {
        Mutation.Rarity[] rarities = { Mutation.Rarity.Common, Mutation.Rarity.Rare, Mutation.Rarity.Ultra, Mutation.Rarity.Epic };
        Dictionary<Mutation.Rarity, int> dropsByRarity = new Dictionary<Mutation.Rarity, int>();
        int remainingDrops = GetTotalDrops(tier);
        foreach (Mutation.Rarity rarity in rarities) {
            dropsByRarity[rarity] = GetGuaranteedRareDrops(tier, rarity);
            remainingDrops -= dropsByRarity[rarity];
        }

        for (int i = 0; i < remainingDrops; i++) {
            dropsByRarity[RollRarity()]++;
        }

        foreach (Mutation.Rarity rarity in rarities) {
            AddDrops(rarity, dropsByRarity[rarity]);
        }
    }

    static Mutation.Rarity RollRarity() {
        float roll = EpicRandom.Range(0f, 1f);
        float epicChance = Mutation.GetDropRate(Mutation.Rarity.Epic);
        float ultraChance = epicChance + Mutation.GetDropRate(Mutation.Rarity.Ultra);
        float rareChance = ultraChance + Mutation.GetDropRate(Mutation.Rarity.Rare);

        if (roll < epicChance) return Mutation.Rarity.Epic;
        if (roll < ultraChance) return Mutation.Rarity.Ultra;
        if (roll < rareChance) return Mutation.Rarity.Rare;
        return Mutation.Rarity.Common;
    }

    /// <summary>
    /// Spreads the drops over a few different mutations of the rarity, one stack each. Shop-only
    /// mutations never come from crates.
    /// </summary>
    void AddDrops(Mutation.Rarity rarity, int dropCount) {
        List<Mutation> pool = MutationManager.instance.GetMutationsByRarity(rarity)
            .Where(mut => mut.promoStatus == Mutation.PromoStatus.None)
            .ToList();
        if (dropCount <= 0 || pool.Count == 0) {
            return;
        }

        int stackCount = Mathf.Min(Mathf.Clamp(Mathf.CeilToInt(dropCount / (float)Drops_Per_Stack), 1, Max_Stacks_Per_Rarity), pool.Count);
        int firstStack = mutationDrops.Count;
        for (int i = 0; i < stackCount; i++) {
            int pick = EpicRandom.Range(0, pool.Count - 1);
            mutationDrops.Add(pool[pick]);
            mutationDropCounts.Add(1);
            pool.RemoveAt(pick);
        }

        for (int i = stackCount; i < dropCount; i++) {
            mutationDropCounts[EpicRandom.Range(firstStack, mutationDrops.Count - 1)]++;
        }
    }
}
