/*
 * The Yeti power spawns an ice gizmo at the beast and flags the power active for powerDuration
 * seconds. It then clears the flag and recycles the gizmo. Unlike the Bionic Bunny and Carnax Jr,
 * the duration gets no mutation bonus.
 */
using System.Collections;
using UnityEngine;

public class BeastYeti : Beast 
{
	public override BeastManager.BeastType beastType { get { return BeastManager.BeastType.BabyYeti; } }

	protected override void BeastPower()
	{
		base.BeastPower();
		
		GameObject ice = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.YetiIce);
		MapManager.instance.ParentObjectToLoaderAtBeast(ice, MapManager.MapLoader.Gizmo);
		isPowerActive = true;
		StartCoroutine(DelayedDestroyPowerGizmo(ice));
	}

	private IEnumerator DelayedDestroyPowerGizmo(GameObject gizmo)
	{
		yield return new WaitForSeconds(powerDuration);
		isPowerActive = false;
		ObjectPool.Recycle(gizmo);
	}
}
