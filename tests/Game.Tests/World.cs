using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;
using Tag = EpicConstants.SaveFileTag;

/// <summary>The in-process tests share one world, since the game's statics can't be reset: one collection, run alone.</summary>
[CollectionDefinition(World.Collection, DisableParallelization = true)]
public class WorldCollection
{
}

/// <summary>
/// The game built in this test process as the host builds it: host/'s scenes, the first scene loaded
/// and frames run (as the host starts) until the first run's breakout battle waits for the player's
/// tap, saving to a temporary data folder. Tests set up the state they need through the game's own API.
/// </summary>
public static class World
{
    public const string Collection = "World";
    /// <summary>Where the game's web requests go when a test starts no web service: a closed local port.</summary>
    public const string No_Service_Host_Map = "gameapp.example=http://127.0.0.1:9";
    const float Start_Seconds = 3f;
    const float Routine_Limit_Seconds = 60f;

    static readonly List<string> _log = new List<string>();
    static bool _built;

    /// <summary>Builds the world on the first call. Every call starts a fresh log and clears what a test left on screen (notices, dialogs, shop, wave-over screen, popups).</summary>
    public static void Start()
    {
        if (!_built)
        {
            _built = true;
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", HostSession.NewDataDir());
            UnityEngine.Random.InitState(1);
            Engine.onLog += (type, message) => _log.Add("[" + type + "] " + message);
            new SceneBuilder(typeof(GameManager).Assembly).Register();
            Engine.LoadScene(SceneBuilder.First_Scene);
            Engine.Run(Start_Seconds);
            Battle();
        }
        Environment.SetEnvironmentVariable("WWW_HOST_MAP", No_Service_Host_Map);
        NotificationUIManager.instance.Close();
        ConfirmUIManager.instance.Close();
        ShopUIManager.instance.Close();
        WaveOverUIManager.instance.Close();
        PopupUIManager.instance.DestroyPopups();
        _log.Clear();
    }

    /// <summary>The game's log since Start.</summary>
    public static string log { get { return string.Join("\n", _log); } }

    public static string savePath { get { return Path.Combine(Application.persistentDataPath, "save.json"); } }

