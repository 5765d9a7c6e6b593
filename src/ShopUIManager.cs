/*
 * Awake wires every shop button to a purchase, crate-details, scroll or ad handler, and subscribes
 * to PlayerManager's nuclear-code event. Start hides the restore button off Apple platforms and
 * then closes the screen. Open refreshes owned states and the ad offer before scrolling to a
 * header, and Update keeps the ad countdown live each frame. The free-ad gate rests on
 * PlayerManager.lastAdWatchTime plus the _isWatchingAd flag, while the prize-code routine stores
 * its result in PlayerManager.nuclearBundlePrizeCode, which UpdateNuclearPrizeCode reads back into
 * the label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using BioWebApi;

/// <summary>
/// Singleton shop screen: one scroll list with the specials (bundles and the 2x BioBits
/// multiplier), premium crates and BioBits packs, each under a header that Open can scroll to.
/// Purchases go through PurchaseManager, which shows and hides the disabler around them. It also
/// offers a free BioBits ad once per cooldown, and fetches the prize code of an owned Nuclear
/// bundle from the web service.
/// </summary>
public class ShopUIManager : MonoBehaviour {

    /// <summary>
    /// Bounds the prize-code request in real time, so the disabler comes down after about ten
    /// seconds even if the request never finishes.
    /// </summary>
    private const float Web_Request_Timeout_Seconds = 10f;

    /// <summary>
    /// GetHeaderRect and GetCategoryButton map each value, and Specials is their default case.
    /// </summary>
    public enum ScrollHeader {
        Specials,
        Crates,
        BioBits
    }

    /// <summary>
    /// Full-screen blocker shown around purchases and the prize-code request; while it is active,
    /// Escape does not close the shop.
    /// </summary>
    public GameObject imageDisabler;
    public EpicButton btnClose;
    public EpicButton btnRestorePurchases;

    [Header("Scroll")]
    public ScrollRect scrollRect;
    public RectTransform rectScrollContent;
    public RectTransform rectViewport;
    public RectTransform rectHeaderSpecials;
    public RectTransform rectHeaderCrates;
    public RectTransform rectHeaderBioBits;
    public EpicButtonShopCategory btnCategorySpecials;
    public EpicButtonShopCategory btnCategoryCrates;
    public EpicButtonShopCategory btnCategoryBioBits;

    [Header("Specials")]
    public EpicButton btnBundleNuclear;
    public TextMeshProUGUI textPriceBundleNuclear;
    public TextMeshProUGUI textNuclearPrizeCode;
    public EpicButton btnBundleHaunted;
    public TextMeshProUGUI textPriceBundleHaunted;
    public EpicButton btnBundleFrostKing;
    public TextMeshProUGUI textPriceBundleFrostKing;
    public EpicButton btn2xBioBits;
    public TextMeshProUGUI textPrice2xBioBits;

    [Header("Crates")]
    public EpicButton btnCrateElite;
    public TextMeshProUGUI textPriceCrateElite;
    public EpicButton btnCrateNuclear;
    public TextMeshProUGUI textPriceCrateNuclear;
    public EpicButton btnCrateQuantum;
    public TextMeshProUGUI textPriceCrateQuantum;

    [Header("BioBits")]
    public EpicButton btnWatchAd;
    public TextMeshProUGUI textWatchAd;
    public EpicButton btnBioBits3K;
    public TextMeshProUGUI textPriceBioBits3K;
    public EpicButton btnBioBits8K;
    public TextMeshProUGUI textPriceBioBits8K;
    public EpicButton btnBioBits25K;
    public TextMeshProUGUI textPriceBioBits25K;
    public EpicButton btnBioBits75K;
    public TextMeshProUGUI textPriceBioBits75K;
    public EpicButton btnBioBits200K;
    public TextMeshProUGUI textPriceBioBits200K;

    /// <summary>
    /// True only while WatchAdRoutine waits on the ad; it keeps the offer unready, blocks a second
    /// ad and silences the cooldown popup.
    /// </summary>
    private bool _isWatchingAd;

    private static ShopUIManager _instance;
    public static ShopUIManager instance { get { return _instance; } }

    private void Awake() {
        // Assigned on every Awake, so a second ShopUIManager would replace the first as the
        // instance.
        _instance = this;

        btnClose.onClick += ClickClose;
        btnRestorePurchases.onClick += ClickRestorePurchases;

        // The lambdas ignore the tapped button; each one scrolls to its header, which also marks
        // that category selected.
        btnCategorySpecials.onClick += btn => ScrollTo(ScrollHeader.Specials);
        btnCategoryCrates.onClick += btn => ScrollTo(ScrollHeader.Crates);
        btnCategoryBioBits.onClick += btn => ScrollTo(ScrollHeader.BioBits);

        // The Nuclear bundle gets its own handler rather than SetupProduct, because once it is
        // owned a tap fetches the prize code instead of buying.
        btnBundleNuclear.onClick += ClickBundleNuclear;
        SetupProduct(btnBundleHaunted, textPriceBundleHaunted, PurchaseManager.Non_Consumable_Haunted_Bundle_Id, PurchaseManager.Non_Consumable_Haunted_Bundle_Price);
        SetupProduct(btnBundleFrostKing, textPriceBundleFrostKing, PurchaseManager.Non_Consumable_Frost_King_Bundle_Id, PurchaseManager.Non_Consumable_Frost_King_Bundle_Price);
        SetupProduct(btn2xBioBits, textPrice2xBioBits, PurchaseManager.Non_Consumable_2x_BioBits_Multiplier_Id, PurchaseManager.Non_Consumable_2X_BioBits_Multiplier_Price);

        // Crates are bought from their details panel, which shows what they hold.
        SetupCrate(btnCrateElite, textPriceCrateElite, Crate.Tier.Elite, PurchaseManager.Consumable_EliteCrate_Price);
        SetupCrate(btnCrateNuclear, textPriceCrateNuclear, Crate.Tier.Nuclear, PurchaseManager.Consumable_NuclearCrate_Price);
        SetupCrate(btnCrateQuantum, textPriceCrateQuantum, Crate.Tier.Quantum, PurchaseManager.Consumable_QuantumCrate_Price);

        // Each SetupProduct call writes the price label and adds a tap handler; calling it twice
        // on one button would stack two BuyProductID calls.
        SetupProduct(btnBioBits3K, textPriceBioBits3K, PurchaseManager.Consumable_3K_BioBits_Id, PurchaseManager.Consumable_3K_BioBits_Price);
        SetupProduct(btnBioBits8K, textPriceBioBits8K, PurchaseManager.Consumable_8K_BioBits_Id, PurchaseManager.Consumable_8K_BioBits_Price);
        SetupProduct(btnBioBits25K, textPriceBioBits25K, PurchaseManager.Consumable_25K_BioBits_Id, PurchaseManager.Consumable_25K_BioBits_Price);
        SetupProduct(btnBioBits75K, textPriceBioBits75K, PurchaseManager.Consumable_75K_BioBits_Id, PurchaseManager.Consumable_75K_BioBits_Price);
        SetupProduct(btnBioBits200K, textPriceBioBits200K, PurchaseManager.Consumable_200K_BioBits_Id, PurchaseManager.Consumable_200K_BioBits_Price);

        // Taps on the disabled ad button get a popup with the time left, except while an ad is
        // already playing.
        btnWatchAd.onClick += ClickWatchAd;
        btnWatchAd.onDisabledClick += DisabledClickWatchAd;

        // The handler writes the label whenever PlayerManager raises onNuclearCodeSet, whether or
        // not the shop is open.
        PlayerManager.onNuclearCodeSet += UpdateNuclearPrizeCode;

        imageDisabler.SetActive(false);
    }

    private void Start() {
        // Only Apple's stores restore purchases; PurchaseManager restores nothing elsewhere.
        btnRestorePurchases.gameObject.SetActive(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer);

        // Closed in Start, after every button's Awake has run, so their states can be set later.
        Close();
    }

    /// <summary>
    /// Runs every frame while the shop is active, so the countdown ticks and the button turns ready
    /// when the cooldown ends, with no reopen needed.
    /// </summary>
    private void Update() {
        UpdateAdOffer();

        // Escape closes the shop only when neither the disabler nor any of these overlays is
        // showing.
        if (Input.GetKeyDown(KeyCode.Escape)
            && !imageDisabler.activeSelf
            && !ConfirmUIManager.instance.gameObject.activeInHierarchy
            && !CrateDetailsUIManager.instance.gameObject.activeInHierarchy
            && !OpenCrateUIManager.instance.gameObject.activeInHierarchy
            && !DisablerGlobalUIManager.instance.gameObject.activeInHierarchy
            && !NotificationUIManager.instance.gameObject.activeInHierarchy) {
            Close();
        }
    }

    /// <summary>
    /// The shop is activated first, then owned states and ad text are refreshed on every open,
    /// since a purchase or elapsed time can change them while it is closed.
    /// </summary>
    public void Open(ScrollHeader header) {
        gameObject.SetActive(true);

        UpdateBundleStates();
        UpdateAdOffer();
        ScrollTo(header);
    }

    public void Close() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The prize-code routine calls this around its web request.
    /// </summary>
    public void ShowDisabler() {
        imageDisabler.SetActive(true);
    }

    public void HideDisabler() {
        imageDisabler.SetActive(false);
    }

    /// <summary>
    /// Owned bundles and the owned multiplier show "Owned" instead of a price and take no more
    /// taps. An owned Nuclear bundle stays tappable to fetch its prize code.
    /// </summary>
    public void UpdateBundleStates() {
        // The trailing true keeps the Nuclear button tappable after purchase so ClickBundleNuclear
        // can fetch the code, while the other three become inert once owned.
        ShowOwnedState(btnBundleNuclear, textPriceBundleNuclear, PlayerManager.instance.HasBundle(PurchaseManager.Bundle.Nuclear), PurchaseManager.Non_Consumable_Nuclear_Bundle_Price, true);
        ShowOwnedState(btnBundleHaunted, textPriceBundleHaunted, PlayerManager.instance.HasBundle(PurchaseManager.Bundle.Haunted), PurchaseManager.Non_Consumable_Haunted_Bundle_Price, false);
        ShowOwnedState(btnBundleFrostKing, textPriceBundleFrostKing, PlayerManager.instance.HasBundle(PurchaseManager.Bundle.FrostKing), PurchaseManager.Non_Consumable_Frost_King_Bundle_Price, false);
        ShowOwnedState(btn2xBioBits, textPrice2xBioBits, PlayerManager.instance.has2xBioBitsMultiplier, PurchaseManager.Non_Consumable_2X_BioBits_Multiplier_Price, false);

        // Refreshed here too, so reopening shows the stored code, or clears the label when the
        // bundle is not owned.
        UpdateNuclearPrizeCode();
    }

    #region Products
    /// <summary>
    /// The lambda captures productId, so each button buys its own product; the price only sets the
    /// first label, which UpdateBundleStates may later replace with "Owned".
    /// </summary>
    private void SetupProduct(EpicButton btn, TextMeshProUGUI textPrice, string productId, decimal price) {
        textPrice.text = GetPriceText(price);
        btn.onClick += b => PurchaseManager.instance.BuyProductID(productId);
    }

    private void SetupCrate(EpicButton btn, TextMeshProUGUI textPrice, Crate.Tier tier, decimal price) {
        textPrice.text = GetPriceText(price);
        btn.onClick += b => CrateDetailsUIManager.instance.OpenFromShop(tier);
    }

    /// <summary>
    /// Owned with tappableWhenOwned false shows "Owned" and disables the button, while not owned
    /// restores the price and re-enables it.
    /// </summary>
    private void ShowOwnedState(EpicButton btn, TextMeshProUGUI textPrice, bool owned, decimal price, bool tappableWhenOwned) {
        textPrice.text = owned ? "Owned" : GetPriceText(price);
        btn.interactable = !owned || tappableWhenOwned;
    }

    /// <summary>
    /// Prices are in USD (PurchaseManager.Currency_USD), e.g. 9.99 shows "$9.99".
    /// </summary>
    private static string GetPriceText(decimal price) {
        // The invariant culture keeps a dot as the separator on any device locale, and "0.00" pads
        // whole prices, so 5 shows "$5.00".
        return "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// There are three cases: not owned buys the bundle, owned with no stored code requests it, and
    /// owned with a code does nothing, since the label already shows it.
    /// </summary>
    private void ClickBundleNuclear(EpicButton btn) {
        if (!PlayerManager.instance.HasBundle(PurchaseManager.Bundle.Nuclear)) {
            PurchaseManager.instance.BuyProductID(PurchaseManager.Non_Consumable_Nuclear_Bundle_Id);
        } else if (string.IsNullOrEmpty(PlayerManager.instance.nuclearBundlePrizeCode)) {
            StartCoroutine(RequestNuclearBundleCodeRoutine());
        }
    }

    private void ClickRestorePurchases(EpicButton btn) {
        PurchaseManager.instance.RestorePurchases();
    }

    private void ClickClose(EpicButton btn) {
        Close();
    }
    #endregion

    #region Scrolling
    /// <summary>
    /// Puts the header at the top of the view, as far as the list can scroll. Example: a header
    /// 600 px down a list that scrolls 1200 px gives a normalized position of 0.5.
    /// </summary>
    private void ScrollTo(ScrollHeader header) {
        GetCategoryButton(header).selectedInGroup = true;

        // Content height minus viewport height is how far the list can move; at zero or less
        // everything fits, so the list stays at the top, where the normalized position is 1.
        float scrollableHeight = UITools.GetRectTransformPixelSize(rectScrollContent).height - UITools.GetRectTransformPixelSize(rectViewport).height;
        if (scrollableHeight <= 0) {
            scrollRect.verticalNormalizedPosition = 1f;
            return;
        }

        // The header's anchored y is negated into a downward depth, and the ratio is subtracted
        // from 1 because 1 is the top. Clamp01 pins headers near the end to the bottom, so a depth
        // of 1500 over 1200 scrollable gives 0.
        float headerDepth = -GetHeaderRect(header).anchoredPosition.y;
        scrollRect.verticalNormalizedPosition = 1f - Mathf.Clamp01(headerDepth / scrollableHeight);
    }

    private RectTransform GetHeaderRect(ScrollHeader header) {
        switch (header) {
            case ScrollHeader.Crates: return rectHeaderCrates;
            case ScrollHeader.BioBits: return rectHeaderBioBits;
            default: return rectHeaderSpecials;
        }
    }

    private EpicButtonShopCategory GetCategoryButton(ScrollHeader header) {
        switch (header) {
            case ScrollHeader.Crates: return btnCategoryCrates;
            case ScrollHeader.BioBits: return btnCategoryBioBits;
            default: return btnCategorySpecials;
        }
    }
    #endregion

    #region Ad Offer
    /// <summary>
    /// The result is negative once the cooldown has passed. With a 10-minute cooldown, an ad
    /// watched 9:30 ago on the synced UTC clock leaves 0:30.
    /// </summary>
    private TimeSpan GetAdCooldownLeft() {
        DateTime nextAdTime = PlayerManager.instance.lastAdWatchTime.AddMinutes(PurchaseManager.Ad_Watch_Cooldown_Minutes);
        return nextAdTime - GameManager.instance.syncedUtcNow;
    }

    /// <summary>
    /// The offer is ready once Ad_Watch_Cooldown_Minutes have passed since the last watched ad;
    /// until then the button counts down, e.g. "Next in 9:58".
    /// </summary>
    private void UpdateAdOffer() {
        TimeSpan left = GetAdCooldownLeft();
        // While an ad plays after the cooldown has passed, the offer is unready and the countdown
        // text reads "Next in 0:00", because GetCountdownText clamps negatives.
        bool isReady = left.TotalSeconds <= 0 && !_isWatchingAd;

        string adOfferText;
        if (isReady) {
            adOfferText = "Watch Ad " + GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit_Shop) + "+" + PurchaseManager.Ad_Watch_BioBits_Value;
        } else {
            adOfferText = "Next in " + GetCountdownText(left);
        }
        // Text and interactable are written only when they change, since this runs every frame.
        if (textWatchAd.text != adOfferText) {
            textWatchAd.text = adOfferText;
        }

        if (btnWatchAd.interactable != isReady) {
            btnWatchAd.interactable = isReady;
        }
        // The BioBits category star is lit exactly when the free ad is ready.
        btnCategoryBioBits.imageStar.SetActive(isReady);
    }

    private static string GetCountdownText(TimeSpan left) {
        if (left.TotalSeconds < 0) {
            left = TimeSpan.Zero;
        }
        // Minutes are not wrapped at 60 and seconds are padded, so 1 h 15 min 5.7 s shows "75:05",
        // because Seconds drops the fraction.
        return (int)left.TotalMinutes + ":" + left.Seconds.ToString("00");
    }

    private void ClickWatchAd(EpicButton btn) {
        // Both gates are checked again in case they changed since Update last refreshed the
        // button.
        if (_isWatchingAd || GetAdCooldownLeft().TotalSeconds > 0) {
            return;
        }
        StartCoroutine(WatchAdRoutine());
    }

    private void DisabledClickWatchAd(EpicButton btn) {
        if (_isWatchingAd) {
            return;
        }
        PopupUIManager.instance.CreateDisabledPopup("Free BioBits again in " + GetCountdownText(GetAdCooldownLeft()), null, 2f);
    }

    /// <summary>
    /// Skipped and failed ads fall back to AdsManager's own notices and give nothing.
    /// </summary>
    private IEnumerator WatchAdRoutine() {
        _isWatchingAd = true;
        // Waits for the whole ad routine, so _isWatchingAd clears only after the ad ends;
        // AdsManager calls AdComplete for a completed ad.
        yield return StartCoroutine(AdsManager.instance.FindAndPlayAdRoutine(AdComplete));
        _isWatchingAd = false;
    }

    private void AdComplete() {
        // Stamps the watch time before awarding, which restarts the cooldown from now on the
        // synced clock.
        PlayerManager.instance.lastAdWatchTime = GameManager.instance.syncedUtcNow;
        PurchaseManager.instance.AwardBioBits(PurchaseManager.Ad_Watch_BioBits_Value);
    }
    #endregion

    #region Nuclear Bundle Prize Code
    private void UpdateNuclearPrizeCode() {
        string code = PlayerManager.instance.nuclearBundlePrizeCode;
        // The code is shown only when the bundle is owned and a code is stored; otherwise the
        // label is emptied.
        bool hasCode = PlayerManager.instance.HasBundle(PurchaseManager.Bundle.Nuclear) && !string.IsNullOrEmpty(code);
        textNuclearPrizeCode.text = hasCode ? "Prize Code: " + code : string.Empty;
    }

    /// <summary>
    /// Sends the bundle's store receipt to the web service, which checks it and answers the prize
    /// code. The code is kept in PlayerManager; a refusal or a failed request shows an error notice.
    /// </summary>
    private IEnumerator RequestNuclearBundleCodeRoutine() {
        // An empty receipt ends the routine before the disabler is shown or any request is sent.
        string receipt = PurchaseManager.instance.GetBundleReceipt(PurchaseManager.Non_Consumable_Nuclear_Bundle_Id);
        if (string.IsNullOrEmpty(receipt)) {
            ShowPrizeCodeError("No store receipt was found for the Nuclear Bundle.");
            yield break;
        }

        BioBeastsValidateReceiptRequest request = new BioBeastsValidateReceiptRequest();
        // The platform is sent as the RuntimePlatform enum name, for example "IPhonePlayer".
        request.Platform = Application.platform.ToString();
        request.Receipt = receipt;

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        // The request is serialized by JsonUtility and encoded as UTF-8; because a body is
        // supplied, WWW sends it as a POST.
        byte[] body = Encoding.UTF8.GetBytes(JsonUtility.ToJson(request));

        ShowDisabler();
        WWW www = new WWW(WebService.Get_Nuclear_Bundle_Code, body, headers);
        float startTime = Time.realtimeSinceStartup;
        // Polls once per frame against realtimeSinceStartup, which keeps counting when
        // Time.timeScale is zero.
        while (!www.isDone && Time.realtimeSinceStartup - startTime < Web_Request_Timeout_Seconds) {
            yield return null;
        }
        // The disabler is hidden on success and on timeout before the outcome is judged, so every
        // error path leaves the screen unblocked.
        HideDisabler();

        // A request that timed out is still not done, so it is treated the same as a transport
        // error.
        if (!www.isDone || !string.IsNullOrEmpty(www.error)) {
            ShowPrizeCodeError("Please check your internet connection or try again later.");
            yield break;
        }

        BioBeastsValidateReceiptResponse response = JsonUtility.FromJson<BioBeastsValidateReceiptResponse>(www.text);
        // An answer with no prize code counts as a refusal; the service's ResponseMessage is shown
        // when present, and a generic text otherwise.
        if (response == null || string.IsNullOrEmpty(response.PrizeCode)) {
            bool hasMessage = response != null && response.ResponseData != null && !string.IsNullOrEmpty(response.ResponseData.ResponseMessage);
            ShowPrizeCodeError(hasMessage ? response.ResponseData.ResponseMessage : "The receipt could not be validated.");
            yield break;
        }

        // Storing the code is the only success step; the label follows through
        // UpdateNuclearPrizeCode on onNuclearCodeSet or the next Open.
        PlayerManager.instance.nuclearBundlePrizeCode = response.PrizeCode;
    }

    private void ShowPrizeCodeError(string message) {
        // Every prize-code failure shares this title and the error background, and only the
        // message differs.
        NotificationUIManager.instance.ShowTitleDescNotification("Prize Code Unavailable", message, Layout_TitleDesc.BackgroundStyle.Error);
    }
    #endregion
}
