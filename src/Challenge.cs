/*
 * Holds one challenge's fixed definition with its progress, and turns them into a sentence for the
 * player. The constructor copies every argument, then starts difficultyRequired at
 * lowestDifficulty and progress at zero. GetDescription picks a phrase for the Behavior and fills
 * it with behaviorValue, either as a number or as an enum name spaced by SplitWords, and with
 * requiredCount, made singular or plural by Count. It then adds the single-run, single-wave and
 * difficulty phrases in that order.
 */
using System.Text;

/// <summary>
/// One entry of ChallengeManager's catalogue. The same instance is shared by the catalogue and the
/// active list, so progress and difficultyRequired are written in place.
/// </summary>
public class Challenge
{
    /// <summary>
    /// The int value indexes ChallengesUIManager.challengeIcons, so the icon list keeps this order.
    /// </summary>
    public enum Category
    {
        Destroy,
        Technical,
        Progress,
        Mutation,
        Tutorial,
        Enemy,
        Stats
    }

    /// <summary>
    /// What counts as progress. behaviorValue holds the number the behavior needs: an
    /// EnemyManager.EnemyType, Enemy.StatusEffect, EnemyUpgrade or Serum.SerumId as an int, a wave,
    /// combo, damage, kill, scrap or health threshold, or nothing.
    /// </summary>
    public enum Behavior
    {
        DestroyAnyEnemy,
        UseBeastPower,
        EscapeAttempts,
        TotalScrap,
        DestroySpecificEnemy,
        Combo,
        UpgradedMutation,
        ReachWave,
        UseSerum,
        Escape,
        HitBombs,
        GainHealth,
        DamageSingleHit,
        LightningHits,
        DamageTotal,
        StatMaxHealth,
        CriticalHits,
        Rampage,
        MaxedMutation,
        ApplyStatusEffect,
        UseSpecificSerum,
        FlyMutation,
        FullCombo,
        WaveNoPower,
        WaveLowCombo,
        WaveNoDamage,
        ScrapSingleEnemy,
        WaveMaxHealth,
        WaveLowHealth,
        DestroyEnemyProjectile,
        ReflectMissileAtBoss,
        DestroySpecificUpgrade,
        DestroyEnemyDuringAttack,
        DestroyReanimatorEarly,
        DestroyChopperEarly
    }

    public int id;
    public Category category;
    public Behavior behavior;
    public int behaviorValue;
    public int stars;
    /// <summary>
    /// Used twice by GetDescription: Count puts it before a singular or plural noun, and the times
    /// phrase repeats it. A value of 1 picks the singular and drops the times phrase.
    /// </summary>
    public int requiredCount;
    public int requiredRank;
    /// <summary>
    /// Progress must all be made in one escape; unfinished progress is cleared when a run ends.
    /// </summary>
    public bool inSingleRun;
    /// <summary>
    /// Progress must all be made in one wave; unfinished progress is cleared when a wave ends.
    /// </summary>
    public bool inSingleWave;
    /// <summary>
    /// A fixed minimum difficulty. None lets ChallengeManager roll difficultyRequired instead.
    /// </summary>
    public EpicConstants.Difficulty lowestDifficulty;
    /// <summary>
    /// Only this field, not lowestDifficulty, decides the difficulty phrase in GetDescription.
    /// </summary>
    public EpicConstants.Difficulty difficultyRequired;
    public int progress;

    /// <summary>
    /// lowestDifficulty defaults to None, so a challenge built without it gets no difficulty
    /// phrase, since GetDescription names one only above Normal.
    /// </summary>
    public Challenge(int id, Category category, Behavior behavior, int behaviorValue, int stars, int requiredCount, int requiredRank, bool inSingleRun, bool inSingleWave, EpicConstants.Difficulty lowestDifficulty = EpicConstants.Difficulty.None)
    {
        this.id = id;
        this.category = category;
        this.behavior = behavior;
        this.behaviorValue = behaviorValue;
        this.stars = stars;
        this.requiredCount = requiredCount;
        this.requiredRank = requiredRank;
        this.inSingleRun = inSingleRun;
        this.inSingleWave = inSingleWave;
        this.lowestDifficulty = lowestDifficulty;
        // Seeding it from lowestDifficulty makes a fixed minimum show in the description even if
        // nothing later writes a new value.
        difficultyRequired = lowestDifficulty;
        progress = 0;
    }

