/*
 * Checks the save file against the managers. A new game must hold the defaults and write the game
 * version. Every progress tag must survive being written, overwritten by a blank load, and
 * reloaded from the kept text. A battle save must load back until it is deleted. Manager state is
 * compared as text through World.ProgressState, and World.Reload runs SaveManager.LoadAll as the
 * game does at start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using Tag = EpicConstants.SaveFileTag;

[Collection(World.Collection)]
public class SaveTests
{
    /// <summary>
    /// Start builds the game only once and does not reset the save, so each test sets up the save
    /// state it needs itself.
    /// </summary>
    public SaveTests() { World.Start(); }

    [Fact]
    public void ANewGameStartsFromTheDefaults()
    {
        World.NewGame();

        PlayerManager player = PlayerManager.instance;
        Assert.Equal(150, player.totalBioBits);
        Assert.False(player.has2xBioBitsMultiplier);
        Assert.Equal(0, player.completedRuns);
        Assert.Equal(0, player.batteries);
        Assert.Equal(0, player.crateDropIndex);
        Assert.False(player.hasWarpedFirstIronCrate);
        Assert.Equal(string.Empty, player.nuclearBundlePrizeCode);
        Assert.False(player.HasAnyBundle());
        // The last ad time must be about ten minutes before now. The window of a minute on either
        // side absorbs the time between the load and this check.
        Assert.InRange(player.lastAdWatchTime, DateTime.UtcNow.AddMinutes(-11), DateTime.UtcNow.AddMinutes(-9));
        // Slots run from 0 to Teleporter_Slots inclusive, hence the +1.
        Assert.All(Enumerable.Range(0, PlayerManager.Teleporter_Slots + 1), slot => Assert.Null(player.GetCrateInSlot(slot)));
        Assert.True(AudioManager.instance.isMusicEnabled && AudioManager.instance.isSoundEnabled);
        Assert.True(NotificationManager.instance.areNotificationsOn);
        Assert.False(EveryplayManager.instance.areHighlightsEnabled);

        Assert.All(BeastDataManager.instance.allBeastData.Values, beast =>
        {
            Assert.Equal(beast.isUnlockedByDefault, beast.isUnlocked);
            Assert.Equal(EpicConstants.Difficulty.None, beast.difficultyComplete);
            // The five counters are checked through their sum, which must be zero on a new game.
            Assert.Equal(0, beast.highScore + beast.wins + beast.enemiesKilled + beast.bestCombo + beast.bestWave);
            // The ?? chain yields the first non-null slot, so null means all three mutation slots
            // are empty.
            Assert.Null(beast.battleMutation ?? beast.beastMutation ?? beast.skinMutation);
        });
        Assert.All(MutationManager.instance.GetAllMutations().Values, mutation =>
        {
            Assert.Equal(mutation.isStartingMutation ? 1 : 0, mutation.currentLevel);
            Assert.Equal(0, mutation.count);
            Assert.False(mutation.hasSeen);
        });
        Assert.All(SerumManager.instance.GetAllSerums().Values, serum => Assert.Equal(0, serum.inventoryCount));

        ChallengeManager challenges = ChallengeManager.instance;
        // A new game has challenges 0, 1 and 2 active, and the newest id checked below is the last
        // of them.
        Assert.Equal(new[] { 0, 1, 2 }, challenges.GetActiveChallenges().Select(c => c.id));
        Assert.All(challenges.GetActiveChallenges(), c => Assert.Equal(0, c.progress));
        Assert.Equal(1, challenges.challengeRank);
        Assert.Equal(0, challenges.challengeStars);
        Assert.Equal(2, challenges.newestChallengeId);

        // Loading a new game writes the file, and its GameVersion entry must hold exactly one
        // string, the current version.
        Assert.Equal(GameManager.Version_String, World.SavedEntries()[Tag.GameVersion].strings.Single());
    }

    /// <summary>
    /// Every progress tag is changed through its manager (each change writes the file), then a blank
    /// save is loaded over it, then the written file is loaded back: every value must return.
    /// </summary>
    [Fact]
    public void EveryProgressTagComesBackFromTheSaveFile()
    {
        // Makes sure a battle is running before the managers are changed.
        Beast beast = World.Battle();
        // The blank save holds one entry: TutorialStatus, with every tutorial's int value as a key
        // mapped to 0. It holds no other tag.
        SaveManager.SaveEntry[] blank = { World.Entry(Tag.TutorialStatus, Enum.GetValues(typeof(TutorialManager.Tutorial)).Cast<int>().Select(t => 0).ToArray(),
            Enum.GetValues(typeof(TutorialManager.Tutorial)).Cast<int>().ToArray()) };
        World.LoadSave(blank);

        PlayerManager player = PlayerManager.instance;
        player.totalBioBits = 4321;
        player.has2xBioBitsMultiplier = true;
        player.completedRuns = 7;
        player.batteries = 13;
        // A fixed UTC time, so the value compared after the reload is known.
        player.lastAdWatchTime = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        player.nuclearBundlePrizeCode = "CODE42";
        player.SetBundleAsPurchased(PurchaseManager.Bundle.Haunted);
        player.hasWarpedFirstIronCrate = true;
        // This index is in effect only for the GetNextCrateDrop call. The value that gets saved is
        // the 42 set after the crates are added.
        player.crateDropIndex = PlayerManager.Teleporter_Slots;
        Crate warped = player.GetNextCrateDrop();
        player.AddCrate(warped, 0);
        // The unlock starts after the crate is in slot 0, so its start time is what
        // CrateStartUnlockTimes must keep.
        warped.StartUnlock(new DateTime(2030, 1, 1, 0, 0, 0, DateTimeKind.Utc));
        // Slot 1 stays empty between slots 0 and 2, so CrateTiers must keep the gap, which
        // ProgressState writes as "-".
        player.AddCrate(new Crate(Crate.Tier.Elite), 2);
        player.crateDropIndex = 42;

        AudioManager.instance.isMusicEnabled = false;
        AudioManager.instance.isSoundEnabled = false;
        NotificationManager.instance.areNotificationsOn = false;
        EveryplayManager.instance.areHighlightsEnabled = true;

        BeastData frogzard = BeastDataManager.instance.GetBeastDataByType(BeastManager.BeastType.Frogzard);
        frogzard.isUnlocked = true;
        frogzard.highScore = 900;
        frogzard.wins = 3;
        frogzard.enemiesKilled = 250;
        frogzard.bestCombo = 33;
        frogzard.bestWave = 9;
        frogzard.difficultyComplete = EpicConstants.Difficulty.Hard;
        frogzard.battleMutation = MutationManager.instance.GetMutationById(Mutation.MutId.Knockback);
        frogzard.beastMutation = MutationManager.instance.GetMutationsByType(Mutation.Type.Beast).First();
        frogzard.skinMutation = MutationManager.instance.GetMutationsByType(Mutation.Type.Skin).First();

        Mutation critMaster = MutationManager.instance.GetMutationById(Mutation.MutId.CritMaster);
        critMaster.currentLevel = 2;
        critMaster.count = 1;
        critMaster.hasSeen = true;

        Serum strength = SerumManager.instance.GetSerumById(Serum.SerumId.Strength);
        // The per-wave count is cleared so Use is not refused. Use then spends one of the five.
        strength.usedCountThisWave = 0;
        strength.inventoryCount = 5;
        strength.Use();

        TutorialManager.instance.ShowCrateTutorial();
        TutorialManager.instance.lastRunRatingPopup = 5;

        ChallengeManager challenges = ChallengeManager.instance;
        // CompleteChallenge runs before the direct assignments, so the rank, stars and newest id
        // saved are the values set below, not the ones it produces.
        challenges.CompleteChallenge(challenges.GetActiveChallenges()[2], false);
        challenges.GetActiveChallenges()[0].progress = 3;
        challenges.GetActiveChallenges()[1].difficultyRequired = EpicConstants.Difficulty.Hard;
        challenges.newestChallengeId = 7;
        challenges.challengeRank = 12;
        challenges.challengeStars = 2;
        // These fields were set directly rather than through a call that writes the file, so this
        // call stores them.
        SaveManager.instance.SaveChallengeData();

        // The expected values come from the managers, not the file. The written text is kept
        // because the blank load overwrites the file, and it is restored before Reload.
        Dictionary<string, string> expected = World.ProgressState();
        string written = File.ReadAllText(World.savePath);
        World.LoadSave(blank);
        Dictionary<string, string> blankState = World.ProgressState();
        File.WriteAllText(World.savePath, written);
        World.Reload();
        Dictionary<string, string> loaded = World.ProgressState();

        // Every progress tag except GameVersion must appear in ProgressState, so a new SaveFileTag
        // with no line there fails here.
        Assert.Equal(World.ProgressTags().Where(tag => tag != Tag.GameVersion).OrderBy(t => t), expected.Keys.OrderBy(t => t));
        foreach (string tag in expected.Keys)
        {
            // A new game refills the queued crates at random, so those may match by chance.
            if (!tag.StartsWith("nextCrate")) Assert.True(blankState[tag] != expected[tag], tag + " kept its value through the blank load");
            // The loaded value must equal the value held before the blank load.
            Assert.True(loaded[tag] == expected[tag], tag + ": expected " + expected[tag] + " but loaded " + loaded[tag]);
        }
        // World.log prefixes each line with its log type, so this fails if any exception was
        // logged since Start.
        Assert.DoesNotContain("[Exception]", World.log);
    }

    [Fact]
    public void ABattleSaveLoadsBackUntilDeleted()
    {
        var saved = new BattleSaveBlob
        {
            wave = 7, currentAreaId = Area.AreaId.Foundry1Hard, scrap = 1234, bestCombo = 21, cooldown = 3.5f,
            difficulty = EpicConstants.Difficulty.Hard, beastType = BeastManager.BeastType.Frogzard, botsDestroyed = 88,
            currentHealth = 4, hasRevived = false, currentMutations = new List<int> { 1, 2, 3 }, mutationChoices = new List<int> { 4, 5, 6 },
            serumUseCount = new Dictionary<int, int> { { 0, 1 }, { 1, 2 }, { 2, 0 } }
        };
        // Deleting first makes the starting state independent of earlier tests.
        SaveManager.instance.DeleteBattleBlobData();
        Assert.False(SaveManager.instance.DoesBattleSaveExist());

        SaveManager.instance.SaveBattleBlob(saved);
        // Reloading between the save and the load makes the blob come back from the file.
        World.Reload();

        Assert.True(SaveManager.instance.DoesBattleSaveExist());
        BattleSaveBlob loaded = SaveManager.instance.LoadBattleBlob();
        Assert.True(loaded.IsBlobLoaded());
        // With strict equivalence, every field must match, including each list and the serum
        // dictionary.
        Assert.Equivalent(saved, loaded, strict: true);

        SaveManager.instance.DeleteBattleBlobData();
        World.Reload();
        Assert.False(SaveManager.instance.DoesBattleSaveExist());
        // After deletion and a reload, LoadBattleBlob still returns a blob, but it must report
        // that nothing was loaded.
        Assert.False(SaveManager.instance.LoadBattleBlob().IsBlobLoaded());
    }
}
