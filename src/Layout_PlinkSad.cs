using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The sad robot with a title and description, used for failed purchases and ads. Closing is
/// handed to NotificationUIManager.
/// </summary>
public class Layout_PlinkSad : Layout {

    public EpicButton btnClose;
    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textDescription;

    protected override void Awake() {
        base.Awake();

        btnClose.onClick += ClickClose;
    }

    public override void SetupLayoutParams(LayoutParams layoutParams) {
        base.SetupLayoutParams(layoutParams);

        Layout_PlinkSad_Params p = (Layout_PlinkSad_Params)layoutParams;

        textTitle.text = p.title;
        textDescription.text = p.description;
    }

    private void ClickClose(EpicButton btn) {
        NotificationUIManager.instance.ClickClose(btn);
    }
}
