/*
 * Records short gameplay highlight clips through the Everyplay SDK when the current moment scores
 * high enough, and tracks whether any clip was recorded this run. Game events such as enemy
 * spawns, beast power use, deaths, game over, new game and save loading are routed into handlers,
 * and spawns and power use score the moment. A high enough score starts a coroutine that records
 * for a fixed time and then stops. Scoring and stopping share _currentHighlightWeight and
 * _maxHighlightWeightThisRun, so each later clip in a run must beat the stored best. Awake sets
 * the singleton and subscribes every handler, and OnDestroy removes them.
 */
using static EpicUtils;
using System.Collections;
using UnityEngine;

public class EveryplayManager : MonoBehaviour 
{
    // Delegates ================================================================
    public delegate void HighlightSettingEvent(bool areHighlightsEnabled);

    // Constants ================================================================
    private const float Min_Weight_To_Record = 10f;
    /// <summary>
    /// Clip length after the thumbnail, passed to RecordGameplayRoutine and waited with
    /// WaitForRealSeconds.
    /// </summary>
    private const float Highlight_Seconds = 6f;
    private const float Living_Enemies_Initial_Multiplier = 1.75f;
    private const float Power_Use_Multiplier = 0.4f;
    private const float Mutation_Count_Multiplier = 0.02f;
    private const float Max_Random_Multiplier_Add = 0.1f;

    // Attributes ===============================================================
    private static EveryplayManager _instance;

    public static HighlightSettingEvent onHighlightSettingChange;

    public Texture2D thumbnailTexture;

    // Used to record a "highlight".
    private float _currentHighlightWeight;

    /// <summary>
    /// Reset to 0 on a new game and set by StopRecording; a clip starts only if the current weight
    /// is strictly above it.
    /// </summary>
    private float _maxHighlightWeightThisRun;
    /// <summary>
    /// Incremented on every enemy death whether or not a clip is recording, but zeroed in
    /// StartRecording, so only kills since the last start count.
    /// </summary>
    private int _enemiesKilledDuringHighlight;
    private bool _areHighlightsEnabled;

    // Accessors ================================================================
    public static EveryplayManager instance
    {
        get
        {
            return _instance;
        }
    }

    public bool wasVideoRecorded { get; private set; }

    public bool isAbleToRecord
    {
        // All five conditions must hold, so an active recording blocks any new start.
        get { return Everyplay.IsSupported() && Everyplay.IsRecordingSupported() && !Everyplay.IsRecording() && !WaveManager.instance.isTutorialWave && areHighlightsEnabled; }
    }

    public bool areHighlightsEnabled
    {
        get
        {
            return _areHighlightsEnabled;
        }
        set
        {
            _areHighlightsEnabled = value;

            // Fires on every assignment, even when the value is unchanged.
            if (onHighlightSettingChange != null)
            {
                onHighlightSettingChange(_areHighlightsEnabled);
            }
        }
    }

    // Custom Methods ===========================================================
    private void Awake()
    {
        _instance = this;

        int width = 256;
        float aspectRatio = (float)Screen.width / (float)Screen.height;
        // Height is the width times the screen aspect ratio, so a 1920 by 1080 screen gives 256 ×
        // 1.78 ≈ 455.
        int height = Mathf.RoundToInt(width * aspectRatio);
        thumbnailTexture = new Texture2D(width, height, TextureFormat.ARGB32,false);
        thumbnailTexture.wrapMode = TextureWrapMode.Clamp;
        Everyplay.SetThumbnailTargetTexture(thumbnailTexture);

        if (!Everyplay.IsReadyForRecording())
        {
            Everyplay.ReadyForRecording += HandleReadyForRecording;
        }

        Everyplay.ThumbnailTextureReady += HandleThumbnailTextureReady;

        SaveManager.onSaveBlobPrepared += HandleEvent_SaveManager_SaveBlobPrepared;
        LoadingDoorsUIManager.onLoadNewGame += HandleLoadNewGame;
        GameOverUIManager.onOpen += HandleGameOverOpen;
        Beast.onBeastPower += HandleBeastPower;
        Beast.onDeath += HandleBeastDeath;
        Enemy.onDeath += HandleEnemyDeath;
        WaveManager.onEnemySpawn += HandleEnemySpawn;
    }

