/*
 * Power explosion fired on enable: each touched enemy takes a fixed 10 damage, with knockback from
 * the creature's power-knockback mutation. Each touched enemy weapon takes the same fixed 10.
 */
using UnityEngine;

public class GizmoSalamancerPowerExplode : Gizmo
{
	private const float Fixed_Damage = 10f;

	private Beast _beast;
	private Animator _animator;

	public GizmoSalamancerPowerExplode()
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

		_beast = GameManager.instance.activeBeastClass;

		_animator.SetTrigger("Fire");
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		// Only the knockback scales with mutations; the damage stays at Fixed_Damage.
		var knockback = _beast.GetTotalMutationValue(Mutation.BehaviorType.SalamancerPowerKnockback);

		enemy.TakeDamage(Fixed_Damage, knockback, 0f, true, true, true, true, false, 
			AudioManager.instance.GetRandomEnemyHitClip(), AudioManager.instance.genericEnemyCritClip);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		enemyWeapon.GetHit(Fixed_Damage);
	}
}
