/*
 * Explosion that fires its animation on enable and damages touched enemies and enemy weapons with
 * the health-loss explode mutation value; enemies also get the creature's knockback. Values are
 * read at contact from the creature cached at enable.
 */
using UnityEngine;

public class GizmoSalamancerExplode : Gizmo
{
	private Beast _beast;
	private Animator _animator;

	public GizmoSalamancerExplode()
	{

	}

	protected override void Awake()
	{
		base.Awake();

		_animator = GetComponent<Animator>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// Read on every enable, so a reused instance uses the creature active now.
		_beast = GameManager.instance.activeBeastClass;

		_animator.SetTrigger("Fire");
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		var damage = _beast.GetTotalMutationValue(Mutation.BehaviorType.HealthLossExplodeDamage);

		enemy.TakeDamage(damage, _beast.knockback, 0f, true, true, true, true, false, 
			AudioManager.instance.GetRandomEnemyHitClip(), AudioManager.instance.genericEnemyCritClip);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		// Uses the same mutation value as the enemy hit, but with no knockback.
		var damage = _beast.GetTotalMutationValue(Mutation.BehaviorType.HealthLossExplodeDamage);

		enemyWeapon.GetHit(damage);
	}
}
