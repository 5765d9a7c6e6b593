/*
 * Basic orbiter that circles the creature at 7.5 units with Counter_Clockwise off and is not used
 * up on contact. Each enemy it touches takes damage with zero crit chance, slight knockback and a
 * random hit sound. Each enemy weapon it touches takes the same damage.
 */
using UnityEngine;

public class GizmoOrbiterNormal : Gizmo
{
	private const float Move_Speed = 12f;
	private const float Orbit_Distance = 7.5f;
	private const bool Counter_Clockwise = false;
	private const float Knockback = 0.1f;

	private Animator _animator;

	public GizmoOrbiterNormal()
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

		// Damage is this orbiter's mutation total plus the orbiter mastery bonus, which the other
		// orbiters here add as well.
		var damage = beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterNormalDamage);
		damage += beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterMasteryDamage);

		return damage;
	}
}
