using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A title and a description on a normal or an error background. Closing is handed to
/// NotificationUIManager.
/// </summary>
public class Layout_TitleDesc : Layout {

    public EpicButton btnClose;
    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textDescription;
    public GameObject imageBackgroundNormal;
    public GameObject imageBackgroundError;

    public enum BackgroundStyle {
        Normal,
        Error
    }

    protected override void Awake() {
        base.Awake();

        btnClose.onClick += ClickClose;
    }

    public override void SetupLayoutParams(LayoutParams layoutParams) {
        base.SetupLayoutParams(layoutParams);

        Layout_TitleDesc_Params p = (Layout_TitleDesc_Params)layoutParams;

        textTitle.text = p.title;
        textDescription.text = p.description;

        // Exactly one background shows.
        imageBackgroundNormal.SetActive(p.backgroundStyle == BackgroundStyle.Normal);
        imageBackgroundError.SetActive(p.backgroundStyle == BackgroundStyle.Error);
    }

    private void ClickClose(EpicButton btn) {
        NotificationUIManager.instance.ClickClose(btn);
    }
}
