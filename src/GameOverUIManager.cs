/*
 * Runs the end-of-run screen. When GameManager raises onGameOver, the panel activates and a
 * coroutine records the run into the beast's saved stats and awards biobits. It then fills the
 * score and stat labels, waits for any challenges panel to close and saves challenge data. If the
 * platform is signed in, it also reports the score and polls for a leaderboard rank, which arrives
 * through the public asyncScoreLoaded and asyncLeaderRank properties. Static onOpen, onClose and
 * onReplay events let other UI react, and the buttons lead to replay, the game hub, the
 * leaderboard and the last recording.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class GameOverUIManager : MonoBehaviour
{
    public delegate void GameOverReplayEvent();
    public delegate void GameOverUIEvent();

    /// <summary>
    /// Scrap-to-biobits rate of 1 biobit per 100 scrap, e.g. 1,234 scrap gives 12.
    /// </summary>
    private const float Biobits_Per_Score = 0.01f;
    /// <summary>
    /// Both timeouts are measured with Time.realtimeSinceStartup, so they count real seconds
    /// whatever Time.timeScale is.
    /// </summary>
    private const int Leader_Rank_Timeout_Seconds = 15;
    private const int Leader_Report_Score_Seconds = 15;

    public GameObject imageVictory;
    public GameObject imageGameOver;

    public TextMeshProUGUI labelScore;
    public TextMeshProUGUI textScore;

    public TextMeshProUGUI labelBioBits;
    public TextMeshProUGUI textBioBits;
    public TextMeshProUGUI textBioBits2x;

    public TextMeshProUGUI textLeaderRank;

    public Image imageScreenshot;

    public EpicButton btnVideo;

    public GameOverStatRecordUI recordBeast;
    public GameOverStatRecordUI recordDifficulty;
    public GameOverStatRecordUI recordWaveReached;
    public GameOverStatRecordUI recordBestCombo;
    public GameOverStatRecordUI recordEnemiesKilled;

    public EpicButton btnPlayAgain;
    public EpicButton btnContinue;
    public EpicButton btnLeaders;

    /// <summary>
    /// Static events shared across scenes and instances; each is null-checked before it is raised.
    /// </summary>
    public static GameOverUIEvent onOpen;
    public static GameOverUIEvent onClose;
    public static GameOverReplayEvent onReplay;

    private static GameOverUIManager _instance;
    /// <summary>
    /// Written from outside through the public setters while ReportHighScoreRoutine polls them;
    /// that routine resets both before calling LoadScores, so a result from an earlier run is not
    /// read.
    /// </summary>
    private bool _asyncScoreLoaded;
    private int _asyncLeaderRank;
    private bool _adComplete;

    /// <summary>
    /// Kept so Close can stop the rank polling; it stays null until a signed-in run reaches the
    /// report step.
    /// </summary>
    private IEnumerator _reportHighScoreRoutine;

    public static GameOverUIManager instance
    {
        get { return _instance; }
    }

    public bool asyncScoreLoaded
    {
        get { return _asyncScoreLoaded; }
        set { _asyncScoreLoaded = value; }
    }

    public int asyncLeaderRank
    {
        get { return _asyncLeaderRank; }
        set { _asyncLeaderRank = value; }
    }

    public bool adComplete
    {
        get { return _adComplete; }
        set { _adComplete = value; }
    }

    /// <summary>
    /// The onGameOver subscription is made in Awake so the handler still fires while the panel is
    /// inactive; OnDestroy removes it so the static event stops calling a destroyed object.
    /// </summary>
    void Awake()
    {
        _instance = this;
        btnContinue.onClick += ClickContinue;
        btnLeaders.onClick += ClickLeaders;
        btnPlayAgain.onClick += ClickPlayAgain;
        btnVideo.onClick += ClickVideo;

        GameManager.onGameOver += HandleEvent_GameManager_GameOver;
    }

    void OnDestroy()
    {
        GameManager.onGameOver -= HandleEvent_GameManager_GameOver;
    }

    /// <summary>
    /// Hides the panel without raising onClose, so listeners such as the info header are not told
    /// to close at scene start.
    /// </summary>
    void Start()
    {
        Close(false);
    }

    public void Close(bool broadcast)
    {
        if (_reportHighScoreRoutine != null)
        {
            StopCoroutine(_reportHighScoreRoutine);
        }

        gameObject.SetActive(false);

        if (broadcast == true && onClose != null)
        {
            onClose();
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);

        if (onOpen != null)
        {
            onOpen();
        }

        // The video button needs recording support, a recorded run and a thumbnail; the thumbnail
        // is dereferenced just below, so its null check has to stay in this condition.
        bool showButton = Everyplay.IsSupported() && Everyplay.IsRecordingSupported() && EveryplayManager.instance.wasVideoRecorded && EveryplayManager.instance.thumbnailTexture != null;

        if (showButton == true)
        {
            btnVideo.gameObject.SetActive(true);

            // The sprite uses a square region of the thumbnail whose side is the texture height,
            // starting at the bottom-left corner.
            imageScreenshot.sprite = Sprite.Create(EveryplayManager.instance.thumbnailTexture, new Rect(0, 0, EveryplayManager.instance.thumbnailTexture.height, EveryplayManager.instance.thumbnailTexture.height), Vector2.zero);
        }
        else
        {
            btnVideo.gameObject.SetActive(false);
        }
    }

    private void ClickContinue(EpicButton btn)
    {
        LoadingDoorsUIManager.instance.LoadGameHub();
    }

    private void ClickLeaders(EpicButton btn)
    {
        BeastManager.BeastType type = GameManager.instance.activeBeastClass.beastType;

        PlatformServicesManager.instance.ShowBeastLeaderboard(type);
    }

    /// <summary>
    /// Survival runs ask for confirmation and pass ReplayGame as the callback; every other
    /// difficulty replays at once.
    /// </summary>
    private void ClickPlayAgain(EpicButton btn)
    {
        if (GameManager.instance.currentDifficulty == EpicConstants.Difficulty.Survival)
        {
            ConfirmUIManager.instance.OpenConfirm_Survival(ReplayGame);
        }
        else
        {
            ReplayGame();
        }
    }

    private void ClickVideo(EpicButton btn)
    {
        Everyplay.PlayLastRecording();
    }

    /// <summary>
    /// Closes with broadcast so listeners hide too, then raises onReplay for whoever restarts the
    /// game.
    /// </summary>
    public void ReplayGame()
    {
        Close(true);

        if (onReplay != null)
        {
            onReplay();
        }
    }

    private void HandleEvent_GameManager_GameOver(bool didPlayerWin)
    {
        // Open must come first: Unity cannot start a coroutine on an inactive GameObject, and Open
        // is what activates this one.
        Open();

        StartCoroutine(ShowGameOverRoutine(didPlayerWin));
    }

    IEnumerator ShowGameOverRoutine(bool didPlayerWin)
    {
        // Counted on every game over, win or loss.
        PlayerManager.instance.completedRuns += 1;

        imageGameOver.SetActive(!didPlayerWin);
        imageVictory.SetActive(didPlayerWin);

        // Record offline stats

        BeastData beastData = BeastDataManager.instance.GetBeastDataByType(GameManager.instance.activeBeastClass.beastType);

        int waveReached = WaveManager.instance.currentWave;

        // Best wave and best combo are replaced only when strictly higher; kills accumulate across
        // runs.
        if (waveReached > beastData.bestWave)
        {
            beastData.bestWave = waveReached;
        }

        if (didPlayerWin == true)
        {
            beastData.wins += 1;
        }

        int bestComboThisRun = GameManager.instance.activeBeastClass.bestComboThisRun;

        if (bestComboThisRun > beastData.bestCombo)
        {
            beastData.bestCombo = bestComboThisRun;
        }

        beastData.enemiesKilled += GameManager.instance.activeBeastClass.botsDestroyedThisRun;

        int rawScore = GameManager.instance.activeBeastClass.scrap;

        // RecordFinalScore reports whether this score became the beast's new local best; only the
        // label text depends on it.
        bool newLocalHighscore = BeastDataManager.instance.RecordFinalScore(GameManager.instance.activeBeastClass.beastType, rawScore);

        labelScore.gameObject.SetActive(true);

        if (newLocalHighscore == true)
        {
            labelScore.text = "NEW SCRAP RECORD!";
            textScore.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.ScrapGlow, false) + EpicUtils.AddCommas(rawScore);
        }
        else
        {
            labelScore.text = "SCRAP COLLECTED";
            textScore.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.ScrapGlow, false) + EpicUtils.AddCommas(rawScore);
        }

        labelBioBits.text = "BIOBITS EARNED";

        // Floors, then clamps at zero: 1,234 scrap times 0.01 is 12.34, giving 12, and a negative
        // scrap total gives 0. With the 2x multiplier this becomes 24, and that doubled amount is
        // what reaches totalBioBits and analytics.
        int earnedBioBits = Mathf.Max(0, Mathf.FloorToInt(rawScore * Biobits_Per_Score));

        if (PlayerManager.instance.has2xBioBitsMultiplier == true)
        {
            earnedBioBits *= 2;

            textBioBits.gameObject.SetActive(false);
            textBioBits2x.gameObject.SetActive(true);
            textBioBits2x.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.DoubleBioBits, false) + EpicUtils.AddCommas(earnedBioBits);
        }
        else
        {
            textBioBits.gameObject.SetActive(true);
            textBioBits.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit_GameOver, false) + EpicUtils.AddCommas(earnedBioBits);
            textBioBits2x.gameObject.SetActive(false);
        }

        PlayerManager.instance.totalBioBits += earnedBioBits;

        Analytics.CustomEvent("GameOver", new Dictionary<string, object>
        {
            { "earnedBioBits", earnedBioBits },
            { "bestComboThisRun", bestComboThisRun },
            { "waveReached", waveReached },
            { "enemiesKilledThisRun", GameManager.instance.activeBeastClass.botsDestroyedThisRun },
        });

        // A skin mutation's name replaces the beast name when one is set.
        string useBeastName = beastData.skinMutation != null ? beastData.skinMutation.name : beastData.beastName;

        recordBeast.textLabel.text = useBeastName;
        recordBeast.textValue.text = GameManager.instance.currentDifficulty.ToString();

        recordWaveReached.textLabel.text = "Wave Reached";
        recordWaveReached.textValue.text = EpicUtils.AddCommas(waveReached);

        recordEnemiesKilled.textLabel.text = "Bots Busted";
        recordEnemiesKilled.textValue.text = EpicUtils.AddCommas(GameManager.instance.activeBeastClass.botsDestroyedThisRun);

        recordBestCombo.textLabel.text = "Best Combo";
        recordBestCombo.textValue.text = EpicUtils.AddCommas(bestComboThisRun);

        // Challenge completion is evaluated first, and the challenges panel opens only if at least
        // one challenge completed.
        ChallengeManager.instance.CheckForChallengesCompletedBeforeGameOver(didPlayerWin);

        if (ChallengeManager.instance.AreAnyChallengesComplete() == true)
        {
            StartCoroutine(ChallengesUIManager.instance.Open(true, true, false));
        }

        // Waits one frame at a time until the challenges panel is inactive, so saving, score
        // reporting and the tutorial hold off until the player dismisses it.
        while (ChallengesUIManager.instance.gameObject.activeInHierarchy == true)
        {
            yield return null;
        }

        SaveManager.instance.SaveChallengeData();

        // Without a signed-in platform no report is attempted and the rank shows a dash.
        if (PlatformServicesManager.instance.IsPlatformAuthenticated() == true)
        {
            _reportHighScoreRoutine = ReportHighScoreRoutine(rawScore);

            StartCoroutine(_reportHighScoreRoutine);
        }
        else
        {
            textLeaderRank.text = "-";
        }

        if (didPlayerWin == true)
        {
            TutorialManager.instance.ShowVictoryTutorial();
        }
        else
        {
            TutorialManager.instance.ShowDefeatTutorial();
        }

        yield return null;
    }

    IEnumerator ReportHighScoreRoutine(int rawScore)
    {
        // A single dot marks the pending score report; the animated dots start only once the rank
        // is being loaded.
        textLeaderRank.text = ".";

        float startTime = Time.realtimeSinceStartup;
        bool scoreReported = false;

        // The callback can arrive on a later frame and only sets scoreReported; a failed report is
        // logged but still lets the routine go on to the rank lookup.
        Social.ReportScore(rawScore, PlatformServicesManager.instance.GetLeaderboardByBeast(GameManager.instance.activeBeastClass.beastType), delegate(bool success)
        {
            if (success == true)
            {
                Debug.Log("Score " + rawScore + " reported successfully!");
            }
            else
            {
                Debug.Log("Score report FAILED!");
            }

            scoreReported = true;
        });

        // Gives up after 15 real seconds and moves on to the rank lookup anyway.
        while (scoreReported == false)
        {
            if (Time.realtimeSinceStartup - startTime > Leader_Report_Score_Seconds)
            {
                Debug.Log(" report score timed out!");
                break;
            }

            yield return null;
        }

        BeastManager.BeastType beastType = GameManager.instance.activeBeastClass.beastType;

        asyncLeaderRank = 0;
        asyncScoreLoaded = false;

        PlatformServicesManager.instance.LoadScores(beastType);

        float updateDotTime = 0.0f;
        int dotCount = 0;

        // The timer restarts, so the rank lookup gets its own 15 seconds.
        startTime = Time.realtimeSinceStartup;

        while (asyncScoreLoaded == false)
        {
            if (Time.realtimeSinceStartup - startTime > Leader_Rank_Timeout_Seconds)
            {
                break;
            }

            // Dots advance on scaled Time.deltaTime about every third of a second, while the
            // timeout uses real time.
            updateDotTime += Time.deltaTime;

            if (updateDotTime > 0.33f)
            {
                updateDotTime = 0.0f;

                // Cycles the dot count through 1, 2, 3, 1 and so on; from the starting 0, the
                // first update shows one dot.
                dotCount = (dotCount % 3) + 1;

                textLeaderRank.text = new string('.', dotCount);
            }

            yield return null;
        }

        // The trophy and rank appear only when loading finished with a rank above zero; a timeout
        // or a rank of 0 shows Unranked.
        textLeaderRank.text = asyncScoreLoaded == true && asyncLeaderRank > 0 ? GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Trophy_GameOver, false) + asyncLeaderRank : "Unranked";

        yield return null;
    }
}
