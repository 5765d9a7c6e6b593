/*
 * Crate timing and slot rules, checked against a fixed UTC start so no result depends on the
 * clock. A Steel crate's time left and unlock cost are read before and during its unlock. The slot
 * tests empty the slots first and then fill them through PlayerManager.
 */
using System;
using System.Linq;
using Xunit;

[Collection(World.Collection)]
public class CrateTests
{
    static readonly DateTime Start = new DateTime(2030, 1, 1, 12, 0, 0, DateTimeKind.Utc);

    public CrateTests() { World.Start(); }

    static void EmptySlots()
    {
        // Clears indices 0 through Teleporter_Slots inclusive, one more than the teleporter loop
        // below fills.
        for (int slot = 0; slot <= PlayerManager.Teleporter_Slots; slot++) PlayerManager.instance.RemoveCrate(slot);
    }

    [Fact]
    public void TimeLeftAndUnlockCostFallAsTheUnlockRuns()
    {
        var crate = new Crate(Crate.Tier.Steel);

        // Before StartUnlock the time asked about is ignored: the result is the full six hours and
        // the full 720 cost.
        Assert.Equal(TimeSpan.FromHours(6), crate.GetTimeLeft(Start.AddDays(1)));
        Assert.Equal(720, crate.GetCostToUnlock(Start.AddDays(1)));

        crate.StartUnlock(Start);
        Assert.Equal(TimeSpan.FromHours(5), crate.GetTimeLeft(Start.AddHours(1)));
        // Cost follows the time left: 720 × 5/6 = 600 after one hour, and ten seconds before the
        // end a fraction of a unit still costs 1.
        Assert.Equal(600, crate.GetCostToUnlock(Start.AddHours(1)));
        Assert.Equal(1, crate.GetCostToUnlock(Start.AddHours(6).AddSeconds(-10)));
        Assert.Equal(TimeSpan.Zero, crate.GetTimeLeft(Start.AddHours(6)));
        Assert.Equal(0, crate.GetCostToUnlock(Start.AddHours(7)));
    }

    [Fact]
    public void OnlyOneCrateBesidesTheFreeOneUnlocksAtATime()
    {
        EmptySlots();
        var free = new Crate(Crate.Tier.Free);
        var iron = new Crate(Crate.Tier.Iron);
        var steel = new Crate(Crate.Tier.Steel);
        PlayerManager.instance.AddCrate(free, PlayerManager.Free_Crate_Slot);
        PlayerManager.instance.AddCrate(iron, 0);
        PlayerManager.instance.AddCrate(steel, 1);
        // The free crate's unlock must not block the others, so iron can still start.
        free.StartUnlock(Start);

        Assert.True(iron.canStartUnlock);
        iron.StartUnlock(Start);
        Assert.False(steel.canStartUnlock);
        Assert.False(iron.canStartUnlock);

        // A second StartUnlock on a crate that is already unlocking leaves its start time as it
        // was.
        iron.StartUnlock(Start.AddHours(1));
        Assert.Equal(Start, iron.startUnlockTime);
    }

    [Fact]
    public void AWarpNeedsAnEmptyTeleporterSlotNotAnEmptyFreeCrateSlot()
    {
        EmptySlots();
        // With enough batteries, only slot occupancy can refuse the warp.
        PlayerManager.instance.batteries = 10;
        for (int slot = 0; slot < PlayerManager.Teleporter_Slots; slot++) PlayerManager.instance.AddCrate(new Crate(Crate.Tier.Iron), slot);
        Assert.False(PlayerManager.instance.canTeleportCrate);

        PlayerManager.instance.RemoveCrate(1);
        Assert.True(PlayerManager.instance.canTeleportCrate);
    }

    [Fact]
    public void EveryItemOfALockedMutationCountsUpToItsMaxLevelAndNoFurther()
    {
        Mutation mutation = MutationManager.instance.GetAllMutations().Values.First(m => m.currentLevel == 0 && m.maxLevel > 1);
        try
        {
            // As a crate's drops do: the count is granted, which unlocks the mutation at level 1.
            mutation.count += mutation.maxItems;
            int level = -1;
            // Read on a background thread, so a call that never returns fails the test after five
            // seconds instead of hanging the run.
            var reader = new System.Threading.Thread(() => level = mutation.levelIfUpgradesApplied) { IsBackground = true };
            reader.Start();
            Assert.True(reader.Join(5000), "levelIfUpgradesApplied never returns");
            Assert.Equal(mutation.maxLevel, level);
        }
        finally
        {
            // Restored because the MutationManager's mutations outlive this test.
            mutation.currentLevel = 0;
            mutation.count = 0;
        }
    }

    [Fact]
    public void UnlockNowMakesTheCrateReadyForFree()
    {
        EmptySlots();
        var crate = new Crate(Crate.Tier.Quantum);
        PlayerManager.instance.AddCrate(crate, 0);

        crate.UnlockNow();

        Assert.Equal(0, crate.GetCostToUnlock(GameManager.instance.syncedUtcNow));
        Assert.True(PlayerManager.instance.isAnyCrateUnlocked);
    }
}
