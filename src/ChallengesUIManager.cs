using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Singleton screen with the player's challenge rank and the three current challenges. Open can
/// complete the full challenges (stars, rank up, BioBits and the rank's prize crate). Opened as a
/// menu it has a close button and replace buttons; opened in the loading overlay it slides in
/// with the overlay and leaves through SlideOutClose.
/// </summary>
public class ChallengesUIManager : MonoBehaviour {

    private const float Slide_In_Seconds = 0.5f;
    private const float Slide_Out_Seconds = 0.75f;
    private const float Record_Fade_In_Seconds = 0.3f;
    private const float Rank_Up_Seconds = 1.0f;

    /// <summary>
    /// Indexed by (int)Challenge.Category, so the order must match that enum.
    /// </summary>
    public Sprite[] challengeIcons;

    public GameObject disablerLoader;
    public RectTransform rectTransformPanel;
    public EpicButton btnClose;

    [Header("Rank")]
    public TextMeshProUGUI textRank;
    public TextMeshProUGUI textRankTitle;
    public TextMeshProUGUI textStars;
    public Image imageStarsProgress;
    public TextMeshProUGUI textNextPrize;
    public TextMeshProUGUI textRankUp;

    [Header("Challenges")]
    public ChallengeUIRecord challengeRecord1;
    public ChallengeUIRecord challengeRecord2;
    public ChallengeUIRecord challengeRecord3;

    private bool _isInteractive;
    private bool _isCompleting;

    private static ChallengesUIManager _instance;
    public static ChallengesUIManager instance { get { return _instance; } }

    private void Awake() {
        _instance = this;

        btnClose.onClick += ClickClose;

        Close();
    }

    private void Update() {
        if (!_isInteractive || _isCompleting || !Input.GetKeyDown(KeyCode.Escape)) {
            return;
        }

        // Escape closes only the topmost window, so it is left to any overlay showing above.
        if (ConfirmUIManager.instance.gameObject.activeInHierarchy
            || ShopUIManager.instance.gameObject.activeInHierarchy
            || OpenCrateUIManager.instance.gameObject.activeInHierarchy
            || DisablerGlobalUIManager.instance.gameObject.activeInHierarchy
            || NotificationUIManager.instance.gameObject.activeInHierarchy) {
            return;
        }

        Close();
    }

    /// <summary>
    /// completeChallenges turns full challenges into stars and rank (game over, the loading
    /// overlay, and the header outside a battle). interactive shows the close and replace buttons
    /// and keeps the screen open until the player closes it. slideIn slides the panel in, as the
    /// loading overlay does. The routine ends once the screen is shown and the completions are done.
    /// </summary>
    public IEnumerator Open(bool completeChallenges, bool interactive, bool slideIn) {
        gameObject.SetActive(true);
        _isInteractive = interactive;
        disablerLoader.SetActive(interactive);
        btnClose.gameObject.SetActive(false);
        textRankUp.gameObject.SetActive(false);

        ShowRank();
        ShowChallenges();

        if (slideIn) {
            yield return UITools.SlideElementRoutine(rectTransformPanel, new Vector2(0, -Screen.height), Vector2.zero, Slide_In_Seconds);
        } else {
            rectTransformPanel.anchoredPosition = Vector2.zero;
        }

        if (completeChallenges) {
            yield return StartCoroutine(CompleteFullChallengesRoutine());
        }

        // The close button appears only after every completion, so a prize cannot be skipped.
        btnClose.gameObject.SetActive(interactive);
    }

    public void Close() {
        gameObject.SetActive(false);
    }

    public IEnumerator SlideOutClose() {
        yield return UITools.SlideElementRoutine(rectTransformPanel, rectTransformPanel.anchoredPosition, new Vector2(0, -Screen.height), Slide_Out_Seconds);
        Close();
    }

    /// <summary>
    /// The BioBits were charged by the confirm dialog. The challenge is swapped without stars,
    /// and the new one fades into the same row.
    /// </summary>
    public IEnumerator ReplaceChallenge(Challenge challenge) {
        int index = ChallengeManager.instance.GetActiveChallenges().IndexOf(challenge);
        if (index < 0) {
            Debug.LogWarning("Attempting to replace a challenge that is not active: " + challenge.id);
            yield break;
        }

        ChallengeManager.instance.CompleteChallenge(challenge, false);

        ChallengeUIRecord record = GetRecord(index);
        ShowChallenge(record, index);
        yield return UITools.FadeElementRoutine(record.canvasGroup, Record_Fade_In_Seconds, 0f, 1f);
    }

