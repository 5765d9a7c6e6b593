/*
 * Runs the battle's wave loop: it picks the current and next areas, sizes each wave, spawns
 * enemies in timed bursts from a coroutine, counts kills and raises static events when a wave
 * starts, progresses or ends. The usual order is UpdateNextWave to advance the wave number and
 * areas, then PrepareForNextWave to reset counters, roll the spawn and health bot totals and load
 * assets, then StartWave to launch spawning. Enemy deaths arrive through Enemy.onDeath, bump the
 * dead count and run CheckForEndOfWave. That either raises onLastEnemyKilled or, in the tutorial,
 * chains straight into wave one. Beast death and revive pause and resume the spawner, and final
 * death stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake stores each new instance in the static _instance, so the most recently awakened one is
/// what instance returns.
/// </summary>
public class WaveManager : MonoBehaviour {
	public delegate void WaveEvent(int wave);
	public delegate void WaveOverEvent(bool forcedWaveOver);
	public delegate void WaveProgressEvent(int deadEnemies, int totalEnemies);
	public delegate void TutorialProgressEvent(int deadEnemies);
	public delegate void EnemySpawnEvent();

	public const int Tutorial_Wave = 0;
	public const int First_Wave = 1;
	public const int Final_Wave = 9;
	public const int Survival_End_Mutations_Wave = 12;

	//Member variables
	private IEnumerator _enemySpawnRoutine;
	/// <summary>
	/// Maps an enemy type to whether its first appearance still earns the extra spawn delays; an
	/// entry is set to false once that type has been chosen.
	/// </summary>
	private Dictionary<EnemyManager.EnemyType, bool> _firstEnemyTracker;

	private Area _previousArea;
	private Area _currentArea;
	private Area _nextArea;
	private int _currentWave;
	private int _enemiesToSpawnThisWave;
	private bool _isWaveOver;

	private int _currentSpawnedEnemies;
	private int _currentDeadEnemies;
	/// <summary>
	/// Counts spawns made with isAutoSpawn false, which are added to the rolled wave size in both
	/// the progress event and the end-of-wave check.
	/// </summary>
	private int _manuallySpawnedEnemyCount; //NOTE: This variable specifically is used to track tutorial spawns. DO NOT use for anything else.

	/// <summary>
	/// Burst size drops by one per spawn; at zero or below, the spawner waits _currentBurstDelay
	/// and rerolls both values in UpdateBurstData.
	/// </summary>
	private float _currentBurstDelay;
	private float _currentBurstSize;

	/// <summary>
	/// One-off extra waits around the next spawn, set when a new enemy type is chosen and reset to
	/// 0 right after that spawn.
	/// </summary>
	private float _preSpawnDelayIncrease;
	private float _postSpawnDelayIncrease;

	/// <summary>
	/// Live enemies per type, raised on spawn and lowered on death, and compared against per-type
	/// caps in CanSpawnMoreOfEnemyType.
	/// </summary>
	private Dictionary<EnemyManager.EnemyType, int> _currentEnemyCount;
	private int _healthBotsLeftThisWave;
	/// <summary>
	/// Auto spawns left before a health bot is due; it drops on each auto spawn, can go below zero
	/// and is rerolled after each health bot.
	/// </summary>
	private int _spawnsTilHealthEnemy;

	//Tutorial vars
	private GameObject _enemyTutorialUL;
	private GameObject _enemyTutorialUR;
	private GameObject _enemyTutorialLL;
	private GameObject _enemyTutorialLR;
	private GameObject _enemyTutorialDestroyed;

	private GameObject _enemyScientistUL;
	private GameObject _enemyScientistUR;
	private GameObject _enemyScientistLL;
	private GameObject _enemyScientistLR;

	//Public Event objects
	public static WaveEvent onWaveStart;
	public static WaveEvent onTutorialStart;
	public static WaveOverEvent onLastEnemyKilled;
	public static WaveProgressEvent onWaveProgressChange;
	public static TutorialProgressEvent onTutorialProgressChange;
	public static EnemySpawnEvent onEnemySpawn;

	//Properties
	private static WaveManager _instance;

	/// <summary>
	/// While true, the spawner holds before its next spawn and keeps repeating its post-spawn wait.
	/// </summary>
	private bool areSpawnsPaused { get; set; }

	public static WaveManager instance {
		get { return _instance; }
	}

	/// <summary>
	/// The stored value is never changed by the debug overrides. For example, a stored 42 with a
	/// wave-one override of 10 reads as 10 on wave 1 and as 42 on the campaign final wave.
	/// </summary>
	public int enemiesToSpawnThisWave {
		get {
			int numEnemiesToSpawn = _enemiesToSpawnThisWave;
			if (EpicDebug.Wave_One_Unit_Count_Override > 0 && currentWave == First_Wave) {
				numEnemiesToSpawn = EpicDebug.Wave_One_Unit_Count_Override;
			} else if (EpicDebug.All_Waves_Unit_Count_Override > 0 && currentWave >= First_Wave && isFinalWave == false) {
				numEnemiesToSpawn = EpicDebug.All_Waves_Unit_Count_Override;
			}
			return numEnemiesToSpawn;
		}
		set { _enemiesToSpawnThisWave = value; }
	}

	public int healthBotsLeftThisWave {
		get { return _healthBotsLeftThisWave; }
		set { _healthBotsLeftThisWave = value; }
	}

	/// <summary>
	/// Trace for Normal wave 1 with 40 enemies: below 32 spawned the base is 0.7 scaled by
	/// spawned/30 clamped to 0..1, so 0 spawned gives 1.4 and 15 spawned gives 1.4 - 0.35 = 1.05.
	/// From 32 on it is 0.6, and the result is then randomized between 75% and 125%.
	/// </summary>
	private float currentSpawnDelay {
		get {
			float delay = 0.6f;

			if (currentWave == First_Wave && GameManager.instance.currentDifficulty == EpicConstants.Difficulty.Normal) {
				if (_currentSpawnedEnemies < enemiesToSpawnThisWave * 0.8f) {
					delay = 0.7f;

					float spawnPercentage = _currentSpawnedEnemies / (enemiesToSpawnThisWave * 0.75f);
					spawnPercentage = Mathf.Clamp01(spawnPercentage);

					delay = (2.0f * delay) - (delay * spawnPercentage);
				}
			}
			delay = EpicRandom.Range(delay * 0.75f, delay * 1.25f);
			Mathf.Clamp(delay, 0.2f, 2f);
			return delay;
		}
	}

	public int currentWave {
		get { return _currentWave; }
		private set { _currentWave = value; }
	}

	/// <summary>
	/// The tutorial reports as wave one. Survival shows "Wave N", campaign wave one shows
	/// "Containment", and later waves show the current area's name.
	/// </summary>
	public string currentWaveName {
		get {
			int waveNumber = (currentWave == Tutorial_Wave) ? First_Wave : currentWave;
			
			if (GameManager.instance.isSurvivalMode) {
				return "Wave " + waveNumber;
			}
			return (waveNumber == First_Wave) ? "Containment" : currentArea.name;
		}
	}

	public Area previousArea {
		get { return _previousArea; }
		private set { _previousArea = value; }
	}

	public Area currentArea {
		get { return _currentArea; }
		private set { _currentArea = value; }
	}

	public Area nextArea {
		get { return _nextArea; }
		private set { _nextArea = value; }
	}

	public bool isFinalWave {
		// A final wave exists only outside survival, so survival waves past 9 never match.
		get { return currentWave == Final_Wave && !GameManager.instance.isSurvivalMode; }
	}

	public bool isTutorialWave {
		get { return currentWave == Tutorial_Wave; }
	}

	public Area tutorialArea {
		get { return AreaManager.instance.GetAreaById(Area.AreaId.Tutorial); }
	}

	/// <summary>
	/// Survival picks a random survival area for the current wave; any difficulty not listed yields
	/// null.
	/// </summary>
	public Area firstArea {
		get {
			switch (GameManager.instance.currentDifficulty) {
				case EpicConstants.Difficulty.Normal:
					return AreaManager.instance.GetAreaById(Area.AreaId.BeastBinEasy);
				case EpicConstants.Difficulty.Hard:
					return AreaManager.instance.GetAreaById(Area.AreaId.BeastBinHard);
				case EpicConstants.Difficulty.Insane:
					return AreaManager.instance.GetAreaById(Area.AreaId.BeastBinInsane);
				case EpicConstants.Difficulty.Survival:
					return AreaManager.instance.GetRandomSurvivalArea(currentWave);
			}
			return null;
		}
	}

	/// <summary>
	/// Setting this fires the progress events. Outside the tutorial onWaveProgressChange gets the
	/// dead count and the auto plus manual total, even on a reset to 0. In the tutorial it fires
	/// only on a real change, and the 2nd and 4th kills also trigger popups.
	/// </summary>
	public int currentDeadEnemies {
		get { return _currentDeadEnemies; }
		private set {
			int originalValue = _currentDeadEnemies;
			_currentDeadEnemies = value;

			if (!isTutorialWave) {
				if (onWaveProgressChange != null) {
					onWaveProgressChange(value, enemiesToSpawnThisWave + _manuallySpawnedEnemyCount);
				}
			} else if (onTutorialProgressChange != null && originalValue != value) {
				if (value == 2) {
					PopupUIManager.instance.DestroyPopups(); //Clean up attack damage popup after second kill
				}
				if (value == 4) {
					TutorialManager.instance.ShowBeastPowerTutorial(); //Show power popup after 4th kill
				}
				onTutorialProgressChange(value);
			}
		}
	}

	/// <summary>
	/// True in survival from wave 12 onward.
	/// </summary>
	public bool isPastMutationChoices {
		get { return GameManager.instance.isSurvivalMode && currentWave >= Survival_End_Mutations_Wave; }
	}

	#region Lifecycle
	/// <summary>
	/// The spawner enumerator is created here once and later run by DelayedSpawnEnemiesRoutine. A
	/// finished or stopped enumerator cannot restart, so EndWaveSpawns replaces it.
	/// </summary>
	private void Awake() {
		_instance = this;

		//Hook into events
		LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;
		LoadingDoorsUIManager.onLoadBeasts += HandleEvent_Doors_LoadBeastSelect;

		GameOverUIManager.onReplay += HandleEvent_Replay;

		Beast.onDeath += HandleEvent_Beast_Death;
		Beast.onRevive += HandleEvent_Beast_Revive;
		Beast.onFinalDeath += HandleEvent_Beast_FinalDeath;

		Enemy.onDeath += HandleEvent_Enemy_Death;

		//Set variable defaults
		_enemySpawnRoutine = EnemySpawnerRoutine();

		currentDeadEnemies = 0;
		_preSpawnDelayIncrease = 0f;
		_postSpawnDelayIncrease = 0f;

		_manuallySpawnedEnemyCount = 0;
		areSpawnsPaused = false;

		_firstEnemyTracker = new Dictionary<EnemyManager.EnemyType, bool>();
		_currentEnemyCount = new Dictionary<EnemyManager.EnemyType, int>();
	}
	#endregion

	#region Private Funcs
	/// <summary>
	/// With 40 rolled spawns and 2 manual ones, the wave counts as cleared at 42 deaths.
	/// </summary>
	private bool AreAllEnemiesDead() {
		return currentDeadEnemies >= enemiesToSpawnThisWave + _manuallySpawnedEnemyCount;
	}
	#endregion

	#region Public Funcs
	/// <summary>
	/// A repeat request keeps the wave number and area and only clears the flag. Otherwise
	/// SelectCurrentArea must run before SelectNextArea, because the next area is derived from the
	/// new current one.
	/// </summary>
	public void UpdateNextWave(bool incrementWave) {
		if (GameManager.instance.activeBeastClass.repeatThisWave) {
			//Don't change areas
			GameManager.instance.activeBeastClass.repeatThisWave = false;
			previousArea = currentArea;
		} else {
			if (incrementWave) {
				currentWave++;
			}
			SelectCurrentArea();
			SelectNextArea();
		}
	}

    /// <summary>
    /// Expects UpdateNextWave to have run, since cleanup keeps the next area's enemy types and
    /// loading uses currentArea.
    /// </summary>
    public IEnumerator PrepareForNextWave(bool cleanOldAssets, bool loadNewAssets) {
        currentDeadEnemies = 0;
        _manuallySpawnedEnemyCount = 0;

        _isWaveOver = false;

        _currentEnemyCount.Clear();
        areSpawnsPaused = false;

        if (cleanOldAssets) {
			yield return StartCoroutine(CleanUpAssets(false)); //To ensure we don't have conflicts before the next starting
        }

		float waveLengthMultiplier = (isTutorialWave || isFinalWave) ? 1f : DifficultyHelper.GetWaveLengthMultiplier();
		// Example: campaign wave 2 rolls between 40 and 50; a roll of 45 with a multiplier of 1.2
		// gives floor(54.0) = 54 enemies.
		int baseSpawns = EpicRandom.Range(GetMinSpawnsThisWave(), GetMaxSpawnsThisWave());
		enemiesToSpawnThisWave = Mathf.FloorToInt(baseSpawns * waveLengthMultiplier);
		// Must follow the wave size, because SetNumSpawnsTilHealthBot divides the wave size by the
		// health bot count.
		healthBotsLeftThisWave = GetNumberOfHealthBotsThisWave();
		SetNumSpawnsTilHealthBot();

        if (loadNewAssets) {
            RoutineGroup newWaveGroup = RoutineGroup.GetGroup("newWave");
            ParallelManager.instance.StartGroupedRoutine(AreaManager.instance.LoadStandardAssets(), newWaveGroup);
            ParallelManager.instance.StartGroupedRoutine(AreaManager.instance.LoadAreaAssets(currentArea), newWaveGroup);
            MapManager.instance.LoadMap(currentArea.mapId);

            if (isTutorialWave) {
				ParallelManager.instance.StartGroupedRoutine(AreaManager.instance.LoadAreaAssets(nextArea), newWaveGroup); //Preload the assets we will need for the next tutorial wave now, so there's no delay
			}

            // Resumes only after every routine started in the group has finished.
            yield return new ParallelManager.WaitForGroup(newWaveGroup);
        }

		// Rolls the first burst for the new area, which the spawner uses before its first burst
		// delay.
		UpdateBurstData();
    }

    /// <summary>
    /// A saved survival area id stands for any survival area, so a random one for the saved wave is
    /// chosen. The next area is always rolled afresh rather than restored.
    /// </summary>
    public void LoadDataFromBattleBlob(BattleSaveBlob battleBlob) {
		currentWave = battleBlob.wave;

		Area.AreaId currentAreaId = battleBlob.currentAreaId;
		if (currentAreaId == Area.AreaId.Survival) {
			//Pick an arbitrary area
			currentArea = AreaManager.instance.GetRandomSurvivalArea(battleBlob.wave);
		} else {
			currentArea = AreaManager.instance.GetAreaById(currentAreaId);
		}
		previousArea = currentArea; //Always pull from current area first
		SelectNextArea();
	}

	/// <summary>
	/// Any battle save is deleted once a wave starts. The tutorial raises only onTutorialStart and
	/// never starts the spawner; its enemies come from PrepareTutorialWave.
	/// </summary>
	public void StartWave() {
		if (SaveManager.instance.DoesBattleSaveExist()) {
			SaveManager.instance.DeleteBattleBlobData();
		}

		if (isTutorialWave) {
			if (onTutorialStart != null) {
				onTutorialStart(Tutorial_Wave);
			}
		} else {
			if (onWaveStart != null) {
				onWaveStart(currentWave);
			}

			//Skip spawns + end wave (TESTING ONLY - otherwise it triggers when we get offline gains)
			if (!isFinalWave && GameManager.instance.activeBeastClass.skipThisWave) {
				GameManager.instance.activeBeastClass.skipThisWave = true;
				StartCoroutine(CheckForEndOfWave());
				return;
			}
			StartCoroutine(DelayedSpawnEnemiesRoutine());
		}
	}

	/// <summary>
	/// Wave one waits 3 seconds unless the breakout is skipped, and other waves wait 1.5. The
	/// spawner starts only if the beast is alive when the wait ends.
	/// </summary>
	private IEnumerator DelayedSpawnEnemiesRoutine() {
		if (currentWave == First_Wave && !GameManager.instance.shouldSkipBreakout) {
			yield return new WaitForSeconds(3);
		} else {
			yield return new WaitForSeconds(1.5f);
		}
		if (GameManager.instance.isActiveBeastAlive) {
			StartCoroutine(_enemySpawnRoutine);
		}
	}

	/// <summary>
	/// _isWaveOver stops several queued checks from raising the event twice, while a forced check
	/// ignores the kill count. If the beast is dead or nobody listens, _isWaveOver stays false and
	/// a later check can still end the wave.
	/// </summary>
	private IEnumerator CheckForWaveOverRoutine(bool forceWaveOver) {
		yield return new WaitForSeconds(0.75f);
		bool canWaveEnd = (AreAllEnemiesDead() && !_isWaveOver) || forceWaveOver;
		if (canWaveEnd && GameManager.instance.activeBeastClass.isAlive && onLastEnemyKilled != null) {
			onLastEnemyKilled(forceWaveOver);
			_isWaveOver = true;
		}
	}

	public void PrepareTutorialWave() {
		SpawnTutorialContainmentCell();
		SpawnTutorialScientists();
	}

	/// <summary>
	/// All five cell pieces spawn as manual enemies at the beast's position with z set to -6. Only
	/// the upper-left piece stays active; the others are revealed one per kill in
	/// HandleEvent_Enemy_Death.
	/// </summary>
	private void SpawnTutorialContainmentCell() {
		Vector3 startLocalPosition = MapManager.instance.beastLocalPosition;
		startLocalPosition.z = -6f;

		_enemyTutorialUL = SpawnEnemy(EnemyManager.EnemyType.TutorialUL, startLocalPosition, false);
		_enemyTutorialUR = SpawnEnemy(EnemyManager.EnemyType.TutorialUR, startLocalPosition, false);
		_enemyTutorialLL = SpawnEnemy(EnemyManager.EnemyType.TutorialLL, startLocalPosition, false);
		_enemyTutorialLR = SpawnEnemy(EnemyManager.EnemyType.TutorialLR, startLocalPosition, false);
		_enemyTutorialDestroyed = SpawnEnemy(EnemyManager.EnemyType.TutorialDestroyed, startLocalPosition, false);

		_enemyTutorialUL.transform.localRotation = Quaternion.identity;
		_enemyTutorialUR.transform.localRotation = Quaternion.identity;
		_enemyTutorialLL.transform.localRotation = Quaternion.identity;
		_enemyTutorialLR.transform.localRotation = Quaternion.identity;
		_enemyTutorialDestroyed.transform.localRotation = Quaternion.identity;

		_enemyTutorialUR.SetActive(false);
		_enemyTutorialLL.SetActive(false);
		_enemyTutorialLR.SetActive(false);
		_enemyTutorialDestroyed.SetActive(false);
	}

	/// <summary>
	/// Four scientists spawn at the corner spawners, also as manual spawns, and stay idle until
	/// AlertTutorialScientist triggers their move animation.
	/// </summary>
	private void SpawnTutorialScientists() {
		_enemyScientistUL = SpawnEnemy(EnemyManager.EnemyType.Scientist, MapManager.instance.GetSpawnLocalPosition(MapManager.Spawner.UpperLeft), false);
		_enemyScientistUR = SpawnEnemy(EnemyManager.EnemyType.Scientist, MapManager.instance.GetSpawnLocalPosition(MapManager.Spawner.UpperRight), false);
		_enemyScientistLL = SpawnEnemy(EnemyManager.EnemyType.Scientist, MapManager.instance.GetSpawnLocalPosition(MapManager.Spawner.LowerLeft), false);
		_enemyScientistLR = SpawnEnemy(EnemyManager.EnemyType.Scientist, MapManager.instance.GetSpawnLocalPosition(MapManager.Spawner.LowerRight), false);
	}

	private void AlertTutorialScientist(GameObject scientist) {
		scientist.GetComponent<Enemy>().TriggerAnimation(Enemy.AnimationTrigger.TransitionToMove);
	}

	/// <summary>
	/// Per pass: refill the burst if it is used up, choose a type (which may set extra delays),
	/// wait, hold while paused, spawn, wait again, then clear the extras. After that it repeats
	/// currentSpawnDelay while paused. The counter increments last, so currentSpawnDelay sees the
	/// count from before this spawn.
	/// </summary>
	private IEnumerator EnemySpawnerRoutine() {
		_currentSpawnedEnemies = 0;

		// The target is reread every pass, so debug overrides take effect mid-wave.
		while(_currentSpawnedEnemies < enemiesToSpawnThisWave) {
			if (_currentBurstSize <= 0) {
				yield return new WaitForSeconds(_currentBurstDelay);
				UpdateBurstData(); //After we've performed a burst, update the values for the next one
			}

			EnemyManager.EnemyType newEnemyType = ChooseEnemyTypeToSpawn();

			yield return new WaitForSeconds(_preSpawnDelayIncrease);
			while (areSpawnsPaused) { //Hold up here while spawns are paused
				yield return null;
			}

			SpawnEnemy(newEnemyType);
			_currentBurstSize--;
			
			yield return new WaitForSeconds(_postSpawnDelayIncrease);
			_preSpawnDelayIncrease = 0;
			_postSpawnDelayIncrease = 0;

			do { //Wait the duration of the post-spawn delay, then wait for the spawns not to be paused anymore
				yield return new WaitForSeconds(currentSpawnDelay);
			} while (areSpawnsPaused);

			_currentSpawnedEnemies++;
		}
		EndWaveSpawns();
	}

	/// <summary>
	/// Manual spawns add to the wave's kill total, while auto spawns count down toward the next
	/// health bot. Upgrades are rolled only for auto spawns outside the tutorial, and on Normal
	/// only when a debug upgrade is forced.
	/// </summary>
	public GameObject SpawnEnemy(EnemyManager.EnemyType enemyType, Vector3? startLocalPosition = null, bool isAutoSpawn = true, bool hasSpawnInvincibility = false) {
		GameObject enemyObj = EnemyManager.instance.CreateEnemy(enemyType);
		Enemy enemy = enemyObj.GetComponent<Enemy>();

		if (!isTutorialWave && isAutoSpawn) {
			//Roll to see if an upgrade should be given
			if (GameManager.instance.currentDifficulty != EpicConstants.Difficulty.Normal ||
				EpicDebug.Force_EnemyUpgrade != null) {
                enemy.AddRandomUpgrade();
			}
		}

		if (hasSpawnInvincibility) {
            enemy.StartSpawnInvincibility();
        }

		if (!isAutoSpawn) {
			_manuallySpawnedEnemyCount++;
		} else {
			_spawnsTilHealthEnemy--; //When we spawn manually, don't decrease health bots
		}

		// With no position, a random spawner is used. Otherwise the enemy is parented via the
		// central spawner, moved to the given position and turned to face the beast.
		if (startLocalPosition == null) {
			MapManager.instance.PlaceEnemyAtRandomSpawner(enemyObj, true);
		} else {
			MapManager.instance.PlaceEnemyAtSpawner(enemyObj, MapManager.Spawner.Central, false); //This is the default location for new enemies
			enemyObj.transform.localPosition = startLocalPosition.Value;
			enemyObj.FaceBeast(enemy.laneOffset);
		}
		IncreaseEnemyCount(enemyType);
		enemy.DoSpawnActions();

		if (onEnemySpawn != null) {
			onEnemySpawn();
		}

		return enemyObj;
	}

	/// <summary>
	/// A due health bot wins first, unless this is the final wave or a debug count override
	/// applies. Otherwise a weighted roll runs over uncapped types; for example, with Guard 5, A 3
	/// and B capped, the total is 8 and a roll of 6 passes Guard's 5 and lands on A's 8.
	/// </summary>
	private EnemyManager.EnemyType ChooseEnemyTypeToSpawn() {
		EnemyManager.EnemyType enemyType = EnemyManager.EnemyType.Guard; //Default value

		if (!isFinalWave && healthBotsLeftThisWave > 0 && _spawnsTilHealthEnemy <= 0 && EpicDebug.All_Waves_Unit_Count_Override == 0) {
			if (EpicDebug.Wave_One_Unit_Count_Override == 0 || currentWave > First_Wave) {
				healthBotsLeftThisWave--;
				SetNumSpawnsTilHealthBot();
				return EnemyManager.EnemyType.Health;
			}
		}

		//Sum spawn weights for enemies with uncapped spawn types
		int spawnWeightTotal = 0;
		for (int i = 0; i < currentArea.enemyTypes.Count; i++) {
			EnemyManager.EnemyType curEnemyType = currentArea.enemyTypes[i];
			if (CanSpawnMoreOfEnemyType(curEnemyType)) {
				spawnWeightTotal += currentArea.spawnWeights[i];
			}
		}

		int randomInt = EpicRandom.Range(1, spawnWeightTotal);
		int currentWeightTotal = 0;
		for (int i = 0; i < currentArea.enemyTypes.Count; i++) {
			EnemyManager.EnemyType curEnemyType = currentArea.enemyTypes[i];
			if (CanSpawnMoreOfEnemyType(curEnemyType)) {
				currentWeightTotal += currentArea.spawnWeights[i];
			}
			if (currentWeightTotal >= randomInt) {
				enemyType = currentArea.enemyTypes[i];
				break;
			}
		}

		// The delays follow the rolled type, even when the debug test enemy replaces it below.
		if (IsEnemyNew(enemyType)) {
			_preSpawnDelayIncrease = 1.5f;
			_postSpawnDelayIncrease = 2f;
			_firstEnemyTracker[enemyType] = false;
		}

		if (EpicDebug.Test_Enemy != null) {
			enemyType = EpicDebug.Test_Enemy.Value;
		}
		return enemyType;
	}

	private void PauseWaveSpawns() {
		areSpawnsPaused = true;
	}

	private void ResumeWaveSpawns() {
		areSpawnsPaused = false;
	}

	/// <summary>
	/// Stopping and recreating the enumerator means the next StartCoroutine begins at the top,
	/// where the spawn counter resets to 0.
	/// </summary>
	private void EndWaveSpawns() {
		StopCoroutine(_enemySpawnRoutine);
		_enemySpawnRoutine = EnemySpawnerRoutine();
	}

	/// <summary>
	/// Size rounds up to a whole enemy and delay up to whole seconds; for example, 4 × 1.1 = 4.4
	/// becomes 5.
	/// </summary>
	private void UpdateBurstData() {
		_currentBurstSize = Mathf.CeilToInt(currentArea.GetNextBurstSize() * DifficultyHelper.GetBurstSizeMultiplier());
		_currentBurstDelay = Mathf.Ceil(currentArea.GetNextBurstDelay() * DifficultyHelper.GetBurstDelayMultiplier());
	}

	/// <summary>
	/// The base comes from the wave table, or in survival 3 up to wave 3, 2 up to wave 6, and -1
	/// after. It is then randomized, reduced by the difficulty penalty and clamped to 0..3; the
	/// mutation adds one afterwards, so 4 is possible.
	/// </summary>
	private int GetNumberOfHealthBotsThisWave() {
		if (isFinalWave || (currentWave == First_Wave && GameManager.instance.currentDifficulty == EpicConstants.Difficulty.Normal)) {
			return 0; //No health bots in final wave, or in the first wave on normal
		}

		int numHealthBots = 0;
		if (GameManager.instance.isSurvivalMode) {
			//Default for survival
			if (currentWave <= 3) {
				numHealthBots = 3;
			} else if (currentWave <= 6) {
				numHealthBots = 2;
			} else {
				numHealthBots = -1;
			}
		} else {
			List<int> waveHealthBotCount = new List<int>() {
			-1, //Wave 0
			3, //Wave 1
			3, //Wave 2
			3, //Wave 3
			3, //Wave 4
			2, //Wave 5
			2, //Wave 6
			2, //Wave 7
			1, //Wave 8
			-1 //Final Wave 9
		};
			numHealthBots = waveHealthBotCount[currentWave];
		}

		//Generate a random number of health bots, 1 lower to 1 higher, and then subtract any applicable penalties for difficulty, and clamp to 0-3
		numHealthBots = EpicRandom.Range(numHealthBots - 1, numHealthBots + 1) - DifficultyHelper.GetHealthSpawnDecrease();
		numHealthBots = Mathf.Clamp(numHealthBots, 0, 3);

		if (GameManager.instance.activeBeastClass.GetTotalMutationValue(Mutation.BehaviorType.MoreHealthBots) != 0) {
			numHealthBots++; //Mutation to increase health bots by 1
		}

		return numHealthBots;
	}

	/// <summary>
	/// Returns a percentage: the campaign uses the table by wave, and survival uses 50 + 2 per
	/// wave, so wave 10 gives 70.
	/// </summary>
	public int GetEnemyUpgradeChanceThisWave() {
		if (!GameManager.instance.isSurvivalMode) {
			List<int> waveEnemyUpgradeChance = new List<int>() {
				0, //Tutorial Wave
				20, //Wave 1
				25, //Wave 2
				25, //Wave 3
				30, //Wave 4
				35, //Wave 5
				40, //Wave 6
				45, //Wave 7
				50, //Wave 8
				0 //Final Wave 9
			};
			return waveEnemyUpgradeChance[currentWave];
		}
		return 50 + (currentWave * 2);
	}

	/// <summary>
	/// Survival grows linearly; wave 5 gives a minimum of 55 against GetMaxSpawnsThisWave's 65.
	/// </summary>
	private int GetMinSpawnsThisWave() {
		if (!GameManager.instance.isSurvivalMode) {
			List<int> minWaveSpawnCount = new List<int>() {
			0, //Wave 0
			35, //Wave 1
			40, //Wave 2
			45, //Wave 3
			50, //Wave 4
			55, //Wave 5
			55, //Wave 6
			55, //Wave 7
			55, //Wave 8
			1 //Final Wave 9
		};
			return minWaveSpawnCount[currentWave];
		}
		return 40 + (currentWave * 3);
	}

	private int GetMaxSpawnsThisWave() {
		if (!GameManager.instance.isSurvivalMode) {
			List<int> maxWaveSpawnCount = new List<int>() {
			0, //Wave 0
			40, //Wave 1
			50, //Wave 2
			55, //Wave 3
			60, //Wave 4
			65, //Wave 5
			65, //Wave 6
			65, //Wave 7
			65, //Wave 8
			1 //Final Wave 9
		};
			return maxWaveSpawnCount[currentWave];
		}
		return 45 + (currentWave * 4);
	}

	/// <summary>
	/// Example: 50 enemies, no manual spawns and 3 bots left give a range from 10 to 16. With no
	/// bots left the old counter stays, but ChooseEnemyTypeToSpawn also requires bots left above
	/// zero.
	/// </summary>
	public void SetNumSpawnsTilHealthBot() {
		if (healthBotsLeftThisWave == 0) {
			return; // No health bots to spawn
		}
		int startRange = Mathf.FloorToInt(enemiesToSpawnThisWave * 0.2f); //First health bot shouldn't spawn until 20% of enemies have spawned
		int endRange = Mathf.FloorToInt((enemiesToSpawnThisWave - _manuallySpawnedEnemyCount) / (float)healthBotsLeftThisWave);
		_spawnsTilHealthEnemy = EpicRandom.Range(startRange, endRange);
	}
	#endregion

	#region Event Handlers
	/// <summary>
	/// Insane randomizes areas before the first-enemy flags are built, so the flags match the
	/// altered areas. UpdateNextWave(false) keeps the chosen starting wave and only selects areas.
	/// </summary>
	private void HandleLoad_NewGame() {
		if (GameManager.instance.currentDifficulty == EpicConstants.Difficulty.Insane) {
			AreaManager.instance.RandomizeOneEnemyPerArea();
		}

		ResetFirstEnemyTracker();

		currentWave = Tutorial_Wave;
		if (GameManager.instance.shouldSkipBreakout) {
			currentWave = First_Wave;
		}
		UpdateNextWave(false);
	}

	/// <summary>
	/// In the tutorial, each of the first four kills alerts one scientist and reveals the next
	/// containment piece.
	/// </summary>
	private void HandleEvent_Enemy_Death(DelegateParams.EnemyDeath enemyDeathParams) {
		currentDeadEnemies++; //Have to do before coroutine
		EnemyManager.EnemyType enemyType = enemyDeathParams.enemy.enemyType;
		DecreaseEnemyCount(enemyType); //Have to do before coroutine

		//In tutorial, alert scientists as appropriate
		if (isTutorialWave) {
			switch(currentDeadEnemies) {
				case 1:
					AlertTutorialScientist(_enemyScientistUL);
					_enemyTutorialUR.SetActive(true);
					_enemyTutorialUR.GetComponent<Collider2D>().enabled = true; //This needs to be enabled after the first has already been unlocked, or they both might spawn at the same time
					break;
				case 2:
					AlertTutorialScientist(_enemyScientistUR);
					_enemyTutorialLL.SetActive(true);
					_enemyTutorialLL.GetComponent<Collider2D>().enabled = true;
					break;
				case 3:
					AlertTutorialScientist(_enemyScientistLL);
					_enemyTutorialLR.SetActive(true);
					_enemyTutorialLR.GetComponent<Collider2D>().enabled = true;
					break;
				case 4:
					AlertTutorialScientist(_enemyScientistLR);
					_enemyTutorialDestroyed.SetActive(true);
					_enemyTutorialDestroyed.GetComponent<Collider2D>().enabled = true;
					break;
			}
		}

		StartCoroutine(CheckForEndOfWave());
	}

	/// <summary>
	/// Outside the tutorial this hands off to the delayed check, with the skip flag as the force
	/// flag. The tutorial instead advances to wave one with no cleanup or loading, relying on the
	/// preloaded next-area assets, and then starts it.
	/// </summary>
	private IEnumerator CheckForEndOfWave() {
		if (AreAllEnemiesDead() || GameManager.instance.activeBeastClass.skipThisWave) {
			if (!isTutorialWave) {
				StartCoroutine(CheckForWaveOverRoutine(GameManager.instance.activeBeastClass.skipThisWave));
			} else {
				UpdateNextWave(true);
				yield return StartCoroutine(PrepareForNextWave(false, false));
				StartWave();
			}

			if (GameManager.instance.activeBeastClass.skipThisWave) {
				GameManager.instance.activeBeastClass.skipThisWave = false;
			}
		}
	}

	private void HandleEvent_Beast_Death() {
		PauseWaveSpawns();
	}

	private void HandleEvent_Beast_Revive() {
		ResumeWaveSpawns();

		StartCoroutine(CheckForEndOfWave());
	}

	private void HandleEvent_Beast_FinalDeath() {
		EndWaveSpawns();
	}

	/// <summary>
	/// Game-over cleanup also clears gizmos and beast weapons, and the wave resets to the tutorial.
	/// </summary>
	private void HandleEvent_Doors_LoadBeastSelect() {
		StartCoroutine(CleanUpAssets(true));
		currentWave = Tutorial_Wave;
	}

	private void HandleEvent_Replay() {
		currentWave = Tutorial_Wave;
	}
	#endregion

	#region Helper Functions
	/// <summary>
	/// Waves after the first take the nextArea that SelectNextArea rolled during the previous
	/// update.
	/// </summary>
	private void SelectCurrentArea() {
		if (isTutorialWave) {
			previousArea = tutorialArea;
			currentArea = tutorialArea;
		} else if (currentWave == First_Wave) {
			previousArea = currentArea;
			currentArea = firstArea;
		} else {
			previousArea = currentArea;
			currentArea = nextArea;
		}
	}

	/// <summary>
	/// Tutorial leads to the first area, a survival area leads to a random survival area for the
	/// next wave, and any other area leads to a random id from its nextPossibleAreaIds.
	/// </summary>
	private void SelectNextArea() {
		if (isTutorialWave) {
			nextArea = firstArea;
		} else if (currentArea.areaId == Area.AreaId.Survival) {
			nextArea = AreaManager.instance.GetRandomSurvivalArea(currentWave + 1);
		} else {
			nextArea = AreaManager.instance.GetAreaById(EpicRandom.GetRandomElementOfList(currentArea.nextPossibleAreaIds));
		}
	}

    private IEnumerator CleanUpAssets(bool isGameOver) {
		RoutineGroup cleanWaveGroup = RoutineGroup.GetGroup("cleanWaveAssets");
		// Enemy types the next area needs are kept; with no next area, nothing is kept.
		List<EnemyManager.EnemyType> enemiesToKeep = (nextArea != null) ? nextArea.enemyTypes : new List<EnemyManager.EnemyType>();
		ParallelManager.instance.StartGroupedRoutine(EnemyManager.instance.CleanUp(isGameOver, enemiesToKeep), cleanWaveGroup);
		ParallelManager.instance.StartGroupedRoutine(ParticleManager.instance.CleanUp(), cleanWaveGroup);
		ParallelManager.instance.StartGroupedRoutine(WeaponManager.instance.CleanUpEnemyWeapons(isGameOver), cleanWaveGroup);

		if (isGameOver) {
			ParallelManager.instance.StartGroupedRoutine(GizmoManager.instance.CleanUp(), cleanWaveGroup);
			ParallelManager.instance.StartGroupedRoutine(WeaponManager.instance.CleanUpBeastWeapons(), cleanWaveGroup);
		}

		yield return new ParallelManager.WaitForGroup(cleanWaveGroup);
	}

	/// <summary>
	/// In survival nothing is flagged, so IsEnemyNew is false for every type there.
	/// </summary>
	private void ResetFirstEnemyTracker() {
		_firstEnemyTracker.Clear();

		if (GameManager.instance.currentDifficulty != EpicConstants.Difficulty.Survival) {
			//Flag enemies reachable from the first area as first enemies
			FlagFirstEnemiesPerArea(firstArea, EpicConstants.Difficulty.None);
		}
	}

	/// <summary>
	/// Walks the area graph from the first area. The first listed next area inherits Normal and the
	/// others Hard, and whichever visit reaches a type first sets its flag. A type is new when the
	/// current difficulty's integer value is at most the path's. A None or Survival id ends the
	/// rest of that area's list.
	/// </summary>
	private void FlagFirstEnemiesPerArea(Area area, EpicConstants.Difficulty highestDifficulty) {
		foreach(EnemyManager.EnemyType enemyType in area.enemyTypes) {
			if (_firstEnemyTracker.ContainsKey(enemyType)) {
				continue; //If an enemy type has already been flagged, skip it
			}

			//If our current difficulty is lower or equal to the highest difficulty for this area, this is a first enemy in our game
			bool isFirstOfEnemyType = ((int)GameManager.instance.currentDifficulty <= (int)highestDifficulty);

			_firstEnemyTracker.Add(enemyType, isFirstOfEnemyType);
		}

		//Do the same for every possible first area path
		for (int i = 0; i < area.nextPossibleAreaIds.Count; i++) {
			//If we've hit the end of the current list, jump out
			if (area.nextPossibleAreaIds[i] == Area.AreaId.None || area.nextPossibleAreaIds[i] == Area.AreaId.Survival) {
				return;
			}

			//Get our next area
			Area nextArea = AreaManager.instance.GetAreaById(area.nextPossibleAreaIds[i]);

			//If this isn't our first choice, we're selecting from harder enemies
			if (i > 0) {
				FlagFirstEnemiesPerArea(nextArea, EpicConstants.Difficulty.Hard);
			} else {
				FlagFirstEnemiesPerArea(nextArea, EpicConstants.Difficulty.Normal);
			}
		}
	}

	/// <summary>
	/// Types never flagged count as not new.
	/// </summary>
	private bool IsEnemyNew(EnemyManager.EnemyType enemyType) {
		bool isEnemyNew;
		if (_firstEnemyTracker.TryGetValue(enemyType, out isEnemyNew)) {
			return isEnemyNew;
		} else {
			return false; //Not in dictionary, return false from this
		}
	}

	/// <summary>
	/// A max of -1 means the type is uncapped.
	/// </summary>
	private bool CanSpawnMoreOfEnemyType(EnemyManager.EnemyType enemyType) {
		int spawnMax = EnemyManager.instance.GetMaxSpawnsByType(enemyType);
		return (spawnMax == -1) || (GetEnemyCount(enemyType) < spawnMax);
	}

	private void IncreaseEnemyCount(EnemyManager.EnemyType enemyType) {
		if (_currentEnemyCount.ContainsKey(enemyType)) {
			_currentEnemyCount[enemyType]++;
		} else {
			_currentEnemyCount.Add(enemyType, 1);
		}
	}

	/// <summary>
	/// A type missing here is recorded as 0 rather than going negative.
	/// </summary>
	private void DecreaseEnemyCount(EnemyManager.EnemyType enemyType) {
		if (_currentEnemyCount.ContainsKey(enemyType)) {
			_currentEnemyCount[enemyType]--;
		} else {
			_currentEnemyCount.Add(enemyType, 0); //Should never happen, but just in case
		}
	}

	/// <summary>
	/// Reading an unseen type also inserts a 0 entry for it.
	/// </summary>
	private int GetEnemyCount(EnemyManager.EnemyType enemyType) {
		if (_currentEnemyCount.ContainsKey(enemyType)) {
			return _currentEnemyCount[enemyType];
		}
		
		_currentEnemyCount.Add(enemyType, 0); //No existing value, so add it as a 0
		return 0;
	}
	#endregion
}
