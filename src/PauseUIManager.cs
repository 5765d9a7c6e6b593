/*
 * Pause panel opened by OptionsUIManager.onClickPause that shows the current wave name and raises
 * onOpen. Continue closes it at once, and Give Up closes it only after ConfirmUIManager calls
 * GiveUpConfirm back. Each of these closes with a broadcast and then raises its own event. Awake
 * hides it without broadcasting, and OnDestroy removes the static subscription so a destroyed
 * panel is not called.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PauseUIManager : MonoBehaviour {
  
  public TextMeshProUGUI textWaveInfo;
  public EpicButton btnContinueEscape;
  public EpicButton btnGiveUp;

  public delegate void PauseUIEvent();
  public static PauseUIEvent onOpen;
  public static PauseUIEvent onClose;
  public static PauseUIEvent onClickGiveUp;
  public static PauseUIEvent onClickContinue;

  //INSTANCE
  private static PauseUIManager _instance = null;
  public static PauseUIManager instance {
    get {
      return _instance;
    }
  }

  private void Awake() {
    _instance = this;

    btnContinueEscape.onClick += ClickContinueEscape;
    btnGiveUp.onClick += ClickGiveUp;
    OptionsUIManager.onClickPause += HandleClick_Options_Pause;

    // No broadcast, so listeners get no onClose at startup.
    Close(false);
  }

  private void OnDestroy() {
    OptionsUIManager.onClickPause -= HandleClick_Options_Pause;
  }


  public void Close(bool broadcast) {
    gameObject.SetActive(false);

    // Listeners hear onClose only when broadcast is true.
    if (broadcast && onClose != null) onClose();
  }

  public void Open() {
    gameObject.SetActive(true);

    textWaveInfo.text = WaveManager.instance.currentWaveName;

    if (onOpen != null) onOpen();
  }



  private void ClickGiveUp(EpicButton btn) {
    // Nothing closes here; the panel stays open until the confirm dialog calls GiveUpConfirm.
    ConfirmUIManager.instance.OpenConfirmGiveUp(GiveUpConfirm);
  }

  public void GiveUpConfirm() {
    // onClose is raised before onClickGiveUp, so listeners see the panel closed before the give-up
    // event.
    Close(true);

    if (onClickGiveUp != null) onClickGiveUp();
  }

  private void ClickContinueEscape(EpicButton btn) {
    Close(true);

    if (onClickContinue != null) onClickContinue();
  }



  private void HandleClick_Options_Pause() {
    Open();
  }

}
