using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The mutation revealed from a crate, with the DNA bar that counts the new drops in.
/// </summary>
public class MutationIconUI_OpenCrate : MonoBehaviour {

    private const float Bar_Animation_Seconds = 0.5f;

    public Image imageIcon;
    public Image imageFrame;
    public TextMeshProUGUI textLevel;
    public GameObject panelNew;
    public GameObject panelProgress;
    public Image imageProgressBar;
    public TextMeshProUGUI textProgress;

    private int _barCount;
    private int _barRequired;
    private IEnumerator _barAnimationRoutine;

    public void Setup(Mutation m) {
        imageIcon.sprite = MutationManager.instance.GetIconById(m.mutId, MutationManager.IconStyle.Unlocked);
        imageFrame.color = Mutation.GetRarityColor(m.rarity);

        if (m.maxLevel <= 1) {
            textLevel.text = string.Empty;
        } else {
            textLevel.text = m.isMaxed ? "MAX" : "Lv " + m.currentLevel;
        }
    }

    /// <summary>
    /// A required count of 0 means the mutation is maxed, and the bar shows full.
    /// </summary>
    public void UpdateBarProgress(int count, int required) {
        _barCount = count;
        _barRequired = required;
        ShowBar(count);
    }

    /// <summary>
    /// Counts the drops into the bar over half a second of real time. Example: 2 of 4 with 2
    /// drops rises 2, 3, 4 and ends full.
    /// </summary>
    public void AnimateProgress(int drops) {
        StopBarAnimation();
        _barAnimationRoutine = AnimateProgressRoutine(_barCount, _barCount + drops);
        StartCoroutine(_barAnimationRoutine);
    }

    public void StopBarAnimation() {
        if (_barAnimationRoutine != null) {
            StopCoroutine(_barAnimationRoutine);
            _barAnimationRoutine = null;
        }
    }

    private IEnumerator AnimateProgressRoutine(int fromCount, int toCount) {
        float startTime = Time.realtimeSinceStartup;
        float percent = 0f;
        while (percent < 1f) {
            percent = Mathf.Clamp01((Time.realtimeSinceStartup - startTime) / Bar_Animation_Seconds);
            ShowBar(Mathf.RoundToInt(Mathf.Lerp(fromCount, toCount, percent)));
            yield return null;
        }
        _barCount = toCount;
        _barAnimationRoutine = null;
    }

    private void ShowBar(int count) {
        if (_barRequired <= 0) {
            imageProgressBar.fillAmount = 1f;
            textProgress.text = "MAX";
            return;
        }
        imageProgressBar.fillAmount = Mathf.Clamp01(count / (float)_barRequired);
        textProgress.text = count + "/" + _barRequired;
    }
}
