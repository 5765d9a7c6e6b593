/*
 * Poison orbiter that circles the creature at 8.5 units and keeps going after contact. Each enemy
 * it touches is poisoned for one second, with damage from the poison and mastery mutations. Enemy
 * weapons it touches take a flat 1 damage whatever the mutations are.
 */
using UnityEngine;

public class GizmoOrbiterPoison : Gizmo
{
	private const float Move_Speed = 15f;
	private const float Orbit_Distance = 8.5f;
	private const float Poison_Duration = 1f;
	private const bool Counter_Clockwise = false;

	private Animator _animator;

	public GizmoOrbiterPoison()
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
		// There is no direct hit here; all of the damage comes through the poison effect.
		enemy.ApplyPoison(GetDamage(), Poison_Duration);
	}

	protected override void InteractWithEnemyWeaponOnEnter(EnemyWeapon enemyWeapon)
	{
		enemyWeapon.GetHit(1f);
	}

	private float GetDamage()
	{
		var beast = GameManager.instance.activeBeastClass;

		var damage = beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterPoisonDamage);
		damage += beast.GetTotalMutationValue(Mutation.BehaviorType.OrbiterMasteryDamage);

		return damage;
	}
}
