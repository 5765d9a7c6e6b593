/*
 * Holds game-wide constants: typed save-file keys, a Survival price in BioBits, UI and rarity
 * colors, and enums for beast facing, difficulty and object tags. SaveFileTag instances exist only
 * as the static readonly fields declared inside it. They convert implicitly to their name, so a
 * tag can be passed wherever a key string is expected. Building a tag has a side effect: battle
 * tags are appended to a shared list, and every other tag raises a counter. Static initializers
 * run in declaration order, so the list must stay declared above the tags or the first battle tag
 * would call Add on null.
 */
using UnityEngine;
using System.Collections.Generic;

public static class EpicConstants
{
    /// <summary>
    /// The private constructor means only the static fields below can create tags, so the set of
    /// keys is fixed at compile time.
    /// </summary>
    public class SaveFileTag
    {
        public static List<SaveFileTag> allBattleTags = new List<SaveFileTag>();

        /// <summary>
        /// Counts only non-battle tags, since battle tags go into allBattleTags instead; after the
        /// initializers run it is 43, not the total tag count.
        /// </summary>
        public static int tagCount;

        public string name { get; private set; }

        /// <summary>
        /// isBattleTag defaults to false, so an ordinary key needs only its name.
        /// </summary>
        private SaveFileTag(string name, bool isBattleTag = false)
        {
            this.name = name;

            if(isBattleTag)
            {
                allBattleTags.Add(this);
            }
            else
            {
                tagCount++;
            }
        }

        /// <summary>
        /// Returns the stored name, so passing a null tag here throws because name is read from it.
        /// </summary>
        public static implicit operator string(SaveFileTag varName)
        {
            return varName.name;
        }



        /// <summary>
        /// The stored key is the string argument, not the field name, and the two differ in places,
        /// e.g. MusicEnabled stores isMusicEnabled and CrateMutations stores crateUpgrades;
        /// renaming a field keeps the key, but editing a string changes it.
        /// </summary>
        public static readonly SaveFileTag BioBits = new SaveFileTag("BioBits");
        public static readonly SaveFileTag MusicEnabled = new SaveFileTag("isMusicEnabled");
        public static readonly SaveFileTag SoundEnabled = new SaveFileTag("isSoundEnabled");
        public static readonly SaveFileTag BeastHighScores = new SaveFileTag("beastHighScores");
        public static readonly SaveFileTag MutationLevels = new SaveFileTag("mutationLevels");
        public static readonly SaveFileTag BeastUnlocks = new SaveFileTag("beastUnlocks");
        public static readonly SaveFileTag DifficultyCompletion = new SaveFileTag("difficultyCompletion");
        public static readonly SaveFileTag EnemiesKilled = new SaveFileTag("enemiesKilled");
        public static readonly SaveFileTag BeastWins = new SaveFileTag("beastWins");
        public static readonly SaveFileTag BestCombo = new SaveFileTag("bestCombo");
        public static readonly SaveFileTag SerumInventory = new SaveFileTag("serumInventory");
        public static readonly SaveFileTag GameVersion = new SaveFileTag("gameVersion");
        public static readonly SaveFileTag TutorialStatus = new SaveFileTag("tutorialStatus");
        public static readonly SaveFileTag CompletedRuns = new SaveFileTag("completedRuns");
        public static readonly SaveFileTag BioBitsMultiplier = new SaveFileTag("biobitsMultiplier");
        public static readonly SaveFileTag CurrentChallengeIds = new SaveFileTag("currentChallenges");
        public static readonly SaveFileTag ChallengesProgress = new SaveFileTag("challengesProgress");
        public static readonly SaveFileTag NewestChallengeId = new SaveFileTag("newChallengeId");
        public static readonly SaveFileTag ChallengeStars = new SaveFileTag("challengeStars");
        public static readonly SaveFileTag ChallengeRank = new SaveFileTag("challengeRank");
        public static readonly SaveFileTag ChallengeDifficulties = new SaveFileTag("challengeDiffs");
        public static readonly SaveFileTag BestWaves = new SaveFileTag("bestWaves");
        public static readonly SaveFileTag LastRunRate = new SaveFileTag("lastRunRate");
        public static readonly SaveFileTag Batteries = new SaveFileTag("batteries");
        public static readonly SaveFileTag BattleSlotMutations = new SaveFileTag("battleSlotMuts");
        public static readonly SaveFileTag BeastSlotMutations = new SaveFileTag("beastSlotMuts");
        public static readonly SaveFileTag SkinSlotMutations = new SaveFileTag("skinSlotMuts");
        public static readonly SaveFileTag CrateTiers = new SaveFileTag("crateTiers");
        public static readonly SaveFileTag CrateMutations = new SaveFileTag("crateUpgrades");
        public static readonly SaveFileTag CrateMutationCounts = new SaveFileTag("crateUpgradeCounts");
        public static readonly SaveFileTag CrateStartUnlockTimes = new SaveFileTag("crateStartUnlockTimes");
        public static readonly SaveFileTag NextCrateTiers = new SaveFileTag("nextCrateTiers");
        public static readonly SaveFileTag NextCrateMutations = new SaveFileTag("nextCrateMuts");
        public static readonly SaveFileTag NextCrateMutationCounts = new SaveFileTag("nextCrateMutCounts");
        public static readonly SaveFileTag CrateDropIndex = new SaveFileTag("crateIndex");
        public static readonly SaveFileTag MutationCounts = new SaveFileTag("mutCounts");
        public static readonly SaveFileTag BundlesPurchased = new SaveFileTag("bundles");
        public static readonly SaveFileTag LastAdWatchTime = new SaveFileTag("adWatchTime");
        public static readonly SaveFileTag MutationSeen = new SaveFileTag("mutationSeen");
        public static readonly SaveFileTag FirstIronCrate = new SaveFileTag("firstIronCrate");
        public static readonly SaveFileTag NuclearCode = new SaveFileTag("nuclearCode");
        public static readonly SaveFileTag NotificationsOn = new SaveFileTag("notificationsOn");
        public static readonly SaveFileTag HighlightsOn = new SaveFileTag("highlightsOn");

