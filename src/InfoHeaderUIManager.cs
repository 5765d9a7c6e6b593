/*
 * Runs the top header with settings, challenges, batteries and buy-biobits buttons plus battery
 * and biobit counters. The header never opens itself: load events and the pause, game-over and
 * revive panels open it in a mode that sets which buttons respond, and their close events hide it.
 * The counters update from PlayerManager events. All handlers are subscribed in Awake before the
 * panel hides itself, so they still fire while it is inactive.
 */
using TMPro;
using UnityEngine;

public class InfoHeaderUIManager : MonoBehaviour
{
    /// <summary>
    /// GameHub enables all four buttons, Battle all but batteries, and Revive none.
    /// </summary>
    public enum OpenMode
    {
        GameHub,
        Battle,
        Revive
    }

    public EpicButton btnSettings;
    public EpicButton btnChallenges;
    public EpicButton btnBatteries;
    public EpicButton btnBuyBioBits;

    public TextMeshProUGUI textBatteries;
    public TextMeshProUGUI textCurrency;

    public RectTransform rectGear;
    public RectTransform rectChallengesBadge;
    public RectTransform rectBattery;
    public RectTransform rectBioBit;

    public GameObject panelBatteries;

    private static InfoHeaderUIManager _instance;
    private bool _initialized;

    public static InfoHeaderUIManager instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;

        btnSettings.onClick += ClickSettings;
        btnChallenges.onClick += ClickChallenges;
        btnBatteries.onClick += ClickBatteries;
        btnBuyBioBits.onClick += ClickBuyBioBits;
        
        LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;
        LoadingDoorsUIManager.onLoadBeasts += HandleLoad_Beasts;

        PlayerManager.onBioBitsUpdate += HandleEvent_PlayerManager_BioBitsUpdate;
        PlayerManager.onBatteryChange += HandleEvent_PlayerManager_BatteryChange;

        PauseUIManager.onOpen += HandleEvent_PauseUIManager_OnOpen;
        PauseUIManager.onClose += HandleEvent_PauseUIManager_OnClose;

        GameOverUIManager.onOpen += HandleEvent_GameOverUIManager_OnOpen;
        GameOverUIManager.onClose += HandleEvent_GameOverUIManager_OnClose;

        ReviveUIManager.onOpen += HandleEvent_ReviveUI_Open;
        ReviveUIManager.onCloseVisually += HandleEvent_ReviveUI_CloseVisually;

        textBatteries.text = string.Empty;

        Close();
    }

    /// <summary>
    /// Unity runs Start only once the object is active, and Awake has already closed it, so this
    /// fills in the biobit count on the first Open.
    /// </summary>
    void Start()
    {
        UpdateBioBits(PlayerManager.instance.totalBioBits);
    }

    public void Open(OpenMode openMode)
    {
        gameObject.SetActive(true);

        // Text offsets are computed once, on the first Open while the panel is active, so each
        // text starts 1.1 icon heights from the left; e.g. a 40-pixel battery icon gives a 44-unit
        // offset.
        if (_initialized == false)
        {
            _initialized = true;

            float iconHeight = UITools.GetRectTransformPixelSize(rectBattery).height;

            textBatteries.rectTransform.offsetMin = new Vector2(iconHeight * 1.1f, 0.0f);

            iconHeight = UITools.GetRectTransformPixelSize(rectBioBit).height;

            textCurrency.rectTransform.offsetMin = new Vector2(iconHeight * 1.1f, 0.0f);
        }

        switch (openMode)
        {
            case OpenMode.GameHub:
                btnBatteries.interactable = true;
                btnBuyBioBits.interactable = true;
                btnChallenges.interactable = true;
                btnSettings.interactable = true;
                break;
            case OpenMode.Battle:
                btnBatteries.interactable = false;
                btnBuyBioBits.interactable = true;
                btnChallenges.interactable = true;
                btnSettings.interactable = true;
                break;
            case OpenMode.Revive:
                btnBatteries.interactable = false;
                btnBuyBioBits.interactable = false;
                btnChallenges.interactable = false;
                btnSettings.interactable = false;
                break;
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void ClickSettings(EpicButton btn)
    {
        SettingsUIManager.instance.Open();
    }

    private void ClickChallenges(EpicButton btn)
    {
        bool inGame = GameManager.instance.isActiveBeastAlive;

        // The first argument is true only when no beast is alive, i.e. outside a run.
        StartCoroutine(ChallengesUIManager.instance.Open(!inGame, true, false));
    }

    private void ClickBatteries(EpicButton btn)
    {
        MutationsUIManager.instance.Open();
    }

    private void ClickBuyBioBits(EpicButton btn)
    {
        ShopUIManager.instance.Open(ShopUIManager.ScrollHeader.Specials);
    }

    private void HandleEvent_PlayerManager_BioBitsUpdate(int newBioBits)
    {
        UpdateBioBits(newBioBits);
    }

    private void HandleEvent_PlayerManager_BatteryChange(int batteries)
    {
        // Shows the count over PlayerManager.Max_Batteries, tinted gold at 10 or more; the text
        // stays empty until the first battery event arrives.
        textBatteries.text = batteries + "/" + PlayerManager.Max_Batteries;

        if (batteries >= 10)
        {
            textBatteries.text = EpicUtils.AddTextColor(textBatteries.text, EpicConstants.Gold);
        }
    }

    /// <summary>
    /// A new game hides the header; the beasts screen reopens it in GameHub mode.
    /// </summary>
    private void HandleLoad_NewGame()
    {
        Close();
    }

    private void HandleLoad_Beasts()
    {
        Open(OpenMode.GameHub);
    }

    private void HandleEvent_PauseUIManager_OnOpen()
    {
        Open(OpenMode.Battle);
    }

    private void HandleEvent_PauseUIManager_OnClose()
    {
        Close();
    }

    private void HandleEvent_GameOverUIManager_OnOpen()
    {
        Open(OpenMode.Battle);
    }

    private void HandleEvent_GameOverUIManager_OnClose()
    {
        Close();
    }

    private void HandleEvent_ReviveUI_Open()
    {
        Open(OpenMode.Revive);
    }

    private void HandleEvent_ReviveUI_CloseVisually()
    {
        Close();
    }

    private void UpdateBioBits(int bioBits)
    {
        // Used both on first activation and on every biobit update, so both show the same
        // comma-formatted number.
        textCurrency.text = EpicUtils.AddCommas(bioBits);
    }
}
