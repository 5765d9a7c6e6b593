using UnityEngine;

/// <summary>
/// Title and description shown beside the sad robot.
/// </summary>
public class Layout_PlinkSad_Params : LayoutParams {

    public string title;
    public string description;

    public Layout_PlinkSad_Params(string title, string description) {
        this.title = title;
        this.description = description;
    }
}