        // battle progress tags. 
        public static readonly SaveFileTag BattleWave = new SaveFileTag("battleWave", true);
        /// <summary>
        /// Like BattleWave above, each of these passes true, so all 13 battle tags join
        /// allBattleTags in declaration order and leave tagCount unchanged.
        /// </summary>
        public static readonly SaveFileTag BattleScrap = new SaveFileTag("battleScrap", true);
        public static readonly SaveFileTag BattleBestCombo = new SaveFileTag("battleCombo", true);
        public static readonly SaveFileTag BattleDifficulty = new SaveFileTag("battleDifficulty", true);
        public static readonly SaveFileTag BattleBeastType = new SaveFileTag("battleBeastType", true);
        public static readonly SaveFileTag BattleBotsDestroyed = new SaveFileTag("battleBots", true);
        public static readonly SaveFileTag BattleHealth = new SaveFileTag("battleHealth", true);
        public static readonly SaveFileTag BattleBeastMuts = new SaveFileTag("battleBeastMuts", true);
        public static readonly SaveFileTag BattleMutChoices = new SaveFileTag("battleMutChoices", true);
        public static readonly SaveFileTag BattleSerumUses = new SaveFileTag("battleSerumUses", true);
        public static readonly SaveFileTag BattleCurrentArea = new SaveFileTag("battleCurrentArea", true);
        public static readonly SaveFileTag BattleCooldown = new SaveFileTag("battleCooldown", true);
        public static readonly SaveFileTag BattleHasRevived = new SaveFileTag("battleHasRevived", true);
    }

    /// <summary>
    /// As a const, this integer price is compiled into every caller that uses it.
    /// </summary>
    public const int Survival_BioBits_Price = 250;

    /// <summary>
    /// These colors are parsed from hex strings by EpicUtils.GetColorFromHex once, when the class
    /// is first initialized.
    /// </summary>
    public static readonly Color Red = EpicUtils.GetColorFromHex("#D40606");
    public static readonly Color Gold = EpicUtils.GetColorFromHex("#FFBF2A");
    public static readonly Color BrightGreen = EpicUtils.GetColorFromHex("#28FF00");
    public static readonly Color LightGold = EpicUtils.GetColorFromHex("#FDC745");
    public static readonly Color LightBlue = EpicUtils.GetColorFromHex("#00BFFF");
    public static readonly Color LightGray = EpicUtils.GetColorFromHex("#929292");

    /// <summary>
    /// Rarity colors: three are built from float RGB components in the 0 to 1 range, and Epic is
    /// parsed from hex like the colors above.
    /// </summary>
    public static readonly Color Common = new Color(0f, 0.75f, 1f);
    public static readonly Color Rare = new Color(0f, 1f, 0f);
    public static readonly Color Ultra = new Color(1f, 0.84f, 0f);
    public static readonly Color Epic = EpicUtils.GetColorFromHex("#BE2EFF");



    /// <summary>
    /// Five facings with implicit values 0 to 4 in declaration order, so reordering them changes
    /// any stored or compared integers.
    /// </summary>
    public enum BeastDirection
    {
        UpperLeft,
        UpperRight,
        LowerLeft,
        LowerRight,
        Down,
    }

    /// <summary>
    /// Values are spaced by 10 with None at -10; DifficultyHelper handles only Normal through
    /// Survival, so EightStar gets Normal tuning there.
    /// </summary>
    public enum Difficulty
    {
        None = -10,
        Normal = 0,
        Hard = 10,
        Insane = 20,
        Survival = 30,
        EightStar = 40,
    }

    /// <summary>
    /// Four object categories with implicit values 0 to 3.
    /// </summary>
    public enum ObjectTag
    {
        Enemy,
        Beast,
        BeastWeapon,
        EnemyWeapon,
    }
}