    /// <summary>Every text shown on screen now.</summary>
    public static string shownTexts
    {
        get
        {
            return string.Join("\n", Engine.LiveObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<TMP_Text>()).Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text));
        }
    }

    /// <summary>A disabled button answers one tap a second, so a test waits this long before tapping one.</summary>
    public const float Disabled_Tap_Seconds = 1.1f;

    /// <summary>The confirm dialog's layout of that kind (ConfirmLayout_Default or ConfirmLayout_CloudSave).</summary>
    public static T Dialog<T>() where T : ConfirmLayout
    {
        return ConfirmUIManager.instance.confirmLayoutList.Select(layout => layout.GetComponent<T>()).First(layout => layout != null);
    }

    /// <summary>Taps the object as the player does, then runs a frame.</summary>
    public static void Tap(Component target)
    {
        Assert.True(target.gameObject.activeInHierarchy, target.name + " is not shown");
        Assert.True(Engine.Tap(target.gameObject), target.name + " takes no taps");
        Engine.Step();
    }

    /// <summary>Runs frames until the condition holds; false if it didn't within the limit.</summary>
    public static bool RunUntil(Func<bool> condition, float limitSeconds = Routine_Limit_Seconds)
    {
        for (float t = 0; !condition() && t < limitSeconds; t += Engine.FrameSeconds) Engine.Step();
        return condition();
    }

    /// <summary>Runs the coroutine on the game manager until it ends; false if it didn't within the limit.</summary>
    public static bool Run(IEnumerator routine, float limitSeconds = Routine_Limit_Seconds)
    {
        bool done = false;
        GameManager.instance.StartCoroutine(Then(routine, () => done = true));
        return RunUntil(() => done, limitSeconds);
    }

    static IEnumerator Then(IEnumerator routine, Action done)
    {
        yield return routine;
        done();
    }

    /// <summary>The living beast of the battle; after a game over, the game-over screen's Play Again starts the next battle.</summary>
    public static Beast Battle()
    {
        if (GameOverUIManager.instance.gameObject.activeInHierarchy)
        {
            Assert.True(RunUntil(() => GameOverUIManager.instance.btnPlayAgain.gameObject.activeInHierarchy));
            Tap(GameOverUIManager.instance.btnPlayAgain);
        }
        Assert.True(RunUntil(() => GameManager.instance.isActiveBeastAlive && !GameOverUIManager.instance.gameObject.activeInHierarchy && !isLoadingBattle), "no battle");
        return GameManager.instance.activeBeastClass;
    }

    /// <summary>A battle is being built: the loading overlay shows and doesn't yet wait for the player's tap.</summary>
    static bool isLoadingBattle
    {
        get
        {
            EpicButton tapToStart = LoadingOverlayUIManager.instance.btnContinue;
            return LoadingOverlayUIManager.instance.gameObject.activeInHierarchy && !(tapToStart.gameObject.activeInHierarchy && tapToStart.interactable);
        }
    }

    // ---- the save file ------------------------------------------------------------------

    /// <summary>Loads the save file as the game does at start (SaveManager.LoadAll: every manager takes its part).</summary>
    public static void Reload()
    {
        Assert.True(Run(SaveManager.instance.LoadAll()));
    }

    /// <summary>Replaces the save file with one that holds only these entries, then loads it.</summary>
    public static void LoadSave(params SaveManager.SaveEntry[] entries)
    {
        var file = new SaveManager.SaveFile();
        file.entries.AddRange(entries);
        File.WriteAllText(savePath, JsonUtility.ToJson(file));
        Reload();
    }

    /// <summary>A new game: no save file, then the load.</summary>
    public static void NewGame()
    {
        File.Delete(savePath);
        Reload();
    }

    /// <summary>A stored tag with int values (a list, or a dictionary's values when keys are given).</summary>
    public static SaveManager.SaveEntry Entry(string tag, int[] ints, int[] keys = null)
    {
        var entry = new SaveManager.SaveEntry { tag = tag };
        entry.ints.AddRange(ints);
        if (keys != null) entry.keys.AddRange(keys);
        return entry;
    }

    public static SaveManager.SaveEntry Entry(string tag, int value) { return Entry(tag, new[] { value }); }

    /// <summary>The stored entries of the save file, by tag.</summary>
    public static Dictionary<string, SaveManager.SaveEntry> SavedEntries()
    {
        return JsonUtility.FromJson<SaveManager.SaveFile>(File.ReadAllText(savePath)).entries.ToDictionary(e => e.tag);
    }

    /// <summary>The progress tags (every SaveFileTag but the battle tags), by name.</summary>
    public static IEnumerable<string> ProgressTags()
    {
        return typeof(Tag).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(Tag))
            .Select(f => (Tag)f.GetValue(null)).Except(Tag.allBattleTags).Select(t => t.name);
    }

    /// <summary>What each progress tag holds in the managers now, as text, by tag.</summary>
    public static Dictionary<string, string> ProgressState()
    {
        PlayerManager pm = PlayerManager.instance;
        BeastDataManager beasts = BeastDataManager.instance;
        MutationManager mutations = MutationManager.instance;
        ChallengeManager challenges = ChallengeManager.instance;
        List<Crate> slots = Enumerable.Range(0, PlayerManager.Teleporter_Slots + 1).Select(pm.GetCrateInSlot).ToList();
        List<Crate> queue = (List<Crate>)typeof(PlayerManager).GetField("_nextCrates", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(pm);
        return new Dictionary<string, string>
        {
            [Tag.BioBits] = pm.totalBioBits.ToString(),
            [Tag.BioBitsMultiplier] = pm.has2xBioBitsMultiplier.ToString(),
            [Tag.CompletedRuns] = pm.completedRuns.ToString(),
            [Tag.Batteries] = pm.batteries.ToString(),
            [Tag.CrateDropIndex] = pm.crateDropIndex.ToString(),
            [Tag.LastAdWatchTime] = Instant(pm.lastAdWatchTime),
            [Tag.FirstIronCrate] = pm.hasWarpedFirstIronCrate.ToString(),
            [Tag.NuclearCode] = pm.nuclearBundlePrizeCode,
            [Tag.BundlesPurchased] = Text(pm.GetSavablePurchasedBundles()),
            [Tag.CrateTiers] = Text(slots.Select(c => c == null ? "-" : c.tier.ToString())),
            [Tag.CrateMutations] = Text(slots.Where(c => c != null).SelectMany(c => c.mutationDrops.Select(m => m.mutId))),
            [Tag.CrateMutationCounts] = Text(slots.Where(c => c != null).SelectMany(c => c.mutationDropCounts)),
            [Tag.CrateStartUnlockTimes] = Text(slots.Where(c => c != null).Select(c => Instant(c.startUnlockTime))),
            [Tag.NextCrateTiers] = Text(queue.Select(c => c.tier)),
            [Tag.NextCrateMutations] = Text(queue.SelectMany(c => c.mutationDrops.Select(m => m.mutId))),
            [Tag.NextCrateMutationCounts] = Text(queue.SelectMany(c => c.mutationDropCounts)),
            [Tag.MusicEnabled] = AudioManager.instance.isMusicEnabled.ToString(),
            [Tag.SoundEnabled] = AudioManager.instance.isSoundEnabled.ToString(),
            [Tag.NotificationsOn] = NotificationManager.instance.areNotificationsOn.ToString(),
            [Tag.HighlightsOn] = EveryplayManager.instance.areHighlightsEnabled.ToString(),
            [Tag.BeastUnlocks] = Text(beasts.GetBeastUnlocks()),
            [Tag.BeastHighScores] = Text(beasts.GetBeastHighScores()),
            [Tag.DifficultyCompletion] = Text(beasts.GetDifficultyCompletion()),
            [Tag.BeastWins] = Text(beasts.GetWins()),
            [Tag.EnemiesKilled] = Text(beasts.GetEnemiesKilled()),
            [Tag.BestCombo] = Text(beasts.GetBestCombos()),
            [Tag.BestWaves] = Text(beasts.GetBestWaves()),
            [Tag.BattleSlotMutations] = Text(beasts.GetEquippedBattleMutations()),
            [Tag.BeastSlotMutations] = Text(beasts.GetEquippedBeastMutations()),
            [Tag.SkinSlotMutations] = Text(beasts.GetEquippedSkinMutations()),
            [Tag.MutationLevels] = Text(mutations.GetMutationLevelDict()),
            [Tag.MutationCounts] = Text(mutations.GetMutationCountDict()),
            [Tag.MutationSeen] = Text(mutations.GetMutationsSeenDict()),
            [Tag.SerumInventory] = Text(SerumManager.instance.GetSerumInventoryDict()),
            [Tag.TutorialStatus] = Text(TutorialManager.instance.GetTutorialStatus()),
            [Tag.LastRunRate] = TutorialManager.instance.lastRunRatingPopup.ToString(),
            [Tag.CurrentChallengeIds] = Text(challenges.GetActiveChallenges().Select(c => c.id)),
            [Tag.ChallengesProgress] = Text(challenges.GetActiveChallenges().Select(c => c.progress)),
            [Tag.ChallengeDifficulties] = Text(challenges.GetActiveChallenges().Select(c => c.difficultyRequired)),
            [Tag.NewestChallengeId] = challenges.newestChallengeId.ToString(),
            [Tag.ChallengeRank] = challenges.challengeRank.ToString(),
            [Tag.ChallengeStars] = challenges.challengeStars.ToString(),
        };
    }

    /// <summary>The moment a time stands for (a loaded time comes back in local time).</summary>
    static string Instant(DateTime time) { return (time.Kind == DateTimeKind.Local ? time.ToUniversalTime() : time).ToString("yyyy-MM-dd HH:mm:ss.fffffff"); }

    static string Text<T>(IEnumerable<T> values) { return string.Join(",", values); }

    static string Text<K, V>(Dictionary<K, V> dict) { return Text(dict.OrderBy(p => p.Key).Select(p => p.Key + "=" + p.Value)); }

    // ---- the battle -----------------------------------------------------------------------

    /// <summary>
    /// Plays on at the given difficulty and wave until disposed. Only a battle start sets these, and
    /// DifficultyHelper reads nothing else, so they are set on the managers' fields.
    /// </summary>
    public static IDisposable Playing(EpicConstants.Difficulty difficulty, int wave)
    {
        FieldInfo difficultyField = typeof(GameManager).GetField("_currentDifficulty", BindingFlags.Instance | BindingFlags.NonPublic);
        FieldInfo waveField = typeof(WaveManager).GetField("_currentWave", BindingFlags.Instance | BindingFlags.NonPublic);
        object oldDifficulty = difficultyField.GetValue(GameManager.instance);
        object oldWave = waveField.GetValue(WaveManager.instance);
        difficultyField.SetValue(GameManager.instance, difficulty);
        waveField.SetValue(WaveManager.instance, wave);
        return new Undo(() =>
        {
            difficultyField.SetValue(GameManager.instance, oldDifficulty);
            waveField.SetValue(WaveManager.instance, oldWave);
        });
    }

    sealed class Undo : IDisposable
    {
        readonly Action _undo;
        public Undo(Action undo) { _undo = undo; }
        public void Dispose() { _undo(); }
    }
}
