/*
 * Gives Kartherax an uninterruptible power driven by two animation frame events: the first spawns
 * a vortex gizmo and the second a vortex blast. Squidling gizmos also spawn on combo milestones
 * when a mutation sets the interval. The combo subscription exists only while the beast is
 * enabled.
 */
using UnityEngine;

public class BeastKartherax : Beast 
{
	public override BeastManager.BeastType beastType { get { return BeastManager.BeastType.Kartherax; } }

	protected override void OnEnable()
	{
		base.OnEnable();
		// Pairing this with the removal in OnDisable stops a disabled beast from spawning
		// squidlings and avoids a duplicate handler after re-enabling.
		BeastKartherax.onComboChange += HandleEvent_ComboChange;
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		BeastKartherax.onComboChange -= HandleEvent_ComboChange;
	}

	protected override void CustomInit()
	{
		powerType = PowerType.Uninterruptable;
	}

	public override void FrameEventPower1()
	{
		base.FrameEventPower1();

		GameObject vortex = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.Vortex);
		MapManager.instance.ParentObjectToLoaderAtBeast(vortex, MapManager.MapLoader.Gizmo);
	}

	public override void FrameEventPower2()
	{
		base.FrameEventPower2();
		
		GameObject vortexWeapon = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.VortexBlast);
		MapManager.instance.ParentObjectToLoaderAtBeast(vortexWeapon, MapManager.MapLoader.Gizmo);
	}

	private void HandleEvent_ComboChange(int combo)
	{
		// The interval is the mutation total truncated to an int, and zero disables squidlings.
		// Example: an interval of 3 spawns at combos 3, 6 and 9.
		int comboPerSpawn = (int)GetTotalMutationValue(Mutation.BehaviorType.SquidlingCombo);
		if (comboPerSpawn > 0 && combo > 0 && combo % comboPerSpawn == 0)
		{
			GameObject squidling = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.KartheraxSquidling);
			Vector2 currentSpawnPosition = MapManager.instance.GetSpawnLocalPosition(currentlyFacingSpawner);
			MapManager.instance.ParentObjectToLoader(squidling, MapManager.MapLoader.Gizmo, currentSpawnPosition, Quaternion.identity, true, false);
			// Placed 2.5 units from the beast, facing outward, in the lane the beast currently
			// faces.
			squidling.PlaceAtDistanceFromBeast(2.5f);
			squidling.FaceAwayFromBeast();
			GizmoKartheraxSquidling gizmo = squidling.GetComponent<GizmoKartheraxSquidling>();
			gizmo.Init();
		}

	}
}
