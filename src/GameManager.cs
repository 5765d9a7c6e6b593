/*
 * Acts as the scene-wide game controller. Awake publishes the singleton and subscribes to events
 * from the pause, play, beasts, loading-doors and game-over screens, and each of those handlers
 * ends in StartNewGame, PauseGame or ResumeGame. StartNewGame records the beast type and
 * difficulty that CreateBeastInstance and the replay handler later reuse, then hands loading to
 * the loading-doors screen. Pausing works purely through Time.timeScale, so the resume countdown
 * and timed pauses wait on real seconds rather than scaled time. The static delegates let other
 * systems react to the match lifecycle, and GetServerTimeRoutine stores a clock offset that
 * syncedUtcNow applies.
 */
using UnityEngine;
public class GameManager : MonoBehaviour
{
    public const int Major_Version = 1;
    public const int Minor_Version = 5;
    public const int Fix_Version = 6;
    public const int Build_Version = 58;
    #region GameManager Functionality
    public delegate void GameEvent();
    public delegate void GameOverEvent(bool didPlayerWin);
    /// <summary>
    /// Assigned in Awake, so the most recently awakened GameManager becomes the instance.
    /// </summary>
    private static GameManager _instance;
    /// <summary>
    /// These are static so listeners can subscribe without a reference to the instance. Each
    /// invocation site null-checks first, because a delegate with no subscribers is null.
    /// </summary>
    public static GameEvent onEndGameCleanup;
    public static GameEvent onStartNewGame;
    public static GameOverEvent onGameOver;
    /// <summary>
    /// Set by StartNewGame so that CreateBeastInstance and the replay handler reuse the same beast.
    /// </summary>
    private BeastManager.BeastType _currentBeastType;
    private GameObject _activeBeastObject;
    private EpicConstants.Difficulty _currentDifficulty;
    /// <summary>
    /// Holds server UTC minus local UTC in seconds, as computed by GetServerTimeRoutine. It stays 0
    /// until that routine succeeds, so syncedUtcNow equals local UTC until then.
    /// </summary>
    private double _secondsAdjustmentForLocalToMatchServerTime;
    public static GameManager instance
    {
        get { return _instance; }
    }
    public GameObject activeBeastObject
    {
        get { return _activeBeastObject; }
        private set { _activeBeastObject = value; }
    }
    /// <summary>
    /// Calls GetComponent on every access, and the properties below read it up to twice each. It is
    /// null when no beast object exists.
    /// </summary>
    public Beast activeBeastClass
    {
        get
        {
            if (_activeBeastObject == null)
            {
                return null;
            }
            return _activeBeastObject.GetComponent<Beast>();
        }
    }
    public EpicConstants.Difficulty currentDifficulty
    {
        get { return _currentDifficulty; }
        private set { _currentDifficulty = value; }
    }
    public bool isSurvivalMode
    {
        get { return currentDifficulty == EpicConstants.Difficulty.Survival; }
    }
    public bool isActiveBeastAlive
    {
        get
        {
            if (activeBeastClass == null)
            {
                return false;
            }
            return activeBeastClass.isAlive;
        }
    }
    /// <summary>
    /// Returns true when there is no beast, so OnApplicationFocus does not pause when nothing is
    /// running.
    /// </summary>
    public bool areActiveBeastTimersStopped
    {
        get
        {
            if (activeBeastClass == null)
            {
                return true;
            }
            return activeBeastClass.areBeastTimersStopped;
        }
    }
    /// <summary>
    /// Breakout is skipped if the debug flag is set, in survival mode, or when the beast's data
    /// allows equipping mutations. With no beast it is not skipped.
    /// </summary>
    public bool shouldSkipBreakout
    {
        get
        {
            if (activeBeastClass == null)
            {
                return false;
            }
            BeastData beastData = BeastDataManager.instance.GetBeastDataByType(activeBeastClass.beastType);
            return EpicDebug.Skip_Breakout_Tutorial || isSurvivalMode || beastData.canEquipMutations;
        }
    }
    /// <summary>
    /// Produces "1.5.6" from the constants above. Build_Version is not part of the string.
    /// </summary>
    public static string Version_String
    {
        get { return Major_Version + "." + Minor_Version + "." + Fix_Version; }
    }
    /// <summary>
    /// For example, if the server reported 12:00:30 while local UTC was 12:00:00, the offset is 30
    /// and this runs 30 seconds ahead of the local clock.
    /// </summary>
    public System.DateTime syncedUtcNow
    {
        get { return System.DateTime.UtcNow.AddSeconds(_secondsAdjustmentForLocalToMatchServerTime); }
    }
    /// <summary>
    /// Sets the singleton and wires the static UI events to this instance before any Start runs. It
    /// also keeps the screen from sleeping.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        PauseUIManager.onClickGiveUp += HandleClick_Pause_GiveUp;
        PauseUIManager.onClickContinue += HandleClick_Pause_Continue;
        PlayGameUIManager.onDifficultySelect += HandleClick_LayoutPlayGame_DifficultySelect;
        BeastsUIManager.onContinueSave += HandleEvent_ContinueSave;
        PauseUIManager.onOpen += HandleEvent_Pause_Open;
        LoadingDoorsUIManager.onSkipBeastSelect += HandleEvent_LoadDoors_SkipBeastSelect;
        GameOverUIManager.onReplay += HandleEvent_GameOver_Replay;
        Profiler.maxNumberOfSamplesPerFrame = 2000000; //Profiling only
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        EpicDebug.PrintActiveDebugSettings();
    }
    private void Start()
    {
        StartCoroutine(StartRoutine());
    }
    /// <summary>
    /// Title progress and preview preloading run as separate coroutines alongside the rest.
    /// Mutations, beast data and serums are initialized synchronously before the save load starts,
    /// and the purchase manager is initialized only after LoadAll completes.
    /// </summary>
    private System.Collections.IEnumerator StartRoutine()
    {
        StartCoroutine(TitleUIManager.instance.GameLoadProgressRoutine());
        StartCoroutine(BeastManager.instance.PreloadBeastPreviews());
        MutationManager.instance.InitializeAllMutations();
        BeastDataManager.instance.InitializeAllBeastData();
        SerumManager.instance.InitializeAllSerums();
        yield return StartCoroutine(SaveManager.instance.LoadAll());
        PurchaseManager.instance.InitPurchaseManager();
    }
    private void OnApplicationFocus(bool hasFocus)
    {
        // Pauses only when focus is lost during a live match whose timers are running, with no
        // wave-over or game-over screen shown and time not already stopped. The notification
        // attempt below runs on every focus loss, whether or not it paused.
        if (!hasFocus && isActiveBeastAlive && !areActiveBeastTimersStopped && !WaveOverUIManager.instance.gameObject.activeInHierarchy && !GameOverUIManager.instance.gameObject.activeInHierarchy
            && !EpicDebug.Skip_Pause_On_Focus_Loss && Time.timeScale > 0)
        {
            PauseUIManager.instance.Open();
        }
        if (!hasFocus)
        {
            NotificationManager.instance.TryNoCrateUnlockingNotification();
        }
    }
    private void HandleClick_LayoutPlayGame_DifficultySelect(EpicConstants.Difficulty difficulty)
    {
        // The beast comes from the selected button in the BeastAvatars group. With none selected,
        // the method logs an error and no game starts.
        EpicButtonAvatar beastBtn = (EpicButtonAvatar)EpicButton.GetSelectedBtnInGroup(EpicButton.BtnGroups.BeastAvatars);
        if (beastBtn == null)
        {
            Debug.LogError("NO BEAST SELECTED!");
            return;
        }
        StartNewGame(beastBtn.beastType, difficulty);
    }
    private void HandleEvent_ContinueSave(BattleSaveBlob battleBlob)
    {
        // Continues a save with its stored beast and difficulty, not flagged as a replay, and
        // passes the blob on to the loading screen.
        StartNewGame(battleBlob.beastType, battleBlob.difficulty, false, battleBlob);
    }
    private void HandleEvent_Pause_Open()
    {
        // Time is frozen only while a beast is alive, so opening pause outside a match leaves
        // timeScale as it was.
        if (isActiveBeastAlive)
        {
            PauseGame();
        }
    }
    private void HandleClick_Pause_Continue()
    {
        StartCoroutine(ResumeGameWithCountdownRoutine());
    }
    private void HandleClick_Pause_GiveUp()
    {
        // Giving up resumes right away without the countdown. ResumeGame itself leaves time
        // stopped while the pause menu is still active.
        ResumeGame();
    }
    private System.Collections.IEnumerator ResumeGameWithCountdownRoutine()
    {
        PopupUIManager.instance.ShowDisabler();
        int countdownTicks = 3; //number of visible popups
        float countdownDuration = 1.75f;
        // The interval is 1.75 / (3 + 1) = 0.4375 seconds. The loop runs for ticks 3, 2, 1 and 0,
        // which is four popups, so the countdown lasts 1.75 real seconds. Real-time waits are
        // needed because timeScale is 0 while paused.
        float tickDuration = countdownDuration / (countdownTicks + 1);
        while (countdownTicks >= 0)
        {
            PopupUIManager.instance.CreateCountdownPopup(countdownTicks, tickDuration);
            yield return new EpicUtils.WaitForRealSeconds(tickDuration);
            countdownTicks--;
        }
        PopupUIManager.instance.HideDisabler();
        ResumeGame();
    }
    private void HandleEvent_LoadDoors_SkipBeastSelect()
    {
        // Skipping beast selection always starts BioHazard on Normal.
        StartNewGame(BeastManager.BeastType.BioHazard, EpicConstants.Difficulty.Normal);
    }
    private void HandleEvent_GameOver_Replay()
    {
        // Reuses the beast and difficulty stored by the previous StartNewGame.
        StartNewGame(_currentBeastType, currentDifficulty, true);
    }
    private void StartNewGame(BeastManager.BeastType beastType, EpicConstants.Difficulty difficulty, bool isReplay = false, BattleSaveBlob battleBlob = null)
    {
        _currentBeastType = beastType;
        currentDifficulty = difficulty;
        // onStartNewGame fires only for fresh games. Its listeners are not notified when a saved
        // battle is being continued.
        if (battleBlob == null && onStartNewGame != null)
        {
            onStartNewGame();
        }
        LoadingDoorsUIManager.instance.LoadNewGame(isReplay, battleBlob);
    }
    public void GameOver(bool didPlayerWin)
    {
        // On a win, difficultyComplete is raised only when the current difficulty is later in enum
        // order than the recorded one. The unlock prompt is flagged unless the new completion is
        // Insane. Listeners hear the outcome afterwards.
        if (didPlayerWin)
        {
            BeastData currentBeastData = BeastDataManager.instance.GetBeastDataByType(activeBeastClass.beastType);
            if (currentDifficulty > currentBeastData.difficultyComplete)
            {
                currentBeastData.difficultyComplete = currentDifficulty;
                if (currentDifficulty != EpicConstants.Difficulty.Insane)
                {
                    TutorialManager.instance.shouldShowDifficultyUnlock = true;
                }
            }
        }
        if (onGameOver != null)
        {
            onGameOver(didPlayerWin);
        }
        Everyplay.SetMetadata("scrap", instance.activeBeastClass.scrap);
    }
    public System.Collections.IEnumerator EndCurrentGame()
    {
        // Cleanup listeners fire first. Then the five cleanup routines run in parallel in the
        // "endGame" group, and this routine finishes only once all of them have, so callers must
        // yield on it.
        if (onEndGameCleanup != null)
        {
            onEndGameCleanup();
        }
        RoutineGroup endGameGroup = RoutineGroup.GetGroup("endGame");
        ParallelManager.instance.StartGroupedRoutine(EnemyManager.instance.CleanUp(true), endGameGroup);
        ParallelManager.instance.StartGroupedRoutine(GizmoManager.instance.CleanUp(), endGameGroup);
        ParallelManager.instance.StartGroupedRoutine(ParticleManager.instance.CleanUp(), endGameGroup);
        ParallelManager.instance.StartGroupedRoutine(WeaponManager.instance.CleanUpBeastWeapons(), endGameGroup);
        ParallelManager.instance.StartGroupedRoutine(WeaponManager.instance.CleanUpEnemyWeapons(true), endGameGroup);
        yield return new ParallelManager.WaitForGroup(endGameGroup);
    }
    public void QuitGame()
    {
        Application.Quit();
    }
    public void ResumeGame()
    {
        // This always restores a timeScale of 1, not any earlier custom value.
        if (!PauseUIManager.instance.gameObject.activeInHierarchy) //Don't resume if the pause menu is loaded
        {
            Time.timeScale = 1;
        }
    }
    public void PauseGame()
    {
        Time.timeScale = 0;
    }
    public void PauseGameForSeconds(float seconds)
    {
        // Durations of zero or less are ignored. The wait uses real seconds because timeScale is 0
        // during it.
        if (seconds > 0)
        {
            StartCoroutine(PauseGameRoutine(seconds));
        }
    }
    private System.Collections.IEnumerator PauseGameRoutine(float seconds)
    {
        PauseGame();
        yield return new EpicUtils.WaitForRealSeconds(seconds);
        ResumeGame();
    }
    public void CreateBeastInstance()
    {
        //Create the beast gameobject and make it the beast layer's child
        activeBeastObject = null;
        Resources.UnloadUnusedAssets(); //Memory gets funky without this when playing farther into the game
        activeBeastObject = BeastManager.instance.CreateBeast(_currentBeastType);
        activeBeastObject.transform.SetParent(MapManager.instance.GetLoaderByMapLayer(MapManager.MapLoader.Unit).transform);
        activeBeastObject.transform.localScale = Vector3.one; //Fix scalings caused by parent container
        activeBeastObject.transform.localPosition = Vector3.zero;
    }
    public System.Collections.IEnumerator GetServerTimeRoutine(System.Action<System.DateTime> callback)
    {
        // The global disabler stays open while the request is polled each frame for up to 10 real
        // seconds. A timeout, a request error or an unparseable body each show a popup, and only a
        // successful parse stores the offset and invokes callback.
        DisablerGlobalUIManager.instance.Open();
        WWW www = new WWW(WebService.Get_Server_Time_Url);
        float startTime = Time.realtimeSinceStartup;
        while (!www.isDone && Time.realtimeSinceStartup - startTime < 10)
        {
            yield return null;
        }
        DisablerGlobalUIManager.instance.Close();
        if (!www.isDone)
        {
            PopupUIManager.instance.CreateDisabledPopup("Server response timed out. Please check your connection or try again later.", null, 3);
        }
        else if (www.error != null)
        {
            PopupUIManager.instance.CreateDisabledPopup("Server response encountered an error. Please try again later.", null, 3);
        }
        else
        {
            // The body is trimmed of surrounding double quotes before it is parsed.
            char[] trimChars = { '\"' };
            string timeString = www.text.Trim(trimChars);
            System.DateTime serverUtcNow;
            bool success = System.DateTime.TryParse(timeString, out serverUtcNow);
            if (success)
            {
                _secondsAdjustmentForLocalToMatchServerTime = (serverUtcNow - System.DateTime.UtcNow).TotalSeconds;
                callback(serverUtcNow);
            }
            else
            {
                PopupUIManager.instance.CreateDisabledPopup("Unable to obtain server time. Please try again later.", null, 3);
            }
        }
        www.Dispose();
    }
    #endregion
}
