/*
 * Makes the Toxic Mantis lay up to four eggs on combo milestones. The first egg goes in a random
 * lane and each later one in the next lane after the previous. Its power shakes the map, spawns a
 * toxic blast and restarts the egg sequence from a new random lane. The combo subscription exists
 * only while the beast is enabled.
 */
using UnityEngine;

public class BeastMantis : Beast 
{
	public override BeastManager.BeastType beastType { get { return BeastManager.BeastType.ToxicMantis; } }

	private const int Combo_Per_Egg = 5;

	private MapManager.Spawner _currentEggSpawner;
	private int _eggCount;

	protected override void CustomInit()
	{
		_eggCount = 0;
		_currentEggSpawner = MapManager.instance.GetRandomLaneSpawner();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		BeastMantis.onComboChange += HandleEvent_ComboChange;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		BeastMantis.onComboChange -= HandleEvent_ComboChange;
	}

	protected override void BeastPower()
	{
		base.BeastPower();
		
		MapManager.instance.Shake();

		GameObject mantisBurst = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.ToxicMantisBlast);
		MapManager.instance.ParentObjectToLoaderAtBeast(mantisBurst, MapManager.MapLoader.Gizmo);

		_currentEggSpawner = MapManager.instance.GetRandomLaneSpawner();
		_eggCount = 0;
	}

	private void HandleEvent_ComboChange(int combo)
	{
		// Example: 5 minus a mutation total of 1 lays eggs at combos 4, 8, 12 and 16.
		int comboPerEgg = Combo_Per_Egg - (int)GetTotalMutationValue(Mutation.BehaviorType.MantisLessCombo);
		// The count caps at four eggs until the power resets it.
		if (_eggCount < 4 && combo > 0 && combo % comboPerEgg == 0)
		{
			_eggCount++;
			GameObject egg = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.ToxicMantisSpawn);
			Vector2 spawnPosition = MapManager.instance.GetSpawnLocalPosition(_currentEggSpawner);
			MapManager.instance.ParentObjectToLoader(egg, MapManager.MapLoader.Gizmo, spawnPosition, Quaternion.identity, true, false);
			egg.PlaceAtDistanceFromBeast(3f);
			egg.FaceAwayFromBeast();
			GizmoToxicMantisSpawn gizmo = egg.GetComponent<GizmoToxicMantisSpawn>();
			// The egg gets its lane position before the next lane is chosen for the following egg.
			gizmo.Init(spawnPosition);
			_currentEggSpawner = MapManager.instance.GetNextLaneSpawner(_currentEggSpawner);
		}
	}
}
