/*
 * Shows the pause button only during play. Awake subscribes to static pause, load, wave and beast
 * events. It opens on wave start, tutorial start and revive, and closes on give up, new game load,
 * last enemy killed, death and final death. Pressing the button raises onClickPause, which
 * PauseUIManager listens to in order to open its panel.
 */
using UnityEngine;

public class OptionsUIManager : MonoBehaviour {

  public EpicButton btnPause;

  public delegate void OptionsUIEvent();
  /// <summary>
  /// Static, so listeners outlive any one instance; it is null-checked before being raised.
  /// </summary>
  public static OptionsUIEvent onClickPause;

  //INSTANCE
  private static OptionsUIManager _instance = null;
  public static OptionsUIManager instance {
    get {
      return _instance;
    }
  }

  private void Awake() {
    _instance = this;

    btnPause.onClick += ClickPause;

    PauseUIManager.onClickGiveUp += HandleClick_Settings_Quit;

    LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;

    WaveManager.onTutorialStart += HandleEvent_Wave_TutorialStart;
    WaveManager.onWaveStart += HandleEvent_WaveStart;
    WaveManager.onLastEnemyKilled += HandleEvent_Wave_LastEnemyKilled;
    Beast.onDeath += HandleEvent_Beast_Death;
    Beast.onRevive += HandleEvent_Beast_Revive;
    Beast.onFinalDeath += HandleEvent_Beast_FinalDeath;

    // Starts hidden until a wave or tutorial begins.
    Close();
  }


  public void Open() {
    gameObject.SetActive(true);
  }

  public void Close() {
    gameObject.SetActive(false);
  }


  //EVENT
  private void ClickPause(EpicButton btn) {
    if (onClickPause != null) onClickPause();
  }


  //EVENTS
  private void HandleLoad_NewGame() {
    Close();
  }

  private void HandleClick_Settings_Quit() {
    Close();
  }

  private void HandleEvent_WaveStart(int currentWave)  {
    Open();
  }

  private void HandleEvent_Wave_TutorialStart(int wave) {
    Open();
  }

  private void HandleEvent_Wave_LastEnemyKilled(bool forcedWaveOver) {
    Close();
  }

  private void HandleEvent_Beast_Death() {
    Close();
  }

  private void HandleEvent_Beast_Revive() {
    Open();
  }

  private void HandleEvent_Beast_FinalDeath() {
    Close();
  }

}
