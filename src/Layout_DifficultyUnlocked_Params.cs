/*
 * Settings read by Layout_DifficultyUnlocked: the text values and the beast head sprite, all set
 * once by the constructor.
 */
using UnityEngine;

public class Layout_DifficultyUnlocked_Params : LayoutParams {

    public string title;
    public string beastName;
    public Sprite spriteBeastHead;
    public string difficultyUnlocked;
    public string modeDetails;

    public Layout_DifficultyUnlocked_Params(string title, string beastName, Sprite spriteBeastHead, string difficultyUnlocked, string modeDetails) {
        this.title = title;
        this.beastName = beastName;
        this.spriteBeastHead = spriteBeastHead;
        this.difficultyUnlocked = difficultyUnlocked;
        this.modeDetails = modeDetails;
    }
}
