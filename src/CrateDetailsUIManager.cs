/*
 * Shows one crate tier's details: a title, its total drop count and how many Rare, Ultra and Epic
 * drops it guarantees. OpenFromShop draws an unowned crate, creates a fresh Crate and shows only
 * the real-money buy button. OpenFromMutations shows an owned crate, offers Unlock Now or Start
 * Unlocking depending on whether any crate is unlocking, and starts a coroutine that refreshes the
 * BioBits price and timer every second. Both paths first run OpenSharedActions and then redraw the
 * crate with DrawCrate. Button clicks read _activeCrate and _activeUnlockNowPrice and hand off to
 * MutationsUIManager, PurchaseManager or ConfirmUIManager.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

using TMPro;

public class CrateDetailsUIManager : MonoBehaviour
{
    /// <summary>
    /// Switched on each time the panel opens.
    /// </summary>
    public GameObject disablerLoader;

    [Header ("Rarity")]
    public RectTransform rectTransformPanelContainsAtLeast;
    public RectTransform rectTransformPanelRarityBreakdown;
    public HorizontalLayoutGroup rarityLayoutGroup;
    public CrateRarityRecordUI crateRarityRecord_Rare;
    public CrateRarityRecordUI crateRarityRecord_Ultra;
    public CrateRarityRecordUI crateRarityRecord_Epic;

    [Header ("Crate")]
    public GameObject loaderCrate;

    [Header ("Buttons")]
    public EpicButton btnClose;
    public EpicButton btnStartUnlocking;
    public EpicButton btnUnlockNow;
    public EpicButton btnBuyCrate;

    [Header ("Text")]
    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textPriceBuyCrate;
    public TextMeshProUGUI textPriceUnlockNow;
    public TextMeshProUGUI textTimeStartUnlocking;
    public TextMeshProUGUI textStatus;
    public TextMeshProUGUI textTotalMutations;

    static CrateDetailsUIManager _instance;
    public static CrateDetailsUIManager instance { get { return _instance; } }

    bool _initialized;
    /// <summary>
    /// The crate whose buttons act; set by both Open methods.
    /// </summary>
    Crate _activeCrate;
    /// <summary>
    /// Recomputed only by UpdateDetails, so the BioBits check on click uses the price last shown.
    /// </summary>
    int _activeUnlockNowPrice;

	void Awake () 
    {
		_instance = this;

        // Buttons are wired and the rarity records coloured once, here; Close at the end leaves
        // the panel hidden until an Open method is called.
        btnClose.onClick += ClickClose;
        btnStartUnlocking.onClick += ClickStartUnlocking;
        btnUnlockNow.onClick += ClickUnlockNowForBioBits;
        btnBuyCrate.onClick += ClickBuyCrateForMoney;

        crateRarityRecord_Rare.imageHelix.color = Mutation.GetRarityColor(Mutation.Rarity.Rare);
        crateRarityRecord_Ultra.imageHelix.color = Mutation.GetRarityColor(Mutation.Rarity.Ultra);
        crateRarityRecord_Epic.imageHelix.color = Mutation.GetRarityColor(Mutation.Rarity.Epic);

        crateRarityRecord_Rare.textRarity.text = EpicUtils.AddTextColor("Rares", Mutation.GetRarityColor(Mutation.Rarity.Rare));
        crateRarityRecord_Ultra.textRarity.text = EpicUtils.AddTextColor("Ultras", Mutation.GetRarityColor(Mutation.Rarity.Ultra));
        crateRarityRecord_Epic.textRarity.text = EpicUtils.AddTextColor("Epics", Mutation.GetRarityColor(Mutation.Rarity.Epic));

        Close();
    }

    void Update ()	
    {
        // Escape is ignored while a confirm dialog, global disabler or notification is active, so
        // closing one of those does not also close this panel.
        if (Input.GetKeyDown(KeyCode.Escape) && !ConfirmUIManager.instance.gameObject.activeInHierarchy && !DisablerGlobalUIManager.instance.gameObject.activeInHierarchy && !NotificationUIManager.instance.gameObject.activeInHierarchy)
        {
            Close();
        }
	}

    /// <summary>
    /// Shared setup for both open paths; it fills title, count and rarity rows and clears the
    /// status text, while buttons and the crate drawing are left to the caller.
    /// </summary>
    void OpenSharedActions (Crate.Tier crateTier)
    {
        gameObject.SetActive(true);
        disablerLoader.SetActive(true);

        if (!_initialized)
        {
            _initialized = true;
        }

        string spriteHelix = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.HelixPurple);
        textTitle.text = spriteHelix + crateTier + " Crate";

        //Count
        int totalCount = Crate.GetTotalDrops(crateTier);
        string spriteHelixCrateDetails = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.HelixWhite_CrateDetails);
        textTotalMutations.text = spriteHelixCrateDetails + totalCount;
        
        //Rarity Breakdown
        int guaranteedRares = Crate.GetGuaranteedRareDrops(crateTier, Mutation.Rarity.Rare);
        int guaranteedUltra = Crate.GetGuaranteedRareDrops(crateTier, Mutation.Rarity.Ultra);
        int guaranteedEpic = Crate.GetGuaranteedRareDrops(crateTier, Mutation.Rarity.Epic);

        // Counts how many rarity kinds have at least one guaranteed drop, from 0 to 3.
        int totalGuaranteedMutStat = 0;
        if (guaranteedRares > 0) totalGuaranteedMutStat++;
        if (guaranteedUltra > 0) totalGuaranteedMutStat++;
        if (guaranteedEpic > 0) totalGuaranteedMutStat++;

        if(totalGuaranteedMutStat > 0)
        {
            // The panel width is interpolated on the height/width ratio between 1.333 and 1.777
            // and is not clamped. At 1920x1080 the ratio is about 1.778, giving about 0.82; with
            // two rarity kinds (one empty slot) that drops to 0.62, so about 670 of 1080 pixels.
            float currentRatio = (float)Screen.height / (float)Screen.width;
            int rarityEmptySlots = 3 - totalGuaranteedMutStat;

            float maxRatio = 1.777f;
            float minRatio = 1.333f;
            float rangeRatio = maxRatio - minRatio;

            float percentAtMinRatio = 0.7f;
            float percentAtMaxRatio = 0.82f;
            float rangePercent = percentAtMaxRatio - percentAtMinRatio;
            float perCurrent = (currentRatio - minRatio) / rangeRatio;
            
            float percent = percentAtMinRatio + (rangePercent * perCurrent);
            percent -= (0.2f * rarityEmptySlots);

            rectTransformPanelRarityBreakdown.sizeDelta = new Vector2(Screen.width * percent, 0.0f);

            rectTransformPanelContainsAtLeast.gameObject.SetActive(true);
        }
        else
        {
            rectTransformPanelContainsAtLeast.gameObject.SetActive(false);
        }

        // Each rarity row is shown only when its guaranteed count is above zero.
        crateRarityRecord_Rare.gameObject.SetActive(guaranteedRares > 0);
        crateRarityRecord_Rare.textQty.text = guaranteedRares.ToString();

        crateRarityRecord_Ultra.gameObject.SetActive(guaranteedUltra > 0);
        crateRarityRecord_Ultra.textQty.text = guaranteedUltra.ToString();

        crateRarityRecord_Epic.gameObject.SetActive(guaranteedEpic > 0);
        crateRarityRecord_Epic.textQty.text = guaranteedEpic.ToString();

        // Left empty here; only UpdateDetails on the mutations path writes a status.
        textStatus.text = string.Empty;

        //Analytics
        if(PlayerManager.instance.completedRuns < 10)
            Analytics.CustomEvent("crate_details");
    }

    public void OpenFromShop (Crate.Tier crateTier)
    {
        OpenSharedActions(crateTier);

        //Crate
        GameObject goCrate = DrawCrate(crateTier);
        CrateUI crateUI = goCrate.GetComponent<CrateUI>();
        crateUI.ShowClosed();
        
        //Buttons
        btnBuyCrate.gameObject.SetActive(true);
        btnUnlockNow.gameObject.SetActive(false);
        btnStartUnlocking.gameObject.SetActive(false);

        //Text
        float price = (float)CrateManager.instance.GetPremiumCratePrice(crateTier);
        // The premium price is cast to float and shown with a "$" prefix.
        textPriceBuyCrate.text = "$" + EpicUtils.AddCommas(price);

        // A new Crate of the tier, so ClickBuyCrateForMoney has a tier to switch on.
        _activeCrate = new Crate(crateTier);
    }

    /// <summary>
    /// Handle of the running refresh coroutine, kept so StopDetailsAutoUpdate can stop it; null
    /// when none has been started.
    /// </summary>
    IEnumerator _autoUpdateRoutine;

    public void OpenFromMutations (Crate crate)
    {
        OpenSharedActions(crate.tier);

        //Crate
        GameObject goCrate = DrawCrate(crate.tier);
        CrateUI crateUI = goCrate.GetComponent<CrateUI>();
        crateUI.ShowClosed();

        _activeCrate = crate;

        //Buttons
        btnBuyCrate.gameObject.SetActive(false);
        // Unlock Now and Start Unlocking are exclusive: while any crate is unlocking, only Unlock
        // Now is offered.
        btnUnlockNow.gameObject.SetActive(PlayerManager.instance.isAnyCrateUnlocking);
        btnStartUnlocking.gameObject.SetActive(!PlayerManager.instance.isAnyCrateUnlocking);

        // Called after _activeCrate is set, because StartCoroutine runs the first UpdateDetails
        // immediately, up to the first yield.
        StartDetailsAutoUpdate();
    }

    void StartDetailsAutoUpdate()
    {
        // Stopping first keeps repeated opens from stacking refresh loops.
        StopDetailsAutoUpdate();

        _autoUpdateRoutine = DetailsAutoUpdateRoutine();
        StartCoroutine(_autoUpdateRoutine);
    }

    void StopDetailsAutoUpdate()
    {
        if(_autoUpdateRoutine != null)
        {
            StopCoroutine(_autoUpdateRoutine);
            _autoUpdateRoutine = null;
        }
    }

    /// <summary>
    /// Loops until stopped; Close deactivating the object also halts it, as Unity does for
    /// coroutines on inactive objects.
    /// </summary>
    IEnumerator DetailsAutoUpdateRoutine()
    {
        while(true)
        {
            UpdateDetails();
            yield return new EpicUtils.WaitForRealSeconds(1);
        }
    }

    void UpdateDetails()
    {
        // The cost depends on the synced UTC time, so it drops as the unlock timer runs down.
        _activeUnlockNowPrice = _activeCrate.GetCostToUnlock(GameManager.instance.syncedUtcNow);

        // The status is written only while some crate is unlocking: either this crate's time left,
        // or a gold notice that another crate holds the unlock slot.
        if (PlayerManager.instance.isAnyCrateUnlocking)
        {
            if(_activeCrate.hasStartedUnlock)
            {
                //Status Message
                textStatus.text = "Unlocks for free in " + GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Clock) + _activeCrate.GetTimeLeftString();
            }
            else
            {
                //Status Message
                textStatus.text = EpicUtils.AddTextColor("Another Crate is currently unlocking", EpicConstants.Gold);
            }
        }

        //Text
        string spriteBioBit = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit);
        string spriteClock = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Clock);

        string bioBitPriceRelativeStr = spriteBioBit + EpicUtils.AddCommas(_activeUnlockNowPrice);
        // Turns the price red when the player cannot afford it, e.g. a price of 500 with 300
        // BioBits.
        bioBitPriceRelativeStr = (PlayerManager.instance.totalBioBits < _activeUnlockNowPrice) ? EpicUtils.AddTextColor(bioBitPriceRelativeStr, EpicConstants.Red) : bioBitPriceRelativeStr;

        textPriceUnlockNow.text = bioBitPriceRelativeStr;
        textTimeStartUnlocking.text = spriteClock + _activeCrate.GetTimeLeftString();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    void ClickClose(EpicButton btn)
    {
        Close();
    }

    void ClickStartUnlocking (EpicButton btn)
    {
        // The actual start is delegated to MutationsUIManager before the panel closes.
        MutationsUIManager.instance.ConfirmStartUnlocking(_activeCrate);
        Close();
    }

    void ClickUnlockNowForBioBits (EpicButton btn)
    {
        if(_activeCrate == null)
        {
            Debug.LogWarning("Attempting to unlock a null crate for BioBits!");
            return;
        }

        // If the player is short, the panel stays open under the not-enough-BioBits dialog, whose
        // YES closes this panel before opening the shop.
        if (PlayerManager.instance.totalBioBits >= _activeUnlockNowPrice)
        {
            MutationsUIManager.instance.ConfirmUnlockNowForBioBits(_activeCrate);
            Close();
        }
        else
        {
            ConfirmUIManager.instance.OpenConfirm_NotEnoughBioBits(_activeUnlockNowPrice);
        }
    }

    void ClickBuyCrateForMoney(EpicButton btn)
    {
        // Each premium tier maps to its own product ID; any other tier only shows a disabled
        // popup.
        switch(_activeCrate.tier)
        {
            case Crate.Tier.Elite:
                PurchaseManager.instance.BuyProductID("crate_elite_2");
                break;
            case Crate.Tier.Nuclear:
                PurchaseManager.instance.BuyProductID("crate_nuclear_2");
                break;
            case Crate.Tier.Quantum:
                PurchaseManager.instance.BuyProductID("crate_quantum_2");
                break;
            default:
                PopupUIManager.instance.CreateDisabledPopup("Attempting to purchase incorrect crate type");
                break;
        }
    }

    /// <summary>
    /// Closes the panel and opens the active crate with true.
    /// </summary>
    public void ConfirmBuyCrateForMoney()
    {
        Close();
        _activeCrate.Open(true);
    }

    GameObject DrawCrate(Crate.Tier crateTier)
    {
        // Clears the previous crate, then parents the new one, stretches it to fill the loader
        // with zero offsets, resets its scale and zeroes its Z.
        EpicUtils.DestroyAllChildren(loaderCrate);
        GameObject goCrate = CrateManager.instance.CreateCrate(crateTier);
        RectTransform crateRT = goCrate.GetComponent<RectTransform>();
        crateRT.SetParent(loaderCrate.GetComponent<RectTransform>());
        crateRT.localScale = Vector3.one;
        crateRT.offsetMax = Vector2.zero;
        crateRT.offsetMin = Vector2.zero;
        UITools.SetZeroZ(crateRT);
        return goCrate;
    }
}
