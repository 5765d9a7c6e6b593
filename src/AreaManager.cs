using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds every story area by id, builds random Survival areas, and pools the enemies an area
/// needs before its wave starts. The story areas are rebuilt for each new game, so Insane's
/// randomizing never carries over into the next game.
/// </summary>
public class AreaManager : MonoBehaviour
{
	/// <summary>
	/// Pool size for an enemy type with no per-type spawn limit, unless the area's bursts are larger.
	/// </summary>
	private const int Min_Enemy_Pool_Size = 4;
	private const int Health_Bot_Pool_Size = 3;
	private const int Upgrade_Pool_Size = 2;

	/// <summary>
	/// Insane areas up to this wave only take the early Insane enemies when randomized.
	/// </summary>
	private const int Last_Early_Insane_Wave = 3;

	/// <summary>
	/// From this Survival wave on, the weakest enemies are left out of the mix.
	/// </summary>
	private const int Late_Survival_Wave = 10;
	private const int Survival_Base_Enemy_Types = 3;
	private const int Survival_Waves_Per_Extra_Type = 3;
	private const int Survival_Max_Enemy_Types = 8;

	private Dictionary<Area.AreaId, Area> _areas;

	private static AreaManager _instance;
	public static AreaManager instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
		_areas = new Dictionary<Area.AreaId, Area>();
	}

	#region Area Data
	/// <summary>
	/// Normal runs BeastBinEasy, Dorms, Reactor, Garden, Roof1Easy. Hard and Insane start in their
	/// own BeastBin and branch every two waves; in each next list the first id is the plainer path
	/// and the later ones are harder. Every story run ends in Roof2All, the wave-9 boss.
	/// </summary>
	public void BuildAreas()
	{
		_areas.Clear();

		// Wave 0, the breakout. Its pieces and scientists are placed by WaveManager, not spawned
		// from this list; wave 1 comes from the difficulty's first area.
		AddArea(Area.AreaId.Tutorial, MapManager.MapId.BeastBin, WaveManager.Tutorial_Wave, "Containment",
			Types(EnemyManager.EnemyType.TutorialUL, EnemyManager.EnemyType.TutorialUR, EnemyManager.EnemyType.TutorialLL,
				EnemyManager.EnemyType.TutorialLR, EnemyManager.EnemyType.TutorialDestroyed, EnemyManager.EnemyType.Scientist),
			Weights(1, 1, 1, 1, 1, 1), 1, 1, 1f, 1f, Next(Area.AreaId.None));

		// Normal
		AddArea(Area.AreaId.BeastBinEasy, MapManager.MapId.BeastBin, 1, "Beast Bin",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Monkakazi),
			Weights(4, 1), 3, 5, 2.5f, 3.5f, Next(Area.AreaId.Dorms1Easy));
		AddArea(Area.AreaId.Dorms1Easy, MapManager.MapId.Dorms, 2, "Dorms",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Monkakazi, EnemyManager.EnemyType.Stutter),
			Weights(4, 2, 2), 3, 6, 2f, 3f, Next(Area.AreaId.Dorms2Easy));
		AddArea(Area.AreaId.Dorms2Easy, MapManager.MapId.Dorms, 3, "Dorms",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Stutter, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Monkakazi),
			Weights(3, 2, 1, 2), 4, 6, 2f, 3f, Next(Area.AreaId.Reactor1Easy));
		AddArea(Area.AreaId.Reactor1Easy, MapManager.MapId.Reactor, 4, "Reactor",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Stutter, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Projectile,
				EnemyManager.EnemyType.DropIn),
			Weights(3, 2, 2, 1, 1), 4, 6, 2f, 2.75f, Next(Area.AreaId.Reactor2Easy));
		AddArea(Area.AreaId.Reactor2Easy, MapManager.MapId.Reactor, 5, "Reactor",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Stutter, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Projectile,
				EnemyManager.EnemyType.DropIn, EnemyManager.EnemyType.Lance),
			Weights(2, 2, 2, 1, 2, 1), 4, 7, 1.75f, 2.75f, Next(Area.AreaId.Garden1Easy));
		AddArea(Area.AreaId.Garden1Easy, MapManager.MapId.Garden, 6, "Garden",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Hatchling, EnemyManager.EnemyType.Phase,
				EnemyManager.EnemyType.Projectile, EnemyManager.EnemyType.Lance),
			Weights(2, 2, 2, 1, 1, 2), 5, 7, 1.75f, 2.5f, Next(Area.AreaId.Garden2Easy));
		AddArea(Area.AreaId.Garden2Easy, MapManager.MapId.Garden, 7, "Garden",
			Types(EnemyManager.EnemyType.Stutter, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Hatchling, EnemyManager.EnemyType.Phase,
				EnemyManager.EnemyType.Spawn, EnemyManager.EnemyType.Reanimator),
			Weights(2, 2, 2, 1, 1, 1), 5, 7, 1.5f, 2.5f, Next(Area.AreaId.Roof1Easy));
		AddArea(Area.AreaId.Roof1Easy, MapManager.MapId.Roof, 8, "Roof",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Stutter, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Chopper,
				EnemyManager.EnemyType.Manta, EnemyManager.EnemyType.Reanimator, EnemyManager.EnemyType.MissileShuttle),
			Weights(2, 2, 2, 1, 1, 1, 1), 5, 8, 1.5f, 2.25f, Next(Area.AreaId.Roof2All));

		// Hard and Insane
		AddArea(Area.AreaId.BeastBinHard, MapManager.MapId.BeastBin, 1, "Beast Bin",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Monkakazi, EnemyManager.EnemyType.Stutter),
			Weights(3, 2, 2), 4, 6, 2f, 3f, Next(Area.AreaId.Dorms1Hard, Area.AreaId.Foundry1Hard));
		AddArea(Area.AreaId.BeastBinInsane, MapManager.MapId.BeastBin, 1, "Beast Bin",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Monkakazi, EnemyManager.EnemyType.Stutter, EnemyManager.EnemyType.Heavy),
			Weights(3, 2, 2, 1), 5, 7, 1.5f, 2.5f, Next(Area.AreaId.Dorms1Hard, Area.AreaId.Foundry1Hard));

		AddArea(Area.AreaId.Dorms1Hard, MapManager.MapId.Dorms, 2, "Dorms",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Stutter, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Monkakazi,
				EnemyManager.EnemyType.DropIn),
			Weights(3, 2, 2, 2, 1), 4, 7, 1.75f, 2.75f, Next(Area.AreaId.Dorms2Hard));
		AddArea(Area.AreaId.Dorms2Hard, MapManager.MapId.Dorms, 3, "Dorms",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Stutter, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.DropIn,
				EnemyManager.EnemyType.Lance),
			Weights(2, 2, 2, 2, 1), 5, 7, 1.75f, 2.5f, Next(Area.AreaId.Reactor1Hard, Area.AreaId.Hive1Hard));
		AddArea(Area.AreaId.Foundry1Hard, MapManager.MapId.Foundry, 2, "Foundry",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Monkakazi, EnemyManager.EnemyType.Projectile,
				EnemyManager.EnemyType.Phase),
			Weights(3, 2, 2, 1, 1), 4, 7, 1.75f, 2.75f, Next(Area.AreaId.Foundry2Hard));
		AddArea(Area.AreaId.Foundry2Hard, MapManager.MapId.Foundry, 3, "Foundry",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Projectile, EnemyManager.EnemyType.Phase,
				EnemyManager.EnemyType.Lance, EnemyManager.EnemyType.DropInProjectile),
			Weights(2, 2, 1, 2, 1, 1), 5, 7, 1.75f, 2.5f, Next(Area.AreaId.Reactor1Hard, Area.AreaId.Hive1Hard));

		AddArea(Area.AreaId.Reactor1Hard, MapManager.MapId.Reactor, 4, "Reactor",
			Types(EnemyManager.EnemyType.Stutter, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.DropIn, EnemyManager.EnemyType.Projectile,
				EnemyManager.EnemyType.Lance, EnemyManager.EnemyType.Hatchling),
			Weights(2, 2, 2, 1, 2, 1), 5, 7, 1.5f, 2.5f, Next(Area.AreaId.Reactor2Hard));
		AddArea(Area.AreaId.Reactor2Hard, MapManager.MapId.Reactor, 5, "Reactor",
			Types(EnemyManager.EnemyType.Stutter, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.DropIn, EnemyManager.EnemyType.Lance,
				EnemyManager.EnemyType.Manta, EnemyManager.EnemyType.Reanimator),
			Weights(2, 2, 2, 2, 1, 1), 5, 8, 1.5f, 2.25f, Next(Area.AreaId.Garden1Hard, Area.AreaId.Crates1Hard, Area.AreaId.Command1Hard));
		AddArea(Area.AreaId.Hive1Hard, MapManager.MapId.Hive, 4, "Hive",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Hatchling, EnemyManager.EnemyType.Spawn, EnemyManager.EnemyType.Monkakazi,
				EnemyManager.EnemyType.Phase),
			Weights(2, 3, 1, 2, 1), 5, 7, 1.5f, 2.5f, Next(Area.AreaId.Hive2Hard));
		AddArea(Area.AreaId.Hive2Hard, MapManager.MapId.Hive, 5, "Hive",
			Types(EnemyManager.EnemyType.Hatchling, EnemyManager.EnemyType.Spawn, EnemyManager.EnemyType.Phase, EnemyManager.EnemyType.Monkakazi,
				EnemyManager.EnemyType.Chopper, EnemyManager.EnemyType.Reanimator),
			Weights(3, 1, 2, 2, 1, 1), 5, 8, 1.5f, 2.25f, Next(Area.AreaId.Garden1Hard, Area.AreaId.Crates1Hard, Area.AreaId.Command1Hard));

		AddArea(Area.AreaId.Garden1Hard, MapManager.MapId.Garden, 6, "Garden",
			Types(EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Hatchling, EnemyManager.EnemyType.Phase, EnemyManager.EnemyType.Lance,
				EnemyManager.EnemyType.Reanimator, EnemyManager.EnemyType.Decoy),
			Weights(2, 2, 2, 2, 1, 1), 5, 8, 1.5f, 2.25f, Next(Area.AreaId.Garden2Hard));
		AddArea(Area.AreaId.Garden2Hard, MapManager.MapId.Garden, 7, "Garden",
			Types(EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Hatchling, EnemyManager.EnemyType.Spawn, EnemyManager.EnemyType.Lance,
				EnemyManager.EnemyType.Reanimator, EnemyManager.EnemyType.Decoy, EnemyManager.EnemyType.Manta),
			Weights(2, 2, 1, 2, 2, 1, 1), 6, 8, 1.25f, 2f, Next(Area.AreaId.Roof1Hard));
		AddArea(Area.AreaId.Crates1Hard, MapManager.MapId.Crates, 6, "Crates",
			Types(EnemyManager.EnemyType.Guard, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.DropIn, EnemyManager.EnemyType.DropInProjectile,
				EnemyManager.EnemyType.Bomber, EnemyManager.EnemyType.Projectile),
			Weights(2, 2, 2, 1, 1, 1), 5, 8, 1.5f, 2.25f, Next(Area.AreaId.Crates2Hard));
		AddArea(Area.AreaId.Crates2Hard, MapManager.MapId.Crates, 7, "Crates",
			Types(EnemyManager.EnemyType.Stutter, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.DropIn, EnemyManager.EnemyType.DropInProjectile,
				EnemyManager.EnemyType.Bomber, EnemyManager.EnemyType.RobotFist),
			Weights(2, 2, 2, 1, 1, 1), 6, 8, 1.25f, 2f, Next(Area.AreaId.Roof1Hard));
		AddArea(Area.AreaId.Command1Hard, MapManager.MapId.Command, 6, "Command",
			Types(EnemyManager.EnemyType.Stutter, EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Chopper, EnemyManager.EnemyType.MissileShuttle,
				EnemyManager.EnemyType.Projectile, EnemyManager.EnemyType.Lance),
			Weights(2, 2, 2, 1, 1, 2), 5, 8, 1.5f, 2.25f, Next(Area.AreaId.Command2Hard));
		AddArea(Area.AreaId.Command2Hard, MapManager.MapId.Command, 7, "Command",
			Types(EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Chopper, EnemyManager.EnemyType.MissileShuttle, EnemyManager.EnemyType.RobotFist,
				EnemyManager.EnemyType.Decoy, EnemyManager.EnemyType.Reanimator),
			Weights(2, 2, 1, 1, 1, 2), 6, 8, 1.25f, 2f, Next(Area.AreaId.Roof1Hard));

		AddArea(Area.AreaId.Roof1Hard, MapManager.MapId.Roof, 8, "Roof",
			Types(EnemyManager.EnemyType.Heavy, EnemyManager.EnemyType.Lance, EnemyManager.EnemyType.Chopper, EnemyManager.EnemyType.Bomber,
				EnemyManager.EnemyType.MissileShuttle, EnemyManager.EnemyType.RobotFist, EnemyManager.EnemyType.Decoy, EnemyManager.EnemyType.Manta),
			Weights(3, 2, 2, 1, 1, 1, 1, 1), 6, 9, 1.25f, 2f, Next(Area.AreaId.Roof2All));

		// Wave 9, every difficulty: the final boss alone. It brings its own reinforcements.
		AddArea(Area.AreaId.Roof2All, MapManager.MapId.Roof, WaveManager.Final_Wave, "Roof",
			Types(EnemyManager.EnemyType.FinalBoss),
			Weights(1), 1, 1, 1f, 1f, Next(Area.AreaId.None));
	}

	private void AddArea(Area.AreaId areaId, MapManager.MapId mapId, int wave, string areaName,
		List<EnemyManager.EnemyType> enemyTypes, List<int> spawnWeights,
		int minBurstSize, int maxBurstSize, float minBurstDelay, float maxBurstDelay,
		List<Area.AreaId> nextPossibleAreaIds)
	{
		Area area = new Area();
		area.areaId = areaId;
		area.mapId = mapId;
		area.wave = wave;
		area.name = areaName;
		area.enemyTypes = enemyTypes;
		area.spawnWeights = spawnWeights;
		area.minBurstSize = minBurstSize;
		area.maxBurstSize = maxBurstSize;
		area.minBurstDelay = minBurstDelay;
		area.maxBurstDelay = maxBurstDelay;
		area.nextPossibleAreaIds = nextPossibleAreaIds;
		area.VerifyData();
		_areas[areaId] = area;
	}

	private static List<EnemyManager.EnemyType> Types(params EnemyManager.EnemyType[] enemyTypes)
	{
		return new List<EnemyManager.EnemyType>(enemyTypes);
	}

	private static List<int> Weights(params int[] weights)
	{
		return new List<int>(weights);
	}

	private static List<Area.AreaId> Next(params Area.AreaId[] areaIds)
	{
		return new List<Area.AreaId>(areaIds);
	}
	#endregion

	#region Lookup
	/// <summary>
	/// None, Survival and unknown ids give null (e.g. the next area after the final wave).
	/// </summary>
	public Area GetAreaById(Area.AreaId areaId)
	{
		Area area;
		if (_areas.TryGetValue(areaId, out area))
		{
			return area;
		}
		return null;
	}

	/// <summary>
	/// A new area each call: random map and enemy mix. The mix grows by one type every three waves,
	/// bursts grow and their gaps shrink with the wave, and from Late_Survival_Wave on the weakest
	/// enemies are left out. For example wave 1 gives 3 types, wave 12 gives 7.
	/// </summary>
	public Area GetRandomSurvivalArea(int wave)
	{
		List<EnemyManager.EnemyType> candidates = new List<EnemyManager.EnemyType>(EnemyManager.instance.allSpawnableEnemies);
		if (wave >= Late_Survival_Wave)
		{
			List<EnemyManager.EnemyType> excludes = EnemyManager.instance.GetLateSurvivalEnemyExcludes();
			candidates.RemoveAll(excludes.Contains);
		}

		int typeCount = Mathf.Min(Mathf.Min(Survival_Base_Enemy_Types + wave / Survival_Waves_Per_Extra_Type, Survival_Max_Enemy_Types), candidates.Count);
		List<EnemyManager.EnemyType> enemyTypes = new List<EnemyManager.EnemyType>();
		List<int> spawnWeights = new List<int>();
		while (enemyTypes.Count < typeCount)
		{
			EnemyManager.EnemyType enemyType = EpicRandom.GetRandomElementOfList(candidates);
			candidates.Remove(enemyType);
			enemyTypes.Add(enemyType);
			spawnWeights.Add(EpicRandom.Range(1, 3));
		}

		int minBurstSize = 4 + wave / 4;
		float minBurstDelay = Mathf.Max(0.75f, 2.5f - wave * 0.1f);
		List<MapManager.MapId> maps = EpicUtils.GetEnumValues<MapManager.MapId>().ToList();

		Area area = new Area();
		area.areaId = Area.AreaId.Survival;
		area.mapId = EpicRandom.GetRandomElementOfList(maps);
		area.wave = wave;
		area.name = "Survival";
		area.enemyTypes = enemyTypes;
		area.spawnWeights = spawnWeights;
		area.minBurstSize = minBurstSize;
		area.maxBurstSize = minBurstSize + 3;
		area.minBurstDelay = minBurstDelay;
		area.maxBurstDelay = minBurstDelay + 1f;
		area.nextPossibleAreaIds = Next(Area.AreaId.Survival);
		area.VerifyData();
		return area;
	}
	#endregion

	#region Insane
	/// <summary>
	/// Insane only: in every story area from wave 1 to 8, one enemy slot (keeping its weight) is
	/// swapped for a random type the area does not have yet. Early areas draw from the early Insane
	/// enemies, later ones from every spawnable enemy.
	/// </summary>
	public void RandomizeOneEnemyPerArea()
	{
		foreach (Area area in _areas.Values)
		{
			if (area.wave < WaveManager.First_Wave || area.wave >= WaveManager.Final_Wave)
			{
				continue;
			}

			List<EnemyManager.EnemyType> candidates = area.wave <= Last_Early_Insane_Wave
				? EnemyManager.instance.GetEarlyInsaneEnemies()
				: new List<EnemyManager.EnemyType>(EnemyManager.instance.allSpawnableEnemies);
			candidates.RemoveAll(area.enemyTypes.Contains);
			if (candidates.Count == 0)
			{
				continue;
			}

			int slot = EpicRandom.Range(0, area.enemyTypes.Count - 1);
			area.enemyTypes[slot] = EpicRandom.GetRandomElementOfList(candidates);
		}
	}
	#endregion

	#region Loading
	/// <summary>
	/// Pools what any wave may need whatever its area: health bots, and what enemy upgrades bring
	/// (Bomb upgrade bombs, Rocket upgrade missiles, the upgrade icons).
	/// </summary>
	public IEnumerator LoadStandardAssets()
	{
		EnemyManager.instance.CreateEnemyPool(EnemyManager.EnemyType.Health, Health_Bot_Pool_Size);
		yield return null;

		EnemyManager.instance.CreateEnemyPool(EnemyManager.EnemyType.Bomb, Upgrade_Pool_Size);
		yield return null;

		WeaponManager.instance.CreateEnemyWeaponPool(WeaponManager.EnemyWeaponType.TrackingMissile, Upgrade_Pool_Size);
		yield return null;

		yield return StartCoroutine(StatusEffectManager.instance.PoolUpgradeEffects());
	}

	/// <summary>
	/// One enemy type per frame. Types with a spawn limit get that many; the rest get the area's
	/// largest burst, at least Min_Enemy_Pool_Size. The boss gets one, and EnemyManager adds its
	/// missiles and reinforcements.
	/// </summary>
	public IEnumerator LoadAreaAssets(Area area)
	{
		foreach (EnemyManager.EnemyType enemyType in area.enemyTypes)
		{
			int poolSize;
			int maxSpawns = EnemyManager.instance.GetMaxSpawnsByType(enemyType);
			if (enemyType == EnemyManager.EnemyType.FinalBoss)
			{
				poolSize = 1;
			}
			else if (maxSpawns > 0)
			{
				poolSize = maxSpawns;
			}
			else
			{
				poolSize = Mathf.Max(area.maxBurstSize, Min_Enemy_Pool_Size);
			}

			EnemyManager.instance.CreateEnemyPool(enemyType, poolSize);
			yield return null;
		}
	}
	#endregion
}
