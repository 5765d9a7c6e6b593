using System.Collections;
using UnityEngine;

/// <summary>
/// Title screen shown while the game loads. The loader scene already filled the first third of
/// the bar; the beast previews and the save load fill the rest. When both are done the game starts
/// through the loading doors, which close this screen.
/// </summary>
public class TitleUIManager : MonoBehaviour {

    /// <summary>
    /// Shares of the bar: the loader scene's third, then the previews and the save load.
    /// </summary>
    private const float Scene_Load_Percent = 0.33f;
    private const float Preview_Load_Percent = 0.34f;
    private const float Save_Load_Percent = 0.33f;

    public LoadingBar loadingBar;

    private bool _isSaveLoaded;

    private static TitleUIManager _instance;
    public static TitleUIManager instance { get { return _instance; } }

    private void Awake() {
        _instance = this;

        // Subscribed before any Start, so the load that GameManager starts cannot finish unseen.
        SaveManager.onFileLoadComplete += HandleEvent_SaveManager_FileLoadComplete;
    }

    public IEnumerator GameLoadProgressRoutine() {
        loadingBar.SetPercent(Scene_Load_Percent);

        // Play Games must be the Social platform before sign-in; signed in, each game over reports
        // its score and loads the rank without the player opening the leaderboards first.
        PlatformServicesManager.instance.Initialize();
        yield return StartCoroutine(PlatformServicesManager.instance.AuthenticatePlatformRoutine());

        // Example: half the previews loaded and the save still loading shows 0.33 + 0.17 = 0.5.
        while (!_isSaveLoaded || BeastManager.instance.previewLoadProgress < 1f) {
            float percent = Scene_Load_Percent + Preview_Load_Percent * Mathf.Clamp01(BeastManager.instance.previewLoadProgress);
            if (_isSaveLoaded) {
                percent += Save_Load_Percent;
            }
            loadingBar.SetPercent(percent);
            yield return null;
        }

        loadingBar.SetPercent(1f);
        yield return null;

        LoadingDoorsUIManager.instance.LoadGame();
    }

    public void Close() {
        gameObject.SetActive(false);
    }

    private void HandleEvent_SaveManager_FileLoadComplete() {
        _isSaveLoaded = true;
    }
}
