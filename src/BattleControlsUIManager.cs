/*
 * Turns touch and keyboard input into beast attack and power events, raising the static
 * onAttackClick with a direction or onBeastPowerClick for listeners elsewhere. Each of the four
 * attack buttons is gated by its interactable state and by a shared flag that AttackDelayRoutine
 * holds after every accepted attack. Wave manager events decide which buttons are interactable:
 * the tutorial opens them one at a time as enemies die, a wave start opens all four, and game over
 * closes them. The power button's mask and countdown text are driven from outside through
 * UpdateBeastPowerButtonMask.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BattleControlsUIManager : MonoBehaviour
{
	#region Inspector Fields
	public TextMeshProUGUI textBeastPowerCooldown;
	public EpicButton btnBeastPower;
	public EpicButton btnUpperLeft;
	public EpicButton btnLowerLeft;
	public EpicButton btnUpperRight;
	public EpicButton btnLowerRight;
	public Image maskBeastPower;
	public GameObject panelRight;
	public GameObject panelLeft;
	#endregion

	#region Events
	public delegate void BattleControlAttackUIEvent (EpicConstants.BeastDirection direction);
	public static BattleControlAttackUIEvent onAttackClick;

	public delegate void BattleControlPowerUIEvent ();
	public static BattleControlPowerUIEvent onBeastPowerClick;
	#endregion

	#region Public Fields
	public static BattleControlsUIManager instance { get { return _instance; } }
	#endregion

	#region Private Fields
	static BattleControlsUIManager _instance;
	/// <summary>
	/// True from an accepted attack until AttackDelayRoutine finishes; while it is set, every
	/// attack click is ignored.
	/// </summary>
	bool _attackDisabled;
	IEnumerator _attackDelayRoutine;
	#endregion

	#region MonoBehaviour Methods

	void Awake ()
	{
		_instance = this;
        btnBeastPower.onPointerDown += ClickBeastPower;
        btnUpperLeft.onPointerDown += ClickUpperLeft;
        btnUpperRight.onPointerDown += ClickUpperRight;
        btnLowerLeft.onPointerDown += ClickLowerLeft;
        btnLowerRight.onPointerDown += ClickLowerRight;
        LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;
        WaveManager.onTutorialProgressChange += HandleEvent_WaveManager_TutorialProgressChange;
		WaveManager.onWaveStart += HandleEvent_WaveManager_WaveStart;
		WaveManager.onTutorialStart += HandleEvent_WaveManager_TutorialStart;
		GameManager.onGameOver += HandleEvent_GameManager_GameOver;
		Close();
	}

	void HandleLoad_NewGame ()
	{
		Open();
	}

	void Update ()
	{
		if (LoadingDoorsUIManager.instance.interfaceDisabled) {
			return;
		}
		// The else-if chain handles at most one key per frame, with Space taking precedence over
		// the attack keys. Presses go through the buttons, so the same interactable and delay
		// checks apply as for touch.
		if (Input.GetKeyDown(KeyCode.Space)) {
			btnBeastPower.SimulatePointerDown();
		} else if (Input.GetKeyDown(KeyCode.J)) {
			btnUpperRight.SimulatePointerDown();
		} else if (Input.GetKeyDown(KeyCode.N)) {
			btnLowerRight.SimulatePointerDown();
		} else if (Input.GetKeyDown(KeyCode.F)) {
			btnUpperLeft.SimulatePointerDown();
		} else if (Input.GetKeyDown(KeyCode.V)) {
			btnLowerLeft.SimulatePointerDown();
		}
	}
	#endregion

	#region Public Methods

	public void ClickBeastPower (EpicButton btn)
	{
		if (!btn.interactable) {
			return;
		}
		if (onBeastPowerClick != null) {
			onBeastPowerClick();
		}
		if (WaveManager.instance.isTutorialWave) {
			// clicking the super power will show the rest of the controls.
			EnableAttackButtons();
		}
	}

	public void ClickUpperLeft (EpicButton btn)
	{
        if (!btnUpperLeft.interactable) {
            return;
        }
        if (_attackDisabled) {
			return;
		}
		// StartCoroutine runs the routine up to its first yield at once, so _attackDisabled is
		// already true before any onAttackClick listener runs.
		_attackDelayRoutine = AttackDelayRoutine();
		StartCoroutine(_attackDelayRoutine);
		if (onAttackClick != null) {
			onAttackClick(EpicConstants.BeastDirection.UpperLeft);
		}
	}

	public void ClickLowerLeft (EpicButton btn)
	{
        if (!btnLowerLeft.interactable) {
            return;
        }
        if (_attackDisabled) {
			return;
		}
		_attackDelayRoutine = AttackDelayRoutine();
		StartCoroutine(_attackDelayRoutine);
		if (onAttackClick != null) {
			onAttackClick(EpicConstants.BeastDirection.LowerLeft);
		}
	}

	public void ClickUpperRight (EpicButton btn)
	{
        if (!btnUpperRight.interactable) {
            return;
        }
        if (_attackDisabled) {
			return;
		}
		_attackDelayRoutine = AttackDelayRoutine();
		StartCoroutine(_attackDelayRoutine);
		if (onAttackClick != null) {
			onAttackClick(EpicConstants.BeastDirection.UpperRight);
		}
	}

	public void ClickLowerRight (EpicButton btn)
	{
        if (!btnLowerRight.interactable) {
            return;
        }
        if (_attackDisabled) {
			return;
		}
		_attackDelayRoutine = AttackDelayRoutine();
		StartCoroutine(_attackDelayRoutine);
		if (onAttackClick != null) {
			onAttackClick(EpicConstants.BeastDirection.LowerRight);
		}
	}

	public void Close ()
	{
		gameObject.SetActive(false);
	}

	public void Open ()
	{
		// Closing stops the attack delay before it clears the flag, so opening clears it.
		_attackDisabled = false;
		gameObject.SetActive(true);
	}

	public void UpdateBeastPowerButtonMask (float cooldownPercentLeft, float cooldown)
	{
		maskBeastPower.fillAmount = cooldownPercentLeft;
		// The button becomes usable only once the cooldown fraction reaches zero.
		btnBeastPower.interactable = (cooldownPercentLeft <= 0);
		// During a tutorial wave, a cooldown still at its full length shows no number.
		if (WaveManager.instance.isTutorialWave && cooldownPercentLeft == 1) {
			textBeastPowerCooldown.text = string.Empty;
			return;
		}
		if (cooldown > 1) {
			// Above one second only whole seconds are shown, rounded up.
			string nextString = Mathf.CeilToInt(cooldown).ToString();
			if (textBeastPowerCooldown.text != nextString) { //only set string value when different
				textBeastPowerCooldown.text = nextString;
			}
		} else if (cooldown > 0) {
			textBeastPowerCooldown.text = cooldown.ToString("0.#");
		} else {
			if (textBeastPowerCooldown.text != string.Empty) {
				textBeastPowerCooldown.text = string.Empty;
			}
		}
	}
	#endregion

	#region Private Methods

	void HandleEvent_GameManager_GameOver (bool didPlayerWin)
	{
		DisableAttackButtons();
	}

	void HandleEvent_WaveManager_TutorialStart (int wave)
	{
		DisableAttackButtons();
		// The power button is locked and only upper-left is opened, so the tutorial starts with a
		// single control.
		btnBeastPower.interactable = false;
		btnUpperLeft.interactable = true;
	}

	void HandleEvent_WaveManager_TutorialProgressChange (int deadEnemies)
	{
		// Each step closes all four attack buttons and reopens just the next one: upper-right
		// after one death, lower-left after two, lower-right after three. At four none remain
		// open, and any other count changes nothing.
		switch (deadEnemies) {
			case 1:
				DisableAttackButtons();
				btnUpperRight.interactable = true;
				break;
			case 2:
				DisableAttackButtons();
				btnLowerLeft.interactable = true;
				break;
			case 3:
				DisableAttackButtons();
				btnLowerRight.interactable = true;
				break;
			case 4:
				DisableAttackButtons();
				break;
			default:
				break;
		}
	}

	void HandleEvent_WaveManager_WaveStart (int wave)
	{
		EnableAttackButtons();
	}

	void DisableAttackButtons ()
	{
		btnUpperLeft.interactable = false;
		btnLowerLeft.interactable = false;
		btnUpperRight.interactable = false;
		btnLowerRight.interactable = false;
	}

	void EnableAttackButtons ()
	{
		btnUpperLeft.interactable = true;
		btnLowerLeft.interactable = true;
		btnUpperRight.interactable = true;
		btnLowerRight.interactable = true;
	}

	IEnumerator AttackDelayRoutine ()
	{
		_attackDisabled = true;
		// With no active beast class the routine never yields, so it clears the flag within the
		// same StartCoroutine call and attacks are not delayed.
		if (GameManager.instance.activeBeastClass != null) {
			yield return new EpicUtils.WaitForRealSeconds(Beast.Attack_Delay);
		}
		_attackDisabled = false;
	}
	#endregion
}
