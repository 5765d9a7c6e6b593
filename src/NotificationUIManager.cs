/*
 * Shows one notification panel at a time, built from a list of layout objects, an optional arrow
 * pointing at a UI element, and a callback to run when it closes. ShowNotification moves the focus
 * object under the loader and remembers its parent and sibling index. It then places and turns the
 * arrow, turns on the layout chosen by enum index, and hands that layout its parameters. Close
 * undoes the move, resets the arrow, hides every layout and the manager itself, then runs the
 * stored callback. ClickClose is the way in from a button, and it closes only when a layout is
 * active and does not block clicks.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationUIManager : MonoBehaviour {

  
  /// <summary>
  /// Held by ShowNotification and invoked at most once, by Close.
  /// </summary>
  public delegate void CallFunctionOnClose();
	
  [Header("Layouts")]
  public List<GameObject> layoutList;


  /// <summary>
  /// Above_07 and Above_10 shift the arrow up by 0.07 and 0.10 of screen height, and the Right_05
  /// styles shift it right by 0.05 of screen height.
  /// </summary>
  public enum ArrowStyle	{
    None    = 0,
    Above   = 1, Below     = 2,
    Left    = 3, Right     = 4,

    Above_07 = 5, Above_10 = 6,

    Right_05_Above_02 = 7, Right_05_Below_02 = 8
  }

  public enum LayoutStyle  {
    /// <summary>
    /// None is -1 and is handled before any indexing, because GetLayoutObject would read index -1.
    /// </summary>
    None = -1,
    Style_PlinkChat = 0,
    Style_SystemInfo,
    Style_PlinkSad,

    Style_DifficultyUnlocked,

    Style_TitleImage,
    Style_TitleDesc,

    Style_EmptyDisabler,

    Style_PromoDetails
  }

  /// <summary>
  /// Chooses which flag ShowNotification sets on closeBtn; None sets neither flag.
  /// </summary>
  public enum NotificationCloseMode  {
    None = 0,
    Click,
    PointerDown
  }

  public GameObject loaderFocusObject;
  public GameObject panelArrow;


  private CallFunctionOnClose _callFunctionOnClose;

  private RectTransform _rectTransformFocusObject;
  /// <summary>
  /// Captured before reparenting, because SetParent moves the object to the end of its new parent's
  /// children.
  /// </summary>
  private int _focusObjectSiblingIndex;
  /// <summary>
  /// Left null when the focus object is not reparented, which tells Close and ShowNotification that
  /// there is nothing to move back.
  /// </summary>
  private RectTransform _rectTransformOriginalParent;

  private RectTransform _rectTransformLoaderFocusObject;
  private RectTransform _rectTransformPanelArrow;

  /// <summary>
  /// Null whenever no layout is shown, and ClickClose ignores clicks in that state.
  /// </summary>
  private Layout _activeLayout;


  //INSTANCE
  private static NotificationUIManager _instance = null;
  /// <summary>
  /// Set in Awake, so it is null before this object's Awake has run.
  /// </summary>
  public static NotificationUIManager instance {
    get {
      return _instance;
    }
  }


  private void Awake() {
    _instance = this;

    panelArrow.SetActive(false);

    _rectTransformLoaderFocusObject = loaderFocusObject.GetComponent<RectTransform>();
    _rectTransformPanelArrow = panelArrow.GetComponent<RectTransform>();
    // Sized from the screen, so a 1920x1080 screen gives a 384x108 arrow.
    _rectTransformPanelArrow.sizeDelta = new Vector2(Screen.width * 0.2f, Screen.height * 0.1f);

    // At this point there is no focus object and no callback, so this only hides the panel.
    Close();
  }

  private void Open() {
    gameObject.SetActive(true);
  }

  public void Close() {
    // Both checks are needed, because a focus object shown without reparenting has no parent
    // recorded and must stay where it is.
    if (_rectTransformFocusObject != null && _rectTransformOriginalParent != null) {
      _rectTransformFocusObject.SetParent(_rectTransformOriginalParent, true);
      // Restores the original order among siblings, which SetParent alone would leave at the end.
      _rectTransformFocusObject.transform.SetSiblingIndex(_focusObjectSiblingIndex);
    }
    ResetArrow();

    _rectTransformFocusObject = null;
    _rectTransformOriginalParent = null;

    HideAllLayouts();
    gameObject.SetActive(false);
    // Cleared before the call, so it runs once and a callback that shows another notification keeps its own.
    CallFunctionOnClose callFunctionOnClose = _callFunctionOnClose;
    _callFunctionOnClose = null;
    if (callFunctionOnClose != null) callFunctionOnClose();
  }



  //NOTIFICATIONS
  public void ShowSimpleNotification(LayoutStyle layoutStyle, LayoutParams layoutParams, CallFunctionOnClose callFunctionOnClose = null) {
    // No focus object and no arrow, and a click closes the panel.
    ShowNotification(null, null, ArrowStyle.None, layoutStyle, layoutParams, callFunctionOnClose, NotificationCloseMode.Click, true);
  }

  public void ShowSimpleNotificationDark(LayoutStyle layoutStyle, LayoutParams layoutParams, CallFunctionOnClose callFunctionOnClose = null) {
    ShowNotification(null, null, ArrowStyle.None, layoutStyle, layoutParams, callFunctionOnClose, NotificationCloseMode.Click, true);
  }

  public void ShowTitleDescNotification(string title, string description, Layout_TitleDesc.BackgroundStyle color) {
    // The error sound plays after the panel is built, and only for the Error background.
    ShowNotification(null, null, ArrowStyle.None, LayoutStyle.Style_TitleDesc, new Layout_TitleDesc_Params(title, description, color), null, NotificationCloseMode.Click, true);

    if (color == Layout_TitleDesc.BackgroundStyle.Error)  {
      AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.Error);
    }
  }

  /// <summary>
  /// The focus object is required whenever arrowOrientation is not None, because the arrow is
  /// placed at its world position. When reparentFocusObject is false, the object is only used for
  /// that position and is never moved.
  /// </summary>
  public void ShowNotification(GameObject focusObject, EpicButton closeBtn, ArrowStyle arrowOrientation, LayoutStyle layoutStyle, LayoutParams layoutParams, CallFunctionOnClose callFunctionOnClose, NotificationCloseMode closeMode = NotificationCloseMode.Click, bool reparentFocusObject = true) {
    //INITIAL SETUP
    Open();
    // An earlier focus object still moved goes back first, so Close restores only this one.
    if (_rectTransformFocusObject != null && _rectTransformOriginalParent != null) {
      _rectTransformFocusObject.SetParent(_rectTransformOriginalParent, true);
      _rectTransformFocusObject.transform.SetSiblingIndex(_focusObjectSiblingIndex);
    }
    _rectTransformFocusObject = null;
    _rectTransformOriginalParent = null;
    if (focusObject != null) {
      _rectTransformFocusObject = focusObject.GetComponent<RectTransform>();

      // The world position is kept (true), so the object stays in place on screen while it renders
      // under the loader.
      if (reparentFocusObject) {
        _rectTransformOriginalParent = _rectTransformFocusObject.transform.parent.gameObject.GetComponent<RectTransform>();
        _focusObjectSiblingIndex = _rectTransformFocusObject.transform.GetSiblingIndex();
        _rectTransformFocusObject.SetParent(_rectTransformLoaderFocusObject, true);
      }
    }

    if (closeBtn != null) {
      if (closeMode == NotificationCloseMode.Click) {
        // Only sets a flag on the button and never clears it.
        closeBtn.closeTutorialOnClick = true;
      } else if (closeMode == NotificationCloseMode.PointerDown) {
        closeBtn.closeTutorialOnPointerDown = true;
      }
    }

    //ARROW
    if (arrowOrientation != ArrowStyle.None) {
      panelArrow.SetActive(true);
      // Clears the scale, rotation and shift left from the previous arrow before the cases below
      // apply their own.
      ResetArrow();
      _rectTransformPanelArrow.anchoredPosition = EpicUtils.ConvertWorldPositionToLocal_Rect(_rectTransformFocusObject.position, _rectTransformPanelArrow);

      switch (arrowOrientation) {
        case ArrowStyle.Above: {
          _rectTransformPanelArrow.localScale = Vector3.one;
          _rectTransformPanelArrow.localEulerAngles = Vector3.zero;
          break;
        }
        case ArrowStyle.Above_07: {
          _rectTransformPanelArrow.localScale = Vector3.one;
          _rectTransformPanelArrow.localEulerAngles = Vector3.zero;
          UITools.Shift(_rectTransformPanelArrow, 0, Screen.height * 0.07f);
          break;
        }
        case ArrowStyle.Above_10: {
          _rectTransformPanelArrow.localScale = Vector3.one;
          _rectTransformPanelArrow.localEulerAngles = Vector3.zero;
          UITools.Shift(_rectTransformPanelArrow, 0, Screen.height * 0.10f);
          break;
        }
        case ArrowStyle.Below: {
          // Below flips the arrow with a negative y scale instead of rotating it.
          _rectTransformPanelArrow.localScale = new Vector3(1, -1, 1);
          _rectTransformPanelArrow.localEulerAngles = Vector3.zero;
          break;
        }
        case ArrowStyle.Left: {
          _rectTransformPanelArrow.localScale = Vector3.one;
          // Left and Right rotate the arrow by +90 and -90 degrees around z.
          _rectTransformPanelArrow.localEulerAngles = new Vector3(0, 0, 90);
          break;
        }
        case ArrowStyle.Right: {
          _rectTransformPanelArrow.localScale = Vector3.one;
          _rectTransformPanelArrow.localEulerAngles = new Vector3(0, 0, -90);
          break;
        }
        case ArrowStyle.Right_05_Above_02: {
          _rectTransformPanelArrow.localScale = Vector3.one;
          _rectTransformPanelArrow.localEulerAngles = Vector3.zero;
          // The horizontal offset is also taken from Screen.height, so at 1080 px high the arrow
          // moves 54 right and 21.6 up.
          UITools.Shift(_rectTransformPanelArrow, Screen.height * 0.05f, Screen.height * 0.02f);
          break;
        }
        case ArrowStyle.Right_05_Below_02: {
          _rectTransformPanelArrow.localScale = new Vector3(1, -1, 1);
          _rectTransformPanelArrow.localEulerAngles = Vector3.zero;
          UITools.Shift(_rectTransformPanelArrow, Screen.height * 0.05f, Screen.height * -0.02f);
          break;
        }
      }
    } else {
      panelArrow.SetActive(false);
    }

    //MAIN LAYOUT
    if (layoutStyle == LayoutStyle.None) {
      HideAllLayouts();
    } else {
      HideAllLayouts();

      GameObject layoutObj = GetLayoutObject(layoutStyle);
      layoutObj.SetActive(true);
      _activeLayout = layoutObj.GetComponent<Layout>();
      // The params object must be of the type the chosen layout expects, such as
      // Layout_TitleDesc_Params for Style_TitleDesc.
      _activeLayout.SetupLayoutParams(layoutParams);
    }

    // Set last; a callback from an earlier notification that was never closed is replaced here
    // without being run.
    _callFunctionOnClose = callFunctionOnClose;
  }


  //HELPERS
  private void HideAllLayouts() {
    foreach (GameObject layout in layoutList) {
      layout.SetActive(false);
    }
    // Clearing this makes ClickClose ignore clicks once the layouts are hidden.
    _activeLayout = null;
  }

  private GameObject GetLayoutObject(LayoutStyle layoutStyle) {
    return layoutList[(int)layoutStyle];
  }

  /// <summary>
  /// Returns the arrow to zero position, no rotation and unit scale.
  /// </summary>
  private void ResetArrow() {
    _rectTransformPanelArrow.anchoredPosition = Vector2.zero;
    _rectTransformPanelArrow.localEulerAngles = Vector3.zero;
    _rectTransformPanelArrow.localScale = Vector3.one;
  }



  //EVENTS
  public void ClickClose(EpicButton btn) {
    if (_activeLayout == null) return;
    // A blocking layout handles the click itself and the panel stays open.
    if (_activeLayout.blockClicks) {
      _activeLayout.HandleBlockedClick();
      return;
    }

    Close();
  }

}
