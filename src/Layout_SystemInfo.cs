/*
 * Puts the params' text into one field; the close button, wired once in Awake, forwards taps to
 * the shared notification manager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Notice listing the device details. Closing is handed to NotificationUIManager.
/// </summary>
public class Layout_SystemInfo : Layout {

    public EpicButton btnClose;
    public TextMeshProUGUI textInfo;

    protected override void Awake() {
        base.Awake();

        btnClose.onClick += ClickClose;
    }

    public override void SetupLayoutParams(LayoutParams layoutParams) {
        base.SetupLayoutParams(layoutParams);

        // A params object of any other type makes this cast throw.
        Layout_SystemInfo_Params p = (Layout_SystemInfo_Params)layoutParams;

        textInfo.text = p.info;
    }

    private void ClickClose(EpicButton btn) {
        NotificationUIManager.instance.ClickClose(btn);
    }
}
