/*
 * Drives two sliding door images that cover screen changes between the title, the beast hub and
 * battle waves, and runs the scene setup while they are shut. Each public entry point and each
 * subscribed event starts a coroutine. It closes the doors with input blocked by imageDisabler,
 * calls other managers in a fixed order, waits for unused assets to unload, and then slides the
 * doors open again. The static delegates let other components react at set points in these
 * sequences. Door motion is timed with Time.realtimeSinceStartup, so it does not depend on
 * Time.timeScale.
 */
using System.Collections;
using UnityEngine;

public class LoadingDoorsUIManager : MonoBehaviour
{
    public delegate void LoadingEvent();

    /// <summary>
    /// Total door time. The slide loops move over this minus 0.1, which is 0.8s, while
    /// SkipBeastSelectRoutine waits the full 0.9s.
    /// </summary>
    private const float Door_Animation_Duration = 0.9f;

    public static LoadingEvent onLoadNewGame;
    public static LoadingEvent onLoadBeasts;
    public static LoadingEvent onSkipBeastSelect;

    public GameObject imageDisabler;
    public GameObject imageLeftDoor;
    public GameObject imageRightDoor;
    public Animator doorLightAnimator;

    private RectTransform _leftDoorRectTransform;
    private RectTransform _rightDoorRectTransform;
    private static LoadingDoorsUIManager _instance;

    public static LoadingDoorsUIManager instance { get { return _instance; } }
    /// <summary>
    /// True only while this object and the input blocker are both active. The blocker goes on when
    /// doors close, when the last enemy dies or when the beast dies, and goes off when doors finish
    /// opening.
    /// </summary>
    public bool interfaceDisabled { get { return gameObject.activeSelf && imageDisabler.activeSelf; } }
    /// <summary>
    /// Half the screen width plus a tenth, so each door ends fully off screen. On a 1920-wide
    /// screen this is 960 + 192 = 1152 pixels.
    /// </summary>
    public float xDoorTransitionDistance { get { return Screen.width / 2f + 0.1f * Screen.width; } }

    /// <summary>
    /// True while the tutorial manager reports the end of the game as unseen and the debug flag is
    /// off; LoadGame then bypasses the hub.
    /// </summary>
    public bool IsSkippingBeastHub()
    {
        return !TutorialManager.instance.HasSeenEndOfGame() && !EpicDebug.Disable_Tutorial_Notifications;
    }

    public void Awake()
    {
        // The singleton is set here so other components can reach it, and the door RectTransforms
        // are cached for the slide routines.
        _instance = this;
        WaveManager.onLastEnemyKilled += HandleEvent_WaveManager_LastEnemyKilled;
        Beast.onFinalDeath += HandleEvent_BeastFinalDeath;
        WaveOverUIManager.onSaveQuit += HandleEvent_WaveOver_SaveQuit;
        imageDisabler.SetActive(false);
        _leftDoorRectTransform = imageLeftDoor.GetComponent<RectTransform>();
        _rightDoorRectTransform = imageRightDoor.GetComponent<RectTransform>();
    }

    private void Start()
    {
        // Doors start slid off screen but still active, with input unblocked.
        SnapDoorsOpen(false);
    }

    #region General Management
    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
    #endregion

    #region New Game Loading
    public void LoadNewGame(bool isReplay, BattleSaveBlob battleBlob = null)
    {
        StartCoroutine(LoadNewGameRoutine(isReplay, battleBlob));
    }

