/*
 * Shows how far the current wave has gone by stretching the bar image's anchorMax.x to the share
 * of enemies killed. Awake subscribes to the wave, new-game and game-over events, then deactivates
 * the object until a new game loads. Each wave start hides the bar for final and tutorial waves,
 * or resets it to empty and shows it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaveProgressUIManager : MonoBehaviour {
	public Image imageProgressBar;

	private static WaveProgressUIManager _instance;
	public static WaveProgressUIManager instance { get { return _instance; } }

	void Awake () {
		_instance = this;

		WaveManager.onWaveStart += HandleEvent_WaveManager_WaveStart;
		WaveManager.onWaveProgressChange += HandleEvent_WaveManager_WaveProgressChange;
		LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;
		GameManager.onGameOver += HandleEvent_GameManager_GameOver;

		Close ();
	}

	public void Close() {
		gameObject.SetActive (false);
	}

	void Open() {
		gameObject.SetActive (true);
	}

	void HandleLoad_NewGame() {
		Open ();
		HideProgressBar ();
	}

	void HandleEvent_GameManager_GameOver (bool didPlayerWin) {
	}

	void HandleEvent_WaveManager_WaveStart (int wave) {
		if (WaveManager.instance.isFinalWave || WaveManager.instance.isTutorialWave) {
			HideProgressBar ();
		} else {
			ResetWaveProgress ();
			ShowProgressBar ();
		}
		
	}

	void HandleEvent_WaveManager_WaveProgressChange (int deadEnemies, int totalEnemies) {
		float waveProgressPercent = (float)deadEnemies / (float)totalEnemies;
		// The bar trails the true share by 0.02, clamped to 0..1. For example, 5 of 10 dead gives
		// 0.48, and a share of 1 gives 0.98.
		Vector2 newMax = new Vector2 (Mathf.Clamp01(waveProgressPercent - 0.02f), imageProgressBar.GetComponent<RectTransform> ().anchorMax.y);
		imageProgressBar.GetComponent<RectTransform> ().anchorMax = newMax;
	}

	void ShowProgressBar() {
		imageProgressBar.enabled = true;
	}

	void HideProgressBar() {
		imageProgressBar.enabled = false;
	}

	void ResetWaveProgress() {
		// Passing 0 of 1 gives -0.02, which clamps to 0 and leaves an empty bar.
		HandleEvent_WaveManager_WaveProgressChange (0, 1);
	}
}
