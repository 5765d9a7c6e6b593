/*
 * Fills a confirmation dialog from a ConfirmLayout_Default_Params object. It shows the icon slot
 * that matches the icon type and spaces five stars across the star panel. It switches between the
 * normal and error background pieces and sets the title, descriptions and price.
 * SetupConfirmLayoutParams must run before a Yes click, because it stores the BioBits amount to
 * deduct and the callback that ClickYes later uses. When the price is more than the player's
 * BioBits total, the caller's callback is replaced by HandleNotEnoughBioBits, which opens a
 * follow-up dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ConfirmLayout_Default : ConfirmLayout {
    /// <summary>
    /// The native star size sets the aspect ratio: a scaled star width is 115 times the star
    /// panel's current pixel height divided by 112.
    /// </summary>
    public const float Star_Native_Pixel_Height = 112;
    public const float Star_Native_Pixel_Width = 115;
    [Header("Background")]
	public GameObject imageContentNormal;
    public GameObject imageContentError;
    public GameObject imageHeaderNormal;
    public GameObject imageHeaderError;
    public GameObject imageFooterNormal;
    public GameObject imageFooterError;
    [Header("Text")]
	public TextMeshProUGUI textConfirmTitle;
	public TextMeshProUGUI textConfirmPrice;
    public FontSizer_TMP textConfirmDesc_Sizer;
    public FontSizer_TMP textConfirmDescLower_Sizer;
    [Header("Image Sizes")]
    public Image imageIconXXLarge;
	public Image imageIconXLarge;
	public Image imageIconLarge;
    public Image imageIconSmall;
    [Header("Stars")]
	public GameObject panelStars;
    public RectTransform rectTransformPanelStars;
    public Image imageStar_1;
    public Image imageStar_2;
    public Image imageStar_3;
    public Image imageStar_4;
    public Image imageStar_5;
    [Header("Challenge")]
	public GameObject panelChallenge;
    public Image imageChallenge;
    [Header("Buttons")]
	public EpicButton btnConfirmYes;
    public EpicButton btnConfirmNo;
    public TextMeshProUGUI textYes;
    public TextMeshProUGUI textNo;
    public enum IconType { 
        None,
        Small,
        Large,
        XLarge,
        Challenge,
        Stars,
        XXLarge
    }
    public enum BackgroundStyle {
        Normal,
        Error
    }

    public delegate void ConfirmFunction();

    /// <summary>
    /// Chosen in SetupConfirmLayoutParams: either the caller's callback or HandleNotEnoughBioBits
    /// when the player cannot pay.
    /// </summary>
    protected ConfirmFunction _confirmFunction;
    /// <summary>
    /// Set to the price only when the price is above zero and the player can pay it; otherwise 0,
    /// so ClickYes charges nothing.
    /// </summary>
    private int _savedBioBitsToDeduct;
    /// <summary>
    /// Set only on the cannot-pay branch and passed on by HandleNotEnoughBioBits; other setups
    /// leave the previous value in place.
    /// </summary>
    private int _savedBioBitsNeeded;
    
    protected override void Awake() {
        base.Awake();

        btnConfirmNo.onClick += ClickNo;
        btnConfirmYes.onClick += ClickYes;

        // Only the error pieces are hidden here; the normal pieces keep their scene state until
        // setup sets both sets.
        imageHeaderError.SetActive(false);
        imageFooterError.SetActive(false);
        imageContentError.SetActive(false);
    }

    public override void SetupConfirmLayoutParams(ConfirmLayoutParams confirmLayoutParams) {
        base.SetupConfirmLayoutParams(confirmLayoutParams);
        ConfirmLayout_Default_Params p = (ConfirmLayout_Default_Params)confirmLayoutParams;

        textYes.text = p.yesText;
        textNo.text = p.noText;

        // At most one of the six icon holders is active; IconType.None hides them all and the
        // switch below assigns no sprite.
        imageIconSmall.gameObject.SetActive(p.iconType == IconType.Small);
        imageIconLarge.gameObject.SetActive(p.iconType == IconType.Large);
        imageIconXLarge.gameObject.SetActive(p.iconType == IconType.XLarge);
        imageIconXXLarge.gameObject.SetActive(p.iconType == IconType.XXLarge);
        panelChallenge.SetActive(p.iconType == IconType.Challenge);
        panelStars.SetActive(p.iconType == IconType.Stars);

        switch (p.iconType) {
            case IconType.Small:
                imageIconSmall.sprite = p.iconSprite;
                break;
            case IconType.Large:
                imageIconLarge.sprite = p.iconSprite;
                break;
            case IconType.XLarge:
                imageIconXLarge.sprite = p.iconSprite;
                break;
            case IconType.XXLarge:
                imageIconXXLarge.sprite = p.iconSprite;
                break;
            case IconType.Challenge:
                imageChallenge.sprite = p.iconSprite;
                break;
            case IconType.Stars:
                // Example: a star panel 56 pixels tall gives a scale factor of 56 / 112 = 0.5, so
                // each star is 115 * 0.5 = 57.5 pixels wide.
                float stars_PixelHeightCurrent = UITools.GetRectTransformPixelSize(rectTransformPanelStars).height;
                float star_ScaleFactor = stars_PixelHeightCurrent / Star_Native_Pixel_Height;
                float star_PixelWidth_Scaled = Star_Native_Pixel_Width * star_ScaleFactor;

                imageStar_1.rectTransform.anchoredPosition = GetStarAnchoredPosition(1, 5, star_PixelWidth_Scaled);
                imageStar_2.rectTransform.anchoredPosition = GetStarAnchoredPosition(2, 5, star_PixelWidth_Scaled);
                imageStar_3.rectTransform.anchoredPosition = GetStarAnchoredPosition(3, 5, star_PixelWidth_Scaled);
                imageStar_4.rectTransform.anchoredPosition = GetStarAnchoredPosition(4, 5, star_PixelWidth_Scaled);
                imageStar_5.rectTransform.anchoredPosition = GetStarAnchoredPosition(5, 5, star_PixelWidth_Scaled);

                break;
        }

        // The field is named backgroundColor but holds a BackgroundStyle; exactly one set of
        // header, footer and content pieces ends up active.
        bool isNormal = p.backgroundColor == BackgroundStyle.Normal;
        bool isError = p.backgroundColor == BackgroundStyle.Error;

        imageHeaderNormal.SetActive(isNormal);
        imageFooterNormal.SetActive(isNormal);
        imageContentNormal.SetActive(isNormal);
        imageHeaderError.SetActive(isError);
        imageFooterError.SetActive(isError);
        imageContentError.SetActive(isError);

        textConfirmTitle.text = p.title;

        textConfirmDesc_Sizer.UpdateText(p.description);
        textConfirmDescLower_Sizer.UpdateText(p.descriptionLower);

        // A price of zero or below clears the price text, deducts nothing and keeps the caller's
        // callback.
        if (p.biobitsPrice > 0) {            
            textConfirmPrice.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit, false) + EpicUtils.AddCommas(p.biobitsPrice);
            
            // Affordability is checked only here, at setup; ClickYes later subtracts the saved
            // amount without checking the total again.
            bool isEnoughBioBits = PlayerManager.instance.totalBioBits >= p.biobitsPrice;
            if (isEnoughBioBits) {
                _savedBioBitsToDeduct = p.biobitsPrice;
                _confirmFunction = p.confirmFunction;
            } else {
                _savedBioBitsToDeduct = 0;
                _savedBioBitsNeeded = p.biobitsPrice;
                _confirmFunction = HandleNotEnoughBioBits;

                // The price still shows, tinted red, and pressing Yes opens the not-enough-BioBits
                // dialog instead of running the caller's callback.
                textConfirmPrice.text = EpicUtils.AddTextColor(textConfirmPrice.text, EpicConstants.Red);
            }
        } else {
            textConfirmPrice.text = string.Empty;

            _savedBioBitsToDeduct = 0;
            _confirmFunction = p.confirmFunction;
        }
    }

    private void ClickNo(EpicButton btn) {
        ConfirmUIManager.instance.Close();
    }

    private void ClickYes(EpicButton btn) {
        // The charge is taken before the dialog closes and before the callback runs.
        if (_savedBioBitsToDeduct > 0) {
            PlayerManager.instance.totalBioBits -= _savedBioBitsToDeduct;
        }

        // The dialog closes before the callback runs, so a callback that opens another confirm
        // dialog, as HandleNotEnoughBioBits does, runs after this one has closed.
        ConfirmUIManager.instance.Close();

        if (_confirmFunction != null) {
            _confirmFunction();
        }
    }

    #region Custom Confirm Functions
    public void HandleNotEnoughBioBits() {
        ConfirmUIManager.instance.OpenConfirm_NotEnoughBioBits(_savedBioBitsNeeded);
    }
    #endregion

    private Vector2 GetStarAnchoredPosition(int star, int maxStars, float starPixelWidth) {
        // The stars are centred on the panel. For example, with 5 stars each 57.5 wide, the offset
        // is -(2.5 - 0.5) * 57.5 = -115. Star 1 sits at -115, star 3 at 0 and star 5 at +115, all
        // added to the panel's own anchored x. Every star keeps the panel's y.
        float offset = -((maxStars/2f-0.5f) * starPixelWidth);
        float addPos = offset + ((star-1) * starPixelWidth);
        return new Vector2(rectTransformPanelStars.anchoredPosition.x + addPos, rectTransformPanelStars.anchoredPosition.y);
    }
}
