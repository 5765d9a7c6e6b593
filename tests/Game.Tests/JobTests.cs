/*
 * End-to-end tests. Each one plays a scripted session in a new host process and searches its
 * printed log for lines the game writes: spawns and removals, screens opened and closed, label
 * texts, health and buttons. Play expands the script, supplies a new data folder unless one is
 * passed, and fails on any logged exception. A test that passes one folder to two Play calls
 * relies on the second session loading the save the first one wrote. A test that talks to the web
 * service starts a WebServiceStandIn and passes its host map. The class carries no Collection
 * attribute and uses no World; each test works only through its own processes and folders.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>One session a job, played through the start as the player types it.</summary>
public class JobTests
{
    /// <summary>
    /// A null dataDir gives a new empty folder, so the session starts with no save; a null hostMap
    /// becomes an empty WWW_HOST_MAP, so no request is redirected.
    /// </summary>
    static string Play(string session, string dataDir = null, string hostMap = null)
    {
        string output = HostSession.Run(HostSession.Script(session), dataDir ?? HostSession.NewDataDir(), hostMap);
        // Every session must run without a logged exception, checked before the test's own
        // asserts.
        Assert.DoesNotContain("[Exception]", output);
        return output;
    }

    static int Count(string output, string line)
    {
        // Regex.Escape makes the brackets and '+' literal, so this counts non-overlapping copies
        // of the exact text.
        return Regex.Matches(output, Regex.Escape(line)).Count;
    }

    /// <summary>The saved BioBits set as a player who saved them up would have them.</summary>
    static void SetSavedBioBits(string dataDir, int bioBits)
    {
        string save = Path.Combine(dataDir, "save.json");
        // Replaces the first number in the ints array of the entry tagged BioBits, which needs
        // save.json's exact spacing; when nothing matches, the file is rewritten unchanged. The
        // group is written ${1} because, once 600 is appended, $1600 would name group 1600.
        File.WriteAllText(save, Regex.Replace(File.ReadAllText(save), "(\"tag\":\"BioBits\",\"keys\":\\[\\],\"ints\":\\[)\\d+", "${1}" + bioBits));
    }

    [Fact]
    public void FirstRunBreaksOutOfTheCellAndReachesTheHub()
    {
        string output = Play("first-run-to-hub");
        // The tutorial enemy's removal, a Guard spawn and the beasts screen opening mark the hub
        // as reached.
        Assert.Contains("[-] EnemyTutorialDestroyed", output);
        Assert.Contains("[+] EnemyGuard", output);
        Assert.Contains("[open] BeastsUIManager", output);
    }

    [Fact]
    public void ARestartBootsThroughTheTitleOntoTheHubWithTheSavedProgress()
    {
        string dir = HostSession.NewDataDir();
        Play("first-run-to-hub", dir);
        // Same folder, so this session boots from the first one's save; a currency of 151 and no
        // EnemyTutorialUL spawn show that the save was loaded.
        string output = Play("boot-to-hub-2", dir);
        Assert.Contains("[closed] TitleUIManager", output);
        Assert.Contains("[open] BeastsUIManager", output);
        Assert.Contains("[text] InfoHeaderUIManager/textCurrency: 151", output);
        Assert.DoesNotContain("[+] EnemyTutorialUL", output);
    }

    [Fact]
    public void TheHubShowsEachBeastsPowerUnlockPriceAndStats()
    {
        // The server answers the hub's web requests through the host map and is killed when the
        // using block ends.
        using (var server = new WebServiceStandIn())
        {
            string output = Play("browse-beasts", null, server.hostMap);
            Assert.Contains("[text] BeastsUIManager/textBeastName: Salamancer", output);
            Assert.Contains("[text] BeastsUIManager/textBeastPower: Power: Lava Flow", output);
            Assert.Contains("[text] BeastsUIManager/panelLocked/textUnlockPrice: <sprite=\"InlineAssets\" name=\"BioBit\">500", output);
            Assert.Contains("[text] BeastStatsUIManager/textDamage: 100", output);
            Assert.Contains("[text] BeastStatsUIManager/textTitle: Frogzard", output);
        }
    }

    [Fact]
    public void UnlockingABeastIsRefusedWithTooFewBioBitsAndChargesItsPriceWithEnough()
    {
        string dir = HostSession.NewDataDir();
        using (var server = new WebServiceStandIn())
        {
            string output = Play("unlock-beast", dir, server.hostMap);
            // With too few BioBits, the 500 price is wrapped in a color tag and the shortfall
            // title is shown.
            Assert.Contains("[text] ConfirmUIManager/Style_Default/textConfirmPrice: <color=#D40606><sprite=\"InlineAssets\" name=\"BioBit\">500</color>", output);
            Assert.Contains("[text] ConfirmUIManager/Style_Default/textConfirmTitle: Not Enough BioBits!", output);
            // Between sessions the save gets 600 BioBits, so the second session can pay 500 and
            // the header shows the 100 left.
            SetSavedBioBits(dir, 600);
            output = Play("unlock-beast-paid", dir, server.hostMap);
            Assert.Contains("[text] InfoHeaderUIManager/textCurrency: 100", output);
            Assert.Contains("[text] PlayGameUIManager/textTitle: Salamancer", output);
            Assert.Contains("[+] BeastSalamancer", output);
        }
    }

    [Fact]
    public void PlayStartsTheBeastOnAnOpenDifficultyAndRefusesLockedOnes()
    {
        using (var server = new WebServiceStandIn())
        {
            string output = Play("start-battle", null, server.hostMap);
            // Popups refuse a locked beast and the locked Hard and Survival modes; the beasts
            // screen closing and the pause button then show that a battle started.
            Assert.Contains("[text] loaderPopupHigh/popupOnBackgroundPrefab(Clone)/textMsg: Choose an unlocked Beast to play.", output);
            Assert.Contains("[text] loaderPopupHigh/popupOnBackgroundPrefab(Clone)/textMsg: Escape on Normal to unlock Hard mode!", output);
            Assert.Contains("[text] loaderPopupHigh/popupOnBackgroundPrefab(Clone)/textMsg: Escape on Hard to unlock Survival mode!", output);
            Assert.Contains("[closed] BeastsUIManager", output);
            Assert.Contains("[buttons] btnPause", output);
        }
    }

    [Fact]
    public void TheBreakoutBreaksTheCellBustsTheScientistsAndBeginsWaveOne()
    {
        string output = Play("breakout-tutorial");
        // EnemyTutorialLL's removal, the Beast Power hint, a Shockwave and a Monkakazi spawn mark
        // the way into wave one.
        Assert.Contains("[-] EnemyTutorialLL", output);
        Assert.Contains("[text] NotificationUIManager/Style_PlinkChat/textDetails: Use your <color=orange>Beast Power</color> to destroy the cell, and get ready for more enemies!", output);
        Assert.Contains("[+] GizmoShockwave", output);
        Assert.Contains("[text] ScrapUIManager/textScrap: <sprite=\"InlineAssets\" name=\"ScrapGlow\">100", output);
        Assert.Contains("[+] EnemyMonkakazi", output);
    }

    [Fact]
    public void AWaveFoughtToItsEndEarnsScrapCostsHeartsAndOpensTheWaveOver()
    {
        string dir = HostSession.NewDataDir();
        string output = Play("fight-a-wave", dir);
        // Two hearts are lost from five, and the scrap line is matched with the two leading spaces
        // the log gives it.
        Assert.Contains("[health] BeastBioHazard 4/5", output);
        Assert.Contains("[health] BeastBioHazard 3/5", output);
        Assert.Contains("  ScrapUIManager/textScrap: <sprite=\"InlineAssets\" name=\"ScrapGlow\">1,078", output);
        Assert.Contains("[open] WaveOverUIManager", output);
        // The save written to the folder must hold one battery after the wave.
        Assert.Contains("\"tag\":\"batteries\",\"keys\":[],\"ints\":[1]", File.ReadAllText(Path.Combine(dir, "save.json")));
    }

    [Fact]
    public void TheBeastPowerByTapAndBySpaceHitsEveryBotAround()
    {
        string output = Play("beast-power-1");
        // Exactly three Shockwave spawns in the session, and the two damage popups pin the values
        // the power deals.
        Assert.Equal(3, Count(output, "[+] GizmoShockwave"));
        Assert.Contains("[text] loaderPopup/popupDamagePrefab(Clone)/textMsg: 419", output);
        Assert.Contains("[text] loaderPopup/popupDamagePrefab(Clone)/textMsg: 391", output);
    }

    [Fact]
    public void AClearedWaveOffersThreeMutationsAndThePickedOneTakesEffect()
    {
        string output = Play("wave-over-mutation");
        Assert.Contains("[text] LoadingOverlayUIManager/textWaveName: Dorms", output);
        Assert.Contains("[text] WaveOverUIManager/btnMutateOption2/textName: Strength Up", output);
        Assert.Contains("[text] loaderPopupHigh/popupOnBackgroundPrefab(Clone)/textMsg: Select a Mutation first", output);
        Assert.Contains("[closed] WaveOverUIManager", output);
        // The newline joins the two bar lines, so the vertical bar's line must come straight after
        // the horizontal one.
        Assert.Contains("[icons] MutationBarUIManager_Horizontal: Damage\n[icons] MutationBarUIManager_Vertical: Damage", output);
        Assert.Contains("[text] loaderPopup/popupDamagePrefab(Clone)/textMsg: 114", output);
    }

    [Fact]
    public void SerumsAreBoughtWithBioBitsOrTakenFromStockOncePerWave()
    {
        string dir = HostSession.NewDataDir();
        string output = Play("serums-1", dir);
        Assert.Contains("[text] ConfirmUIManager/Style_Default/textConfirmTitle: Not Enough BioBits!", output);
        Assert.Contains("[text] InfoHeaderUIManager/textCurrency: 0\n", output);
        Assert.Contains("[text] WaveOverUIManager/btnMutateOption2/textName: Energy Drink", output);
        // serums-2 plays on serums-1's save in the same folder, checking the serum stock carried
        // over.
        output = Play("serums-2", dir);
        Assert.Contains("[text] WaveOverUIManager/textSerumHealth: 2", output);
        Assert.Contains("[text] WaveOverUIManager/textSerumStrength: 1", output);
        Assert.Contains("[text] loaderPopup/popupDamagePrefab(Clone)/textMsg: 157", output);
    }

    [Fact]
    public void PauseStopsTimeResumeCountsDownAndGivingUpEndsTheRun()
    {
        string output = Play("pause-resume");
        Assert.Contains("[text] loaderPopup/popupPauseCountdownPrefab(Clone)/textMsg: GO!", output);
        // The cooldown label reaching 13 but never 12 bounds how far the cooldown counts down
        // during the pause and resume.
        Assert.Contains("[text] BattleControlsUIManager/textBeastPowerCooldown: 13", output);
        Assert.DoesNotContain("[text] BattleControlsUIManager/textBeastPowerCooldown: 12", output);
        // Losing focus must open InfoHeaderUIManager and then PauseUIManager on the lines right
        // after the '> focus off' line.
        Assert.Contains("> focus off\n[open] InfoHeaderUIManager\n[open] PauseUIManager", output);
        Assert.Contains("[open] GameOverUIManager", output);
    }

    [Fact]
    public void AFallenBeastRevivesFreeOnceThenForAnAdButNotForTooFewBioBits()
    {
        string output = Play("revive");
        Assert.Contains("[text] ReviveUIManager/btnReviveFree/textReviveFree2: First Time Free", output);
        Assert.Contains("[text] loaderPopupHigh/popupOnBackgroundPrefab(Clone)/textMsg: Not enough BioBits", output);
        Assert.Contains("Ads: showed 'rewardedVideo' (1 so far)", output);
        // Exactly two full-health lines are needed, so one revive too many or too few fails the
        // test.
        Assert.Equal(2, Count(output, "[health] BeastBioHazard 5/5"));
    }

    [Fact]
    public void GameOverPaysBioBitsForTheScrapPlayAgainReplaysAndBeatingTheBossWins()
    {
        string output = Play("game-over-and-win");
        // The game-over BioBits and the currency header are checked on the first session;
        // final-boss then starts from a new folder.
        Assert.Contains("[text] GameOverUIManager/textBioBits: <sprite=\"InlineAssets\" name=\"BioBit_GameOver\">4", output);
        Assert.Contains("[text] InfoHeaderUIManager/textCurrency: 154", output);
        Assert.Contains("[text] GameOverUIManager/textScore: <sprite=\"InlineAssets\" name=\"ScrapGlow\">146", output);
        output = Play("final-boss");
        Assert.Contains("[text] loaderPopup/popupTextYellowPrefab(Clone)/textMsg: YOUR ESCAPE ENDS HERE!", output);
        Assert.Contains("[-] EnemyFinalBoss", output);
        Assert.Contains("[text] GameOverUIManager/recordWaveReached/textValue: 9", output);
        Assert.Contains("[text] GameOverUIManager/textBioBits: <sprite=\"InlineAssets\" name=\"BioBit_GameOver\">247", output);
    }

    [Fact]
    public void ABattleSavedBetweenWavesResumesAfterARestart()
    {
        string dir = HostSession.NewDataDir();
        Play("save-and-quit-resume-1", dir);
        string output = Play("save-and-quit-resume-2", dir);
        // The second session offers to resume Normal wave 3 and brings back the scrap, health,
        // orbiter and offered mutation saved by the first.
        Assert.Contains("[text] ConfirmUIManager/Style_ResumeGame/textDesc_Sizer: Continue your escape on Normal Wave 3?", output);
        Assert.Contains("[text] ScrapUIManager/textScrap: <sprite=\"InlineAssets\" name=\"ScrapGlow\">1,138", output);
        Assert.Contains("[health] BeastBioHazard 2/5", output);
        Assert.Contains("[+] GizmoOrbiterSlow", output);
        Assert.Contains("[text] WaveOverUIManager/btnMutateOption1/textName: Meat Pie", output);
    }

    [Fact]
    public void AMutationEquippedAfterWaveFiveGoesIntoTheNextBattle()
    {
        using (var server = new WebServiceStandIn())
        {
            string output = Play("equip-mutations-and-skins", null, server.hostMap);
            Assert.Contains("[text] MutationEquipUIManager/textMutationName: Energy Drink", output);
            Assert.Contains("[text] panelMutations/btnBattleMutation/textLevel: Lv 1", output);
            Assert.Contains("[text] loaderPopupHigh/popupOnBackgroundPrefab(Clone)/textMsg: No Beast Mutations unlocked for Bio Hazard", output);
            Assert.Contains("[text] loaderPopupHigh/popupOnBackgroundPrefab(Clone)/textMsg: No Skins unlocked for Bio Hazard", output);
            Assert.Contains("[health] BeastBioHazard 6/6", output);
            // The game over empties the battle's mutation bar; the next battle's holds only the equipped one.
            int gameOver = output.IndexOf("[icons] MutationBarUIManager_Horizontal: none");
            Assert.True(gameOver > 0);
            Assert.True(output.IndexOf("[icons] MutationBarUIManager_Horizontal: MaxHealthCooldown\n", gameOver) > 0);
        }
    }

    [Fact]
    public void TheMutationLabLevelsUpAMutationForBioBitsAndRefusesTooFew()
    {
        using (var server = new WebServiceStandIn())
        {
            string output = Play("mutation-lab", null, server.hostMap);
            // The trailing newline pins the value at exactly 1, not 100 or 1,234.
            Assert.Contains("[text] InfoHeaderUIManager/textCurrency: 1\n", output);
            Assert.Contains("[text] MutationDetailsUIManager/mutationIcon_Details/textLevel: Level 2", output);
            // Matched with the two leading spaces the log gives this line.
            Assert.Contains("  panelMutations_Common/prefabMutationIconUI_MutationsTab(Clone)/textLevel: Lv 2", output);
            Assert.Contains("[text] ConfirmUIManager/Style_Default/textConfirmTitle: Not Enough BioBits!", output);
        }
    }

    [Fact]
    public void SettingsChangedAreKeptAcrossARestartAndTheirLinksOpen()
    {
        string dir = HostSession.NewDataDir();
        using (var server = new WebServiceStandIn())
        {
            string output = Play("settings-1", dir, server.hostMap);
            Assert.Contains("[Application] OpenURL http://game.example/help/", output);
            Assert.Contains("[text] NotificationUIManager/Style_SystemInfo/textInfo: Game Version: 1.5.6 Build 58", output);
            // The second session loads the first session's settings from the same folder, and the
            // toggles read back as they were set.
            output = Play("settings-2", dir, server.hostMap);
            Assert.Contains("  SettingsUIManager/btnMusic/text: Music Off", output);
            Assert.Contains("[text] SettingsUIManager/btnSound/text: Sound Off", output);
            Assert.Contains("[text] SettingsUIManager/btnNotifications/text: Crate Notifications Off", output);
            Assert.Contains("[text] SettingsUIManager/btnRecordHighlight/text: Record Highlights On", output);
        }
    }

    [Fact]
    public void EscapeClosesTheTopScreenAndOnTheHubQuitsTheApp()
    {
        using (var server = new WebServiceStandIn())
        {
            string output = Play("back-and-quit", null, server.hostMap);
            Assert.Contains("[closed] BeastStatsUIManager", output);
            Assert.Contains("[closed] SettingsUIManager", output);
            // Escape must close the mutation details on the line right after the key line.
            Assert.Contains("> key Escape\n[closed] MutationDetailsUIManager", output);
            // Escape on the hub ends with the app's Quit logged.
            Assert.Contains("[Application] Quit", output);
        }
    }
}
