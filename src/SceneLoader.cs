using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class SceneLoader : MonoBehaviour {
    public const float Target_Screen_Height = 1920;
    public const float Target_Screen_Width = 1200;

    public LoadingBar loadingBar;
    public GameObject canvas;

    bool _loadStarted;

    float _ppu;
    public float ppu { get { return _ppu; } }

    /// <summary>
    /// Target_Screen_Height is a float, so the division is not integer division. On a
    /// 1080-pixel-high screen, 1080 / 1920 = 0.5625, which gives a PPU of 56.25.
    /// </summary>
    void Awake() {
        _loadStarted = false;

        // Because we're using pixel perfect and orthographic camera,
        // our PPU must change based on the screen resolution.
        // Here we set our PPU to always fit vertically into the camera space,
        // which is currently sized in reference pixels.
        float screenHeightFactor = Screen.height / Target_Screen_Height;
        _ppu = screenHeightFactor * 100;
        UpdateCanvasPPU(canvas, _ppu);
    }

    void Update() {
        // The flag makes sure only one load coroutine is ever started, even though Update runs
        // every frame.
        if (!_loadStarted) {
            _loadStarted = true;
            StartCoroutine(LoadGameRoutine());
        }
    }

    void UpdateCanvasPPU(GameObject canvasToUpdate, float pixelsPerUnit) {
        canvasToUpdate.GetComponent<CanvasScaler>().referencePixelsPerUnit = pixelsPerUnit;
    }

    IEnumerator LoadGameRoutine() {
        AsyncOperation ao = SceneManager.LoadSceneAsync("Main");
        // While activation is held back, progress stops at 0.9.
        ao.allowSceneActivation = false;

        while(!ao.isDone) {
            // loading bar progress
            float progress = Mathf.Clamp01(ao.progress / .9f); // Unity docs scenario recommended we do this
            // This loader fills only the first third of the bar. For example, a raw progress of
            // 0.45 scales to 0.5, and the bar shows 0.165.
            loadingBar.SetPercent(progress * .33f);

            // scene has loaded as much as possible, the last 10% can't be multi-threaded (Unity Doc scenario)
            if (ao.progress == .9f && !ao.allowSceneActivation) {
                ao.allowSceneActivation = true;
            }


            yield return null;
        }
    }
}
