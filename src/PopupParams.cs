using UnityEngine;

/// <summary>
/// Everything one popup needs. PopupUIManager fills it and hands it to Popup.SetParams. Unset
/// fields keep their defaults: Text type, Normal loader, no fade and scaled time.
/// </summary>
public class PopupParams {

    /// <summary>
    /// Each type has its own prefab in PopupUIManager.
    /// </summary>
    public enum PopupType {
        Text,
        TextOnBackground,
        TextYellow,
        Scrap,
        LargeScrap,
        ScrapBonus,
        Damage,
        Critical,
        Rampage,
        PauseCountdown,
        WaveOver
    }

    /// <summary>
    /// The parent the popup is spawned under; High draws above the normal loader.
    /// </summary>
    public enum PopupLoader {
        Normal,
        High
    }

    public PopupType popupType = PopupType.Text;
    public PopupLoader popupLoader = PopupLoader.Normal;
    public string msg = string.Empty;
    public Vector3 worldPosition = Vector3.zero;
    public float percentOfScreenWidth;
    public float percentOfScreenHeight;
    /// <summary>
    /// Seconds the popup stays fully shown, before any fade-out.
    /// </summary>
    public float durationSeconds = 1f;
    public bool fadeOut;
    public float fadeOutDuration;
    /// <summary>
    /// Real time keeps the popup running while Time.timeScale is 0.
    /// </summary>
    public bool useRealTime;
}
