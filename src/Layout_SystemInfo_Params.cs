using UnityEngine;

/// <summary>
/// The info text is shown as given, so the caller formats it.
/// </summary>
public class Layout_SystemInfo_Params : LayoutParams {

    public string info;

    public Layout_SystemInfo_Params(string info) {
        this.info = info;
    }
}
