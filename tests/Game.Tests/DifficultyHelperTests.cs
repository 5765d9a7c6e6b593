/*
 * One theory, run once per row: with the difficulty and wave set through World.Playing, each
 * DifficultyHelper multiplier must match the row to four decimal places and the health-spawn
 * decrease must match exactly. The Survival wave 20 row covers the wave-scaled branch, and the
 * None wave 7 row needs the fallback values.
 */
using Xunit;
using Difficulty = EpicConstants.Difficulty;

[Collection(World.Collection)]
public class DifficultyHelperTests
{
    public DifficultyHelperTests() { World.Start(); }

    /// <summary>The branches a job rests on: Survival's multipliers grow harder with the wave, None falls back to Normal. (The attack delay is internal to the game.)</summary>
    [Theory]
    [InlineData(Difficulty.Survival, 20, 1.5f, 1.2f, 0.85f, 2f, 3f, 0.84f, 1.3f, 2)]
    [InlineData(Difficulty.None, 7, 1f, 1f, 1f, 1f, 0f, 1f, 1f, 0)]
    public void MultipliersFollowTheDifficulty(Difficulty difficulty, int wave, float waveLength, float burstSize, float burstDelay,
        float scrap, float upgradeChance, float knockbackStun, float enemyHealth, int healthSpawnDecrease)
    {
        using (World.Playing(difficulty, wave))
        {
            // The last argument is a count of decimal places, so float results such as 0.84 match
            // after rounding.
            Assert.Equal(waveLength, DifficultyHelper.GetWaveLengthMultiplier(), 4);
            Assert.Equal(burstSize, DifficultyHelper.GetBurstSizeMultiplier(), 4);
            Assert.Equal(burstDelay, DifficultyHelper.GetBurstDelayMultiplier(), 4);
            Assert.Equal(scrap, DifficultyHelper.GetScrapMultiplier(), 4);
            Assert.Equal(upgradeChance, DifficultyHelper.GetUpgradeChanceMultiplier(), 4);
            Assert.Equal(knockbackStun, DifficultyHelper.GetKnockbackStunMultiplier(), 4);
            Assert.Equal(enemyHealth, DifficultyHelper.GetEnemyHealthMultiplier(), 4);
            Assert.Equal(healthSpawnDecrease, DifficultyHelper.GetHealthSpawnDecrease());
        }
    }
}