    private IEnumerator CompleteFullChallengesRoutine() {
        _isCompleting = true;

        List<Challenge> activeChallenges = ChallengeManager.instance.GetActiveChallenges();
        for (int i = 0; i < activeChallenges.Count; i++) {
            Challenge challenge = activeChallenges[i];
            if (challenge.progress < challenge.requiredCount) {
                continue;
            }

            // The row shows its checkmark before its stars are counted.
            yield return new EpicUtils.WaitForRealSeconds(ChallengeUIRecord.Checkmark_Fill_Seconds);

            int rankBefore = ChallengeManager.instance.challengeRank;
            ChallengeManager.instance.CompleteChallenge(challenge, true);
            AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.ChallengeStar);
            ShowRank();

            if (ChallengeManager.instance.challengeRank > rankBefore) {
                yield return StartCoroutine(RankUpRoutine());
            }

            // The completed challenge's slot now holds its replacement.
            ChallengeUIRecord record = GetRecord(i);
            ShowChallenge(record, i);
            yield return UITools.FadeElementRoutine(record.canvasGroup, Record_Fade_In_Seconds, 0f, 1f);
        }

        _isCompleting = false;
    }

    /// <summary>
    /// Every rank gives BioBits_Per_Rank_Up BioBits; ranks with a prize (ChallengeManager's
    /// currentPrize for the new rank) also give that crate. Interactive screens open the crate in
    /// front and wait for it; the overlay grants it without the animation.
    /// </summary>
    private IEnumerator RankUpRoutine() {
        AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.ChallengeRankUp);
        PlayerManager.instance.totalBioBits += ChallengeManager.BioBits_Per_Rank_Up;

        Crate.Tier prize = ChallengeManager.instance.currentPrize;
        string rankUpText = "Rank Up! " + GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit_RankUp) + "+" + EpicUtils.AddCommas(ChallengeManager.BioBits_Per_Rank_Up);
        if (prize != Crate.Tier.None) {
            rankUpText += " + " + prize + " Crate";
        }
        textRankUp.gameObject.SetActive(true);
        textRankUp.text = rankUpText;

        yield return new EpicUtils.WaitForRealSeconds(Rank_Up_Seconds);

        if (prize != Crate.Tier.None) {
            Crate prizeCrate = new Crate(prize);
            prizeCrate.Open(_isInteractive);
            while (OpenCrateUIManager.instance.gameObject.activeInHierarchy) {
                yield return null;
            }
        }
    }

    private void ShowRank() {
        ChallengeManager manager = ChallengeManager.instance;

        string rank = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.IconRank) + "Rank " + manager.displayRank;
        // From the second prestige on, the prestige count is shown beside the rank.
        if (manager.prestigeRank > 0) {
            rank += "  " + GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.IconPrestige) + manager.prestigeRank;
        }
        textRank.text = rank;
        textRankTitle.text = manager.activeTitle;

        // Example: 2 of 4 stars fills half the bar.
        textStars.text = manager.challengeStars + " / " + manager.starsPerRank;
        imageStarsProgress.fillAmount = Mathf.Clamp01(manager.challengeStars / (float)manager.starsPerRank);

        Crate.Tier nextPrize = manager.nextPrize;
        string reward = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.BioBit) + EpicUtils.AddCommas(ChallengeManager.BioBits_Per_Rank_Up);
        if (nextPrize != Crate.Tier.None) {
            reward += " + " + nextPrize + " Crate";
        }
        textNextPrize.text = "Rank " + manager.nextDisplayRank + ": " + reward;
    }

    private void ShowChallenges() {
        for (int i = 0; i < 3; i++) {
            ShowChallenge(GetRecord(i), i);
        }
    }

    private void ShowChallenge(ChallengeUIRecord record, int index) {
        List<Challenge> activeChallenges = ChallengeManager.instance.GetActiveChallenges();
        if (index >= activeChallenges.Count) {
            record.gameObject.SetActive(false);
            return;
        }

        record.gameObject.SetActive(true);
        record.canvasGroup.alpha = 1f;
        record.SetupChallenge(activeChallenges[index], index);

        // Replacing costs BioBits through a confirm dialog, so it is offered only on the menu.
        if (!_isInteractive) {
            record.btnReplace.gameObject.SetActive(false);
        }
    }

    private ChallengeUIRecord GetRecord(int index) {
        switch (index) {
            case 0: return challengeRecord1;
            case 1: return challengeRecord2;
            default: return challengeRecord3;
        }
    }

    private void ClickClose(EpicButton btn) {
        Close();
    }
}
