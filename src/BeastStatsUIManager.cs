/*
 * Shows a stats panel for one beast, filling its texts from a BeastData and a head sprite each
 * time Open is called. The panel is hidden from Awake. While it is shown, it closes on its close
 * button or on Escape, as long as none of the confirm, shop, global disabler or notification
 * panels is active.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BeastStatsUIManager : MonoBehaviour
{
	#region Inspector Fields
	public GameObject disablerLoader;
	public Image imageBeastHead;
	public TextMeshProUGUI textTitle;
	public EpicButton btnClose;
	public TextMeshProUGUI textHighscore;
	public TextMeshProUGUI textBestCombo;
	public TextMeshProUGUI textEnemiesKilled;
	public TextMeshProUGUI textWins;
	public TextMeshProUGUI textWave;
	public TextMeshProUGUI textHearts;
	public TextMeshProUGUI textDamage;
	public TextMeshProUGUI textKnockback;
	public TextMeshProUGUI textRange;
	public TextMeshProUGUI textCooldown;
	public TextMeshProUGUI textDurationLabel;
	public TextMeshProUGUI textDuration;
	#endregion

	#region Public Fields
	public static BeastStatsUIManager instance { get { return _instance; } }
	#endregion

	#region Private Fields
	static BeastStatsUIManager _instance;
	/// <summary>
	/// Keeps the title offset from being applied more than once across repeated opens.
	/// </summary>
	bool _initialized;
	#endregion

	#region MonoBehaviour Methods

	void Awake ()
	{
		_instance = this;
		btnClose.onClick += ClickClose;
		Close();
	}

	void Update ()
	{
		// Escape does nothing here while any of these other panels is active.
		if (Input.GetKeyDown(KeyCode.Escape) && 
			!ConfirmUIManager.instance.gameObject.activeInHierarchy && 
			!ShopUIManager.instance.gameObject.activeInHierarchy &&
			!DisablerGlobalUIManager.instance.gameObject.activeInHierarchy &&
			!NotificationUIManager.instance.gameObject.activeInHierarchy) {
				Close();
		}
	}
	#endregion

	#region Public Methods

	public void Open (BeastData beastData, Sprite spriteBeastHead)
	{
		gameObject.SetActive(true);
		disablerLoader.SetActive(true);
		if (!_initialized) {
			// On the first open only, the title is shifted by 0.93 times the head image's height
			// in pixels.
			float pixelsInUnitsHeadSprite = UITools.GetRectTransformPixelSize(imageBeastHead.gameObject.GetComponent<RectTransform>()).height;
			UITools.Shift(textTitle.gameObject, 0.93f * pixelsInUnitsHeadSprite, 0);
			_initialized = true;
		}
		textTitle.text = beastData.beastName;
		// Score-style counts go through AddCommas, while hearts and damage are plain numbers and
		// knockback, range and cooldown get a unit suffix.
		textHighscore.text = EpicUtils.AddCommas(beastData.highScore);
		textBestCombo.text = EpicUtils.AddCommas(beastData.bestCombo);
		textEnemiesKilled.text = EpicUtils.AddCommas(beastData.enemiesKilled);
		textWins.text = EpicUtils.AddCommas(beastData.wins);
		textWave.text = EpicUtils.AddCommas(beastData.bestWave);
		imageBeastHead.sprite = spriteBeastHead;
		textHearts.text = beastData.maxHealth.ToString();
		textDamage.text = beastData.startingDamage.ToString();
		textKnockback.text = beastData.knockback + "m";
		textRange.text = beastData.range + "m";
		textCooldown.text = beastData.basePowerCooldown + "s";
		// A power duration of zero or less hides the duration label and blanks its value.
		textDurationLabel.gameObject.SetActive((beastData.powerDuration > 0));
		textDuration.text = ((beastData.powerDuration > 0) ? beastData.powerDuration + "s" : string.Empty);
	}

	public void Close ()
	{
		gameObject.SetActive(false);
	}
	#endregion

	#region Private Methods

	void ClickClose (EpicButton btn)
	{
		Close();
	}
	#endregion
}
