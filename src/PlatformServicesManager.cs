/*
 * Wraps Google Play Games for sign-in through Unity's Social API, leaderboard screens and a rank
 * lookup for the game-over screen. Initialize configures and activates Play Games, which makes
 * Social.localUser go through it, so it must run before any authenticate call. The leaderboard
 * screens fall back to a sign-in attempt when the player is not authenticated. LoadScores reports
 * its result asynchronously by writing to GameOverUIManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using GooglePlayGames.BasicApi;

public class PlatformServicesManager : MonoBehaviour {
    /// <summary>
    /// Seconds, compared against Time.realtimeSinceStartup.
    /// </summary>
    private const int Authenticate_Timeout_Seconds = 8;

    private static PlatformServicesManager _instance;

    public static PlatformServicesManager instance {
        get { return _instance; }
    }

    public string challengeLeaderboard {
        get { return "YOUR_DAILY_CHALLENGE_LEADERBOARD_ID"; }
    }

    void Awake() {
        _instance = this;
    }

	/// <summary>
	/// Builds a default client configuration, hands it to Play Games and turns off its debug
	/// logging, then activates Play Games.
	/// </summary>
	public void Initialize() {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);

        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
        // Activate the Google Play Games platform
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    public bool IsPlatformAuthenticated() {
        return GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated();
    }

    /// <summary>
    /// Fire-and-forget: the callback ignores the result.
    /// </summary>
    public void AuthenticatePlatform() {
        Social.localUser.Authenticate((bool success) => {
            // login only
        });
    }

    /// <summary>
    /// Ends when the sign-in callback fires or after the timeout, whichever is first. The success
    /// flag is not kept, so callers should check IsPlatformAuthenticated afterwards.
    /// </summary>
    public IEnumerator AuthenticatePlatformRoutine() {
        float startTime = Time.realtimeSinceStartup;
        bool authComplete = false;

        Social.localUser.Authenticate((bool success) => {
            authComplete = true;
        });

        // wait for auth to complete or for a timeout
        while(!authComplete) {
            // bail out if we've been waiting too long
            if (Time.realtimeSinceStartup - startTime > Authenticate_Timeout_Seconds) {
                // After the timeout the loop exits, but a late callback can still set
                // authComplete.
                Debug.Log("Platform Authentication Timed Out!");
                break;
            }

            // Yields one frame per pass so the sign-in callback gets a chance to run.
            yield return null;
        }
    }

    public void ShowLeaderboardMainMenu() {
        // When not signed in, only a sign-in is started; the leaderboard does not open afterwards.
        if (IsPlatformAuthenticated()) {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI();
        } else {
            AuthenticatePlatform();
        }
    }

    public void ShowBeastLeaderboard(BeastManager.BeastType beastType) {
        if (IsPlatformAuthenticated()) {
            GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(GetLeaderboardByBeast(beastType));
        } else {
            AuthenticatePlatform();
        }
    }

    public void LoadScores(BeastManager.BeastType beastType) {
        // Asks for one player-centred row from the public all-time board for this beast. Only a
        // valid success or stale-success response writes the rank and sets the loaded flag; any
        // other response leaves both untouched.
        GooglePlayGames.PlayGamesPlatform.Instance.LoadScores(
            GetLeaderboardByBeast(beastType),
            LeaderboardStart.PlayerCentered,
            1,
            LeaderboardCollection.Public,
            LeaderboardTimeSpan.AllTime,
            (data) => {
                if (data.Valid) {
                    if (data.Status == ResponseStatus.Success || data.Status == ResponseStatus.SuccessWithStale) {
                        GameOverUIManager.instance.asyncLeaderRank = data.PlayerScore.rank;
                        GameOverUIManager.instance.asyncScoreLoaded = true;
                    }
                }
            }
        );
    }

    public string GetLeaderboardByBeast(BeastManager.BeastType beastType) {
        // Beasts without a case get an empty string.
        switch (beastType) {
            case BeastManager.BeastType.BioHazard:
                return "YOUR_BIO_HAZARD_LEADERBOARD_ID";
            case BeastManager.BeastType.Salamancer:
                return "YOUR_SALAMANCER_LEADERBOARD_ID";
            case BeastManager.BeastType.BionicBunny:
                return "YOUR_BIONIC_BUNNY_LEADERBOARD_ID";
            case BeastManager.BeastType.BabyYeti:
                return "YOUR_BABY_YETI_LEADERBOARD_ID";
            case BeastManager.BeastType.Kartherax:
                return "YOUR_KARTHERAX_LEADERBOARD_ID";
            case BeastManager.BeastType.ToxicMantis:
                return "YOUR_TOXIC_MANTIS_LEADERBOARD_ID";
            case BeastManager.BeastType.CarnaxJr:
                return "YOUR_CARNAX_JR_LEADERBOARD_ID";
            case BeastManager.BeastType.Frogzard:
                return "YOUR_FROGZARD_LEADERBOARD_ID";
            default:
                return string.Empty;
        }
    }
}
