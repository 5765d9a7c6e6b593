using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// A title over an image. The image spans the params' vertical anchors of its parent. Closing is
/// handed to NotificationUIManager.
/// </summary>
public class Layout_TitleImage : Layout {

    public EpicButton btnClose;
    public TextMeshProUGUI textTitle;
    public Image image;

    protected override void Awake() {
        base.Awake();

        btnClose.onClick += ClickClose;
    }

    public override void SetupLayoutParams(LayoutParams layoutParams) {
        base.SetupLayoutParams(layoutParams);

        Layout_TitleImage_Params p = (Layout_TitleImage_Params)layoutParams;

        textTitle.text = p.title;
        image.sprite = p.sprite;

        RectTransform imageRect = image.rectTransform;
        imageRect.anchorMin = new Vector2(imageRect.anchorMin.x, p.imageAnchorMinY);
        imageRect.anchorMax = new Vector2(imageRect.anchorMax.x, p.imageAnchorMaxY);
    }

    private void ClickClose(EpicButton btn) {
        NotificationUIManager.instance.ClickClose(btn);
    }
}
