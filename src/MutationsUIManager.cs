/*
 * Runs the mutation lab window: a scrollable column with the crate panel on top and four rarity
 * grids of mutation icons below, plus the handlers for the three warp slots and the free crate.
 * Open activates the object, runs DrawMutations to size and stack every panel from the screen and
 * content sizes, and starts a loop that refreshes the crate visuals and status line until Close
 * stops it. Opening a crate first fetches server time through GameManager, then removes the crate
 * from PlayerManager and refreshes. The slot from the last details click is kept so a later
 * bio-bits confirmation acts on that slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class MutationsUIManager : MonoBehaviour
{
    public const float Mutation_HxW_Ratio = 1.2f;
    public const float Mutation_WxH_Ratio = 1f / Mutation_HxW_Ratio;
    public const float Mutation_HxW_With_Progress_Bar_Ratio = 1.44f;
    public const float Mutation_WxH_With_Progress_Bar_Ratio = 0.65f;
    public const float Mutation_WxH_FrameOnly_Ratio = 0.893f;
    public const float GridIcon_Percent_Of_Prefab_Height = 0.8f;
    /// <summary>
    /// Turns the crate panel's pixel height into the width of one warp teleporter in DrawMutations;
    /// at a height of 200 each teleporter gets 138.78, so three need 416.34.
    /// </summary>
    private const float Crate_Teleporter_WxH_Ratio = 0.6939f;

    public GameObject disablerLoader;

    [Header("Crates")]
    public EpicButton btnCrateFree;
    public TextMeshProUGUI textCrateFree;
    public CrateFreeUI crateFree;
    public HorizontalLayoutGroup crateLayoutGroup;
    public CrateTeleporterUI crateTeleporter0;
    public CrateTeleporterUI crateTeleporter1;
    public CrateTeleporterUI crateTeleporter2;
    public TextMeshProUGUI textCrateStatus;
    private int _crateActionSlot; //the slot of the crate being opened

    [Header("Prefabs")]
    public GameObject prefabMutationIconUI_MutationsTab;

    [Header("Text")]
    public TextMeshProUGUI textTitle;

    [Header("Layout")]
    public ScrollRect scrollRect;
    public EpicButton btnClose;
    public RectTransform rectWindowContent;
    public RectTransform rectBtnCrateFree;
    public RectTransform rectPanelCrateButtons;
    public RectTransform rectTempMutationStorage;
    public RectTransform panelScrollContent;

    public RectTransform panelCrates;

    public RectTransform panelTitle_Common;
    public GameObject imageBackground_Common;
    public RectTransform panelMutations_Common;
    public GridLayoutGroup gridLayout_Common;

    public RectTransform panelTitle_Rare;
    public GameObject imageBackground_Rare;
    public RectTransform panelMutations_Rare;
    public GridLayoutGroup gridLayout_Rare;

    public RectTransform panelTitle_Ultra;
    public GameObject imageBackground_Ultra;
    public RectTransform panelMutations_Ultra;
    public GridLayoutGroup gridLayout_Ultra;

    public RectTransform panelTitle_Epic;
    public GameObject imageBackground_Epic;
    public RectTransform panelMutations_Epic;
    public GridLayoutGroup gridLayout_Epic;

    /// <summary>
    /// Icons are instantiated once, on the first DrawMutations, and are then reused and re-sorted
    /// on each later draw rather than rebuilt.
    /// </summary>
    private List<MutationIconUI_MutationsGrid> _activeIcons;
    /// <summary>
    /// Null until the first DrawMutations, where this null check triggers the one-time
    /// instantiation of icons.
    /// </summary>
    private List<Mutation> _mutationList;
    private bool _initialized = false;
    /// <summary>
    /// Handle of the running refresh loop, kept so StopCoroutine can end that exact instance; null
    /// when no loop runs.
    /// </summary>
    private IEnumerator _autoUpdateCrateRoutine = null;
    private bool _disableLayoutGroups = false;

    private static MutationsUIManager _instance;
    public static MutationsUIManager instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // The static instance is whichever object ran Awake last.
        _instance = this;

        // The free crate handler is assigned, replacing any earlier one, while the others are
        // appended with +=; each teleporter is also given its slot so it can look up its own
        // crate.
        btnCrateFree.onClick = ClickCrateFree;
        crateTeleporter0.btnCrate.onClick += ClickCrateTeleporter0;
        crateTeleporter0.SetCrateSlot(0);
        crateTeleporter1.btnCrate.onClick += ClickCrateTeleporter1;
        crateTeleporter1.SetCrateSlot(1);
        crateTeleporter2.btnCrate.onClick += ClickCrateTeleporter2;
        crateTeleporter2.SetCrateSlot(2);
        btnClose.onClick += ClickClose;

        // Clears any children the four rarity panels start with, before DrawMutations parents
        // icons into them.
        RemoveAllMutations();
    }

    void Start()
    {
        // Starts hidden; Close also refreshes alerts, restores the beasts canvas layer and asks
        // for the press-play tutorial.
        Close();
    }

    void Update()
    {
        if (_disableLayoutGroups == true)//this is used to force the layout groups to calculate positions once so we can update our content size. we then turn them off so they dont weirdly overrun our cell spacing
        {
            // Only the crate row's layout group is turned off; the four rarity GridLayoutGroups
            // stay enabled and keep arranging icons.
            crateLayoutGroup.enabled = false;
            _disableLayoutGroups = false;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes the lab only when none of these other windows is active, so a press
            // while one of them is up does not also close the lab behind it.
            if (ConfirmUIManager.instance.gameObject.activeInHierarchy == true
                    || ShopUIManager.instance.gameObject.activeInHierarchy == true
                    || MutationDetailsUIManager.instance.gameObject.activeInHierarchy == true
                    || CrateDetailsUIManager.instance.gameObject.activeInHierarchy == true
                    || DisablerGlobalUIManager.instance.gameObject.activeInHierarchy == true
                    || NotificationUIManager.instance.gameObject.activeInHierarchy == true
                    || OpenCrateUIManager.instance.gameObject.activeInHierarchy == true)
            {
                return;        
            }

            Close();
        }
    }

    public void Close()
    {
        BeastsUIManager.instance.UpdateAlerts();
        // The loop is stopped and its handle cleared before deactivation, so the next Open starts
        // a fresh one.
        StopCrateAutoUpdate();
        gameObject.SetActive(false);
        if (CanvasManager.instance != null)
        {
            CanvasManager.LayerCullingShow(CanvasManager.CanvasCullLayer.CanvasBeasts);
        }

        TutorialManager.instance.ShowPressPlayTutorial();
    }
    public void Open()
    {
        // Activation comes first: UpdateCrates does nothing while inactive, and Unity will not
        // start a coroutine on an inactive object, so drawing and the refresh loop depend on it.
        gameObject.SetActive(true);
        disablerLoader.SetActive(true);
        if (CanvasManager.instance != null)
        {
            CanvasManager.LayerCullingHide(CanvasManager.CanvasCullLayer.CanvasBeasts);
        }
        DrawMutations();

        StartCrateAutoUpdate();

        // The title with its inline sprite is built only on the first open.
        if (_initialized == false)
        {
            textTitle.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.HelixPurple) + "Mutation Lab";
            _initialized = true;
        }

        // Each open scrolls back to the top, where the crate panel sits.
        scrollRect.verticalNormalizedPosition = 1f;

        TutorialManager.instance.ShowCrateTutorial();
        // The open event is sent only for players with fewer than ten completed runs.
        if (PlayerManager.instance.completedRuns < 10)
        {
            Analytics.CustomEvent("mutation_open");
        }
    }

    private void ClickClose(EpicButton btn)
    {
        Close();
    }

    private void ClickCrateTeleporter0(EpicButton btn)
    {
        ClickCrateTeleporterInSlot(0);
    }
    private void ClickCrateTeleporter1(EpicButton btn)
    {
        ClickCrateTeleporterInSlot(1);
    }
    private void ClickCrateTeleporter2(EpicButton btn)
    {
        ClickCrateTeleporterInSlot(2);
    }
    private void ClickCrateTeleporterInSlot(int slot)
    {
        // One action is picked from the slot state, checked in this order: an empty slot is warped
        // for 10 batteries or gets a hint popup; a crate whose countdown reached zero on the
        // synced clock is opened after a server time check; a crate that can start unlocking, or
        // any crate while another is unlocking, opens the details window and remembers the slot.
        // If none match, the click does nothing.
        Crate crate = PlayerManager.instance.GetCrateInSlot(slot);
        bool haveBatteries = PlayerManager.instance.batteries >= 10;

        if (crate == null && haveBatteries == true)
        {
            AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.WarpCrate);
            // Batteries are spent before the new crate is added, and UpdateCrates then redraws the
            // slot.
            PlayerManager.instance.batteries -= 10;
            PlayerManager.instance.AddCrate(PlayerManager.instance.GetNextCrateDrop(), slot);
            UpdateCrates();
            Analytics.CustomEvent("crate_warp");
        }
        else if (crate == null)
        {
            string batteryIcon = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Battery_Tutorial);
            PopupUIManager.instance.CreateDisabledPopup("Clear waves in battle to collect more " + batteryIcon + EpicUtils.AddTextColor("Batteries.", EpicConstants.Gold));
        }
        else if (crate.GetTimeLeft(GameManager.instance.syncedUtcNow).TotalHours <= 0)
        {
            // The synced clock only chooses this branch; whether the crate opens is decided again
            // in AttemptOpenCrate against freshly fetched server time.
            StartCoroutine(GameManager.instance.GetServerTimeRoutine(time =>
            {
                AttemptOpenCrate(time, crate, slot);
            }));
        }
        else if (crate.canStartUnlock == true)
        {
            // Kept for ConfirmUnlockNowForBioBits, which acts on whichever slot was last clicked
            // through this path.
            _crateActionSlot = slot;
            AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.StandardClick);
            CrateDetailsUIManager.instance.OpenFromMutations(crate);
        }
        else if (PlayerManager.instance.isAnyCrateUnlocking == true)
        {
            _crateActionSlot = slot;
            AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.StandardClick);
            CrateDetailsUIManager.instance.OpenFromMutations(crate);
        }
    }

    private void AttemptOpenCrate(DateTime serverTime, Crate crate, int slot)
    {
        if (crate.GetTimeLeft(serverTime).TotalHours <= (6f/60f))//Arbitrary choice, within 6 mintues totally fine of opening so we don't need to worry about very regularly checking if you've waited enough buffer time since last time (we already do once on start, then every 1 second when actually open)
        {
            crate.Open(true);
            // The crate is removed after Open. At the refresh below a teleporter slot shows as empty;
            // slot 3 shows the replacement free crate queued first.
            PlayerManager.instance.RemoveCrate(slot);

            // Slot 3 is the free crate. Opening it queues a replacement, before the refresh, which
            // would take an empty slot 3 for a first launch and unlock the replacement at once.
            if (slot == PlayerManager.Free_Crate_Slot)
            {
                StartCoroutine(PlayerManager.instance.AddFreeCrate());
            }
            UpdateCrates();
        }
        else
        {
            // Reached when server time still shows more than the tolerance left, even though the
            // synced clock had shown zero.
            PopupUIManager.instance.CreateDisabledPopup("Crate not ready to open yet");
        }
    }

    private void ClickCrateFree(EpicButton btn)
    {
        StartCoroutine(ClickCrateFreeRoutine());
    }

    /// <summary>
    /// Nothing here yields a value, so StartCoroutine runs this to completion at once; the server
    /// time fetch runs as its own coroutine.
    /// </summary>
    private IEnumerator ClickCrateFreeRoutine()
    {
        Crate crate = PlayerManager.instance.GetCrateInSlot(PlayerManager.Free_Crate_Slot);//this is the "special case in AttemptOpenCrate" idx
        if (crate == null)
        {
            // An empty free slot is only logged; the player sees no popup.
            Debug.LogError("Clicked FREE crate, but crate was null");
            yield break;
        }
        else if (crate.GetTimeLeft(GameManager.instance.syncedUtcNow).TotalHours <= 0)
        {
            StartCoroutine(GameManager.instance.GetServerTimeRoutine(time =>
            {
                AttemptOpenCrate(time, crate, PlayerManager.Free_Crate_Slot);
            }));
        }
        else
        {
            PopupUIManager.instance.CreateDisabledPopup("Crate not unlocked yet.");
        }
    }

    public void ConfirmStartUnlocking(Crate crate)
    {
        // crate.StartUnlock is passed as the callback, so it receives the server time once the
        // fetch completes.
        StartCoroutine(GameManager.instance.GetServerTimeRoutine(crate.StartUnlock));
    }

    public void ConfirmUnlockNowForBioBits(Crate crate)
    {
        // Uses _crateActionSlot as set by the last teleporter click that opened the details
        // window; a click on another slot before confirming changes which slot is passed.
        StartCoroutine(GameManager.instance.GetServerTimeRoutine(time => { crate.OpenForBiobits(time, _crateActionSlot); }));
    }

    public void DrawMutations()
    {
        float maxScreenRatio = (float)Screen.height / (float)Screen.width;

        float mutationIconHxWRatio = 1.5f;

        // Taller screens get fewer columns: a height-to-width ratio under 1.5 gives 5 icons per
        // row, otherwise 4.
        float numPerRow = maxScreenRatio < 1.5f ? 5 : 4;

        const float Percent_Spacing = 0.01f;
        float gridHeight = 0f;
        float currentYPos = 0f;
        float numRows = 0f;

        const float percentTabHeight = 0.51f; //0.5f + 0.01f extra for when screen height/width float point accuracy messes us up we fallback to using a smaller height
        const float percentTitleHeight = 0.05f;
        const float percentBorder = 0.035f;

        float contentWidth = UITools.GetRectTransformPixelSize(rectWindowContent).width;

        float spacing = Percent_Spacing * contentWidth;
        // A row holds numPerRow cells plus numPerRow + 1 gaps, one at each edge; with a 1000-pixel
        // content width the gap is 10, and each cell is floor((1000 - 60) / 5) = 188 wide and 282
        // tall.
        float mutationCellSize = Mathf.FloorToInt((contentWidth - (numPerRow + 1) * spacing) / numPerRow);
        float borderHeight = percentBorder * Screen.height;
        float tabHeight = percentTabHeight * Screen.height;
        float mutationIconCellHeight = mutationCellSize * mutationIconHxWRatio;
        float titleHeight = percentTitleHeight * Screen.height;

        float cratePanelHeight = UITools.GetRectTransformPixelSize(rectPanelCrateButtons).height;//so basically using a ratio for width of free tlptr uses that ratio for height...
        float crateTeleporterHeight = cratePanelHeight * Crate_Teleporter_WxH_Ratio;
        const float crateMargins = 0.05f;
        float cratePanelSideMargins = crateMargins * contentWidth;
        // The teleporter row is as wide as three teleporters but never wider than 95% of the
        // content; the free crate button gets the same width.
        float contentWidthMinusProvidedSpace = contentWidth - cratePanelSideMargins;
        float crateTeleportersWidth = 3 * crateTeleporterHeight;
        rectPanelCrateButtons.sizeDelta = new Vector2(Mathf.Min(crateTeleportersWidth, contentWidthMinusProvidedSpace), 0);
        rectBtnCrateFree.sizeDelta = new Vector2(Mathf.Min(crateTeleportersWidth, contentWidthMinusProvidedSpace), 0);
         
        // Padding equals the gap on every side, matching the two edge gaps counted in the cell
        // width above.
        RectOffset gridPadding = new RectOffset(Mathf.FloorToInt(spacing), Mathf.FloorToInt(spacing), Mathf.FloorToInt(spacing), Mathf.FloorToInt(spacing));

        int commonIconCount = 0;
        int rareIconCount = 0;
        int ultraIconCount = 0;
        int epicIconCount = 0;

        if (this._mutationList == null)
        {
            this._mutationList = MutationManager.instance.GetAllMutations().Values.ToList();
            this._activeIcons = new List<MutationIconUI_MutationsGrid>();

            foreach (Mutation m in this._mutationList)
            {
                GameObject newMutation = Instantiate(this.prefabMutationIconUI_MutationsTab);
                MutationIconUI_MutationsGrid mutationUI = newMutation.GetComponent<MutationIconUI_MutationsGrid>();
                mutationUI.Setup(m);
                this._activeIcons.Add(mutationUI);
            }

            this._disableLayoutGroups = true;
        }

        // All icons go to the holding panel first, so an icon skipped below stays there instead of
        // in a rarity grid.
        foreach (MutationIconUI_MutationsGrid icon in _activeIcons)
        {
            RectTransform rt = icon.gameObject.GetComponent<RectTransform>();

            rt.SetParent(this.rectTempMutationStorage);
        }

        // Owned mutations come first, because OrderByDescending puts true before false; ties are
        // broken by type and then by mutId.
        this._activeIcons = this._activeIcons.OrderByDescending(icon => icon.mutation.currentLevel > 0).ThenBy(icon => icon.mutation.type).ThenBy(icon => icon.mutation.mutId).ToList();

        foreach (MutationIconUI_MutationsGrid icon in _activeIcons)
        {
            // Setup runs again on every draw so each icon reflects the mutation's current level
            // and state.
            icon.Setup(icon.mutation);

            // A legacy mutation the player lacks stays in the holding panel and adds to no count,
            // so it gets no cell.
            if (icon.mutation.hasMutation == false && icon.mutation.promoStatus == Mutation.PromoStatus.Legacy)
            {
                //dont count!
                continue;
            }

            RectTransform rt = icon.gameObject.GetComponent<RectTransform>();

            // A rarity outside these four cases leaves the icon in the holding panel, though its
            // scale and z are still reset below.
            switch (icon.mutation.rarity)
            {
                case Mutation.Rarity.Common:
                    rt.SetParent(this.panelMutations_Common.transform);
                    commonIconCount++;
                    break;
                case Mutation.Rarity.Rare:
                    rt.SetParent(this.panelMutations_Rare.transform);
                    rareIconCount++;
                    break;
                case Mutation.Rarity.Ultra:
                    rt.SetParent(this.panelMutations_Ultra.transform);
                    ultraIconCount++;
                    break;
                case Mutation.Rarity.Epic:
                    rt.SetParent(this.panelMutations_Epic.transform);
                    epicIconCount++;
                    break;
            }

            // SetParent keeps the world transform by default, which can leave an odd local scale
            // and depth; these resets make icons sit flat at their cell size.
            rt.localScale = Vector3.one;
            UITools.SetZeroZ(rt);
        }

        // currentYPos starts at 0 and only decreases as each panel is placed below the last, so
        // every y is zero or negative.
        UITools.MoveTo(panelCrates, new Vector2(0, currentYPos));
        this.panelCrates.sizeDelta = new Vector2(0, tabHeight);
        currentYPos -= tabHeight;

        UpdateCrateStatusText();

        this.gridLayout_Common.cellSize = new Vector2(mutationCellSize, mutationIconCellHeight);
        this.gridLayout_Common.spacing = new Vector2(spacing, spacing);
        this.gridLayout_Common.padding = gridPadding;

        UITools.MoveTo(panelTitle_Common, new Vector2(0, currentYPos));
        this.panelTitle_Common.sizeDelta = new Vector2(0, titleHeight);

        currentYPos -= titleHeight;

        // numPerRow is a float, so this is not integer division: 13 icons at 5 per row give 2.6,
        // rounded up to 3 rows, for a grid of 3 cell heights plus 4 gaps. Zero icons give 0 rows
        // and a grid one gap tall.
        numRows = Mathf.CeilToInt(commonIconCount / numPerRow);
        gridHeight = (numRows * mutationIconCellHeight) + ((numRows + 1) * spacing);

        UITools.MoveTo(imageBackground_Common, new Vector2(0, currentYPos));
        // The background is taller than the grid by borderHeight, and the next title starts below
        // that border.
        this.imageBackground_Common.GetComponent<RectTransform>().sizeDelta = new Vector2(0, gridHeight + borderHeight);
        UITools.MoveTo(panelMutations_Common, new Vector2(0, currentYPos));
        this.panelMutations_Common.sizeDelta = new Vector2(0, gridHeight);

        currentYPos -= (gridHeight + borderHeight);
        this.gridLayout_Rare.cellSize = new Vector2(mutationCellSize, mutationIconCellHeight);
        this.gridLayout_Rare.spacing = new Vector2(spacing, spacing);
        this.gridLayout_Rare.padding = gridPadding;
        UITools.MoveTo(panelTitle_Rare, new Vector2(0, currentYPos));
        this.panelTitle_Rare.sizeDelta = new Vector2(0, titleHeight);
        currentYPos -= titleHeight;

        numRows = Mathf.CeilToInt(rareIconCount / numPerRow);
        gridHeight = (numRows * mutationIconCellHeight) + ((numRows + 1) * spacing);

        UITools.MoveTo(imageBackground_Rare, new Vector2(0, currentYPos));
        this.imageBackground_Rare.GetComponent<RectTransform>().sizeDelta = new Vector2(0, gridHeight + borderHeight);
        UITools.MoveTo(panelMutations_Rare, new Vector2(0, currentYPos));
        this.panelMutations_Rare.sizeDelta = new Vector2(0, gridHeight);

        currentYPos -= (gridHeight + borderHeight);
        this.gridLayout_Ultra.cellSize = new Vector2(mutationCellSize, mutationIconCellHeight);
        this.gridLayout_Ultra.spacing = new Vector2(spacing, spacing);
        this.gridLayout_Ultra.padding = gridPadding;
        UITools.MoveTo(panelTitle_Ultra, new Vector2(0, currentYPos));
        this.panelTitle_Ultra.sizeDelta = new Vector2(0, titleHeight);
        currentYPos -= titleHeight;

        numRows = Mathf.CeilToInt(ultraIconCount / numPerRow);
        gridHeight = (numRows * mutationIconCellHeight) + ((numRows + 1) * spacing);

        UITools.MoveTo(imageBackground_Ultra, new Vector2(0, currentYPos));
        this.imageBackground_Ultra.GetComponent<RectTransform>().sizeDelta = new Vector2(0, gridHeight + borderHeight);
        UITools.MoveTo(panelMutations_Ultra, new Vector2(0, currentYPos));
        this.panelMutations_Ultra.sizeDelta = new Vector2(0, gridHeight);

        currentYPos -= (gridHeight + borderHeight);
        this.gridLayout_Epic.cellSize = new Vector2(mutationCellSize, mutationIconCellHeight);
        this.gridLayout_Epic.spacing = new Vector2(spacing, spacing);
        this.gridLayout_Epic.padding = gridPadding;
        UITools.MoveTo(panelTitle_Epic, new Vector2(0, currentYPos));
        this.panelTitle_Epic.sizeDelta = new Vector2(0, titleHeight);
        currentYPos -= titleHeight;

        numRows = Mathf.CeilToInt(epicIconCount / numPerRow);
        gridHeight = (numRows * mutationIconCellHeight) + ((numRows + 1) * spacing);

        UITools.MoveTo(imageBackground_Epic, new Vector2(0, currentYPos));
        this.imageBackground_Epic.GetComponent<RectTransform>().sizeDelta = new Vector2(0, gridHeight + borderHeight);
        UITools.MoveTo(panelMutations_Epic, new Vector2(0, currentYPos));
        this.panelMutations_Epic.sizeDelta = new Vector2(0, gridHeight);

        currentYPos -= (gridHeight + borderHeight);

        // The scroll content height is the total stacked height, so the scroll range covers all
        // four sections.
        this.panelScrollContent.sizeDelta = new Vector2(0, -currentYPos);
    }

    private void RemoveAllMutations()
    {
        EpicUtils.DestroyAllChildren(panelMutations_Common.gameObject);
        EpicUtils.DestroyAllChildren(panelMutations_Rare.gameObject);
        EpicUtils.DestroyAllChildren(panelMutations_Ultra.gameObject);
        EpicUtils.DestroyAllChildren(panelMutations_Epic.gameObject);
    }

    public void UpdateCrates()
    {
        // Skipped while hidden, since the free crate refresh is started as a coroutine, which
        // Unity refuses on an inactive object.
        if (this.gameObject.activeInHierarchy)
        {
            crateTeleporter0.UpdateCrate();
            crateTeleporter1.UpdateCrate();
            crateTeleporter2.UpdateCrate();

            UpdateCrateStatusText();

            StartCoroutine(crateFree.UpdateCrate());
        }
    }

    public void UpdateCrateStatusText()
    {
        string SPRITE_ICON_CAUTION = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.IconCaution);

        // Messages are tried in priority order and only the first match is shown; with none, the
        // line is blank.
        if (PlayerManager.instance.isAnyCrateUnlocked) //highest priority
        {
            textCrateStatus.text = "A Crate is ready to open!";
        }
        else if (PlayerManager.instance.canStartUnlockingAnyCrate)
        {
            textCrateStatus.text = SPRITE_ICON_CAUTION + "Start unlocking a Crate!";
        }
        else if (PlayerManager.instance.canTeleportCrate)
        {
            textCrateStatus.text = SPRITE_ICON_CAUTION + "Warp a Crate into an empty slot!";
        }
        else
        {
            textCrateStatus.text = string.Empty;
        }
    }

    void StartCrateAutoUpdate()
    {
        // Stopping first means repeated opens never leave two loops refreshing at once.
        StopCrateAutoUpdate();
        _autoUpdateCrateRoutine = CrateAutoUpdateRoutine();
        StartCoroutine(_autoUpdateCrateRoutine);
    }

    void StopCrateAutoUpdate()
    {
        if (_autoUpdateCrateRoutine != null)
        {
            StopCoroutine(_autoUpdateCrateRoutine);
            _autoUpdateCrateRoutine = null;
        }
    }

    IEnumerator CrateAutoUpdateRoutine()
    {
        // Refreshes once immediately, then again after each one-second wait, until
        // StopCrateAutoUpdate or deactivation ends it.
        while (true)
        {
            UpdateCrates();
            yield return new EpicUtils.WaitForRealSeconds(1);
        }
    }

    /// <summary>
    /// Only slots 0 to 2 map to a teleporter; every other slot returns null, so callers must check.
    /// </summary>
    public CrateTeleporterUI GetCrateTeleporterBySlot(int crateSlot) 
    {
        switch (crateSlot) 
        {
            case 0:
                return crateTeleporter0;
            case 1:
                return crateTeleporter1;
            case 2:
                return crateTeleporter2;
            default:
                return null;
        }
    }
}
