/*
 * Runs the Salamancer power as a coroutine. After a map shake, an optional knockback explosion
 * delays the fire aura by half a second. The damaging fire aura then stays at the beast for the
 * power duration before being recycled. Death also triggers the separate tail animator.
 */
using System.Collections;
using UnityEngine;

public class BeastSalamancer : Beast 
{
	public override BeastManager.BeastType beastType { get { return BeastManager.BeastType.Salamancer; } }
	
	public Animator tailAnimator;

	protected override void BeastPower()
	{
		base.BeastPower();
		StartCoroutine(BeastPowerRoutine());
	}

	private IEnumerator BeastPowerRoutine()
	{
		MapManager.instance.Shake();

		if (GetTotalMutationValue(Mutation.BehaviorType.SalamancerPowerKnockback) > 0.0f)
		{
			GameObject explode = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.SalamancerPowerExplode);
			MapManager.instance.ParentObjectToLoaderAtBeast(explode, MapManager.MapLoader.Gizmo);
			yield return new WaitForSeconds(0.5f);
		}

		// Aura damage is three times the beast's damage, so 10 gives 30.
		float auraDamage = damage * 3f;
		GameObject firePatch = GizmoManager.instance.CreateGizmo(GizmoManager.GizmoType.FireAura);
		MapManager.instance.ParentObjectToLoaderAtBeast(firePatch, MapManager.MapLoader.Gizmo);
		firePatch.GetComponent<GizmoFireAura>().Init(auraDamage, 0.66f);
		// Power is flagged active only once the aura exists, not during the explosion delay.
		isPowerActive = true;

		yield return new WaitForSeconds(powerDuration);
		isPowerActive = false;
		ObjectPool.Recycle(firePatch);
	}

	protected override void Die()
	{
		base.Die();
		tailAnimator.SetTrigger("Death");
	}
}
