/*
 * Mine that detonates when an enemy touches it. The explode animation starts at once; after a
 * short wait the enemy takes mutation-based damage with heavy knockback, an explosion particle
 * spawns, and the base end-of-timeline handler runs.
 */
using UnityEngine;
using System.Collections;
using static EpicUtils;

public class GizmoMine : Gizmo
{
	private const float Knockback = 3f;

	private Animator _animator;

	public GizmoMine()
	{

	}

	protected override void Awake()
	{
		base.Awake();

		_animator = GetComponent<Animator>();
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		base.InteractWithEnemyOnEnter(enemy);

		StartCoroutine(DetonateRoutine(enemy));
	}

	private IEnumerator DetonateRoutine(Enemy enemy)
	{
		_animator.SetTrigger("Explode");
		
		yield return new WaitForRealSeconds(0.12f);

		// Damage is read at detonation, so it reflects the mutations active at that moment.
		var damage = GameManager.instance.activeBeastClass.GetTotalMutationValue(Mutation.BehaviorType.SpecialMinesDamage);

		enemy.TakeDamage(damage, Knockback, 0f, true, true, true, true, false, AudioManager.instance.explodeClip, AudioManager.instance.explodeClip);

		ParticleManager.instance.CreateParticleOnObject(ParticleManager.ParticleType.BombExplode, gameObject, MapManager.MapLoader.High);
		
		FrameEventEndOfTimeline();
	}
}