    private void OnDestroy()
    {
        Everyplay.ReadyForRecording -= HandleReadyForRecording;
        Everyplay.ThumbnailTextureReady -= HandleThumbnailTextureReady;

        SaveManager.onSaveBlobPrepared -= HandleEvent_SaveManager_SaveBlobPrepared;
        LoadingDoorsUIManager.onLoadNewGame -= HandleLoadNewGame;
        GameOverUIManager.onOpen -= HandleGameOverOpen;
        Beast.onBeastPower -= HandleBeastPower;
        Beast.onDeath -= HandleBeastDeath;
        Enemy.onDeath -= HandleEnemyDeath;
        WaveManager.onEnemySpawn -= HandleEnemySpawn;
    }

    private void HandleReadyForRecording(bool enabled)
    {
    }

    // This event is called when iOS GPU frame thumbnail bytes are written to the texture.
    private void HandleThumbnailTextureReady(Texture2D texture, bool portrait)
    {
    }

    // Game stuff

    private void HandleLoadNewGame()
    {
        _maxHighlightWeightThisRun = 0;
        wasVideoRecorded = false;
    }

    private void HandleBeastDeath()
    {
        if (Everyplay.IsRecording())
        {
            // The recording is not stopped here; it ends when the coroutine finishes or game over
            // opens.
            PopupUIManager.instance.CreateOopsPopup();
        }
    }

    private void HandleEnemyDeath(DelegateParams.EnemyDeath deathParams)
    {
        _enemiesKilledDuringHighlight += 1;
    }

    private void HandleGameOverOpen()
    {
        StopRecording();
    }

    private void HandleBeastPower()
    {
        CheckToStartRecording(true);
    }

    private void HandleEnemySpawn()
    {
        CheckToStartRecording(false);
    }

    private void HandleEvent_SaveManager_SaveBlobPrepared(SaveBlob saveBlob)
    {
        areHighlightsEnabled = saveBlob.areHighlightsOn;
    }

    private void CheckToStartRecording(bool isUsingPower)
    {
        if(!isAbleToRecord)
        {
            return;
        }

        // Example: 8 living enemies give 8 × 1.75 = 14; with power use (+0.4), 5 mutations (+0.1)
        // and a random add of 0.05, the total multiplier is 1.55 and the weight is 14 × 1.55 =
        // 21.7.
        float baseLivingEnemyMultiplier = EnemyManager.instance.currentLivingEnemies * Living_Enemies_Initial_Multiplier;

        float randomMultiplierAdd = EpicRandom.Range(0, 10) / 100f;
        float totalMultiplier = 1 + randomMultiplierAdd;
        totalMultiplier += (isUsingPower) ? Power_Use_Multiplier : 0;

        totalMultiplier += Mutation_Count_Multiplier * GameManager.instance.activeBeastClass.GetActiveMutationCount();

        _currentHighlightWeight = baseLivingEnemyMultiplier * totalMultiplier;

        // The weight must reach the fixed floor of 10 and also exceed the run's best so far.
        if(_currentHighlightWeight >= Min_Weight_To_Record
            && _currentHighlightWeight > _maxHighlightWeightThisRun)
        {
            StartCoroutine(RecordGameplayRoutine(Highlight_Seconds));
        }
    }

    private IEnumerator RecordGameplayRoutine(float seconds)
    {
        // Rechecked because conditions may change between scoring and the coroutine's start.
        if(!isAbleToRecord)
        {
            yield break;
        }

        StartRecording();

        // Polls once per frame until the SDK reports that recording has begun.
        while(!Everyplay.IsRecording())
        {
            yield return null;
        }

        // The thumbnail is taken half a second into the clip.
        yield return new WaitForSeconds(.5f);

        Everyplay.TakeThumbnail();

        yield return new WaitForRealSeconds(seconds);

        StopRecording();
    }

    private void StartRecording()
    {
        if(!isAbleToRecord)
        {
            return;
        }

        _enemiesKilledDuringHighlight = 0;

        Everyplay.StartRecording();
    }

    private void StopRecording()
    {
        // A no-op when nothing is recording, so a game over without a clip leaves wasVideoRecorded
        // unchanged.
        if(!Everyplay.IsRecording())
        {
            return;
        }

        // Divides out only the 1.75 factor and adds the kills, so in the example 21.7 / 1.75 =
        // 12.4, plus 3 kills, gives 15.4, and the next clip needs a weight above 15.4.
        _maxHighlightWeightThisRun = _currentHighlightWeight / Living_Enemies_Initial_Multiplier + _enemiesKilledDuringHighlight;

        Everyplay.StopRecording();
        wasVideoRecorded = true;
    }
}
