using System.Collections.Generic;
using System.Linq;
using Xunit;
using Tag = EpicConstants.SaveFileTag;

[Collection(World.Collection)]
public class ChallengeTests
{
    public ChallengeTests() { World.Start(); }

    static List<Challenge> Active { get { return ChallengeManager.instance.GetActiveChallenges(); } }

    /// <summary>Loads a save with these challenges in the three slots (all playable on Normal unless given), rank and stars.</summary>
    static void LoadChallenges(int[] ids, int[] progress, int rank = 1, int stars = 0, int newestId = 9, int[] difficulties = null)
    {
        World.LoadSave(World.Entry(Tag.CurrentChallengeIds, ids), World.Entry(Tag.ChallengesProgress, progress),
            World.Entry(Tag.ChallengeDifficulties, difficulties ?? new int[ids.Length]), World.Entry(Tag.ChallengeRank, rank),
            World.Entry(Tag.ChallengeStars, stars), World.Entry(Tag.NewestChallengeId, newestId));
    }

    static int MutationProgress()
    {
        return MutationManager.instance.GetMutationCountDict().Values.Sum() + MutationManager.instance.GetMutationLevelDict().Values.Sum();
    }

    /// <summary>Scrap gains fill "Collect 4,000 Scrap" once the player has a completed run, stop at the required count, and skip a slot that asks a harder difficulty.</summary>
    [Fact]
    public void ProgressCountsTheBehavioursEventsUpToTheRequiredCount()
    {
        Beast beast = World.Battle();
        LoadChallenges(new[] { 3, 39, 1 }, new[] { 0, 0, 0 }, difficulties: new[] { 0, (int)EpicConstants.Difficulty.Hard, 0 });
        Challenge scrap = Active[0], hardScrap = Active[1];
        var filled = new List<Challenge>();
        ChallengeManager.ChallengeCompleteEvent onFull = filled.Add;

        beast.IncreaseScrap(1000);
        Assert.Equal(0, scrap.progress);

        PlayerManager.instance.completedRuns = 1;
        ChallengeManager.onChallengeProgressFull += onFull;
        try
        {
            beast.IncreaseScrap(1500);
            Assert.Equal(1500, scrap.progress);
            beast.IncreaseScrap(3000);
            beast.IncreaseScrap(100);
        }
        finally { ChallengeManager.onChallengeProgressFull -= onFull; }

        Assert.Equal(4000, scrap.progress);
        Assert.Equal(new[] { scrap }, filled);
        Assert.Equal(0, hardScrap.progress);
        Assert.True(ChallengeManager.instance.AreAnyChallengesComplete());
    }

    /// <summary>Completing on the challenges screen: stars carry over into the next rank, each rank up pays BioBits_Per_Rank_Up and every 5th rank an Elite crate.</summary>
    [Fact]
    public void FullChallengesGiveStarsAndEachRankUpItsBioBitsAndPrize()
    {
        // Rank 5 needs 3 stars: 2 held and 2 earned give rank 6 (no prize) with 1 star over.
        LoadChallenges(new[] { 12, 20, 21 }, new[] { 10, 0, 0 }, rank: 5, stars: 2, newestId: 5);
        int bioBits = PlayerManager.instance.totalBioBits, mutations = MutationProgress();
        Assert.True(World.Run(ChallengesUIManager.instance.Open(true, false, false)));

        Assert.Equal(6, ChallengeManager.instance.challengeRank);
        Assert.Equal(1, ChallengeManager.instance.challengeStars);
        Assert.Equal(bioBits + ChallengeManager.BioBits_Per_Rank_Up, PlayerManager.instance.totalBioBits);
        Assert.Equal(mutations, MutationProgress());
        Assert.Equal(new[] { 6, 20, 21 }, Active.Select(c => c.id));
        Assert.Equal(0, Active[0].progress);

        // Rank 9 needs 4 stars: 3 held and 1 earned give rank 10, whose prize is an Elite crate, opened at once.
        LoadChallenges(new[] { 3, 20, 21 }, new[] { 4000, 0, 0 }, rank: 9, stars: 3);
        bioBits = PlayerManager.instance.totalBioBits;
        mutations = MutationProgress();
        Assert.True(World.Run(ChallengesUIManager.instance.Open(true, false, false)));

        Assert.Equal(10, ChallengeManager.instance.challengeRank);
        Assert.Equal(0, ChallengeManager.instance.challengeStars);
        Assert.True(PlayerManager.instance.totalBioBits >= bioBits + ChallengeManager.BioBits_Per_Rank_Up);
        Assert.True(MutationProgress() > mutations, "the Elite crate was not opened");
        ChallengesUIManager.instance.Close();
    }

    [Fact]
    public void UnfinishedSingleWaveProgressIsDroppedOnLoad()
    {
        // UseSerum 3 in one wave (2 done), DamageTotal 20,000 in one wave (full), GainHealth 10 in one run (4 done).
        LoadChallenges(new[] { 47, 25, 12 }, new[] { 2, 20000, 4 });

        Assert.Equal(new[] { 0, 20000, 4 }, Active.Select(c => c.progress));
    }

    [Fact]
    public void UnfinishedSingleRunProgressIsDroppedWhenTheRunEnds()
    {
        World.Battle();
        // GainHealth 10 in one run (4 done), DestroyAnyEnemy 300 (5 done), UseBeastPower 5 (2 done).
        LoadChallenges(new[] { 12, 0, 1 }, new[] { 4, 5, 2 });

        GameManager.instance.GameOver(false);

        Assert.Equal(new[] { 0, 5, 2 }, Active.Select(c => c.progress));
        World.Battle();
        Assert.DoesNotContain("[Exception]", World.log);
    }
}
