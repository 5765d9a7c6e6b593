/*
 * Gives the Bio Hazard beast a map-shaking power whose effect depends on mutations. A stun-wave
 * mutation replaces the shockwave with a timed series of stun waves. Without it, one shockwave
 * spawns at the beast, and it is the large variant when that mutation is present.
 */
using System.Collections;
using UnityEngine;

public class BeastHazard : Beast 
{
	public override BeastManager.BeastType beastType { get { return BeastManager.BeastType.BioHazard; } }
	
	protected override void BeastPower()
	{
		base.BeastPower();
		
		MapManager.instance.Shake();

		// The stun-wave mutation takes precedence; the large-shockwave mutation is checked only
		// when it is absent.
		if (GetTotalMutationValue(Mutation.BehaviorType.HazardStunWaveDuration) > 0.0f)
		{
			StartCoroutine(StunwaveRoutine());
		}
		else
		{
			GameObject shockWave;
			if (GetTotalMutationValue(Mutation.BehaviorType.HazardLargeShockwave) > 0.0f)
			{
				shockWave = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.LargeShockwave);
			}
			else
			{
				shockWave = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.Shockwave);
			}

			MapManager.instance.ParentObjectToLoaderAtBeast(shockWave, MapManager.MapLoader.Gizmo);
		}
	}

	private IEnumerator StunwaveRoutine()
	{
		// Four waves spawn 0.75 seconds apart, so the last one appears 2.25 seconds after the
		// first.
		for (int i = 0; i < 4; i++)
		{
			GameObject newWave = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.HazardStunwave);
			MapManager.instance.ParentObjectToLoaderAtBeast(newWave, MapManager.MapLoader.Gizmo);

			yield return new WaitForSeconds(0.75f);
		}
	}
}
