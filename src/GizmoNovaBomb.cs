/*
 * Nova bomb: on enable it reads its damage from the active creature's mutations and schedules its
 * attack animation after Duration seconds. Touched enemies are slowed by half and set burning, and
 * touched enemy weapons take the same damage.
 */
using UnityEngine;
using System.Collections;

public class GizmoNovaBomb : Gizmo
{
	private const float Duration = 1.5f;
	private const float Slow_Percent = 0.5f;

	private float _damage;
	private Animator _animator;

	public GizmoNovaBomb()
	{

	}

	protected override void Awake()
	{
		base.Awake();

		_animator = gameObject.GetComponent<Animator>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		var beast = GameManager.instance.activeBeastClass;

		// Damage is read once per enable, so later mutation changes apply only when the bomb is
		// reused.
		_damage = beast.GetTotalMutationValue(Mutation.BehaviorType.NovaBombDamage);

		StartCoroutine(DurationRoutine());
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		enemy.ApplySlow(Slow_Percent, 3f);
		enemy.ApplyBurning(_damage, Duration);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		enemyWeapon.GetHit(_damage);
	}

	private IEnumerator DurationRoutine()
	{
		yield return new WaitForSeconds(Duration);

		_animator.SetTrigger("Attack");
	}
}