    /// <summary>
    /// A saved blob is applied before SlideInRoutine, which reads WaveManager's current wave name.
    /// It is applied again after the beast is created and onLoadNewGame listeners have run.
    /// </summary>
    private IEnumerator LoadNewGameRoutine(bool isReplay, BattleSaveBlob battleBlob = null)
    {
        yield return StartCoroutine(CloseDoorsRoutine(true));
        PlayGameUIManager.instance.Close();
        AreaManager.instance.BuildAreas();
        // A fresh game shows wave 1 on the overlay lights; a resumed game shows the saved wave.
        int wave = 1;
        if (battleBlob != null) {
            wave = battleBlob.wave;
            WaveManager.instance.LoadDataFromBattleBlob(battleBlob);
        }
        yield return StartCoroutine(LoadingOverlayUIManager.instance.SlideInRoutine(wave));
        yield return StartCoroutine(BeastManager.instance.DestroyBeastPreviews());
        yield return StartCoroutine(BeastManager.instance.DestroyBeastSkins());
        // On a replay the previous game is torn down before a new beast instance is created.
        if (isReplay) {
            yield return CleanUpEndOfGameRoutine();
        }
        GameManager.instance.CreateBeastInstance();
        if (onLoadNewGame != null) {
            onLoadNewGame();
        }
        if (battleBlob != null) {
            WaveManager.instance.LoadDataFromBattleBlob(battleBlob);
        }
        yield return StartCoroutine(WaveManager.instance.PrepareForNextWave(false, true));
        // Polls the unload operation once per frame while the doors are still shut.
        var unloader = Resources.UnloadUnusedAssets();
        while (!unloader.isDone) {
            yield return null;
        }
        // A fresh game can add the tutorial wave, waits for a tap, starts the wave and opens the
        // doors. A resumed game hands the blob to LoadNextWaveRoutine, which skips its own door
        // closing and wave preparation.
        if (battleBlob == null) {
            if (!GameManager.instance.shouldSkipBreakout) {
                WaveManager.instance.PrepareTutorialWave();
            }
            ToggleDoorLights(true);
            yield return StartCoroutine(LoadingOverlayUIManager.instance.WaitForTap());
            yield return StartCoroutine(LoadingOverlayUIManager.instance.SlideOutRoutine());
            WaveManager.instance.StartWave();
            TutorialManager.instance.ShowStartGameTutorial();
            yield return StartCoroutine(OpenDoorsRoutine());
        } else {
            yield return StartCoroutine(LoadNextWaveRoutine(battleBlob));
        }
    }

    private void HandleEvent_WaveManager_LastEnemyKilled(bool forcedWaveOver)
    {
        StartCoroutine(LastEnemyKilledRoutine());
    }

    /// <summary>
    /// On the final wave, victory actions run, then a scaled 3s wait, then GameOver(true) and input
    /// unblock. Otherwise the blocker stays on while the wave-over screen opens, until the doors
    /// next finish opening.
    /// </summary>
    private IEnumerator LastEnemyKilledRoutine()
    {
        imageDisabler.SetActive(true);
        if (WaveManager.instance.isFinalWave) {
            // Do victory actions for the beast since they won the game
            if (GameManager.instance.activeBeastClass != null) {
                GameManager.instance.activeBeastClass.DoVictoryActions();
            }
            yield return new WaitForSeconds(3f);
            GameManager.instance.GameOver(true);
            imageDisabler.SetActive(false);
        } else {
            // Do End Wave Actions for the Beast
            if (GameManager.instance.activeBeastClass != null) {
                GameManager.instance.activeBeastClass.DoLastEnemyKilledActions();
            }
            WaveOverUIManager.instance.Open();
        }
    }
    #endregion

    #region Loading Next Wave
    public void LoadNextWave()
    {
        StartCoroutine(LoadNextWaveRoutine());
    }

