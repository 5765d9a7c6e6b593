/*
 * Sizes and positions the play-field map on screen, loads a map prefab under mapLoader, and
 * parents game objects into named layer containers. Awake registers the static instance and three
 * event handlers, computes a base scale so the map fills 70% of the camera's visible height, and
 * then resets state; every later scale change multiplies that base scale. Screen shake is advanced
 * from Update with Perlin noise around the position saved in Awake, and the isShaking setter snaps
 * back to that position when a shake ends. Enemy placement picks a spawner, applies an optional
 * lane offset and random depth, then parents the enemy into the Unit layer.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{
	private const float Default_Y_Position = 3.12f;

	private const float Max_Lane_Offset = 0.55f;

	/// <summary>
	/// Map height in world units at scale 1; half of it (9.54) is the top and bottom wall distance.
	/// </summary>
	public const float Map_Unity_Unit_Native_Height = 19.08f;

	public const float Map_Unity_Unit_Native_Width = 20.48f;

	private const float Map_Vertical_Percent_Of_Screen = 0.7f;

	private const float TutorialOver_Zoom_Duration = 1.5f;

	/// <summary>
	/// Multiplies Time.time so the noise sample moves quickly, giving a jittery shake rather than a
	/// slow drift.
	/// </summary>
	private const float Perlin_Scale = 50f;

	private const float Default_Shake_Duration = 0.35f;

	private const float Default_Shake_Scale = 1f;

	private const float Default_Shake_Delay = 0f;

	public const float Min_Shake_Amount = 0.25f;

	public const float Max_Added_Shake_Amount = 0.75f;

	public const float Min_Shake_Duration = 0.2f;

	public const float Max_Added_Shake_Duration = 0.2f;

	public GameObject loaderLowest;

	public GameObject loaderLow;

	public GameObject loaderLowPreview;

	public GameObject loaderGizmo;

	public GameObject loaderUnit;

	public GameObject loaderWeapon;

	public GameObject loaderHigh;

	public GameObject loaderHighPreview;

	public GameObject loaderHighest;

	public GameObject loaderStatusEffectBar;

	public GameObject loaderHealthBar;

	public GameObject mapLoader;

	public GameObject hurtGraphic;

	private GameObject _loadedMap;

	/// <summary>
	/// Per-axis shake offset is Shake_Min plus noise times Shake_Max, both times _shakeScale; with
	/// noise between 0 and 1 at scale 1, x spans -0.2 to 0.1 and y spans -0.15 to 0.2.
	/// </summary>
	private readonly Vector3 Shake_Max = new Vector3(0.3f, 0.35f, 0f);

	private readonly Vector3 Shake_Min = new Vector3(-0.2f, -0.15f, 0f);

	private readonly Vector3 Default_Map_Scale = Vector3.one;

	/// <summary>
	/// Relative multiplier on _startLocalScale, not an absolute scale; the tutorial zoom-out lerps
	/// back to Default_Map_Scale.
	/// </summary>
	private readonly Vector3 Tutorial_Scale = new Vector3(1.25f, 1.25f, 1f);

	private Vector3 _startPosition;

	private Vector3 _startLocalScale;

	private float _shakeStartDelay;

	private float _shakeDuration = Default_Shake_Duration;

	private float _currentShakeTime;

	private float _shakeScale = Default_Shake_Scale;

	private bool _isShaking;

	/// <summary>
	/// A fresh enumerator is stored on every reset because a finished or stopped enumerator cannot
	/// be run again; keeping it lets ResetFlashDamage stop a flash in progress.
	/// </summary>
	private System.Collections.IEnumerator _flashDamageRoutineReference;

	private static MapManager _instance;

	private bool isShaking
	{
		get
		{
			return _isShaking;
		}
		set
		{
			// Starting a shake restarts its timer; ending one writes the saved world position
			// back, so _startPosition must be set before this setter first runs.
			if (value)
			{
				_currentShakeTime = 0f;
			}
			else
			{
				gameObject.transform.position = _startPosition;
			}
			_isShaking = value;
		}
	}

	public Vector3 startLocalScale
	{
		get
		{
			return _startLocalScale;
		}
	}

	public float particleScale
	{
		get
		{
			return gameObject.transform.localScale.x;
		}
	}

	public static MapManager instance
	{
		get
		{
			return _instance;
		}
	}

	public Vector3 beastLocalPosition
	{
		get
		{
			return Vector3.zero;
		}
	}

	public float unityUnitsPerPixel
	{
		get
		{
			// Map height divided by the pixels it occupies; at 1080 pixels high, 19.08 / 756 ≈
			// 0.02524 units per pixel.
			return Map_Unity_Unit_Native_Height / (Screen.height * Map_Vertical_Percent_Of_Screen);
		}
	}

	public float visibleMapWidth
	{
		get
		{
			// At 1920 by 1080 this gives about 1920 × 0.02524 ≈ 48.46 world units.
			return Screen.width * unityUnitsPerPixel;
		}
	}

	public float visibleMapHeight
	{
		get
		{
			return Map_Unity_Unit_Native_Height;
		}
	}

	public enum MapId
	{
		BeastBin = 0,
		Dorms = 1,
		Foundry = 2,
		Reactor = 3,
		Hive = 4,
		Crates = 5,
		Garden = 6,
		Command = 7,
		Roof = 8,
		Frysteland = 9,
		CentralStation = 10
	}

	public enum MapLoader
	{
		HealthBar = 0,
		Highest = 1,
		HighPreview = 2,
		High = 3,
		Weapon = 4,
		Unit = 5,
		Gizmo = 6,
		LowPreview = 7,
		Low = 8,
		Lowest = 9,
		StatusEffectBar = 10
	}

	public enum Wall
	{
		None = 0,
		Top = 1,
		Right = 2,
		Bottom = 3,
		Left = 4
	}

	public enum Spawner
	{
		UpperLeft = 0,
		UpperRight = 1,
		LowerLeft = 2,
		LowerRight = 3,
		Central = 4,
		Top = 5
	}

	public Vector2 GetWallBoundary(Wall wall)
	{
		// Left and Right depend on the current screen width; Wall.None yields the origin.
		return wall switch
		{
			Wall.Top => new Vector2(0f, 9.54f), 
			Wall.Bottom => new Vector2(0f, -9.54f), 
			Wall.Left => new Vector2(-visibleMapWidth / 2f, 0f), 
			Wall.Right => new Vector2(visibleMapWidth / 2f, 0f), 
			_ => Vector2.zero, 
		};
	}

	public Wall GetNextWall(Wall wall)
	{
		// Cycles Top, Right, Bottom, Left and back to Top; None (0) also maps to Top, e.g. Left
		// (4) gives 4 % 4 + 1 = 1.
		return (Wall)((int)wall % 4 + 1);
	}

	private void Awake()
	{
		_instance = this;
		LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;
		WaveManager.onTutorialProgressChange += HandleEvent_WaveManager_TutorialProgressChange;
		GameManager.onEndGameCleanup += HandleEvent_GameManager_EndGameCleanup;
		// Saved before ResetEverything, whose isShaking = false writes this position back to the
		// transform.
		_startPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
		float viewHeight = 2f * Camera.main.orthographicSize;
		float mapViewHeight = Map_Vertical_Percent_Of_Screen * viewHeight;
		// For an orthographic size of 10, the view is 20 units high, the map should cover 14, so
		// the scale is 14 / 19.08 ≈ 0.734.
		float mapScale = mapViewHeight / Map_Unity_Unit_Native_Height;
		_startLocalScale = new Vector3(mapScale, mapScale, 1f);
		ResetEverything();
		DestroyMap();
	}

	private void Update()
	{
		if (isShaking)
		{
			_currentShakeTime += Time.deltaTime;
			// _currentShakeTime includes the start delay, so the visible shake lasts duration
			// minus delay.
			if (!(_currentShakeTime < _shakeStartDelay))
			{
				ScreenShakeUpdate();
				if (_currentShakeTime > _shakeDuration)
				{
					isShaking = false;
				}
			}
		}
	}

	private void HandleEvent_GameManager_EndGameCleanup()
	{
		ResetEverything();
		DestroyMap();
	}

	private void HandleLoad_NewGame()
	{
		ResetEverything();
		DestroyMap();
		if (!GameManager.instance.shouldSkipBreakout)
		{
			// Only new games that run the breakout tutorial start zoomed in; the zoom-out comes
			// from the tutorial progress handler.
			Scale(Tutorial_Scale);
		}
	}

	private void HandleEvent_WaveManager_TutorialProgressChange(int deadEnemies)
	{
		// Needs a loaded map whose prefab carries a MapHelper, since _loadedMap is used directly.
		if (deadEnemies == 4)
		{
			MapHelper mapHelper = _loadedMap.GetComponent<MapHelper>();
			mapHelper.animator.SetTrigger("Alarm");
		}
		else if (deadEnemies == 9)
		{
			// Zooms from whatever scale is current back to the base scale over 1.5 seconds.
			StartCoroutine(ScaleRoutine(Default_Map_Scale, TutorialOver_Zoom_Duration));
		}
	}

	public void PlaceEnemyAtDifferentRandomSpawner(GameObject enemyObj, bool useRandomOffset)
	{
		Enemy enemy = enemyObj.GetComponent<Enemy>();
		Spawner randomDifferentSpawner = GetRandomDifferentSpawner(enemy.spawner);
		PlaceEnemyAtSpawner(enemyObj, randomDifferentSpawner, useRandomOffset);
	}

	public void PlaceEnemyAtRandomSpawner(GameObject enemyObj, bool useRandomOffset)
	{
		Spawner randomSpawner = EpicRandom.GetRandomEnum<Spawner>(0, 3);
		PlaceEnemyAtSpawner(enemyObj, randomSpawner, useRandomOffset);
	}

	public void PlaceEnemyAtSpawner(GameObject enemyObj, Spawner spawner, bool useRandomOffset)
	{
		Enemy enemy = enemyObj.GetComponent<Enemy>();
		// Stored so GetRandomDifferentSpawner can later exclude the enemy's current spawner.
		enemy.spawner = spawner;
		if (useRandomOffset && !enemy.doesIgnoreOffset)
		{
			// When no new offset is drawn, the enemy keeps whatever laneOffset it already had.
			enemy.laneOffset = GetRandomLaneOffset(spawner);
		}
		Vector2 spawnLocalPosition = GetSpawnLocalPosition(spawner);
		int depthOffset = EpicRandom.Range(-25, 0);
		// Depth is the enemy's startDepth as an integer plus a random negative shift, kept because
		// useLoaderZ is false here.
		Vector3 localPosition = new Vector3(spawnLocalPosition.x, spawnLocalPosition.y, (int)enemy.startDepth + depthOffset) + (Vector3)enemy.laneOffset;
		ParentObjectToLoader(enemyObj.gameObject, MapLoader.Unit, localPosition, Quaternion.identity, false);
		// Central spawns sit on the beast, so no facing direction is set for them.
		if (spawner != Spawner.Central)
		{
			enemyObj.FaceBeast(enemy.laneOffset);
		}
	}

	public void ParentObjectToLoaderAtBeast(GameObject objectToPlace, MapLoader loader)
	{
		ParentObjectToLoader(objectToPlace, loader, GameManager.instance.activeBeastObject.transform.localPosition, Quaternion.identity, true);
	}

	/// <summary>
	/// Logs and leaves the object untouched when the layer is unassigned or the object is null;
	/// otherwise localScale is reset to one so the object inherits only the layer's scale.
	/// </summary>
	public void ParentObjectToLoader(GameObject objectToPlace, MapLoader loader, Vector3 localPosition, Quaternion localRotation, bool useLoaderZ = true, bool worldPositionStays = false)
	{
		GameObject loaderByMapLayer = GetLoaderByMapLayer(loader);
		if (loaderByMapLayer == null)
		{
			Debug.LogError("MapManager Loader not found");
		}
		else if (objectToPlace == null)
		{
			Debug.LogError("Attempting to place null object on Map!");
		}
		else
		{
			objectToPlace.transform.SetParent(loaderByMapLayer.transform, worldPositionStays);
			if (useLoaderZ)
			{
				// Drops the requested z so the object takes its depth from the layer container.
				objectToPlace.transform.localPosition = new Vector3(localPosition.x, localPosition.y, 0f);
			}
			else
			{
				objectToPlace.transform.localPosition = localPosition;
			}
			objectToPlace.transform.localScale = Vector3.one;
			objectToPlace.transform.localRotation = localRotation;
		}
	}

	public Spawner GetRandomLaneSpawner()
	{
		return EpicRandom.GetRandomEnum<Spawner>(0, 3);
	}

	public Spawner GetNextLaneSpawner(Spawner spawner)
	{
		// Steps through the four corner spawners in enum order, wrapping LowerRight (3) to
		// UpperLeft (0).
		return (Spawner)((int)(spawner + 1) % 4);
	}

	/// <summary>
	/// Only corner spawners are candidates; if the excluded spawner is Central or Top, all four
	/// corners remain.
	/// </summary>
	public Spawner GetRandomDifferentSpawner(Spawner excludeSpawner)
	{
		System.Collections.Generic.List<Spawner> cornerSpawners = new System.Collections.Generic.List<Spawner>();
		System.Collections.Generic.IEnumerable<Spawner> enumValues = EpicUtils.GetEnumValues<Spawner>();
		foreach (Spawner candidate in enumValues)
		{
			if (candidate != Spawner.Central && candidate != Spawner.Top && candidate != excludeSpawner)
			{
				cornerSpawners.Add(candidate);
			}
		}
		return EpicRandom.GetRandomElementOfList(cornerSpawners);
	}

	/// <summary>
	/// Corner points pushed to ±12, beyond the regular ±10.24 spawn points; Central and Top give
	/// the origin.
	/// </summary>
	public Vector2 GetExtendedSpawnLocalPosition(Spawner spawner)
	{
		switch (spawner)
		{
		case Spawner.UpperLeft:
			return new Vector2(-12f, 12f);
		case Spawner.UpperRight:
			return new Vector2(12f, 12f);
		case Spawner.LowerLeft:
			return new Vector2(-12f, -12f);
		case Spawner.LowerRight:
			return new Vector2(12f, -12f);
		default:
			return Vector2.zero;
		}
	}

	public Vector2 GetSpawnLocalPosition(Spawner spawner)
	{
		switch (spawner)
		{
		case Spawner.Central:
			return new Vector2(0f, 0f);
		case Spawner.UpperLeft:
			// 10.24 is half the map's native width.
			return new Vector2(-10.24f, 10.24f);
		case Spawner.UpperRight:
			return new Vector2(10.24f, 10.24f);
		case Spawner.LowerLeft:
			return new Vector2(-10.24f, -10.24f);
		case Spawner.LowerRight:
			return new Vector2(10.24f, -10.24f);
		case Spawner.Top:
			return new Vector2(0f, 14f);
		default:
			return Vector2.zero;
		}
	}

	public GameObject GetLoaderByMapLayer(MapLoader layer)
	{
		switch (layer)
		{
		case MapLoader.HealthBar:
			return loaderHealthBar;
		case MapLoader.StatusEffectBar:
			return loaderStatusEffectBar;
		case MapLoader.Highest:
			return loaderHighest;
		case MapLoader.HighPreview:
			return loaderHighPreview;
		case MapLoader.High:
			return loaderHigh;
		case MapLoader.Weapon:
			return loaderWeapon;
		case MapLoader.Unit:
			return loaderUnit;
		case MapLoader.Gizmo:
			return loaderGizmo;
		case MapLoader.Low:
			return loaderLow;
		case MapLoader.LowPreview:
			return loaderLowPreview;
		case MapLoader.Lowest:
			return loaderLowest;
		default:
			return null;
		}
	}

	public Vector2 GetRandomLaneOffset(Spawner spawner)
	{
		float offset = EpicRandom.Range(-Max_Lane_Offset, Max_Lane_Offset);
		// LowerLeft and UpperRight lie on the y = x diagonal, so (o, -o) shifts sideways across
		// that path; the other corners use (o, o), e.g. o = 0.3 at LowerLeft gives (0.3, -0.3).
		bool isOnRisingDiagonal = spawner == Spawner.LowerLeft || spawner == Spawner.UpperRight;
		return isOnRisingDiagonal ? new Vector2(offset, -offset) : new Vector2(offset, offset);
	}

	public void RecyclePreviewLoaders()
	{
		EpicUtils.RecycleAllChildren(loaderLowPreview);
		EpicUtils.RecycleAllChildren(loaderHighPreview);
	}

	/// <summary>
	/// Stops any shake, hides the hurt graphic, restores base scale and sets local position to (0,
	/// 3.12, 0).
	/// </summary>
	public void ResetEverything()
	{
		isShaking = false;
		ResetFlashDamage();
		Scale(Default_Map_Scale);
		SetPositionY(Default_Y_Position);
	}

	private void ResetFlashDamage()
	{
		if (_flashDamageRoutineReference != null)
		{
			StopCoroutine(_flashDamageRoutineReference);
		}
		hurtGraphic.SetActive(false);
		_flashDamageRoutineReference = FlashDamageRoutine();
	}

	public void Shake(float scale = Default_Shake_Scale, float duration = Default_Shake_Duration, float startDelay = Default_Shake_Delay)
	{
		// A request is ignored when its scale is zero or negative, or when a shake at least as
		// strong is already running; e.g. during a 1.0 shake, 0.5 is dropped while 1.5 replaces it
		// and restarts the timer.
		if ((!isShaking || !(scale <= _shakeScale)) && !(scale <= 0f))
		{
			_shakeScale = scale;
			_shakeStartDelay = startDelay;
			_shakeDuration = duration;
			isShaking = true;
		}
	}

	private void ScreenShakeUpdate()
	{
		float x = Mathf.PerlinNoise(Perlin_Scale * Time.time, 0f);
		float y = Mathf.PerlinNoise(0f, Perlin_Scale * Time.time);
		Vector2 noise = new Vector2(x, y);
		// The noise Vector2 converts with z = 0, so the shake never moves the map in depth.
		Vector3 noiseOffset = Vector3.Scale(noise, Shake_Max * _shakeScale);
		Vector3 position = _startPosition + Shake_Min * _shakeScale + noiseOffset;
		gameObject.transform.position = position;
	}

	private void Scale(Vector3 scaleVector)
	{
		gameObject.transform.localScale = Vector3.Scale(_startLocalScale, scaleVector);
	}

	private void SetPositionY(float yPosition)
	{
		gameObject.transform.localPosition = new Vector3(0f, yPosition, 0f);
	}

	private System.Collections.IEnumerator ScaleRoutine(Vector3 endScale, float duration)
	{
		Vector3 startScale = gameObject.transform.localScale;
		// The target is relative to the base scale, while the start is the current absolute scale.
		endScale = Vector3.Scale(_startLocalScale, endScale);
		float startTime = Time.time;
		float elapsedTime = 0f;
		float percent = 0f;
		while (percent < 1f)
		{
			elapsedTime = Time.time - startTime;
			percent = elapsedTime / duration;
			// Vector3.Lerp clamps percent to 1, so the final frame lands exactly on the target.
			Vector3 newScale = Vector3.Lerp(startScale, endScale, percent);
			gameObject.transform.localScale = newScale;
			yield return null;
		}
	}

	/// <summary>
	/// Same timing pattern as ScaleRoutine, but the end position is an absolute local position.
	/// </summary>
	private System.Collections.IEnumerator MoveRoutine(Vector3 endPosition, float duration = 1f)
	{
		Vector3 startPosition = gameObject.transform.localPosition;
		float startTime = Time.time;
		float elapsedTime = 0f;
		float percent = 0f;
		while (percent < 1f)
		{
			elapsedTime = Time.time - startTime;
			percent = elapsedTime / duration;
			gameObject.transform.localPosition = Vector3.Lerp(startPosition, endPosition, percent);
			yield return null;
		}
	}

	/// <summary>
	/// Each call restarts the flash, so repeated hits extend how long the hurt graphic stays
	/// visible.
	/// </summary>
	public void ShowDamage()
	{
		ResetFlashDamage();
		StartCoroutine(_flashDamageRoutineReference);
	}

	private System.Collections.IEnumerator FlashDamageRoutine()
	{
		hurtGraphic.SetActive(true);
		// The flash lasts as long as the active beast's hit invincibility.
		yield return new WaitForSeconds(GameManager.instance.activeBeastClass.hitInvincibilityTime);
		hurtGraphic.SetActive(false);
	}

	private void DestroyMap()
	{
		EpicUtils.DestroyAllChildren(mapLoader);
		_loadedMap = null;
	}

	public void LoadMap(MapId mapId)
	{
		DestroyMap();
		// Concatenating the enum uses its name, so MapId.Foundry loads "Maps/MapFoundry".
		GameObject mapPrefab = Resources.Load<GameObject>("Maps/Map" + mapId);
		_loadedMap = Object.Instantiate(mapPrefab, Vector3.zero, Quaternion.identity);
		if (_loadedMap != null)
		{
			// worldPositionStays false places the map at the loader's local origin and scale.
			_loadedMap.transform.SetParent(mapLoader.transform, false);
		}
	}
}
