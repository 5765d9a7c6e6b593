/*
 * Thorns that hit back: touched enemies take the thorns mutation value with the creature's
 * knockback and crit chance, and touched enemy weapons take the same value. The creature is cached
 * on each enable, and its values are read at contact.
 */
using UnityEngine;

public class GizmoThorns : Gizmo
{
	private Beast _beast;

	public GizmoThorns()
	{

	}

	protected override void OnEnable()
	{
		base.OnEnable();

		_beast = GameManager.instance.activeBeastClass;
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		var damage = _beast.GetTotalMutationValue(Mutation.BehaviorType.Thorns);

		enemy.TakeDamage(damage, _beast.knockback, _beast.critChance, true, true, true, true, false, 
			AudioManager.instance.GetRandomEnemyHitClip(), AudioManager.instance.genericEnemyCritClip);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		var damage = _beast.GetTotalMutationValue(Mutation.BehaviorType.Thorns);

		enemyWeapon.GetHit(damage);
	}
}
