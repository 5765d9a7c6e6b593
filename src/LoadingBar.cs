using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Horizontal load bar: the fill image shows the given fraction.
/// </summary>
public class LoadingBar : MonoBehaviour {

    public Image imageFill;

    /// <summary>
    /// Takes a fraction from 0 to 1; values outside are clamped. 0.5 fills half the bar.
    /// </summary>
    public void SetPercent(float percent) {
        imageFill.fillAmount = Mathf.Clamp01(percent);
    }
}
