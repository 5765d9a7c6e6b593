/*
 * Plays named session scripts through HostSession and checks their text output. The sessions cover
 * crates, the shop, challenges, cloud saves, restarts, highlights, leaderboards, notifications and
 * tutorials. Each session writes into a data folder, and tests that pass one folder to two
 * sessions check what the second reads back. A web service opened in a using block supplies the
 * host map. No_Service_Host_Map sends requests to a closed local port, so the server appears to be
 * down.
 */
using Xunit;

/// <summary>
/// The jobs of crates, shop, challenges and the outside services, each a session played through
/// the start; most need the web service stand-in (crate unlocks ask it the time).
/// </summary>
public class ServiceJobTests
{
    static string Play(string session, string dataDir, string hostMap, string timeZone = null)
    {
        // Every session's output is checked for a logged exception before the test's own checks. A
        // session that threw fails even if its expected texts appear.
        string output = HostSession.Run(HostSession.Script(session), dataDir, hostMap, timeZone);
        Assert.DoesNotContain("[Exception]", output);
        return output;
    }

    static string Play(string session, string hostMap)
    {
        // A fresh data folder, so the session starts with no save.
        return Play(session, HostSession.NewDataDir(), hostMap);
    }

    [Fact]
    public void CratesWarpUnlockOpenAndOpenNowForBioBits()
    {
        using (var service = new WebServiceStandIn())
        {
            string output = Play("crates", service.hostMap);
            Assert.Contains("[text] MutationsUIManager/crateTeleporter0/textName: Iron", output);
            // A notification is scheduled 10800 s, three hours, ahead.
            Assert.Contains("Notifications: #1 in 10800 s", output);
            Assert.Contains("[text] OpenCrateUIManager/textMutationName: Thorn Skin", output);
            Assert.Contains("[text] NotificationUIManager/Style_PlinkChat/textDetails: Here's the DNA you own, and amount needed to <color=orange>Level Up</color> the Mutation for <color=orange>Free</color>!", output);
            Assert.Contains("[text] NotificationUIManager/Style_PlinkChat/textDetails: Don't worry about looking at the rest of the lab yet. For now let's try another escape!", output);
            Assert.Contains("[text] loaderPopupHigh/popupOnBackgroundPrefab(Clone)/textMsg: Crate not unlocked yet.", output);
            Assert.Contains("[text] ConfirmUIManager/Style_Default/textConfirmTitle: Not Enough BioBits!", output);
            // A second crate opens, and this mutation name must appear on the open-crate screen.
            Assert.Contains("[text] OpenCrateUIManager/textMutationName: Deja Vu", output);
        }
    }

    [Fact]
    public void CratesWaitForAServerThatIsDown()
    {
        // The time request fails, so the error notice must show.
        string output = Play("crates-server-down", World.No_Service_Host_Map);
        Assert.Contains("Server response encountered an error. Please try again later.", output);
        // No notification may be scheduled when the time request fails.
        Assert.DoesNotContain("Notifications: #1 in", output);
    }

    /// <summary>Played nine hours ahead of UTC: the saved times (the ad's, the free crate's) read back unchanged after a restart.</summary>
    [Fact]
    public void ShopPurchaseIsRefusedByBillingAndAnAdPaysBioBitsOncePerCooldownKeptOverARestart()
    {
        // One folder for both sessions, so the restart session reads the first session's save.
        string data = HostSession.NewDataDir();
        using (var service = new WebServiceStandIn())
        {
            string output = Play("shop", data, service.hostMap, "Asia/Tokyo");
            Assert.Contains("Billing: purchase of 'biobits3k' not paid", output);
            Assert.Contains("[text] NotificationUIManager/Style_PlinkSad/textTitle: Purchase Failed!", output);
            Assert.Contains("[text] NotificationUIManager/Style_TitleImage/textTitle: 75 BioBits Added!", output);
            Assert.Contains("[text] InfoHeaderUIManager/textCurrency: 226", output);
            // Only the start of the countdown is matched, because its seconds depend on how long
            // the session took.
            Assert.Contains("[text] loaderPopupHigh/popupOnBackgroundPrefab(Clone)/textMsg: Free BioBits again in 9:", output);
            output = Play("shop-restart", data, service.hostMap, "Asia/Tokyo");
            // The free crate must still be ready after the restart.
            Assert.Contains("  MutationsUIManager/crateFree/textCrateFree: Tap to Open", output);
            // The cooldown must still show minutes and seconds after the restart, and the
            // single-digit minute keeps it under ten minutes, so it was kept rather than reset.
            Assert.Matches("  ShopUIManager/textWatchAd: Next in [0-9]:[0-5][0-9]\n", output);
        }
    }

    [Fact]
    public void ChallengesCompleteInBattleRankUpAndReplace()
    {
        using (var service = new WebServiceStandIn())
        {
            string output = Play("challenges", service.hostMap);
            Assert.Contains("[text] ChallengesUIManager/textStars: 1 / 3", output);
            // The stars go from 1 to 2 out of 3 as challenges complete in battle.
            Assert.Contains("[text] ChallengesUIManager/textStars: 2 / 3", output);
            // The third challenge record shows its replacement.
            Assert.Contains("[text] ChallengesUIManager/challengeRecord2/fontSizerTMP: Reach a 20 Combo", output);
            // The rank up pays 250 BioBits, which must show on the rank-up text.
            Assert.Contains("[text] ChallengesUIManager/textRankUp: Rank Up! <sprite=\"InlineAssets\" name=\"BioBit_RankUp\">+250", output);
            Assert.Contains("[text] InfoHeaderUIManager/textCurrency: 627", output);
        }
    }

