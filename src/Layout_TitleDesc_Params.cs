using UnityEngine;

/// <summary>
/// Title and description with the background style they are shown on.
/// </summary>
public class Layout_TitleDesc_Params : LayoutParams {

    public string title;
    public string description;
    public Layout_TitleDesc.BackgroundStyle backgroundStyle;

    public Layout_TitleDesc_Params(string title, string description, Layout_TitleDesc.BackgroundStyle backgroundStyle) {
        this.title = title;
        this.description = description;
        this.backgroundStyle = backgroundStyle;
    }
}
