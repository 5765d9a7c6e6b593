/*
 * Relays clicks on the beasts and mutations hub tabs to static events that other code subscribes
 * to, and shows the bar when the loading doors raise the beasts load, hiding it for a new game.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Analytics;

public class NavigationUIManager : MonoBehaviour
{
    public delegate void NavigationUIEvent();

    public EpicButton btnBeasts;
    public EpicButton btnShop;
    public EpicButton btnMutations;

    public static NavigationUIEvent onClickBeasts;
    public static NavigationUIEvent onClickMutations;

    private static NavigationUIManager _instance;
    public static NavigationUIManager instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;

        btnBeasts.onClick += ClickBeasts;
        btnMutations.onClick += ClickMutations;

        LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;
        LoadingDoorsUIManager.onLoadBeasts += HandleLoad_Beasts;

        // The shop button is grouped with the other tabs here but gets no click handler in this
        // class.
        btnBeasts.SetGroup(EpicButton.BtnGroups.GameHubTabs);
        btnMutations.SetGroup(EpicButton.BtnGroups.GameHubTabs);
        btnShop.SetGroup(EpicButton.BtnGroups.GameHubTabs);

        // Starts hidden until the beasts load event opens it.
        Close();
    }

    private void Open()
    {
        gameObject.SetActive(true);
    }

    private void Close()
    {
        gameObject.SetActive(false);
    }

    private void ClickBeasts(EpicButton btn)
    {
        // The null check skips the call when nothing is subscribed, since invoking a null delegate
        // throws.
        if (onClickBeasts != null)
        {
            onClickBeasts();
        }
    }
    private void ClickMutations(EpicButton btn)
    {
        if (onClickMutations != null)
        {
            onClickMutations();
        }
    }

    private void HandleLoad_NewGame()
    {
        Close();
    }
    private void HandleLoad_Beasts()
    {
        Open();
    }
}
