/*
 * Shows the overlay that sits behind the closed doors: a top panel with the wave name and nine
 * progress lights, and a continue button. LoadingDoorsUIManager calls SlideInRoutine, then
 * WaitForTap, then SlideOutRoutine. Taps and the Space key both go through ClickContinue, which
 * acts only after WaitForTap has made the button interactable.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class LoadingOverlayUIManager : MonoBehaviour
{
    /// <summary>
    /// Pause after triggering the light animations, equal to the door duration.
    /// </summary>
    private const float Light_Animation_Time = 0.9f;

    #region Variables
    [Header("Top Panel")]
    public RectTransform panelTop;
    public TextMeshProUGUI textWaveName;
    public RectTransform panelWaveProgress;
    public Animator animatorWaveLightBulb1;
    public Animator animatorWaveLightBulb2;
    public Animator animatorWaveLightBulb3;
    public Animator animatorWaveLightBulb4;
    public Animator animatorWaveLightBulb5;
    public Animator animatorWaveLightBulb6;
    public Animator animatorWaveLightBulb7;
    public Animator animatorWaveLightBulb8;
    public Animator animatorWaveLightSkull9;

    [Header("Touch Panel")]
    public EpicButton btnContinue;
    public TextMeshProUGUI textBtnContinue;

    private bool _ready;

    private static LoadingOverlayUIManager _instance;
    public static LoadingOverlayUIManager instance { get { return _instance; } }
    #endregion

    #region General Management
    private void Awake()
    {
        _instance = this;
        btnContinue.onClick += ClickContinue;
        // The overlay starts hidden once the button handler is attached.
        Close();
    }

    private void Update()
    {
        // Space counts as a tap; ClickContinue ignores it unless a tap is awaited.
        if (Input.GetKeyDown(KeyCode.Space)) {
            ClickContinue(btnContinue);
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);
        btnContinue.gameObject.SetActive(true);
        // The button shows "Loading" and stays non-interactable, so taps before WaitForTap do
        // nothing.
        btnContinue.interactable = false;
        textBtnContinue.text = "Loading";
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as Open but hides the top panel, showing the loading button without wave details.
    /// </summary>
    public void ShowLoading()
    {
        panelTop.gameObject.SetActive(false);
        gameObject.SetActive(true);
        btnContinue.gameObject.SetActive(true);
        btnContinue.interactable = false;
        textBtnContinue.text = "Loading";
    }

    /// <summary>
    /// The top panel slides from y = Screen.height to zero over 0.5s. After at least one completed
    /// run, the challenges panel opens alongside it in the same group. Lights update after both
    /// finish, except in survival mode.
    /// </summary>
    public IEnumerator SlideInRoutine(int wave)
    {
        Open();
        panelTop.gameObject.SetActive(true);
        textWaveName.text = WaveManager.instance.currentWaveName;
        panelWaveProgress.gameObject.SetActive(!GameManager.instance.isSurvivalMode);
        var doorOverlayGroup = RoutineGroup.GetGroup("doorInOverlay");
        var startPosition = new Vector2(0, Screen.height);
        ParallelManager.instance.StartGroupedRoutine(UITools.SlideElementRoutine(panelTop, startPosition, Vector2.zero, 0.5f), doorOverlayGroup);
        if (PlayerManager.instance.completedRuns >= 1) {
            ParallelManager.instance.StartGroupedRoutine(ChallengesUIManager.instance.Open(true, false, true), doorOverlayGroup);
        }
        yield return new ParallelManager.WaitForGroup(doorOverlayGroup);
        if (!GameManager.instance.isSurvivalMode) {
            UpdateWaveLights(wave);
            yield return new EpicUtils.WaitForRealSeconds(Light_Animation_Time);
        }
    }

    /// <summary>
    /// Reverses the slide from the panel's current position over 0.75s, then hides the panel.
    /// </summary>
    public IEnumerator SlideOutRoutine()
    {
        var doorOverlayGroup = RoutineGroup.GetGroup("doorOutOverlay");
        if (PlayerManager.instance.completedRuns >= 1) {
            ParallelManager.instance.StartGroupedRoutine(ChallengesUIManager.instance.SlideOutClose(), doorOverlayGroup);
        }
        ParallelManager.instance.StartGroupedRoutine(UITools.SlideElementRoutine(panelTop, panelTop.anchoredPosition, new Vector2(0, Screen.height), 0.75f), doorOverlayGroup);
        yield return new ParallelManager.WaitForGroup(doorOverlayGroup);
        panelTop.gameObject.SetActive(false);
    }
    #endregion

    #region Continue Button Taps
    private void ClickContinue(EpicButton btn)
    {
        // Also blocks a second tap, since the first one clears interactable.
        if (!btnContinue.interactable) {
            return;
        }
        btnContinue.interactable = false;
        btnContinue.gameObject.SetActive(false);
        _ready = true;
    }

    public IEnumerator WaitForTap()
    {
        // _ready is cleared first so a tap from an earlier wait cannot end this one; the loop then
        // polls once per frame.
        _ready = false;
        btnContinue.gameObject.SetActive(true);
        btnContinue.interactable = true;
        textBtnContinue.text = "Continue";
        while (!_ready) {
            yield return null;
        }
    }
    #endregion

    #region Timer Bulb Management
    /// <summary>
    /// For wave 4, lastCompleteWave is 3: lights 1–2 get Complete, 3 gets Explode, 4 gets Activate
    /// and 5–9 get Incomplete. For wave 1, light 1 gets Activate and the rest get Incomplete.
    /// </summary>
    public void UpdateWaveLights(int wave)
    {
        for (var lightNumber = 1; lightNumber <= 9; lightNumber++) {
            var lightAnimator = GetLightAnimatorByWave(lightNumber);
            var lastCompleteWave = wave - 1;
            if (lightNumber < lastCompleteWave) {
                lightAnimator.SetTrigger("Complete");
            } else if (lightNumber == lastCompleteWave) {
                lightAnimator.SetTrigger("Explode");
            } else if (lightNumber == wave) {
                lightAnimator.SetTrigger("Activate");
            } else if (lightNumber > wave) {
                lightAnimator.SetTrigger("Incomplete");
            }
        }
    }

    /// <summary>
    /// Maps 1–9 to the bulb animators, with 9 being the skull; any other number gives null.
    /// </summary>
    private Animator GetLightAnimatorByWave(int wave)
    {
        switch (wave) {
            case 1:
                return animatorWaveLightBulb1;
            case 2:
                return animatorWaveLightBulb2;
            case 3:
                return animatorWaveLightBulb3;
            case 4:
                return animatorWaveLightBulb4;
            case 5:
                return animatorWaveLightBulb5;
            case 6:
                return animatorWaveLightBulb6;
            case 7:
                return animatorWaveLightBulb7;
            case 8:
                return animatorWaveLightBulb8;
            case 9:
                return animatorWaveLightSkull9;
        }
        return null;
    }
    #endregion
}
