/*
 * Shows a revive prompt after the beast dies. On Beast.onDeath it first opens in an invisible
 * blocking state, then after a two-second delay shows either one free revive button (no completed
 * runs, or a debug flag) or a choice between paying BioBits and watching an ad. While visible it
 * pauses the game and runs a countdown. A revive choice raises onRevive and a timeout raises
 * onReviveCancel, and both then call CloseVisuallyThenWait, which hides the prompt, resumes the
 * game and leaves only the invisible blocker up. The object is deactivated only by Close, which
 * runs at the end of Start and on Beast.onRevive.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Analytics;
using System.Collections.Generic;

public class ReviveUIManager : MonoBehaviour
{
    private const int BioBits_To_Revive = 300;
    private const float Beast_Death_Open_Delay = 2f;
    private const int Revive_Countdown_Seconds = 5;

    public GameObject disabler;
    public GameObject disablerInvisible;
    public HorizontalLayoutGroup horizontalLayoutGroup;
    public EpicButton btnReviveFree;
    public EpicButton btnReviveBioBits;
    public EpicButton btnReviveWatchAd;
    public AspectRatioFitter aspectRatioFitter;
    public TextMeshProUGUI textReviveFree1;
    public TextMeshProUGUI textReviveFree2;
    public TextMeshProUGUI textReviveBioBits;
    public TextMeshProUGUI textReviveWatchAd;
    public TextMeshProUGUI textContinue;
    public TextMeshProUGUI textCount;

    public delegate void ReviveEvent();
    public static ReviveEvent onRevive;
    public static ReviveEvent onReviveCancel;

    public delegate void ReviveUIEvent();
    public static ReviveUIEvent onOpen;
    public static ReviveUIEvent onCloseVisually;

    public enum ReviveView
    {
        None,
        Free,
        BioBitsOrWatchAd
    }

    public enum ReviveOption
    {
        None,
        Free,
        BioBits,
        WatchAd
    }

    private bool _initialized;
    private bool _isPaused;
    private int _secondsLeft;
    private IEnumerator _countdownRoutine;

    private static ReviveUIManager _instance;
    public static ReviveUIManager instance
    {
        get
        {
            return _instance;
        }
    }
    /// <summary>
    /// Clamps at zero and refreshes the count label on every assignment, so the label always
    /// matches the stored value.
    /// </summary>
    private int secondsLeft
    {
        get
        {
            return _secondsLeft;
        }
        set
        {
            _secondsLeft = Mathf.Max(0, value);
            textCount.text = _secondsLeft.ToString();
        }
    }

    void Awake()
    {
        // Set in each Awake, so the last instance to wake is the one other code reaches.
        _instance = this;
        btnReviveFree.onClick += ClickReviveFree;
        btnReviveBioBits.onClick += ClickReviveBioBits;
        btnReviveWatchAd.onClick += ClickReviveWatchAd;
        // Handles taps on the BioBits button while it is not interactable, which Open sets when
        // the player holds too few BioBits.
        btnReviveBioBits.onDisabledClick += DisabledClickReviveBiobits;

        // Subscribed once here and removed in OnDestroy, so these handlers keep firing after Close
        // deactivates the object.
        Beast.onDeath += HandleEvent_Beast_Death;
        Beast.onRevive += HandleEvent_Beast_Revive;
    }

    void OnDestroy()
    {
        Beast.onDeath -= HandleEvent_Beast_Death;
        Beast.onRevive -= HandleEvent_Beast_Revive;
    }

    void Start()
    {
        textReviveFree1.text = "Revive";
        textReviveFree2.text = "First Time Free";

        string bioBitSprite = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit_Tutorial, false);
        textReviveBioBits.text = bioBitSprite + BioBits_To_Revive;
        textReviveWatchAd.text = "Watch Ad";

        textContinue.text = "Continue?";
        textCount.text = Revive_Countdown_Seconds.ToString();

        // Runs after the labels are filled, so the panel starts hidden but ready for the first
        // death.
        Close();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void CloseVisuallyThenWait()
    {
        StopCountdown();

        disabler.SetActive(false);
        textContinue.gameObject.SetActive(false);
        textCount.gameObject.SetActive(false);

        btnReviveFree.gameObject.SetActive(false);
        btnReviveBioBits.gameObject.SetActive(false);
        btnReviveWatchAd.gameObject.SetActive(false);

        disablerInvisible.SetActive(true);

        // Pairs with the PauseGame call in Open for the visible modes.
        GameManager.instance.ResumeGame();

        if (onCloseVisually != null)
        {
            onCloseVisually();
        }
    }

    public void Open(ReviveView reviveMode)
    {
        gameObject.SetActive(true);
        if (!_initialized)
        {
            _initialized = true;
            // Computed once on first Open: 2.5% of screen height, e.g. 1080 gives spacing 27.
            horizontalLayoutGroup.spacing = Screen.height * 0.025f;
        }

        // None mode shows only the invisible blocker, with no pause, countdown or onOpen.
        disablerInvisible.SetActive(reviveMode == ReviveView.None);

        disabler.SetActive(reviveMode != ReviveView.None);
        textContinue.gameObject.SetActive(reviveMode != ReviveView.None);
        textCount.gameObject.SetActive(reviveMode != ReviveView.None);
        // Aspect 1 fits the single free button; 2 fits the two paid buttons side by side.
        aspectRatioFitter.aspectRatio = reviveMode == ReviveView.Free ? 1 : 2;

        btnReviveFree.gameObject.SetActive(reviveMode == ReviveView.Free);
        btnReviveBioBits.gameObject.SetActive(reviveMode == ReviveView.BioBitsOrWatchAd);
        btnReviveWatchAd.gameObject.SetActive(reviveMode == ReviveView.BioBitsOrWatchAd);

        // True only in BioBitsOrWatchAd mode, after the SetActive above; e.g. 299 BioBits against
        // a cost of 300 leaves the button disabled.
        if (btnReviveBioBits.isActiveAndEnabled)
        {
            btnReviveBioBits.interactable = PlayerManager.instance.totalBioBits >= BioBits_To_Revive;
        }

        if (reviveMode != ReviveView.None)
        {
            GameManager.instance.PauseGame();
            // Clears any pause left over from an earlier ad.
            _isPaused = false;
            // The free view gets 10 seconds, the paid view 5.
            secondsLeft = reviveMode == ReviveView.Free ? 10 : Revive_Countdown_Seconds;
            StartCountdown();

            if (onOpen != null)
            {
                onOpen();
            }
        }
    }

    void ClickReviveFree(EpicButton btn)
    {
        Analytics.CustomEvent("revive", new Dictionary<string, object> {
            { "revive_option", ReviveOption.Free.ToString() }
        });

        BroadcastReviveAndClose();
    }

    void ClickReviveBioBits(EpicButton btn)
    {
        // No balance check here, because the click only arrives when Open made the button
        // interactable.
        PlayerManager.instance.totalBioBits -= BioBits_To_Revive;

        Analytics.CustomEvent("revive", new Dictionary<string, object> {
            { "revive_option", ReviveOption.BioBits.ToString() }
        });

        BroadcastReviveAndClose();
    }

    void ClickReviveWatchAd(EpicButton btn)
    {
        secondsLeft = Revive_Countdown_Seconds; // Don't need to throw "Time's up" immediately
        // The countdown still finishes its current one-second wait and decrements once before it
        // holds on this flag.
        _isPaused = true;

        Analytics.CustomEvent("revive", new Dictionary<string, object> {
            { "revive_option", ReviveOption.WatchAd.ToString() }
        });

        StartCoroutine(WatchAdRoutine());
    }

    IEnumerator WatchAdRoutine()
    {
        yield return StartCoroutine(AdsManager.instance.FindAndPlayAdRoutine(ShowAdComplete, ShowAdSkipped, ShowAdFailed));
        // Reached whatever the ad outcome; after a completed ad the countdown was already stopped
        // by CloseVisuallyThenWait.
        _isPaused = false;
    }

    void BroadcastReviveAndClose()
    {
        if (onRevive != null)
        {
            onRevive();
        }

        CloseVisuallyThenWait();
    }

    void DisabledClickReviveBiobits(EpicButton btn)
    {
        PopupUIManager.instance.CreateDisabledPopup("Not enough BioBits", null, 1f);
        // Restarts the timer so the player isn't timed out while reading the popup.
        secondsLeft = Revive_Countdown_Seconds;
    }

    void HandleEvent_Beast_Death()
    {
        // Open activates the object before StartCoroutine, which cannot start a coroutine on an
        // inactive object.
        Open(ReviveView.None);
        StartCoroutine(DelayedOpen());
    }

    void HandleEvent_Beast_Revive()
    {
        Close();
    }

    IEnumerator DelayedOpen()
    {
        yield return new EpicUtils.WaitForRealSeconds(Beast_Death_Open_Delay);

        // A player with zero completed runs gets the free view.
        if (PlayerManager.instance.completedRuns <= 0 || EpicDebug.Allow_Unlimited_Free_Revives)
        {
            Open(ReviveView.Free);
        }
        else
        {
            Open(ReviveView.BioBitsOrWatchAd);
        }
    }

    void ShowAdComplete()
    {
        BroadcastReviveAndClose();
    }

    void ShowAdSkipped()
    {
        PopupUIManager.instance.CreateDisabledPopup("Please watch the entire ad to revive!", null, 3f);
    }

    void ShowAdFailed()
    {
        PopupUIManager.instance.CreateDisabledPopup("Ad failed to load. Check your internet connection or try again later.", null, 3f);
    }

    void StartCountdown()
    {
        // Stopping first ensures only one countdown runs when Open is called again.
        StopCountdown();
        _countdownRoutine = CountdownRoutine();
        StartCoroutine(_countdownRoutine);
    }

    void StopCountdown()
    {
        if (_countdownRoutine != null)
        {
            StopCoroutine(_countdownRoutine);
            _countdownRoutine = null;
        }
    }

    IEnumerator CountdownRoutine()
    {
        // Starting at 5, the loop ticks five times; each tick waits one second before
        // decrementing.
        while (secondsLeft > 0)
        {
            yield return new EpicUtils.WaitForRealSeconds(1);
            secondsLeft--;

            while (_isPaused)
            {
                yield return null;
            }
        }

        // Option None records a timeout with no revive.
        Analytics.CustomEvent("revive", new Dictionary<string, object> {
            { "revive_option", ReviveOption.None.ToString() }
        });

        if (onReviveCancel != null)
        {
            onReviveCancel();
        }

        CloseVisuallyThenWait();
    }
}
