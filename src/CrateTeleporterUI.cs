/*
 * Shows one crate slot, chosen by SetCrateSlot before UpdateCrate is called. An empty slot shows
 * the warp teleporter with a cost of 10 batteries. A filled slot shows one of four crate states,
 * picked by the first matching branch: locked and tappable to unlock, ready to open, unlocking
 * with an open-now cost, or locked while another crate unlocks. The crate model under loaderCrate
 * is rebuilt only when the slot's tier changes, and each state sets the lid, glow flags, texts and
 * frame colours.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CrateTeleporterUI : MonoBehaviour {

    public TextMeshProUGUI textName;
    public TextMeshProUGUI text1_Big;
    public TextMeshProUGUI text1_Medium;
    public TextMeshProUGUI text1;
    public TextMeshProUGUI text2;
    public TextMeshProUGUI text3;
    public TextMeshProUGUI text4;

    public Image imageFrame;
    public EpicButton btnCrate;
    public GameObject loaderCrate;
	public Image imageBackground;
    public GameObject teleporter;
    public Animator animatorGlow;
    public Animator animatorGlowSlide;

    /// <summary>
    /// Slot index read by UpdateCrate; it stays 0 until SetCrateSlot is called.
    /// </summary>
    private int _crateSlot;
	/// <summary>
	/// Tier of the model currently built under loaderCrate; when it differs from the slot's tier,
	/// the model is destroyed and rebuilt.
	/// </summary>
	private Crate.Tier _currentIconTier;
    private CrateUI _crateUI;
    private GameObject _crateObject;

    void Awake() {
	}

    public void SetCrateSlot(int slot) {
        _crateSlot = slot;
    }

    public void UpdateCrate() {
		Crate theCrate = PlayerManager.instance.GetCrateInSlot (_crateSlot);
		Crate.Tier icon = Crate.Tier.None;
		if (theCrate != null) {
			icon = theCrate.tier;
		} else {
            // An empty slot drops the references to the model. The model object itself is
            // destroyed below only when the stored tier differs from None.
            _crateUI = null;
            _crateObject = null;
        }

        if (_currentIconTier != icon) {
            // Removes the old model before the new tier's model is created.
            EpicUtils.DestroyAllChildren (loaderCrate);

            if (icon != Crate.Tier.None) {
                // The new model is parented to loaderCrate and stretched to fill it, with zero
                // offsets, unit scale and z set to zero.
                _crateObject = CrateManager.instance.CreateCrate(icon);
                _crateUI = _crateObject.GetComponent<CrateUI>();
                RectTransform rect = _crateObject.GetComponent<RectTransform>();
                rect.SetParent(loaderCrate.GetComponent<RectTransform>());
                rect.localScale = Vector3.one;
                rect.offsetMax = Vector2.zero;
                rect.offsetMin = Vector2.zero;
                UITools.SetZeroZ(rect);
            }

            _currentIconTier = icon;
        }


        string bitIcon = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit_CrateTeleporter, false);
        string batteryIcon = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Battery_CrateTeleporter, false);
        string clockIcon = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Clock, false);

        if (theCrate == null) {
			if (gameObject.activeInHierarchy) {
				animatorGlow.SetBool ("Glow", false);
				animatorGlowSlide.SetBool ("GlowSlide", false);
			}

            textName.text = string.Empty;
            text1_Big.text = string.Empty;
            text1_Medium.text = string.Empty;
            text1.text = "WARP";
            text2.text = "CRATE";

            // The warp price is only displayed here. The text turns red when the player has fewer
            // than 10 batteries, and nothing is deducted.
            string gimme = batteryIcon + " 10";
            text3.text = (PlayerManager.instance.batteries >= 10) ? (gimme) : EpicUtils.AddTextColor(gimme, EpicConstants.Red);
            
            text4.text = string.Empty;
			imageFrame.color = Color.white;
			imageBackground.gameObject.SetActive(false);
            teleporter.SetActive (true);
        } else {

            // Branch order matters because more than one condition can hold at once. If no branch
            // matches, the texts, colours and lid keep their previous values.
            if (theCrate.canStartUnlock && theCrate.GetTimeLeft (GameManager.instance.syncedUtcNow).TotalHours > 0) {

                if (gameObject.activeInHierarchy) {
                    animatorGlow.SetBool ("Glow", true);
                    animatorGlowSlide.SetBool ("GlowSlide", false);
                }

                textName.text = theCrate.tier.ToString();
                text1_Big.text = string.Empty;
                text1_Medium.text = string.Empty;
                text1.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.CrateLock, false) + "LOCKED";
                text2.text = theCrate.GetTimeLeftString();
                text3.text = string.Empty;
                text4.text = "Tap to\nUnlock";
				imageFrame.color = Color.white;
				imageBackground.gameObject.SetActive(true);
				imageBackground.sprite = GlobalSpriteManager.instance.spriteCrateBackgroundBlue;
				imageBackground.color = Color.white;
				teleporter.SetActive(false);

                // _crateUI is null whenever no model has been built, so the lid call is guarded.
                if(_crateUI != null) {
                    _crateUI.ShowClosed();
                }

            } else if (theCrate.GetTimeLeft (GameManager.instance.syncedUtcNow).TotalHours <= 0) {

				if (gameObject.activeInHierarchy) {
					animatorGlow.SetBool ("Glow", true);
                    animatorGlowSlide.SetBool("GlowSlide", false);
                }

                textName.text = theCrate.tier.ToString();
                // Ready state: the gold frame and background, the glow and an open lid.
                text1_Big.text = "READY";
                text1_Medium.text = string.Empty;
                text1.text = string.Empty;
                text2.text = string.Empty;
                text3.text = string.Empty;
                text4.text = "Tap to\nOpen";
                Color gold = new Color(1.00f, 0.89f, 0.00f);
                imageFrame.color = gold;
                imageBackground.gameObject.SetActive(true);
                imageBackground.sprite = GlobalSpriteManager.instance.spriteCrateBackgroundGold;
                imageBackground.color = gold;
                teleporter.SetActive (false);

                if (_crateUI != null) {
                    _crateUI.ShowOpen();
                }

            } else if (theCrate.hasStartedUnlock) {

                if (gameObject.activeInHierarchy) {
                    animatorGlow.SetBool ("Glow", false);
                    animatorGlowSlide.SetBool("GlowSlide", true);
                }

                textName.text = theCrate.tier.ToString();
                text1_Big.text = string.Empty;
                text1_Medium.text = clockIcon + theCrate.GetTimeLeftString();
                text1.text = string.Empty;
                text2.text = string.Empty;
                text3.text = string.Empty;
                text4.text = "Open Now\n" + bitIcon + EpicUtils.AddCommas(theCrate.GetCostToUnlock(GameManager.instance.syncedUtcNow));
                Color green = new Color(0.157f, 1.00f, 0.00f);
                imageFrame.color = green;
                imageBackground.gameObject.SetActive(true);
				imageBackground.sprite = GlobalSpriteManager.instance.spriteCrateBackgroundBlue;
				imageBackground.color = green;
				teleporter.SetActive(false);

                if (_crateUI != null) {
                    _crateUI.ShowClosed();
                }

            } else if (!theCrate.hasStartedUnlock && PlayerManager.instance.isAnyCrateUnlocking) {

                if (gameObject.activeInHierarchy) {
                    animatorGlow.SetBool ("Glow", false);
                    animatorGlowSlide.SetBool("GlowSlide", false);
                }

                textName.text = theCrate.tier.ToString ();
                text1_Big.text = string.Empty;
                text1_Medium.text = string.Empty;
                text1.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.CrateLock, false) + "LOCKED";
                text2.text = theCrate.GetTimeLeftString();
                text3.text = string.Empty;
                text4.text = "Open Now\n" + bitIcon + EpicUtils.AddCommas(theCrate.GetCostToUnlock(GameManager.instance.syncedUtcNow));
                imageFrame.color = Color.white;
                imageBackground.gameObject.SetActive(true);
                imageBackground.sprite = GlobalSpriteManager.instance.spriteCrateBackgroundBlue;
                imageBackground.color = Color.white;
                teleporter.SetActive(false);

                if (_crateUI != null) {
                    _crateUI.ShowClosed();
                }

            }
        }
    }
}
