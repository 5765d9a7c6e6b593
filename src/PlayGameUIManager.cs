/*
 * Difficulty picker for one beast. Open sets the title and head sprite and enables each difficulty
 * button from the beast's unlock state and completed difficulty. A click on an enabled button
 * raises onDifficultySelect and closes the picker. Survival first goes through a confirm dialog,
 * which calls ConfirmPlaySurvival. A click on a disabled button shows a popup telling the player
 * how to unlock it. Escape closes the picker only when the confirm, shop, disabler and
 * notification panels are all inactive.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PlayGameUIManager : MonoBehaviour {

  public GameObject disablerLoader;
  public Image imageBeastHead;
  public TextMeshProUGUI textTitle;

  public EpicButton btnClose;

  [Header("Difficulty Buttons")]
  public EpicButtonDifficulty btnNormal;
  public EpicButtonDifficulty btnHard;
  public EpicButtonDifficulty btnInsane;
  public EpicButtonDifficulty btnSurvival;

  [Header("Survival")]
  public TextMeshProUGUI textPrice;

  [Header("Scrap")]
  public TextMeshProUGUI textNormalScrap;
  public TextMeshProUGUI textHardScrap;
  public TextMeshProUGUI textInsaneScrap;
  public TextMeshProUGUI textSurvivalScrap;

  public delegate void DifficultySelectEvent(EpicConstants.Difficulty difficulty);
  /// <summary>
  /// Static and null-checked, and raised before the picker closes.
  /// </summary>
  public static DifficultySelectEvent onDifficultySelect;

  private bool _initialized = false;



  //INSTANCE
  private static PlayGameUIManager _instance = null;
  public static PlayGameUIManager instance {
    get {
      return _instance;
    }
  }

  private void Awake() {
    _instance = this;

    btnNormal.onClick += ClickDifficulty;
    btnHard.onClick += ClickDifficulty;
    btnInsane.onClick += ClickDifficulty;
    btnSurvival.onClick += ClickDifficulty;

    btnNormal.onDisabledClick += ClickDisabledDifficulty;
    btnHard.onDisabledClick += ClickDisabledDifficulty;
    btnInsane.onDisabledClick += ClickDisabledDifficulty;
    btnSurvival.onDisabledClick += ClickDisabledDifficulty;

    btnClose.onClick += ClickClose;

    Close();
  }



  private void Update() {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      // With any of these four panels active, Escape leaves this picker open.
      if (
        !ConfirmUIManager.instance.gameObject.activeInHierarchy && 
        !ShopUIManager.instance.gameObject.activeInHierarchy &&
        !DisablerGlobalUIManager.instance.gameObject.activeInHierarchy &&
        !NotificationUIManager.instance.gameObject.activeInHierarchy
      ) {
        Close();
      }
    }
  }
      


  //EVENTS
  private void ClickClose(EpicButton btn) {
    Close();
  }

  private void ClickDifficulty(EpicButton btn) {
    // The cast is valid because Awake subscribes only the four EpicButtonDifficulty buttons.
    EpicButtonDifficulty btnDifficulty = (EpicButtonDifficulty)btn;

    //SURVIVAL MESSAGE
    if (btnDifficulty.difficulty == EpicConstants.Difficulty.Survival) {
      // The picker stays open until the dialog calls ConfirmPlaySurvival.
      ConfirmUIManager.instance.OpenConfirm_Survival(ConfirmPlaySurvival);
    } else {
      if (onDifficultySelect != null) onDifficultySelect(btnDifficulty.difficulty);
      Close();
    }
  }

  private void ClickDisabledDifficulty(EpicButton btn) {
    EpicButtonDifficulty btnDifficulty = (EpicButtonDifficulty)btn;

    // Each message matches a rule in Open: Normal needs the beast unlocked, Hard needs Normal
    // completed, and Insane and Survival need Hard completed.
    switch (btnDifficulty.difficulty) {
      case EpicConstants.Difficulty.Normal:
        PopupUIManager.instance.CreateDisabledPopup("Unlock beast first!", null, 3f);
        break;
      case EpicConstants.Difficulty.Hard:
        PopupUIManager.instance.CreateDisabledPopup("Escape on Normal to unlock Hard mode!", null, 3f);
        break;
      case EpicConstants.Difficulty.Insane:
        PopupUIManager.instance.CreateDisabledPopup("Escape on Hard to unlock Insane mode!", null, 3f);
        break;
      case EpicConstants.Difficulty.Survival:
        PopupUIManager.instance.CreateDisabledPopup("Escape on Hard to unlock Survival mode!", null, 3f);
        break;
    }
  }

  /// <summary>
  /// Raises the Survival selection and closes, like the direct path for the other difficulties.
  /// </summary>
  public void ConfirmPlaySurvival() {
    if (onDifficultySelect != null) onDifficultySelect(EpicConstants.Difficulty.Survival);
    Close();
  }



  //DATA
  public void Open(BeastData beastData, Sprite spriteBeastHead) {
    gameObject.SetActive(true);
    disablerLoader.SetActive(true);

    //INITIALIZE GO
    if (!_initialized) {
      // The one-time shift is 0.93 of the head height, so a 100 px head moves the title 93 px to
      // the right.
      float headSize = UITools.GetRectTransformPixelSize(imageBeastHead.gameObject.GetComponent<RectTransform>()).height;
      UITools.Shift(textTitle.gameObject, 0.93f * headSize, 0);

      _initialized = true;
    }

    textTitle.text = beastData.beastName;
    imageBeastHead.sprite = spriteBeastHead;
    
    // A locked beast disables all four buttons, and the debug flag cannot override that.
    btnNormal.interactable = beastData.isUnlocked;
    // Compares enum values by order. A beast that has completed only Normal gets Hard but not
    // Insane or Survival.
    btnHard.interactable = beastData.isUnlocked && ((beastData.difficultyComplete >= EpicConstants.Difficulty.Normal) || EpicDebug.Unlock_All_Difficulties);
    btnInsane.interactable = beastData.isUnlocked && ((beastData.difficultyComplete >= EpicConstants.Difficulty.Hard) || EpicDebug.Unlock_All_Difficulties);
    btnSurvival.interactable = beastData.isUnlocked && ((beastData.difficultyComplete >= EpicConstants.Difficulty.Hard) || EpicDebug.Unlock_All_Difficulties);
  }


  //LOGIC
  public void Close() {
    gameObject.SetActive(false);
  }

}
