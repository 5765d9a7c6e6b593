/*
 * Slowing orbiter circling the creature counter-clockwise at 8.5 units. Each enemy it touches is
 * slowed for three seconds by a mutation-based percentage, then takes damage with slight
 * knockback. Each enemy weapon it touches takes the same damage, and contact does not use the
 * orbiter up.
 */
using UnityEngine;

public class GizmoOrbiterSlow : Gizmo
{
	private const float Move_Speed = 14f;
	private const float Orbit_Distance = 8.5f;
	private const float Slow_Duration = 3f;
	private const float Knockback = 0.1f;
	private const bool Counter_Clockwise = true;

	private Animator _animator;

	public GizmoOrbiterSlow()
	{
		
	}

	protected override void Awake()
	{
		base.Awake();

		_animator = gameObject.GetComponent<Animator>();
	}

	protected override void Update()
	{
		bool isMoving;
		gameObject.RotateAroundBeast(Move_Speed, Counter_Clockwise, Orbit_Distance, false, false, out isMoving);
	}

	protected override void InteractWithEnemyOnEnter(Enemy enemy)
	{
		base.InteractWithEnemyOnEnter(enemy);

		_animator.SetTrigger("Fire");
		// The slow is applied before the damage, and both values are read from the active creature
		// at the moment of contact.
		enemy.ApplySlow(GetSlow(), Slow_Duration);

		enemy.TakeDamage(GetDamage(), Knockback, 0f, true, false, true, true, false, 
			AudioManager.instance.GetRandomEnemyHitClip(), AudioManager.instance.genericEnemyCritClip);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		enemyWeapon.GetHit(GetDamage());
	}

	private float GetDamage()
	{
		var beast = GameManager.instance.activeBeastClass;

		var damage = beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterSlowDamage);
		damage += beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterMasteryDamage);

		return damage;
	}

	private float GetSlow()
	{
		var beast = GameManager.instance.activeBeastClass;

		return beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterSlowPercent);
	}
}
