/*
 * Shows the player's scrap total in a HUD label. Awake publishes the static instance, subscribes
 * to scrap changes and new-game loads, then closes the panel; a new game resets its position and
 * reopens it. Close and Open toggle the whole GameObject, while Show and Hide only change the
 * CanvasGroup alpha.
 */
using UnityEngine;
using TMPro;

public class ScrapUIManager : MonoBehaviour
{
    public TextMeshProUGUI textScrap;
    public CanvasGroup canvasGroup;

    private static ScrapUIManager _instance;

    public static ScrapUIManager instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;
        Beast.onScrapChange += HandleEvent_Beast_ScrapChange;
        LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;
        Close();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        Show();
    }

    public void Show()
    {
        canvasGroup.alpha = 1f;
    }

    public void Hide()
    {
        canvasGroup.alpha = 0f;
    }

    private void HandleEvent_Beast_ScrapChange(int newScrap, int oldScrap)
    {
        // The whole label is rebuilt from newScrap on every change, as the ScrapGlow sprite
        // followed by the comma-formatted amount.
        textScrap.text = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.ScrapGlow) + EpicUtils.AddCommas(newScrap);
    }

    private void HandleLoad_NewGame()
    {
        ResetPosition();
        Open();
    }

    /// <summary>
    /// Shifts the panel straight down by the info header's pixel height so it sits beneath the
    /// header, and resets x to 0.
    /// </summary>
    public void MoveDown()
    {
        var height = UITools.GetRectTransformPixelSize(InfoHeaderUIManager.instance.GetComponent<RectTransform>()).height;
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -height);
    }

    public void ResetPosition()
    {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }
}