    [Fact]
    public void CloudSaveFromOneDeviceLoadsIntoAnotherAndFailsWithTheServerDown()
    {
        string deviceB = HostSession.NewDataDir();
        using (var service = new WebServiceStandIn())
        {
            // The first device uses its own fresh folder, and the second device uses deviceB.
            string saved = Play("cloud-save-load-1", HostSession.NewDataDir(), service.hostMap);
            Assert.Contains("[text] ConfirmUIManager/Style_CloudSave/textTitle: Save to Cloud?", saved);
            Assert.Contains("Saved to Cloud for 1001", saved);
            string loaded = Play("cloud-save-load-2", deviceB, service.hostMap);
            Assert.Contains("[text] ConfirmUIManager/Style_CloudSave/textOverwrite: Some of your Device data is better. Are you sure you want to overwrite your Device data?", loaded);
            // The search starts at the recover confirmation, so the currency of 1 is the one shown
            // after the cloud data loads, not an earlier one. The newline keeps 1 from matching a
            // longer number.
            Assert.Contains("[text] InfoHeaderUIManager/textCurrency: 1\n", loaded.Substring(loaded.IndexOf("Confirm recover Cloud data?")));
            Assert.Contains("[text] MutationDetailsUIManager/mutationIcon_Details/textLevel: Level 2", loaded);
        }
        // Outside the using block the service is gone, and the host map points at the closed port,
        // so loading on deviceB must fail with the error notice.
        string failed = Play("cloud-save-load-3", deviceB, World.No_Service_Host_Map);
        Assert.Contains("[text] NotificationUIManager/Style_TitleDesc/textDescription: Server response encountered an error. Please try again later.", failed);
    }

    [Fact]
    public void ProgressIsBackAfterARestart()
    {
        string data = HostSession.NewDataDir();
        using (var service = new WebServiceStandIn())
        {
            // The first session's save is what the second session starts from.
            Play("progress-restart-1", data, service.hostMap);
            string output = Play("progress-restart-2", data, service.hostMap);
            Assert.Contains("[text] InfoHeaderUIManager/textCurrency: 151", output);
            // Slot 1 still holds the Reinforced crate after the restart.
            Assert.Contains("[text] MutationsUIManager/crateTeleporter1/textName: Reinforced", output);
            // No chat tutorial may show again after the restart.
            Assert.DoesNotContain("Style_PlinkChat", output);
        }
    }

    [Fact]
    public void HighlightsAreRecordedWhenSwitchedOnAndReplayed()
    {
        using (var service = new WebServiceStandIn())
        {
            string output = Play("highlights", service.hostMap);
            int switchedOn = output.IndexOf("Record Highlights On");
            // The toggle text must appear at all.
            Assert.True(switchedOn > 0);
            // Recording must start only after the toggle was switched on.
            Assert.True(output.IndexOf("Everyplay: recording started") > switchedOn);
            Assert.Contains("Everyplay: playing the last recording (6.50 s)", output);
        }
    }

    [Fact]
    public void LeaderboardsSignInReportTheScoreAndShowTheRank()
    {
        using (var service = new WebServiceStandIn())
        {
            string output = Play("leaderboards", service.hostMap);
            // Signed in while the game loads: the first game over reports and ranks before Leaders is ever tapped.
            string firstRun = output.Substring(0, output.IndexOf("> tap btnLeaders"));
            // The first game over's score is reported and ranked before any tap on Leaders.
            Assert.Contains("Score 100 reported successfully!", firstRun);
            Assert.Contains("[text] GameOverUIManager/textLeaderRank: <sprite=\"InlineAssets\" name=\"Trophy_GameOver\">1", firstRun);
            Assert.Contains("Score 197 reported successfully!", output);
            // The later score of 197 must be reported and shown at rank 1.
            Assert.Contains("  #1 local 197", output);
        }
    }

    [Fact]
    public void NotificationsAreScheduledForCratesAndCancelledBySettings()
    {
        using (var service = new WebServiceStandIn())
        {
            string output = Play("notifications", service.hostMap);
            // Three notifications are scheduled at 14400 s, 600 s and 10800 s.
            Assert.Contains("Notifications: #3 in 14400 s", output);
            Assert.Contains("Notifications: #2 in 600 s", output);
            Assert.Contains("Notifications: #1 in 10800 s", output);
            int off = output.IndexOf("Crate Notifications Off");
            // Notification #3 must be cancelled before the setting is switched off.
            Assert.True(off > output.IndexOf("Notifications: #3 cancelled"));
            // After the setting is off, no notification may be scheduled or cancelled.
            Assert.DoesNotContain("Notifications: #", output.Substring(off));
        }
    }

    [Fact]
    public void TutorialsAndPromptsShowOnceAndAreKeptInTheSave()
    {
        string data = HostSession.NewDataDir();
        using (var service = new WebServiceStandIn())
        {
            // The first session shows the crate, mutation and save tutorials and the special
            // offer.
            string first = Play("tutorials-and-prompts-1", data, service.hostMap);
            Assert.Contains("Tap the Batteries to get some Crates!", first);
            Assert.Contains("Pick a <sprite=\"InlineAssets\" name=\"HelixWhite_Tutorial\"><color=orange>Mutation</color> before more bots show up!", first);
            Assert.Contains("Looks like you've made lots of progress. Let me show you how to save!", first);
            Assert.Contains("[text] ConfirmUIManager/Style_Default/textConfirmTitle: SPECIAL OFFER!", first);
            string again = Play("tutorials-and-prompts-2", data, service.hostMap);
            // The second session uses the same save, so no chat tutorial may show again.
            Assert.DoesNotContain("Style_PlinkChat/textDetails", again);
            // The second session must still reach wave 2 and show it on the game-over screen.
            Assert.Contains("[text] GameOverUIManager/recordWaveReached/textValue: 2", again);
        }
    }
}
