/*
 * Fills one challenge row with its description, progress text and bar, star count, category icon,
 * and a checkmark once progress reaches the requirement. SetupChallenge can be called again for
 * new data. Star spacing is measured only on its first call and then reused by ShowStars through
 * GetStarAnchoredPosition. The replace button raises the static onClickReplace with this record
 * and ClickReplaceConfirm, so a listener can ask for confirmation and then call back to start the
 * replacement coroutine.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ChallengeUIRecord : MonoBehaviour
{
	/// <summary>
	/// Receivers get the record plus the method to run once the replacement is confirmed.
	/// </summary>
	public delegate void ClickReplaceEvent(ChallengeUIRecord challengeRecord, ConfirmLayout_Default.ConfirmFunction function);

	public const float Checkmark_Fill_Seconds = 0.6f;

	public CanvasGroup canvasGroup;

	[Header("Challenge Icon")]
	public RectTransform rectTransformPanelIcon;
	public Image iconChallenge;
	public Image iconWhiteGlow;

	[Header("Stars")]
	public RectTransform rectTransformPanelShootingStar;
	public RectTransform rectTransformPanelStars;
	public Image imageStar1;
	public Image imageStar2;
	public Image imageStar3;
	public Image imageStar4;

	[Header("Checkmark")]
	public Image imageCheck;
	
	[Header("Progress Bar")]
	public Image imageProgressBar;
	public TextMeshProUGUI textProgress;

	[Header("Text")]
	public TextMeshProUGUI textDesc;
	public FontSizer_TMP fontSizerTMP;

	[Header("Replace")]
	public EpicButton btnReplace;
	/// <summary>
	/// Static, so one handler serves every record; while it is null, replace clicks do nothing.
	/// </summary>
	public static ClickReplaceEvent onClickReplace;

	private bool _init;
	private float _starPixelWidth;
	
	public int challengeIndex { get; private set; }
	public Challenge challenge { get; private set; }

	private void Awake()
	{
		btnReplace.onClick += ClickReplace;
	}

	public void SetupChallenge(Challenge newChallenge, int newChallengeIndex)
	{
		// Star spacing is 115 pixels scaled by the stars panel's height over 112, so a
		// 224-pixel-tall panel gives 230 pixels between stars. It is measured once, so later size
		// changes are not picked up.
		if (!_init) {
			_init = true;
			
			float height = UITools.GetRectTransformPixelSize(rectTransformPanelStars).height;
			float ratio = height / 112.0f;
			_starPixelWidth = 115.0f * ratio;
		}

		challenge = newChallenge;
		challengeIndex = newChallengeIndex;

		fontSizerTMP.UpdateText(challenge.GetDescription());
		
		textProgress.text = EpicUtils.AddCommas(challenge.progress) + " / " + EpicUtils.AddCommas(challenge.requiredCount);

		if (EpicDebug.Auto_Complete_Challenges) {
			ChallengeManager.instance.UpdateChallengeProgress(challenge, challenge.requiredCount);
		}

		// Progress fraction, e.g. 3 of 4 gives 0.75. Only anchorMax.x is set, clamped to 0..1, so
		// progress beyond the requirement just fills the bar.
		float progressPercent = ((float)challenge.progress) / ((float)challenge.requiredCount);
		Vector2 progress = new Vector2(Mathf.Clamp01(progressPercent), imageProgressBar.GetComponent<RectTransform>().anchorMax.y);
		imageProgressBar.GetComponent<RectTransform>().anchorMax = progress;

		// Replace is offered only while the challenge is unfinished.
		bool isIncomplete = newChallenge.progress < newChallenge.requiredCount;
		btnReplace.gameObject.SetActive(isIncomplete);

		ShowStars(challenge.stars);
		
		iconChallenge.sprite = ChallengesUIManager.instance.challengeIcons[(int)challenge.category];
		
		// Zero duration hides the white glow at once.
		iconWhiteGlow.CrossFadeAlpha(0, 0, true);

		if (progressPercent >= 1.0f) {
			ShowCheckmarkComplete();
		}
		else {
			imageCheck.gameObject.SetActive(false);
		}
	}

	public void ShowStars(int stars)
	{
		imageStar1.gameObject.SetActive(stars >= 1);
		imageStar2.gameObject.SetActive(stars >= 2);
		imageStar3.gameObject.SetActive(stars >= 3);
		imageStar4.gameObject.SetActive(stars >= 4);

		imageStar1.rectTransform.anchoredPosition = GetStarAnchoredPosition(1, stars);
		imageStar2.rectTransform.anchoredPosition = GetStarAnchoredPosition(2, stars);
		imageStar3.rectTransform.anchoredPosition = GetStarAnchoredPosition(3, stars);
		imageStar4.rectTransform.anchoredPosition = GetStarAnchoredPosition(4, stars);
	}

	private void ShowCheckmarkComplete()
	{
		imageCheck.gameObject.SetActive(true);
		rectTransformPanelIcon.localScale = Vector3.one;
		imageCheck.fillAmount = 1;
	}

	private void ClickReplace(EpicButton btn)
	{
		if (onClickReplace != null) {
			onClickReplace(this, ClickReplaceConfirm);
		}
	}

	public void ClickReplaceConfirm()
	{
		StartCoroutine(ChallengesUIManager.instance.ReplaceChallenge(challenge));
	}

	private Vector2 GetStarAnchoredPosition(int star, int maxStars)
	{
		// Centres maxStars stars on the panel. With 3 stars and a width of 100, startX is -100, so
		// stars 1 to 3 sit at -100, 0 and +100 from the panel's anchored position. Stars past
		// maxStars land further right, but ShowStars hides them.
		float startX = -((maxStars / 2f - 0.5f) * _starPixelWidth);
		float dX = startX + ((star - 1) * _starPixelWidth);
		return new Vector2(rectTransformPanelStars.anchoredPosition.x + dX, rectTransformPanelStars.anchoredPosition.y);
	}
}
