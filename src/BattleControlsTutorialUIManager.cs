/*
 * Drives the glows that point the player at each attack control during the tutorial, as a
 * singleton that starts hidden and opens when a new game loads. Wave and game events clear all
 * four glows and then light the one for the current tutorial step. The upper-left glow lights on
 * enable once the start-game tutorial has been shown. Upper-right, lower-left and lower-right
 * follow as one, two and three enemies die.
 */
using UnityEngine;
using TMPro;

public class BattleControlsTutorialUIManager : MonoBehaviour
{
	#region Inspector Fields
	public GameObject tutorialGlowUL;
	public GameObject tutorialGlowLL;
	public GameObject tutorialGlowUR;
	public GameObject tutorialGlowLR;
	public GameObject panelRight;
	public GameObject panelLeft;
	#endregion

	#region Public Fields
	public static BattleControlsTutorialUIManager instance { get { return _instance; } }
	#endregion

	#region Private Fields
	static BattleControlsTutorialUIManager _instance;
	#endregion

	#region MonoBehaviour Methods

	void Awake ()
	{
		_instance = this;
		WaveManager.onTutorialProgressChange += HandleEvent_WaveManager_TutorialProgressChange;
		WaveManager.onWaveStart += HandleEvent_WaveManager_WaveStart;
		GameManager.onGameOver += HandleEvent_GameManager_GameOver;
		LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;
		Close();
	}

	void OnEnable ()
	{
		InitTutorial();
	}

	#endregion

	#region Public Methods

	public void Open ()
	{
		gameObject.SetActive(true);
	}

	public void Close ()
	{
		gameObject.SetActive(false);
	}

	#endregion

	#region Private Methods

	void HandleEvent_GameManager_GameOver (bool didPlayerWin)
	{
		// Glows are cleared before closing because DisableTutorial does nothing once the object is
		// inactive.
		DisableTutorial();
		Close();
	}

	void HandleLoad_NewGame ()
	{
		Open();
	}

	void HandleEvent_WaveManager_TutorialProgressChange (int deadEnemies)
	{
		// Progress that arrives while the active beast is dead leaves the glows as they are.
		if (!GameManager.instance.isActiveBeastAlive) {
			return;
		}
		DisableTutorial();
		switch (deadEnemies) {
			case 1:
				tutorialGlowUR.GetComponent<Animator>().SetBool("isActive", true);
				break;
			case 2:
				tutorialGlowLL.GetComponent<Animator>().SetBool("isActive", true);
				break;
			case 3:
				tutorialGlowLR.GetComponent<Animator>().SetBool("isActive", true);
				break;
			// At four deaths every glow stays off.
			case 4:
				break;
		}
	}

	void HandleEvent_WaveManager_WaveStart (int wave)
	{
		DisableTutorial();
	}

	void InitTutorial ()
	{
		DisableTutorial();
		if (TutorialManager.instance.WasTutorialShown(TutorialManager.Tutorial.StartGame)) {
			tutorialGlowUL.GetComponent<Animator>().SetBool("isActive", true);
		}
	}

	void DisableTutorial ()
	{
		// While the object is inactive in the hierarchy no animator is touched, so glows can only
		// be reset while the panel is shown.
		if (!gameObject.activeInHierarchy) {
			return;
		}
		tutorialGlowUL.GetComponent<Animator>().SetBool("isActive", false);
		tutorialGlowUR.GetComponent<Animator>().SetBool("isActive", false);
		tutorialGlowLL.GetComponent<Animator>().SetBool("isActive", false);
		tutorialGlowLR.GetComponent<Animator>().SetBool("isActive", false);
	}
	#endregion
}