    /// <summary>
    /// For example "Destroy 10 Heavy Enemies in one Escape on Hard or harder".
    /// </summary>
    public string GetDescription()
    {
        // value is used where behaviorValue is a threshold, such as a combo, wave or damage
        // figure. count is used where requiredCount stands without a noun, as in the scrap, health
        // and damage totals.
        string value = EpicUtils.AddCommas(behaviorValue);
        string count = EpicUtils.AddCommas(requiredCount);
        // For example, Combo with behaviorValue 50 and requiredCount 3 gives "Reach a 50 Combo 3
        // times". With requiredCount 1 the phrase is empty and it reads "Reach a 50 Combo".
        string times = requiredCount == 1 ? string.Empty : " " + count + " times";
        string description;

        // There are three shapes. Counted behaviors put requiredCount before a pluralized noun.
        // Threshold behaviors show behaviorValue and add times. The totals (TotalScrap,
        // GainHealth, DamageTotal) show the bare count with a fixed noun.
        switch (behavior)
        {
            case Behavior.DestroyAnyEnemy:
                description = "Destroy " + Count("Enemy", "Enemies");
                break;
            case Behavior.UseBeastPower:
                description = "Use your Beast Power" + times;
                break;
            case Behavior.EscapeAttempts:
                description = "Attempt " + Count("Escape", "Escapes");
                break;
            case Behavior.TotalScrap:
                description = "Collect " + count + " Scrap";
                break;
            case Behavior.DestroySpecificEnemy:
                // behaviorValue is cast to the enemy enum and its name split, so DropInProjectile
                // with requiredCount 1 reads "Destroy 1 Drop In Projectile Enemy".
                string enemyName = SplitWords(((EnemyManager.EnemyType)behaviorValue).ToString());
                description = "Destroy " + Count(enemyName + " Enemy", enemyName + " Enemies");
                break;
            case Behavior.Combo:
                description = "Reach a " + value + " Combo" + times;
                break;
            case Behavior.UpgradedMutation:
                description = "Choose " + Count("Mutation", "Mutations") + " of Level 2 or higher";
                break;
            case Behavior.ReachWave:
                description = "Reach Wave " + value + times;
                break;
            case Behavior.UseSerum:
                description = "Use " + Count("Serum", "Serums");
                break;
            case Behavior.Escape:
                description = "Complete " + Count("Escape", "Escapes");
                break;
            case Behavior.HitBombs:
                description = "Hit " + Count("Bomb", "Bombs");
                break;
            case Behavior.GainHealth:
                description = "Gain " + count + " Health";
                break;
            case Behavior.DamageSingleHit:
                description = "Deal " + value + " Damage in one hit" + times;
                break;
            case Behavior.LightningHits:
                description = "Strike Enemies with Lightning" + times;
                break;
            case Behavior.DamageTotal:
                description = "Deal " + count + " Damage";
                break;
            case Behavior.StatMaxHealth:
                description = "Reach " + value + " Max Health" + times;
                break;
            case Behavior.CriticalHits:
                description = "Land " + Count("Critical Hit", "Critical Hits");
                break;
            case Behavior.Rampage:
                // behaviorValue is the kills inside one rampage and requiredCount is how many such
                // rampages. For example, 20 and 1 give "Destroy 20 Enemies in one Rampage".
                description = "Destroy " + value + " Enemies in one Rampage" + times;
                break;
            case Behavior.MaxedMutation:
                description = "Choose " + Count("Mutation", "Mutations") + " at max Level";
                break;
            case Behavior.ApplyStatusEffect:
                description = "Apply " + SplitWords(((Enemy.StatusEffect)behaviorValue).ToString()) + " to " + Count("Enemy", "Enemies");
                break;
            case Behavior.UseSpecificSerum:
                string serumName = SplitWords(((Serum.SerumId)behaviorValue).ToString());
                description = "Use " + Count(serumName + " Serum", serumName + " Serums");
                break;
            case Behavior.FlyMutation:
                description = "Choose " + Count("Fly Mutation", "Fly Mutations");
                break;
            case Behavior.FullCombo:
                description = "Finish " + Count("Wave", "Waves") + " without breaking your Combo";
                break;
            case Behavior.WaveNoPower:
                description = "Finish " + Count("Wave", "Waves") + " without using your Beast Power";
                break;
            case Behavior.WaveLowCombo:
                // Here behaviorValue is an upper bound on the wave's best combo, hence "or less".
                description = "Finish " + Count("Wave", "Waves") + " with a best Combo of " + value + " or less";
                break;
            case Behavior.WaveNoDamage:
                description = "Finish " + Count("Wave", "Waves") + " without taking Damage";
                break;
            case Behavior.ScrapSingleEnemy:
                description = "Get " + value + " Scrap from one Enemy" + times;
                break;
            case Behavior.WaveMaxHealth:
                description = "Finish " + Count("Wave", "Waves") + " at full Health";
                break;
            case Behavior.WaveLowHealth:
                // The text fixes the health at 1 and does not read behaviorValue.
                description = "Finish " + Count("Wave", "Waves") + " with 1 Health left";
                break;
            case Behavior.DestroyEnemyProjectile:
                description = "Destroy " + Count("Enemy Projectile", "Enemy Projectiles");
                break;
            case Behavior.ReflectMissileAtBoss:
                description = "Hit the Boss with " + Count("reflected Missile", "reflected Missiles");
                break;
            case Behavior.DestroySpecificUpgrade:
                // The readable name comes from the upgrade's statusEffect rather than from the
                // upgrade value itself, so two upgrades sharing an effect read alike.
                string upgradeName = SplitWords(((EnemyUpgrade)behaviorValue).statusEffect.ToString());
                description = "Destroy " + Count(upgradeName + " Enemy", upgradeName + " Enemies");
                break;
            case Behavior.DestroyEnemyDuringAttack:
                description = "Destroy " + Count("Enemy", "Enemies") + " while they attack";
                break;
            case Behavior.DestroyReanimatorEarly:
                description = "Destroy " + Count("Reanimator", "Reanimators") + " before they reanimate";
                break;
            case Behavior.DestroyChopperEarly:
                description = "Destroy " + Count("Chopper", "Choppers") + " before they finish circling";
                break;
            default:
                // A Behavior with no case here still gets text: its enum name followed by the
                // count, such as "Combo 5".
                description = behavior + " " + count;
                break;
        }

        // The phrases are appended in a fixed order: single run, then single wave, then
        // difficulty. A challenge with both flags set carries both phrases, escape first.
        if (inSingleRun)
        {
            description += " in one Escape";
        }
        if (inSingleWave)
        {
            description += " in one Wave";
        }
        // Normal or None plays on every difficulty, so only a harder requirement is named.
        if (difficultyRequired > EpicConstants.Difficulty.Normal)
        {
            description += " on " + difficultyRequired + " or harder";
        }

        return description;
    }

    private string Count(string singular, string plural)
    {
        // For example, requiredCount 1 gives "1 Enemy", while larger counts take the plural after
        // the AddCommas form of the number.
        return EpicUtils.AddCommas(requiredCount) + " " + (requiredCount == 1 ? singular : plural);
    }

    /// <summary>
    /// Puts a space before each inner capital, so "MiniSpawn" reads "Mini Spawn".
    /// </summary>
    private static string SplitWords(string name)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < name.Length; i++)
        {
            // Only a capital that follows a non-capital gets a space, so runs of capitals stay
            // together. TutorialUL gives "Tutorial UL", not "Tutorial U L". A capital after a
            // digit is also split off, because digits are not upper case.
            if (i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1]))
            {
                builder.Append(' ');
            }
            builder.Append(name[i]);
        }
        return builder.ToString();
    }
}
