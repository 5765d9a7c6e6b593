using UnityEngine;

/// <summary>
/// Values for one Layout_PlinkChat bubble. The offset is a fraction of the screen size.
/// </summary>
public class Layout_PlinkChat_Params : LayoutParams {

    public bool tapAnywhereToClose;
    public string text;
    public Vector2 offsetPercentOfScreen;
    public Layout_PlinkChat.PlinkEmotion plinkEmotion;
    public string continueText;

    public Layout_PlinkChat_Params(bool tapAnywhereToClose, string text, Vector2 offsetPercentOfScreen, Layout_PlinkChat.PlinkEmotion plinkEmotion, string continueText) {
        this.tapAnywhereToClose = tapAnywhereToClose;
        this.text = text;
        this.offsetPercentOfScreen = offsetPercentOfScreen;
        this.plinkEmotion = plinkEmotion;
        this.continueText = continueText;
    }
}