    /// <summary>
    /// Without a blob this closes the doors without fading music, advances the wave and prepares
    /// it. With a blob those steps already ran in LoadNewGameRoutine, so it restores mutation
    /// choices, beast and serum state instead. Both paths then reset the map, wait for a tap, open
    /// the doors and slide in the mutation panels.
    /// </summary>
    private IEnumerator LoadNextWaveRoutine(BattleSaveBlob battleBlob = null)
    {
        if (battleBlob == null) {
            yield return StartCoroutine(CloseDoorsRoutine(false));
            WaveManager.instance.UpdateNextWave(true);
            yield return StartCoroutine(LoadingOverlayUIManager.instance.SlideInRoutine(WaveManager.instance.currentWave));
            yield return StartCoroutine(WaveManager.instance.PrepareForNextWave(true, true));
        }

        var newMutationOptions = new System.Collections.Generic.List<Mutation>();
        if (battleBlob == null) {
            newMutationOptions = MutationManager.instance.GetMutationChoices();
        } else {
            newMutationOptions.Clear();
            foreach(var mutId in battleBlob.mutationChoices) {
                // Each saved id is cast to Mutation.MutId and resolved through MutationManager,
                // keeping the saved order.
                newMutationOptions.Add(MutationManager.instance.GetMutationById((Mutation.MutId)mutId));
            }

            GameManager.instance.activeBeastClass.LoadDataFromBattleBlob(battleBlob);
            WaveOverUIManager.instance.Open();
            SerumManager.instance.LoadDataFromBattleBlob(battleBlob);
            BattleControlsTutorialUIManager.instance.Close();
        }

        var unloader = Resources.UnloadUnusedAssets();
        while (!unloader.isDone) {
            yield return null;
        }

        MapManager.instance.ResetEverything();
        ToggleDoorLights(true);
        AudioManager.instance.PlayBattleMusic();
        yield return StartCoroutine(LoadingOverlayUIManager.instance.WaitForTap());
        yield return StartCoroutine(LoadingOverlayUIManager.instance.SlideOutRoutine());
        yield return StartCoroutine(OpenDoorsRoutine());
        // Do the action of new wave start
        if (GameManager.instance.activeBeastClass != null && battleBlob == null) {
            GameManager.instance.activeBeastClass.DoWaveInitActions();
            yield return new EpicUtils.WaitForRealSeconds(0.25f);
        }
        WaveOverUIManager.instance.SlideInPanels(newMutationOptions);
    }
    #endregion

    #region Beast Death
    private void HandleEvent_BeastFinalDeath()
    {
        StartCoroutine(BeastDeathRoutine());
    }

    /// <summary>
    /// The doors do not move here. The blocker holds input through cleanup, a 2-second real-time
    /// pause, game over and asset unloading.
    /// </summary>
    private IEnumerator BeastDeathRoutine()
    {
        imageDisabler.SetActive(true);
        yield return StartCoroutine(GizmoManager.instance.CleanUp());
        yield return new EpicUtils.WaitForRealSeconds(2);
        GameManager.instance.GameOver(false);
        ReviveUIManager.instance.Close();
        var unloader = Resources.UnloadUnusedAssets();
        while (!unloader.isDone) {
            yield return null;
        }
        imageDisabler.SetActive(false);
    }
    #endregion

    #region Load Beast Hub
    public void LoadGameHub()
    {
        StartCoroutine(LoadGameHubRoutine(true));
    }

    public void LoadGame()
    {
        if (IsSkippingBeastHub()) {
            StartCoroutine(SkipBeastSelectRoutine());
        } else {
            StartCoroutine(LoadGameHubRoutine(false));
        }
    }

    /// <summary>
    /// Does not move the doors itself. It fires onSkipBeastSelect, then waits one door duration
    /// before closing the title screen.
    /// </summary>
    private IEnumerator SkipBeastSelectRoutine()
    {
        if (onSkipBeastSelect != null) {
            onSkipBeastSelect.Invoke();
        }
        yield return new EpicUtils.WaitForRealSeconds(Door_Animation_Duration);
        TitleUIManager.instance.Close();
    }

    /// <summary>
    /// fromGameOver is true from the hub and save-and-quit paths: music fades, the ended game is
    /// cleaned up and beast previews are preloaded. From the title, only the title screen closes.
    /// onLoadBeasts fires between these steps in both cases.
    /// </summary>
    private IEnumerator LoadGameHubRoutine(bool fromGameOver)
    {
        yield return StartCoroutine(CloseDoorsRoutine(fromGameOver));
        if (!fromGameOver) {
            TitleUIManager.instance.Close();
        } else {
            yield return StartCoroutine(CleanUpEndOfGameRoutine());
        }
        if (onLoadBeasts != null) {
            onLoadBeasts();
        }
        if (fromGameOver) {
            yield return StartCoroutine(BeastManager.instance.PreloadBeastPreviews());
        }
        var unloader = Resources.UnloadUnusedAssets();
        while (!unloader.isDone) {
            yield return null;
        }
        BeastsUIManager.instance.Open();
        AudioManager.instance.PlayMainMenuMusic();
        yield return StartCoroutine(OpenDoorsRoutine());
    }

