/*
 * Shows the details panel for one mutation and lets the player level it up or unlock it. Open
 * fills every section from the Mutation passed in: the title, description, level bar, beast and
 * equip restrictions, shop-exclusive banner and upgrade button. It then resizes the menu-item area
 * to fit the rows that are showing. The mutation is kept in _mutation so that the button handlers
 * and ConfirmUpgrade can act on it later. After a level up, ConfirmUpgrade reopens the panel so it
 * redraws from the mutation's new state.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MutationDetailsUIManager : MonoBehaviour
{
    public GameObject disablerLoader;

    [Header("Header")]
    public TextMeshProUGUI textTitle;
    public EpicButton btnClose;
    public GameObject panelLevelBlocks;
    public RectTransform rectTransformPanelLevelBlocks;
    public Image imageLevelBlocksEmpty;
    public Image imageLevelBlocksFull;

    [Header("Mutation Details")]
    public RectTransform rectDetailsMutationIcon;
    public TextMeshProUGUI textDesc;
    public RectTransform rectTextDesc;
    public RectTransform rectMutationPanel;
    public AspectRatioFitter iconARF;
    public MutationIconUI_Details mutationIcon_Details;
    public GameObject loaderParticles;
    public TextMeshProUGUI textUpgradeAvailable;
    public TextMeshProUGUI textBioBitsPerMutation;

    [Header("Menu Items")]
    public RectTransform rectTransformMenuItems;
    public RectTransform rectTransformMenuItemsSizer;
    public VerticalLayoutGroup verticalLayoutGroup_MenuItems;

    [Header("Bottom Button")]
    public Image imageBtnUpgradeBackground;
    public Sprite spriteBtnGreenNormal;
    public Sprite spriteBtnOrangeNormal;
    public EpicButton btnUpgrade;
    public TextMeshProUGUI textUpgrade;
    public TextMeshProUGUI textPrice;

    [Header("Not Equippable")]
    public GameObject panelNotEquippable;
    public TextMeshProUGUI textNotEquippable;

    [Header("Requires Beast")]
    public GameObject panelRequiresBeast;
    public TextMeshProUGUI textRequiresBeast;
    public Image imageBeastHead;
    
    [Header("Promo Mutations")]
    public GameObject panelPromo;
    public TextMeshProUGUI textPromoOnly;
    public EpicButton btnPromoOnly;

    /// <summary>
    /// Set only by Open. ClickUpgrade, ConfirmUpgrade and HandleNotEnoughBioBits all read it, so
    /// they act on the mutation that was last opened.
    /// </summary>
    private Mutation _mutation;
    /// <summary>
    /// Makes the layout step in Open run once, on the first open. It uses the pixel sizes measured
    /// at that moment and is not recalculated afterwards.
    /// </summary>
    private bool _initialized;
    #region Instance
    /// <summary>
    /// Assigned in Awake and null before it runs. If several instances wake, the last one to wake
    /// wins.
    /// </summary>
    private static MutationDetailsUIManager _instance;

    public static MutationDetailsUIManager instance
    {
        get
        {
            return _instance;
        }
    }
    #endregion

    private void Awake()
    {
        // The instance is set before Close hides the object, so other managers can reach it while
        // it is inactive.
        _instance = this;
        
        btnClose.onClick += ClickClose;
        btnUpgrade.onClick += ClickUpgrade;
        btnPromoOnly.onClick += ClickPromoOnly;

        iconARF.aspectRatio = 0.64999f;
        // Hides the panel straight after wiring, so it stays hidden until Open is called.
        Close();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored while any of these overlays is active, so the key closes only the
            // topmost window and not this panel underneath it.
            if (ConfirmUIManager.instance.gameObject.activeInHierarchy ||
                ShopUIManager.instance.gameObject.activeInHierarchy ||
                DisablerGlobalUIManager.instance.gameObject.activeInHierarchy ||
                NotificationUIManager.instance.gameObject.activeInHierarchy)
            {
                return;
            }

            Close();
        }
    }

    private void ClickUpgrade(EpicButton btn)
    {
        // A price of zero levels up at once with no confirmation. If the player can afford the
        // price, the confirm dialog appears and calls ConfirmUpgrade when accepted. Otherwise a
        // click plays and the not-enough dialog shows.
        if (_mutation.priceForNextLevel == 0)
        {
            ConfirmUpgrade();
        }
        else if (PlayerManager.instance.totalBioBits >= _mutation.priceForNextLevel)
        {
            ConfirmUIManager.instance.OpenConfirmUpgradeMutation(_mutation, ConfirmUpgrade);
        }
        else
        {
            AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.StandardClick);
            HandleNotEnoughBioBits();
        }
    }

    private void ClickPromoOnly(EpicButton btn)
    {
        ShopUIManager.instance.Open(ShopUIManager.ScrollHeader.Specials);
    }

    private void ClickClose(EpicButton btn)
    {
        Close();
    }

    public void Open(Mutation mutation)
    {
        // The object is activated first so that the activeInHierarchy checks in the menu sizing
        // further down reflect the panels set in this call.
        gameObject.SetActive(true);
        disablerLoader.SetActive(true);
        
        _mutation = mutation;

        textTitle.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.HelixPurple, false) + mutation.name;
        bool useActiveColor = mutation.currentLevel > 0 && !mutation.isMaxed;
        textDesc.text = mutation.GetDescription(useActiveColor);
        
        if (!_initialized)
        {
            _initialized = true;
            // Moves the level-block panel's left edge by 2.93 times the title's pixel height. For
            // example, a 40 px title gives an offset of 117.2 px.
            const float levelSignBlockOffsetMultiplier = 2.93f;
            float titleHeight = UITools.GetRectTransformPixelSize(textTitle.GetComponent<RectTransform>()).height;
            float levelSignBlocktOffsetValue = levelSignBlockOffsetMultiplier * titleHeight;
            rectTransformPanelLevelBlocks.offsetMin = new Vector2(levelSignBlocktOffsetValue, 0);
        }

        panelLevelBlocks.SetActive(mutation.type != Mutation.Type.Skin);
        // The empty bar fills maxLevel/11 of its image, and the full bar fills the reached share
        // of that. With maxLevel 5 and currentLevel 2, the empty bar is 0.4545 and the full bar is
        // 0.4 × 0.4545 = 0.1818.
        float blocksMaxDecVal = (float)mutation.maxLevel / 11;
        imageLevelBlocksEmpty.fillAmount = blocksMaxDecVal;
        imageLevelBlocksFull.fillAmount = ((float)mutation.currentLevel / mutation.maxLevel) * blocksMaxDecVal;

        if (mutation.beastRequired != BeastManager.BeastType.None)
        {
            panelRequiresBeast.SetActive(true);
            BeastData mutationBeastData = BeastDataManager.instance.GetBeastDataByType(mutation.beastRequired);
            textRequiresBeast.text = mutationBeastData.beastName + " Only";
            imageBeastHead.sprite = GlobalSpriteManager.instance.GetBeastHeadSpriteByType(mutation.beastRequired);
        }
        else
        {
            panelRequiresBeast.SetActive(false);
        }

        if (!mutation.canBeEquipped)
        {
            
            panelNotEquippable.SetActive(true);
            textNotEquippable.text = "Not Equippable";
        }
        else
        {
            panelNotEquippable.SetActive(false);
        }

        // Legacy shows the banner with its button disabled, and Active enables it to open the
        // shop. Any other value leaves the panel as it was.
        switch (mutation.promoStatus)
        {
            case Mutation.PromoStatus.None:
                panelPromo.SetActive(false);
                break;
            case Mutation.PromoStatus.Legacy:
                panelPromo.SetActive(true);
                textPromoOnly.text = "Legacy Shop Exclusive!";
                btnPromoOnly.interactable = false;
                break;
            case Mutation.PromoStatus.Active:
                panelPromo.SetActive(true);
                textPromoOnly.text = "Shop Exclusive!  " + EpicUtils.AddTextColor("Tap to Open Shop", EpicConstants.Gold);
                btnPromoOnly.interactable = true;
                break;
        }
        
        string colorHex = ColorUtility.ToHtmlStringRGB(Mutation.GetRarityColor(mutation.rarity));
        string inlineMutationSprite = EpicUtils.AddTextColor(GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.HelixWhite_MutationDetails, true), colorHex);
        // The branches below are checked in order. The first match decides the button: a free
        // level-up when enough copies are held, then fully levelled, then owned, then
        // shop-exclusive and not owned, and last an unowned mutation that can be bought.
        bool hasEnoughForFreeUpgrade = mutation.count >= mutation.itemsRequiredForNextLevel && mutation.currentLevel > 0 && !mutation.isMaxed;
        if (hasEnoughForFreeUpgrade)
        {
            btnUpgrade.gameObject.SetActive(true);
            textUpgradeAvailable.gameObject.SetActive(true);
            textUpgradeAvailable.text = EpicUtils.AddTextColor("Free Level Available!\n ", EpicConstants.BrightGreen);
            textBioBitsPerMutation.text = string.Empty;
            imageBtnUpgradeBackground.sprite = spriteBtnGreenNormal;
            textUpgrade.text = "Level Up";
            textPrice.text = "FREE";
        }
        else if (mutation.currentLevel == mutation.maxLevel)
        {
            // The button is hidden here, so its sprite and texts are left untouched.
            btnUpgrade.gameObject.SetActive(false);
            textUpgradeAvailable.gameObject.SetActive(false);
            textBioBitsPerMutation.text = string.Empty;
        }
        else if (mutation.currentLevel > 0)
        {
            btnUpgrade.gameObject.SetActive(true);
            
            string biobit = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit, false);
            int biobitsPerMutation = Mutation.GetMutationRarityValue(mutation.rarity);
            textUpgradeAvailable.gameObject.SetActive(true);
            // Shows how many copies are still missing. For example, 10 required and 4 held gives
            // "Collect 6 more".
            textUpgradeAvailable.text = EpicUtils.AddTextColor("Collect " + inlineMutationSprite + (mutation.itemsRequiredForNextLevel - mutation.count) + " more from Crates\nfor free level up", EpicConstants.LightBlue);
            textBioBitsPerMutation.text = EpicUtils.AddTextColor("Each " + inlineMutationSprite + " = " + biobit + EpicUtils.AddCommas(biobitsPerMutation) + " Discount", EpicConstants.LightBlue); 
            imageBtnUpgradeBackground.sprite = spriteBtnOrangeNormal;
            textUpgrade.text = "Level Up";
            bool hasEnoughBioBits = PlayerManager.instance.totalBioBits >= mutation.priceForNextLevel;
            // The price turns red when totalBioBits is below it. This is only a display hint;
            // ClickUpgrade checks the balance again on click.
            string priceText = hasEnoughBioBits ? EpicUtils.AddCommas(mutation.priceForNextLevel) : EpicUtils.AddTextColor(EpicUtils.AddCommas(mutation.priceForNextLevel), EpicConstants.Red);
            textPrice.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit, false) + priceText;
        }
        else if (mutation.promoStatus != Mutation.PromoStatus.None)
        {
            // A shop-exclusive mutation that is not owned gets no button, because it cannot be
            // bought here.
            btnUpgrade.gameObject.SetActive(false);
            textUpgradeAvailable.gameObject.SetActive(false);
            textBioBitsPerMutation.text = string.Empty;
        }
        else
        {
            btnUpgrade.gameObject.SetActive(true);
            textUpgradeAvailable.gameObject.SetActive(true);
            textUpgradeAvailable.text = EpicUtils.AddTextColor("Collect 1 '" + mutation.name + "' " + inlineMutationSprite + "\nfrom Crates or use " + GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit, false) + "to Unlock", EpicConstants.LightGray);
            textBioBitsPerMutation.text = string.Empty;
            imageBtnUpgradeBackground.sprite = spriteBtnOrangeNormal;
            textUpgrade.text = "Unlock Now";
            bool hasEnoughBioBits = PlayerManager.instance.totalBioBits >= mutation.priceForNextLevel;
            string priceText = hasEnoughBioBits ? EpicUtils.AddCommas(mutation.priceForNextLevel) : EpicUtils.AddTextColor(EpicUtils.AddCommas(mutation.priceForNextLevel), EpicConstants.Red);
            textPrice.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit, false) + priceText;
        }
        
        mutationIcon_Details.Setup(mutation);

        // Marks the mutation as seen and redraws the mutation list so that its unseen mark goes
        // away.
        if (mutation.shouldShowUnseenMarkInList)
        {
            mutation.hasSeen = true;
            MutationsUIManager.instance.DrawMutations();
        }
        
        // Scale menu item size 
        int itemCount = 0;
        // Sizes the menu-item area in proportion to how many of the three possible rows are
        // showing. With labelHeight 300 and a 1000 px screen, spacing is 35 and the three-row
        // content height is 300 − 70 = 230. Two rows then give 2/3 × 230 + 35 = 188.3, and three
        // rows give 300.
        int totalItemCount = 3;
        if (btnPromoOnly.gameObject.activeInHierarchy)
        {
            itemCount += 1;
        }
        if (panelRequiresBeast.gameObject.activeInHierarchy)
        {
            itemCount += 1;
        }
        if (panelNotEquippable.gameObject.activeInHierarchy)
        {
            itemCount += 1;
        }

        // The gaps between rows are one fewer than the rows, and there are none when no rows show.
        int spaceCount = itemCount > 0 ? itemCount - 1 : 0;
        
        float labelHeight = UITools.GetRectTransformPixelSize(rectTransformMenuItems).height; 
        float spacingMultiplier = .035f;
        float spacingInPixels = spacingMultiplier * Screen.height;
        verticalLayoutGroup_MenuItems.spacing = spacingMultiplier * Screen.height;
        float scale = (float) itemCount / totalItemCount;
        float totalSpaceSizeSaved = labelHeight - ((totalItemCount - 1) * spacingInPixels);
        float usedHeightMultiplier = scale * totalSpaceSizeSaved + (spacingInPixels * spaceCount);
        rectTransformMenuItemsSizer.sizeDelta = new Vector2(0, usedHeightMultiplier);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Public so it can be passed as the confirm callback in ClickUpgrade. It also runs directly
    /// for zero-price levels.
    /// </summary>
    public void ConfirmUpgrade()
    {
        if (_mutation == null)
        {
            Debug.LogWarning("Attempting to confirm upgrade for null mutation!");
            return;
        }

        _mutation.LevelUp();
        // Closing and reopening rebuilds every section from the levelled-up mutation. The
        // particles are created after this, so the reopen does not interfere with them.
        Close();
        Open(_mutation);
        MutationsUIManager.instance.DrawMutations();
        // The flourish is parented to loaderParticles on the MutationDetails sorting layer, so it
        // draws with this panel.
        ParticleManager.instance.CreateParticle(ParticleManager.ParticleType.UpgradeFlourish, Vector2.zero, 0, loaderParticles, loaderParticles, true, CanvasManager.CanvasSortingLayer.MutationDetails.ToString(), 3);
        AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.UpgradeMutation);
    }

    private void HandleNotEnoughBioBits()
    {
        if (_mutation == null)
        {
            Debug.LogWarning("Attempting to Show Not Enough biobits for null mutation!");
            return;
        }

        // Passes the price of the next level to the not-enough dialog.
        ConfirmUIManager.instance.OpenConfirm_NotEnoughBioBits(_mutation.priceForNextLevel);
    }
}
