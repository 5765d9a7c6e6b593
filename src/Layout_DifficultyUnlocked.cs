/*
 * Shows a difficulty-unlocked notice with a title, beast name and head icon, the unlocked
 * difficulty and mode details. The close button hands the click to NotificationUIManager, and
 * setup copies the fields from Layout_DifficultyUnlocked_Params.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Layout_DifficultyUnlocked : Layout {

    public EpicButton btnClose;
    public Image imageIcon;
    public TextMeshProUGUI textBeastName;
    public TextMeshProUGUI textModeDetails;
    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textDifficultyUnlocked;

    protected override void Awake() {
        base.Awake();

        btnClose.onClick += ClickClose;
    }

    public override void SetupLayoutParams(LayoutParams layoutParams) {
        base.SetupLayoutParams(layoutParams);

        // The cast throws InvalidCastException if another params type is passed in.
        Layout_DifficultyUnlocked_Params p = (Layout_DifficultyUnlocked_Params)layoutParams;

        textTitle.text = p.title;
        textBeastName.text = p.beastName;
        imageIcon.sprite = p.spriteBeastHead;
        textDifficultyUnlocked.text = p.difficultyUnlocked;
        textModeDetails.text = p.modeDetails;
    }

    private void ClickClose(EpicButton btn) {
        NotificationUIManager.instance.ClickClose(btn);
    }
}
