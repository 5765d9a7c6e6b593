/*
 * Shows a confirm dialog that offers to resume a saved game, start a new one, or close. Awake
 * hooks the three buttons to handlers, and SetupConfirmLayoutParams fills the title, description
 * and icon from a ConfirmLayout_ResumeGame_Params. Each handler first closes the confirm UI, then
 * the resume and new-game handlers pass control to BeastsUIManager.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmLayout_ResumeGame : ConfirmLayout
{
    [Header("Text")]
    public TextMeshProUGUI textTitle;
    public FontSizer_TMP textDesc_Sizer;

    [Header("Icon")]
    public Image imageBeastHead;

    [Header("Buttons")]
    public EpicButton btnResumeGame;
    public EpicButton btnStartNewGame;
    public EpicButton btnClose;

    protected override void Awake()
    {
        base.Awake();

        btnStartNewGame.onClick += ClickStartNewGame;
        btnResumeGame.onClick += ClickResumeGame;
        btnClose.onClick += ClickClose;
    }

    public override void SetupConfirmLayoutParams(ConfirmLayoutParams confirmLayoutParams)
    {
        base.SetupConfirmLayoutParams(confirmLayoutParams);

        // The hard cast throws InvalidCastException if any other ConfirmLayoutParams subtype is
        // passed, so callers must build this exact params class.
        ConfirmLayout_ResumeGame_Params convertedParams = (ConfirmLayout_ResumeGame_Params)confirmLayoutParams;
        textTitle.text = convertedParams.title;
        // The description goes through the sizer's UpdateText rather than a direct text
        // assignment.
        textDesc_Sizer.UpdateText(convertedParams.description);
        imageBeastHead.sprite = convertedParams.spriteBeastHead;
    }

    private void ClickStartNewGame(EpicButton btn)
    {
        // The dialog is closed before the next step starts.
        ConfirmUIManager.instance.Close();
        BeastsUIManager.instance.ClickPlayProceed();
    }
    private void ClickResumeGame(EpicButton btn)
    {
        ConfirmUIManager.instance.Close();
        BeastsUIManager.instance.ConfirmContinueSave();
    }
    private void ClickClose(EpicButton btn)
    {
        ConfirmUIManager.instance.Close();
    }
}

/// <summary>
/// Holds the values that SetupConfirmLayoutParams copies into the dialog's title, description and
/// icon.
/// </summary>
public class ConfirmLayout_ResumeGame_Params : ConfirmLayoutParams
{
    public Sprite spriteBeastHead;
    public string title;
    public string description;

    public ConfirmLayout_ResumeGame_Params(Sprite spriteBeastHead, string title, string description) {
        this.spriteBeastHead = spriteBeastHead;
        this.title = title;
        this.description = description;
    }
}