    /// <summary>
    /// Shared by replays and the hub return: it ends the current game first, then closes every
    /// battle-time UI panel.
    /// </summary>
    private IEnumerator CleanUpEndOfGameRoutine()
    {
        yield return StartCoroutine(GameManager.instance.EndCurrentGame());
        BattleControlsUIManager.instance.Close();
        HealthBarUIManager.instance.Close();
        OptionsUIManager.instance.Close();
        ScrapUIManager.instance.Close();
        BattleControlsTutorialUIManager.instance.Close();
        WaveProgressUIManager.instance.Close();
        GameOverUIManager.instance.Close(true);
    }

    // Wave Over Saved And Quit
    private void HandleEvent_WaveOver_SaveQuit()
    {
        LoadGameHub();
    }
    #endregion

    #region Door Management

    /// <summary>
    /// Places the doors at the open positions instantly, optionally hiding them, and unblocks
    /// input.
    /// </summary>
    private void SnapDoorsOpen(bool disableDoors)
    {
        ToggleDoors(true);
        UITools.MoveTo(_leftDoorRectTransform, new Vector2(-xDoorTransitionDistance, 0));
        UITools.MoveTo(_rightDoorRectTransform, new Vector2(xDoorTransitionDistance, 0));
        if (disableDoors) {
            ToggleDoors(false);
        }
        imageDisabler.SetActive(false);
    }

    private void SnapDoorsClosed()
    {
        ToggleDoors(true);
        // Anchored x of zero is the closed position that CloseDoorsRoutine's loop stops at.
        _leftDoorRectTransform.anchoredPosition = Vector2.zero;
        _rightDoorRectTransform.anchoredPosition = Vector2.zero;
    }

    private void ToggleDoors(bool isEnabled)
    {
        imageLeftDoor.SetActive(isEnabled);
        imageRightDoor.SetActive(isEnabled);
    }

    /// <summary>
    /// Progress is elapsed real time over 0.8s, clamped to 0..1. At 0.4s each door is 0.5 × 1152 =
    /// 576 pixels out on a 1920-wide screen. After the frame that reaches 1, the doors are hidden
    /// and input is unblocked.
    /// </summary>
    private IEnumerator OpenDoorsRoutine()
    {
        var startTime = Time.realtimeSinceStartup;
        var percentComplete = 0f;
        ToggleDoors(true);
        ToggleDoorLights(false);
        LoadingOverlayUIManager.instance.Close();
        while (percentComplete < 1) {
            percentComplete = (Time.realtimeSinceStartup - startTime) / (Door_Animation_Duration - 0.1f);
            percentComplete = Mathf.Clamp01(percentComplete);
            var xPosition = Mathf.Clamp(percentComplete * xDoorTransitionDistance, 0, xDoorTransitionDistance);
            UITools.MoveTo(_leftDoorRectTransform, new Vector2(-xPosition, 0));
            UITools.MoveTo(_rightDoorRectTransform, new Vector2(xPosition, 0));
            yield return null;
        }
        ToggleDoors(false);
        imageDisabler.SetActive(false);
    }

    /// <summary>
    /// Starts from the right door's current x, so a half-open door closes from where it is. The
    /// left door mirrors the right. If the right door already sits at zero, the loop is skipped and
    /// the routine ends at once.
    /// </summary>
    private IEnumerator CloseDoorsRoutine(bool fadeMusic)
    {
        imageDisabler.SetActive(true);
        LoadingOverlayUIManager.instance.Close();
        if (fadeMusic) {
            AudioManager.instance.FadeOutMusic(0.5f);
        }
        ToggleDoors(true);
        var startTime = Time.realtimeSinceStartup;
        var xTotalDistance = _rightDoorRectTransform.anchoredPosition.x;
        while (_rightDoorRectTransform.anchoredPosition.x > 0) {
            var percentComplete = (Time.realtimeSinceStartup - startTime) / (Door_Animation_Duration - 0.1f);
            percentComplete = Mathf.Clamp01(percentComplete);
            var xPosition = Mathf.Clamp((1 - percentComplete) * xTotalDistance, 0, xTotalDistance);
            UITools.MoveTo(_leftDoorRectTransform, new Vector2(-xPosition, 0));
            UITools.MoveTo(_rightDoorRectTransform, new Vector2(xPosition, 0));
            yield return null;
        }
    }

    private void ToggleDoorLights(bool on)
    {
        // Drives the "On" bool parameter of the light animator.
        doorLightAnimator.SetBool("On", on);
    }
    #endregion
}
