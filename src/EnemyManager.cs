/*
 * Loads enemy prefabs from Resources on demand and caches them, builds object pools for each enemy
 * type along with its weapons, particles and dependent enemy types, and spawns enemies from those
 * pools. It also tracks living enemies through spawn calls and static wave, death and end-game
 * events, and keeps the list of reinforcements for the final boss. CleanUp walks the prefab cache
 * to destroy pooled enemies, then empties it so later requests reload each prefab.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
	public enum HealthBarType
	{
		None = 0,
		Small,
		Medium,
		Large,
		Boss
	}

	public enum EnemyType
	{
		TutorialUL,
		TutorialUR,
		TutorialLL,
		TutorialLR,
		Scientist,
		Guard,
		Stutter,
		Heavy,
		DropIn,
		Monkakazi,
		Phase,
		Manta,
		Teleport,
		Bomb,
		Lance,
		Projectile,
		Spawn,
		MiniSpawn,
		Health,
		Pinata,
		DropInProjectile,
		Chopper,
		Reanimator,
		FinalBoss,
		TutorialDestroyed,
		Hatchling,
		RobotFist,
		Bomber,
		BomberWeapon,
		MissileShuttle,
		Decoy,
	}

    public GameObject healthBarSmall;
    public GameObject healthBarMedium;
    public GameObject healthBarLarge;
    public GameObject healthBarBoss;

	[HideInInspector] public List<EnemyType> allSpawnableEnemies;

	private List<EnemyType> _bossSpawnPool = new List<EnemyType>();
	/// <summary>
	/// Default boss reinforcements, used before any FinalBoss pool is built and again in
	/// InitBossPool when difficulty is Normal.
	/// </summary>
	private readonly List<EnemyType> Boss_Spawn_Pool_Normal = new List<EnemyType>{EnemyType.Heavy, EnemyType.Stutter, EnemyType.Monkakazi};

    private static EnemyManager _instance;
    public static EnemyManager instance
	{
		get { return _instance; }
	}

    /// <summary>
    /// Prefab cache keyed by type; it is created in Awake, so GetEnemyPrefab needs Awake to have
    /// run first.
    /// </summary>
    private Dictionary<EnemyType, GameObject> _loadedEnemies;

	/// <summary>
	/// Raised by each CreateEnemy call, lowered by each Enemy.onDeath, and reset to zero at wave
	/// start, wave end and end-game cleanup.
	/// </summary>
	public int currentLivingEnemies { get; private set; }

    public GameObject GetEnemyHealthBar(HealthBarType healthBarType)
    {
        switch (healthBarType)
        {
            case HealthBarType.Small:
            return healthBarSmall;

            case HealthBarType.Medium:
            return healthBarMedium;

            case HealthBarType.Large:
            return healthBarLarge;

            case HealthBarType.Boss:
            return healthBarBoss;
        }

        return null;
    }

    public GameObject GetEnemyPrefab(EnemyType enemyType)
	{
		GameObject enemyPrefab;
		if (_loadedEnemies.TryGetValue(enemyType, out enemyPrefab))
		{
			return enemyPrefab;
		}

		// The resource path joins a prefix with the enum name, so Heavy loads Enemies/EnemyHeavy;
		// the result is cached even when null, so it is not looked up again until CleanUp clears
		// the cache.
		enemyPrefab = Resources.Load<GameObject>("Enemies/Enemy" + enemyType);
		_loadedEnemies[enemyType] = enemyPrefab;
		return enemyPrefab;
    }

	private List<EnemyType> GetSpawnableEnemies()
	{
		return EpicUtils.GetEnumValues<EnemyType>().Where(IsEnemySpawnable).ToList();
	}

	public List<EnemyType> GetEarlyInsaneEnemies()
	{
		return new List<EnemyType>
		{
			EnemyType.Guard,
			EnemyType.Stutter,
			EnemyType.Heavy,
			EnemyType.DropIn,
			EnemyType.Monkakazi,
			EnemyType.Teleport,
			EnemyType.Lance,
			EnemyType.Chopper,
			EnemyType.Reanimator
		};
	}

	public List<EnemyType> GetLateSurvivalEnemyExcludes()
	{
		return new List<EnemyType>
		{
			EnemyType.Guard,
			EnemyType.Heavy,
			EnemyType.Monkakazi
		};
	}

	public bool IsEnemySpawnable(EnemyType enemyType)
	{
		// MiniSpawn, BomberWeapon and Bomb are excluded here but get pools through other types in
		// CreateEnemyPool.
		return enemyType != EnemyType.FinalBoss
				&& enemyType != EnemyType.TutorialUL
				&& enemyType != EnemyType.TutorialUR
				&& enemyType != EnemyType.TutorialLR
				&& enemyType != EnemyType.TutorialLL
				&& enemyType != EnemyType.TutorialDestroyed
				&& enemyType != EnemyType.Scientist
				&& enemyType != EnemyType.Health
				&& enemyType != EnemyType.Pinata
				&& enemyType != EnemyType.MiniSpawn
				&& enemyType != EnemyType.Bomb
				&& enemyType != EnemyType.BomberWeapon;
	}

	public int GetMaxSpawnsByType(EnemyType enemyType)
	{
		switch (enemyType)
		{
			case EnemyType.Projectile:
				return 2;
			case EnemyType.DropInProjectile:
				return 2;
			case EnemyType.Spawn:
				return 4;
			case EnemyType.Manta:
				return 3;
			case EnemyType.MissileShuttle:
				return 1;
			case EnemyType.Bomber:
				return 2;
			case EnemyType.Decoy:
				return 1;
			case EnemyType.RobotFist:
				return 1;
		}

		return -1;
	}

	public List<EnemyType> GetBossSpawnPool()
	{
		return _bossSpawnPool;
	}

    private void Awake()
    {
        _instance = this;
	    _loadedEnemies = new Dictionary<EnemyType, GameObject>();
	    allSpawnableEnemies = GetSpawnableEnemies();
		// Seeding with the Normal defaults gives GetBossSpawnPool a usable list before any
		// FinalBoss pool is built.
		_bossSpawnPool.AddRange(Boss_Spawn_Pool_Normal);

	    // These handlers and CreateEnemy are the only code in this class that changes
	    // currentLivingEnemies.
	    WaveManager.onWaveStart += HandleWaveStart;
		WaveManager.onLastEnemyKilled += HandleWaveEnd;
		Enemy.onDeath += HandleEnemyDeath;
		GameManager.onEndGameCleanup += HandleEndGameCleanup;
    }


	private void HandleWaveStart(int wave)
	{
		currentLivingEnemies = 0;
	}

	private void HandleWaveEnd(bool forcedWaveOver)
	{
		currentLivingEnemies = 0;
	}

	private void HandleEnemyDeath(DelegateParams.EnemyDeath deathParams)
	{
		currentLivingEnemies--;
	}

	private void HandleEndGameCleanup()
	{
		currentLivingEnemies = 0;
	}

    public GameObject CreateEnemy(EnemyType enemyType)
    {
	    currentLivingEnemies++;
        GameObject enemyPrefab = GetEnemyPrefab(enemyType);

        if (enemyPrefab != null)
        {
            GameObject enemy = ObjectPool.Spawn(enemyPrefab);
	        // Pooled instances lacking the Enemy tag are retagged so the tag-based sweep in
	        // CleanEnemies still finds them.
	        if (enemy.tag != EpicConstants.ObjectTag.Enemy.ToString())
	        {
				Debug.LogWarning("Enemy was not tagged - Autotagging! " + enemy.name);
				enemy.tag = EpicConstants.ObjectTag.Enemy.ToString();
	        }

            enemy.transform.localScale = Vector3.one;
            enemy.transform.localPosition = Vector3.zero;
            return enemy;
        }

        return null;
    }

	/// <summary>
	/// Sizes the pool for one type, plus the weapon, hit-particle and death-particle pools its
	/// Enemy component names, then recurses for types that depend on others: with poolSize 3, Spawn
	/// also pools 12 MiniSpawn, while Bomber always pools 2 BomberWeapon whatever poolSize is.
	/// </summary>
	public void CreateEnemyPool(EnemyType enemyType, int poolSize)
	{
		GameObject enemyPrefab = GetEnemyPrefab(enemyType);
		// The prefab must carry an Enemy component, since the weapon and particle types are read
		// from it.
		Enemy enemy = enemyPrefab.GetComponent<Enemy>();
		
		ObjectPool.SetPoolSize(enemyPrefab, poolSize);
		WeaponManager.instance.CreateEnemyWeaponPool(enemy.weaponType, poolSize);
		ParticleManager.instance.CreateParticlePool(enemy.hitParticleType, poolSize);
		ParticleManager.instance.CreateParticlePool(enemy.deathParticleType, poolSize);

		switch (enemyType)
		{
			case EnemyType.Spawn:
				CreateEnemyPool(EnemyType.MiniSpawn, poolSize * 4);
				break;
			case EnemyType.Bomber:
				CreateEnemyPool(EnemyType.BomberWeapon, 2);
				break;
			case EnemyType.Decoy:
				WeaponManager.instance.CreateEnemyWeaponPool(WeaponManager.EnemyWeaponType.Decoy, poolSize);
				break;
			// InitBossPool calls back into this method for Chopper, Bomb and each chosen
			// reinforcement.
			case EnemyType.FinalBoss:
				InitBossPool(enemyPrefab);
				break;
			case EnemyType.MissileShuttle:
				// MissileShuttle requests its weapon pool a second time at triple size; for
				// example, 2 shuttles ask for 6 weapons.
				WeaponManager.instance.CreateEnemyWeaponPool(enemy.weaponType, poolSize * 3);
				break;
			case EnemyType.Teleport:
				ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.Sparkle, 1);
				ParticleManager.instance.CreateParticlePool(ParticleManager.ParticleType.SparkleOut, 1);
				break;
		}

		//Called to make sure Awake() is called on all enemies.
		GameObject enemyInstance = ObjectPool.Spawn(enemyPrefab);
		ObjectPool.Recycle(enemyInstance);
	}

	/// <summary>
	/// Pools the boss's three missile types, its Chopper and Bomb helpers, and on Insane an extra
	/// decoy weapon, then rebuilds the reinforcement list and pools one of each type in it.
	/// </summary>
	private void InitBossPool(GameObject bossPrefab)
	{
		EnemyFinalBoss boss = bossPrefab.GetComponent<EnemyFinalBoss>();
		WeaponManager.instance.CreateEnemyWeaponPool(boss.trackingMissileType, 3);
		WeaponManager.instance.CreateEnemyWeaponPool(boss.reflectMissileType, 2);
		WeaponManager.instance.CreateEnemyWeaponPool(boss.straightMissileType, 3);
		CreateEnemyPool(EnemyType.Chopper, 4);
		CreateEnemyPool(EnemyType.Bomb, 4);

		if (GameManager.instance.currentDifficulty == EpicConstants.Difficulty.Insane)
		{
			WeaponManager.instance.CreateEnemyWeaponPool(WeaponManager.EnemyWeaponType.FinalBossDecoy, 3);
		}

		// Clearing first discards the defaults seeded in Awake or the list from an earlier boss
		// setup.
		_bossSpawnPool.Clear();

		if (GameManager.instance.currentDifficulty == EpicConstants.Difficulty.Normal)
		{
			_bossSpawnPool.AddRange(Boss_Spawn_Pool_Normal);
		}
		else
		{
			// Draws random spawnable types, skipping any already chosen, until the list holds 5
			// distinct types on Insane or 4 on other non-Normal difficulties.
			int desiredSpawns = GameManager.instance.currentDifficulty == EpicConstants.Difficulty.Insane ? 5 : 4;
			while (_bossSpawnPool.Count < desiredSpawns)
			{
				EnemyType randomEnemyType = EpicRandom.GetRandomElementOfList(allSpawnableEnemies);
				if (!_bossSpawnPool.Contains(randomEnemyType))
				{
					_bossSpawnPool.Add(randomEnemyType);
				}
			}
		}

		for (int index = 0; index < _bossSpawnPool.Count; index++)
		{
			CreateEnemyPool(_bossSpawnPool[index], 1);
		}
	}

	//This handles every enemy and custom health bar AFTER every enemy has been recycled in this scene when leaving after death.
	public IEnumerator CleanUp(bool isGameOver)
	{
		// Passing an empty keep list means that, when isGameOver is false, only isKeptOnWaveOver
		// spares an enemy type.
		yield return StartCoroutine(CleanUp(isGameOver, new List<EnemyType>()));
	}

	//This handles every enemy and custom health bar AFTER every enemy has been recycled in this scene when leaving after death.
	public IEnumerator CleanUp(bool isGameOver, List<EnemyType> enemiesToKeep)
    {
		RoutineGroup enemyCleanGroup = RoutineGroup.GetGroup("enemyClean");
		// Enemy and health-bar cleanup run side by side in one routine group, and the bars are
		// destroyed only on game over.
		ParallelManager.instance.StartGroupedRoutine(CleanEnemies(isGameOver, enemiesToKeep), enemyCleanGroup);

		if (isGameOver)
		{
			ParallelManager.instance.StartGroupedRoutine(CleanHealthBars(), enemyCleanGroup);
		}

		yield return new ParallelManager.WaitForGroup(enemyCleanGroup);
		// Clearing the cache only after the group finishes leaves CleanEnemies a stable collection
		// to iterate; later prefab requests reload from Resources.
		_loadedEnemies.Clear();
    }

	private IEnumerator CleanEnemies(bool isGameOver, List<EnemyType> enemiesToKeep)
	{
		foreach (GameObject enemyPrefab in _loadedEnemies.Values)
		{
			Enemy enemy = enemyPrefab.GetComponent<Enemy>();
			// On game over, every cached type's pool is destroyed, one type per frame; otherwise a
			// type survives if its prefab is flagged isKeptOnWaveOver or it appears in
			// enemiesToKeep.
			if (isGameOver || (!enemy.isKeptOnWaveOver && !enemiesToKeep.Contains(enemy.enemyType)))
			{
				ObjectPool.DestroyAll(enemyPrefab);
				yield return null;
			}
		}

		//Also found a bug where sometimes enemies stay, so let's destroy all objects with an enemy tag that still exist
		GameObject[] enemies = GameObject.FindGameObjectsWithTag(EpicConstants.ObjectTag.Enemy.ToString());
		// This sweep runs in both modes and destroys every remaining active object tagged Enemy,
		// one per frame.
		foreach (GameObject enemy in enemies)
		{
			Destroy(enemy);
			yield return null;
		}
	}

	private IEnumerator CleanHealthBars()
	{
		// Walks every HealthBarType value, None included, destroying that bar's pool one type per
		// frame.
		foreach (HealthBarType barType in EpicUtils.GetEnumValues<HealthBarType>())
		{
			ObjectPool.DestroyAll(GetEnemyHealthBar(barType));
			yield return null;
		}
	}
}
