/*
 * Keeps one dimming overlay that menus claim through AttachTo, which reparents it under them, sets
 * body and header alpha and pushes the menu onto a stack. When the overlay is disabled,
 * FindNewParent walks that stack from the top, popping menus that are destroyed or whose parent is
 * inactive. It then flags the first surviving menu's DisablerLoaderUIManager to reattach at end of
 * frame.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class DisablerDynamicUIManager : MonoBehaviour 
{
    public const float Alpha_Body_Default = 0.88f;
    public const float Alpha_Header_Default = 0.82f;

    public RectTransform rectTransform;
    public Image imageBody;
    public Image imageHeader;

    /// <summary>
    /// Menus the overlay has been attached to, most recent on top.
    /// </summary>
    Stack <RectTransform> _menuStack;

    static DisablerDynamicUIManager _instance;
    public static DisablerDynamicUIManager instance { get { return _instance; } }

    void Awake()
    {
        _instance = this;
        _menuStack = new Stack<RectTransform>();
        Close();
    }

    void OnDisable()
    {
        // Every deactivation starts the search for an earlier menu to return to.
        FindNewParent();
    }

    public void Open(float bodyAlpha = Alpha_Body_Default, float headerAlpha = Alpha_Header_Default)
    {
        Color colorBody = imageBody.color;
        colorBody.a = bodyAlpha;
        imageBody.color = colorBody;

        Color colorHeader = imageHeader.color;
        colorHeader.a = headerAlpha;
        imageHeader.color = colorHeader;

        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);

    }

    public void AttachTo(RectTransform parentRectTransform, float alphaHeaderOverride, float alphaBodyOverride, bool pushOnStack = true)
    {
        // Requests from an inactive menu are ignored entirely: no reparenting, no push, no
        // opening.
        if (!parentRectTransform.gameObject.activeInHierarchy)
        {
            return;
        }

        rectTransform.SetParent(parentRectTransform);
        rectTransform.localScale = Vector3.one;

        if (pushOnStack)
        {
            _menuStack.Push(parentRectTransform);
        }

        // An override of zero or below falls back to the default, e.g. 0 gives a body alpha of
        // 0.88.
        float alphaBody = (alphaBodyOverride > 0) ? alphaBodyOverride : Alpha_Body_Default;
        float alphaHeader = (alphaHeaderOverride > 0) ? alphaHeaderOverride : Alpha_Header_Default;

        Open(alphaBody, alphaHeader);
    }

    void FindNewParent()
    {
        if(_menuStack.Count > 0)
        {
            RectTransform rtAttached = _menuStack.Peek();
            // A destroyed menu is popped too, so the search goes on to an earlier one.
            if(rtAttached == null)
            {
                _menuStack.Pop();
                FindNewParent();
            }
            else
            {
                // Each stacked RectTransform needs a parent, and a DisablerLoaderUIManager on its
                // own object; a menu whose parent is inactive counts as closed and is popped.
                GameObject parentGO = rtAttached.transform.parent.gameObject;

                if (!parentGO.activeInHierarchy)
                {
                    _menuStack.Pop();
                    FindNewParent();
                }
                else
                {
                    rtAttached.gameObject.GetComponent<DisablerLoaderUIManager>().attachEndOfFrame = true;
                }
            }
        }
    }
}
